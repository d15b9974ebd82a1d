using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CitrusFunctionality;
using Microsoft.Office.Interop.Word;
using Microsoft.Win32;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
[assembly: Xunit.TestFramework("CitrusFunctionality.Tests.Installer", "CitrusFunctionality.Tests")]

namespace CitrusFunctionality.Tests
{
    /// <summary>The installer's step (InstallDir: the folder of the map files), taken when xunit starts
    /// its framework in the test process, before any test method is compiled: Mono may run the static
    /// initializers of the add-in's classes (LMOInterface's PsychCase, its maps) when it compiles the
    /// first method that names them.</summary>
    public sealed class Installer : Xunit.Sdk.XunitTestFramework
    {
        public Installer(Xunit.Abstractions.IMessageSink messageSink) : base(messageSink)
        {
            // The test runner may run a shadow copy; the data files lie beside the original.
            Registry.SetValue(@"HKEY_LOCAL_MACHINE\Software\CALROREX\Citrus", "InstallDir", Path.GetDirectoryName(new Uri(typeof(ThisAddIn).Assembly.CodeBase).LocalPath));
        }
    }

    /// <summary>Plays the host for a test: a document in the word-processor stand-in.</summary>
    static class TestHost
    {
        /// <summary>A document whose main text is the given paragraphs; it becomes the add-in's.</summary>
        public static WordDocument Document(WordApplication word, params string[] paragraphs)
        {
            WordDocument doc = word.NewDocument();
            foreach (string p in paragraphs)
            {
                doc.AppendText(WdStoryType.wdMainTextStory, p);
                doc.EndParagraph(WdStoryType.wdMainTextStory);
            }
            HandOver(word);
            return doc;
        }

        /// <summary>What ThisAddIn_Startup hands over.</summary>
        public static void HandOver(WordApplication word)
        {
            VBAMacros.wdApp = word;
            UserInteraction.wdApp = word;
            CitrusFunctionality.CheckCiteFormat.wdApp = word;
        }
    }

    /// <summary>Answers the modal message boxes a test causes, and keeps what they said.</summary>
    sealed class Dialogs : IDisposable
    {
        public readonly List<string> Seen = new List<string>();
        /// <summary>Asked first about each modal form; true when the test has dealt with it itself.</summary>
        public Func<Form, bool> Handle = f => false;
        private readonly Timer timer = new Timer { Interval = 50 };

        public Dialogs()
        {
            timer.Tick += delegate
            {
                foreach (Form f in System.Windows.Forms.Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                {
                    if (Handle(f)) continue;
                    // Mono's message box draws its text itself, so its string fields are read too.
                    Seen.Add(string.Join(" ", f.Controls.Cast<Control>().Select(c => c.Text)
                        .Concat(f.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance).Where(x => x.FieldType == typeof(string)).Select(x => (string)x.GetValue(f)))
                        .Where(t => !string.IsNullOrEmpty(t))));
                    f.DialogResult = DialogResult.OK;
                    f.Close();
                }
            };
            timer.Start();
        }

        public void Dispose() { timer.Dispose(); }
    }
}
