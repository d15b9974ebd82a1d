using System.Windows.Forms;

namespace CitrusFunctionality
{
    public partial class CiteListDisplay
    {
        /// <summary>
        /// A cite node does what choosing its row in the list does: the list row of the same cite
        /// is selected, which selects the cite in the document and shows its details. A pattern
        /// node carries no cite: nothing is chosen and no details are shown.
        /// </summary>
        private void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
        {
            myTreeNode node = e.Node as myTreeNode;
            // Cleared first, so a cite whose row is already chosen is selected in the document again.
            lstCites.SelectedIndex = -1;
            txtDetails.Text = "";
            if (node != null && node.cite != null)
            {
                lstCites.SelectedIndex = citeList.IndexOf(node.cite);
            }
        }
    }
}
