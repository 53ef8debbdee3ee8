using System.Windows;
using Zaldato.TopologyEditor.Common;

namespace Zaldato.TopologyEditor.UI.ViewModels
{
    /// <summary>
    /// One lane below a row in which connections run sideways. Its view reports the lane's place
    /// and size; changes are raised only for new values, so layout passes settle.
    /// </summary>
    public class ConnectionSlotViewModel : DataAnnotationsViewModel
    {
        private Point topologyCanvasPosition;
        private double height;
        private double width;

        public Point TopologyCanvasPosition
        {
            get { return topologyCanvasPosition; }
            set
            {
                if (topologyCanvasPosition != value)
                {
                    topologyCanvasPosition = value;
                    RaisePropertyChanged("TopologyCanvasPosition");
                }
            }
        }

        public double Height
        {
            get { return height; }
            set
            {
                if (height != value)
                {
                    height = value;
                    RaisePropertyChanged("Height");
                }
            }
        }

        public double Width
        {
            get { return width; }
            set
            {
                if (width != value)
                {
                    width = value;
                    RaisePropertyChanged("Width");
                }
            }
        }
    }
}
