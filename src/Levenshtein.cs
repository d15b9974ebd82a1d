using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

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

        /// <summary>
        /// A lexeme is a word (with inner apostrophes and bracketed alterations such as "[t]he"), an
        /// ellipsis, or any other single character that is not whitespace.
        /// </summary>
        private static Regex lexemeRegex = new Regex(@"(?:\[\w*\])?\w+(?:['‘’`]\w+)*(?:\[\w*\])?|\[\w*\]|\.(?:[ \u00A0]?\.){2,}|…|\S");

        private struct Lexeme
        {
            public string text;
            public string key;
            public int start;
            public bool spaceBefore;
            public bool isEllipsis;
            public bool isAltered;
        }

        public static bool is_single_quote(char c)
        {
            return c == '\'' || c == left_single_quote || c == right_single_quote || c == '`';
        }

        public static bool is_double_quote(char c)
        {
            return Array.IndexOf(ARRAY_OF_DOUBLE_QUOTE_CHARS, c) > -1;
        }

        public static bool is_opening_double_quote_only(char c)
        {
            return c == '“';
        }

        public static bool is_closing_double_quote_only(char c)
        {
            return c == '”';
        }

        public static bool is_sentence_end(char c)
        {
            return c == '.' || c == '!' || c == '?';
        }

        public static bool is_dash(char c)
        {
            return c == '-' || c == PsychCite.EN_DASH || c == PsychCite.EM_DASH || c == PsychCite.FIGURE_DASH || c == PsychCite.SOFT_HYPHEN || c == '\u2011' || c == '\u2015';
        }

        /// <summary>
        /// The length in characters of the ellipsis at startIndex: three or more periods, each pair
        /// separated by at most one space. 0 when there is none.
        /// </summary>
        public static int is_ellipsis(string text, int startIndex)
        {
            if (text == null || startIndex < 0 || startIndex >= text.Length)
            {
                return 0;
            }
            Match m = new Regex(@"\G\.(?:[ \u00A0]?\.){2,}").Match(text, startIndex);
            return m.Success ? m.Length : 0;
        }

        /// <summary>
        /// Finds the span of caseText closest to userQuote, lexeme by lexeme. An unchanged lexeme
        /// costs nothing, a changed one the character edit distance between the two, a lexeme
        /// added or left out its length; an ellipsis in the quote passes over any case text for
        /// free. Returns the suggested quote: the case's wording, keeping the quote's ellipses and
        /// bracketed alterations that agree with the case. caseTextForQuote gets the case text of
        /// the span, cost the distance, leftOfBestFuzz and rightOfBestFuzz the offsets of the
        /// span's first and last characters in caseText (-1 when nothing matched). The three colour
        /// lists are made anew: what differs is RED in the quote and GREEN in the suggestion and
        /// the case text.
        /// </summary>
        public string find_match(string userQuote, string caseText, ref string caseTextForQuote, out int cost, out int leftOfBestFuzz, out int rightOfBestFuzz)
        {
            ccrUserQuote = new List<ColorCodedResult>();
            ccrCaseText = new List<ColorCodedResult>();
            ccrSuggestedQuote = new List<ColorCodedResult>();
            leftOfBestFuzz = -1;
            rightOfBestFuzz = -1;
            List<Lexeme> u = lexemesOf(userQuote ?? "");
            List<Lexeme> c = lexemesOf(caseText ?? "");
            cost = u.Sum(x => x.text.Length);
            if (u.Count == 0 || c.Count == 0)
            {
                return noMatch(u, out caseTextForQuote);
            }
            int m = u.Count, n = c.Count;
            int[,] d = new int[m + 1, n + 1];
            for (int i = 1; i <= m; i++)
            {
                d[i, 0] = d[i - 1, 0] + (u[i - 1].isEllipsis ? 0 : u[i - 1].text.Length);
                for (int j = 1; j <= n; j++)
                {
                    int best = d[i - 1, j - 1] + substitutionCost(u[i - 1], c[j - 1]);
                    best = Math.Min(best, d[i - 1, j] + (u[i - 1].isEllipsis ? 0 : u[i - 1].text.Length));
                    best = Math.Min(best, d[i, j - 1] + (u[i - 1].isEllipsis ? 0 : c[j - 1].text.Length));
                    d[i, j] = best;
                }
            }
            int end = 1;
            for (int j = 1; j <= n; j++)
            {
                if (d[m, j] < d[m, end])
                {
                    end = j;
                }
            }
            cost = d[m, end];

            // Walks back from the best end; each step is recorded as (user lexeme, case lexeme),
            // -1 standing for none.
            List<int[]> steps = new List<int[]>();
            int ui = m, cj = end;
            while (ui > 0)
            {
                Lexeme x = u[ui - 1];
                int skip = x.isEllipsis ? 0 : x.text.Length;
                if (cj > 0 && d[ui, cj] == d[ui - 1, cj - 1] + substitutionCost(x, c[cj - 1]))
                {
                    steps.Add(new[] { ui - 1, cj - 1 });
                    ui--;
                    cj--;
                }
                else if (d[ui, cj] == d[ui - 1, cj] + skip)
                {
                    steps.Add(new[] { ui - 1, -1 });
                    ui--;
                }
                else
                {
                    steps.Add(new[] { x.isEllipsis ? -2 : -1, cj - 1 });
                    cj--;
                }
            }
            steps.Reverse();
            int first = steps.Where(s => s[1] >= 0).Select(s => s[1]).DefaultIfEmpty(-1).First();
            if (first < 0)
            {
                return noMatch(u, out caseTextForQuote);
            }
            int last = end - 1;
            leftOfBestFuzz = c[first].start;
            rightOfBestFuzz = c[last].start + c[last].text.Length - 1;
            caseTextForQuote = Regex.Replace(caseText.Substring(leftOfBestFuzz, rightOfBestFuzz - leftOfBestFuzz + 1), @"\s+", " ").Trim();

            List<Lexeme> suggestion = new List<Lexeme>();
            List<Colors> suggestionColors = new List<Colors>();
            foreach (int[] s in steps)
            {
                if (s[0] >= 0 && s[1] >= 0)
                {
                    Lexeme x = u[s[0]], y = c[s[1]];
                    bool same = substitutionCost(x, y) == 0;
                    ccrUserQuote.Add(new ColorCodedResult(x.text, same ? Colors.BLACK : Colors.RED));
                    ccrCaseText.Add(new ColorCodedResult(y.text, same ? Colors.BLACK : Colors.GREEN));
                    suggestion.Add(same ? x : y);
                    suggestionColors.Add(same ? Colors.BLACK : Colors.GREEN);
                }
                else if (s[0] >= 0)
                {
                    Lexeme x = u[s[0]];
                    // The quote's ellipsis is kept; any other lexeme the case lacks is dropped
                    // from the suggestion.
                    ccrUserQuote.Add(new ColorCodedResult(x.text, x.isEllipsis ? Colors.BLACK : Colors.RED));
                    if (x.isEllipsis)
                    {
                        suggestion.Add(x);
                        suggestionColors.Add(Colors.BLACK);
                    }
                }
                else
                {
                    Lexeme y = c[s[1]];
                    ccrCaseText.Add(new ColorCodedResult(y.text, Colors.GREEN));
                    // Case text an ellipsis of the quote leaves out stays out of the suggestion.
                    if (s[0] == -1)
                    {
                        suggestion.Add(y);
                        suggestionColors.Add(Colors.GREEN);
                    }
                }
            }
            string suggested = "";
            for (int i = 0; i < suggestion.Count; i++)
            {
                suggested += (i > 0 && suggestion[i].spaceBefore ? " " : "") + suggestion[i].text;
                ccrSuggestedQuote.Add(new ColorCodedResult(suggestion[i].text, suggestionColors[i]));
            }
            return suggested;
        }

        /// <summary>No case text answers the quote: all of it is red and nothing is suggested.</summary>
        private string noMatch(List<Lexeme> u, out string caseTextForQuote)
        {
            caseTextForQuote = "";
            foreach (Lexeme x in u)
            {
                ccrUserQuote.Add(new ColorCodedResult(x.text, Colors.RED));
            }
            return "";
        }

        private static List<Lexeme> lexemesOf(string text)
        {
            List<Lexeme> list = new List<Lexeme>();
            foreach (Match m in lexemeRegex.Matches(text))
            {
                Lexeme x = new Lexeme();
                x.text = m.Value;
                x.start = m.Index;
                x.spaceBefore = m.Index > 0 && char.IsWhiteSpace(text[m.Index - 1]);
                x.isEllipsis = m.Value == "…" || is_ellipsis(m.Value, 0) >= 3;
                x.isAltered = m.Value.Length > 1 && m.Value.IndexOf('[') > -1;
                x.key = normalize(x.isAltered ? m.Value.Replace("[", "").Replace("]", "").ToLower() : m.Value);
                list.Add(x);
            }
            return list;
        }

        /// <summary>Quote marks of one kind count as the same character.</summary>
        private static string normalize(string s)
        {
            char[] chars = s.ToCharArray();
            for (int i = 0; i < chars.Length; i++)
            {
                if (is_single_quote(chars[i]))
                {
                    chars[i] = '\'';
                }
                else if (is_double_quote(chars[i]))
                {
                    chars[i] = '"';
                }
            }
            return new string(chars);
        }

        /// <summary>
        /// 0 for the same lexeme (a bracketed alteration matches its case word in any letter case),
        /// otherwise the character edit distance.
        /// </summary>
        private static int substitutionCost(Lexeme x, Lexeme y)
        {
            if (x.isEllipsis)
            {
                // Dearer than passing over y, so an ellipsis never stands in for a word.
                return y.isEllipsis ? 0 : y.text.Length + 1;
            }
            string b = x.isAltered ? y.key.ToLower() : y.key;
            if (x.key == b)
            {
                return 0;
            }
            string a = x.key;
            int[] prev = new int[b.Length + 1], curr = new int[b.Length + 1];
            for (int j = 0; j <= b.Length; j++)
            {
                prev[j] = j;
            }
            for (int i = 1; i <= a.Length; i++)
            {
                curr[0] = i;
                for (int j = 1; j <= b.Length; j++)
                {
                    curr[j] = Math.Min(Math.Min(curr[j - 1], prev[j]) + 1, prev[j - 1] + (a[i - 1] == b[j - 1] ? 0 : 1));
                }
                int[] t = prev;
                prev = curr;
                curr = t;
            }
            return prev[b.Length];
        }

        /// <summary>Each lexeme holding oldChar gets newChar in its place and turns GREEN.</summary>
        public List<ColorCodedResult> replaceCharInCCRListAndMarkGreen(List<ColorCodedResult> list, char oldChar, char newChar)
        {
            foreach (ColorCodedResult r in list)
            {
                if (r.lexeme.IndexOf(oldChar) > -1)
                {
                    r.lexeme = r.lexeme.Replace(oldChar, newChar);
                    r.colorForWord = Colors.GREEN;
                }
            }
            return list;
        }

        public List<ColorCodedResult> markAllLexemesInCCRListContainingCharAsColor(List<ColorCodedResult> list, char c, Colors color)
        {
            foreach (ColorCodedResult r in list)
            {
                if (r.lexeme.IndexOf(c) > -1)
                {
                    r.colorForWord = color;
                }
            }
            return list;
        }

        /// <summary>The index of the first entry from startIndex whose lexeme holds the text, or -1.</summary>
        public int indexOfFirstCCR(List<ColorCodedResult> list, string lexeme, int startIndex)
        {
            for (int i = Math.Max(0, startIndex); i < list.Count; i++)
            {
                if (list[i].lexeme.Contains(lexeme))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// A lone punctuation mark in the colour is hard to see, so the word it is attached to
        /// (the one before it, or after it at the start) takes the colour too.
        /// </summary>
        public List<ColorCodedResult> improvePunctuationVisibilityForCCRList(List<ColorCodedResult> list, Colors color)
        {
            for (int i = 0; i < list.Count; i++)
            {
                string s = list[i].lexeme.Trim();
                if (list[i].colorForWord == color && s.Length > 0 && s.All(ch => char.IsPunctuation(ch) || char.IsSymbol(ch)) && is_ellipsis(s, 0) == 0)
                {
                    int w = i > 0 ? i - 1 : i + 1;
                    if (w < list.Count && list[w].lexeme.Any(char.IsLetterOrDigit))
                    {
                        list[w].colorForWord = color;
                    }
                }
            }
            return list;
        }
    }
}
