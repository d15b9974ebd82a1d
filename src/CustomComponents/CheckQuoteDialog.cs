using System;
using System.Drawing;
using System.Windows.Forms;

namespace CustomComponents
{
    /// <summary>The Check Quotes dialog.</summary>
    public class CheckQuoteDialog : Form
    {
        public static object defaultComboBoxSelection;
        public static int HashCodeAssociatedWithOpenDoc;
        public static Color GREEN = Color.Green;
        public static Color RED = Color.Red;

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
        public bool editCiteEnabled;
        public string suggestedQuoteTextForTextBox;
        public string manuallyEditableTextForTextBox;
        public string caseTextForTextBox;
        public string textFromUserDocForTextBox;
        public int currNumber;
        public Size previous_size;

        public void showCitationDoesNotMatchError(bool show) { throw new NotImplementedException(); }
        public void updateTitleAndQuotationLabel() { throw new NotImplementedException(); }
        public void clearTextBoxes(bool clearAll) { throw new NotImplementedException(); }
        public void setTopTextBoxWithQuoteAndCite(string quote, string cite) { throw new NotImplementedException(); }
        public void enableAllRadioButtonsAndChangeButton() { throw new NotImplementedException(); }
        public void disableAllRadioButtonsAndChangeButton() { throw new NotImplementedException(); }
        public void setTitleStartNumberAndMaxAmount(int start, int max) { throw new NotImplementedException(); }
    }
}
