/*
 * Loads an XML text of named Routine sources once per process, compiles a requested routine in
 * memory with the C# compiler and returns an instance of it, or else builds a type of the same
 * name from this assembly. DynamicPsychFuncFactory keeps the XML and the compiler setup in static
 * fields, so a text loaded by one factory is reused by later ones, while each factory rebuilds its
 * own name-to-source dictionary. CheckCiteFormat asks a new factory for the worker named
 * CCFWorker_Dynamic and hands it the Word application. It then runs the worker's cite search and
 * shows the found cites in a dialog. Its static helpers test Word ranges for bookmarks and
 * embedded codes.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.CodeDom.Compiler;
using System.IO;
using System.Windows.Forms;
using System.Reflection;
using Microsoft.CSharp;
using SimpleFormFramework;
using System.Xml;
using Microsoft.Win32;
using Microsoft.Office.Interop.Word;

namespace CitrusFunctionality
{
    /// <summary>
    /// Compiled routines are not cached, so every createInstance call for a name held in the
    /// dictionary compiles its source again.
    /// </summary>
    public class DynamicPsychFuncFactory
    {
        /// <summary>
        /// Shared by all factories. It stays null while no config file is found, and then the
        /// compiler is never set up.
        /// </summary>
        public static String ReconfigXML = null;
        /// <summary>
        /// Rebuilt by every constructor call once ReconfigXML is set, so each new factory replaces
        /// the shared provider and parameters.
        /// </summary>
        protected static Microsoft.CSharp.CSharpCodeProvider provider;
        protected static System.CodeDom.Compiler.CompilerParameters compilerparams;

        /// <summary>
        /// Maps the name attribute of each Routine element to that element's inner text, which is
        /// the C# source handed to the compiler.
        /// </summary>
        public Dictionary<string, string> codeDictionary = new Dictionary<string, string>();

        public DynamicPsychFuncFactory()
        {
            // The load runs only while the static text is still null, so each new factory retries
            // a file that was missing before.
            if (ReconfigXML == null)
                ReconfigXML = loadReconfigFile("PsychReconfig.xml");

            // Without XML nothing is compiled, the dictionary stays empty, and createInstance
            // falls back to the built-in type.
            if (ReconfigXML != null)
            {
                this.create_provider();
                this.fill_code_dictionary();
            }
        }

        public String get_ReconfigXML()
        {
            return ReconfigXML;
        }

        public void fill_code_dictionary()
        {
            XmlDocument xdoc = new XmlDocument();
            // A fresh dictionary replaces the old one, so repeated calls do not collide with
            // earlier names. A name repeated inside the XML still makes Add throw
            // ArgumentException.
            codeDictionary = new Dictionary<string, string>();
            xdoc.LoadXml(ReconfigXML);
            foreach (XmlNode n in xdoc.GetElementsByTagName("Routine"))
            {
                String name = n.Attributes.GetNamedItem("name").InnerText;
                codeDictionary.Add(name, n.InnerText);
            }
        }

        /// <summary>
        /// Tries three places in order: the user's application-data folder with a .bin suffix, the
        /// Misc folder under the registry install directory without the suffix, and the install
        /// directory itself with the suffix. For example, PsychReconfig.xml is tried as
        /// PsychReconfig.xml.bin, then as Misc\PsychReconfig.xml, then as PsychReconfig.xml.bin.
        /// Returns null when none of them exists, and otherwise whatever Utilities.convertFromBin
        /// gives for the found path.
        /// </summary>
        public String loadReconfigFile(String fName)
        {
            FileInfo file = null;
            String Path = "";

            //Path to user's application data
            Path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)
                + @"\LexisNexis\Misc\" + fName + ".bin";
            file = new FileInfo(Path);
            if (!file.Exists)
            {
                Path = Convert.ToString(Registry.GetValue("HKEY_LOCAL_MACHINE\\Software\\CALROREX\\Citrus", "InstallDir", ""))
                    + @"\Misc\" + fName;
                file = new FileInfo(Path);
                if (!file.Exists)
                {
                    Path = Convert.ToString(Registry.GetValue("HKEY_LOCAL_MACHINE\\Software\\CALROREX\\Citrus", "InstallDir", ""))
                        + @"\" + fName + ".bin";
                    file = new FileInfo(Path);
                }
            }

            if (!file.Exists)
            {
                return null;
            }

            return Utilities.convertFromBin(Path);
        }

        /// <summary>
        /// Prepares an in-memory library build with the C# 4.0 compiler. It references this
        /// assembly, each loaded assembly whose full name contains the Word interop name or the
        /// lowercase text office, and each assembly this one references. It also defines the
        /// PARTNER symbol for the routine sources. Any exception is shown in a message box and
        /// swallowed, which can leave provider or compilerparams only partly set.
        /// </summary>
        public void create_provider()
        {
            try
            {
                provider = new CSharpCodeProvider(new Dictionary<String, String>{
      { "CompilerVersion", "v4.0" }});

                compilerparams = new System.CodeDom.Compiler.CompilerParameters();
                compilerparams.GenerateExecutable = false;
                compilerparams.GenerateInMemory = true;
                Assembly self = Assembly.GetExecutingAssembly();
                compilerparams.ReferencedAssemblies.Add(self.Location);
                foreach (Assembly a in System.AppDomain.CurrentDomain.GetAssemblies())
                {
                    if (a.FullName.IndexOf("Microsoft.Office.Interop.Word") != -1
                        || a.FullName.IndexOf("office") != -1)
                    {
                        // Location gives the file path of the loaded assembly, which is the form
                        // the compiler's reference list needs.
                        compilerparams.ReferencedAssemblies.Add(Assembly.Load(a.FullName).Location);
                    }
                }
                foreach (AssemblyName a in Assembly.GetExecutingAssembly().GetReferencedAssemblies())
                {
                    compilerparams.ReferencedAssemblies.Add(Assembly.Load(a).Location);
                }
                // The leading space keeps this option apart from any options already in the
                // string.
                compilerparams.CompilerOptions += " /d:PARTNER";
            }
            catch (Exception e)
            {
                MessageBox.Show(" " + e.Message);
            }
        }

        /// <summary>
        /// Returns null unless this assembly's full name contains CitrusFunctionality. A compiled
        /// routine's type is looked up as CitrusFunctionality plus a dot plus the routine name and
        /// built through its parameterless constructor. So a source for CCFWorker_Dynamic must
        /// declare that class in that namespace, with such a constructor.
        /// </summary>
        public Object createInstance(string routineName)
        {
            if (Assembly.GetExecutingAssembly().FullName.IndexOf("CitrusFunctionality") == -1) return null;
            if (codeDictionary.ContainsKey(routineName))
            {
                CompilerResults results = provider.CompileAssemblyFromSource(compilerparams, codeDictionary[routineName]);
                if (results.Errors.Count > 0)
                {
                    // On compile errors each error gets its own message box, and control then
                    // falls through to the built-in type of the same name.
                    foreach (CompilerError CompErr in results.Errors)
                    {
                        MessageBox.Show(String.Format(" {0}", CompErr.ToString()));
                    }
                }
                else
                {
                    Type binaryFunction = results.CompiledAssembly.GetType("CitrusFunctionality." + routineName);

                    ConstructorInfo ci = binaryFunction.GetConstructor(Type.EmptyTypes);
                    object Instance = ci.Invoke(new object[] { });
                    return Instance;
                }
            }
            // Reached when the name is not in the dictionary or when compiling failed. An unknown
            // name makes GetType return null, and Activator.CreateInstance then throws
            // ArgumentNullException.
            return Activator.CreateInstance(Assembly.GetExecutingAssembly().GetType("CitrusFunctionality." + routineName));
        }
    }
    /// <summary>
    /// Pairs a cite type with the regex that recognizes it.
    /// </summary>
    public struct PsychCite_t
    {
        public PsychCite citeType;
        public Regex regex;
        public PsychCite_t(PsychCite ct, Regex r)
        {
            citeType = ct;
            regex = r;
        }
    }
    public class CheckCiteFormat
    {
        public List<PsychCite_t> types = new List<PsychCite_t>();
        public Dictionary<string, String> PsychReconfig = new Dictionary<string, string>();
        public String PsychReconfigXML { get; set; }

        private CCFDialog cf;
        /// <summary>
        /// Static, so all CheckCiteFormat objects share the Word application of the one constructed
        /// last.
        /// </summary>
        public static Microsoft.Office.Interop.Word.Application wdApp;
        public List<PsychCite> citeList;
        public DynamicPsychFuncFactory factory;
        public CCFWorker ccfw;

        /// <summary>
        /// Every construction builds a new factory, which reloads the routine dictionary and resets
        /// the shared compiler. The worker then gets the application and the same factory through
        /// configure_worker. The cast throws InvalidCastException if createInstance returns another
        /// type.
        /// </summary>
        public CheckCiteFormat(Document d, String callingFunction)
        {
            wdApp = d.Application;

            factory = new DynamicPsychFuncFactory();
            ccfw = (CCFWorker)factory.createInstance("CCFWorker_Dynamic");
            ccfw.wdApp = wdApp;
            ccfw.configure_worker(factory);
        }
        public List<PsychCite> get_cites()
        {
            return citeList;
        }

        /// <summary>Finds the document's cites and shows them in the Check Cite Format window.</summary>
        public void check_cite_format()
        {
            // The worker must finish before citeList is copied, because the dialog receives this
            // object and can read the cites through get_cites.
            ccfw.do_check_cite_format_work();
            citeList = ccfw.citeList;
            cf = new CCFDialog(this);
            // ShowDialog blocks until the user closes the window.
            cf.ShowDialog();
        }

        /// <summary>
        /// Counts the bookmarks in the range whose name contains CITRUS, Psych or Ignore_This,
        /// matched case-sensitively. A bookmark whose name holds several of these texts still
        /// counts once. The cite classes treat a count above one as an overlap.
        /// </summary>
        public static int hasCitrusBookmarks(Range range)
        {
            int count = 0;
            foreach (Bookmark myBM in range.Bookmarks)
            {
                if (myBM.Name.IndexOf("CITRUS") != -1
                    || myBM.Name.IndexOf("Psych") != -1
                    || myBM.Name.IndexOf("Ignore_This") != -1)
                {
                    count++;
                }
            }
            return count;
        }

        //marking crash fix for bookmarks that include bookmarks with the same name
        public static bool hasOverlappedOther(Bookmark myBM, Range range)
        {
            // Returns true at the first bookmark whose name contains Psych and differs from the
            // name of myBM. myBM itself and bookmarks with other names never count.
            foreach (Bookmark bm in range.Bookmarks)
            {
                if (bm.Name.IndexOf("Psych") != -1 && !myBM.Name.Equals(bm.Name))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True when the range holds at least one hyperlink, shape or field.
        /// </summary>
        public static bool hasUnacceptableCode(Range r)
        {
            //For now, we won't allow citrus or any other field codes inside
            //Significantly simplifies the code to replace when inside existing code
            if (r.Hyperlinks.Count > 0
                || r.ShapeRange.Count > 0
                || r.Fields.Count > 0)
            {
                return true;
            }
            return false;
        }
    }
}
