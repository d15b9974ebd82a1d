using System.Text.RegularExpressions;
using System.Windows.Forms;
using Microsoft.Office.Interop.Word;
using SimpleFormFramework;
using System;

namespace CitrusFunctionality
{
	public class PsychPeriodical : PsychCite
	{
		protected static ReadMapFile periodical_name_map = null;
		public static Regex _theRegex = null; // used by CheckCiteFormat.cs

		#region Special Regex Check
		// used by specialRegexCheck
		public Regex getRegex()
		{
			return _theRegex;
		}
		#endregion

		public PsychPeriodical()
		{
			if (periodical_name_map == null)
			{
				periodical_name_map = new ReadMapFile("periodicals");
			}
		}

		#region Make Pattern

		public override void make_pattern()
		{
			if (isShort == false)
			{
				pattern.Add("Full.PeriodicalCP");
				pattern.Add("Full.PeriodicalNP");
				return;
			}

			pattern.Add("Short.ShortPeriodicalCP");
			pattern.Add("Short.ShortPeriodicalNP");
		}
		#endregion

		public override bool populate(Bookmark b)
		{
			bm = b;

			string name = elements["reporter"];

			// A trailing " at" is removed before normalising so "Harv. L. Rev. at" looks up the
			// same key as "Harv. L. Rev.".
			if (name.EndsWith(" at"))  // strip " at" off the end
				name = Utilities.compact(name.Substring(0, name.Length - 3)).ToLower();
			else
				name = Utilities.compact(name).ToLower();

			// adjust name to use long format
			string lname;

			// Names missing from the periodicals map are rejected, and the caller discards the
			// cite.
			if (periodical_name_map.map.TryGetValue(name, out lname) == false)
				return false;

			lname = lname.Replace(" at", "");
			elements["reporter"] = lname;   // make_xlink names the cite with it
			range.End += 1;   // look at the next character
			char c;
			string firstpage = "";
			// Grows the range one character at a time while the last character is a digit or
			// space, collecting them as the first page; throws if the range reaches document end.
			while (((c = range.Text[range.Text.Length - 1]) >= '0' && c <= '9') || c == ' ')
			{
				firstpage += c;
				range.End += 1;   // extend until the last character is not a number or space
			}
			// Undoes the final extension that picked up the non-matching character.
			range.End -= 1;

			// Word's optional hyphen character is turned into a space.
			firstpage = firstpage.Replace('\u001F', ' ');
			elements.Add("firstpage", firstpage);
			make_xlink();
			return true;
		}
		#region Adjust Range
		public override void adjust_range_left(string regex, bool partial = true)
		{
			int origBegin = range.Start;
			int origEnd = range.End;
			range.End = range.Start;
			// The range is first collapsed to its start so backing up one word selects only the
			// word before the cite.
			if (backup_one_word(ref range, " }\u00A0[()\f\v\r;\t" + DOUBLE_QUOTES, true) == false)
			{
				range.Start = origBegin;
				range.End = origEnd;
				return;
			}
			Regex r = new Regex(regex);
			Match m = r.Match(range.Text);
			// take-back words once at a time until acceptance criteria
			while (m.Success)
			{
				// Only a match covering the whole preceding text lets the start move further left;
				// any partial match stops here.
				if (m.Value != range.Text)
					break;
				origBegin = range.Start;
				// A leading quote or period is kept out of the cite by starting one character
				// after it.
				if (range.Text[0] == '"' || range.Text[0] == '.')
				{
					origBegin++;
					break;
				}
				// Stops at document start so the range never moves before position zero.
				if (backup_one_word(ref range, " }\u00A0[()\f\v\r;\t" + DOUBLE_QUOTES, false) == false || origBegin == 0)
					break;
				m = r.Match(range.Text);
			}
			range.Start = origBegin;
			range.End = origEnd;
		}
		public override void adjust_range()
		{
			// look for commas, superscripts to end of cite, page numbers are numerals or 'n's
			adjust_range_right("([" + DASH_PACKAGE + @"]|,|\u00A0|\*|\d+|n|\.| |/|&|\([^\)]+\)|\(.*|\[[^\]]+\]|\[.*)+");
			// Extends right over pages, ranges and parentheticals first, then left over volume and
			// title words, so the bookmark covers the full cite.
			adjust_range_left(@"^(([\(0-9A-Z][0-9a-zA-Z'’,\.\s]*|(supra,?|and|of|the|in|for|etc\.?|to|on|or|as|&|a)\s)+)");

			add_signal();
			trim_ends();
			bm.Start = range.Start;
			bm.End = range.End;
			make_pattern();
		}//adjust_range
		#endregion

		public override bool make_xlink()
		{
			tabName = elements["volume"] + " " + elements["reporter"] + " " + elements["firstpage"];
			return true;
		}
	}//PsychPeriodical
}//namespace CitrusFunctionality
