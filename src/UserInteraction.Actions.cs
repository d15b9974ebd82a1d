using System;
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
            // Saved first, so that Undo can put the cite back as it was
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
            if (rng.Text != undoPackage.Text)
                rng.Text = undoPackage.Text;
            c.cite.bm.Delete();
            c.cite.bm = wdApp.ActiveDocument.Bookmarks.Add(undoPackage.bmName, rng);
            c.cite.range = c.cite.bm.Range;
            c.cite.type = undoPackage.type;

            // The underlined run is known only when it starts the cite; when it reaches the end of
            // the cite no end was recorded.
            if (undoPackage.underStart != -1)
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

        private void lblGetSuggestedDoc_Click(object sender, EventArgs e) { throw new NotImplementedException(); }
        private void lblSearchLexis_Click(object sender, EventArgs e) { throw new NotImplementedException(); }
    }
}
