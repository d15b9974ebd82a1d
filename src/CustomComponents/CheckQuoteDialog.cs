using System;
using System.Drawing;
using System.Windows.Forms;

namespace CustomComponents
{
    /// <summary>
    /// The Check Quotes dialog. The top box shows the quotation as it is in the document; below,
    /// the radio buttons choose what Change writes in its place (the suggested quotation, the
    /// case's own text, or a manual edit), shown in the lower box. When the citation's page does
    /// not hold the quotation, the suggested citations take the place of the choices. CheckQuotes
    /// wires the buttons and fills the texts.
    /// </summary>
    public class CheckQuoteDialog : Form
    {
        /// <summary>The review filter last chosen; later dialogs start with it.</summary>
        public static object defaultComboBoxSelection;
        public static int HashCodeAssociatedWithOpenDoc;
        public static Color GREEN = Color.Green;
        public static Color RED = Color.Red;

        public const string ALL_QUOTES = "All quotes";
        public const string CONFLICTING_QUOTES_ONLY = "Conflicting quotes only";

        public Button btnNext = new Button();
        public Button btnChange = new Button();
        public Button btnGetDocument = new Button();
        public Button btnUndo = new Button();
        public Button restartBtn = new Button();
        public ComboBox cbBxReview = new ComboBox();
        public RichTextBox alteredText_txtBx = new RichTextBox();
        public RichTextBox originalQuote_txtBx = new RichTextBox();
        public RadioButton rdBtn_Keep = new RadioButton();
        public RadioButton rdBtn_Manual = new RadioButton();
        public RadioButton rdBtn_original = new RadioButton();
        public ListBox lstBx_suggestions = new ListBox();

        public string lastButtonClicked;
        /// <summary>True while the dialog offers suggested citations instead of quotations.</summary>
        public bool editCiteEnabled;
        public string suggestedQuoteTextForTextBox;
        public string manuallyEditableTextForTextBox;
        public string caseTextForTextBox;
        public string textFromUserDocForTextBox;
        public int currNumber;
        public Size previous_size;

        private int maxNumber;
        private Label lblQuotation = new Label();
        private Label lblReview = new Label();
        private Label lblInDocument = new Label();
        private Label lblReplaceWith = new Label();
        private Label lblCitationError = new Label();

        public CheckQuoteDialog()
        {
            Text = "Check Quotes";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(560, 470);

            lblQuotation.SetBounds(12, 14, 250, 20);
            lblReview.Text = "Review:";
            lblReview.SetBounds(290, 14, 60, 20);
            cbBxReview.DropDownStyle = ComboBoxStyle.DropDownList;
            cbBxReview.Items.AddRange(new object[] { ALL_QUOTES, CONFLICTING_QUOTES_ONLY });
            cbBxReview.SetBounds(350, 10, 198, 24);
            if (defaultComboBoxSelection == null)
            {
                defaultComboBoxSelection = CONFLICTING_QUOTES_ONLY;
            }
            cbBxReview.SelectedItem = defaultComboBoxSelection;

            lblInDocument.Text = "Quotation in the document:";
            lblInDocument.SetBounds(12, 44, 300, 18);
            originalQuote_txtBx.ReadOnly = true;
            originalQuote_txtBx.BackColor = SystemColors.Window;
            originalQuote_txtBx.SetBounds(12, 64, 536, 110);

            lblReplaceWith.Text = "Replace with:";
            lblReplaceWith.SetBounds(12, 184, 100, 18);
            rdBtn_Keep.Text = "Keep and mark";
            rdBtn_Keep.SetBounds(120, 182, 130, 22);
            rdBtn_original.Text = "Original";
            rdBtn_original.SetBounds(255, 182, 100, 22);
            rdBtn_Manual.Text = "Manual";
            rdBtn_Manual.SetBounds(360, 182, 100, 22);
            alteredText_txtBx.SetBounds(12, 208, 536, 200);

            lblCitationError.Text = "The quotation is not on the page the citation gives. Suggested citations:";
            lblCitationError.ForeColor = RED;
            lblCitationError.SetBounds(12, 184, 536, 18);
            lstBx_suggestions.SetBounds(12, 208, 536, 200);

            btnChange.Text = "Change";
            btnChange.SetBounds(12, 426, 96, 28);
            btnNext.Text = "Next";
            btnNext.SetBounds(116, 426, 96, 28);
            btnUndo.Text = "Undo";
            btnUndo.Enabled = false;
            btnUndo.SetBounds(220, 426, 96, 28);
            btnGetDocument.Text = "Get Document";
            btnGetDocument.SetBounds(348, 426, 100, 28);
            restartBtn.Text = "Restart";
            restartBtn.SetBounds(456, 426, 92, 28);

            Controls.AddRange(new Control[] { lblQuotation, lblReview, cbBxReview, lblInDocument, originalQuote_txtBx,
                lblReplaceWith, rdBtn_Keep, rdBtn_original, rdBtn_Manual, alteredText_txtBx, lblCitationError, lstBx_suggestions,
                btnChange, btnNext, btnUndo, btnGetDocument, restartBtn });
            AcceptButton = btnNext;
            // Mono's RichTextBox loses the colours written before its window exists, and the
            // texts are written before the dialog is shown: the windows are made now.
            IntPtr window = originalQuote_txtBx.Handle;
            window = alteredText_txtBx.Handle;
            showCitationDoesNotMatchError(false);
        }

