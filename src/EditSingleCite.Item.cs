using System;

namespace CitrusFunctionality
{
    public partial class EditSingleCite
    {
        private void createCiteListItem(PsychCite cite) { throw new NotImplementedException(); }
    }
}
