namespace CitrusFunctionality
{
    /// <summary>
    /// start and end bound the pages whose text is carried in text, so queries can scan the
    /// document's full text one range at a time.
    /// </summary>
    public class ModifyDocument
    {
        /// <summary>
        /// This is used to return pages of a document for queries that need to examine the
        /// full text of the document
        /// </summary>
        public struct pageRange
        {
            public int start;
            public int end;
            public string text;

            public pageRange(int s, int e, string t)
            {
                start = s;
                end = e;
                text = t;
            }
        }
    }
}
