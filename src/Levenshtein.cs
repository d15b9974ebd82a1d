using System;
using System.Collections.Generic;

namespace CitrusFunctionality
{
    /// <summary>The fuzzy matcher that finds a quotation in the text of the case it cites.</summary>
    public class Levenshtein
    {
        public enum Colors { BLACK, RED, GREEN }

        public class ColorCodedResult
        {
            public string lexeme;
            public Colors colorForWord;

            public ColorCodedResult(string lexeme, Colors colorForWord)
            {
                this.lexeme = lexeme;
                this.colorForWord = colorForWord;
            }
        }

        public static char left_single_quote = '‘';
        public static char right_single_quote = '’';
        public static char[] ARRAY_OF_DOUBLE_QUOTE_CHARS = { '"', '“', '”' };

        public List<ColorCodedResult> ccrUserQuote = new List<ColorCodedResult>();
        public List<ColorCodedResult> ccrCaseText = new List<ColorCodedResult>();
        public List<ColorCodedResult> ccrSuggestedQuote = new List<ColorCodedResult>();

        public static bool is_single_quote(char c) { throw new NotImplementedException(); }
        public static bool is_double_quote(char c) { throw new NotImplementedException(); }
        public static bool is_opening_double_quote_only(char c) { throw new NotImplementedException(); }
        public static bool is_closing_double_quote_only(char c) { throw new NotImplementedException(); }
        public static bool is_sentence_end(char c) { throw new NotImplementedException(); }
        public static bool is_dash(char c) { throw new NotImplementedException(); }
        public static int is_ellipsis(string text, int startIndex) { throw new NotImplementedException(); }

        public string find_match(string userQuote, string caseText, ref string caseTextForQuote, out int cost, out int leftOfBestFuzz, out int rightOfBestFuzz)
        {
            throw new NotImplementedException();
        }

        public List<ColorCodedResult> replaceCharInCCRListAndMarkGreen(List<ColorCodedResult> list, char oldChar, char newChar) { throw new NotImplementedException(); }
        public List<ColorCodedResult> markAllLexemesInCCRListContainingCharAsColor(List<ColorCodedResult> list, char c, Colors color) { throw new NotImplementedException(); }
        public int indexOfFirstCCR(List<ColorCodedResult> list, string lexeme, int startIndex) { throw new NotImplementedException(); }
        public List<ColorCodedResult> improvePunctuationVisibilityForCCRList(List<ColorCodedResult> list, Colors color) { throw new NotImplementedException(); }
    }
}
