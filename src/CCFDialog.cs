using System;
using System.Drawing;
using System.Windows.Forms;

namespace CitrusFunctionality
{
    /// <summary>
    /// The Check Cite Format window: the cites CheckCiteFormat found, one CiteListItem each in
    /// reading order, and under them the UserInteraction panel for the focused one. Undo shows
    /// while there is a change to undo; the window closes when the panel or the list closes.
    /// </summary>
    public class CCFDialog : Form
    {
        private CheckCiteFormat ccf;
        private MainList mainList;
        private UserInteraction ui;
        private Button btnUndo;
        private Label lblStatus;

        public CCFDialog(CheckCiteFormat checkCiteFormat)
        {
            ccf = checkCiteFormat;
            Text = "Check Cite Format : " + CCFWorker.managedCiteWorker.getJurisdictionOfOpenDocument(CheckCiteFormat.wdApp);
            ClientSize = new Size(740, 540);
            StartPosition = FormStartPosition.CenterScreen;

            // The status icons of the list items, under the names the panel uses (blank art).
            ImageList il = new ImageList();
            foreach (string key in new[] { "IconGreenCheck.png", "IconExclamationPoint.png", "IconApply.png", "non-cite.png", "UnconfirmedCite.png" })
                il.Images.Add(key, new Bitmap(16, 16));
            UserInteraction.wdApp = CheckCiteFormat.wdApp;
            UserInteraction.il = il;

            ui = new UserInteraction(new VBAMacros(CheckCiteFormat.wdApp.ActiveDocument));
            ui.Dock = DockStyle.Bottom;
            ui.Height = 240;
            ui.Visible = false;
            ui.panelOpen += (s, e) => ui.Visible = true;
            ui.panelClose += (s, e) => Close();
            ui.canUndo += (s, e) => btnUndo.Visible = true;
            ui.noUndo += (s, e) => btnUndo.Visible = false;

            mainList = new MainList(ui);
            mainList.Dock = DockStyle.Fill;
            mainList.AutoScroll = true;
            mainList.BackColor = SystemColors.ControlLightLight;
            mainList.panelClose += (s, e) => Close();
            mainList.citeStatusChange += (s, e) => showStatus();

            btnUndo = new Button();
            btnUndo.Image = Properties.Resources.IconUndo;
            btnUndo.Text = "Undo";
            btnUndo.ImageAlign = ContentAlignment.MiddleLeft;
            btnUndo.Dock = DockStyle.Right;
            btnUndo.Visible = false;
            btnUndo.Click += (s, e) => ui.undo();
            lblStatus = new Label();
            lblStatus.Dock = DockStyle.Fill;
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            Panel top = new Panel();
            top.Dock = DockStyle.Top;
            top.Height = 28;
            top.Controls.Add(lblStatus);
            top.Controls.Add(btnUndo);

            Controls.Add(mainList);
            Controls.Add(ui);
            Controls.Add(top);

            foreach (PsychCite p in ccf.get_cites())
            {
                CiteListItem item = new CiteListItem();
                item.cite = new CCFCite(p);
                item.CreateLabelHeader(il);
                mainList.Add(item);
            }
            showStatus();

            // The first cite still to be confirmed takes the focus, which opens the panel on it.
            Shown += (s, e) =>
            {
                foreach (CiteListItem item in mainList.Controls)
                {
                    if (item.cite.type == CiteType.suspected)
                    {
                        item.LoadFocus();
                        break;
                    }
                }
            };
        }

        /// <summary>How many of the cites are still to be confirmed.</summary>
        private void showStatus()
        {
            int open = 0;
            foreach (CiteListItem item in mainList.Controls)
            {
                if (item.cite.type == CiteType.suspected)
                    open++;
            }
            lblStatus.Text = mainList.Controls.Count + " citations found, " + open + " to confirm";
        }
    }
}
