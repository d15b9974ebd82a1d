using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using Microsoft.Office.Interop.Word;
using Microsoft.VisualBasic;
using Microsoft.Office.Core;
using Word = Microsoft.Office.Interop.Word;
using System.Windows.Forms.Integration;
using System.Runtime;
using FindDocumentCites;
using DTCiteType = FindDocumentCites.CiteType;
using SimpleFormFramework;

namespace CitrusFunctionality
{
    public partial class FDCWorker
    {
        public Microsoft.Office.Interop.Word.Application wdApp { get; set; }
        public List<DocToolsCite> dtCites = new List<DocToolsCite>();

        // This is the only field we need from managedCiteWorker,
        // so this is a good place to let others access it.
        // Static, because it points to the same thing for all instances.
        public static ManagedCiteWorker managedCiteWorker = null;

        public FDCWorker()
        {
            if (managedCiteWorker == null)
            {
                managedCiteWorker = (ManagedCiteWorker)new DynamicPsychFuncFactory().createInstance("ManagedCiteWorker_Dynamic");
            }
        }

        public virtual void configure_worker(DynamicPsychFuncFactory factory)
        {

        }

        /// <summary>
        /// Order matters: the sort must run after both sources are merged, and trim_short_text
        /// relies on reading order to carry short text forward to Id and SectionOnly cites.
        /// </summary>
        public virtual List<DocToolsCite> do_create_dtcites(List<PsychCite> citeList)
        {
            // Step 1: Create DT Cites from Citrus Bookmark
            dtCites = add_citrus_cites();

            // Step 2: Add in Suspected and Unmanaged Cites ("Suspected" Cites has bookmarks). 
            add_suspected_cites(citeList);

            // Step 3: Sort in regular reading order.
            sort_in_read_order();

            // Step 4: Remove Short Text from Case, Encyclopedia, and StateStatuteCite, CFRCite, 
            trim_short_text();
            return dtCites;
        }

        public virtual void add_suspected_cites(List<PsychCite> citeList)
        {
            foreach (PsychCite p in citeList)
            {
                // Suspected cites are appended after the bookmark cites, so populate_psych_cite
                // can search every cite already in dtCites, including earlier suspected ones.
                dtCites.Add(populate_psych_cite(p));
            }
        }

        public virtual List<DocToolsCite> add_citrus_cites()
        {
            List<DocToolsCite> dtList = new List<DocToolsCite>();
            // Only bookmarks whose name carries a numeric suffix are treated as managed cites, and
            // the number is passed on as the cite id.
            Regex reg = new Regex("CITRUS_BOOKMARK(\\d+)");

            foreach (Bookmark bm in wdApp.ActiveDocument.Bookmarks)
            {
                Match m = reg.Match(bm.Name);
                if (m.Success)
                {
                    int j = Convert.ToInt32(m.Result("$1"));
                    DocToolsCite ddc = new DocToolsCite(bm, j);
                    dtList.Add(populate_citrus_cite(bm, j));
                }
            }
            return dtList;
        }

