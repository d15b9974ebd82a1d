using System;
using Microsoft.Office.Interop.Word;

namespace CitrusFunctionality
{
    public partial class CCFWorker
    {
        public virtual void search_text_block(Range range, int footnoteIndex) { throw new NotImplementedException(); }

        public virtual void preload_case_data() { throw new NotImplementedException(); }
    }
}
