using System;
using System.ComponentModel;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml.Schema;
using SimpleFormFramework;
using System.Web;
using System.Runtime.CompilerServices;
using Microsoft.CSharp.RuntimeBinder;
using Microsoft.Office.Interop.Word;
using Bookmark = Microsoft.Office.Interop.Word.Bookmark;
using Font = System.Drawing.Font;

namespace CitrusFunctionality
{
    /// <summary>UserInteraction is the UserControl shown in the CitrusPane when verifying or fixing a citation. 
    /// It displays fields for the original citation, if Lexis has a suggestion,
    /// and various buttons including those relating to bookmarks</summary>
    /// <see cref="CitrusFunctionality.UserInteraction.negotiate" />
    /// <see cref="CitrusFunctionality.UserInteraction.repopulate" />
    /// <see cref="CitrusFunctionality.UserInteraction.btnUseThis_Click" />
    /// <see cref="CitrusFunctionality.UserInteraction.rdBtnEditCiteBoundary_Click" />
    /// <see cref="CitrusFunctionality.UserInteraction.rdBtnEditLexis_Click" />
    /// <see cref="CitrusFunctionality.UserInteraction.rdBtnEditMy_Click" />
    /// <see cref="CitrusFunctionality.UserInteraction.rdBtnLexisSuggestion_Click" />
    /// <see cref="CitrusFunctionality.UserInteraction.btnNotACitation_Click" />
    public partial class UserInteraction : UserControl
    {
        const string managedIconTT = "Use correct citation format, automatically update cite's\n" +
                                     "long and short form, and include cite in TOA";
        const string unmanagedIconTT = "Use current citation format, do not automatically update\n" +
            "cite's long and short form, include cite in \"Other\" TOA\nsection";
        const string CorrectFormat = "Correct format";

        public string lexisSuggestion { get; set; }

        private CiteType citeStatus;
        private static int citeCount = 0;
        public static ImageList il = null;
        public CiteListItem cli;
        public bool hasSeenLexisData;
        private static LMOInstrumentation lmoI;
        private struct original_t
        {
            public string Text;
            public int start;
            public int end;
        }
        private original_t original;
        public static Microsoft.Office.Interop.Word.Application wdApp;
        public VBAMacros vba { get; set; }
        private struct UndoInfo {
            public string Text;
            public CiteType type;
            public string bmName;
            public CiteListItem oldCli;
            public int start;
            public int end;
            public int underStart;
            public int underEnd;
        }
        private UndoInfo undoPackage;

        private static string VCFPResponse;

        /// <summary>Range around the citation shown while the cite boundaries are being edited</summary>
        private static Range editCitBoundaryRange = null;

        /// <summary>Worker for managed cites, created by the constructor</summary>
        private static ManagedCiteWorker managedCiteWorker = null;

        public event EventHandler autoAdvance;
        public event EventHandler canUndo;
        public event EventHandler cleanUpUndo;
        public event EventHandler noUndo;
        public event EventHandler panelClose;
        public event EventHandler panelOpen;

        /// <summary>UserInteraction constructor. Creates the worker for managed cites</summary>
        public UserInteraction()
        {
            // The worker is static, so every new instance replaces the one all instances share.
            managedCiteWorker = (ManagedCiteWorker)new DynamicPsychFuncFactory().
                createInstance("ManagedCiteWorker_Dynamic");
        }

        public UserInteraction(VBAMacros v)
            : this()
        {
            // The designer controls must exist before the custom colours and styles are set on
            // them.
            InitializeComponent();
            InitializeCustomComponents();
            vba = v;
        }

