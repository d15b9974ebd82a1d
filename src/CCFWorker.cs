/*
 * Finds citations in the active Word document, merges the ones that belong together, and removes
 * this tool's bookmarks, document variables and selected field types from the document. The
 * CCFWorker methods share state: configure_worker builds the cite-type prototypes in types from
 * citeTypeOrder, and the later steps read and replace citeList. A check pass clears old bookmarks,
 * scans the body paragraphs and then the footnotes and endnotes, and finally sorts and stitches
 * citeList. ReadMapFile is separate: it loads a binary table of null-terminated UTF-8 key/value
 * strings into a dictionary.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using Microsoft.Office.Interop.Word;
using System.Windows.Forms;

namespace CitrusFunctionality
{
    /*
     * Citrus Cite Format Worker
     */
    public partial class CCFWorker
    {
        /// <summary>
        /// Current working set of cites; stitch_sources and second_level_stitching each replace it
        /// with a shorter list of merged cites.
        /// </summary>
        public List<PsychCite> citeList;
        /// <summary>
        /// Class names passed to the factory in configure_worker, which builds types in this same
        /// order; replaceCiteTypeOrder must run before configure_worker for a new order to have any
        /// effect.
        /// </summary>
        public List<string> citeTypeOrder = new List<string> {
            "PsychSpecificNonperiodical",
            "PsychSpecificState",
            "PsychId",
            "PsychCase",
            "PsychEncy",
            "PsychFedReg",
            "PsychStat",
            "PsychConst",
            "PsychRstmt",
            "PsychStateStat",
            "PsychStateStatSpec",
            "PsychCalCodeReg",
            "PsychNYCodeSub",
            "PsychRoP",
			"PsychDictionary",
            "PsychOrphan"
        };
        public Dictionary<string, string> PsychReconfig;

        public string PsychReconfigXML { get; set; }

        /// <summary>
        /// One entry per name in citeTypeOrder, pairing a prototype instance with the regex its own
        /// getRegex returned.
        /// </summary>
        public List<PsychCite_t> types;
        /// <summary>
        /// Static, so every CCFWorker shares one instance, and each new CCFWorker replaces it with
        /// a fresh one.
        /// </summary>
        public static ManagedCiteWorker managedCiteWorker;
        /// <summary>
        /// Must be set before any method that touches the document, since they all go through
        /// wdApp.ActiveDocument or wdApp.Selection.
        /// </summary>
        public Microsoft.Office.Interop.Word.Application wdApp { get; set; }

        public CCFWorker()
        {
            managedCiteWorker = (ManagedCiteWorker)(new DynamicPsychFuncFactory()).createInstance("ManagedCiteWorker_Dynamic");
        }

        /// <summary>
        /// Resets types and citeList, then creates one prototype per cite type name. getRegex is
        /// looked up on the runtime type and called through reflection, so the regex comes from the
        /// most derived class. If getRegex returns something that is not a Regex, the `as` cast
        /// stores null in the pair.
        /// </summary>
        public virtual void configure_worker(DynamicPsychFuncFactory factory)
        {
            new System.Xml.XmlDocument();

            types = new List<PsychCite_t>();
            citeList = new List<PsychCite>();

            PsychCite test;
            MethodInfo mostSpecificMethod;
            System.Text.RegularExpressions.Regex mostSpecificRegex;

            foreach (string s in citeTypeOrder)
            {
                test = (PsychCite)factory.createInstance(s);
                mostSpecificMethod = test.GetType().GetMethod("getRegex");
                mostSpecificRegex = mostSpecificMethod.Invoke(test, new object[] { }) as System.Text.RegularExpressions.Regex;

                types.Add(new PsychCite_t(test, mostSpecificRegex));
            }

            preload_case_data();
        }

        /// <summary>
        /// Removes bookmarks whose names contain the ignore marker before the try block, so any
        /// error there reaches the caller. Errors from removing the corrected-cite variable or the
        /// Psych_ and CITRUS_TEMP bookmarks are swallowed by the empty catch.
        /// </summary>
        public virtual void clear_all_psych_bookmarks()
        {
            //delete citrus bookmarks
            foreach (Microsoft.Office.Interop.Word.Bookmark b in wdApp.ActiveDocument.Bookmarks)
            {
                if (b.Name.IndexOf("Ignore_This") != -1)
                {
                    b.Delete();
                }
            }
            try
            {
                foreach (Microsoft.Office.Interop.Word.Variable v in wdApp.ActiveDocument.Variables)
                {
                    if (v.Name.Equals("__CITRUS_CORRECTED_CITE"))
                    {
                        v.Delete();
                    }
                }
                clear_psych_bookmarks();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Deletes fields of the listed types from the main text, then from each footnote and
        /// endnote range. Document.Fields covers only the main story, which is why the notes need
        /// their own loops.
        /// </summary>
        public virtual void clear_document_metadata()
        {
            List<WdFieldType> fieldsToZap = new List<WdFieldType>();
            fieldsToZap.Add(WdFieldType.wdFieldAddin);
            fieldsToZap.Add(WdFieldType.wdFieldBibliography);
            fieldsToZap.Add(WdFieldType.wdFieldCitation);
            fieldsToZap.Add(WdFieldType.wdFieldDatabase);
            fieldsToZap.Add(WdFieldType.wdFieldIndex);
            fieldsToZap.Add(WdFieldType.wdFieldIndexEntry);
            fieldsToZap.Add(WdFieldType.wdFieldLink);				//	OLE linked object
            fieldsToZap.Add(WdFieldType.wdFieldTOA);
            fieldsToZap.Add(WdFieldType.wdFieldTOAEntry);
            fieldsToZap.Add(WdFieldType.wdFieldTOC);				//  Table of Contents
            fieldsToZap.Add(WdFieldType.wdFieldTOCEntry);			//  Table of Contents entries
            fieldsToZap.Add(WdFieldType.wdFieldSubject);			//  Document property

            foreach (Microsoft.Office.Interop.Word.Field f in this.wdApp.ActiveDocument.Fields)
            {
                if (fieldsToZap.Contains(f.Type))
                {
                    f.Delete();
                }
            }
            foreach (Microsoft.Office.Interop.Word.Footnote n in this.wdApp.ActiveDocument.Footnotes)
            {
                foreach (Microsoft.Office.Interop.Word.Field f in n.Range.Fields)
                {
                    if (fieldsToZap.Contains(f.Type))
                    {
                        f.Delete();
                    }
                }
            }
            foreach (Microsoft.Office.Interop.Word.Endnote en in this.wdApp.ActiveDocument.Endnotes)
            {
                foreach (Microsoft.Office.Interop.Word.Field f in en.Range.Fields)
                {
                    if (fieldsToZap.Contains(f.Type))
                    {
                        f.Delete();
                    }
                }
            }
        }

        // Deal with all Psych_ and CITRUS_TEMP bookmarks
        public virtual void clear_psych_bookmarks()
        {
            foreach (Microsoft.Office.Interop.Word.Bookmark b in wdApp.ActiveDocument.Bookmarks)
            {
                if (b.Name.IndexOf("Psych_") > -1)
                {
                    b.Delete();
                }
            }
            clear_citrus_temp_bookmarks();
        }

        public virtual void clear_citrus_temp_bookmarks()
        {
            foreach (Microsoft.Office.Interop.Word.Bookmark b in wdApp.ActiveDocument.Bookmarks)
            {
                if (b.Name.IndexOf("CITRUS_TEMP") > -1)
                {
                    b.Delete();
                }
            }
        }

        /// <summary>
        /// Order matters: old bookmarks go first so that the scan starts clean, and stitching in
        /// do_the_rest needs the full list of cites found by the scan.
        /// </summary>
        public virtual void do_check_cite_format_work()
        {
            // clear Psych_ and CITRUS_TEMP bookmarks
            clear_psych_bookmarks();

            // true when we are doing cite consistency
            find_suspected_cites(true);

            do_the_rest();
        }

        // Do a second-level stitching for cross-reference short forms immediately following a full cite in the same story.
        public virtual List<PsychCite> second_level_stitching(List<PsychCite> citeList)
        {
            if (citeList.Count < 2)
            {
                return citeList;    // No more than one cite, so nothing to stitch
            }

            List<PsychCite> ret_val = new List<PsychCite>();

            Microsoft.Office.Interop.Word.Range testRange;
            // Matches runs of court-history and linking words, commas, periods and spaces. The
            // quote classes let forms such as aff'd or reh'g use any character in
            // PsychCite.SINGLE_QUOTES.
            System.Text.RegularExpressions.Regex rxCoupling = new System.Text.RegularExpressions.Regex("(abrogated|abrogating|abrogate|affirmed|affirming|affirm|aff[" + PsychCite.SINGLE_QUOTES + "]?[d|g]|amended|amending|amend|appealed|appealing|appeal|banco|banc|bank|certified|certifying|certif|cert|cited|citing|denied|denying|deny|den[" + PsychCite.SINGLE_QUOTES +"]d|den|disapproved|dissaproving|dismissed|dismissing|dismiss|enforced|enforcing|following|granting|granted|in later|modifed|modifying|modify|noting|noted|overruling|overruled|on remand|quashed|quashing|quash|quoted|quoting|quote|remanded|referred|referring|refer|ref[" + PsychCite.SINGLE_QUOTES + "]d|rehearing|reh[" + PsychCite.SINGLE_QUOTES + "]g|reversed|reversing|reverse|review|rev[" + PsychCite.SINGLE_QUOTES + "]?[d|g]|rev|reviewed|reviewing|review|sub nom|transfer|vacated|vacating|vacate|on (an)?other grounds?|writ denied|lv|rearg|for|reasons|stated|in part|and|en|by|,|\\.| )+");
            int i = 0;
            for (int j = 1; j < citeList.Count; j++)
            {
                citeList[j].GetType().ToString();
                testRange = citeList[i].range.Duplicate;
                // The gap starts one character after the end of cite i and ends one character
                // before the start of cite j.
                testRange.Start = citeList[i].range.End + 1;
                testRange.End = citeList[j].range.Start - 1;

                // Cites in different story types (body versus footnote, for instance) are never
                // joined.
                if (testRange.Text == null 
                    || citeList[j].bm.StoryType != citeList[i].bm.StoryType)
                {
                    ret_val.Add(citeList[i]);       // not in same body or story, multiple citations
                    i = j;
                }
                else {
                    System.Text.RegularExpressions.Match m = rxCoupling.Match(testRange.Text);
                    System.Text.RegularExpressions.Regex rxMakeSureOverlapIsNotJustWhiteSpace = new System.Text.RegularExpressions.Regex("[a-z]");
                    System.Text.RegularExpressions.Regex rxAndException = new System.Text.RegularExpressions.Regex(@"^\s*and\s*$");

                    // Three tests must all pass. The first regex match must cover the whole gap,
                    // so the gap holds nothing else. The gap must contain a lowercase letter, so
                    // ", " alone is rejected. The gap must not be just "and", which keeps "A and
                    // B" as two cites.
                    if (   testRange.Text == m.Value 
                        && rxMakeSureOverlapIsNotJustWhiteSpace.Match(testRange.Text).Success
                        && !rxAndException.Match(testRange.Text).Success)
                    {
                        // Both the cite's range and its bookmark are extended, so the merged cite
                        // stays in step with the document; j is not added to ret_val and drops out
                        // of the list.
                        citeList[i].range.End = citeList[j].range.End;
                        citeList[i].bm.End = citeList[j].range.End;
                        citeList[j].bm.Delete();
                    }
                    else {
                        ret_val.Add(citeList[i]);       // not continuous, multiple citations
                        i = j;
                    }

                }

            }
            // Special end of list case
            ret_val.Add(citeList[i]);

            return ret_val;
        }

        /// <summary>
        /// Orders by Item1 only, with null before any tuple. Item2 is ignored, so (3,1) and (3,9)
        /// compare as 0.
        /// </summary>
        public virtual int intTupleComparator(System.Tuple<int, int> t1, System.Tuple<int, int> t2)
        {
            if (t1 == null)
            {
                if (t2 == null)
                {
                    return 0;
                }
                else {
                    return -1;
                }
            }
            else {
                if (t2 == null)
                {
                    return 1;
                }
                else {
                    return t1.Item1.CompareTo(t2.Item1);
                }
            }
        }

        /// <summary>
        /// Resets the shared case-name context, then searches body paragraphs of at least three
        /// characters with index 0. Each footnote and endnote is searched with its own index.
        /// </summary>
        public virtual void find_suspected_cites(bool isCiteConsistency)
        {
            // Static, so this starts a new context for every instance on each scan.
            PsychCase.caseNameContext = new Dictionary<string, string>();

            Microsoft.Office.Interop.Word.Document doc = wdApp.ActiveDocument;

            foreach (Microsoft.Office.Interop.Word.Paragraph p in wdApp.ActiveDocument.Paragraphs)
            {
            	if (p.Range.Text != null && p.Range.Text.Length >= 3) 
            	{
            		search_text_block(p.Range, 0);
            	}
            }

            foreach (Microsoft.Office.Interop.Word.Footnote n in doc.Footnotes)
            {
                Microsoft.Office.Interop.Word.Range rng = doc.StoryRanges[Microsoft.Office.Interop.Word.WdStoryType.wdFootnotesStory];
                if (n.Range.Text != null)
	            {
	                // A note whose text does not end in a space gets one inserted at its end
	                // through a collapsed range. This changes the document before the note is
	                // searched.
	                if (n.Range.Text[n.Range.Text.Length - 1] != ' ')
	                {
	                    rng = n.Range;
	                    rng.Start = rng.End;
	                    rng.Text = " ";
	                }

	                search_text_block(n.Range, n.Index);
	            }
            }

            foreach (Microsoft.Office.Interop.Word.Endnote en in doc.Endnotes)
            {
                Microsoft.Office.Interop.Word.Range rng = doc.StoryRanges[Microsoft.Office.Interop.Word.WdStoryType.wdEndnotesStory];
                if (en.Range.Text != null)
	            {
	                if (en.Range.Text[en.Range.Text.Length - 1] != ' ')
	                {
	                    rng = en.Range;
	                    rng.Start = rng.End;
	                    rng.Text = " ";
	                }

	                search_text_block(en.Range, en.Index);
	            }
            }
        }

        /// <summary>
        /// Sorting must come first: both stitching passes only compare neighbors in the list, so
        /// cites have to be in reading order.
        /// </summary>
        public virtual void do_the_rest()
        {
            sort_in_read_order();
            stitch_sources();
            citeList = second_level_stitching(citeList);
        }

        /// <summary>
        /// Only the InnerText of the last node survives the first loop, since each node overwrites
        /// arrAsm.
        /// </summary>
        public virtual void loadAdditionalAssemblies(System.Xml.XmlNodeList xmlList)
        {
            string[] arrAsm = new string[0];
            List<string> addAsms = new List<string>();

            foreach (System.Xml.XmlNode node in xmlList)
            {
                arrAsm = node.InnerText.Split(',');
            }
            foreach (string s in arrAsm)
            {
                addAsms.Add(s);
            }
        }

        /// <summary>
        /// Like loadAdditionalAssemblies, only the last node's comma-separated text is used. With
        /// an empty node list the current order is copied back unchanged.
        /// </summary>
        public virtual void replaceCiteTypeOrder(System.Xml.XmlNodeList xmlList)
        {
            string[] strOrder = citeTypeOrder.ToArray();
            List<string> newOrder = new List<string>();

            foreach (System.Xml.XmlNode node in xmlList)
            {
                strOrder = node.InnerText.Split(',');
            }
            newOrder.Clear();
            foreach (string s in strOrder)
            {
                newOrder.Add(s);
            }
            citeTypeOrder = newOrder;
        }

        /// <summary>
        /// Chains stitch calls from an anchor cite i. Each time stitch returns false, i is kept and
        /// j becomes the new anchor, so cites that stitch never appear in ret_val. After
        /// adjust_range, cites flagged overlapped are dropped and their bookmarks are deleted.
        /// </summary>
        public virtual void stitch_sources()
        {
            if (citeList.Count == 0)
            {
                return;
            }
            List<PsychCite> ret_val = new List<PsychCite>();

            Microsoft.Office.Interop.Word.Document doc = wdApp.ActiveDocument;

            //stitch all citations that can be stitched
            int i = 0;
            int j;
            for (j = 1; j < citeList.Count; j++)
            {
                if (!citeList[i].stitch(citeList[j], doc))
                {
                    ret_val.Add(citeList[i]);
                    i = j;
                }
            }
            ret_val.Add(citeList[i]);

            for (i = 0; i < ret_val.Count; i++)
            {
                ret_val[i].adjust_range();
            }

            List<PsychCite> ret_kept = new List<PsychCite>();

            // Keep the cites that are not overlapped; drop the bookmarks of the overlapped ones.
            for (i = 0; i < ret_val.Count; i++)
            {
                // status is a flag set; only the overlapped bit decides whether a cite is kept.
                if ((ret_val[i].status & PsychCite.CiteStatus.overlapped) == 0)
                {
                    ret_kept.Add(ret_val[i]);
                }
                else {
                    ret_val[i].bm.Delete();
                }
            }

            citeList = ret_kept;
        }

        /// <summary>
        /// Caches each cite's read-order index, then bubble-sorts by that index and, for equal
        /// indices, by range start. The loop repeats until a full pass makes no swap.
        /// </summary>
        public virtual void sort_in_read_order()
        {
            Microsoft.Office.Interop.Word.Range sortRange = wdApp.Selection.Range;
            sortRange.Start = 0;
            sortRange.End = Int32.MaxValue;

            foreach (PsychCite cite in citeList)
            {
                cite.readOrderIndex = cite.getReadOrderIndex();
            }

            // No point if we only have 0 or 1 in the list
            if (citeList.Count < 2)
            {
                return;
            }

            bool stillunsorted = true;

            for (; stillunsorted; )
            {
                stillunsorted = false;
                for (int i = 1; i < citeList.Count; i++)
                {
                    int read1 = citeList[i - 1].readOrderIndex;
                    int read2 = citeList[i].readOrderIndex;

                    // && binds tighter than ||, so a swap happens when the left index is larger,
                    // or when the indices are equal and the left cite starts later.
                    if (read1 == read2 && citeList[i - 1].range.Start > citeList[i].range.Start || read1 > read2)
                    {
                        PsychCite ps = citeList[i - 1];
                        citeList[i - 1] = citeList[i];
                        citeList[i] = ps;
                        stillunsorted = true;
                    }
                }
            }
        }



    }

    /// <summary>
    /// Adds nothing to CCFWorker; it is only a separately named subclass.
    /// </summary>
    public class CCFWorker_Dynamic : CCFWorker
    {
        public CCFWorker_Dynamic() : base()
        {
        }
    }


    /*
     * Read MapFile
     */
    public class ReadMapFile
    {
        #region PrivateConstructorData

        /// <summary>
        /// Two 4-byte offsets per entry. Marshal.SizeOf gives 8 for this sequential struct, which
        /// is the stride used when walking the entry table.
        /// </summary>
        public struct key_value
        {
            public System.Int32 first;
            public System.Int32 second;
        }

        #endregion

        public System.Collections.Generic.Dictionary<string, string> map;
        /// <summary>
        /// Static, so the missing-file message appears at most once per process, however many maps
        /// fail to load.
        /// </summary>
        static private bool errorMessageIssued;

        /// <summary>
        /// Looks for fName first under the user's application-data maps folder, then in the install
        /// directory read from the registry, then in a Maps subfolder of that directory. If none
        /// exists, map stays empty.
        /// </summary>
        public ReadMapFile(string fName)
        {
            map = new Dictionary<string, string>();
            Int32 numRead = 0, bytes;
            String fullName = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + @"\LexisNexis\Maps\" + fName;
            System.IO.FileInfo fi = new System.IO.FileInfo(fullName);

            if (!fi.Exists)
            {
                fullName = Convert.ToString(Microsoft.Win32.Registry.GetValue(@"HKEY_LOCAL_MACHINE\Software\CALROREX\Citrus", "InstallDir", "")) + "\\" + fName;
                fi = new System.IO.FileInfo(fullName);
                if (!fi.Exists)
                {
                    fullName = Convert.ToString(Microsoft.Win32.Registry.GetValue(@"HKEY_LOCAL_MACHINE\Software\CALROREX\Citrus", "InstallDir", "")) + "\\Maps\\" + fName;
                    fi = new System.IO.FileInfo(fullName);
                }
            }

            if (!fi.Exists)
            {
                if (!errorMessageIssued)
                {
                    errorMessageIssued = true;
                    MessageBox.Show("Required data files appear to be missing or corrupt.  For assistance, please contact Customer Support.",
                    "Telbeno® for Microsoft Office®", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
                return;
            }

            bytes = (int)fi.Length;
            String key;
            String value;

            try
            {
                using (System.IO.FileStream fStream = new System.IO.FileStream(fullName, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                using (System.IO.BinaryReader br = new System.IO.BinaryReader(fStream))
                {
                    byte[] pBytes = new byte[bytes];
                    Int32 entries, entrySizeTotal;
                    key_value nextKV;

                    // File layout: an Int32 entry count at offset 0, then the 8-byte entry table
                    // from offset 4. The string area starts at entries*8 + 12; for example, 2
                    // entries place the strings at byte 28.
                    entries = br.ReadInt32();
                    Int32 kvSize = System.Runtime.InteropServices.Marshal.SizeOf(typeof(key_value));
                    entrySizeTotal = entries * kvSize + 3 * 4;
                    numRead = 4;

                    // Skip past the entry table, to the second group of bytes.
                    br.BaseStream.Seek(entrySizeTotal, System.IO.SeekOrigin.Begin);
                    // pBytes index 0 is the first byte of the string area, so the offsets in the
                    // table are relative to that area and not to the file.
                    br.Read(pBytes, 0, bytes - entrySizeTotal);


                    for (int i = 0; i < entries; ++i)
                    {
                        // The stream was moved to the string area above, so it has to seek back
                        // into the table on every entry.
                        br.BaseStream.Seek(numRead, System.IO.SeekOrigin.Begin);
                        nextKV.first = br.ReadInt32();
                        nextKV.second = br.ReadInt32();
                        numRead += kvSize;
                        Int32 end_of_entry;

                        // Each string ends at the next zero byte. If a string has none, IndexOf
                        // returns -1, the length goes negative, GetString throws, and the catch
                        // reports the error while keeping the entries already read.
                        end_of_entry = Array.IndexOf(pBytes, (byte)0, nextKV.first);
                        key = System.Text.Encoding.UTF8.GetString(pBytes, nextKV.first, end_of_entry - nextKV.first);
                        end_of_entry = Array.IndexOf(pBytes, (byte)0, nextKV.second);
                        value = System.Text.Encoding.UTF8.GetString(pBytes, nextKV.second, end_of_entry - nextKV.second);


                        // For duplicate keys, the first occurrence in the table wins.
                        if (!map.ContainsKey(key))
                        {
                            map.Add(key, value);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                MessageBox.Show("In ReadMapFile error reading data file " + fName + " : " + e.Message + "\nFunctionality will be reduced.", "Telbeno® for Microsoft Office®", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }
    }
}
