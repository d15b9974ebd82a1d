using System;

namespace CitrusFunctionality
{
    public partial class UserInteraction
    {
        public void populate(CiteListItem cli) { throw new NotImplementedException(); }
        private void btnUseThis_Click(object sender, EventArgs e) { throw new NotImplementedException(); }
        private void lblGetSuggestedDoc_Click(object sender, EventArgs e) { throw new NotImplementedException(); }
        private void lblSearchLexis_Click(object sender, EventArgs e) { throw new NotImplementedException(); }
    }
}
