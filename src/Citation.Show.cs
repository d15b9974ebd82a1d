using System;
using Microsoft.Office.Interop.Word;

namespace CitrusFunctionality
{
    public partial class Citation
    {
        public void showWordCite(Application wdApp, bool flag) { throw new NotImplementedException(); }
    }
}
