  /*
   * A modal dialog for checking the format of one cite in the active Word document. Each
   * constructor stores the Word application and the cite's bookmark, then builds a VBAMacros
   * helper for the active document and a ManagedCiteWorker from the factory. Both must exist
   * before InitializeCustomComponent, which hands vba to the UserInteraction panel and asks the
   * worker for the jurisdiction. The constructor then fills the panel and calls ShowDialog, so it
   * does not return until the form closes. Panel events close the form, and a suspected cite
   * flagged by needsReplacement gets its bookmark added back.
   */
  using System;
  using System.Windows.Forms;

  using Microsoft.Office.Interop.Word;
  using CitrusFunctionality;
  using WordApp = Microsoft.Office.Interop.Word.Application;

namespace CitrusFunctionality {
  /// <summary>
  /// EditSingleCite.cs - Edit Single Cite form
  /// </summary>
  public partial class EditSingleCite : Form {

    #region members
    private UserInteraction ui;
    private VBAMacros vba;
    private WordApp wdApp;
    private Bookmark theMark;
    private CiteListItem cli;
    private bool needsReplacement;
    private ManagedCiteWorker managedCiteWorker;
    #endregion members

    #region constructors
    public EditSingleCite(WordApp w, Bookmark bm) {
      wdApp = w;
      theMark = bm;
      vba = new VBAMacros(w.ActiveDocument);
      #region prepForDynamic
      managedCiteWorker = (ManagedCiteWorker)new DynamicPsychFuncFactory().createInstance("ManagedCiteWorker_Dynamic");
      #endregion
      InitializeComponent();
      InitializeCustomComponent();

      createCiteListItem(new PsychCase());
      ui.populate(cli);

      //we need to load the panel before we show the form.
      System.Windows.Forms.Application.DoEvents();
      // ShowDialog blocks here until one of the close paths below runs.
      ShowDialog();
    }

    public EditSingleCite(WordApp w, PsychCite cite) {
      wdApp = w;
      theMark = cite.bm;
      vba = new VBAMacros(w.ActiveDocument);
      #region prepForDynamic
      managedCiteWorker = (ManagedCiteWorker)new DynamicPsychFuncFactory().createInstance("ManagedCiteWorker_Dynamic");
      #endregion
      InitializeComponent();
      InitializeCustomComponent();

      createCiteListItem(cite);
      ui.populate(cli);

      //we need to load the panel before we show the form.
      System.Windows.Forms.Application.DoEvents();
      ShowDialog();
    }
    #endregion constructors

    private void InitializeCustomComponent() {
      ui = new UserInteraction(vba);
      ui.panelOpen += new EventHandler(ui_panelOpen);
      ui.panelClose += new EventHandler(ui_panelClose);
      ui.canUndo += new EventHandler(ui_canUndo);
      ui.autoAdvance += new EventHandler(ui_autoAdvance);

      // These are static fields, so every UserInteraction instance shares this application and
      // image list.
      UserInteraction.wdApp = wdApp;
      UserInteraction.il = imageList1;

      ui.Dock = DockStyle.Fill;

      Controls.Add(ui);
      string jurisMode = managedCiteWorker.getJurisdictionOfOpenDocument(wdApp);
      // A case-insensitive substring test, so a jurisdiction such as "bluebook" makes the title
      // "Check Cite Format : The Bluebook®".
      if (jurisMode.IndexOf(@"Blue", StringComparison.InvariantCultureIgnoreCase) != -1) {
        jurisMode = "The Bluebook" + (char)174;
      }
      this.Text = "Check Cite Format : " + jurisMode;
    }

    private void ui_autoAdvance(object sender, EventArgs e) {
      // Collapses the selection to its end before closing.
      wdApp.Selection.Start = wdApp.Selection.End;
      Close();
    }

    private void ui_canUndo(object sender, EventArgs e) {

    }

    private void ui_panelOpen(object sender, EventArgs e) {

    }

    private void ui_panelClose(object sender, EventArgs e) {
      if (needsReplacement && cli.cite.type == CiteType.suspected) {
        cli.cite.bm = wdApp.ActiveDocument.Bookmarks.Add(cli.cite.bmName, cli.cite.range);
      }
      // Clearing the flag before Close keeps the FormClosing handler from adding the bookmark a
      // second time.
      needsReplacement = false;
      Close();
    }

    private void EditSingleCite_FormClosing(object sender, FormClosingEventArgs e) {
      // Repeats the bookmark re-add from ui_panelClose, but only for UserClosing.
      if (e.CloseReason == CloseReason.UserClosing && needsReplacement && cli.cite.type == CiteType.suspected) {
        cli.cite.bm = wdApp.ActiveDocument.Bookmarks.Add(cli.cite.bmName, cli.cite.range);
      }
    }
  }
}
