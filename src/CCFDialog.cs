using System.Windows.Forms;

namespace CitrusFunctionality
{
    /// <summary>The Check Cite Format window.</summary>
    public class CCFDialog : Form
    {
    }
}
