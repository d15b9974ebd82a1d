/*
 * Builds a fixed-size modal dialog in code, with a label holding the message and an OK button, and
 * shows it; the second method is that dialog with a fixed message.
 */
using System.Drawing;
using System.Windows.Forms;

namespace SimpleFormFramework
{
    /// <summary>The add-in's information message: a small blue dialog with an OK button.</summary>
    public static class BlueInformationMessageBox
    {
        public static void show_BlueMessageBox(string message)
        {
            // The using block disposes the form and its controls once ShowDialog returns, whether
            // OK, Enter (through AcceptButton) or the close box ended the dialog.
            using (Form box = new Form())
            {
                box.Text = "Telbeno® for Microsoft Office®";
                box.FormBorderStyle = FormBorderStyle.FixedDialog;
                box.StartPosition = FormStartPosition.CenterScreen;
                box.MinimizeBox = box.MaximizeBox = false;
                box.ClientSize = new Size(360, 110);
                box.BackColor = ColorTranslator.FromHtml("#E8F7FF");
                // The label fills the client width less 12 pixels on each side; a label made in
                // code does not size itself, so text taller than its 56 pixels is cut off.
                Label text = new Label { Text = message, ForeColor = ColorTranslator.FromHtml("#0033cc"), Location = new Point(12, 12), Size = new Size(336, 56) };
                Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(273, 76) };
                box.Controls.Add(text);
                box.Controls.Add(ok);
                box.AcceptButton = ok;
                box.ShowDialog();
            }
        }

        public static void Show_QuotationCheckCompleteBox()
        {
            show_BlueMessageBox("The quotation check is complete.");
        }
    }
}
