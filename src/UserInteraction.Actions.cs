using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Web;
using System.Windows.Forms;
using Microsoft.Office.Interop.Word;

namespace CitrusFunctionality
{
    public partial class UserInteraction
    {
        /// <summary>populate loads a cite into the panel: its text, the label and the original
        /// kept for editing and undo; selects it in the document, asks the template about it
        /// (negotiate) and notifies followers of panelOpen</summary>
        public void populate(CiteListItem cli)
        {
            this.cli = cli;
            resetPanel();
            txtSuggestion.ReadOnly = true;

            original.Text = cli.cite.bm.Range.Text;
            original.start = cli.cite.bm.Start;
            original.end = cli.cite.bm.End;
            txtCitation.Text = original.Text;
            setLabel(original.Text);

            cli.cite.bm.Select();
            negotiate();

            if (panelOpen != null)
                panelOpen(this, null);
        }

        /// <summary>btnUseThis.Click event handler that accepts the cite with the status negotiate
        /// found. The text in the citation box (where Apply puts an edit) replaces the cite's text
        /// when it differs. Notifies followers of autoAdvance</summary>
        private void btnUseThis_Click(object sender, EventArgs e)
        {
            // Saved first, so that Undo can put the cite back as it was; saveUndoInfo leaves the
            // end of the underlined run alone when the run reaches the cite's end
            undoPackage.underEnd = -1;
            saveUndoInfo(cli);

            lmoI.SendLexisInstrumentationData("Check Cite Format", "Use This", "Use This:" + txtCitation.Text);

            Range rng = cli.cite.bm.Range;
            if (rng.Text != txtCitation.Text)
            {
                // The range covers the new text once it is written, and the bookmark is set
                // over it again under its own name.
                string name = cli.cite.bm.Name;
                rng.Text = txtCitation.Text;
                cli.cite.bm = wdApp.ActiveDocument.Bookmarks.Add(name, rng);
            }
            cli.cite.range = cli.cite.bm.Range;
            cli.cite.type = citeStatus;

            cli.CreateLabelHeader(il);
            cli.Refresh();

            autoAdvance(cli, null);
        }

        /// <summary>undo puts back the cite the last Use This or Not a Citation changed, as
        /// saveUndoInfo kept it: its text, bookmark, type and underlined run. Notifies followers of
        /// cleanUpUndo and noUndo</summary>
        public void undo()
        {
            lmoI.SendLexisInstrumentationData("Check Cite Format", "Undo", "Undo");

            CiteListItem c = undoPackage.oldCli;
            Range rng = c.cite.bm.Range;
            bool rewritten = rng.Text != undoPackage.Text;
            if (rewritten)
                rng.Text = undoPackage.Text;
            c.cite.bm.Delete();
            c.cite.bm = wdApp.ActiveDocument.Bookmarks.Add(undoPackage.bmName, rng);
            c.cite.range = c.cite.bm.Range;
            c.cite.type = undoPackage.type;

            // Text written back takes one underline throughout, so the run is set again; with no
            // end recorded it reaches the cite's end.
            if (rewritten && undoPackage.underStart != -1)
            {
                rng.Font.Underline = WdUnderline.wdUnderlineNone;
                rng.Start = undoPackage.underStart;
                if (undoPackage.underEnd >= undoPackage.underStart)
                    rng.End = undoPackage.underEnd + 1;
                rng.Font.Underline = WdUnderline.wdUnderlineSingle;
            }

            cleanUpUndo(c, null);
            noUndo(c, null);
        }

        /// <summary>Volume, reporter and page of a case cite, e.g. "410 U.S. 113"</summary>
        private static Regex reporterCite = new Regex(@"(?<volume>\d+)\s+(?<reporter>[A-Za-z][A-Za-z0-9\.\s&'’]*?)\s+(?<page>\d+)");

        /// <summary>lblGetSuggestedDoc.Click event handler that retrieves, from the case-law
        /// service, the case of the suggested cite (of the cite itself when its format is correct
        /// or there is no suggestion) and shows its text</summary>
        private void lblGetSuggestedDoc_Click(object sender, EventArgs e)
        {
            string cite = (lexisSuggestion == null || lexisSuggestion == CorrectFormat || lexisSuggestion == VBAMacros.CiteNotRecognized) ? txtCitation.Text : lexisSuggestion;
            lmoI.SendLexisInstrumentationData("Check Cite Format", "Get Suggested Document", "Get Suggested Document:" + cite);

            Match m = reporterCite.Match(cite);
            string text = "No Document Found";
            if (m.Success)
            {
                string html = new LMOInterface().getDocument(m.Groups["volume"].Value, m.Groups["reporter"].Value, m.Groups["page"].Value);
                // The page's text: no head or script, a line per paragraph or break
                html = Regex.Replace(html, "<head>.*?</head>|<script.*?</script>", "", RegexOptions.Singleline | RegexOptions.IgnoreCase);
                html = Regex.Replace(html, "<(br|/p|/center)[^>]*>", "\r\n", RegexOptions.IgnoreCase);
                text = HttpUtility.HtmlDecode(Regex.Replace(html, "<[^>]+>", "")).Trim();
            }
            showText(cite, text);
        }

        /// <summary>lblSearchLexis.Click event handler that asks the case-law service for the
        /// cases at the cite as written and lists them</summary>
        private void lblSearchLexis_Click(object sender, EventArgs e)
        {
            string cite = txtCitation.Text;
            lmoI.SendLexisInstrumentationData("Check Cite Format", "Search Lexis", "Search Lexis:" + cite);

            Match m = reporterCite.Match(cite);
            string text = "No Document Found";
            if (m.Success)
            {
                LMOInterface lmo = new LMOInterface();
                string response = lmo.getResponse(lmo.buildCitationRequest(m.Groups["volume"].Value, m.Groups["reporter"].Value, m.Groups["page"].Value));
                // A line per case record: parties, cite, court and date
                string found = "";
                foreach (Match r in Regex.Matches(response, "<Record>(.*?)</Record>"))
                {
                    found += field(r.Value, "Party1") + " v. " + field(r.Value, "Party2") + ", " + field(r.Value, "Vol") + " " + field(r.Value, "Reporter") + " "
                        + field(r.Value, "FirstPage") + " (" + field(r.Value, "Court") + ", " + field(r.Value, "DecisionDate") + ")\r\n";
                }
                if (found.Length > 0)
                    text = found;
            }
            showText("Search: " + cite, text);
        }

        private static string field(string record, string name)
        {
            return Regex.Match(record, "<" + name + ">(.*?)</" + name + ">").Groups[1].Value;
        }

        /// <summary>Shows text in a window of its own, owned by the panel's window</summary>
        private void showText(string title, string text)
        {
            Form f = new Form();
            f.Text = title;
            f.ClientSize = new Size(640, 400);
            TextBox t = new TextBox();
            t.Multiline = true;
            t.ReadOnly = true;
            t.ScrollBars = ScrollBars.Vertical;
            t.Dock = DockStyle.Fill;
            t.Text = text;
            f.Controls.Add(t);
            f.Show(FindForm());
        }
    }
}
