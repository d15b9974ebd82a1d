using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace CitrusFunctionality
{
    /// <summary>
    /// Class for each cite in the cite list. Controls the display of the cite's long & short forms, as well
    /// as its status.
    /// </summary>
    public partial class CiteListItem : UserControl
    {
        /// <summary>
        /// Cite corresponding to this <c>CiteListItem</c>.
        /// </summary>
        public CCFCite cite;
        public bool focus { get; set; }
        public Label MainLabel
        {
            //lblMain is a read-only label that only controls text display
            get { return lblMain; }
            set { lblMain = value; }
        }
        public System.Windows.Forms.ToolTip toolTip1;

        /// <summary>
        /// Whether this <c>CiteListItem</c> is "active" or not. An active <c>CiteListItem</c> is one hovered by the mouse.
        /// </summary>
        public bool isActive { get; set; }
        public CiteListItem backRef;
        #region Events
        /// <summary>
        /// Event handler for changing focus
        /// </summary>
        public event EventHandler StateChanged;

        /// <summary>
        /// Event handler for losing focus
        /// </summary>
        public event System.ComponentModel.CancelEventHandler StateChanging;

        /// <summary>
        /// Event handler for obtaining focus
        /// </summary>
        public event EventHandler ObtainedFocus;
        #endregion
        #region Creation
        /// <summary>
        /// Constructor for the CiteListItem
        /// </summary>
        public CiteListItem()
        {
            InitializeComponent();
            this.components = new System.ComponentModel.Container();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
         }
        #endregion
        #region Label Management
        /// <summary>
        /// Creates the label header with the cite's status icon, colors and tooltip.
        /// </summary>
        /// <param name="imageList">Image list holding the status light's colors</param>
        public void CreateLabelHeader(ImageList imageList)
        {
            lblMain.Text = this.cite.bm.Range.Text;

            // Checked before the style switch so an item that already holds focus keeps its
            // highlight when the header is rebuilt.
            if (focus) highlightText();
            lblMain.AutoSize = false;
            lblMain.Height = 16;
            lblMain.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lblMain.ImageAlign = ContentAlignment.MiddleLeft;
            switch(cite.type)
            {
                case CiteType.managed:
                    citeIcon.Image = imageList.Images[0];
                    lblMain.ForeColor = ColorTranslator.FromHtml("#666666");
                    lblMain.Font = new Font(lblMain.Font, FontStyle.Regular);

                    toolTip1.SetToolTip(lblMain, "Cite is formatted correctly, its long and short form are\nautomatically being updated, and it will be included in\nTOA");
                    break;
                case CiteType.unmanaged:
                    citeIcon.Image = imageList.Images[1];
                    lblMain.ForeColor = ColorTranslator.FromHtml("#666666");
                    // Unmanaged cites use the same grey and regular font as managed ones; only the
                    // icon at index 1 and the tooltip set them apart.
                    lblMain.Font = new Font(lblMain.Font, FontStyle.Regular);

                    toolTip1.SetToolTip(lblMain, "Cite is using unconfirmed format, its long and short\nform are NOT automatically being updated and it will be included\nin the TOA \"Other\" section");
                    break;
                case CiteType.ignored:
                    // Ignored and default cites look up their icon by key, so the image list must
                    // hold entries under these exact names or the icon is null.
                    citeIcon.Image = imageList.Images["non-cite.png"];
                    lblMain.ForeColor = ColorTranslator.FromHtml("#666666");
                    // Strikeout marks a cite as ignored, and no tooltip is set for it.
                    lblMain.Font = new Font(lblMain.Font, FontStyle.Strikeout);
                    break;
                default:
                    citeIcon.Image = imageList.Images["UnconfirmedCite.png"];
                    lblMain.ForeColor = ColorTranslator.FromHtml("#333333");
                    lblMain.Font = new Font(lblMain.Font, FontStyle.Regular);
                    break;
            }
            // The header may be rebuilt, so the Click handler is taken off before it is attached:
            // a single click runs LoadFocus once.
            lblMain.Click -= lblMain_Click;
            lblMain.Click += lblMain_Click;
        }

        private void lblMain_Click(object sender, EventArgs e)
        {
            LoadFocus();
        }

        /// <summary>
        /// Take focus of a cite and update its label. Triggers three events, <c>StateChanged</c>,
        /// <c>StateChanging</c>, and <c>ObtainedFocus</c>. In addition, ensures the label is highlighted.
        /// </summary>
        public void GetFocus()
        {
            // Returning early means StateChanging and StateChanged fire only on a real change of
            // state.
            if (this.focus)
                //no-op - we already have focus
                return;

            // Subscribers may veto the change through Cancel; on a veto the highlight and the
            // focus flag stay as they were.
            if (StateChanging != null)
            {
                CancelEventArgs ceva = new CancelEventArgs();
                StateChanging(this, ceva);
                if (ceva.Cancel)
                    return;
            }

            // Highlight and flag are set before StateChanged is raised, so handlers already see
            // this item as focused.
            highlightText();
            this.focus = true;

            if (StateChanged != null)
                StateChanged(this, null);
            // ObtainedFocus is raised only here, never from ReleaseFocus, so it marks gaining
            // focus alone.
            if (ObtainedFocus != null)
                ObtainedFocus(this, null);
        }

        /// <summary>
        /// Relinquish focus of a cite and update its label. Triggers two events, <c>StateChanged</c>
        /// and <c>StateChanging</c>. In addition, unhighlights the label.
        /// </summary>
        public void ReleaseFocus()
        {
            if (!this.focus)
                //no-op - we already do not have focus
                return;
            // The same veto as in GetFocus applies: a cancelled release leaves the item focused
            // and highlighted.
            if (StateChanging != null)
            {
                CancelEventArgs ceva = new CancelEventArgs();
                StateChanging(this, ceva);
                if (ceva.Cancel)
                    return;
            }

            normalText();
            this.focus = false;

            if (StateChanged != null)
                StateChanged(this, null);
        }

        /// <summary>
        /// Used to switch between cites in the sidebar. If this <c>CiteListItem</c> is already in focus,
        /// then it will switch the active selection in Word to be this cite, instead. Otherwise, it will
        /// move focus to this cite by calling <c>GetFocus()</c>.
        /// </summary>
        public void LoadFocus()
        {
            // A first click focuses the item; a second click on an item that is already focused
            // selects the cite's bookmark in Word.
            if (focus)
                cite.bm.Select();
            else
                GetFocus();
        }
        #endregion

        /// <summary>
        /// Colors the labels highlight color
        /// </summary>
        public void highlightText()
        {
            // All three controls are painted together so the highlight strip, the text and the
            // icon form one solid band.
            lblhighlight.BackColor = SystemColors.GradientActiveCaption;
            lblMain.BackColor = SystemColors.GradientActiveCaption;
            citeIcon.BackColor = SystemColors.GradientActiveCaption;
        }

        /// <summary>
        /// Reverses highlightText by painting the same three controls with the item's own
        /// background color.
        /// </summary>
        public void normalText()
        {
            lblhighlight.BackColor = SystemColors.ControlLightLight;
            lblMain.BackColor = SystemColors.ControlLightLight;
            citeIcon.BackColor = SystemColors.ControlLightLight;
        }
    }
}
