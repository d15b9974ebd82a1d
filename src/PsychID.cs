/*
 * Handles an "Id." or "Ibid." short-form citation in a Word document as a kind of PsychCite. One
 * shared regex, built by the first constructor, finds these citations. populate binds a match to
 * its bookmark. adjust_range widens and trims the range and copies it back to the bookmark. stitch
 * joins this citation to the next one when only page numbers, commas, dashes or similar characters
 * lie between them. trim_ends strips filler words and punctuation from both ends but keeps "Id."
 * itself.
 */
using System.Text.RegularExpressions;
using System;
using System.Windows.Forms;
using Microsoft.Office.Interop.Word;

namespace CitrusFunctionality
{
    internal class PsychId : PsychCite
    {

		public Boolean isParallel;

        /// <summary>
        /// Static, so it is built once on first construction and shared by every instance.
        /// </summary>
        public static Regex _theRegex = null;
        public override Regex theRegex
        {
            get { return _theRegex; }
        }

        public Regex getRegex()
        {
            return _theRegex;
        }

        public PsychId()
        {
            if (theRegex == null)
            {
                // Matches "Id." or "Ibid." in either case after a word boundary or non-word
                // character. These may be followed by commas and spaces and then a page lead-in
                // such as "at p.", a pilcrow or section sign, or a number.
                _theRegex = new Regex(@"(\b|\W)(([Ii]b)?[Ii]d)\.[, \u00A0]*((([Aa]t[ \u00A0]+)?(p(\.|(p\.?)|(ages?))?[ \u00A0]+)?)|[" + PILCRO + SECTION_SYMBOL + @"]|[0-9][^\s]*)?");
            }
        }

        public override Boolean populate(Bookmark b)
        {
            bm = b;
            // A range ending in " at " marks the citation as short; populate always returns true.
            if (range.Text.EndsWith(@" at "))
            {
                isShort = true;
            }
            return true;
        }

        public override void adjust_range()
        {
            Char[] junk1 = { '"', '(', '̏', '̋', '.', ',' };  
            // Leading quotes, parentheses, two combining accent marks, periods and commas are
            // stepped over one character at a time.
            while (range.Text.IndexOfAny(junk1) == 0)
            {
                range.Start += 1;
            }
            adjust_range_right(@"(at |pp\.?|p\.?|pages?|f?n\.?\d|fn\.?|n\.\d|n\.|subdivision|subd\.?|supp|[*&\." + SECTION_SYMBOL + PILCRO + DASH_PACKAGE + @",\s]|\u00A0|[0-9][^\s]*)+");
            this.add_signal();
            this.add_parenthetical();
            this.trim_ends();
            bm.Start = range.Start;
            bm.End = range.End;
            this.make_pattern();
        }

        public override Boolean make_xlink()
        {
            tabName = "Id.";
            return true;
        }

        public override Boolean stitch(PsychCite next, Document oDoc)
        {            
            // There is no merge across different story types, such as main text and footnotes, or
            // when this citation contains "ibid.".
            if (this.bm.StoryType != next.bm.StoryType || this.range.Text.IndexOf("ibid.", StringComparison.InvariantCultureIgnoreCase) != -1)
            {
                return false;
            }
            Range rh = this.range.Duplicate;
            // The range is moved to the gap between the two citations, one character in from each
            // side. rh keeps the original range so it can be put back if the gap is rejected.
            this.range.Start = this.range.End + 1;
            this.range.End = next.range.Start - 1;
            Regex okStitch = new Regex("[0-9,"+DASH_PACKAGE+ PILCRO+ " n\\. P\u00A0]+");

            char[] endOfGraph = new char[] { '\v', '\r', '\f' };

            Boolean ok = false;
            if (this.range.Text != null)
            {
                Match m = okStitch.Match(this.range.Text);
                // The gap passes only if the first match covers all of its text: " 12, 14" passes,
                // " see 12" does not.
                if (this.range.Text == m.Value)
                {
                    ok = m.Success;
                }
            }
            if (this.range.Text == null || ok == true)
            {
                this.range.Start = rh.Start; this.range.End = next.range.End;
                if (this.range.Text != null)
                {
                    // The merged span may not hold a manual line break, paragraph mark or page
                    // break.
                    if (this.range.Text.IndexOfAny(endOfGraph) != -1)
                    {
                        return false;
                    }
                }
                
                // The next citation's bookmark is deleted and this bookmark grows to cover both,
                // and the citation is then marked as parallel.
                next.bm.Delete();
                this.bm.Start = this.range.Start;
                this.bm.End = this.range.End;
				this.isParallel = true;
                return true;
            }
            else
            {
                this.range = rh;
            }
            return false;
        }

        public override void trim_ends()
        {
            if (this.range.Text == null) return;
            Char[] junk = { ',', '.', ' ', '\u00A0', ';' , ':' };
            while (this.range.Text.IndexOfAny(junk) == 0)
            {
                this.range.Start += 1;
            }
            Regex rx = new Regex("(?<beginning>" +
                "^((supra,?|to|of|the|by|and|for|as|a|in(?! re )|on)" +
                @"\s+" + @"|" + 
                "[ \\[\\u00A0\\r\\v\\f,\\.:" + DOUBLE_QUOTES + "])*)" +
                "(?<retain>.+?)" +
                "(?<ending>" +
                "((([ \u00A0" +
                @"\r\v\f,\.:;" +
                DOUBLE_QUOTES +
                DASH_PACKAGE + 
                "]|(" + @"\s" + 
                "(at|of|the|by|and|for|in|on|pp|to|as|p|f|n|a|" + @"\s" + 
                "))))*)$)", RegexOptions.IgnoreCase);
            Match m = rx.Match(this.range.Text);
            // The position of "id." is taken before trimming and used below so the trimmed range
            // does not end before it.
            int idPos = this.range.Text.IndexOf("id.", StringComparison.InvariantCultureIgnoreCase);
            if (m.Success)
            {
                this.range.Start += m.Groups["retain"].Index;
                this.range.End = this.range.Start + m.Groups["retain"].Length;
                // and restore any former length up to "Id."
                if(idPos != -1)
                {
                // idPos becomes a document position by adding the new Start and the length of
                // "id."; the end is pushed out to it if it falls short.
                idPos += this.range.Start + "id.".Length;
                    if (this.range.End < idPos)
                    {
                        this.range.End = idPos;
                    }
                }
            }
            remove_right_paren();


            // When the range is wrapped in a matching pair of brackets or parentheses, both outer
            // characters are removed.
            if ((this.range.Text[0] == '[' && this.range.Text[this.range.Text.Length - 1] == ']') ||
                (this.range.Text[0] == '(' && this.range.Text[this.range.Text.Length - 1] == ')'))
            {
                this.range.Start += 1; this.range.End -= 1;
            }
            if (this.range.Text.EndsWith("].)") || this.range.Text.EndsWith(").)"))
            {
                this.range.End -= 2;
            }
            // A final period is kept only when it belongs to "Id.".
            if (this.range.Text.EndsWith("id.", StringComparison.InvariantCultureIgnoreCase))
            {
                return;
            }
            if (this.range.Text.EndsWith("."))
            {
                this.range.End -= 1;
            }
        }

        public override void make_pattern()
        {
            pattern.Add("Id");
        }      

    }
}
