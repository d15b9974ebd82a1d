  using System;
  using System.Collections.Generic;
  using System.Linq;
  using Microsoft.Office.Interop.Word;
  using System.Text.RegularExpressions;
  using System.Windows.Forms;
  using SimpleFormFramework;

  namespace CitrusFunctionality {
      /// <summary>
      /// PsychCite.cs
      /// PsychCite is the parent class for all cites discovered by CitrusFunctionality.
      /// </summary>
    public abstract class PsychCite {
      public static char SECTION_SYMBOL = '§';
      public static string section = "sections?|sec\\.?s?\\.? |" + SECTION_SYMBOL;
      public static char PILCRO = '¶';
      public static char RIGHT_DOUBLE_QUOTATION_MARK = '”';
      public static char LEFT_DOUBLE_QUOTATION_MARK = '“';
      public static char SOFT_HYPHEN = '\u00AD';
      public static char NON_BREAKING_SPACE = '\u00A0';
      public static char FIGURE_DASH = '‒';
      public static char EN_DASH = '–';
      public static char EM_DASH = '—';
      public static char GRAPHIC_HYPHEN = (char) 0x1f;
      public static char LEFT_SINGLE_QUOTE = '‘';
      public static char RIGHT_SINGLE_QUOTE = '’';
      public static char OTHER_LEFT_SINGLE_QUOTE = '`';
      public static char APOSTROPHE = '\'';

      public static string DOUBLE_QUOTES = "\"" + RIGHT_DOUBLE_QUOTATION_MARK + LEFT_DOUBLE_QUOTATION_MARK;
      public static string DASH_PACKAGE = @"\-" + SOFT_HYPHEN + EN_DASH + EM_DASH + FIGURE_DASH + GRAPHIC_HYPHEN;
      public static string SINGLE_QUOTES = "" + LEFT_SINGLE_QUOTE + RIGHT_SINGLE_QUOTE + APOSTROPHE + OTHER_LEFT_SINGLE_QUOTE;

      public static string state = "Alabama|Alaska|Ala\\.?|Arizona|Ariz\\.?|Arkansas|Ark\\.|California|Cal?\\.?|Colorado|Colo\\.|Connecticut|Conn\\.|Delaware|Del\\.|District of Columbia|D\\.?C\\.?|Florida|Fla\\.?|Georgia|Ga\\.|Hawai[" + SINGLE_QUOTES + @"]?i|Haw\.|Idaho|Illinois|Ill\.?|Ind\.?(iana)?|Iowa|Kansas|Kan\.|Kentucky|Ky\.|Louisiana|Lou\.|La\.|Maine|Me\.?|Maryland|Md\.?|Massachusetts|Mass\.|Michigan|Mich\.?|Minnesota|Minn\.?|Miss\.?(issippi)?|Mo\.|Missouri|Montana|Mont\.?|Nebraska|Neb\.?|N\.H\.|New Hampshire|N\.J\.|New Jersey|N\.?M\.?|New Mexico|Nevada|Nev\.?|Nv\.?|N\.?Y\.?|New York|N\.C\.|North Carolina|N\.D\.|North Dakota|Ohio|Oklahoma|Okla\.|Oregon|Or\.e?|Penn\.?(sylvania)?|Pa\.|r\.i\.|Rhode Island|S\.C\.|South Carolina|S\.D\.|South Dakota|Tennessee|Tenn\.?|Texas|Tex\.|Utah|Vt\.|Vermont|Va\.|Virginia|Washington|Wash\.?|W\.\s*Va\.|West Virginia|Wisconsin|Wis\.?|Wyoming|Wyo\.?";

      public Bookmark bm;
      public Range range;

      //needed for function lookups
      [Flags]
      public enum CiteStatus { valid=1, invalid=2, no_data=4, mismatch=8, overlapped=16, toa=32 };
      private static int _citeCount = 0;

      public int citeCount {
        get {
          return _citeCount;
        }
        set {
          _citeCount = value; 
        }
      }

      //the categories that make up the regular expression response system
      public Dictionary<string, string> elements;
      public int cost { get; set; }
      public string expected { get; set; }
      public CiteStatus status { get; set; }
      public string tabName { get; set; }
      public List<string> pattern { get; set; }

      public int footnoteIndex;
      public int readOrderIndex;

      //if we're making a short cite, set to true
      public bool isShort { get; set; }

      private static Regex _theRegex = new Regex("");
      public virtual Regex theRegex { get { return _theRegex; } }

      public PsychCite() {
        pattern = new List<string>();
      }

      /// <summary>
      /// add_signal adjusts the cite's range to include any signal word,
      /// and starts the bookmark at that point.
      /// </summary>
      public virtual void add_signal() {
        // Pulls the start left over any run of signal words, commas, periods and spaces. The
        // pattern is applied one word at a time, so "e.g." is matched through its pieces "E", "g"
        // and ".".
        adjust_range_left(@"(generally|[Aa]ccord|[Cc]ontra|[Cc]ompare|[Ss]ee|[Ee]|g|also|[Bb]ut|[Cc]f|,|\.| |" + NON_BREAKING_SPACE + @")+", false);
        // "generally" and "also" are matched only as part of a longer signal ("See generally",
        // "See also"), so a cite that begins with either word alone gives it back. The counts 10,
        // 11, 5 and 6 are the lengths of each prefix including its trailing space or comma.
        if (range.Text.StartsWith("generally "))
          range.Start += 10;
        else if (range.Text.StartsWith("generally, "))
          range.Start += 11;
        else if (range.Text.StartsWith("also "))
          range.Start += 5;
        else if (range.Text.StartsWith("also, "))
          range.Start += 6;
      }

      //range expansion for most cite types should be .range_left only
      public virtual void adjust_range() {
      }

      //helper functions for range expansion
      public virtual void adjust_range_left(string regex, bool partial = true) {
        int ogRangeStart = range.Start;
        int ogRangeEnd = range.End;
        Regex rex = new Regex(regex, RegexOptions.IgnoreCase);
        System.Text.RegularExpressions.Match m;
        // Collapses the range to its start so that each backward step tests only the newly taken
        // words against the pattern.
        range.End = range.Start;

        //backup_one_word won't pick up on parentheses characters, so do this manualy
        if (!backup_one_word(ref range, " ()\"\f\v\r\t;", true)) {
          range.Start = ogRangeStart;
          range.End = ogRangeEnd;
          return;
        }
        // The whole added text must match the pattern. A partial match ends the walk, and the
        // start is reset to the last position that fully matched.
        while (range.Text != null && (m = rex.Match(range.Text)).Success) {
          if (m.Value != range.Text)
            break;
          else {
            ogRangeStart = range.Start;
            // A leading quote or period marks the edge of the signal text, so the start is set one
            // character past it.
            if (range.Text[0] == '"'
               || range.Text[0] == '.') {
              ++ogRangeStart;
              break;
            }
            if (!backup_one_word(ref range, " ()\"\f\v\r\t;", false)
               || ogRangeStart == 0) {
              break;
            }
          }
        }
        // Only the start moves. The end is always put back to where it was before the call.
        range.Start = ogRangeStart;
        range.End = ogRangeEnd;
      }

      public virtual void adjust_range_right(string regex) {
        // More than one of our bookmarks inside the range means it is already shared with another
        // cite. Widening it would merge the two, so the cite is flagged instead.
        if (CheckCiteFormat.hasCitrusBookmarks(range) > 1) {
          status = CiteStatus.overlapped;
          return;
        }

        Regex rex = new Regex(regex, RegexOptions.IgnoreCase);
        int ogRangeStart = range.Start;
        int ogRangeEnd = range.End;
        System.Text.RegularExpressions.Match m;
        range.Start = range.End;
        range.End = range.End + 1;

        // Opens a one-character window past the end, then reaches forward one word. If no word can
        // be taken, the range is left exactly as it was.
        if (!forward_one_word(ref range, " \"\r\a\v\f;")) {
          // could not forward one word, we're done! NOP!
          range.Start = ogRangeStart;
          range.End = ogRangeEnd;
          return;
        }
        while (range.Text != null && (m = rex.Match(range.Text)).Success) {
          if (m.Value == range.Text) {
            //we're expected to move one full word right.
            ogRangeEnd = range.End;
            if (!forward_one_word(ref range, " \"\r\a\v\f;"))
              break;
          } else if (m.Value.Equals(range.Text.Substring(0, m.Value.Length))) {
            //we're expected to move over just a bit of that word.
            ogRangeEnd = range.End - (range.Text.Length - m.Value.Length);
            break;
          } else
            break;
        }
        range.Start = ogRangeStart;
        range.End = ogRangeEnd;
      }

      public virtual void add_parenthetical() {
        if (range.Text == null || range.Text.Length == 0)
          return;
        if (range.Text[range.Text.Length - 1] == '(' || range.Text[range.Text.Length - 1] == '[')
          --range.End;
        // The limit is the end of the main text, or for a note, the end of the first note the
        // range lies in.
        int docEnd = range.Application.ActiveDocument.StoryRanges[WdStoryType.wdMainTextStory].End;
        if (range.StoryType == WdStoryType.wdFootnotesStory)
          docEnd = range.Footnotes[1].Range.End;
        else if (range.StoryType == WdStoryType.wdEndnotesStory)
          docEnd = range.Endnotes[1].Range.End;

        // Range.End does not move past the end of the story, so an End that did not grow shows
        // there is nothing more to read.
        int charEnd = range.End + 1;
        ++range.End;

        char[] trigChars = { ';', '"', ':', RIGHT_DOUBLE_QUOTATION_MARK, LEFT_DOUBLE_QUOTATION_MARK, '\r', (char)0x0b };

        //if we didn't expand at all, bomb out
        if (charEnd != range.End)
          return;

        // Stops before a semicolon, colon, quote, paragraph mark or line break that directly
        // follows the cite.
        if (range.Text.LastIndexOfAny(trigChars) == range.Text.Length - 1 || range.End > docEnd) {
          --range.End;
          return;
        }

        int stackParenCount = 0;
        int parenC = -1;
        bool badPattern = true;
        char lastChar;

        //trim out spaces, and if we find an open paren, start the stacks.
        for ( ; range.Text[range.Text.Length - 1] == ' ' 
                ||  range.Text[range.Text.Length - 1] == NON_BREAKING_SPACE; ++range.End);

        // An opening bracket after the spaces starts a parenthetical, which is taken in with its
        // nesting depth counted.
        if (range.Text[range.Text.Length - 1] == '(' || range.Text[range.Text.Length - 1] == '[') {
          stackParenCount = 1;
        }

        while (badPattern) {
          // continue iterating through the text of the cite, until it goes wrong.
          badPattern = false;

          while (stackParenCount > 0) {
            //collect everything until we finally find our stack of parenthesis; continue for an additional look at parentheses that follow
            ++range.End;
            lastChar = range.Text[range.Text.Length - 1];
            if (lastChar == '(' || lastChar == '[')
              ++stackParenCount;
            if (lastChar == ')' || lastChar == ']') {
              --stackParenCount;
              parenC = range.End;
            }
            // A paragraph, line or page break, the story end, or ");" stops collection even if
            // brackets are still open. This keeps a parenthetical that is never closed from
            // running on into the next paragraph.
            if (lastChar == '\r'  ||  lastChar == 0x0b  ||  lastChar == 0x0c  ||  range.End > docEnd
              || (lastChar == ';' && range.Text.Length - 2 > 0 && range.Text[range.Text.Length - 2] == ')')) {
              //if we haven't finished everything we need to capture...
              if (stackParenCount > 0)
                stackParenCount = 0;//bomb out if we've hit the beginning of the paragraph. no changes allowed
            }
          }
          // move another additional character right
          charEnd = range.End + 1;
          ++range.End;
          // check for trailing commas and spaces
          if (charEnd == range.End) { // we widened the range, good
            // we *can* end with commas and spaces; spaces *may* trail commas...
            while (range.Text[range.Text.Length - 1] == ' ' || range.Text[range.Text.Length - 1] == ',')
              ++range.End;
            // Another parenthetical may follow after commas and spaces, for example "(1990), (en
            // banc)". If one does, the loop runs again.
            if (range.Text[range.Text.Length - 1] == '(' || range.Text[range.Text.Length - 1] == '[') {
              //if it's a hit, continue. no comma filled locations allowed.
              stackParenCount = 1;
              badPattern = true;
            }
            else {
              --range.End;
            }
          }
        }
        //place us back where we want, if the cite ends with )
        if (parenC != -1) {
          // When any closing bracket was found, the end sits right after the last one. Trailing
          // commas and spaces read while looking ahead are dropped.
          range.End = parenC;
        } else
          --range.End;
      }

    /// <summary>
    /// Moves range.Start back one word, staying inside the current story. For a note, the story
    /// begins at the start of the first note the range lies in. If the new span overlaps another
    /// cite or holds an unacceptable code, the start goes back to where it was and false is
    /// returned.
    /// </summary>
    public bool backup_one_word(ref Range range, string delimiters, bool first) {
        bool changeDetected = false;
        int ogStart = range.Start;
        int storyBeginning = 0;
        if (range.StoryType == WdStoryType.wdFootnotesStory)
          storyBeginning = range.Footnotes[1].Range.Start;
        else if (range.StoryType == WdStoryType.wdEndnotesStory)
          storyBeginning = range.Endnotes[1].Range.Start;

        // Already at the story start, so there is nothing to take.
        if (range.Start == storyBeginning)// refuse to grow
          return false;
        --range.Start;// start backing up...
        // skip over spaces
        for (; (range.Start > storyBeginning) && (range.Text != null) && (range.Text[0] == ' ' || range.Text[0] == NON_BREAKING_SPACE); --range.Start) { }
        
        // On the first step, an opening bracket just before the cite ends the widening, so that
        // text is never pulled in.
        if (first && (range.Text != null) && (range.Text[0] == '(' || range.Text[0] == '[')) {
          ++range.Start;
          return false;
        }
          
        // skip over commas and spaces
        if (first) {
          while ((range.Start > storyBeginning) && (range.Text != null) && (range.Text[0] == ',' || range.Text[0] == ' ' || range.Text[0] == NON_BREAKING_SPACE)) {
            changeDetected = true;
            --range.Start;
          }

          // A closing bracket before the cite causes a backward walk across the whole balanced
          // group. The walk also crosses groups that follow one another with only spaces between
          // them, and it stops at a paragraph, line or page break.
          if (range.Text != null && range.Text[0] == ')') {
            int stackParens = 0;
            while (range.Text != null && range.Text[0] != '\r' && range.Text[0] != 0x0b && range.Text[0] != 0x0c && range.Start > storyBeginning) {
              if (range.Text[0] == ')')
                ++stackParens;
              if (range.Text[0] == '(')
                --stackParens;
              changeDetected = true;
              if (stackParens == 0) {
                int x = range.Start;
                --range.Start;
                for (; range.Start > storyBeginning && range.Text[0] == ' '; --range.Start) ;
                if (range.Text[0] != ')') {
                  range.Start = x;
                  break;
                }
                stackParens = 1;
              }
              --range.Start;
            }
          } else {
            //skip word characters
            while (range.Start > storyBeginning && range.Text != null && delimiters.IndexOf(range.Text[0]) == -1) {
              changeDetected = true;
              --range.Start;
            }
            if (range.Text != null && delimiters.IndexOf(range.Text[0]) != -1)
              ++range.Start;
          }
        } else {// don't set return value since this is not first word, we want to know about inner spaces
          while (range.Start > storyBeginning && range.Text != null && delimiters.IndexOf(range.Text[0]) == -1) {
            changeDetected = true;
            --range.Start;
          }

          if (range.Text != null && delimiters.IndexOf(range.Text[0]) != -1)
            ++range.Start;
          else
            changeDetected = true;
        }
        //next three lines will help if we expand over the space where our bookmark used to be
        if (CheckCiteFormat.hasOverlappedOther(bm, range)
            || CheckCiteFormat.hasUnacceptableCode(range)) {
            range.Start = ogStart;
            return false;// refuse to overlap
        }
        return changeDetected;
    }//go backward one word


      //forward_one_word increments range.end - you'll likely want to compensate
      //when using this, for situations where the next word is also inside another cite.
      public bool forward_one_word(ref Range range, string delimiters) {
        if (range.Text == null)
          return false;
        int ogEnd = range.End;
        bool changeDetected = false;
        
        range.End = range.End + 1;

        //skip space/nbreak
        while (range.Text[range.Text.Length - 1] == ' ' || range.Text[range.Text.Length - 1] == NON_BREAKING_SPACE) {
            ++range.End;
        }
        // A word is read only in a note, or where no footnote reference lies in the range, so a
        // main-text cite never grows over a footnote mark.
        while (delimiters.IndexOf(range.Text[range.Text.Length - 1]) == -1 && (footnoteIndex > 0 || range.Footnotes.Count == 0)) {
          changeDetected = true;
          ++range.End;
        }
        // Gives back the delimiter that ended the word.
        --range.End;
        //next three lines will help if we expand over the space where our bookmark used to be
        if (CheckCiteFormat.hasOverlappedOther(bm, range)
            || CheckCiteFormat.hasUnacceptableCode(range)) {
            // This restores Start, not End. The caller keeps its own copy of the original end.
            range.Start = ogEnd;
            return false;// refuse to overlap
        }

        return changeDetected;
      }

      /// <summary>
      /// Orders cites by reading order. A cite in a note takes the position of its note's reference
      /// mark in the main text.
      /// </summary>
      public int getReadOrderIndex() {
        int readOrderIndex = bm.Range.Start;
        if (bm.Range.StoryType == WdStoryType.wdFootnotesStory)
          readOrderIndex = range.Application.ActiveDocument.Footnotes[footnoteIndex].Reference.Start;
        else if (bm.Range.StoryType == WdStoryType.wdEndnotesStory)
          readOrderIndex = range.Application.ActiveDocument.Endnotes[footnoteIndex].Reference.Start;
        return readOrderIndex;
      }

      /// <summary>
      /// get the transcribed shortcite for this cite
      /// </summary>
      /// <returns></returns>
      public virtual bool make_xlink() {
        if (range.Text == null)
          return false;
        tabName = range.Text;
        return true;
      }

      /// <summary>
      /// the default action here is pattern 0, or nothing.
      /// </summary>
      public virtual void make_pattern() {
        pattern.Add("");
      }

      /// <summary>
      /// populate the cite from a bookmark.
      /// </summary>
      /// <param name="b">the bookmark we wish to populate from</param>
      /// <returns></returns>
      public virtual bool populate(Bookmark b) {
        bm = b;
        make_xlink();
        return true;
      }

    /// <summary>
    /// this function reduces the final right paren from the PsychCite's bookmark. ugh.
    /// </summary>
    public void remove_right_paren() {
      //determine if it's unbalanced on the right...

      if (range.Text == null || range.Text.Length == 0)
        return;
      // Counts only the kind of bracket that ends the text. One is dropped only when that kind has
      // more closing marks than opening ones.
      if (range.Text[range.Text.Length - 1] == ')' || range.Text[range.Text.Length - 1] == ']') {
        int countLeftParens = 0;
        int countRightParens = 0;
        char balanceForChar = range.Text[range.Text.Length-1];
        for (int i = 0; i < range.Text.Length; ++i) {
          if (balanceForChar == ')') {
            if (range.Text[i] == ')')
              ++countRightParens;
            if (range.Text[i] == '(')
              ++countLeftParens;
          } else {
            if (range.Text[i] == ']')
              ++countRightParens;
            if (range.Text[i] == '[')
              ++countLeftParens;
          }
        }
        if (countRightParens > countLeftParens)
          --range.End;
      }
    }

    /// <summary>
    /// take this cite and merge it with a second cite, leaving only one bookmark in the document.
    /// </summary>
    /// <param name="second"></param>
    /// <returns></returns>
      public virtual bool stitch(PsychCite second, Document oDoc) {
        return false;
      }

    public virtual void trim_ends(){
      //character ends... 
      char[] trimChars = { ',', '.', ' ', NON_BREAKING_SPACE, ';', ':' };
      while (range.Text != null && range.Text.IndexOfAny(trimChars) == 0)
        ++range.Start;
      if (range.Text == null)
        return;

      #region to_consolidate
      Regex trimmer;
      
      // The "beginning" group removes leading filler words and punctuation, and the "ending" group
      // removes trailing punctuation, dashes and pinpoint words such as "at", "note", "p". "in re"
      // is kept. Only "retain" stays, with its offsets measured from the old start.
      trimmer = new Regex(@"(?<beginning>^((supra,?|to|of|the|by|and|for|as|a|in(?! re )|on)\s+|[ \[\u00A0\r\v\f,\.:" + DOUBLE_QUOTES + @"])*)(?<retain>.+?)(?<ending>((([ \u00A0\r\v\f,\.:;" + DOUBLE_QUOTES + DASH_PACKAGE + @"]|(\s(footnote|note|at|of|the|by|and|for|in|on|pp|to|as|p|f|n|a|\s))))*)$)", RegexOptions.IgnoreCase);
      
      System.Text.RegularExpressions.Match m = trimmer.Match(range.Text);
      if (m.Success) {
        range.Start += m.Groups["retain"].Index;
        range.End = range.Start + m.Groups["retain"].Length;
      }

      //if we're a paragraph with unbalanced parens on the right, we'll fix it.
      remove_right_paren();
      #endregion to_consolidate
      
      // if we're on a [ ] pattern, we need trim one off the left and one off the right....
      if (range.Text == null || range.Text.Length == 0)
        return;

      // A cite wrapped whole in one matching pair loses both outer marks.
      if ((range.Text[0] == '[' && range.Text[range.Text.Length-1] == ']') 
          || (range.Text[0] == '(' && range.Text[range.Text.Length-1] == ')')) {
        ++range.Start;
        --range.End;
      }
      // Removes ".)" so the inner bracket ends the cite.
      if (range.Text != null && (range.Text.EndsWith("].)") || range.Text.EndsWith(").)"))) {
        range.End -= 2;
      }
      // Drops trailing periods and control characters, which includes paragraph and cell marks.
      while (range.Text != null && (range.Text.EndsWith(".") || range.Text[range.Text.Length-1] < ' '))
        --range.End;
    }

    }
  }
