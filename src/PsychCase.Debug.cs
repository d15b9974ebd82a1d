namespace CitrusFunctionality
{
    public partial class PsychCase
    {
        /// <summary>Debug switch: when on, the cite search traces its steps to the debug output.</summary>
        public bool dbg_me = false;
    }
}