        private void InitializeCustomComponents() {
            base.DoubleBuffered = true;

            SetStyle( ControlStyles.UserPaint | 
                        ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, 
                        true);
            
            // control border
            BorderStyle = BorderStyle.FixedSingle;
            UpdateStyles();

            // setting specific colors for UserInteraction
            BackColor = ColorTranslator.FromHtml("#E8F7FF");
            txtSuggestion.ForeColor = ColorTranslator.FromHtml("#333333");
            lblGetSuggestedDoc.ForeColor = ColorTranslator.FromHtml("#0033cc");
            lblSearchLexis.ForeColor = ColorTranslator.FromHtml("#0033cc");

            lmoI = new LMOInstrumentation();
        }
        
        public string getLabel()
        {
            return this.lblCiteFullText.Text;
        }
        public void resetPanel()
        {
            // Reset back to Lexis Default
            this.rdBtnLexisSuggestion.Checked = true;
            this.rdBtnEditLexis.Enabled = true;
            this.hasSeenLexisData = false;
            this.txtSuggestion.BackColor = SystemColors.ControlLightLight;
            this.txtSuggestion.ForeColor = SystemColors.WindowText;
        }

        /// <summary>saveUndoInfo stores info about the original cite 
        /// so that any changes can be undone, and notifies followers of canUndo</summary>
        private void saveUndoInfo(CiteListItem c)
        {
            // Save information off for the "undo" 
            undoPackage.Text = original.Text;
            undoPackage.start = original.start;
            undoPackage.end = original.end;
            undoPackage.underStart = -1;

            // Find the underlined portion of the cite bookmark
            {
                Range rng = cli.cite.bm.Range.Duplicate;
                // The loop starts at Start + 1 so that the probe range always covers at least one
                // character; an empty range reports the font at the insertion point.
                for (int i = cli.cite.bm.Range.Start + 1; i <= cli.cite.bm.Range.End; i++)
                {
                    // Moving a one-character probe range along the bookmark and testing its
                    // underline finds where the single-underlined run starts and stops. underStart
                    // stays -1 when no character of the bookmark is underlined, and then underEnd is
                    // left untouched.
                    rng.End = i;
                    rng.Start = i - 1;

                    if (undoPackage.underStart == -1)
                    {
                        if (rng.Font.Underline == WdUnderline.wdUnderlineSingle)
                        {
                            undoPackage.underStart = i - 1;
                        }
                    }
                    else
                    {
                        if (rng.Font.Underline != WdUnderline.wdUnderlineSingle)
                        {
                            // The first character that is not underlined ends the run. Going back
                            // two positions gives the last underlined offset, and a one-character
                            // run keeps its own start. Example: a bookmark at 100–110 underlined
                            // over 103–106 gives underStart 103 and underEnd 106.
                            undoPackage.underEnd = (((i - 2) > undoPackage.underStart) ? (i - 2) : (i - 1));
                            break;
                        }
                    }
                }
            }

            // Remember old CiteListItem object so that we can undo easily
            undoPackage.oldCli = c;

            // Remember old name of bookmark to be referenced easily
            undoPackage.bmName = c.cite.bm.Name;

            // Remember old CiteType of object
            undoPackage.type = c.cite.type;

            // Needed to show the Undo button
            canUndo(c, null);
        }

        public void setLabel(string newLabel)
        {
            this.setlblCiteFullAndPadForImage(newLabel);
            this.lblCiteFullText.ForeColor = ColorTranslator.FromHtml("#333333");
        }

        public void setSuggestionText(string str, Color foreGroundColor)
        {
            this.txtSuggestion.Text = str;
            this.txtSuggestion.ForeColor = foreGroundColor;
        }

