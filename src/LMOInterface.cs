/*
 * Resolves a case citation given as volume, reporter and page into a flat XML-like record string,
 * with the four-field *NO* string as the default. GetDocFromTelbeno maps the reporter through
 * PsychCase.reporter_name_map and checks a static cache shared by every instance. On a miss it
 * sends buildCitationRequest's request through getResponse. If that yields the NoDocumentFound
 * sentinel, it instead fetches document text with getDocument and scrapes its header fields in
 * extractDataFromDoc. Either result passes through normalizeDecisionDate before it is cached, and
 * each lookup is wrapped in LMOInstrumentation start/end timing calls.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using Microsoft.Office.Interop.Word;
using SimpleFormFramework;

namespace CitrusFunctionality
{
    [ComVisible(true)]
    [Guid("8A601306-AEAF-4733-BABD-2B1795202564")]
    public partial class LMOInterface : ILMOInterface
    {
        static Microsoft.Office.Core.COMAddIn lmoObject = null;
        /// <summary>
        /// Reads VBAMacros.wdApp on every access, so it is null until that static field has been
        /// assigned.
        /// </summary>
        static Microsoft.Office.Interop.Word.Application wdApp { get { return VBAMacros.wdApp; } }
        /// <summary>
        /// Process-wide cache keyed by volume, mapped reporter and page joined with no separator,
        /// holding the already-normalized record string; nothing shown removes entries.
        /// </summary>
        static Dictionary<string, string> cache = new Dictionary<string, string>();
        /// <summary>
        /// Shared instance whose theRegex splits a header cite into named groups inside
        /// extractDataFromDoc.
        /// </summary>
        static PsychCase psychCase = new PsychCase();
        /// <summary>
        /// Exact text compared against getResponse's result to decide whether the fallback document
        /// scrape is needed.
        /// </summary>
        static string NoDocumentFound = "No Document Found";
        static LMOInstrumentation lmoI = null;

        public void GetDocFromTelbeno(string volume, string reporter, string page, out string retVal)
        {
            String tempReporter = reporter;

            // The lookup key is the compacted, lower-cased reporter; when there is no entry, the
            // caller's reporter is used unchanged for the key and both lookups.
            if (PsychCase.reporter_name_map.map.ContainsKey(Utilities.compact(reporter).ToLower()))
            {
                tempReporter = PsychCase.reporter_name_map.map[Utilities.compact(reporter).ToLower()];
            }

            string cacheKey = volume + tempReporter + page;
            // The out parameter needs a value before any branch; every path below overwrites it.
            retVal = "*NO*|*NO*|*NO*|*NO*";

            if (cache.ContainsKey(cacheKey))
            {
                retVal = cache[cacheKey];
            }
            else
            {
                string request = buildCitationRequest(volume, tempReporter, page);
                LMOInstrumentation.startTime("Watson:" + request);
                string response = getResponse(request);
                LMOInstrumentation.endTime("Watson:" + request);

                // Drop back to LDC code if Watson couldn't find the doc
                if (!response.Equals(NoDocumentFound))
                {
                    // The normalized form is what gets cached, so cache hits return it without
                    // reprocessing.
                    response = normalizeDecisionDate(response);
                    cache[cacheKey] = response;
                    retVal = response;

                    return;
                }

                 LMOInstrumentation.startTime("LDC:" + volume + " " + tempReporter + " " + page);
                String foundDoc = getDocument(volume, tempReporter, page);
                 LMOInstrumentation.endTime("LDC:" + volume + " " + tempReporter + " " + page);
                // The search term is volume plus mapped reporter, but the record's Reporter field
                // echoes the caller's original reporter string.
                retVal = normalizeDecisionDate(extractDataFromDoc(foundDoc, volume + " " + tempReporter, volume, reporter, page));
                cache[cacheKey] = retVal;
            }
        }

        /// <summary>
        /// Rewrites the text of the first DecisionDate element as month/day/year without leading
        /// zeros, e.g. "2001-03-05" becomes "3/5/2001". Parsing uses DateTime.TryParse with the
        /// current culture; when there is no element or the text does not parse (such as "*NO*"),
        /// the input comes back unchanged. The replacement is applied to every DecisionDate
        /// element, using the first one's date.
        /// </summary>
        public string normalizeDecisionDate(String xmlString)
        {
            String orgString = xmlString;
            Regex re = new Regex("<DecisionDate>(.+?)</DecisionDate>",RegexOptions.IgnoreCase);
            Match m = re.Match(xmlString);
            if (m.Success)
            {
                DateTime d = new DateTime();
                if (DateTime.TryParse(m.Result("$1"), out d))
                {
                    orgString = Regex.Replace(xmlString, "<DecisionDate>(.+?)</DecisionDate>", "<DecisionDate>" + d.Month.ToString() + "/" + d.Day + "/" + d.Year.ToString() + "</DecisionDate>");
                }
            }

            return orgString;
        }

        public string buildCitationRequest(String volume, String reporter, String page)
        {
            // With IgnoreCase this removes every character except ASCII letters and digits, so
            // "So. 2d" becomes "so2d".
            Regex re = new Regex("[^a-z\\d]*", RegexOptions.IgnoreCase);
            // Remove all chars that are not letters or digits
            volume = re.Replace(volume, "").Replace(" ", "").ToLower();
            reporter = re.Replace(reporter, "").Replace(" ", "").ToLower();
            page = re.Replace(page, "").Replace(" ", "").ToLower();

            // For this reporter a leading section letter on the page is moved onto the reporter:
            // page "D123" becomes reporter "flalweeklyd" and page "123". The StartsWith checks
            // ensure page[0] exists.
            if (isFlaLWeekly(reporter))
            {
                if (page.StartsWith("b") || page.StartsWith("c") || page.StartsWith("d") || page.StartsWith("s"))
                {
                    reporter = reporter + page[0];
                    page = page.Substring(1);
                }
            }

            // The page goes into PinPage while FirstPage is left empty.
            String request = "<Request>" +
                                "<Vol>" + volume + "</Vol>" +
                                "<Reporter>" + reporter + "</Reporter>" +
                                "<FirstPage></FirstPage>" +
                                "<PinPage>" + page + "</PinPage>" +
                                "<Jurisdiction>bluebook</Jurisdiction>" +
                             "</Request>";

            return request;
        }

        internal bool isFlaLWeekly(string reporter)
        {
            if (reporter.Equals("flalweekly"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Scrapes header assignments of the form this.name="value" from the document text. The
        /// values are returned as a Response/Record string whose Vol and Reporter come from the
        /// caller and whose missing fields stay "*NO*".
        /// </summary>
        public string extractDataFromDoc(String str, String searchTerm, String volume, String reporter, String page)
        {
            Regex headerCourtRegEx = new Regex("this\\.ajuri=\"(.+?)\"");
            Regex headerTitleRegEx = new Regex("this\\.docName=\"(.+?)\"");
            Regex headerDecYearRegEx = new Regex("this\\.deyear=\"(.+?)\"");
            Regex headerCiteRegEx = new Regex("this\\.cite=\"(.+?)\"");
            // Captures the trailing run of digits after the last whitespace, e.g. "456" from "123
            // So. 2d 456".
            Regex beginningPageRegEx = new Regex(".+\\s(\\d+)$");
            String t = searchTerm;
            Dictionary<string, string> hash = new Dictionary<string, string>();

            // Periods become a pattern allowing a space or period, one or two long, so "12 So. 2d"
            // becomes "12 So[\s\.]{1,2}2d" and matches "12 So 2d" or "12 So.2d".
            if (searchTerm.IndexOf(". ") != -1)
            {
                t = searchTerm.Replace(". ", "[\\s\\.]{1,2}");
            }
            else if (searchTerm.IndexOf(".") != -1)
            {
                t = searchTerm.Replace(".", "[\\s\\.]{1,2}");
            }

            // Finds the first cite after the refpt_SSL1TOP anchor that matches the search term
            // followed by a page number.
            Regex pageNoteRegEx = new Regex("<a id=\"refpt_SSL1TOP\">.+?(" + t + "\\s*\\d+)");

            String court = "*NO*";
            String dec_date = "*NO*";
            String title = "*NO*";
            String firstPageCite = "*NO*";
            String documentPages = "*NO*";

            if (headerCourtRegEx.Match(str).Success)
            {
                court = headerCourtRegEx.Match(str).Result("$1");
            }
            if (headerDecYearRegEx.Match(str).Success)
            {
                dec_date = headerDecYearRegEx.Match(str).Result("$1");
            }
            if (headerTitleRegEx.Match(str).Success)
            {
                title = headerTitleRegEx.Match(str).Result("$1");
            }
            if (headerCiteRegEx.Match(str).Success)
            {
                firstPageCite = headerCiteRegEx.Match(str).Result("$1");

                if (beginningPageRegEx.Match(firstPageCite).Success)
                {
                    documentPages = beginningPageRegEx.Match(firstPageCite).Result("$1");
                }

                // A trailing space is appended before matching the header cite with
                // psychCase.theRegex; each named group's value is copied into hash.
                Match match = psychCase.theRegex.Match(firstPageCite + " ");
                for (int i = 1; i < match.Groups.Count; i++)
                {
                    hash[psychCase.theRegex.GroupNameFromNumber(i)] = match.Groups[psychCase.theRegex.GroupNameFromNumber(i)].Value;
                }

                // When the header cite's reporter is not in the search term, the header cite
                // belongs to another reporter, so the page is taken from the anchored cite in the
                // requested reporter, or reset to "*NO*" if none is found.
                if (searchTerm.IndexOf(hash["reporter"]) == -1)
                {
                    if (pageNoteRegEx.Match(str).Success)
                    {
                        firstPageCite = pageNoteRegEx.Match(str).Result("$1");
                        if (beginningPageRegEx.Match(firstPageCite).Success)
                        {
                            documentPages = beginningPageRegEx.Match(firstPageCite).Result("$1");
                        }
                    }
                    else
                    {
                        documentPages = "*NO*";
                    }
                }

            }

            // Splits the title at the first " v. " only, so "A v. B v. C" gives Party1 "A" and
            // Party2 "B v. C"; without " v. " the whole title is Party1 and Party2 is empty.
            String[] partyListing = title.Split(new String[] { " v. " }, 2, StringSplitOptions.None);

            String rString = "<Response>" +
                "<Record>" +
                "<Party1>" + partyListing[0] + "</Party1>";

            if (partyListing.Length > 1)
            {
                rString += "<Party2>" + partyListing[1] + "</Party2>";
            }
            else
            {
               rString += "<Party2></Party2>";
            }

            rString += "<Vol>" + volume + "</Vol>" +
                "<Reporter>" + reporter + "</Reporter>" +
                "<FirstPage>" + documentPages + "</FirstPage>" +
                "<Court>" + court + "</Court>" +
                "<DecisionDate>" + dec_date + "</DecisionDate>" +
                "<LNI>1234567890987654321</LNI>" +
                "</Record>" +
                "</Response>";

            return rString;
        }


        /// <summary>
        /// Exposes instrumentation timing through this COM-visible class; callers pair it with
        /// endTimer using the same description.
        /// </summary>
        public void startTimer(string descr)
        {
            LMOInstrumentation.startTime(descr);
        }


        public void endTimer(string descr)
        {
            LMOInstrumentation.endTime(descr);
        }
    }
}
