/*
 * Bridges the add-in's managed code to Word and to macros in the Citrus.dot template, invoking
 * them through Application.Run or late-bound InvokeMember. The static wdApp is shared with
 * LMOInterface and has to be assigned before any other member runs; UpdatePreferences attaches to
 * a running Word instance when it is still null. GetCaseInfo runs a macro and then reads its
 * results back from document variables. RegenerateAfterDrop keeps the last selection in the static
 * Text and range fields and compares each new selection against them to spot a drop, then forces
 * cite regeneration. A background worker applies the citation format, and its completion handler
 * closes the spinner.
 */
using System;
using System.Collections.Generic;
using Microsoft.Office.Interop.Word;
using Microsoft.Win32;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using SimpleFormFramework;
using CitrusFunctionality;
using System.ComponentModel;
using System.Reflection;

namespace CitrusFunctionality
{
    public partial class VBAMacros
    {
        public const string CiteNotRecognized = "(No suggestions)";
        public static Microsoft.Office.Interop.Word.Application wdApp;
        /// <summary>
        /// Last selection text recorded by RegenerateAfterDrop; null until its first recording
        /// pass.
        /// </summary>
        public static string Text;
        /// <summary>
        /// Passed to the SetJurFrRibbon macro by doSetCiteFormat, so it must be set before that
        /// worker starts.
        /// </summary>
        public static string citeFormat;

        /// <summary>
        /// Static LMOInterface instance used here only for DoLMOLogging calls.
        /// </summary>
        private static LMOInterface logObject = new CitrusFunctionality.LMOInterface();
        private static LMOInstrumentation lmoI = new LMOInstrumentation();
        
        /// <summary>
        /// Closed by bw_RunWorkerCompleted, so it has to be assigned by the time the worker
        /// finishes.
        /// </summary>
        private static SimpleTextSpinner sts = null;
        public static bool ReadLock;
        /// <summary>
        /// Ensures rule data is requested at most once per process; it is set before the request,
        /// so a failed request is not repeated.
        /// </summary>
        private static Boolean RuleDataFileDownloaded = false;


        #region BooleanStatusFunctions used for button state
        /// <summary>
        /// True when any bookmark in the current selection passes isCitrusBookmark; used for button
        /// state.
        /// </summary>
        public Boolean CitationDetailsEnabled()
            {

                foreach (Bookmark bm in wdApp.Selection.Bookmarks)
                {
                    if (isCitrusBookmark(bm))
                    {
                        return true;
                    }
                }
                return false;
            }

        #endregion

        #region helper functions

        // Quick check to see if the bookmark indicates it was created by Citrus
        public bool isCitrusBookmark(Bookmark bookmark)
        {
            // Matches the marker anywhere in the name, while RegenerateAfterDrop requires the name
            // to start with it.
            if (bookmark.Name.IndexOf("CITRUS_BOOKMARK") != -1)
                return true;

            return false;
        }
        #endregion

            /// <summary>
            /// Selection range recorded together with Text; used to compare start positions when
            /// detecting a drop.
            /// </summary>
            public static Microsoft.Office.Interop.Word.Range range = null;
            /// <summary>
            /// Drop tracking is on by default; setInternalDragAndDropStatus toggles it.
            /// </summary>
            public static Boolean trackingOn = true;
            public static ManagedCiteWorker managedCiteWorker = null;

