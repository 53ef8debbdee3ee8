using System.ComponentModel;

namespace Zaldato.TopologyEditor.Common
{
    /// <summary>
    /// Base of the editor's models and view models: reports property changes by name.
    /// </summary>
    public abstract class DataAnnotationsViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
