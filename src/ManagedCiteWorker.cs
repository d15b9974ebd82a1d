/*
 * Turns a tagged citation string into a key/value map and derives a search term from it; it also
 * reads Word document variables and normalizes search terms. decomposeCitrusCite parses numbered
 * key/value tag pairs and four underscored elements into a dictionary, and both extractXLink and
 * setParallel start from that map. extractXLink tries citation shapes in a fixed order: reporters,
 * LEXIS unreported cases, U.S. Code, state statutes, CFR, looseleaf cases, procedural rules, the
 * Federal Register, and finally the raw current string. It returns the first one that yields a
 * value, after passing it through PostProcessSearchTerm. strip_subsections trims trailing
 * subsection markers for several of those shapes.
 */
using Microsoft.Office.Interop.Word;
using SimpleFormFramework;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace CitrusFunctionality
{
    public class ManagedCiteWorker
    {
        /// <summary>
        /// Builds the lookup map. For example,
        /// "&lt;citation.key1&gt;Reporter.Volume&lt;/citation.key1&gt;&lt;citation.value1&gt;410&lt;/citation.value1&gt;"
        /// yields Reporter.Volume -&gt; 410. A missing tag leaves no key, so callers test
        /// ContainsKey before indexing.
        /// </summary>
        public virtual Dictionary<String, String> decomposeCitrusCite(string str)
        {
            Dictionary<string, string> d_map = new Dictionary<string, string>();
            string[] keys_to_search_for =
            {
                "original_string",
                "current_string",
                "full_string",
                "current_format"
            };

            Regex rgx,rgx_tgt;

            // The key text is matched lazily and must be at least one character long, while the
            // value may be empty but cannot contain '<'. The digits in the opening and closing
            // tags are matched independently, so they need not agree.
            rgx_tgt = new Regex(@"<citation\.key\d{1,3}>(.+?)</citation\.key\d{1,3}><citation\.value\d{1,3}>([^<]*)</citation\.value\d{1,3}>");
            Match rgx_tgt_match = rgx_tgt.Match(str);
            while (rgx_tgt_match.Success)
            {
                // Dictionary.Add throws ArgumentException when a key repeats, including when a
                // pair key equals one of the four underscored names added below.
                d_map.Add(rgx_tgt_match.Result("$1"),rgx_tgt_match.Result("$2"));
                rgx_tgt_match = rgx_tgt_match.NextMatch();
            }


            // Only the first occurrence of each underscored element is used, and an element with
            // empty content does not match because the group needs at least one character.
            foreach (string tgt in keys_to_search_for)
            {
                 rgx = new Regex(@"<citation\._" + tgt + @">(.+?)</citation\._" + tgt + ">");
                 rgx_tgt_match = rgx.Match(str);
                 if(rgx_tgt_match.Success)
                 {
                     d_map.Add(tgt,rgx_tgt_match.Result("$1"));
                 }
            }

            return d_map;
        }

        /// <summary>
        /// Returns the search term and also writes the same value into tabName on every non-empty
        /// path. citationPin is reset to "" and is filled only for reporter and LEXIS citations.
        /// When nothing matches, "" is returned and tabName keeps its incoming value.
        /// </summary>
        public virtual string extractXLink(string str, ref string tabName,out string citationPin)
        {
            Dictionary<string, string> d_map = decomposeCitrusCite(str);

            /* CaseCitation is a bit of a pita */
            string prefix = "Reporter."; 
            string retval = "";
            citationPin = "";
            bool recurse = true;
            // Walks the reporter chain Reporter., Reporter.NextReporter.,
            // Reporter.NextReporter.NextReporter. and so on. The walk stops at the first prefix
            // that has neither a Volume nor a PubDom.PubDom key.
            while (recurse)
            {
                recurse = false;
                if (d_map.ContainsKey(prefix + "Volume"))
                {
                    // Builds "Volume Name Page": Volume 410, Name "U.S." and FirstPage 113 give
                    // "410 U.S. 113". For the page, FirstPage is preferred, then the first pin
                    // page, then pin paragraphs, and otherwise " 1".
                    string my_str_tmp = d_map[prefix + "Volume"];
                    if (d_map.ContainsKey(prefix + "Name"))
                    {
                        my_str_tmp += " " + d_map[prefix + "Name"];
                    }
                    else if (d_map.ContainsKey(prefix + "NameAdmin"))
                    {
                        my_str_tmp += " " + d_map[prefix + "NameAdmin"];
                    }

                    if (d_map.ContainsKey(prefix + "FirstPage"))
                    {
                        my_str_tmp += " " + d_map[prefix + "FirstPage"];
                    }
                    else if (d_map.ContainsKey(prefix + "__PinPages.First"))
                    {
                        my_str_tmp += " " + d_map[prefix + "__PinPages.First"];
                    }
                    else if (d_map.ContainsKey(prefix + "__PinParas"))
                    {
                        my_str_tmp += " " + d_map[prefix + "__PinParas"];
                    }
                    else
                    {
                        new PhoneHQ("extractXLink:No FirstPage or __PinPages.First found:" + (d_map.ContainsKey("original_string") ? d_map["original_string"] : ""), "excIllFormed CaseCitation");
                        my_str_tmp += " 1"; // append 1 because pin cite at least starts at page 1
                    }
                    // Only the first reporter can set retval, so later parallel reporters are
                    // walked but discarded. Since retval is set on the first pass, the unprefixed
                    // "Reporter." pin keys read here belong to that reporter; pin pages win over
                    // pin paragraphs.
                    if (retval.Length == 0)//first reporter is primary cite
                    {
                        retval = my_str_tmp;
                        if (d_map.ContainsKey("Reporter.__PinPages.First"))
                        {
                            citationPin = d_map["Reporter.__PinPages.First"];
                        }
                        else if (d_map.ContainsKey("Reporter.__PinParas"))
                        {
                            citationPin = d_map["Reporter.__PinParas"];
                        }

                    }
                    recurse = true;
                }
                else if (d_map.ContainsKey(prefix + "PubDom.PubDom"))
                {
                    if (retval.Length == 0) //first reporter is primary cite
                    {
                        // A public-domain citation is taken whole from PubDom.PubDom, and its pin
                        // can only come from paragraphs.
                        retval = d_map[prefix + "PubDom.PubDom"];
                        if (d_map.ContainsKey(prefix + "PubDom.__PinParas"))
                        {
                            citationPin = d_map[prefix + "PubDom.__PinParas"];
                        }
                    }
                    recurse = true;
                }

                // there is another reporter we'll want to check;
                prefix = prefix + "NextReporter.";
            }
            // A reporter result takes precedence over every other citation shape below.
            if(retval.Length > 0)
            {
                PostProcessSearchTerm(ref retval);
                tabName = retval;
                return retval;
            }

            prefix = "UnreportedCase";
            recurse = true;
            // Walks UnreportedCase, UnreportedCase.Next, and so on while a Database key exists. It
            // returns the database name of the first entry whose database contains "LEXIS"; the
            // check is case-sensitive.
            while(recurse)
            {
                recurse = d_map.ContainsKey(prefix + ".Database");
                if (d_map.ContainsKey(prefix + ".Database") && d_map[prefix+".Database"].IndexOf("LEXIS")!= -1)
                {
                    recurse = true;
                    // The bare prefix key must exist here, because indexing a missing key throws
                    // KeyNotFoundException.
                    string lexis_string = d_map[prefix];
                    Regex rgx = new Regex(@"at \**(\d+)");
                    if(rgx.Match(lexis_string).Success)
                    {
                        // The pin is the first digit run after "at " and optional asterisks, so
                        // "... at *4" gives "4".
                        citationPin = rgx.Match(lexis_string).Result("$1");
                    }
                    tabName = d_map[prefix + ".Database"];
                    PostProcessSearchTerm(ref tabName);

                    return tabName;
                }
                prefix = prefix + ".Next";
            }

            /* USC Codes */
            if (d_map.ContainsKey("USCCodeCitation"))
            {
                prefix = "USCCodeCitation";
                // Both keys are indexed without a check and must exist. Volume 42 and section 1983
                // give "42 U.S.C. §1983", which PostProcessSearchTerm turns into "42 U.S.C. §
                // 1983".
                tabName = d_map[prefix + ".USCTitleAndCode.Volume"] + " U.S.C. §" + d_map[prefix + ".__SectionOrSections.SectionNumberList.SectionNumberScalarOrRange.SectionNumber"];
                PostProcessSearchTerm(ref tabName);
                return tabName;
            }

            if (d_map.ContainsKey("StateStatute"))
            {
                tabName = this.strip_subsections(d_map["StateStatute"]);

                PostProcessSearchTerm(ref tabName);
                return tabName;
            }
            /* these citations use current_format to denote the search terms */
            if (d_map.ContainsKey("current_format") && d_map["current_format"] == "Full.CFR_Citation")
            {
                // current_string is preferred over full_string, and full_string must exist when
                // current_string is absent.
                if (d_map.ContainsKey("current_string"))
                {
                    tabName = this.strip_subsections(d_map["current_string"]);
                }
                else
                {
                    tabName = this.strip_subsections(d_map["full_string"]);
                }

                PostProcessSearchTerm(ref tabName);
                return tabName;
            }

            /* Lexis does not export Universal Cites, so CitRUS does not tag them.  Return a string that includes the database name */
            if (d_map.ContainsKey("UnreportedCase.Database") && d_map["UnreportedCase.Database"].IndexOf("LEXIS") != -1)
            {
                tabName = d_map["UnreportedCase.Database"];

                PostProcessSearchTerm(ref tabName);
                return tabName;
            }
            if (d_map.ContainsKey("LooseleafCase"))
            {
                tabName = d_map["LooseleafCase"];
                PostProcessSearchTerm(ref tabName);
                return tabName;
            }

            if (d_map.ContainsKey("current_format") && d_map["current_format"] == "Full.ProceduralRules")
            {
                int idx;
                // The rule number is cut at its first '(', so "12(b)(6)" becomes "12". It is then
                // appended to the ProcRules value with no separator added.
                string procRuleNumber = d_map["__RuleNumberList.__RuleNumber"];

                if ((idx = procRuleNumber.IndexOf('(')) != -1)
                {
                    procRuleNumber = procRuleNumber.Substring(0, idx);
                }
                tabName = d_map["ProcRules"] + procRuleNumber;
                PostProcessSearchTerm(ref tabName);

                return tabName;
            }

            if (d_map.ContainsKey("FRCite"))
            {
                // Volume 85 and FirstPage 1234 give "85 Fed. Reg. 1234". Without a first page, the
                // term ends in "Fed. Reg. " with its trailing space.
                tabName = d_map["FRCite.FRVolume"] + " Fed. Reg. ";
                if (d_map.ContainsKey("FRCite.FirstPage"))
                {
                    tabName = tabName + d_map["FRCite.FirstPage"];
                }
                PostProcessSearchTerm(ref tabName);
                return tabName;
            }

             /* this is usually a citation to case law that above code failed to parse */
            if (d_map.ContainsKey("current_string")) 
            {
                // This is the last resort: any citation that carries a current string but matched
                // no shape above.
                tabName = strip_subsections(d_map["current_string"]);
                PostProcessSearchTerm(ref tabName);
                return tabName;
            }

            // tabName is deliberately left untouched on this path.
            return "";
        }

        public string getJurisdictionOfOpenDocument(Microsoft.Office.Interop.Word.Application wdApp)
        {
            // Looks up this named document variable. The first variable with that exact name
            // supplies the jurisdiction, and "The Bluebook®" is returned when the document has
            // none. PsychSpecificState treats any value containing "bluebook" as meaning no
            // jurisdiction prefix.
            object jurisdiction_varname = "_CITRUS_JURISDICTION";

            string thisJurisdiction = "The Bluebook®";
            foreach (Microsoft.Office.Interop.Word.Variable v in wdApp.ActiveDocument.Variables)
            {
                if (v.Name == jurisdiction_varname.ToString())
                {
                    thisJurisdiction = v.Value;
                    break;
                }
            }
            return thisJurisdiction;
        }


        /// <summary>The document variable of that name, or null.</summary>
        public Variable findVariable(Document doc, string name)
        {
            // Scans the variables linearly with ordinal, case-sensitive name comparison and
            // returns the first hit.
            foreach (Variable v in doc.Variables)
            {
                if (v.Name == name)
                {
                    return v;
                }
            }
            return null;
        }

        public virtual void PostProcessSearchTerm(ref string theString)
        {
            // Each character of DASH_PACKAGE becomes a space, and then any whitespace around a
            // section sign collapses to exactly one space on each side. For example, "§1983"
            // becomes " § 1983"; a leading section sign gains a leading space.
            theString = Regex.Replace(theString, "[" + PsychCite.DASH_PACKAGE + "]", " ");
            theString = Regex.Replace(theString, @"\s*§\s*", " § ");
        }

        /// <summary>
        /// Reports parallel reporters for case citations. The first reporter is kept only in a
        /// local variable to tell it apart from later ones, and each later reporter is joined into
        /// parallel with "; ". With reporters A, B and C, parallel is "B; C" and isParallel is
        /// true. pattern receives current_format, or "" if it is absent.
        /// </summary>
        public virtual void setParallel(string str,out bool isParallel,out string parallel, out string pattern)
        {
            Dictionary<string, string> d_map = decomposeCitrusCite(str);

            /* CaseCitation is a bit of a pita */
            string prefix = "Reporter.";
            string retval = "";
            isParallel = false;
            parallel = "";

            // Empty if current_format is missing; the else branch below reassigns the value just
            // read.
            pattern = d_map.ContainsKey("current_format") ? d_map["current_format"] : "";
            // This is a substring test, so any format name containing "CaseCitation" takes the
            // reporter walk.
            if (pattern.IndexOf("CaseCitation") != -1)
            {
                bool recurse = true;
                while (recurse)
                {
                    recurse = false;
                    if (d_map.ContainsKey(prefix + "Volume"))
                    {
                        // As in extractXLink, NameAdmin stands in for a missing Name.
                        string my_str_tmp = d_map[prefix + "Volume"] + " " + d_map[d_map.ContainsKey(prefix + "Name") ? prefix + "Name" : prefix + "NameAdmin"];

                        // Unlike extractXLink, there is no pin-paragraph fallback here, so a
                        // missing page goes straight to the " 1" default.
                        if (d_map.ContainsKey(prefix + "FirstPage"))
                        {
                            my_str_tmp += " " + d_map[prefix + "FirstPage"];
                        }
                        else if (d_map.ContainsKey(prefix + "__PinPages.First"))
                        {
                            my_str_tmp += " " + d_map[prefix + "__PinPages.First"];
                        }
                        else
                        {
                            new PhoneHQ("FindDocuments.setParallel:No FirstPage or __PinPages.First found:" + (d_map.ContainsKey("original_string") ? d_map["original_string"] : ""), "excIllFormed CaseCitation");
                            my_str_tmp += " 1"; // append 1 because pin cite at least starts at page 1
                        }

                        if (retval.Length == 0)//first reporter is primary cite
                        {
                            retval = my_str_tmp;
                        }
                        else if (!isParallel)
                        {
                            parallel = my_str_tmp;
                            isParallel = true;
                        }
                        else
                        {
                            parallel = parallel + "; " + my_str_tmp;
                        }
                        recurse = true;
                    }
                    else if (d_map.ContainsKey(prefix + "PubDom"))
                    {
                        // This branch reads the key prefix + "PubDom", whereas extractXLink reads
                        // prefix + "PubDom.PubDom".
                        if (retval.Length == 0)//first reporter is primary cite
                        {
                            retval = d_map[prefix + "PubDom"];
                        }
                        else if (!isParallel) //unknown
                        {
                            isParallel = true;
                            parallel = d_map[prefix + "PubDom"];
                        }
                        else
                        {
                            parallel = parallel + "; " + d_map[prefix + "PubDom"];
                        }
                        recurse = true;
                    }

                    // there is another reporter we'll want to check;
                    prefix = prefix + "NextReporter.";
                }
            }
            else
            {
                if (d_map.ContainsKey("current_format"))
                {
                    pattern = d_map["current_format"];
                }
            }
        }

        /// <summary>
        /// Repeatedly strips one trailing element and trims until nothing more matches; null or
        /// empty input is returned as is. For example, "Code § 1714(a)(1)" loses "(1)" and then
        /// "(a)", leaving "Code § 1714".
        /// </summary>
        public virtual string strip_subsections(string str)
        {
            if (str == null || str.Length < 1)
            {
                return str;
            }

            // The whole alternation is anchored at the end. Each alternative removes one of the
            // following: a parenthesized group (optionally dash-prefixed) with one trailing
            // punctuation or space, a bracketed group, "subd"/"subdivision(s)" with an optional
            // number, "et seq.", or a single comma, space or no-break space.
            Regex rgx_del = new Regex(@"([" + PsychCite.DASH_PACKAGE + @"]?\([^\)]+\)[.;:,\s]?|\[[^\]]+\][.;:,\s]?|subd\.?(ivisions?)?\s*(\d+)?|et\.?\s*seq\.?|[, \u00a0])$");
            Match rgx_del_match = rgx_del.Match(str);
            // The loop ends once the trimmed text has no removable tail; each pass shortens the
            // string, so it cannot repeat forever.
            while (rgx_del_match.Success)
            {
                str = rgx_del.Replace(str, "").Trim();
                rgx_del_match = rgx_del.Match(str);
            }
            return str;
        }
    }
}
