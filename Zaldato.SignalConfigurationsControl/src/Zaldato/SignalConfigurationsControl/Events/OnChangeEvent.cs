using Microsoft.Practices.Prism.Events;

namespace Zaldato.SignalConfigurationsControl.Events
{
    /// <summary>
    /// Published by a row with true after the user changed, split, merged or reset signals; the model tells the host.
    /// </summary>
    public class OnChangeEvent : CompositePresentationEvent<bool>
    {
    }
}
