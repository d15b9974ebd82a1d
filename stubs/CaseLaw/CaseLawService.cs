// STAND-IN for the outside case-law service that the add-in reaches through the host's COM add-in
// (LMOInterface.getResponse and getDocument call this object). The service is not available here:
// this one serves the case documents kept as HTML files in one folder. A case file carries the
// header fields this.ajuri= (court), this.docName= (title), this.deyear= (decision date) and
// this.cite= (the case's own cite), then after <a id="refpt_SSL1TOP"> one
// <span class="H2">VOL REPORTER PAGE, STARS</span> per cite, and its pages marked [STARSn].
// A citation Request is answered from a case's own cite only; a document is found by any cite.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace CaseLaw
{
    /// <summary>The automation object of the case-law COM add-in.</summary>
    public class CaseLawService
    {
        public const string NoDocumentFound = "No Document Found";
        private readonly string folder;

        public CaseLawService(string folder)
        {
            this.folder = folder;
        }

        /// <summary>Answers a citation Request (Vol, Reporter, PinPage or FirstPage) with a Response
        /// holding one Record per case whose own cite takes in that page, or "No Document Found".</summary>
        public string getResponse(string request)
        {
            string page = Field(request, "PinPage");
            List<CaseFile> found = Find(Field(request, "Vol"), Field(request, "Reporter"), page != "" ? page : Field(request, "FirstPage"), true);
            if (found.Count == 0)
            {
                return NoDocumentFound;
            }
            return "<Response>" + string.Concat(found.Select(c => c.Record())) + "</Response>";
        }

        /// <summary>The whole document of the case cited at volume, reporter and page (its first page
        /// or a page inside it), by its own cite or a parallel one. A page held by several cases
        /// gives a list of them marked PinMetaData; no case, the service's page that says so.</summary>
        public string getDocument(string volume, string reporter, string page)
        {
            List<CaseFile> found = Find(volume, reporter, page, false);
            if (found.Count == 1)
            {
                return found[0].Html;
            }
            string cite = Escape(volume + " " + reporter + " " + page);
            if (found.Count > 1)
            {
                return "<html><head><meta name=\"PinMetaData\" content=\"" + cite + "\"></head><body>telbeno.com: "
                    + string.Join("<BR>", found.Select(c => c.Fields["docName"])) + "</body></html>";
            }
            return "<html><head><meta name=\"LMO_UTP_PAGE\" content=\"true\"></head><body>telbeno.com: no document found for " + cite + "</body></html>";
        }

        /// <summary>The cases holding the page under the cite; those that begin there come first and
        /// alone.</summary>
        private List<CaseFile> Find(string volume, string reporter, string page, bool ownCiteOnly)
        {
            Cite wanted = new Cite(volume, reporter, page, "");
            List<CaseFile> hits = new List<CaseFile>();
            List<CaseFile> starting = new List<CaseFile>();
            foreach (string path in Directory.GetFiles(folder, "*.htm*").OrderBy(p => p))
            {
                CaseFile c = new CaseFile(path);
                foreach (Cite cite in c.Cites.Where(x => (!ownCiteOnly || x == c.Own) && x.Volume == wanted.Volume && x.Key == wanted.Key))
                {
                    if (cite.FirstPage == wanted.FirstPage)
                    {
                        starting.Add(c);
                    }
                    else if (cite.FirstPage < wanted.FirstPage && wanted.FirstPage <= cite.LastPage)
                    {
                        hits.Add(c);
                    }
                }
            }
            return starting.Count > 0 ? starting : hits;
        }

        private static string Field(string xml, string name)
        {
            Match m = Regex.Match(xml, "<" + name + ">(.*?)</" + name + ">");
            return m.Success ? m.Groups[1].Value : "";
        }

        private static string Escape(string s)
        {
            return s.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;");
        }
    }

    /// <summary>One case file: its header fields and its cites.</summary>
    internal class CaseFile
    {
        public readonly string Html;
        public readonly string Id;
        public readonly Dictionary<string, string> Fields = new Dictionary<string, string>();
        public readonly List<Cite> Cites = new List<Cite>();
        public readonly Cite Own;

        public CaseFile(string path)
        {
            Html = File.ReadAllText(path);
            Id = Path.GetFileNameWithoutExtension(path);
            foreach (string f in new[] { "ajuri", "docName", "deyear", "cite" })
            {
                Match m = Regex.Match(Html, "this\\." + f + "=\"(.*?)\"");
                Fields[f] = m.Success ? m.Groups[1].Value : "";
            }
            Match star = Regex.Match(Html, "<a id=\"refpt_SSL1TOP\">.*", RegexOptions.IgnoreCase);
            foreach (Match m in Regex.Matches(star.Value, "H2\">\\s*(\\d+) (.+?) ([a-z]*\\d+),\\s*(\\*+)", RegexOptions.IgnoreCase))
            {
                Cite cite = new Cite(m.Groups[1].Value, m.Groups[2].Value, m.Groups[3].Value, m.Groups[2].Value);
                foreach (Match pin in Regex.Matches(Html, "\\[" + Regex.Escape(m.Groups[4].Value) + "(\\d+)\\]"))
                {
                    cite.LastPage = Math.Max(cite.LastPage, int.Parse(pin.Groups[1].Value));
                }
                Cites.Add(cite);
            }
            Match own = Regex.Match(Fields["cite"], "^(\\d+) (.+) ([a-z]*\\d+)$", RegexOptions.IgnoreCase);
            if (own.Success)
            {
                Cite c = new Cite(own.Groups[1].Value, own.Groups[2].Value, own.Groups[3].Value, own.Groups[2].Value);
                Own = Cites.FirstOrDefault(x => x.Volume == c.Volume && x.Key == c.Key && x.FirstPage == c.FirstPage);
                if (Own == null)
                {
                    Cites.Add(Own = c);
                }
            }
        }

        /// <summary>The Response record of this case under its own cite.</summary>
        public string Record()
        {
            string[] parties = Fields["docName"].Split(new[] { " v. " }, 2, StringSplitOptions.None);
            return "<Record><Party1>" + parties[0] + "</Party1><Party2>" + (parties.Length > 1 ? parties[1] : "") + "</Party2>"
                + "<Vol>" + Own.Volume + "</Vol><Reporter>" + Own.Reporter + "</Reporter><FirstPage>" + Own.FirstPage + "</FirstPage>"
                + "<Court>" + Fields["ajuri"] + "</Court><DecisionDate>" + Fields["deyear"] + "</DecisionDate><LNI>" + Id + "</LNI></Record>";
        }
    }

    /// <summary>A cite compared as the add-in's requests write it: letters and digits only, lower
    /// case, and a page's leading division letter moved to the reporter ("D123" is page 123 of
    /// reporter ...d).</summary>
    internal class Cite
    {
        public readonly string Volume, Key, Reporter;
        public readonly int FirstPage;
        public int LastPage;

        public Cite(string volume, string reporter, string page, string shown)
        {
            Volume = Compact(volume);
            page = Compact(page);
            string letters = Regex.Match(page, "^[a-z]*").Value;
            Key = Compact(reporter) + letters;
            int.TryParse(page.Substring(letters.Length), out FirstPage);
            LastPage = FirstPage;
            Reporter = shown;
        }

        private static string Compact(string s)
        {
            return Regex.Replace(s, "[^a-z\\d]", "", RegexOptions.IgnoreCase).ToLower();
        }
    }
}
