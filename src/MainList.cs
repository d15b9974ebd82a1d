using System;
using System.Windows.Forms;
using System.ComponentModel;
using Microsoft.Office.Interop.Word;


using SimpleFormFramework;

namespace CitrusFunctionality
{
    /// <summary>
    /// MainList does:
    ///     It interacts with the following objects in UserInteraction:
    ///         CiteListItem  (event occurence)
    ///         autoAdvance, cleanUpUndo

    ///  CiteListItem (MainList does the following):
    ///     in ArrangeLayout, it sets Top, Width and backRef
    ///     
    /// method: ArrangeLayout() -- arrange the top of all CiteListItems
    /// method: ui_autoAdvance -- move on to the next suspected citation
    /// </summary>
    /// 
    public class MainList : Panel
    {
        private const string unmanagedIconTT = "Cite is using unconfirmed format, its long and short form will not be\nauto-updated, but it will be included in TOA “Other” section";
        private const string managedIconTT = "Cite is formatted correctly, its long and short form are automatically\nbeing updated, and it will be included in TOA";

        private System.ComponentModel.IContainer components = null;

        private bool processing;

        private UserInteraction userInteraction;

        protected override void Dispose( bool disposing )
        {
            if ( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        public event System.EventHandler citeStatusChange;

        public event System.EventHandler panelClose;

        public MainList(UserInteraction ui)
        {
            InitializeComponent();
            this.DoubleBuffered = true;
            this.userInteraction = ui;
            ui.autoAdvance += new EventHandler(ui_autoAdvance);
            ui.cleanUpUndo += new EventHandler(ui_cleanUpUndo);

            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(System.Windows.Forms.ControlStyles.OptimizedDoubleBuffer, true);
            this.UpdateStyles();
        }

        void ui_cleanUpUndo(object sender, EventArgs e)
        {
            CiteListItem citeListItem = sender as CiteListItem;
            citeListItem.CreateLabelHeader(UserInteraction.il);
            citeListItem.Refresh();
            // Handlers are called without a null check, so citeStatusChange must have a subscriber
            // before this event fires.
            citeStatusChange(sender, null);
            citeListItem.GetFocus();
            ArrangeLayout();
        }

        public void Add(CiteListItem citeList)
        {
            citeList.ReleaseFocus();
            Controls.Add(citeList);
            citeList.StateChanging += new CancelEventHandler(CiteListItem_StateChanging);
            citeList.StateChanged += new EventHandler(CiteListItem_StateChanged);
            citeList.ObtainedFocus += new EventHandler(citeList_ObtainedFocus);
            ArrangeLayout();
        }

        void citeList_ObtainedFocus(object sender, EventArgs e)
        {
            CiteListItem panel = sender as CiteListItem;
            userInteraction.populate(panel); // bookmark to the cite panel is in focus
        }

        private void CiteListItem_StateChanging(object sender, CancelEventArgs e)
        {
            // The processing flag stops the reentry caused by ReleaseFocus on another item from
            // starting a second layout pass.
            if(this.processing)
            {
                return;
            }

            CiteListItem citeListItem = sender as CiteListItem;
            // The focused item cannot change state by itself. Focus moves only when another item
            // takes it.
            if(citeListItem.focus)
            {
                e.Cancel=true;
            }
        }

        private void CiteListItem_StateChanged(object sender, EventArgs e)
        {
            if(this.processing)
            {
                return;
            }

            this.processing = true;

            CiteListItem panel = sender as CiteListItem;

            foreach(CiteListItem c in Controls)
            {
                // Only one other item can hold focus, so the loop stops after releasing it.
                if(c != panel && c.focus)
                {
                    c.ReleaseFocus();
                    break;
                }
            }

            this.ArrangeLayout();

            this.processing = false; 
        }

        public void ArrangeLayout()
        {
            if(Controls.Count < 1)
            {
                // Avoiding clutter. Processing not necessary if no CiteListItem been added to MainList
                return;
            }
            

            ControlHelper.SuspendDrawing(this);

            CiteListItem cs = null; 

            // Tops are offset by the current scroll position, because child coordinates are
            // relative to the visible area.
            int topHeight = -(VerticalScroll.Value);  // starting top 0px at the time of scrolling
            CiteListItem c;
            int bookIndex = -1;

            for(int i = 0; i < Controls.Count; ++i)
            {
                c = Controls[i] as CiteListItem;
                if(c.focus)             // choose one with focus on it
                {       
                    cs = c;
                }
                if(c.cite.type == CiteType.recognized) 
                {
                    bookIndex = i;
                }
                // Suspected cites after the last recognized cite point back to it. Any cite before
                // the first recognized one gets no back reference.
                if(bookIndex != -1       // we've found a casebook cite
                    && c.cite.type == CiteType.suspected    //Could be Id, Short, or Supra
                    && i - bookIndex > 0)
                {
                    c.backRef = Controls[bookIndex] as CiteListItem;
                    // backRef points to the last recognized cite before this one in reading order.
                }
                else
                {
                    c.backRef = null;
                }

                c.Top = topHeight;
                // 18 pixels are left for the vertical scrollbar when it is shown.
                c.Width = VScroll ? Width - 18 : Width;
                topHeight += c.Height;
                   
            }
            if ( cs != null)
            {
                ScrollControlIntoView( cs );    // keep the focused CiteListItem visible
            }
            ControlHelper.ResumeDrawing( this );
        }

        public void ui_autoAdvance(Object sender, EventArgs e)
        {
            CiteListItem cs = null;
            CiteListItem caller = sender as CiteListItem; // just the sender
            // Walks back from the sender over earlier cites whose end lies within 50 characters
            // before the sender's start.
            int caller_ndx = Controls.IndexOf(caller) - 1;

            // Walk backwards over the cites that lie close before the sender.
            while (caller_ndx >= 0)
            {
                CiteListItem prev_cs = Controls[caller_ndx] as CiteListItem;
                try
                {
                    if (!prev_cs.cite.bm.Empty && prev_cs.cite.bm.Range.End > Math.Max(caller.cite.bm.Range.Start - 50, 0))
                    {
                        caller_ndx--;
                        continue;
                    }
                    break;
                }
                catch (Exception err)
                {
                    // A control whose bookmark throws is hidden and disposed. Disposing removes it
                    // from Controls, so the same index now points at the next control and the loop
                    // retries.
                    Controls[caller_ndx].Visible = false;
                    Controls[caller_ndx].Dispose();
                }
            }

            // Walk forward over the cites that start within 50 characters of the sender;
            // controls whose bookmark can no longer be read are removed.
            caller_ndx = Controls.IndexOf(caller) + 1; // the next object
            while (caller_ndx < Controls.Count)
            {
                CiteListItem next_cs = Controls[caller_ndx] as CiteListItem;
                try
                {
                    // Cites starting within 50 characters after the sender are skipped, in the
                    // same way and with the same disposal on error.
                    if (!next_cs.cite.bm.Empty && next_cs.cite.bm.Range.Start < caller.cite.bm.Range.Start + 50)
                    {
                        caller_ndx++;
                        continue;
                    }
                    else
                    {
                        break;
                    }
                }
                catch (Exception err)
                {
                    Controls[caller_ndx].Visible = false;
                    Controls[caller_ndx].Dispose();
                }
            }

            // Figure out which cite to advance to
            // Get the next cite that the cursor lands on
            for (int i = Controls.IndexOf(caller) + 1; i < Controls.Count; ++i)
            {
                cs = Controls[i] as CiteListItem;
                if (cs.cite.type == CiteType.suspected)
                {
                    cs.LoadFocus();
                    break;
                }
            }

            if (cs == null || !cs.focus)
            {
                panelClose.Invoke(this, null);
                if (caller != null)
                    caller.normalText();
            }
            citeStatusChange.Invoke(this, null);
            ArrangeLayout(); // review all controls
        }




        /// <summary>
        /// The layout is redone on resize so widths follow the panel and the scrollbar.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            ArrangeLayout();
        }
    }
}
