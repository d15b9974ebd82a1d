namespace SimpleFormFramework
{
    /// <summary>Table of authorities preferences; performingInsertTOA is set while a TOA is being inserted.</summary>
    public class TOAPrefForm
    {
        public static bool performingInsertTOA = false;
    }
}