        /// <summary>negotiate validates the citation against each of its patterns and shows 
        /// the suggestion, status icons and tooltips for the result</summary>
        public void negotiate()
        {
            Range rng;
            string truncCite = txtCitation.Text.Trim();
            string formattedOutput = "";

            setSuggestionText("Searching ...", SystemColors.WindowText);

            // Make the "Use This" and "Apply" buttons unavailable
            bool useThisEnabled = btnUseThis.Enabled;
            // The previous enabled states are kept so that the buttons return to them once
            // searching finishes.
            btnUseThis.Enabled = false;
            bool applyEnabled = btnApply.Enabled;
            btnApply.Enabled = false;

            // Also make "Not a Citation" unavailable while searching
            btnNotACitation.Enabled = false;
            Refresh();

            // Refresh 
            lblCiteStatus.Image = null;
            lblCiteFullText.Image = null;
            rdBtnLexisSuggestion.Checked = true;
            this.Refresh();

            try
            {
                // Patterns are tried in list order. The first call per citation goes to
                // ValidateCiteForPsych and its response is kept in VCFPResponse. Every later
                // pattern, and every later negotiate once hasSeenLexisData is set, uses
                // ValidateCiteForCCF.
                foreach (string t in cli.cite.pattern)
                {
                    if (hasSeenLexisData)
                    {
                        // For any non-first pass through the list of regex's
                        LMOInstrumentation.startTime("VCFCCF(0):" + truncCite);

                        {
                            // Keep the user's selection around the call
                            rng = wdApp.Selection.Range.Duplicate;

                            formattedOutput = vba.ValidateCiteForCCF(truncCite, t, "0");

                            rng.Select();
                        }

                        LMOInstrumentation.endTime("VCFCCF(0):" + truncCite);
                    }
                    else
                    {
                        // For the first pass through the list of regex's
                        LMOInstrumentation.startTime("VCFPsych:" + truncCite);

                        {
                            // Keep the user's selection around the call
                            rng = wdApp.Selection.Range.Duplicate;

                            // cli.cite.bm.Start is passed to handle short forms
                            formattedOutput = vba.ValidateCiteForPsych(truncCite, cli.cite.bm.Start, t);

                            rng.Select();
                        }

                        LMOInstrumentation.endTime("VCFPsych:" + truncCite);
                        hasSeenLexisData = true;
                        VCFPResponse = formattedOutput;
                    }
                    // Once a pattern produced a suggestion there is no need 
                    // to continue down the list of regex patterns
                    if (formattedOutput != "(No suggestions)")
                    {
                        break;
                    }
                }
            }
            catch
            {
                formattedOutput = "(No suggestions)";
            }

            btnUseThis.Enabled = useThisEnabled;
            btnApply.Enabled = applyEnabled;
            btnNotACitation.Enabled = true;
        
            // Non-breaking spaces are turned into plain spaces on both sides so that text
            // differing only in space type compares equal.
            formattedOutput = formattedOutput.Replace("\u00A0", " ");
            lexisSuggestion = formattedOutput;
            truncCite = truncCite.Replace("\u00A0", " ");

            // When the suggestion equals the cite, the cite is managed and lexisSuggestion holds
            // the CorrectFormat marker. rdBtnLexisSuggestion_Click and repopulate rely on that
            // marker.
            if (formattedOutput == truncCite)
            {
                // Correctly formatted
                this.setSuggestionText(CorrectFormat, ColorTranslator.FromHtml("#009142"));
                this.lblCiteStatus.Image = this.imageList1.Images["IconGreenCheck.png"];
                this.toolTip1.SetToolTip(this.btnUseThis, managedIconTT);
                this.toolTip1.SetToolTip(this.lblCiteStatus, managedIconTT);

                citeStatus = CiteType.managed;

                // Option to use unmodified Lexis Suggestion
                btnApply.Enabled = false;
                rdBtnEditLexis.Enabled = false;
                lexisSuggestion = CorrectFormat;
            }
            else if (formattedOutput == "(No suggestions)")
            {
                // No suggestions 
                this.setSuggestionText("(No suggestions)", SystemColors.WindowText);
                this.lblCiteStatus.Image = this.imageList1.Images["IconExclamationPoint.png"];

                // Make options unavailable
                rdBtnEditLexis.Enabled = false;
                btnApply.Enabled = false;
                citeStatus = CiteType.unmanaged;

                this.toolTip1.SetToolTip(this.btnUseThis, unmanagedIconTT);
                this.toolTip1.SetToolTip(this.lblCiteStatus, unmanagedIconTT);
            }
            else
            {
                // Incorrectly formatted 
                this.setSuggestionText(formattedOutput, SystemColors.WindowText);
                this.lblCiteStatus.Image = this.imageList1.Images["IconExclamationPoint.png"];
                this.btnApply.Enabled = true;
                citeStatus = CiteType.unmanaged;
                rdBtnEditLexis.Enabled = true;

                this.toolTip1.SetToolTip(this.btnUseThis, unmanagedIconTT);
                this.toolTip1.SetToolTip(this.lblCiteStatus, unmanagedIconTT);
            }

            // The full-text icon follows the stored cite type, and the status icon follows this
            // check. The two can differ until the user accepts.
            switch (cli.cite.type)
            {
                case CiteType.managed:
                    this.lblCiteFullText.Image = this.imageList1.Images["IconGreenCheck.png"];
                    break;
                case CiteType.unmanaged:
                    this.lblCiteFullText.Image = this.imageList1.Images["IconExclamationPoint.png"];
                    break;
                case CiteType.ignored:
                    this.lblCiteFullText.Image = this.imageList1.Images["non-cite.png"];
                    break;
                default:
                    this.lblCiteFullText.Image = this.imageList1.Images["UnconfirmedCite.png"];
                    break;
            }
        }

