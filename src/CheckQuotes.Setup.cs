using System;
using Word = Microsoft.Office.Interop.Word;

namespace CitrusFunctionality
{
    public partial class CheckQuotes
    {
        public CheckQuotes(Word.Document oDoc) { throw new NotImplementedException(); }

        private void InitializeVariablesCheckForCitrusCites(Word.Application wdApp) { throw new NotImplementedException(); }
        private void getBookmarksAndStoreInsorted_bookmarks() { throw new NotImplementedException(); }
        private void findAnyQuotesAssociatedWithCites() { throw new NotImplementedException(); }
        private bool fillXlinkMapFromDataProviderCleanOutQuotes() { throw new NotImplementedException(); }
        private void startProcessing() { throw new NotImplementedException(); }
        private void updateCitesStartingAtIndex(int index) { throw new NotImplementedException(); }
        private void btnGetDocument_Click(object sender, EventArgs e) { throw new NotImplementedException(); }
    }
}
