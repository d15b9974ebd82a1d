using System;

namespace CitrusFunctionality
{
    public partial class EditSingleCite
    {
        /// <summary>
        /// Makes the list item the panel shows. A cite opened from a bookmark (an empty PsychCase)
        /// takes the bookmark the form was opened on.
        /// </summary>
        private void createCiteListItem(PsychCite cite)
        {
            if (cite.bm == null)
            {
                cite.bm = theMark;
                cite.range = theMark.Range;
            }
            cli = new CiteListItem();
            cli.cite = new CCFCite(cite);
            // With no pattern of its own the cite is checked against the blank one (pattern 0).
            if (cli.cite.pattern.Count == 0)
                cli.cite.pattern.Add("");
            cli.CreateLabelHeader(imageList1);
        }
    }
}
