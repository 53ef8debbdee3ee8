namespace Zaldato.PNIOIsoModuleConfigControl.EventArgs
{
    /// <summary>
    /// Carries the new tri-state value of an item whose TriState changed.
    /// </summary>
    public class TriStateEventArgs : System.EventArgs
    {
        public TriStateEventArgs(bool? triState)
        {
            this.TriState = triState;
        }

        public bool? TriState { get; private set; }
    }
}
