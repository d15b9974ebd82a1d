using System;
using System.ComponentModel;
using SimpleFormFramework;
using Microsoft.Office.Interop.Word;

namespace CitrusFunctionality
{
    public partial class VBAMacros
    {
        public VBAMacros(Document oDoc)
        {
            wdApp = oDoc.Application;
        }

        /// <summary>Set Cite Format: runs the template's SetJurFrRibbon for the format on a background
        /// worker while the spinner shows.</summary>
        public void SetCiteFormat(string format)
        {
            citeFormat = format;
            sts = new SimpleTextSpinner();
            sts.showText(SimpleTextSpinner.TextForLabel.SettingCiteFormat);
            BackgroundWorker bw = new BackgroundWorker();
            bw.DoWork += BackgroundWorker_doSetCiteFormatWork;
            bw.RunWorkerCompleted += bw_RunWorkerCompleted;
            bw.RunWorkerAsync();
        }

        public string ValidateCiteForPsych(string cite, int bookmarkStart, string pattern) { throw new NotImplementedException(); }

        public string ValidateCiteForCCF(string cite, string pattern, string flag) { throw new NotImplementedException(); }
    }
}