        public void repopulate() {
            // Shows the status from the last negotiate again without calling the macros.
            switch (citeStatus)
            {
                case CiteType.managed:
                    this.setSuggestionText(CorrectFormat, ColorTranslator.FromHtml("#009142"));
                    this.lblCiteStatus.Image = this.imageList1.Images["IconGreenCheck.png"];
                    this.lblCiteFullText.Image = this.imageList1.Images["IconGreenCheck.png"];
                    this.toolTip1.SetToolTip(this.btnUseThis, managedIconTT);
                    this.toolTip1.SetToolTip(this.lblCiteStatus, managedIconTT);
                    this.btnApply.Enabled = false;
                    this.rdBtnEditLexis.Enabled = false;

                    // Clear this information
                    this.lblIdReference.Text = "";

                    break;
                case CiteType.unmanaged:
                    this.setSuggestionText(this.cli.cite.bm.Range.Text, SystemColors.WindowText);
                    this.lblCiteStatus.Image = this.imageList1.Images["IconExclamationPoint.png"];
                    this.lblCiteFullText.Image = this.imageList1.Images["IconExclamationPoint.png"];
                    this.toolTip1.SetToolTip(this.btnUseThis, unmanagedIconTT);
                    this.toolTip1.SetToolTip(this.lblCiteStatus, unmanagedIconTT);
                    this.btnApply.Enabled = true;
                    this.rdBtnEditLexis.Enabled = true;

                    // Clear this information
                    this.lblIdReference.Text = "";
                    break;

                case CiteType.ignored:
                    {
                        this.setSuggestionText(this.cli.cite.bm.Range.Text, SystemColors.WindowText);
                        this.lblCiteStatus.Image = null;
                        this.lblCiteFullText.Image = this.imageList1.Images["non-cite.png"];
                        this.toolTip1.SetToolTip(btnUseThis, "");
                    }
                    break;

                default:
                    this.lblCiteFullText.Image = this.imageList1.Images["UnconfirmedCite.png"];
                    break;
            }

            // Ready to show more info in this suggestion
            this.rdBtnLexisSuggestion.Checked = true;
            this.txtSuggestion.ReadOnly = true;
        }