            /// <summary>
            /// Looks for an installed add-in named Citrus.dot, compared case-insensitively. Rule
            /// data is requested before that check, so it is fetched even when the template is
            /// missing. When the template is found, its startup macro runs; otherwise a message box
            /// is shown.
            /// </summary>
            public void DoStartupInit()
            {
                logObject.DoLMOLogging("DoStartupInit", "Initial call");

                Boolean installFound = false;
                foreach (AddIn item in wdApp.AddIns)
                {
                    if (item.Installed == true && item.Name.Equals("Citrus.dot", System.StringComparison.InvariantCultureIgnoreCase))
                    {
                        installFound = true;
                        break;
                    }
                }

                if (!RuleDataFileDownloaded)
                {
                    RuleDataFileDownloaded = true;
                    logObject.DoLMOLogging("DoStartupInit", "GetRuleFileData");

                    lmoI.GetRuleFileData();
                }

                if (installFound)
                {
                    logObject.DoLMOLogging("DoStartupInit", "Call Citrus.ThisDocument.DoStartupInit");

                    // The document's Saved flag is restored after the macro, so startup work does
                    // not leave the document marked as changed.
                    Boolean wasSaved = wdApp.ActiveDocument.Saved;
                    // Word's Application.Run takes the macro name plus thirty optional arguments,
                    // each filled with Missing.Value here.
                    wdApp.Run("Citrus.ThisDocument.DoStartupInit", System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value);

                    wdApp.ActiveDocument.Saved = wasSaved;
                }
                else
                {
                    MessageBox.Show("We are unable to complete this request because an application file has been disabled.  For assistance, please contact Customer Support.", "Telbeno® for Microsoft Office®", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }

                logObject.DoLMOLogging("DoStartupInit", "Exit");
            }

            public void EditUndo()
            {
                // No exception handling, so a failure in the macro reaches the caller.
                wdApp.Run("Citrus.thisDocument.EditUndo", System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value);
            }

        public void ForceRegenerateCites()
            {
                // Any failure from the macro is swallowed; RegenerateAfterDrop relies on this
                // being silent.
                try
                {
                    wdApp.Run("Citrus.thisDocument.ForceRegenerateCites", System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value);
                }
                catch
                {
                }
            }

        /// <summary>
        /// Runs the GetCaseInfo macro with trimmed arguments. The macro reports back through
        /// document variables, and only the five __CITRUS_ names shown below are copied. A key is
        /// absent when its variable does not exist. On an exception, including a null argument
        /// reaching Trim, the error goes to PhoneHQ and whatever was gathered so far is returned.
        /// </summary>
        public Dictionary<String, String> GetCaseInfo(String volume, String reporter, String first_page)
        {
            Dictionary<String, String> hash = new Dictionary<string, string>();
            try
            {
                // Late-bound Run passes only the arguments given, rather than the thirty-argument
                // form used elsewhere.
                wdApp.GetType().InvokeMember("Run", System.Reflection.BindingFlags.InvokeMethod, Type.DefaultBinder, wdApp, new object[] { "GetCaseInfo", volume.Trim(), reporter.Trim(), first_page.Trim() });

                // For each variable, insert it in to our case data block.
                foreach (Variable variable in wdApp.ActiveDocument.Variables)
                {
                    if (variable.Name.Equals("__CITRUS_FIRST_PARTY"))
                    {
                        hash["first_party"] = variable.Value;
                    }
                    if (variable.Name.Equals("__CITRUS_FIRST_RELATOR"))
                    {
                        hash["first_relator"] = variable.Value;
                    }
                    if (variable.Name.Equals("__CITRUS_SECOND_PARTY"))
                    {
                        hash["second_party"] = variable.Value;
                    }
                    if (variable.Name.Equals("__CITRUS_SECOND_RELATOR"))
                    {
                        hash["second_relator"] = variable.Value;
                    }
                    if (variable.Name.Equals("__CITRUS_MODIFIER"))
                    {
                        hash["modifier"] = variable.Value;
                    }
                }

            }
            catch (Exception ex)
            {
                PhoneHQ phone = new PhoneHQ("GetCaseInfo:(" + volume + ", " + reporter + ", " + first_page + ")", ex.Message);
            }

            return hash;
        }

        /// <summary>
        /// Parses a pipe-delimited string juris|deyear|docName|firstPage|cite. The lazy groups stop
        /// at the first four pipes and cite takes the rest. For example, "FL|1999|Smith v.
        /// Jones|12|12 So. 2d 34" gives docName "Smith v. Jones", first_party "Smith" and
        /// second_party "Jones". With fewer than four pipes the match fails and an empty dictionary
        /// is returned.
        /// </summary>
        public Dictionary<String, String> analyzeMetaData(String str)
        {
            Dictionary<String, String> hash = new Dictionary<string, string>();

            Regex theRegex = new Regex(
                     "(?<juris>.*?)\\|" +
                     "(?<deyear>.*?)\\|" +
                     "(?<docName>.*?)\\|" +
                     "(?<firstPage>.*?)\\|" +
                     "(?<cite>.*)");

            Match found = theRegex.Match(str);

            if (found.Success)
            {
                for (int i = 1; i < found.Groups.Count; i++)
                {
                    hash[theRegex.GroupNameFromNumber(i)] = found.Groups[theRegex.GroupNameFromNumber(i)].Value;
                }

                // Split the doc name (party1 v party2) into two parts
                if (hash.ContainsKey("docName"))
                {
                    Regex justParties = new Regex(
                    "(?<first_party>.+?)\\s+v\\.\\s+(?<second_party>.+)$");
                    found = justParties.Match(hash["docName"]);

                    for (int i = 1; i < found.Groups.Count; i++)
                    {
                        hash[justParties.GroupNameFromNumber(i)] = found.Groups[justParties.GroupNameFromNumber(i)].Value;
                    }
                }
            }

            return hash;
        }

        public void PasteQuote()
        {
            wdApp.Run("Citrus.thisDocument.PasteQuote", System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value);
        }

        // This function tracks drag/drop and other operations that might display the citation. Since there are many
        // operations, we simply track status and generate the proper form of the citation right away.

        public Boolean internalDragAndDropStatus()
        {
            return trackingOn;
        }

        public void setInternalDragAndDropStatus(Boolean status)
        {
            trackingOn = status;
        }

        /// <summary>
        /// Skipped while tracking is off, while a TOA insert is in progress, or when the background
        /// toggle is on. A drop is taken to be the same trimmed text now selected at a different
        /// start position. In that case only the first bookmark starting with CITRUS_BOOKMARK
        /// triggers a regeneration. Otherwise the current selection is recorded for the next call,
        /// and all errors are swallowed.
        /// </summary>
        public void RegenerateAfterDrop()
        {
            Boolean background;

            background = lmoI.isBackgroundToggledOn();
            // On the first call Text is null, so the else branch records the selection, and range
            // is non-null whenever Text is.
            if (trackingOn && !TOAPrefForm.performingInsertTOA && !background)
            {
                try
                {
                    // A drop takes place when the text is the same (and real text), but the range has changed.
                    if (Text != null && Text.Trim().Equals(wdApp.Selection.Text.Trim()) && range.Start != wdApp.Selection.Range.Start)
                    {
                        foreach (Bookmark bookmark in wdApp.Selection.Bookmarks)
                        {
                            if (bookmark.Name.StartsWith("CITRUS_BOOKMARK"))
                            {
                                logObject.DoLMOLogging("RegenerateAfterDrop", "Entry:" + trackingOn.ToString());

                                    ForceRegenerateCites();

                                logObject.DoLMOLogging("RegenerateAfterDrop", "Exit:" + trackingOn.ToString());
                                break;
                            }
                        }
                    }
                    else
                    {
                        // Update the tracked text
                        Text = wdApp.Selection.Text;
                        range = wdApp.Selection.Range;
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// DoWork handler that runs the cite-format change on the worker's thread.
        /// </summary>
        private void BackgroundWorker_doSetCiteFormatWork(object sender, DoWorkEventArgs e)
        {
            doSetCiteFormat();
        }

        private void bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Closes the spinner once the worker has finished, whether or not the work succeeded.
            sts.Close();
        }

        /// <summary>
        /// Selects every editable range of the active document, then runs the SetJurFrRibbon macro
        /// with citeFormat, so the format is applied to the whole document.
        /// </summary>
        private void doSetCiteFormat()
        {
            // We must completely regenerate the document, including applying styles. Start by
            // selecting the entire document.
            wdApp.ActiveDocument.SelectAllEditableRanges(System.Reflection.Missing.Value);

            // Remember the current selection
            Range myRange = wdApp.Application.Selection.Range;

            wdApp.GetType().InvokeMember("Run", System.Reflection.BindingFlags.InvokeMethod, Type.DefaultBinder, wdApp, new object[] { "SetJurFrRibbon", citeFormat});
        }

        // Add a parameter for the preferences string.  This string will store everything including advanced preferences.
        public static void UpdatePreferences(string XMLString)
        {
            logObject.DoLMOLogging("UpdatePreferences", "Entry:" + XMLString);

            if (wdApp == null)
            {
                wdApp = (Microsoft.Office.Interop.Word.Application)System.Runtime.InteropServices.Marshal.GetActiveObject("Word.Application");
            }

            wdApp.GetType().InvokeMember("Run", System.Reflection.BindingFlags.InvokeMethod, Type.DefaultBinder, wdApp, new object[] { "UpdatePreferences", XMLString });

            logObject.DoLMOLogging("UpdatePreferences", "Exit");
        }
    }
}
