/*
 * Builds device, port and connection objects through a factory, registers them with one core
 * topology editor, and connects that editor to a WPF view. The data manager creates the core
 * editor and uses that same object as its factory. The tab manager first loads every DLL in the
 * "de" folder beside its own assembly. It then builds the data manager, topology source, view
 * model and control in that order, since each step needs the one before it. Later calls pass
 * status, change-event, update and language settings on to the shared editor.
 */
using System;
using System.Windows.Controls;
using Zaldato.TopologyEditor.Interface;
using Zaldato.TopologyEditor.UI;
using Zaldato.TopologyEditor.UI.ViewModels;
using Zaldato.TopologyEditor.Manager.Interface;
using System.Windows;
using System.Threading;
using System.IO;
using System.Globalization;

namespace Zaldato.TopologyEditor.Manager
{
    /** --------------------------------------------------------------------
    * This class handles data of the topology.
    */
    public class TopologyEditorDataManager : ITopologyEditorDataManager
    {
        private ITopologyEditor topologyEditor;
        private ITopologyFactory topologyFactory;
        private ITopologyEditorInvoke topologyEditorInvoke;

        private string profileName;

        public TopologyEditorDataManager(string profileName, ITopologyEditorInvoke topologyEditorInvoke)
        {
            this.profileName = profileName;
            this.topologyEditorInvoke = topologyEditorInvoke;
            this.TopologyEditor = new Core.TopologyEditor(profileName, this.topologyEditorInvoke);

            // The factory is the editor itself, obtained with an as-cast, so it is null when the
            // editor does not implement ITopologyFactory.
            this.TopologyFactory = this.TopologyEditor as ITopologyFactory;
        }

        public ITopologyEditor TopologyEditor
        {
            get { return this.topologyEditor; }
            private set
            {
                // Assigning the same reference is a no-op; these setters are private and are set
                // only from the constructor.
                if (value == this.topologyEditor)
                {
                    return;
                }

                this.topologyEditor = value;
            }
        }

        public ITopologyFactory TopologyFactory
        {
            get { return this.topologyFactory; }
            private set
            {
                if (value == this.topologyFactory)
                {
                    return;
                }

                this.topologyFactory = value;
            }
        }
        public ITopologyEditorInvoke TopologyEditorInvoke
        {
            get { return this.topologyEditorInvoke; }
            private set
            {
                if (value == this.topologyEditorInvoke)
                {
                    return;
                }

                this.topologyEditorInvoke = value;
            }
        }

        #region Get elements from IDs

        public ITopologyDevice GetDeviceByID(string refID)
        {
            return this.topologyEditor.GetDevice(refID);
        }

        public ITopologyDevicePort GetPortByID(string refID)
        {
            return this.topologyEditor.GetPort(refID);
        }

        public ITopologyConnection GetConnectionByID(string refID)
        {
            return this.topologyEditor.GetConnection(refID);
        }
        #endregion

        #region Create elements

        public ITopologyDevice CreateDevice(string refID, bool isDropped)
        {
            ITopologyDevice newTopologyDevice = null;

            // Without a profile name no type URI can be built, so nothing is created or added and
            // null is returned.
            if (string.IsNullOrEmpty(this.profileName))
            {
                return null;
            }

            // Concatenating an enum uses its name, so profile "P" gives the URI "PDevice";
            // renaming an enum member changes every URI built from it.
            string uri = this.profileName + TypeElement.Device;

            newTopologyDevice = this.TopologyFactory.CreateDevice(uri, refID);
            // The dropped ID is recorded before AddDevice runs, so it is set even if the editor
            // then rejects the device.
            if((isDropped == true)&&(newTopologyDevice != null))
            {
                this.topologyEditor.LastDroppedDeviceID = newTopologyDevice.ID;
            }
            

            if (newTopologyDevice != null)
            {
                // A device the editor refuses is discarded and reported as null, the same as when
                // the factory returns null.
                bool result = this.topologyEditor.AddDevice(newTopologyDevice);
                if (!result)
                {
                    return null;
                }
            }

            return newTopologyDevice;
        }

        public ITopologyDevicePort CreatePort(string refID, string deviceID)
        {
            ITopologyDevicePort newTopologyDevicePort = null;

            if (string.IsNullOrEmpty(this.profileName))
            {
                return newTopologyDevicePort;
            }

            string uri = this.profileName + TypeElement.Port;

            newTopologyDevicePort = this.TopologyFactory.CreateDevicePort(uri, refID);
            
            if (newTopologyDevicePort != null)
            {
                // The port is attached to the device named by deviceID; the editor decides whether
                // that device exists, and a false result turns into null.
                bool result = this.topologyEditor.AddPort(newTopologyDevicePort ,deviceID);
                if (!result)
                {
                    return null;
                }
            }

            return newTopologyDevicePort;
        }

