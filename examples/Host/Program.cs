// Example host: plays the word processor's part and no more. It opens the .docx named on the
// command line in the word-processor stand-in, marks Citrus.dot installed, starts the add-in, runs
// one command, and prints the document back with its bookmarks, variables and the macros run.
using System;
using System.IO;
using Microsoft.Win32;
using System.Linq;
using System.Windows.Forms;
using CitrusFunctionality;
using Microsoft.Office.Interop.Word;

static class Program
{
    const string Usage = "usage: Host.exe DOCUMENT.docx [ccf | cites | quotes | edit [POSITION] | format NAME | lookup VOL REPORTER PAGE]";

    [STAThread]
    static int Main(string[] args)
    {
        if (args.Length < 1) { Console.Error.WriteLine(Usage); return 2; }
        // The installer's part: the add-in's data files lie beside it, in the folder InstallDir names.
        Registry.SetValue(@"HKEY_LOCAL_MACHINE\Software\CALROREX\Citrus", "InstallDir", Path.GetDirectoryName(typeof(ThisAddIn).Assembly.Location));
        var word = new WordApplication();
        WordDocument doc = word.Open(args[0]);
        word.InstallAddIn("Citrus.dot");
        // The case-law service's COM add-in, serving the case files of the folder CITRUS_CASES names.
        word.RegisterCOMAddIn(LMOInterface.LMOProgId, "Case-law service (stand-in)", new CaseLaw.CaseLawService(Environment.GetEnvironmentVariable("CITRUS_CASES") ?? "examples/cases"));
        var addIn = new ThisAddIn(word);
        addIn.ThisAddIn_Startup();

        switch (args.Length > 1 ? args[1] : "")
        {
            case "": break;
            case "ccf": addIn.CheckCiteFormat(); break;
            case "cites": System.Windows.Forms.Application.Run(addIn.CiteList()); break;
            case "quotes": addIn.CheckQuotes(); break;
            case "edit":
                // The user's click: the cursor at POSITION of the main text.
                if (args.Length > 2) doc.Range(int.Parse(args[2]), int.Parse(args[2])).Select();
                addIn.EditCite();
                break;
            case "format": addIn.SetCiteFormat(args[2]); WhileWindowsOpen(); break;
            case "lookup": Lookup(args[2], args[3], args[4]); break;
            default: Console.Error.WriteLine(Usage); return 2;
        }

        Console.WriteLine("== main text ==");
        Console.WriteLine(Show(doc.StoryText(WdStoryType.wdMainTextStory)));
        foreach (WdStoryType story in new[] { WdStoryType.wdFootnotesStory, WdStoryType.wdEndnotesStory })
            if (doc.StoryText(story).Length > 0)
                Console.WriteLine("== " + (story == WdStoryType.wdFootnotesStory ? "footnotes" : "endnotes") + " ==\n" + Show(doc.StoryText(story)));
        Console.WriteLine("== bookmarks ==");
        foreach (Bookmark b in doc.Bookmarks) Console.WriteLine(b.Name + ": " + Show(b.Range.Text));
        Console.WriteLine("== variables ==");
        foreach (Variable v in doc.Variables) Console.WriteLine(v.Name + " = " + v.Value);
        Console.WriteLine("== macros run ==");
        foreach (string m in word.MacrosRun) Console.WriteLine(m);
        return 0;
    }

    /// <summary>What the template asks through COM: the case record of a cite.</summary>
    static void Lookup(string volume, string reporter, string page)
    {
        string retVal;
        new LMOInterface().GetDocFromTelbeno(volume, reporter, page, out retVal);
        Console.WriteLine(retVal);
    }

    /// <summary>Lets the add-in's windows (the spinner of background work) run until they close.</summary>
    static void WhileWindowsOpen()
    {
        while (System.Windows.Forms.Application.OpenForms.Count > 0)
        {
            System.Windows.Forms.Application.DoEvents();
            System.Threading.Thread.Sleep(20);
        }
    }

    /// <summary>Paragraph marks as new lines, note reference marks as [n].</summary>
    static string Show(string text)
    {
        return (text ?? "").Replace("\r", "\n").Replace("\u0002", "[n]").TrimEnd('\n');
    }
}