        /// <summary>btnApply.Click event handler that updates the citation with the edited values. 
        /// If the cite boundaries are being edited, the cite bookmark is moved to the selected text</summary>
        /// <see cref="CitrusFunctionality.UserInteraction.negotiate" />
        private void btnApply_Click(object sender, EventArgs e)
        {
            lmoI.SendLexisInstrumentationData("Check Cite Format", "Apply", "Apply");

            if (this.rdBtnEditCiteBoundary.Checked)
            {
                // Get our starting place by finding the position of the citation in the 
                // adjusted citation and then adding onto the Psych bookmark the 
                // difference in selection
                int startOfOrigInAdj = txtSuggestion.Text.IndexOf(cli.cite.bm.Range.Text);

                // The bookmark moves by how far the user's selection lies from where the cite sat
                // in the surrounding text. Example: the cite sits at offset 50 and the selection
                // starts at 45, so the bookmark starts 5 characters earlier.
                cli.cite.bm.Start += txtSuggestion.SelectionStart - startOfOrigInAdj;
                // End is set after Start has moved, so the new length equals the selected length.
                cli.cite.bm.End = cli.cite.bm.Range.Start + txtSuggestion.SelectionLength;
                txtCitation.Text = cli.cite.bm.Range.Text;

                // A range from the bookmark's own story is used so that citations in footnotes or
                // headers get selected in the right story, not the main text.
                Range cc = wdApp.ActiveDocument.StoryRanges[cli.cite.bm.StoryType];
                this.setLabel(cli.cite.bm.Range.Text);
                cc.Start = cli.cite.bm.Start;
                cc.End = cli.cite.bm.End;
                cc.Select();
                

                txtSuggestion.ReadOnly = false;

                original.Text = cli.cite.bm.Range.Text;
                cli.CreateLabelHeader(il);

            }
            else
            {
                txtCitation.Text = txtSuggestion.Text;

                if (txtCitation.Text.IndexOf("id.", StringComparison.InvariantCultureIgnoreCase) != -1)
                {
                    cli.cite.pattern.Add("Id");
                }
            }

            // pattern[0] is read without a count check, so the pattern list must not be empty when
            // Apply is pressed. After any manual edit the list becomes one blank pattern, so the
            // next negotiate checks the text against that single entry.
            if ((rdBtnEditCiteBoundary.Checked || rdBtnEditLexis.Checked ||
                rdBtnEditMy.Checked || (cli.cite.pattern[0] != null && cli.cite.pattern[0].Equals("SectionOnly"))))
            {
                // Clear out the values
                cli.cite.pattern.Clear();
                // Add in a blank pattern
                cli.cite.pattern.Add("");
            }

            // Show the user the Lexis Suggestion
            this.rdBtnLexisSuggestion.Checked = true;
            // negotiate runs again so the status icons and suggestion match the text just applied.
            this.negotiate();

            // The Focus helps prevent accidental destruction from extraneously hitting the ENTER button
            btnUseThis.Focus();
        }

        /// <summary>setlblCiteFullAndPadForImage()- setting and repadding lblCiteFullText</summary>
        /// <args>p is the full citation text to insert into lblCiteFullText</args>
        private void setlblCiteFullAndPadForImage(string p)
        {
            // The leading spaces leave room for the status image that the label draws on its left.
            this.lblCiteFullText.Text = "      " + p;
        }

        /// <summary>btnNotACitation.Click event handler that marks the citation as ignored, 
        /// replaces its bookmark with an ignore bookmark and notifies followers of autoAdvance</summary>
        private void btnNotACitation_Click(object sender, EventArgs e)
        {
            // Saved in case the change is to be undone
            saveUndoInfo(cli);

            lmoI.SendLexisInstrumentationData("Check Cite Format", "Not A Citation", "Not A Citation:" + cli.cite.bm.Range.Text);

            // Change cite to ignored
            cli.cite.type = CiteType.ignored;

            // The range is copied before Delete so the new ignore bookmark can cover the same
            // text.
            Range origCiteRng = cli.cite.bm.Range.Duplicate;

            cli.cite.bm.Delete();
            // The counter is static and only ever goes up, so each Ignore_This_ name is unique
            // within the session.
            cli.cite.bm = wdApp.ActiveDocument.Bookmarks.Add("Ignore_This_" + (++citeCount).ToString(), origCiteRng); // as citation not managed, do not create managed tag anymore

            cli.CreateLabelHeader(imageList1);
            cli.Refresh();

            // Tells followers of autoAdvance that they should advance through the current cites.
            autoAdvance(cli, null);
        }

