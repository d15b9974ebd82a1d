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

        /// <summary>
        /// Asks the template for the correct form of a cite found by the search, in the given
        /// pattern; bookmarkStart tells the macro where the cite is, for short forms. Returns the
        /// macro's answer, or CiteNotRecognized when it has none.
        /// </summary>
        public string ValidateCiteForPsych(string cite, int bookmarkStart, string pattern)
        {
            return RunValidate(new object[] { "ValidateCiteForPsych", cite, bookmarkStart, pattern });
        }

        /// <summary>
        /// Asks the template again for a cite it has seen, in another pattern or after an edit.
        /// </summary>
        public string ValidateCiteForCCF(string cite, string pattern, string flag)
        {
            return RunValidate(new object[] { "ValidateCiteForCCF", cite, pattern, flag });
        }

        /// <summary>Runs the macro late-bound, as GetCaseInfo does, so only its own arguments are
        /// passed.</summary>
        private string RunValidate(object[] macroAndArguments)
        {
            string answer = wdApp.GetType().InvokeMember("Run", System.Reflection.BindingFlags.InvokeMethod, Type.DefaultBinder, wdApp, macroAndArguments) as string;
            return String.IsNullOrEmpty(answer) ? CiteNotRecognized : answer;
        }
    }
}