        /// <summary>
        /// CheckQuotes shows and hides the dialog before ShowDialog; Mono then shows it modally
        /// but disabled, so a modal dialog that is shown is enabled again.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            if (Visible && Modal && !Enabled)
            {
                Enabled = true;
            }
            base.OnVisibleChanged(e);
        }

        /// <summary>
        /// CheckQuotes refreshes the dialog once it has coloured the texts. Mono's RichTextBox
        /// neither spaces nor wraps a line again when part of it turns bold, and the words run
        /// into each other; there the texts keep their colours but lose the bold.
        /// </summary>
        public override void Refresh()
        {
            if (Type.GetType("Mono.Runtime") != null)
            {
                foreach (RichTextBox box in new[] { originalQuote_txtBx, alteredText_txtBx })
                {
                    box.SelectAll();
                    box.SelectionFont = box.Font;
                    box.Select(0, 0);
                }
            }
            base.Refresh();
        }

        /// <summary>Switches between offering suggested citations (true) and quotations (false).</summary>
        public void showCitationDoesNotMatchError(bool show)
        {
            editCiteEnabled = show;
            lblCitationError.Visible = show;
            lstBx_suggestions.Visible = show;
            lblReplaceWith.Visible = !show;
            rdBtn_Keep.Visible = rdBtn_original.Visible = rdBtn_Manual.Visible = !show;
            alteredText_txtBx.Visible = !show;
            lblInDocument.Text = show ? "Quotation and citation in the document:" : "Quotation in the document:";
            if (show)
            {
                btnChange.Enabled = true;
            }
        }

        public void updateTitleAndQuotationLabel()
        {
            lblQuotation.Text = "Quotation " + currNumber + " of " + maxNumber;
            Text = "Check Quotes - Quotation " + currNumber + " of " + maxNumber;
        }

        /// <summary>Empties both text boxes; clearAll also empties the suggested citations and the
        /// texts kept for the radio buttons.</summary>
        public void clearTextBoxes(bool clearAll)
        {
            originalQuote_txtBx.Clear();
            alteredText_txtBx.Clear();
            if (clearAll)
            {
                lstBx_suggestions.Items.Clear();
                suggestedQuoteTextForTextBox = manuallyEditableTextForTextBox = caseTextForTextBox = textFromUserDocForTextBox = "";
            }
        }

        public void setTopTextBoxWithQuoteAndCite(string quote, string cite)
        {
            originalQuote_txtBx.Text = quote + cite;
            originalQuote_txtBx.Select(quote.Length, cite.Length);
            originalQuote_txtBx.SelectionColor = RED;
            originalQuote_txtBx.Select(0, 0);
        }

        public void enableAllRadioButtonsAndChangeButton()
        {
            setRadioButtonsAndChangeButtonEnabled(true);
        }

        public void disableAllRadioButtonsAndChangeButton()
        {
            setRadioButtonsAndChangeButtonEnabled(false);
        }

        private void setRadioButtonsAndChangeButtonEnabled(bool enabled)
        {
            rdBtn_Keep.Enabled = rdBtn_original.Enabled = rdBtn_Manual.Enabled = enabled;
            btnChange.Enabled = enabled;
        }

        public void setTitleStartNumberAndMaxAmount(int start, int max)
        {
            currNumber = start;
            maxNumber = max;
            updateTitleAndQuotationLabel();
        }
    }
}
