/*
 * Shows a top-most status window with one line of text, placed by hand at a centre point that all
 * spinners share. The point is measured once, from the active window or else the primary screen,
 * and reused afterwards. The static show and close pair keeps at most one spinner of its own open.
 */
using System.Drawing;
using System.Windows.Forms;

namespace SimpleFormFramework
{
    /// <summary>
    /// A small top-most window with one line of text, shown while work runs.
    /// </summary>
    public class SimpleTextSpinner : Form
    {
        public enum TextForLabel { CheckingDocumentForQuotes, SettingCiteFormat }

        /// <summary>
        /// The spinner opened by showSimpleTextSpinner, or null when none is open; only
        /// closeSimpleTextSpinner closes it.
        /// </summary>
        private static SimpleTextSpinner shown;
        /// <summary>
        /// Point.Empty means not yet measured, so only the first showText measures the centre, even
        /// if the active window later moves; a centre that really falls at 0,0 is measured again
        /// each time.
        /// </summary>
        private static Point center = Point.Empty;
        private readonly Label label = new Label();

        public SimpleTextSpinner()
        {
            FormBorderStyle = FormBorderStyle.FixedSingle;
            ControlBox = false;
            TopMost = true;
            ShowInTaskbar = false;
            // Manual placement makes the form keep the Location that showText sets.
            StartPosition = FormStartPosition.Manual;
            ClientSize = new Size(320, 50);
            BackColor = ColorTranslator.FromHtml("#E8F7FF");
            label.Dock = DockStyle.Fill;
            label.TextAlign = ContentAlignment.MiddleCenter;
            Controls.Add(label);
        }

        /// <summary>Centres later spinners on the active window, or on the screen when there is none.</summary>
        public void findCenterForSts()
        {
            // For example, an active window at 100,50 sized 800 by 600 gives a centre of 500,350.
            Rectangle area = Form.ActiveForm != null ? Form.ActiveForm.Bounds : Screen.PrimaryScreen.WorkingArea;
            center = new Point(area.Left + area.Width / 2, area.Top + area.Height / 2);
        }

        /// <summary>Shows this spinner with the text for what is running.</summary>
        public void showText(TextForLabel text)
        {
            label.Text = text == TextForLabel.CheckingDocumentForQuotes ? "Checking document for quotations..." : "Setting citation format...";
            if (center == Point.Empty) findCenterForSts();
            // Width is the outer width, borders included, so the window's middle, not its client
            // area's, lands on the centre.
            Location = new Point(center.X - Width / 2, center.Y - Height / 2);
            Show();
            // Refresh paints the label now instead of waiting for the message loop, which a caller
            // still busy on this thread would not run.
            Refresh();
        }

        public static void showSimpleTextSpinner(TextForLabel text)
        {
            // Closing the previous spinner first keeps this pair from stacking windows.
            closeSimpleTextSpinner();
            shown = new SimpleTextSpinner();
            shown.showText(text);
        }

        public static void closeSimpleTextSpinner()
        {
            if (shown != null)
            {
                // Close also disposes a form shown modelessly, so the field is cleared rather than
                // reused.
                shown.Close();
                shown = null;
            }
        }
    }
}
