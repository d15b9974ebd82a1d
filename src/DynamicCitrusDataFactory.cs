/*
 * Creates a CheckQuotes object for a Word document. It first tries C# source kept in an encoded
 * XML routine file, compiled in memory at run time, and otherwise uses the CheckQuotes type built
 * into this assembly. loadReconfigFile finds the file and turns its Routine elements into a
 * name-to-source map, using convertFromBin to XOR the text back into XML. Errors are shown in
 * message boxes and give a null result. callMethod calls a named public method by reflection.
 */
using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Win32;
using Microsoft.CSharp;
using System.CodeDom.Compiler;
using System.Xml;
using System.Windows.Forms;
using Microsoft.Office.Interop.Word;
using System.Collections.Generic;
using System.Web;




namespace CitrusFunctionality
{

	public class DynamicCitrusDataFactory
	{

		/// <summary>
		/// This one shared provider, set to the v4.0 compiler, does every dynamic compile.
		/// </summary>
		private static Microsoft.CSharp.CSharpCodeProvider provider = new Microsoft.CSharp.CSharpCodeProvider(new Dictionary<string, string>    { {"CompilerVersion", "v4.0"}   });

		public static Levenshtein newDynamicLevenshtein ()
		{
			return new Levenshtein ();
		}

		public static object newDynamicCheckQuotes (Document oDoc)
		{
			object retval;
			try {
				CompilerParameters cp = new CompilerParameters ();
				cp.GenerateExecutable = false;
				cp.GenerateInMemory = true;
				var codebase = Assembly.GetExecutingAssembly ().Location;
				AppDomain myDom = AppDomain.CurrentDomain;
				Assembly[] assems = myDom.GetAssemblies ();
				Dictionary<string, string> routines = loadReconfigFile ("CheckQuotes.xml.bin");
				if (routines.ContainsKey ("CheckQuotes")) {
					// Each non-dynamic assembly loaded in the current domain is referenced, so the
					// compiled source can use the host's types, such as Document. Dynamic
					// assemblies are skipped because they have no file location.
					foreach (Assembly a in assems) {
						if (!a.IsDynamic)
							cp.ReferencedAssemblies.Add (a.Location);
					} 
					CompilerResults results = provider.CompileAssemblyFromSource (cp, routines ["CheckQuotes"]);
					if (results.Errors.Count > 0) {
						foreach (CompilerError CompErr in results.Errors) {
							MessageBox.Show (String.Format (" {0}", CompErr.ToString ()));
						}
						retval = null;
					} else {
						// The source must define CitrusFunctionality.CheckQuotes with a
						// constructor taking one Document; otherwise the lookup gives null and the
						// exception that follows is caught below.
						Type type = results.CompiledAssembly.GetType ("CitrusFunctionality.CheckQuotes");
						Type [] parampasstype
						= new Type [1] {
							typeof(Document)
						};

						ConstructorInfo ci = type.GetConstructor (parampasstype);
						retval = ci.Invoke (new object [] { oDoc });
					}

				} else {
					//try dynamically loading from Exec, if XML Routine not found
					retval = Activator.CreateInstance (Assembly.GetExecutingAssembly ().GetType ("CitrusFunctionality.CheckQuotes"), new object[]{ oDoc });
				} 
			} catch (Exception xs) {
				MessageBox.Show ("Dynamic Load : " + xs.Message);
				retval = null;
			} 
			return retval;
		}

		private static Dictionary<string, string> loadReconfigFile (string fName)
		{
			Dictionary<string, string> retval = new Dictionary<string, string> ();
			// The file is looked for in the user's application data folder, then under Misc in the
			// registry InstallDir, then in InstallDir itself; if none exists, an empty map is
			// returned.
			string filePath = Environment.GetFolderPath (Environment.SpecialFolder.ApplicationData) + "\\Contoso\\Misc\\" + fName;
			FileInfo fInfo = new FileInfo (filePath);
			if (!fInfo.Exists) {
				filePath = Convert.ToString (Registry.GetValue ("HKEY_LOCAL_MACHINE\\Software\\Fabrikam\\Citrus", "InstallDir", "")) + "\\Misc\\" + fName;
				fInfo = new FileInfo (filePath);
				if (!fInfo.Exists) {
					filePath = Convert.ToString (Registry.GetValue ("HKEY_LOCAL_MACHINE\\Software\\Fabrikam\\Citrus", "InstallDir", "")) + "\\" + fName;
					fInfo = new FileInfo (filePath);
				}
			}
			if (fInfo.Exists) {
				string strData;
				strData = convertFromBin (filePath);
				// Characters before the first '<' are removed one by one so LoadXml starts at
				// markup.
				while (strData [0] != '<') {
					strData = strData.Remove (0, 1);
				}
				XmlDocument xDoc = new XmlDocument ();
				xDoc.XmlResolver = null;
				xDoc.LoadXml (strData);
				foreach (XmlNode xNode in xDoc.GetElementsByTagName ("Routine")) {
					string routineName = xNode.Attributes.GetNamedItem ("name").InnerText;
					string routineVal = HttpUtility.HtmlDecode (xNode.InnerText);
					routineVal = routineVal.Replace ("&sect;", "§");
					routineVal = routineVal.Replace ("&shy;", "¬");
					routineVal = routineVal.Replace ("&lsquo;", "‘");
					routineVal = routineVal.Replace ("&rsquo;", "’");
					// Add throws when two routines have the same name.
					retval.Add (routineName, routineVal);
				}
			}
			return retval;
		}

		public static string convertFromBin (string filePath)
		{

			string A = ("XOR_KEY_PLACEHOLDER");
			string strIn;
			using (TextReader tr = new StreamReader (filePath)) { // This will read the whole file
				strIn = tr.ReadToEnd ();
			}
			StringBuilder b = new StringBuilder ();
			for (int i = 0; i < strIn.Length; i++) {
				// Each character is XORed with the key character at the same position modulo the
				// key length, so running this step twice gives back the original text.
				b.Append ((char)(strIn [i] ^ A [i % A.Length]));
			}
			return b.ToString ();
		}

		public static  object callMethod (object caller, string methodName, bool staticMethod, object [] parameters)
		{
			Type type = caller.GetType ();
			MethodInfo method = type.GetMethod (methodName);
			object retval;
			// For a static method the caller is used only to find its type, and null is passed as
			// the instance.
			if (staticMethod) {
				retval = method.Invoke (null, parameters);
			} else {
				retval = method.Invoke (caller, parameters);
			}
			return retval;
		}

	}


}