        public ITopologyConnection CreateConnection(string refID, string sourceDeviceID, string sourcePortID, string destinationDeviceID, string destinationPortID)
        {
            ITopologyConnection newTopologyConnection = null;

            if (string.IsNullOrEmpty(this.profileName))
            {
                return newTopologyConnection;
            }

            string uri = this.profileName + TypeElement.Connection;

            newTopologyConnection = this.TopologyFactory.CreateConnection(uri, refID);

            if (newTopologyConnection != null)
            {
                // The port endpoints are set before AddConnection so the editor sees a fully wired
                // connection when it registers it.
                newTopologyConnection.SourcePortID = sourcePortID;
                newTopologyConnection.DestinationPortID = destinationPortID;

                bool result = this.topologyEditor.AddConnection(newTopologyConnection);
                if (!result)
                {
                    return null;
                }
            }

            return newTopologyConnection;
        }
        #endregion

        #region Delete elements

        /// <summary>
        /// Removal goes straight to the editor and reports no result, so a missing ID cannot be
        /// detected here.
        /// </summary>
        public void RemoveConnectionByID(string refID)
        {
           this.topologyEditor.RemoveConnection(refID);
        }

        public void RemoveDeviceByID(string refID)
        {
            this.topologyEditor.RemoveDevice(refID);
        }

        public void RemovePortByID(string refID)
        {
            this.topologyEditor.RemovePort(refID);
        }
        #endregion

        #region Enums

        /// <summary>
        /// Member names serve only as URI suffixes joined to the profile name.
        /// </summary>
        enum TypeElement
        {
            Device,
            Port,
            Connection
        }
        #endregion

    }

    /** --------------------------------------------------------------------
    * This class handles the UI and data of the Topology Tab.
    */
    public class TopologyEditorManager : ITopologyEditorManager
    {
        private ITopologyEditorDataManager topologyEditorDataManager;
        private UserControl topologyControl;
        private ITopologyEditorInvoke topologyEditorInvoke;

        private string profileName;


        private TopologySource topologySource;
        private TopologyEditorViewModel model;
        
        public TopologyEditorManager(string profileName, ITopologyEditorInvoke topologyEditorInvoke)
        {

            // Every DLL in the "de" subfolder next to this assembly is loaded before the editor is
            // built; Directory.GetFiles throws if that folder does not exist.
            AssemblyResolver resolver = new AssemblyResolver();
            string assemblyLocation = Path.GetDirectoryName(this.GetType().Assembly.Location);
            string de = Path.Combine(assemblyLocation, "de");
            var dllFiles = Directory.GetFiles(de, "*.dll");

            foreach(string dllFile in dllFiles)
            {
                resolver.LoadAssemblyFrom(dllFile);
            }

            this.profileName = profileName;
            this.topologyEditorInvoke = topologyEditorInvoke;

            this.topologyEditorDataManager = new TopologyEditorDataManager(this.profileName, this.topologyEditorInvoke);

            // The source receives the same editor and factory instances as the data manager, so
            // changes made through either are seen by both.
            this.topologySource = new TopologySource(this.topologyEditorDataManager.TopologyEditor, this.topologyEditorDataManager.TopologyFactory, this.topologyEditorInvoke);

            this.model = new TopologyEditorViewModel(this.topologySource);

            // The field is typed as UserControl, so the next statement casts it back to assign the
            // view model.
            this.topologyControl = new TopologyEditorControl();

            ((TopologyEditorControl)this.topologyControl).Model = this.model;
        }

        #region ITopologyEditorManager

        public void SetUIParameters(string data)
        {
            // Null or empty data is ignored, and the parameters already in effect are kept.
            if (data == null || data == String.Empty)
            {
                return;
            }

            this.topologySource.SetUIParameters(data);
        }  
        
        public ITopologyEditorDataManager GetTopologyDataManager()
        {
            return this.topologyEditorDataManager;
        }

        public UIElement GetUIControl()
        {
            return this.topologyControl;
        }

        public void ShowMessage(string type, string message)
        {
        }

        public void SetState(E_ONLINE_STATUS state)
        {
            // Status is written to the shared editor, so the view built on the same editor sees
            // the new state.
            this.topologyEditorDataManager.TopologyEditor.Status = state;
        }

        public void DisableChangeEvent(bool disableChangeEvent)
        {
            // The flag is stored on the shared editor, which decides whether change events are
            // raised.
            this.topologyEditorDataManager.TopologyEditor.DisableChangeEvent = disableChangeEvent;
        }
        #endregion


        public void EnableUpdate(bool enableUpdate)
        {
            // Only the editor's AllowUpdate flag is set here; how it is applied is up to the
            // editor.
            this.topologyEditorDataManager.TopologyEditor.AllowUpdate = enableUpdate;
        }

        public void SetUserLevel(USER_LEVEL userLevel)
        {
        }

        public void SetLanguage(int culture)
        {
     
            // The integer is a culture identifier, and CultureInfo throws for one it does not
            // know. Only the calling thread's UI culture changes, after which the view model
            // reloads its resources so the texts follow the new language.
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(culture);
            this.model.UpdateResources();

        }
    }

}