        public virtual DocToolsCite populate_psych_cite(PsychCite p)
        {
            DocToolsCite ddc = new DocToolsCite();
            ddc.fullText = p.range.Text;
            ddc.start = p.range.Start;
            ddc.end = p.range.End;
            ddc.story = p.bm.StoryType;
            ddc.shortText = p.tabName;
            // The first pattern is used, so for encyclopedias the Full form comes before the Short
            // form.
            ddc.pattern = p.pattern[0];
            ddc.index = p.bm.Range.Start;
            ddc.name = p.bm.Name;
            ddc.readOrderIndex = p.readOrderIndex;
            ddc.citeType = DTCiteType.suspected;
            ddc.foundBy = p.GetType().ToString().Replace("CitrusFunctionality.", "");
            // Code for All Cases with a short cite: see if the short cite is a shortened form of a particular cite on
            // the TOA, and if so, use it.  
            if (p.GetType() == typeof(PsychCase))
            {
                if (ddc.pattern.Equals("Short.ShortCaseCite"))
                {
                    // A short case cite is matched to the full cite with the same reporter and the
                    // closest first page at or below its own page. For example, a short page 105
                    // against full cites at 100 and 90 picks 100, with a difference of 5.
                    int shortest = int.MaxValue;
                    Regex reg = new Regex("(\\d+\\s+.+)\\s+(\\d+)");
                    Match m = reg.Match(ddc.shortText);
                    if (m.Success)
                    {
                        string wsPage = null;
                        Match ws = pinpageRegex.Match(ddc.shortText);
                        if (ws.Success)
                        {
                            wsPage = ws.Result("$1");
                        }
                        string shortReporter = m.Result("$1");
                        int shortPage = Convert.ToInt32(m.Result("$2"));
                        foreach (DocToolsCite d2 in dtCites)
                        {
                            if (d2.citeType != DTCiteType.unmanaged)
                            {
                                if (d2.pattern.Equals("Full.CaseCitation") || d2.pattern.Equals("Short.ShortCaseCite"))
                                {
                                    m = reg.Match(d2.shortText);
                                    if (m.Success)
                                    {
                                        string longReporter = m.Result("$1");
                                        int longPage = Convert.ToInt32(m.Result("$2"));
                                        if (longReporter.Equals(shortReporter, StringComparison.InvariantCultureIgnoreCase) && shortPage >= longPage)
                                        {
                                            int diff = shortPage - longPage;
                                            if (diff >= 0 && diff < shortest)
                                            {
                                                if (diff > 0)
                                                {
                                                    // A pin page is set only when the short cite points
                                                    // past the first page. A difference of 0 means the
                                                    // cite refers to the first page itself, so a pin
                                                    // taken from a farther full cite is dropped.
                                                    ddc.PinPage = wsPage;
                                                }
                                                else
                                                {
                                                    ddc.PinPage = null;
                                                }
                                                ddc.shortText = d2.shortText;
                                                shortest = diff;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // END Adjust shortname case code

                // Populate pincite and parallel cite fields (old history/presently unknown as to why this was necessary, but we need to check cite type)
                if (((PsychCase)p).pinpage != null)
                {
                    ddc.PinPage = ((PsychCase)p).pinpage;
                }
                ddc.isParallel = ((PsychCase)p).isParallel;
                ddc.parallel = ((PsychCase)p).parallel;
            } // End of populating Case pincite and parallel cite fields

            // Adjust PinPage for Id Cites
            // See comment on PsychId::pinpage
            else if (p.GetType() == typeof(PsychId) && dtCites.Count > 0)
            {
                // Find the last cite in dtCite
                DocToolsCite lastCite = null;
                // SectionOnly entries are skipped, so an Id cite follows the last real citation.
                for (int j = dtCites.Count - 1; j >= 0; --j)
                {
                    if (!dtCites[j].pattern.Equals("SectionOnly"))
                    {
                        lastCite = dtCites[j];
                        break;
                    }
                }

                // At this point, "ddc" is Id Cite .. "lastCites is the cite immediately preceeding lastCite"
                // When "Id., at" is used where the text within the parentheses is empty, there;s no point in re-implementing everything;
                // we can just use the value of the variable named "lastCite". If 'at:' is not preceeded by a cite, then using "Id., at"
                // is a typographical error, so we have the present code emit a blank pincite.

                Regex r1 = new Regex("id.,?\\s+([^\\(\\)]*)", RegexOptions.IgnoreCase);
                Match m2 = r1.Match(ddc.fullText.Trim());
                if (m2.Success && (!m2.Result("$1").Equals("")))
                {
                    // Case 1: Id Cites has normal format, and the "at" something appears as expected....
                    // We need to find out if "at" is on the inside or the outsode of the parentheses. (assumption: string doesn't end within ')' )
                    string s1 = m2.Result("$1");
                    // Takes the first number after "id." with an optional "at" or "p." in front.
                    // For example, "Id., at p. 42" gives 42.
                    Regex pinregx = new Regex(",?\\s*(?:at\\s+)?(?:p(?:ages?|p\\.?|\\.)?\\s*)?(\\d+)", RegexOptions.IgnoreCase);
                    m2 = pinregx.Match(s1);
                    if (m2.Success)
                    {
                        ddc.PinPage = m2.Result("$1");
                    }
                }

                // Case 2: The Id Cite in question didn't have a page number so we verify that the Id Cite for the previous cites has a page number:
                // if so, it inherits the full value of PinPage (see comment).
                else if (lastCite != null)
                {
                    if (lastCite.PinPage != null)
                    {
                        ddc.PinPage = lastCite.PinPage;
                    }
                }
            }
            return ddc;
        }

        /// <summary>
        /// sort in the read order
        ///      sort the dtCite based on readOrderIndex (string index of the paragraph)
        /// </summary> 
        public virtual void sort_in_read_order()
        {
            if (dtCites.Count < 2)
            {
                return;
            }

            // Bubble sort by readOrderIndex, with the bookmark start position breaking ties. Equal
            // entries are never swapped, so the sort is stable.
            bool swapped = true;
            do
            {
                swapped = false;
                for (int i = 1; i < dtCites.Count; i++)
                {
                    long last = dtCites[i - 1].readOrderIndex;
                    long curr = dtCites[i].readOrderIndex;
                    if ((last == curr && dtCites[i - 1].index > dtCites[i].index) || last > curr)
                    {
                        DocToolsCite d = dtCites[i - 1];
                        dtCites[i - 1] = dtCites[i];
                        dtCites[i] = d;
                        swapped = true;
                    }
                }
            }
            while (swapped);
        }

        ///
        /// <summary>
        /// trim_short_text 
        /// 		for State Statute Cites, 
        /// 		for CFR Cites, 
        /// 		for Case Cites, and
        /// 		for Constitution Cites
        /// 		for Procedural Rules
        /// and strip other superflours information
        /// </summary> 
        public virtual void trim_short_text()
        {

            string prev = "";
            Regex r;
            Match m;
            string matchValue;

            foreach (DocToolsCite p in dtCites)
            {
                switch (p.pattern)
                {
                    case "Full.CFR_Citation":
                        p.shortText = managedCiteWorker.strip_subsections(p.shortText);
                        break;

                    case "Full.ProceduralRules":
                        p.shortText = p.shortText.Replace("the ", "").Trim();
                        r = new Regex(@"^R\. \d+[A-Za-z]*(?:[ \u00a0]*[\(\[][A-Za-z0-9\-\.]*[\)\]])*\s*");
                        m = r.Match(p.shortText);
                        if (m.Success)
                        {
                            matchValue = m.Value;
                            // Moves a leading rule number to the end. For example, "R. 12(b) Civ.
                            // P." becomes "Civ. P. R. 12(b)".
                            p.shortText = p.shortText.Substring(m.Length) + " " + matchValue;
                            p.shortText = p.shortText.Trim();
                        }
                        p.shortText = managedCiteWorker.strip_subsections(p.shortText);
                        break;

                    case "Full.StateStatuteCite":
                        p.shortText = managedCiteWorker.strip_subsections(p.shortText);
                        break;

                    case "Id":
                        // An Id cite with no short text takes the short text of the nearest
                        // earlier non-SectionOnly cite. With none, it uses its own full text.
                        if ((p.shortText == null) && (prev != null) && (prev.Length > 0))
                        {
                            p.shortText = prev;
                        }
                        else if (p.shortText == null)
                        {
                            p.shortText = p.fullText;
                        }
                        break;

                    case "SectionOnly":
                        // Only cites before this one in the list are scanned. The last earlier
                        // cite whose full text contains the "§" short text supplies the name.
                        string section = p.shortText;
                        foreach (DocToolsCite d in dtCites)
                        {
                            if (d == p)
                            {
                                break;
                            }

                            if ((d.shortText[0] != '§') && (section[0] == '§') &&
                                    (d.fullText.IndexOf(section) != -1))
                            {
                                p.shortText = d.shortText;
                            }
                        }
                        break;

                    // These full forms keep their short text as it was built.
                    case "Full.AmJur":
                    case "Full.CJS":

                    case "Full.CaseCitation":

                    case "Full.Dictionaries":

                    case "Full.FederalRegisterCitation":

                    case "Full.PeriodicalCP":

                    case "Full.PeriodialNP":

                    case "Full.Restatement":

                    case "Full.StateConstitution":

                    case "Full.USConstitution":

                    case "Full.USStatute":
                        break;

                    default:
                        p.shortText = (managedCiteWorker.strip_subsections(p.shortText));
                        break;
                }

                // SectionOnly cites are skipped when prev is updated, so a later Id cite follows
                // the last real citation.
                if (!p.pattern.Equals("SectionOnly"))
                {
                    prev = p.shortText;
                }

                if (p.shortText == null)
                {
                    p.shortText = p.fullText;
                }
            }
        }

        private static Regex pinpageRegex = new Regex(".+\\s(\\d+)$");
    }

    public class FDCWorker_Dynamic : FDCWorker
    {
        public FDCWorker_Dynamic()
        {
        }
    }
}
