/*
 * Finds case citations in a Word document and widens each match to cover the whole citation.
 * populate takes a bookmark and works out the reporter from the merged reporter maps. It decides
 * whether the cite is short or full form, reads the first page after the match and records
 * reporterRefIndex. For full cites it stores the words before the volume in the static
 * caseNameContext, keyed by normalized volume plus reporter. adjust_range widens the range left
 * (short forms only over words already stored under their key), then right over pin pages and
 * notes, trims leading words and picks a pattern name; stitch folds a following case cite in as a
 * parallel citation.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Microsoft.Office.Interop.Word;
using SimpleFormFramework;

namespace CitrusFunctionality
{
    public partial class PsychCase : PsychCite
    {
        /// <summary>
        /// Set in populate when the compacted reporter name is a key of looseleaf_services_map.
        /// make_pattern tests it before isSelectiveReporter and isUnreported.
        /// </summary>
        public bool isLooseLeaf;
        /// <summary>
        /// Set only by stitch, after a following case cite has been absorbed into this one.
        /// </summary>
        public bool isParallel;
        /// <summary>
        /// Set only in make_pattern's last branch, which is reached when the cite is full form and
        /// none of the looseleaf, selective or unreported flags is set.
        /// </summary>
        public bool isReported;
        public bool isSelectiveReporter;
        public bool isUnreported;
        /// <summary>
        /// True when the reporter was found only after a trailing "supp" was cut off. make_xlink
        /// then cuts "supp" again before the lookup and appends " Supp" to the name it finds.
        /// </summary>
        public bool isSupp;
        /// <summary>
        /// Set in populate when no reporter can be resolved but _theRegexWithoutReporter still
        /// matches. It sends adjust_range down the caseNameContext path instead of the normal left
        /// scan.
        /// </summary>
        private bool noReporter;
        /// <summary>
        /// Holds the texts of stitched cites joined by ";". It starts as "" in the constructor,
        /// because stitch reads its Length before appending.
        /// </summary>
        public string parallel;
        /// <summary>
        /// Pin page text. adjust_range_right and stitch fill it only while it is empty; populate
        /// sets it for short forms that use "at" or have an empty reporter.
        /// </summary>
        public string pinpage;
        protected static ReadMapFile admin_reporter_name_map;
        /// <summary>
        /// Matches an optional ordinal, a district, circuit or supreme label, "Court" and "of
        /// Appeal(s)", ending in " in". Example: "Fifth Cir. in ". remove_precursor cuts everything
        /// up to the end of the match.
        /// </summary>
        protected static Regex court_precursor = new Regex("(First|1st|Second|2nd|2d|Third|3rd|3d|Fourth|4th|Fifth|5th|Sixth|6th|Seventh|7th|Eighth|8th|Ninth|9th|Tenth|10th|Eleventh|11th)?\\s*((Dist\\.?(rict)?|Cir\\.?(cuit)?|Supreme))?\\s*(Court)?\\s*(of Appeals?)?\\s+in[,\\s]", RegexOptions.IgnoreCase);
        /// <summary>
        /// Shared by all instances and never cleared here. The key comes from create_cnc_key. The
        /// value is a "|"-joined list of case-name words and nicknames, which adjust_for_short
        /// turns into a regex alternation.
        /// </summary>
        public static Dictionary<string, string> caseNameContext;
        protected static ReadMapFile lexis_database_names_map;
        protected static ReadMapFile looseleaf_services_map;
        /// <summary>
        /// Requires the word "at" before the page marker, as in "at p." or "at pages".
        /// </summary>
        private string AtPage = "(?:(?:\\bat\\s+pp?\\.?(?:ages?)?)\\s*)";
        /// <summary>
        /// Like AtPage, but also accepts a bare "at" or a bare "p.", "pp." or "page" with no "at".
        /// </summary>
        private string AtPageOrAtpage = "(?:(?:(?:\\bat\\s+pp?\\.?(?:ages?)?)\\s*)|(?:\\bat\\s*)|(?:\\bpp?\\.?(?:ages?)?\\s*))";
        private static Regex pubdomRegex;
        public static ReadMapFile reporter_name_map;
        /// <summary>
        /// The range start saved at the end of populate. remove_precursor trims the left side only
        /// while the new start stays before this index.
        /// </summary>
        public int reporterRefIndex;
        /// <summary>
        /// Matches an optional paragraph mark or "P" with a number, then a run of transition words
        /// or commas at the start of the text. Example: "However, " is 9 characters.
        /// </summary>
        protected static Regex precursor = new Regex("^(([" + PsychCite.PILCRO + "P]?\\s*\\d+\\s*)?(Pursuant|However|Similarly|Further|Particularly|Nonetheless|Here|Per |Finally|Cite|Relying|,)+\\s*)", RegexOptions.IgnoreCase);
        protected static ReadMapFile selective_reporter_name_map;
        /// <summary>
        /// Citation signals followed by a space or comma. It is inserted into the leftContext
        /// patterns through its pattern text.
        /// </summary>
        private static Regex signals = new Regex("(\\b[Gg]enerally|[Aa]ccord|[Cc]ontra|[Cc]ompare|[Ss]ee|[Ee]\\.?[Gg]\\.?|[Aa]lso|[Bb]ut|[Cc]f\\.?)[ ,]");
        /// <summary>
        /// Combined alternation of the full volume-reporter-page form, the ", supra" form and the
        /// bare "at page" form. It is built by the first instance only.
        /// </summary>
        public static Regex _theRegex;
        public static Regex _theRegexWithoutReporter;
        public static Regex _theRegexWithReporter;


        public Regex getRegex() { return _theRegex; }

        public override Regex theRegex
        {
            get { return _theRegex; }
        }

        public PsychCase()
        {
            // theRegex returns the static _theRegex, so only the first constructed instance builds
            // the patterns; every later instance finds it set.
            if (theRegex == null)
            {
                // Volume: 1–4 digits, or 1–4 underscores or dashes for a blank volume, optionally
                // preceded by "supra". It must be followed by a space, a no-break space or a dash.
                string volume = "((?:,?\\s*supra,?\\s*)?(?<volume>(\\d{1,4})|[_" + DASH_PACKAGE + "]{1,4})[ \u00A0" + DASH_PACKAGE + "]";
                // Reporter: a run of letters, spaces, periods, "&" and quotes, or series tokens
                // such as "2d" or "4th". It may have a parenthetical and may end with an at-page
                // phrase; the whole group is optional.
                string reporter = "(?<reporter>(?:\\b([a-z\\s\\.&" + SINGLE_QUOTES + "]|(?:\\s*[2-6](?:\\.?d\\.?|th)))+\\s*(\\([^;\\)]*\\))?)?,?\\s*" + AtPageOrAtpage + "?)?";
                // Needs a following page number (optionally led by b, c, d, s, p or a pilcrow) and
                // a delimiter, or a blank of 3–4 underscores or dashes. The top-level "|" makes
                // the Dallam branch a separate alternative of the whole pattern, so it can match
                // with no volume.
                string firstPages = "([ \u00A0" + DASH_PACKAGE + "]{1,4}?(?=[bcdsp" + PILCRO +
                                    "]?\\s*\\d{1,8}[\\., " + DASH_PACKAGE +
                                    "\\r;\\)\\]\\(\\[\\s\\u0002])|(\\s[_" + DASH_PACKAGE + "]{3,4}))|(?<reporter>\\bDallam,?(?:\\s*at)?\\s*(?:pages?|p{1,2})?\\.?)(\\(?:.+?\\))?([ \u00A0]{1,4}?(?=[bcdsp" + PILCRO + "]?\\d{1,6}[." + DASH_PACKAGE + ", ;\\)\\]\\(\\[\\s\\u0002])))";
                // ", supra," optionally followed by an at-page phrase.
                string suppra = "(?:,\\s*supra,?\\s*" + AtPageOrAtpage + "?)";
                // An at-page phrase not preceded by "Id.", and only where a page number follows.
                string noReporter = "(?:(?<!([Ii]d\\.\\s*)),?\\s*" + AtPage + "(?=[bcdsp" + PILCRO + "]?\\d{1,6}[." + DASH_PACKAGE + ", ;\\)\\]\\(\\[\\s]))";
                // populate tests this against the bookmark text plus " 1 ", so the page lookahead
                // in the noReporter branch always has a number to see.
                _theRegexWithoutReporter = new Regex("(" + suppra + "|" + noReporter + ")", RegexOptions.IgnoreCase);
                _theRegexWithReporter = new Regex(volume + reporter + firstPages, RegexOptions.IgnoreCase);
                _theRegex = new Regex("(" + volume + reporter + firstPages + "|" + suppra + "|" + noReporter + ")", RegexOptions.IgnoreCase);


                // Whole-string match against a fixed list of short codes. populate and make_xlink
                // fall back to it when the reporter map has no entry.
                pubdomRegex =
                    new Regex(
                        "^\\b(bl|la|la app|me|mt|sd|vt|nd app|nd|ok civ app|ok|ut app|ut|wi app|wi|nmsc|nmca|ohio|wl|wy)$",
                        RegexOptions.IgnoreCase);
            }
            parallel = "";
            // The maps load once. combine_maps adds only keys not already present, so entries win
            // in the order reporters, admin, looseleaf, selective, lexis. The separate maps are
            // kept because populate uses them to classify the reporter.
            if (reporter_name_map == null)
            {
                reporter_name_map = new ReadMapFile("reporters");
                admin_reporter_name_map = new ReadMapFile("admin_reporters");
                looseleaf_services_map = new ReadMapFile("looseleaf_services");
                selective_reporter_name_map = new ReadMapFile("selective_reporter_name_map");
                lexis_database_names_map = new ReadMapFile("lexis_database_names");
                combine_maps(ref reporter_name_map, admin_reporter_name_map);
                combine_maps(ref reporter_name_map, looseleaf_services_map);
                combine_maps(ref reporter_name_map, selective_reporter_name_map);
                combine_maps(ref reporter_name_map, lexis_database_names_map);
                // Makes sure the Dallam alternative of _theRegex always resolves to a reporter
                // name.
                if (!reporter_name_map.map.ContainsKey("dallam"))
                {
                    reporter_name_map.map.Add("dallam", "Dallam");
                }
            }
            if (caseNameContext == null)
            {
                caseNameContext = new Dictionary<string, string>();
            }
        }

        /// <summary>
        /// Widens a short-form range to the left over case-name words. It starts from the mismatch
        /// status and relies on the kernel to set valid once at least one preceding word matches in
        /// full.
        /// </summary>
        public void adjust_for_short(ref string volume, ref string reporter)
        {
            if (dbg_me)
            {
                Debug.WriteLine("adjust_for_short");
                Debug.WriteLine("v=" + volume);
                Debug.WriteLine("r=" + reporter);
            }
            status = PsychCite.CiteStatus.mismatch;
            string name;
            string regString;
            // Looks up the names stored for the same volume and reporter. With no entry, a generic
            // pattern accepts words that begin with a capital, digit, "(", "." or "#", plus common
            // connectors.
            string keyString = create_cnc_key(volume, reporter);
            if (!caseNameContext.TryGetValue(keyString, out name))
            {
                regString = "^(([\\(0-9A-Z\\.#][^\\s]+)|v\\.?|supra,?|and|an|a|of|the|del|de|in|for|etc\\.?|to|In|re|[Ee]x\\.?|parte|I|rel\\.?|[ ,\\.&\\u00A0" + DASH_PACKAGE + PILCRO + "])+";
            }
            else
            {
                name = SimpleFormFramework.Utilities.cleanRegexStr(name);
                regString = "(" + name + "|I|supra,?|,|\\.| |\\u00A0)+";

            }
            adjust_range_left_kernel(ref regString);
            // If a sentence boundary followed by a signal or "In re" lies inside the widened
            // range, the start moves to just past that period.
            Regex leftContext = new Regex("\\.\\s+(" + signals + "|(In re))");
            Match m = leftContext.Match(range.Text);
            if (m.Success)
            {
                range.Start += m.Index + 1;
            }
            // Drops a leading "In " or "in " but keeps "In re".
            if (range.Text.StartsWith("In ") && !range.Text.StartsWith("In re") ||
                range.Text.StartsWith("in ") && !range.Text.StartsWith("in re"))
            {
                range.Start += 3;
            }
            if (dbg_me) Debug.WriteLine("adjust_for_shot end");
        }

        /// <summary>
        /// Walks left one word at a time while the word between the new and the previous start
        /// fully matches regString. It stops at the first partial or failed match, or when
        /// backup_one_word returns false. It then puts range.Start back at the last accepted
        /// boundary and returns how many matches were seen, counting the one that ended the loop.
        /// </summary>
        private int adjust_range_left_kernel(ref string regString)
        {
            int start;
            Match m;
            int count = 0;
            if (this.dbg_me)
            {
                Debug.WriteLine("adjust_range_left_kernel");
            }
            // Doubled pipes can come from stored name lists; collapsing them removes empty
            // alternatives from the pattern.
            regString = regString.Replace("||", "|");
            if (this.dbg_me)
            {
                Debug.WriteLine("adjust_range_left_kernel");
            }
            if (this.dbg_me)
            {
                Debug.WriteLine("  old range=" + this.range.Start + "-" + this.range.End);
            }
            Regex reg = new Regex(regString);
            start = this.range.Start;
            // If no first word can be backed over, the range is left unchanged and 0 is returned.
            if (!this.backup_one_word(ref this.range, " [()\u000C\r\u000B;" + DOUBLE_QUOTES, true))
            {
                return 0;
            }
            if (this.dbg_me)
            {
                Debug.WriteLine("  new range=" + this.range.Start + "-" + this.range.End);
            }
            // The candidate word is the text between the new start and the start before the
            // backup.
            string inWord = this.range.Text.Substring(0, start - this.range.Start);
            if (this.dbg_me)
            {
                Debug.WriteLine("  inword= " + this.range.Start + "-" + start + " " + inWord);
            }
            for (m = reg.Match(inWord); m.Success; m = reg.Match(inWord))
            {
                count++;
                // reg.Match can succeed on just part of the word, so only a match as long as the
                // whole word counts. Example: "Wade, " matches in full, but "court " fails against
                // a name-only pattern and ends the scan.
                if (m.Value.Length != inWord.Length)
                {
                    break;
                }
                if (this.dbg_me)
                {
                    Debug.WriteLine("inword matched, moving range");
                }
                if (this.dbg_me)
                {
                    Debug.WriteLine("  oldstart=" + start);
                }
                this.status = PsychCite.CiteStatus.valid;
                start = this.range.Start;
                if (!(this.backup_one_word(ref this.range, " \u00A0[()\u000C\u000B\r;" + DOUBLE_QUOTES, false)))
                {
                    break;
                }
                if (this.dbg_me)
                {
                    Debug.WriteLine("  newstart=" + this.range.Start);
                }
                inWord = this.range.Text.Substring(0, start - this.range.Start);
                if (this.dbg_me)
                {
                    Debug.WriteLine("  newinword=" + this.range.Start + "-" + start + " " + inWord);
                    Debug.WriteLine("  mathing " + m.Value + " against inword " + inWord);
                }
            }
            if (this.dbg_me)
            {
                Debug.WriteLine("  resetting start");
            }
            // start holds the boundary before the last backup, so the word that failed is excluded
            // again.
            this.range.Start = start;
            return count;
        }


        /// <summary>
        /// Extends the range right for as long as the growing text after the cite matches the given
        /// tail pattern. A match that covers only a prefix sets the end just after that prefix.
        /// </summary>
        public override void adjust_range_right(string regex)
        {

            Regex reR;
            int cleanStart;
            int cleanEnd;
            Match m;
            Regex paraSpot = new Regex("^,?\\s*(\\d+)");
            if (dbg_me) Debug.WriteLine("GOT HERE before psychcase hascitrusbookmarks " + range.Start + "-" + range.End + "|" + range.Text);
            // A range that covers more than one Citrus bookmark is marked overlapped and left
            // unchanged.
            if (CheckCiteFormat.hasCitrusBookmarks(range) > 1)
            {
                status = PsychCite.CiteStatus.overlapped;
                return;
            }
            if (dbg_me) Debug.WriteLine("GOT HERE psychcase hascitrusbookmarks " + range.Start + "-" + range.End + "|" +
                                        range.Text);
            reR = new Regex(regex, RegexOptions.IgnoreCase);
            cleanStart = this.range.Start;
            cleanEnd = this.range.End;
            // The range is collapsed to the position just after the cite, so the loop below tests
            // only the text that follows it.
            this.range.Start = this.range.End;
            this.range.End = this.range.End + 1;
            if (!this.forward_one_word(ref this.range, " \r\u0007\u000B\u000C;" + DOUBLE_QUOTES))
            {
                if (dbg_me) Debug.WriteLine("psychcase's adjust_range_right backout");
                this.range.Start = cleanStart;
                this.range.End = cleanEnd;
                return;
            }
            // If the first token after the cite is a number (optionally after a comma) and no pin
            // page is known yet, that number becomes pinpage.
            m = paraSpot.Match(this.range.Text);
            if ((this.pinpage == null || this.pinpage.Trim().Length == 0) && m.Success)
            {
                this.pinpage = m.Result("$1");
            }
            for (m = reR.Match(this.range.Text); m.Success; m = reR.Match(this.range.Text))
            {
                if (dbg_me) Debug.WriteLine("testing " + m.Value + "vs" + this.range.Text);
                // The whole scanned text matches, so that end is accepted and one more word is
                // tried. If forward_one_word fails, the last accepted end stays.
                if (m.Value.Equals(this.range.Text))
                {
                    cleanEnd = this.range.End;
                    if (this.forward_one_word(ref this.range, " \r\u0007\u000B\u000C;" + DOUBLE_QUOTES))
                    {
                        continue;
                    }
                    if (dbg_me) Debug.WriteLine("psychcase's adjust_range_right backout");
                    break;
                }
                if (!m.Value.Equals(this.range.Text.Substring(0, m.Value.Length)))
                {
                    break;
                }
                // Only a prefix matched, so the end is cut back to the end of that prefix.
                // Example: text "at 120 (1973)" (13 chars) with match "at 120 " (7 chars) gives
                // cleanEnd = End − 6.
                cleanEnd = this.range.End - (this.range.Text.Length - m.Value.Length);
                break;
            }
            // The start is put back to the original cite start, so only the end moves.
            this.range.Start = cleanStart;
            this.range.End = cleanEnd;


            if (dbg_me) Debug.WriteLine("\nAfter range_right  " + this.range.Text + "  " + this.range.Start);

            if (dbg_me) Debug.WriteLine("snippet is  " + this.range.Text);

            if (dbg_me) Debug.WriteLine("After range_right  " + this.range.Text + "  " + this.range.Start);
            if (dbg_me) Debug.WriteLine("  leave adjust_range_right");

            if (dbg_me) Debug.WriteLine("adjust_range_right end");
        }


        /// <summary>
        /// Widens the range to the whole citation and then derives everything else from it. The
        /// order matters: remove_precursor needs reporterRefIndex from populate, and bm is set to
        /// the final range before make_pattern runs.
        /// </summary>
        public override void adjust_range()
        {
            string volume;
            int start;
            string atPagePinCandidate;
            string supraPagePinCandidate;
            string oldReporter, reporter;
            int cleanStart;
            Regex cleanup;
            Match m;
            string oldVolume;
            string cncKey;
            string test;
            // With no reporter, every stored volume+reporter key is tried in turn. The key whose
            // names extend the range furthest left (ties go to the later key) keeps its volume and
            // reporter in elements.
            if (noReporter)
            {
                supraPagePinCandidate = "";
                start = this.range.Start;
                atPagePinCandidate = null;
                cleanStart = this.range.Start;
                // Splits a key into leading digits ($1, volume), letters with an optional series
                // and "supp" ($2, reporter) and trailing digits. Example: key "410us" gives volume
                // "410" and reporter "us".
                cleanup = new Regex("^(\\d*)([A-Za-z][A-Za-z]*(?:[2-6](?:d|th))?([Ss]upp\\.?)?)(\\d*)");
                foreach (KeyValuePair<string, string> n in caseNameContext)
                {
                    Debug.WriteLine("Key=" + n.Key + ", Value=" + n.Value);
                    cncKey = n.Key;
                    m = cleanup.Match(cncKey);
                    if (!m.Success)
                    {
                        continue;
                    }
                    oldVolume = this.elements["volume"];
                    oldReporter = this.elements["reporter"];
                    this.elements["volume"] = m.Result("$1");
                    this.elements["reporter"] = m.Result("$2");
                    volume = this.elements["volume"];
                    if (volume == null)
                    {
                        volume = "";
                    }
                    reporter = this.elements["reporter"];
                    if (reporter == null)
                    {
                        reporter = "";
                    }
                    else
                    {
                        reporter = reporter.Replace(" at", "").Replace(" page", "");
                        this.elements["reporter"] = reporter;
                    }
                    adjust_for_short(ref volume, ref reporter);
                    // This key reached less far left than the best so far, so elements are
                    // restored. An "Id." range is not accepted as a new best.
                    if (this.range.Start > start)
                    {
                        this.elements["volume"] = oldVolume;
                        this.elements["reporter"] = oldReporter;
                    }
                    else if (this.range.Text != null && !this.range.Text.StartsWith("Id.") &&
                             !this.range.Text.StartsWith("id."))
                    {
                        start = this.range.Start;
                        atPagePinCandidate = m.Result("$2");
                        if (atPagePinCandidate == null)
                        {
                            atPagePinCandidate = "";
                        }
                        else
                        {
                            atPagePinCandidate = atPagePinCandidate.Replace(" at", "").Replace(" page", "");
                        }
                    }
                    // Each key is measured from the same original start.
                    this.range.Start = cleanStart;
                }
                // No key moved the start, so nothing is adopted.
                if (start == cleanStart)
                {
                    supraPagePinCandidate = "";
                    atPagePinCandidate = null;
                }
                else if (this.noReporter && (this.pinpage != null && this.pinpage.Length > 0 ||
                                             supraPagePinCandidate.Length > 0))
                {
                    this.range.Start = start;
                }
            }
            else
            {
                Debug.Write("psychcase before leftrange, rangestart=" + this.range.Start + ", rangeend=" +
                            this.range.End + "range=" + this.range.Text);
                // Short forms are widened only over names stored under their key. The reporter has
                // " at" and " page" removed so that it yields the same key.
                if (isShort)
                {
                    test = elements["volume"];
                    string testR = elements["reporter"].Replace(" at", "").Replace(" page", "");
                    elements["reporter"] = testR;
                    adjust_for_short(ref test, ref testR);
                }
                else
                {
                    // Full forms scan left over capitalized words and connectors, and also record
                    // those words for later short forms.
                    adjust_range_left(ref range);
                }
                Debug.Write("psychcase after leftrange, rangestart=" + this.range.Start + ", rangeend=" +
                            this.range.End + "range=" + this.range.Text);
            }
            // The tail accepts at-page phrases, notes and footnotes, dashes, commas, stars,
            // pilcrow or P numbers, syllabus marks, page numbers with an optional b, c, d or s,
            // punctuation, and tokens that begin with a digit.
            adjust_range_right("(at (pages?|[Pp" + PILCRO + "])|at|(footnote|note|f?n\\.?)(\\s?\\d+)?|[" +
                               DASH_PACKAGE + "]|,|\\*|[" + PILCRO + "Pp][ \u00A0]*\\d+|syllabus|[Ss]yl\\.?|[bcds]?\\d+|[\\. &" +
                               SECTION_SYMBOL + PILCRO + SINGLE_QUOTES + "\u00A0\\]]|[0-9][^\\s]*)+");
            Debug.Write("psychcase after rightrange, rangestart=" + this.range.Start + ", rangeend=" +
                        this.range.End + "range=" + this.range.Text);

            make_xlink();
            add_signal();
            add_parenthetical();
            remove_precursor();
            find_nickname();
            bm.Start = this.range.Start;
            bm.End = this.range.End;
            make_pattern();
        }

        /// <summary>
        /// Scans left from the volume over words that start with a capital, digit, "(", "." or "#",
        /// or that are listed connectors. It sets the start to the first accepted word, trims a
        /// leading "In " and a signal, and stores the words in caseNameContext.
        /// </summary>
        public void adjust_range_left(ref Range range)
        {
            if (dbg_me)
            {
                Debug.WriteLine(
                    "entered adjust_range_left with  " + range.Start + "-" + range.End + "  " + range.Text + "|");
            }

            int noNo;
            Match m;
            int oldend;
            string names;

            noNo = range.Start;
            int originalStart = noNo;
            // If no word can be backed over, nothing is changed or recorded.
            if (!backup_one_word(ref range, " }\u00A0[()\u000C\u000B\r;\t" + DOUBLE_QUOTES, true))
            {
                return;
            }
            Regex inrange = new Regex("^([\\(0-9A-Z\\.#]|(v\\.?|supra,?|and|an|a|del|de|of|the|in|for|as|or|on|etc\\.?,?|et\\.?|al\\.?,?|to|In|re|[Ee]x\\.?|parte|rel\\.?|&|" + PILCRO + @"|\u00A0| |p\.)\s)");
            for (m = inrange.Match(range.Text); m.Success; m = inrange.Match(range.Text))
            {
                if (m.Index != 0)
                {
                    break;
                }
                // noNo keeps the start of the last word that matched, so the word that ends the
                // loop is excluded.
                noNo = range.Start;
                // A word that begins with a quote or a period ends the scan, and the start is
                // placed one character after that mark.
                if (range.Text[0] == '"' || range.Text[0] == '.')
                {
                    noNo += 1;
                    break;
                }
                // The scan also stops at document position 0 or when backup_one_word fails.
                if (!backup_one_word(ref range, " }\u00A0[()\u000C\u000B\r\u0007;\t" + DOUBLE_QUOTES, false) ||
                    noNo == 0)
                {
                    break;
                }
            }
            if (dbg_me)
            {
                Debug.WriteLine("noNo= " + noNo + " range.Start= " + range.Start);
            }
            range.Start = noNo;
            // Seeing "supra" in the widened text is enough to treat the cite as short.
            if (range.Text.IndexOf("supra") != -1)
            {
                isShort = true;
            }
            // The "In " test is case-sensitive, but the "In re" exception ignores case.
            if (range.Text.StartsWith("In ") && !range.Text.StartsWith("In re", StringComparison.InvariantCultureIgnoreCase) ||
                range.Text.StartsWith("in ") && !range.Text.StartsWith("in re", StringComparison.InvariantCultureIgnoreCase))
            {
                range.Start += 3;
            }
            Regex leftContext = new Regex("\\.\\s+(" + signals + "|(In re))");
            m = leftContext.Match(range.Text);
            if (m.Success)
            {
                range.Start += m.Index + 1;
            }
            oldend = range.End;
            // The end moves back to the original start for a moment, so Text holds only the name
            // part before the volume.
            range.End = originalStart;

            if(dbg_me)
            {
                Debug.WriteLine("range.End: " + range.End);
                Debug.WriteLine("range.Text " + range.Text);
            }

            if (range.Text != null)
            {
                // Turns the name text into a "|"-joined word list. Example: "Roe v. Wade, "
                // becomes "Roe|v.|Wade|", and the trailing pipe is then removed.
                names = range.Text.Replace(",", "").Replace(" ", "|").Replace("\u00A0", "|").Replace("||", "|").Replace("(", "").Replace(")", "").Replace("\r", "");
                if (names.EndsWith("|"))
                {
                    names = names.Substring(0, names.Length - 1);
                }

                if (dbg_me)
                {
                    Debug.WriteLine("range.Text: " + range.Text);
                }
                if (dbg_me)
                {
                    Debug.WriteLine("names: " + names);
                }

                // Names build up under the same key over repeated full cites, duplicates included.
                string cncKey = create_cnc_key(this.elements["volume"], this.elements["reporter"]);
                if (!caseNameContext.ContainsKey(cncKey))
                {
                    caseNameContext[cncKey] = names;
                    if(dbg_me) Debug.WriteLine("key/value: " + cncKey + "/" + names );
                    
                }
                else
                {
                    caseNameContext[cncKey] += "|" + names;
                    if (this.dbg_me)
                    {
                        Debug.WriteLine("names= " + caseNameContext[cncKey]);
                    }
                }
            }
            // Puts back the end saved before the name text was read.
            range.End = oldend;
        }

        /// <summary>
        /// Normalizes volume plus reporter. Quote characters become spaces, then commas, " at ",
        /// all spaces and periods are removed and the result is lower-cased. Example: "410" +
        /// "U.S." gives "410us". " at " is removed before spaces, which is why that order matters.
        /// </summary>
        private string create_cnc_key(string volume, string reporter)
        {
            return (volume + reporter).Replace(
                LEFT_SINGLE_QUOTE, ' ').Replace( 
                RIGHT_SINGLE_QUOTE, ' ').Replace(
                APOSTROPHE, ' ').Replace(
                OTHER_LEFT_SINGLE_QUOTE, ' ').Replace(
                ",", "").Replace(
                " at ", "").Replace( " ", "").Replace(".","").ToLower();
        }


        /// <summary>
        /// Copies into main_map only the keys it lacks, so existing entries are never overwritten.
        /// </summary>
        public void combine_maps(ref ReadMapFile main_map, ReadMapFile added_map)
        {
            string ignoreLookup;
            foreach (string key in added_map.map.Keys)
            {
                try
                {
                    if (!main_map.map.TryGetValue(key, out ignoreLookup))
                    {
                        main_map.map.Add(key, added_map.map[key]);
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Error combining maps " + ex.Message + " " + ex.InnerException.Message);
                }
            }
        }

        /// <summary>
        /// Finds each bracketed or parenthesized group with no nested brackets. Groups of fewer
        /// than five words have every word that starts with A–Z appended to this cite's name list.
        /// Example: ("Acme") adds "Acme", so a later short form "Acme, 12 X at 5" can match.
        /// </summary>
        public void find_nickname()
        {
            if (dbg_me)
            {
                Debug.WriteLine("find_nickname");
            }
            Regex parn = new Regex("(\\([^\\(\\[\\)\\]]+\\))|(\\[[^\\[\\(\\]\\)]+\\])");
            
            Match m;
            m = parn.Match(this.range.Text);
            char[] del = new char[]
            {
                '[',
                '(',
                ')',
                ']',
                '"',
                RIGHT_DOUBLE_QUOTATION_MARK, LEFT_DOUBLE_QUOTATION_MARK
            };
            char[] ndel = new[] {' ', '\u00A0'};
            while (m.Success)
            {
                // Trim strips brackets and straight or curly double quotes from both ends before
                // splitting on spaces and no-break spaces.
                string value = m.Value.Trim(del);
                string[] words = value.Split(ndel);
                if (words.Length < 5)
                {
                    string cncKey = create_cnc_key(this.elements["volume"], this.elements["reporter"]);
                    foreach (string aWord in words)
                    {
                        if (aWord.Length >= 1 && aWord[0] >= 'A' && aWord[0] <= 'Z')
                        {
                            if (!caseNameContext.ContainsKey(cncKey))
                            {
                                caseNameContext[cncKey] = aWord;
                            }
                            else
                            {
                                caseNameContext[cncKey] += "|" + aWord;
                                if (this.dbg_me)
                                {
                                    Debug.WriteLine("names= " + caseNameContext[cncKey]);
                                }
                            }
                        }
                        if (this.dbg_me)
                        {
                            Debug.WriteLine("value= " + value);
                        }
                    }
                }
                m = m.NextMatch();
            }
        }

        /// <summary>
        /// Appends exactly one pattern name. Looseleaf takes precedence over selective reporter,
        /// which takes precedence over unreported. Short and full forms use parallel name sets.
        /// </summary>
        public override void make_pattern()
        {
            if (dbg_me)
            {
                Debug.WriteLine("make_pattern " + range.Text);
            }
            if (isShort)
            {
                if (isLooseLeaf)
                {
                    pattern.Add("Short.ShortLooseleafCaseCite");
                }
                else if (isSelectiveReporter)
                {
                    pattern.Add("Short.ShortPeriodicalCP");
                }
                else if (isUnreported)
                {
                    pattern.Add("Short.ShortUnreportedCaseCitation");
                }
                else
                {
                    pattern.Add("Short.ShortCaseCite");
                }
            }
            else if (isLooseLeaf)
            {
                pattern.Add("Full.LooseleafCaseCitation");
            }
            else if (isSelectiveReporter)
            {
                pattern.Add("Full.PeriodicalCP");
            }
            else if (isUnreported)
            {
                pattern.Add("Full.UnreportedCaseCitation");
            }
            else
            {
                isReported = true;
                pattern.Add("Full.CaseCitation");
            }
        }

        /// <summary>
        /// Builds tabName as volume, resolved reporter name and either firstpage or pinpage. The
        /// reporter name comes from the map, then the short-code list, then the raw reporter. When
        /// no name is found, tabName is left unchanged. It always returns true.
        /// </summary>
        public override bool make_xlink()
        {
            string found;
            string reporterD = elements["reporter"];
            if (isSupp)
            {
                // The "supp" suffix is removed for the lookup and added back as " Supp" below.
                reporterD = Regex.Replace(reporterD, "supp$", "");
            }
            if (!reporter_name_map.map.TryGetValue(reporterD, out found))
            {
                found = pubdomRegex.Match(elements["reporter"]).Value;
                if (found.Length == 0)
                {
                    found = elements["reporter"];
                    if (found == null)
                    {
                        found = "";
                    }
                }
            }
            if (found.Length > 0)
            {
                if (isSupp)
                {
                    found += " Supp";
                }
                // firstpage is preferred over pinpage. Example: volume "410", a mapped name N and
                // firstpage "113" give "410 N 113".
                if (elements.ContainsKey("firstpage"))
                {
                    tabName = elements["volume"] + " " + found + " " + elements["firstpage"];
                }
                else if (pinpage != null && pinpage.Trim().Length > 0)
                {
                    tabName = elements["volume"] + " " + found + " " + pinpage;
                }
                else
                {
                    tabName = elements["volume"] + " " + found;
                }
            }
            return true;
        }

        /// <summary>
        /// Prepares a cite from its bookmark. It returns false when no reporter can be resolved and
        /// the no-reporter pattern fails, or when the reporter element ends up empty.
        /// </summary>
        public override bool populate(Bookmark b)
        {
            bool supra;
            string test;
            this.bm = b;
            if (this.dbg_me)
            {
                Debug.WriteLine("psychcase: Start populate");
            }
            if (this.dbg_me)
            {
                Debug.WriteLine(this.elements["volume"] + " " + this.elements["reporter"] + " ");
            }
            supra = true;
            // Removes a parenthetical with a number and a word, such as "(5 Cir.)", before testing
            // for an at-page phrase.
            test = Regex.Replace(this.elements["reporter"], "(\\(\\s*\\d+\\s+\\w+\\.?\\s*\\))", "");
            Regex atPageG = new Regex(this.AtPageOrAtpage);
            Match m = atPageG.Match(test);
            // An at-page phrase or an empty reporter makes the cite short. supra becomes false,
            // which later lets the page read here become pinpage.
            if (m.Success || test.Length == 0)
            {
                this.isShort = true;
                supra = false;
                if (m.Success)
                {
                    test = test.Replace(m.Value, "");
                }
            }
            if (this.range.Text.IndexOf("supra") >= 0)
            {
                this.isShort = true;
            }
            // The lookup key is the lower-cased, compacted reporter. A key ending in "supp" is
            // retried without those four characters.
            string reporterVar = SimpleFormFramework.Utilities.compact(test.ToLower().Trim());
            string result = null;
            this.noReporter = false;
            if (reporter_name_map.map.ContainsKey(reporterVar))
            {
                result = reporter_name_map.map[reporterVar];
            }
            else if (reporterVar.EndsWith("supp") &&
                     reporter_name_map.map.ContainsKey(reporterVar.Substring(0, reporterVar.Length - 4)))
            {
                result = reporter_name_map.map[reporterVar.Substring(0, reporterVar.Length - 4)] + " Supp";
                this.isSupp = true;
            }
            else
            {
                result = pubdomRegex.Match(elements["reporter"]).Value;
            }
            if (result == null || result.Length == 0)
            {
                // " 1 " is appended so the page lookahead in the no-reporter pattern can succeed
                // at the end of the bookmark text.
                if (!_theRegexWithoutReporter.Match(b.Range.Text + " 1 ").Success)
                {
                    if (this.dbg_me)
                    {
                        Debug.WriteLine("didn't match theregexnoreporter");
                    }
                    return false;
                }
                this.noReporter = true;
                this.isShort = true;
                // adjust_range runs here on the current state. If the range stays within the
                // original, the saved elements are restored. The reporter is then taken from
                // elements and the original range is put back.
                Range orig = this.range.Duplicate;
                Dictionary<string, string> el = new Dictionary<string, string>(this.elements);
                this.adjust_range();
                if (this.range.Start >= orig.Start && this.range.End <= orig.End)
                {
                    this.elements = el;
                }
                this.elements.TryGetValue("reporter", out result);
                this.range = orig;
            }
            else
            {
                Range normCite = bm.Range;
                // For a resolved reporter, a left scan on the bookmark's range records the
                // case-name words for later short forms.
                adjust_range_left(ref normCite);
            }
            test = SimpleFormFramework.Utilities.compact(result).ToLower();
            this.elements["reporter"] = test;
            string ignoreLookup;
            // The compacted reporter is classified by which sub-map contains it; "wl" and "bl" are
            // forced to unreported.
            this.isLooseLeaf = looseleaf_services_map.map.TryGetValue(test, out ignoreLookup);
            this.isSelectiveReporter = selective_reporter_name_map.map.TryGetValue(test, out ignoreLookup);
            this.isUnreported = lexis_database_names_map.map.TryGetValue(test, out ignoreLookup);
            if (reporterVar.Equals("wl") || reporterVar.Equals("bl"))
            {
                this.isUnreported = true;
            }
            result = result.Replace(" at", "").Replace(" page", "");
            int oldEnd = this.range.End;
            // Grows the end one character at a time past spaces, one optional b, c, d, s or P
            // marker, and then digits. Example: " 113," collects "113", stops at ",", and the
            // final End −= 1 takes that comma back out.
            this.range.End += 1;
            char lastChar = this.range.Text[this.range.Text.Length - 1];
            string pagePin = "";
            string specials = "bBcCdDsSP";
            while (lastChar == ' ')
            {
                this.range.End += 1;
                lastChar = this.range.Text[this.range.Text.Length - 1];
            }
            if (specials.IndexOf(lastChar) != -1)
            {
                pagePin = pagePin + lastChar;
                this.range.End += 1;
                lastChar = this.range.Text[this.range.Text.Length - 1];
            }
            if (!CheckCiteFormat.hasUnacceptableCode(this.range) && (lastChar >= '0' && lastChar <= '9'))
            {
                while (lastChar >= '0' && lastChar <= '9' && !CheckCiteFormat.hasUnacceptableCode(this.range))
                {
                    pagePin = pagePin + lastChar;
                    this.range.End += 1;
                    lastChar = this.range.Text[this.range.Text.Length - 1];
                }
                this.range.End -= 1;
            }
            else
            {
                // No digit follows, so the end is restored and any marker collected so far is
                // dropped.
                this.range.End = oldEnd;
                pagePin = "";
            }
            pagePin = pagePin.Replace('\u001F', ' ').Trim();
            // An existing firstpage is kept.
            if (pagePin.Length > 0 && !this.elements.ContainsKey("firstpage"))
            {
                this.elements.Add("firstpage", pagePin);
            }
            if (this.isShort && pagePin.Length > 0 && !supra)
            {
                this.pinpage = pagePin;
            }
            // Records where the cite currently starts, for remove_precursor's bounds.
            this.reporterRefIndex = this.range.Start;

            if (!this.elements.ContainsKey("reporter") || this.elements["reporter"].Length <= 0)
            {
                return false;
            }
            this.make_xlink();
            
            return true;
        }
        
        /// <summary>
        /// Trims leading text that is not part of the citation. In order: transition words, a court
        /// phrase, text up to a sentence-ending period before a signal, and a leading numeric token
        /// ending in a period. The first three cuts apply only while the new start stays before
        /// reporterRefIndex.
        /// </summary>
        public void remove_precursor()
        {
            if (dbg_me)
            {
                Debug.WriteLine("removing precursor from " + this.range.Text);
            }
            trim_ends();
            Match m = precursor.Match(this.range.Text);
            if (m.Success && this.range.Start + m.Value.Length + 1 < this.reporterRefIndex)
            {
                this.range.Start += m.Value.Length;
            }
            m = court_precursor.Match(this.range.Text);
            // A match that starts with "in" is only the bare word "in", because no court words
            // came before it, so it is not cut.
            if (m.Success && this.range.Start + m.Index + 1 < this.reporterRefIndex &&
                !m.Value.Trim().StartsWith("in", StringComparison.InvariantCultureIgnoreCase))
            {
                this.range.Start += m.Index + m.Value.Length;
            }
            Regex leftContext = new Regex("\\.[ \u00A0]+" + signals);
            m = leftContext.Match(this.range.Text);
            if (m.Success && this.range.Start + m.Index + 1 < this.reporterRefIndex)
            {
                this.range.Start += m.Index + 1;
            }
            // Removes a stray leading token such as "113. " left over from the previous sentence.
            Regex atpage = new Regex("^[0-9" + DASH_PACKAGE + "\\.][^\\s]*\\.[ \u00A0]+");
            m = atpage.Match(this.range.Text);
            if (m.Success)
            {
                this.range.Start += m.Index + m.Value.Length;
            }
            trim_ends();
        }

        /// <summary>
        /// Merges the following cite into this one when they share a story type, the next is a
        /// PsychCase, and the gap holds only pin pages, notes, commas and similar marks. It returns
        /// false and leaves this range as it was otherwise.
        /// </summary>
        public override bool stitch(PsychCite next, Document oDoc)
        {
            //attach intervening signals, reporter, and pin pages to preceding citation
            string thetype = next.GetType().ToString();
            //can't stitch anything but cases

            if (bm.StoryType != next.bm.StoryType)
            {
                return false;
            }

            if (thetype.IndexOf("PsychCase") == -1)
            {
                return false;
            }

            Range r1 = this.range.Duplicate;

            //middle kernel is string between the cites
            //regex matches signals, reporter, and pin page(s)
            Regex candidateForStitch =
                new Regex("(Syl\\.?|at|(footnote|note|f?n\\.?)|[0-9," + DASH_PACKAGE + PILCRO +
                          " P&\\[\\*\\u00A0])+");

            // The range is set to the gap between the two cites. A paragraph mark or ";" there
            // means a separate citation.
            this.range.Start = this.range.End;
            this.range.End = next.range.Start;

            if (this.range.Text == null || this.range.Text.IndexOf('\r') != -1 || this.range.Text.IndexOf(';') != -1)
            {
                this.range = r1;
                return false;
            }
            // Example: for the gap ", 120, " the number "120" becomes pinpage if none is set.
            Regex paraSpot = new Regex("^,\\s*(\\d+)");
            Match m = paraSpot.Match(this.range.Text);
            if (m.Success)
            {
                if (this.pinpage == null || this.pinpage.Length == 0)
                {
                    this.pinpage = m.Result("$1");
                }
            }

            // The gap is narrowed by one character at each end. It must then match
            // candidateForStitch in full; a null text also counts as a match. Example: " 120,"
            // matches.
            this.range.Start = r1.End + 1;
            this.range.End = next.range.Start - 1;

            bool match = false;
            if (this.range.Text != null)
            {
                m = candidateForStitch.Match(this.range.Text);
                if (this.range.Text.Equals(m.Value))
                {
                    match = m.Success;
                }
            }
            if (this.range.Text == null || match)
            {
                this.range.Start = r1.Start;
                this.range.End = next.range.End;
                if (this.parallel.Length > 0)
                {
                    this.parallel = this.parallel + ";" + next.range.Text;
                }
                else
                {
                    this.parallel = next.range.Text;
                }
                // The absorbed cite's bookmark is removed, and its text is kept only in parallel.
                next.bm.Delete();
                // If a "[" appears, the end moves past trailing spaces to include a closing "]";
                // otherwise it goes back.
                if (this.range.Text.IndexOf('[') != -1)
                {
                    int newEnd = this.range.End;
                    char last = this.range.Text[this.range.Text.Length - 1];
                    while (last == NON_BREAKING_SPACE || last == ' ')
                    {
                        this.range.End += 1;
                        last = this.range.Text[this.range.Text.Length - 1];
                    }
                    if (last != ']')
                    {
                        this.range.End = newEnd;
                    }
                }
                bm.Start = this.range.Start;
                bm.End = this.range.End;
                // The next cite's pattern list is adopted only when it contains a plain full or
                // short case pattern.
                if (next.pattern != null &&
                    (next.pattern.IndexOf("Full.CaseCitation") != -1 || next.pattern.IndexOf("Short.ShortCaseCite") != -1))
                {
                    this.pattern = next.pattern;
                }
                this.isParallel = true;
                return true;
            }
            this.range = r1;
            return false;
        }
    }
    
}
