using System;
using System.Collections.Generic;
using System.Diagnostics;
using FindDocumentCites;
using Microsoft.Office.Interop.Word;

namespace CitrusFunctionality
{
    /// <summary>
    /// The class the word processor loads: on startup it hands the Application to the classes that
    /// keep it and runs the startup macro; each public method is one command of the add-in.
    /// </summary>
    public class ThisAddIn
    {
        public Application Application { get; private set; }

        public ThisAddIn(Application application)
        {
            Application = application;
        }

        public void ThisAddIn_Startup()
        {
            VBAMacros.wdApp = Application;
            UserInteraction.wdApp = Application;
            CitrusFunctionality.CheckCiteFormat.wdApp = Application;
            new VBAMacros(Application.ActiveDocument).DoStartupInit();
        }

        public void CheckCiteFormat()
        {
            new CitrusFunctionality.CheckCiteFormat(Application.ActiveDocument, "CheckCiteFormat").check_cite_format();
        }

        /// <summary>Finds the suspected cites as Check Cite Format does, merges them with the managed
        /// ones and shows the list.</summary>
        public CiteListDisplay CiteList()
        {
            Stopwatch watch = Stopwatch.StartNew();
            CCFWorker ccfw = new CitrusFunctionality.CheckCiteFormat(Application.ActiveDocument, "CiteList").ccfw;
            ccfw.do_check_cite_format_work();
            FDCWorker fdcw = (FDCWorker)new DynamicPsychFuncFactory().createInstance("FDCWorker_Dynamic");
            fdcw.wdApp = Application;
            List<DocToolsCite> cites = fdcw.do_create_dtcites(ccfw.citeList);
            return new CiteListDisplay(cites, Application.ActiveDocument, (int)watch.Elapsed.TotalSeconds);
        }

        public void CheckQuotes()
        {
            ((CitrusFunctionality.CheckQuotes)DynamicCitrusDataFactory.newDynamicCheckQuotes(Application.ActiveDocument)).performQuoteChecking();
        }

        public void EditCite()
        {
            new LMOInterface().EditExistingManaged();
        }

        public void SetCiteFormat(string format)
        {
            new VBAMacros(Application.ActiveDocument).SetCiteFormat(format);
        }
    }
}
