/*
 * Holds the two endpoints of a connection as IConnectableNode references and raises a property
 * change notification when either end is replaced, so bound views can update.
 */
using Zaldato.TopologyEditor.UI.Interface;

namespace Zaldato.TopologyEditor.UI.ViewModels
{
    /// <summary>
    /// View model of an connection.
    /// </summary>
    public class ConnectionViewModel : UIElementViewModelBase, IConnection
    {
        private IConnectableNode source = null;

        private IConnectableNode destination = null;

        public IConnectableNode Source
        {
            get
            {
                return this.source;
            }
            set
            {
                // Interface references compare by identity, so assigning the same node again
                // raises no notification; null is accepted and clears that end.
                if (this.source != value)
                {
                    this.source = value;
                    RaisePropertyChanged("Source");
                }
            }
        }

        public IConnectableNode Destination
        {
            get
            {
                return this.destination;
            }
            set
            {
                if (this.destination != value)
                {
                    this.destination = value;
                    RaisePropertyChanged("Destination");
                }
            }
        }      
    }
}