        #region RadioButton.Click event handlers
        /// <summary>rdBtnEditCiteBoundary event (Click) that shows the text around the citation so that the user 
        /// can edit the boundaries of the cite bookmark (through manual highlighting of section)</summary>
        private void rdBtnEditCiteBoundary_Click(object sender, EventArgs e)
        {
            lmoI.SendLexisInstrumentationData("Check Cite Format", "Edit Cite Boundaries", "Edit Cite Boundaries");

            editCitBoundaryRange = cli.cite.bm.Range.Duplicate;
            // The text box shows up to 50 characters either side of the cite. The start is clamped
            // at 0 so it stays inside the document.
            editCitBoundaryRange.Start = (editCitBoundaryRange.Start >= 50 ? editCitBoundaryRange.Start - 50 : 0);
            editCitBoundaryRange.End = editCitBoundaryRange.End + 50;

            // It is important to show all of the text here
            this.setSuggestionText(editCitBoundaryRange.Text, SystemColors.WindowText);
            this.txtSuggestion.BackColor = SystemColors.ControlLightLight;
            this.txtSuggestion.ReadOnly = true;

            this.btnApply.Enabled = true;
            this.txtSuggestion.HideSelection = false;

            // A managed cite is moved to a plain Psych_Cite bookmark on the same range while it is
            // being edited. The bookmark counter is shared by all instances, so each new name is
            // unique.
            if (cli.cite.type == CiteType.managed)
            {
                cli.cite.range = cli.cite.bm.Range.Duplicate;
                cli.cite.bm.Delete();
                cli.cite.bm = wdApp.ActiveDocument.Bookmarks.Add("Psych_Cite_0" + (++citeCount).ToString(), cli.cite.range); // as citation not yet managed, do not create managed tag yet
            }
            cli.cite.type = CiteType.suspected;

            // If the cite text is not found, no selection is preset.
            int whereInText = editCitBoundaryRange.Text.IndexOf(txtCitation.Text);
            // -1 is for when the citation isn't found
            if (whereInText != -1)
            {
                // Check for multiple occurences of the original cite text in the edited boundary cite retrieved
                // If so, rely on the bookmark start to correctly identify the original/unaltered cite
                MatchCollection mc = Regex.Matches(editCitBoundaryRange.Text, Regex.Escape(txtCitation.Text));
                // When the cite text occurs more than once in the window, the bookmark's offset
                // inside the window marks the right occurrence.
                if ((mc.Count > 1) && ((cli.cite.bm.Range.Start - editCitBoundaryRange.Start) != whereInText))
                {
                    whereInText = cli.cite.bm.Range.Start - editCitBoundaryRange.Start;
                }

                txtSuggestion.SelectionStart = whereInText;
                txtSuggestion.SelectionLength = txtCitation.Text.Length;
            }
       }

        /// <summary>rdBtnEditLexis event (Click) that puts the Lexis suggestion into the suggestion textbox for editing
        /// Suggestion textbox is editable</summary>
        private void rdBtnEditLexis_Click(object sender, EventArgs e)
        {
            lmoI.SendLexisInstrumentationData("Check Cite Format", "Edit Lexis Suggestion", "Edit Lexis Suggestion");

            this.setSuggestionText(lexisSuggestion, SystemColors.WindowText);
            this.txtSuggestion.Text = lexisSuggestion;
            this.txtSuggestion.ReadOnly = false;
            this.btnApply.Enabled = true;

            if (cli.cite.type == CiteType.managed)
            {
                cli.cite.range = cli.cite.bm.Range.Duplicate;
                cli.cite.bm.Delete();
                cli.cite.bm = wdApp.ActiveDocument.Bookmarks.Add("Psych_Cite_0" + (++citeCount).ToString(), cli.cite.range); // as citation not yet managed, do not create managed tag yet
            }
            cli.cite.type = CiteType.suspected;
        }

