using Zaldato.TopologyEditor.Interface;
using Zaldato.TopologyEditor.Profile.ProfinetIRT.Interface;
using System;
using System.ComponentModel.Composition;

namespace Zaldato.TopologyEditor.Profile.ProfinetIRT
{
    /// <summary>
    /// A cable between two ports. Each import gets its own instance. User edits of the delay
    /// values are reported to the host, as PNPort does for its settings.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export("PNConnection", typeof(ITopologyConnection))]
    public class PNConnection : TopologyElementBase, ITopologyConnection, IPNConnection
    {
        #region Private-Members

        EnumConnectionDelayLength connectionDelayLengthValue;
        double connectionDelayTimeValue;
        string destinationPortID;
        ITopologyEditor editor;
        string message;
        string sourcePortID;
        ITopologyEditorInvoke topologyEditorInvoke;
        #endregion
        #region Public-Members

        [ImportingConstructor]
        public PNConnection(ITopologyEditor editor, ITopologyEditorInvoke topologyEditorInvoke)
        {
            this.editor = editor;
            this.topologyEditorInvoke = topologyEditorInvoke;
        }

        public string SourcePortID
        {
            get { return sourcePortID; }
            set
            {
                if (sourcePortID != value)
                {
                    sourcePortID = value;
                    RaisePropertyChanged("SourcePortID");
                }
            }
        }

        public string DestinationPortID
        {
            get { return destinationPortID; }
            set
            {
                if (destinationPortID != value)
                {
                    destinationPortID = value;
                    RaisePropertyChanged("DestinationPortID");
                }
            }
        }

        /// <summary>
        /// The cable length class; the host answers a change with the delay time it derives.
        /// </summary>
        public EnumConnectionDelayLength ConnectionDelayLengthValue
        {
            get { return connectionDelayLengthValue; }
            set
            {
                if (connectionDelayLengthValue != value)
                {
                    connectionDelayLengthValue = value;
                    RaisePropertyChanged("ConnectionDelayLengthValue");
                    InvokePropertyChanged("ConnectionDelayLengthValue", connectionDelayLengthValue.ToString(), out message);
                }
            }
        }

        /// <summary>
        /// The delay time of the cable; the host answers a change by setting the length class to
        /// "by time".
        /// </summary>
        public double ConnectionDelayTimeValue
        {
            get { return connectionDelayTimeValue; }
            set
            {
                if (connectionDelayTimeValue != value)
                {
                    connectionDelayTimeValue = value;
                    RaisePropertyChanged("ConnectionDelayTimeValue");
                    InvokePropertyChanged("ConnectionDelayTimeValue", connectionDelayTimeValue.ToString(), out message);
                }
            }
        }
        #endregion

        /// <summary>
        /// Reports a new value of a property to the host through topologyEditorInvoke.ChangedConnectionParameter
        /// </summary>
        /// <param name="propertyName">The name of the property</param>
        /// <param name="value">The value of the property</param>
        /// <param name="message">The host's message</param>
        /// <returns>True if the host accepted the value</returns>
        public bool InvokePropertyChanged(string propertyName, object value, out string message)
        {
            message = null;
            if (this.ID == null || propertyName == null
                || this.topologyEditorInvoke == null || this.editor == null)
            {
                throw new ArgumentNullException();
            }

            // While the editor suppresses change events, nothing reaches the host and the change
            // is reported as not approved.
            if (!editor.DisableChangeEvent)
            {
                return this.topologyEditorInvoke.ChangedConnectionParameter(this.ID, propertyName, value, out message);
            }
            return false;
        }
    }
}
