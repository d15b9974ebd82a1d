using System;
using System.Windows.Forms;

namespace CitrusFunctionality
{
    public partial class CiteListDisplay
    {
        private void treeView1_AfterSelect(object sender, TreeViewEventArgs e) { throw new NotImplementedException(); }
    }
}