        /// <summary>rdBtnEditMy event (Click) that puts the text the citation initially had in the document 
        /// into the suggestion textbox for editing
        /// Suggestion textbox is editable</summary>
        private void rdBtnEditMy_Click(object sender, EventArgs e)
        {
            lmoI.SendLexisInstrumentationData("Check Cite Format", "Edit My Original", "Edit My Original");

            this.setSuggestionText(original.Text, SystemColors.WindowText);
            this.txtSuggestion.ReadOnly = false;
            this.btnApply.Enabled = true;

            if (cli.cite.type == CiteType.managed)
            {
                cli.cite.range = cli.cite.bm.Range.Duplicate;
                // Keeps the managed bookmark's name for undo before it is deleted.
                undoPackage.bmName = cli.cite.bm.Name;
                cli.cite.bm.Delete();
                cli.cite.bm = wdApp.ActiveDocument.Bookmarks.Add("Psych_Cite_0" + (++citeCount).ToString(), cli.cite.range); // as citation not yet managed, do not create managed tag yet
            }
            cli.cite.type = CiteType.suspected;
        }

        /// <summary>rdBtnLexisSuggestion event (Click) that shows the Lexis suggestion again
        /// Suggestion textbox is readonly</summary>
        /// <see cref="CitrusFunctionality.UserInteraction.negotiate" />
        private void rdBtnLexisSuggestion_Click(object sender, EventArgs e)
        {
            lmoI.SendLexisInstrumentationData("Check Cite Format", "Lexis Suggestion", "Lexis Suggestion");
            
            this.txtSuggestion.ReadOnly = true;

            if (lexisSuggestion.Equals(CorrectFormat))
            {
                this.setSuggestionText(CorrectFormat, ColorTranslator.FromHtml("#009142"));
            }
            else
            {
                this.setSuggestionText(lexisSuggestion, SystemColors.WindowText);
            }

            this.txtSuggestion.BackColor = SystemColors.ControlLightLight;
            // Apply stays off when there is nothing to apply, that is, when the format is correct
            // or there is no suggestion.
            this.btnApply.Enabled = !lexisSuggestion.Equals(CorrectFormat) && !lexisSuggestion.Equals("(No suggestions)");
        }
        #endregion

        /// <summary>lblCloseIcon_Click() notifies followers of panelClose that the CitrusPane in use is to be closed</summary>
        private void lblCloseIcon_Click(object sender, EventArgs e)
        {
            lmoI.SendLexisInstrumentationData("Check Cite Format", "Close Panel[x]", "Close Panel[x]");
            if (panelClose != null)
                panelClose(this, null);
        }

        private void anyRadioButton_CheckChanged(object sender, EventArgs e){
            if (sender.GetType() == typeof(RadioButton))
            {
                RadioButton local = (RadioButton)sender;
                
                // Font determined by "Checked" status
                if (local.Checked)
                {
                    // Checked buttons take the bold style from the cite-boundary button's font, so
                    // all radio buttons share that base font.
                    local.Font = new Font(rdBtnEditCiteBoundary.Font, FontStyle.Bold);
                }
                else
                {
                    local.Font = new Font(local.Font, FontStyle.Regular);
                }

                // selection highlight is only visible while editing the cite boundaries
                if (local == rdBtnEditCiteBoundary && rdBtnEditCiteBoundary.Checked)
                {
                    txtSuggestion.HideSelection = false;
                }
                else
                {
                    txtSuggestion.HideSelection = true;
                }
            }
        }
        /// <summary>Handles the MouseEnter event for the labels in UserInteraction</summary>
        private void underlineLabelOn_MouseEnter(object sender, EventArgs e)
        {
            if (sender.GetType() == typeof(Label))
            {
                ((Label)sender).Font = new Font(((Label)sender).Font, FontStyle.Underline);
            }
        }

