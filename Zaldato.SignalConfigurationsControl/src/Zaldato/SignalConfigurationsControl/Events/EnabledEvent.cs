using Microsoft.Practices.Prism.Events;

namespace Zaldato.SignalConfigurationsControl.Events
{
    /// <summary>
    /// Published by the model when the view is enabled (true) or disabled (false); every row follows it.
    /// </summary>
    public class EnabledEvent : CompositePresentationEvent<bool>
    {
    }
}