        /// <summary>Handles the MouseLeave event for the labels in UserInteraction</summary>
        private void regularFontLabelOn_MouseLeave(object sender, EventArgs e)
        {
            if (sender.GetType() == typeof(Label))
            {
                ((Label)sender).Font = new Font(((Label)sender).Font, FontStyle.Regular);
            }
        }

        /// <summary>This event keeps the selection in the citation suggestion from covering 
        /// another citation's bookmark while the cite boundaries are being edited.  The selection 
        /// is trimmed to the longer part on either side of such a bookmark.
        /// </summary>
        private void txtSuggestion_MouseUp(object sender, MouseEventArgs e)
        {
            if (!String.IsNullOrEmpty(txtSuggestion.SelectedText))
            {
                if (rdBtnEditCiteBoundary.Checked)
                {
                    foreach (Bookmark bm in editCitBoundaryRange.Bookmarks)
                    {
                        // Only other CITRUS_BOOKMARK cites are avoided, so the new boundary never
                        // overlaps a neighbouring cite.
                        if (bm.Name.StartsWith("CITRUS_BOOKMARK") && !bm.Name.Equals(cli.cite.bm.Name))
                        {
                            // The selection end is captured before any Select call in this loop
                            // changes it.
                            int origEndSelection = txtSuggestion.SelectionStart + txtSuggestion.SelectionLength;

                            // sectionLoc finds the first match of the bookmark text inside the
                            // selection, which may not be the bookmark's real position.
                            int sectionLoc = txtSuggestion.SelectedText.IndexOf(bm.Range.Text);

                            // calculating location of the bookmark in the text
                            int newLoc = bm.Range.Start - editCitBoundaryRange.Start;
                            int newLocEnd = bm.Range.End - editCitBoundaryRange.Start;

                            if (sectionLoc >= 0) // highlighted section contains the bookmark
                            {
                                // selecting to the left or the "selecting" to the right of item longest selected  
                                int what = Math.Max(sectionLoc, txtSuggestion.SelectionLength - (sectionLoc + bm.Range.Text.Length));

                                // If...What was longest to the left of the bookmark, keep the selection left of the bookmark 
                                // else, the highlighted text was longest to the right, so we need to shift it over to get a selection starting with the first character after the custom bookmark ends
                                if (what == sectionLoc)
                                {
                                    txtSuggestion.Select(txtSuggestion.SelectionStart, what);
                                }
                                else
                                {
                                    txtSuggestion.Select(txtSuggestion.SelectionStart + sectionLoc + bm.Range.Text.Length, what);
                                }
                            }
                            else if (txtSuggestion.SelectionStart > newLoc && txtSuggestion.SelectionStart < newLocEnd) // selection starts inside bookmark but continues on after it
                            {
                                // When the selection starts inside the bookmark, only the part
                                // after the bookmark's end is kept. Max stops the length from
                                // going negative.
                                int whatToRight = Math.Max(0, origEndSelection - (bm.Range.End - editCitBoundaryRange.Start));
                                txtSuggestion.Select(newLocEnd, whatToRight); // starts and highlights right at the end of the inserted bookmark
                            }
                            else if (origEndSelection > newLoc && txtSuggestion.SelectionStart < newLocEnd) // selection starts left of bookmark and continues into it
                            {
                                // When the selection runs into the bookmark, it is cut at the
                                // bookmark's start.
                                txtSuggestion.Select(txtSuggestion.SelectionStart, txtSuggestion.SelectionLength - (origEndSelection - newLoc));
                            }
                        }
                    }
                }

            }
        }
    }
}
