/*
 * Connects a graphical topology editor to a device controller reached through COM, and keeps the
 * editor's data model in step with that controller in both directions. Requests from the editor,
 * such as checking or creating devices and connections or changing a parameter, go to the
 * controller, and a successful change is committed through the base functions. Calls that add,
 * update or remove devices, ports and connections read the controller's data and write it into the
 * editor's model. Init must run before most members do anything, and PrepareToRelease ends that
 * link, after which those members return false or do nothing.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using System.Windows.Markup;
using System.Xml.Linq;
using DTMBaseLib;
using Zaldato.TopologyEditor.Interface;
using Zaldato.TopologyEditor.Manager;
using Zaldato.TopologyEditor.Manager.Interface;
using Zaldato.TopologyEditor.Profile.ProfinetIRT.Interface;
using PNIOControllerInterfaceLib;
using ITopologyConnection = Zaldato.TopologyEditor.Interface.ITopologyConnection;
using ITopologyDevice = Zaldato.TopologyEditor.Interface.ITopologyDevice;
using ITopologyDevicePort = Zaldato.TopologyEditor.Interface.ITopologyDevicePort;
using ITopologyEditorInvoke = Zaldato.TopologyEditor.Interface.ITopologyEditorInvoke;
using ITopologyElement = Zaldato.TopologyEditor.Interface.ITopologyElement;

namespace Zaldato.TopologyEditor.PNIO.UI
{
    /// <summary>
    /// Is given to the editor manager as its callback object and also holds the controller-side
    /// entry points, so the same instance serves both directions. Every model write made from
    /// controller data sits between DisableChangeEvent(true) and DisableChangeEvent(false), so it
    /// runs with the manager's change events switched off.
    /// </summary>
    public class TopoEditWrapper : ITopologyEditorInvoke, IDtmTopologyEditorInvoke
    {
        /// <summary>
        /// Controller interface reached over COM. It is null until Init and again after
        /// PrepareToRelease, and almost every method checks it first.
        /// </summary>
        private IDtmTopologyEditorCtrl dtmTopologyEditorCtrl;
        /// <summary>
        /// Model of devices, ports and connections, taken from the editor manager in the
        /// constructor. Lookups and creation by ID go through it.
        /// </summary>
        private ITopologyEditorDataManager topologyEditorDataManager;
        /// <summary>
        /// Owns the editor UI and the change-event switch used around model writes.
        /// </summary>
        private ITopologyEditorManager topologyEditorManager;
        /// <summary>
        /// Supplies Commit, which is called only after the controller accepts a parameter change.
        /// </summary>
        private IDtmBaseFunctions dtmBaseFunction;
        /// <summary>
        /// Owner window passed to Help.ShowHelp in CallHelp.
        /// </summary>
        private Control parentControl;

        /// <summary>
        /// Builds the editor manager with the "PN" key and this instance as its callback, then
        /// takes its data manager. Any exception from construction reaches the caller.
        /// </summary>
        public TopoEditWrapper(Control parent)
        {
            try
            {
                topologyEditorManager = new TopologyEditorManager("PN", this);
                topologyEditorDataManager = topologyEditorManager.GetTopologyDataManager();
                parentControl = parent;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Stores the controller and base-function references. Until this runs, the guarded methods
        /// treat the wrapper as unconnected.
        /// </summary>
        public void Init(IDtmTopologyEditorCtrl dtmTopologyInterface, IDtmBaseFunctions dtmBaseFunction)
        {
            dtmTopologyEditorCtrl = dtmTopologyInterface;
            this.dtmBaseFunction = dtmBaseFunction;
        }

        /// <summary>
        /// Turns change events off and leaves them off, releases the COM reference if the
        /// controller is a COM object, and clears the field so later calls take the null-controller
        /// path.
        /// </summary>
        public void PrepareToRelease()
        {
            topologyEditorManager.DisableChangeEvent(true);

            if (Marshal.IsComObject(dtmTopologyEditorCtrl))
            {
                Marshal.ReleaseComObject(dtmTopologyEditorCtrl);
            }
            dtmTopologyEditorCtrl = null;
        }

        /// <summary>
        /// Returns the editor manager's UI control for hosting.
        /// </summary>
        public UIElement UserInterfaceCreator()
        {
            return topologyEditorManager.GetUIControl();
        }

        /// <summary>
        /// Asks the controller whether two ports can be linked. Without a controller the answer is
        /// false, and exceptions from the controller reach the caller.
        /// </summary>
        public bool CanCreateConnection(string sourceDeviceRefID, string sourcePortRefID, string destinationDeviceRefID,
            string destinationPortRefID)
        {
            if (dtmTopologyEditorCtrl == null)
            {
                return false;
            }

            var result = false;

            try
            {
                dtmTopologyEditorCtrl.CanCreateConnection(sourceDeviceRefID, sourcePortRefID, destinationDeviceRefID,
                    destinationPortRefID, out result);
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return result;
        }

        /// <summary>
        /// Parses a catalog entry and asks the controller only when its bus category matches one
        /// fixed ID. Any other category, a missing element or attribute, or a first child that is
        /// not an element ends in false, because every exception is caught.
        /// </summary>
        public bool CanCreateDevice(string xmlData)
        {
            if (dtmTopologyEditorCtrl == null)
            {
                return false;
            }

            var result = false;
            try
            {
                // Namespaces of the catalog XML. The progId attribute is on the root, and the
                // version and bus category are under the root's first child node.
                XNamespace xnsSyCon = "x-schema:SyConDataTypesSchema.xml";
                XNamespace xnsFdtDataTypes = "x-schema:FDTDataTypesSchema.xml";

                var catalogEntry = XElement.Parse(xmlData);
                var progId = catalogEntry.Attribute(xnsSyCon + "progId").Value;
                // The cast assumes the first child node is an element. A leading comment or text
                // node throws InvalidCastException and gives false.
                var version = ((XElement) catalogEntry.FirstNode).Element(xnsFdtDataTypes + "VersionInformation").Attribute("name")
                    .Value;
                var catId = ((XElement) catalogEntry.FirstNode).Element(xnsSyCon + "SBusCat")
                    .Element(xnsFdtDataTypes + "BusCategory").Attribute("busCategory").Value;

                if (catId == "DFC98364-DAB8-493B-BB92-23B3F92FEBCD" && dtmTopologyEditorCtrl != null)
                {
                    dtmTopologyEditorCtrl.CanCreateDevice(progId, version, out result);
                }
            }
            catch (Exception ex)
            {
                ex.ToString();
            }

            return result;
        }

        /// <summary>
        /// Forwards the removal check to the controller. The model is not touched here.
        /// </summary>
        public bool CanRemoveConnection(string refID)
        {
            if (dtmTopologyEditorCtrl == null)
            {
                return false;
            }

            var result = false;
            dtmTopologyEditorCtrl.CanRemoveConnection(refID, out result);
            return result;
        }

        /// <summary>
        /// Same pattern as CanRemoveConnection, for devices.
        /// </summary>
        public bool CanRemoveDevice(string refID)
        {
            if (dtmTopologyEditorCtrl == null)
            {
                return false;
            }

            var result = false;
            dtmTopologyEditorCtrl.CanRemoveDevice(refID, out result);
            return result;
        }

        /// <summary>
        /// Applies one connection property through the controller. On success it refreshes the
        /// dependent property in the model and commits. Unknown property names return true without
        /// doing anything, and exceptions give false with errorMessage left empty.
        /// </summary>
        public bool ChangedConnectionParameter(string refConnectionID, string propertyName, object value,
            out string errorMessage)
        {
            errorMessage = string.Empty;
            if (dtmTopologyEditorCtrl == null)
            {
                errorMessage = "Bad pointer!";
                return false;
            }

            try
            {
                switch (propertyName)
                {
                    case "ConnectionDelayLengthValue":
                        // Converts the UI value to the editor's enum, then casts it to the
                        // controller's enum. The cast keeps the numeric value, so both enums must
                        // use the same values.
                        var enumCableLength =
                            TopoEditHelper.ConvertEnum<Zaldato.TopologyEditor.Profile.ProfinetIRT.Interface.EnumConnectionDelayLength>(value);
                        var length =
                            (PNIOControllerInterfaceLib.EnumConnectionDelayLength) enumCableLength;
                        var result = dtmTopologyEditorCtrl.SetConnectionDelayLengthValue(refConnectionID, length);
                        if (result)
                        {
                            var delayLength = PNIOControllerInterfaceLib.EnumConnectionDelayLength.eCableLengthUndefined;
                            uint delayTime = 0;
                            PNIOControllerInterfaceLib.EnumConnectionDelayLength[] possValues;
                            // Reads back the delay time the controller derived from the new length
                            // so the model shows the controller's value and not a stale one.
                            dtmTopologyEditorCtrl.GetConnectionInfo(refConnectionID, out possValues, out delayLength,
                                out delayTime);
                            // The as-cast gives null for a connection that is not an
                            // IPNConnection, so the assignment below needs the PN profile model.
                            var connection = topologyEditorDataManager.GetConnectionByID(refConnectionID);
                            var pnConnection = connection as IPNConnection;
                            topologyEditorManager.DisableChangeEvent(true);
                            // The controller reports time as an integer that is divided by 1000
                            // here, for example 1500 becomes 1.5. ConnectionDelayTimeValue below
                            // multiplies it back.
                            pnConnection.ConnectionDelayTimeValue = Convert.ToDouble(delayTime)/1000.0;
                            topologyEditorManager.DisableChangeEvent(false);

                            dtmBaseFunction.Commit();
                        }
                        else
                        {
                            errorMessage = "Unknown error!";
                        }

                        return result;
                    case "ConnectionDelayTimeValue":
                        // Turns a comma decimal separator into a point and parses with the
                        // invariant culture, so "1,5" and "1.5" both give 1.5.
                        var strtime = value.ToString();
                        strtime = strtime.Replace(",", ".");
                        var dtime = Convert.ToDouble(strtime, System.Globalization.CultureInfo.InvariantCulture);
                        var dblTime = dtime*1000.0;
                        // 1.5 * 1000 gives 1500. Convert.ToUInt32 rounds fractions to the nearest
                        // integer, with ties going to even, and a negative value throws
                        // OverflowException, which the catch turns into false.
                        var time = Convert.ToUInt32(dblTime);
                        var delayTimeResult = dtmTopologyEditorCtrl.SetConnectionDelayTime(refConnectionID, time);
                        if (delayTimeResult)
                        {
                            var connection = topologyEditorDataManager.GetConnectionByID(refConnectionID);
                            var pnConnection = connection as IPNConnection;
                            topologyEditorManager.DisableChangeEvent(true);
                            // Once an explicit time is set, the model's length is marked as
                            // derived from time so the two properties agree.
                            pnConnection.ConnectionDelayLengthValue =
                                Zaldato.TopologyEditor.Profile.ProfinetIRT.Interface.EnumConnectionDelayLength.eCableLengthByTime;
                            topologyEditorManager.DisableChangeEvent(false);

                            dtmBaseFunction.Commit();
                        }
                        else
                        {
                            errorMessage = "Unknown error!";
                        }

                        return delayTimeResult;
                }
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Applies one device property through the controller and commits on success. Each failure
        /// sets its own message, and property names not listed return true with no action.
        /// </summary>
        public bool ChangedDeviceParameter(string refDeviceID, string propertyName, object value,
            out string errorMessage)
        {
            errorMessage = string.Empty;
            if (dtmTopologyEditorCtrl == null)
            {
                errorMessage = "Bad pointer!";
                return false;
            }

            switch (propertyName)
            {
                case "NameOfStation":
                    // The direct casts expect a string, and any other type throws to the caller
                    // because this method has no catch.
                    var nameOfStation = (string) value;
                    var nameOfStationResult =
                        dtmTopologyEditorCtrl.SetNameOfStation(refDeviceID, nameOfStation);
                    if (nameOfStationResult)
                    {
                        dtmBaseFunction.Commit();
                    }
                    else
                    {
                        errorMessage = "Domain name contains invalid characters!";
                    }

                    return nameOfStationResult;
                case "Name":
                    var name = (string) value;
                    var setNameResult = dtmTopologyEditorCtrl.SetSymbolicName(refDeviceID, name);

                    if (setNameResult)
                        dtmBaseFunction.Commit();
                    else
                    {
                        errorMessage = "Invalid name!";
                    }
                    return setNameResult;

                case "ActiveIrtSyncRole":
                    // Converted between the editor and controller enums by numeric value, as in
                    // the connection delay case.
                    var role = TopoEditHelper.ConvertEnum<Zaldato.TopologyEditor.Profile.ProfinetIRT.Interface.EnumIrtSyncRoleTypes>(value);
                    var controllerIrtRole =
                        (PNIOControllerInterfaceLib.EnumIrtSyncRoleTypes) role;
                    var irtResult = dtmTopologyEditorCtrl.SetActiveIrtSyncRole(refDeviceID, controllerIrtRole);
                    if (irtResult)
                        dtmBaseFunction.Commit();
                    else
                    {
                        errorMessage = "Unknown error!";
                    }
                    return irtResult;
                case "SyncDomainName":
                    var syncDomainName = (string) value;
                    var setSyncDomainNameResult = dtmTopologyEditorCtrl.SetSyncDomainName(refDeviceID, syncDomainName);
                    if (setSyncDomainNameResult)
                        dtmBaseFunction.Commit();
                    else
                    {
                        errorMessage = "Unknown error!";
                    }
                    return setSyncDomainNameResult;
                // Sets the ring role and then updates the ring flag of the device's ports. A
                // refused role returns false before any port is changed.
                case "ActiveMrpRole":

                    var mrprole = TopoEditHelper.ConvertEnum<Zaldato.TopologyEditor.Profile.ProfinetIRT.Interface.EnumMrpRoleTypes>(value);
                    var controllerMrpRole =
                        (PNIOControllerInterfaceLib.EnumMrpRoleTypes) mrprole;
                    var mrpResult = dtmTopologyEditorCtrl.SetActiveMrpRole(refDeviceID, controllerMrpRole);
                    if (mrpResult)
                        dtmBaseFunction.Commit();
                    else
                    {
                        errorMessage = "Unknown error!";
                        return false;
                    }

                    var useMrpRing = false;

                    // Only the client and manager roles put ports into the ring. Any other role,
                    // for example disabled, clears the flag.
                    if ((controllerMrpRole == PNIOControllerInterfaceLib.EnumMrpRoleTypes.eMrpClient) ||
                        (controllerMrpRole == PNIOControllerInterfaceLib.EnumMrpRoleTypes.eMrpManager))
                    {
                        useMrpRing = true;
                    }

                    string pportlist;
                    // The controller returns port IDs as one comma-separated string, and empty
                    // entries are dropped, so "p1,,p2" gives two IDs.
                    dtmTopologyEditorCtrl.GetDevicePorts(refDeviceID, out pportlist);
                    var splitedPorts = pportlist.Split(new[] {','}, StringSplitOptions.RemoveEmptyEntries);

                    foreach (var id in splitedPorts)
                    {
                        string portName;
                        bool mrpDefaultPort;
                        bool mrpPortInRing;
                        string description;
                        bool disablePort;
                        PNIOControllerInterfaceLib.EnumMediaTypes mediaType;
                        bool disablePortSupported;
                        bool MrpSupported;
                        bool portMonitoring;

                        dtmTopologyEditorCtrl.GetPortInfo(refDeviceID, id, out portName, out MrpSupported,
                            out mrpPortInRing,
                            out description, out mrpDefaultPort, out mediaType, out disablePort, out disablePortSupported,
                            out portMonitoring);
                        // Only ports the controller reports as default ring ports get the flag.
                        // The others keep their current value, and ports missing from the model or
                        // not IPNPort are skipped.
                        if (mrpDefaultPort)
                        {
                            var mrpport = topologyEditorDataManager.GetPortByID(id);

                            var ipnPort = mrpport as IPNPort;

                            if (ipnPort != null)
                            {
                                // This write is not wrapped in DisableChangeEvent, unlike the
                                // model writes in the Add and Update methods.
                                ipnPort.MrpPortInRing = useMrpRing;
                            };

                        }
                    };

                    return mrpResult;

                case "MrpDomainName":
                    var mrpDomainName = (string)value;
                    var setMrpDomainNameResult = dtmTopologyEditorCtrl.SetMrpDomainName(refDeviceID, mrpDomainName);
                    if (setMrpDomainNameResult)
                    {
                        dtmBaseFunction.Commit();
                    }
                    else
                    {
                        errorMessage = "Domain name contains invalid characters!";
                    }

                    return setMrpDomainNameResult;

            }
            

            return true;
        }

        /// <summary>
        /// Applies one port property through the controller, keyed by both device and port ID, and
        /// commits on success. Unknown names return true.
        /// </summary>
        public bool ChangedPortParameter(string refPortID, string refDeviceID, string propertyName, object value,
            out string errorMessage)
        {
            errorMessage = string.Empty;
            if (dtmTopologyEditorCtrl == null)
            {
                errorMessage = "Bad pointer!";
                return false;
            }

            switch (propertyName)
            {
                case "DisablePort":
                    // bool.Parse on the value's text accepts "True" or "false" in any case and
                    // throws FormatException for anything else, including for a null value; the
                    // exception is not caught here.
                    var disablePort = bool.Parse(value.ToString());
                    var disablePortResult = dtmTopologyEditorCtrl.SetDisablePort(refDeviceID, refPortID, disablePort);
                    if (disablePortResult)
                        dtmBaseFunction.Commit();
                    else
                    {
                        errorMessage = "Unknown error!";
                    }
                    return disablePortResult;
                case "MrpPortInRing":
                    var mrpInRing = bool.Parse(value.ToString());
                    var mrpInRingResult = dtmTopologyEditorCtrl.SetMrpPortInRing(refDeviceID, refPortID, mrpInRing);
                    if (mrpInRingResult)
                        dtmBaseFunction.Commit();
                    else
                    {
                        errorMessage = "Unknown error!";
                    }
                    return mrpInRingResult;
                case "PortMonitoring":
                    var monitoring = bool.Parse(value.ToString());
                    var monitoringResult = dtmTopologyEditorCtrl.SetPortMonitoring(refDeviceID, refPortID, monitoring);
                    if (monitoringResult)
                        dtmBaseFunction.Commit();
                    else
                    {
                        errorMessage = "Unknown error!";
                    }
                    return monitoringResult;
            }

            return true;
        }

        /// <summary>
        /// Asks the controller to create the link. Any exception gives false. This method does not
        /// add the connection to the model; AddConnection builds model connections.
        /// </summary>
        public bool CreateConnection(string sourceDeviceRefID, string sourcePortRefID, string destinationDeviceRefID,
            string destinationPortRefID)
        {
            if (dtmTopologyEditorCtrl == null)
            {
                return false;
            }

            var result = false;
            try
            {
                dtmTopologyEditorCtrl.CreateConnection(sourceDeviceRefID, sourcePortRefID, destinationDeviceRefID,
                    destinationPortRefID, out result);
            }
            catch (Exception)
            {
            }

            return result;
        }

        /// <summary>
        /// Reads progId and version the same way as CanCreateDevice but without the bus category
        /// check. The model is not changed here; AddDevice builds model devices.
        /// </summary>
        public bool CreateDevice(string xmlData)
        {
            if (dtmTopologyEditorCtrl == null)
            {
                return false;
            }

            var result = false;
            try
            {
                XNamespace xnsSyCon = "x-schema:SyConDataTypesSchema.xml";
                XNamespace xnsFdtDataTypes = "x-schema:FDTDataTypesSchema.xml";

                var catalogEntry = XElement.Parse(xmlData);
                var progId = catalogEntry.Attribute(xnsSyCon + "progId").Value;
                var version = ((XElement) catalogEntry.FirstNode).Element(xnsFdtDataTypes + "VersionInformation").Attribute("name")
                    .Value;

                dtmTopologyEditorCtrl.CreateDevice(progId, version, out result);
            }
            catch (Exception ex)
            {
                ex.ToString();
            }

            return result;
        }

        /// <summary>
        /// The model entry is removed only after the controller reports success, so a refused
        /// removal leaves both sides unchanged.
        /// </summary>
        public void RemoveConnection(string refID)
        {
            if (dtmTopologyEditorCtrl == null)
            {
                return;
            }

            bool result = false;
            dtmTopologyEditorCtrl.RemoveConnection(refID, out result);
            if (result)
            {
                topologyEditorDataManager.RemoveConnectionByID(refID);
            }
        }

        /// <summary>
        /// Same two-step removal as RemoveConnection, for devices.
        /// </summary>
        public void RemoveDevice(string refID)
        {
            if (dtmTopologyEditorCtrl == null)
            {
                return;
            }

            bool result = false;
            dtmTopologyEditorCtrl.RemoveDevice(refID, out result);
            if (result)
            {
                topologyEditorDataManager.RemoveDeviceByID(refID);
            }
        }

        /// <summary>
        /// Explicit implementation used by the controller side. It passes UI settings into the
        /// editor manager, the opposite direction of ITopologyEditorInvoke.SetUIParameters below.
        /// </summary>
        void IDtmTopologyEditorInvoke.SetUiParameters(string data)
        {
            topologyEditorManager.SetUIParameters(data);
        }

        /// <summary>
        /// Opens the help file the controller names. Nothing is shown if that path does not point
        /// to an existing file.
        /// </summary>
        public void CallHelp()
        {
            if (dtmTopologyEditorCtrl == null)
            {
                return;
            }

            var filepath = dtmTopologyEditorCtrl.GetHelp();
            if (System.IO.File.Exists(filepath))
            {
                Help.ShowHelp(parentControl, filepath);
            }
        }

        /// <summary>
        /// Translates the editor's message box options into the controller's message box call and
        /// maps the answer back. Without a controller it returns Cancel without showing anything.
        /// </summary>
        public EnumMessageBoxResult MessageBoxShow(string messageBoxText, string caption,
            EnumMessageBoxButton button, EnumMessageBoxImage image)
        {
            if (dtmTopologyEditorCtrl == null)
            {
                return EnumMessageBoxResult.Cancel;
            }

            // Button sets not listed fall back to a single OK button with OK as the default.
            var ifdtmMessageBox = ENUM_MSG_BUTTON.FDT_MB_OK;
            var ifdtmMessageBoxDefault = ENUM_MSG_DEFAULT.FDT_MB_DEF_OK;
            switch (button)
            {
                case EnumMessageBoxButton.OK:
                    ifdtmMessageBox = ENUM_MSG_BUTTON.FDT_MB_OK;
                    ifdtmMessageBoxDefault = ENUM_MSG_DEFAULT.FDT_MB_DEF_OK;
                    break;
                case EnumMessageBoxButton.OKCancel:
                    ifdtmMessageBox = ENUM_MSG_BUTTON.FDT_MB_OKCANCEL;
                    ifdtmMessageBoxDefault = ENUM_MSG_DEFAULT.FDT_MB_DEF_OK;
                    break;
                // Yes/No sets default to Yes. OK sets default to OK.
                case EnumMessageBoxButton.YesNo:
                    ifdtmMessageBox = ENUM_MSG_BUTTON.FDT_MB_YESNO;
                    ifdtmMessageBoxDefault = ENUM_MSG_DEFAULT.FDT_MB_DEF_YES;
                    break;
                case EnumMessageBoxButton.YesNoCancel:
                    ifdtmMessageBox = ENUM_MSG_BUTTON.FDT_MB_YESNOCANCEL;
                    ifdtmMessageBoxDefault = ENUM_MSG_DEFAULT.FDT_MB_DEF_YES;
                    break;
            }

            // Images not listed fall back to the information icon. Error maps to the stop icon and
            // Warning to the exclamation icon.
            var ifdtmMessageBoxImage = ENUM_MSG_ICON.FDT_MB_ICONINFORMATION;
            switch (image)
            {
                case EnumMessageBoxImage.Information:
                    ifdtmMessageBoxImage = ENUM_MSG_ICON.FDT_MB_ICONINFORMATION;
                    break;
                case EnumMessageBoxImage.Question:
                    ifdtmMessageBoxImage = ENUM_MSG_ICON.FDT_MB_ICONQUESTION;
                    break;
                case EnumMessageBoxImage.Error:
                    ifdtmMessageBoxImage = ENUM_MSG_ICON.FDT_MB_ICONSTOP;
                    break;
                case EnumMessageBoxImage.Warning:
                    ifdtmMessageBoxImage = ENUM_MSG_ICON.FDT_MB_ICONEXCLAMATION;
                    break;
            }

            var result = dtmTopologyEditorCtrl.MessageBoxShow(messageBoxText, caption, ifdtmMessageBox, ifdtmMessageBoxDefault,
                ifdtmMessageBoxImage);

            // Any controller result not listed, like the explicit no-button result, maps to None.
            var messageBoxResult = EnumMessageBoxResult.None;

            switch (result)
            {
                case ENUM_MSG_RESULT.FDT_MB_RES_OK:
                    messageBoxResult = EnumMessageBoxResult.OK;
                    break;
                case ENUM_MSG_RESULT.FDT_MB_RES_YES:
                    messageBoxResult = EnumMessageBoxResult.Yes;
                    break;
                case ENUM_MSG_RESULT.FDT_MB_RES_NO:
                    messageBoxResult = EnumMessageBoxResult.No;
                    break;
                case ENUM_MSG_RESULT.FDT_MB_RES_CANCEL:
                    messageBoxResult = EnumMessageBoxResult.Cancel;
                    break;
                case ENUM_MSG_RESULT.FDT_MB_RES_NOBUTTON:
                    messageBoxResult = EnumMessageBoxResult.None;
                    break;
            }

            return messageBoxResult;
        }

        /// <summary>
        /// Hands the device ID to the controller so it opens that device's configuration.
        /// </summary>
        public void OpenDTMConfiguration(string deviceID)
        {
            if (dtmTopologyEditorCtrl == null)
            {
                return;
            }

            dtmTopologyEditorCtrl.OpenDTMConfiguration(deviceID);
        }

        /// <summary>
        /// Builds the model connection for a connection the controller already holds. It reads the
        /// endpoints, creates the model entry, then copies the delay settings.
        /// </summary>
        public void AddConnection(string connectionId)
        {
            if (dtmTopologyEditorCtrl == null)
            {
                return;
            }

            string sourceDeviceRefID;
            string sourcePortRefID;
            string destinationDeviceRefID;
            string destinationPortRefID;

            dtmTopologyEditorCtrl.GetConnectionEndpoints(connectionId, out sourceDeviceRefID, out sourcePortRefID,
                out destinationDeviceRefID, out destinationPortRefID);

            // The endpoint port IDs are expected to exist in the model already, so ports are
            // normally added before their connections.
            var connection = topologyEditorDataManager.CreateConnection(connectionId, sourceDeviceRefID,
                sourcePortRefID, destinationDeviceRefID, destinationPortRefID);

            PNIOControllerInterfaceLib.EnumConnectionDelayLength[] possValues;
            PNIOControllerInterfaceLib.EnumConnectionDelayLength delayLength;
            uint delayTime = 0;
            dtmTopologyEditorCtrl.GetConnectionInfo(connectionId, out possValues, out delayLength,
                out delayTime);
            topologyEditorManager.DisableChangeEvent(true);
            // Name and description are always blank for connections built here.
            connection.Description = string.Empty;
            connection.Name = string.Empty;
            var pnConnection = connection as IPNConnection;
            // Length is cast by numeric value, and time is divided by 1000 as in
            // ChangedConnectionParameter, for example 250 becomes 0.25.
            pnConnection.ConnectionDelayLengthValue =
                (Zaldato.TopologyEditor.Profile.ProfinetIRT.Interface.EnumConnectionDelayLength) delayLength;
            pnConnection.ConnectionDelayTimeValue = Convert.ToDouble(delayTime)/1000.0;
            topologyEditorManager.DisableChangeEvent(false);
        }

        /// <summary>
        /// Builds a model device and all its ports from the controller's data. droppedDevice is
        /// passed to CreateDevice unchanged. An empty port list creates the device with no ports.
        /// </summary>
        public void AddDevice(string deviceId, string portIdList, bool droppedDevice)
        {
            if (dtmTopologyEditorCtrl == null)
            {
                return;
            }

            var name = string.Empty;
            var type = string.Empty;
            var description = string.Empty;

            var nameOfStation = string.Empty;
            var ipAdress = string.Empty;
            var graphicPath = string.Empty;
            var irtSupported = false;
            var irtSyncRulesMask = (ushort) 0;
            var activeIrtSyncRole = PNIOControllerInterfaceLib.EnumIrtSyncRoleTypes.eRT_Unsync;
            var syncDomainName = string.Empty;
            var supportedMrpRolesMask = (ushort) 0;
            var activeMrpRole = PNIOControllerInterfaceLib.EnumMrpRoleTypes.eMrpDisabled;
            var mrpDomainName = string.Empty;

            // All device fields come from one controller call, and the defaults above are replaced
            // by the out values.
            dtmTopologyEditorCtrl.GetDeviceInfo(deviceId, out name, out type, out description, out nameOfStation,
                out ipAdress, out graphicPath, out irtSupported, out irtSyncRulesMask, out activeIrtSyncRole,
                out syncDomainName, out supportedMrpRolesMask, out activeMrpRole, out mrpDomainName);

            topologyEditorManager.DisableChangeEvent(true);

            var device = topologyEditorDataManager.CreateDevice(deviceId, droppedDevice);

            device.Name = name;
            device.Type = type;
            device.Description = description;
            device.GraphicPath = graphicPath;

            // The profile fields need the PN device type. The as-cast gives null for any other
            // model device type.
            var pnDevice = device as IPNDevice;
            pnDevice.NameOfStation = nameOfStation;
            pnDevice.IpAddress = ipAdress;

            pnDevice.IrtSupported = irtSupported;
            // The role masks are copied as raw ushort bit masks without decoding.
            pnDevice.SupportedIrtSyncRulesMask = irtSyncRulesMask;
            pnDevice.ActiveIrtSyncRole =
                (Zaldato.TopologyEditor.Profile.ProfinetIRT.Interface.EnumIrtSyncRoleTypes) activeIrtSyncRole;
            pnDevice.SyncDomainName = syncDomainName;
            pnDevice.SupportedMrpRolesMask = supportedMrpRolesMask;
            pnDevice.ActiveMrpRole =
                (Zaldato.TopologyEditor.Profile.ProfinetIRT.Interface.EnumMrpRoleTypes) activeMrpRole;
            pnDevice.MrpDomainName = mrpDomainName;

            if (portIdList.Length != 0)
            {
                // Split without removing empty entries, unlike ActiveMrpRole, so "p1,,p2" also
                // asks about an empty port ID.
                var listOfPortId = portIdList.Split(',');

                foreach (var portId in listOfPortId)
                {
                    var portName = string.Empty;
                    var mrpSupport = false;
                    var MrpPortInRing = false;
                    var mrpDefault = false;
                    var mediaType = PNIOControllerInterfaceLib.EnumMediaTypes.eCupper;
                    var disablePort = false;
                    var disablePortSupported = false;
                    var portDescription = string.Empty;
                    var portMonitoring = false;

                    dtmTopologyEditorCtrl.GetPortInfo(deviceId, portId, out portName, out mrpSupport,
                        out MrpPortInRing, out portDescription, out mrpDefault, out mediaType, out disablePort,
                        out disablePortSupported, out portMonitoring);


                    var port = topologyEditorDataManager.CreatePort(portId, deviceId);

                    port.Name = portName;
                    // The controller's port description is read but the model description is
                    // always set blank.
                    port.Description = string.Empty;

                    var pnPort = port as IPNPort;
                    pnPort.MediaType = (Zaldato.TopologyEditor.Profile.ProfinetIRT.Interface.EnumMediaTypes) mediaType;
                    // Same as mrpSupport || mrpDefault: a port counts as ring-capable if either
                    // flag is set, for example supported=false and default=true gives true.
                    // AddPort and UpdatePort copy mrpSupport alone.
                    pnPort.MrpSupported = mrpSupport ? mrpSupport : mrpDefault;
                    pnPort.MrpPortInRing = MrpPortInRing;
                    pnPort.MrpDefaultPort = mrpDefault;
                    pnPort.DisablePort = disablePort;
                    pnPort.DisablePortSupported = disablePortSupported;
                    pnPort.PortMonitoring = portMonitoring;
                }
            }

            topologyEditorManager.DisableChangeEvent(false);
        }

        /// <summary>
        /// Removes the device from the model only. There is no null-controller check, so it works
        /// before Init and after release.
        /// </summary>
        public void DeleteDevice(string deviceId)
        {
            topologyEditorDataManager.RemoveDeviceByID(deviceId);
        }

        /// <summary>
        /// Model-only removal, like DeleteDevice.
        /// </summary>
        public void DeleteConnection(string bstrConnectionId)
        {
            topologyEditorDataManager.RemoveConnectionByID(bstrConnectionId);
        }

        /// <summary>
        /// Forwards the language code to the editor manager.
        /// </summary>
        public void SetLanguage(int lcid)
        {
            topologyEditorManager.SetLanguage(lcid);
        }

        public void SetState(E_ONLINE_STATUS bstrState)
        {
        }

        /// <summary>
        /// Explicit implementation used by the editor. It sends UI settings out to the controller,
        /// the opposite of IDtmTopologyEditorInvoke.SetUiParameters.
        /// </summary>
        void ITopologyEditorInvoke.SetUIParameters(string bstrUiParameter)
        {
            if (dtmTopologyEditorCtrl == null)
            {
                return;
            }

            dtmTopologyEditorCtrl.SetUiParameters(bstrUiParameter);
        }

        public void ShowMessage(string bstrMessage1, string bstrMessage2)
        {
        }

        /// <summary>
        /// Refreshes an existing model device from the controller with the same fields AddDevice
        /// copies. Ports are left alone, and the device must already be in the model for the writes
        /// to work.
        /// </summary>
        public void UpdateDevice(string deviceId)
        {
            if (dtmTopologyEditorCtrl == null)
            {
                return;
            }

            var name = string.Empty;
            var type = string.Empty;
            var description = string.Empty;

            var nameOfStation = string.Empty;
            var ipAdress = string.Empty;
            var graphicPath = string.Empty;
            var irtSupported = false;
            var irtSyncRulesMask = (ushort) 0;
            var activeIrtSyncRole = PNIOControllerInterfaceLib.EnumIrtSyncRoleTypes.eRT_Unsync;
            var syncDomainName = string.Empty;
            var supportedMrpRolesMask = (ushort) 0;
            var activeMrpRole = PNIOControllerInterfaceLib.EnumMrpRoleTypes.eMrpDisabled;
            var mrpDomainName = string.Empty;

            dtmTopologyEditorCtrl.GetDeviceInfo(deviceId, out name, out type, out description, out nameOfStation,
                out ipAdress, out graphicPath, out irtSupported, out irtSyncRulesMask, out activeIrtSyncRole,
                out syncDomainName, out supportedMrpRolesMask, out activeMrpRole, out mrpDomainName);

            topologyEditorManager.DisableChangeEvent(true);

            var device = topologyEditorDataManager.GetDeviceByID(deviceId);

            device.Name = name;
            device.Type = type;
            device.Description = description;
            device.GraphicPath = graphicPath;

            var pnDevice = device as IPNDevice;
            pnDevice.NameOfStation = nameOfStation;
            pnDevice.IpAddress = ipAdress;

            pnDevice.IrtSupported = irtSupported;
            pnDevice.SupportedIrtSyncRulesMask = irtSyncRulesMask;
            pnDevice.ActiveIrtSyncRole =
                (Zaldato.TopologyEditor.Profile.ProfinetIRT.Interface.EnumIrtSyncRoleTypes) activeIrtSyncRole;
            pnDevice.SyncDomainName = syncDomainName;
            pnDevice.SupportedMrpRolesMask = supportedMrpRolesMask;
            pnDevice.ActiveMrpRole =
                (Zaldato.TopologyEditor.Profile.ProfinetIRT.Interface.EnumMrpRoleTypes) activeMrpRole;
            pnDevice.MrpDomainName = mrpDomainName;

            topologyEditorManager.DisableChangeEvent(false);
        }

        /// <summary>
        /// Turns change events back on; paired with EventBeforeGUIConnected.
        /// </summary>
        public void EventAfterGUIConnected()
        {
            topologyEditorManager.DisableChangeEvent(false);
        }

        /// <summary>
        /// Turns change events off for the time the GUI is being connected, until
        /// EventAfterGUIConnected.
        /// </summary>
        public void EventBeforeGUIConnected()
        {
            topologyEditorManager.DisableChangeEvent(true);
        }

        /// <summary>
        /// Adds one port to an existing model device using the same field mapping as AddDevice,
        /// except MrpSupported is copied as reported.
        /// </summary>
        public void AddPort(string deviceId, string portId)
        {
            if (dtmTopologyEditorCtrl == null)
            {
                return;
            }

            topologyEditorManager.DisableChangeEvent(true);

            // The device looked up here is not used afterwards; CreatePort is keyed by the device
            // ID string.
            var device = topologyEditorDataManager.GetDeviceByID(deviceId);
            var portName = string.Empty;
            var mrpSupport = false;
            var MrpPortInRing = false;
            var mrpDefault = false;
            var mediaType = PNIOControllerInterfaceLib.EnumMediaTypes.eCupper;
            var disablePort = false;
            var disablePortSupported = false;
            var portDescription = string.Empty;
            var portMonitoring = false;

            dtmTopologyEditorCtrl.GetPortInfo(deviceId, portId, out portName, out mrpSupport,
                out MrpPortInRing, out portDescription, out mrpDefault, out mediaType, out disablePort,
                out disablePortSupported, out portMonitoring);

            var port = topologyEditorDataManager.CreatePort(portId, deviceId);

            port.Name = portName;
            port.Description = string.Empty;

            var pnPort = port as IPNPort;
            pnPort.MediaType = (Zaldato.TopologyEditor.Profile.ProfinetIRT.Interface.EnumMediaTypes) mediaType;
            pnPort.MrpSupported = mrpSupport;
            pnPort.MrpPortInRing = MrpPortInRing;
            pnPort.MrpDefaultPort = mrpDefault;
            pnPort.DisablePort = disablePort;
            pnPort.DisablePortSupported = disablePortSupported;
            pnPort.PortMonitoring = portMonitoring;

            topologyEditorManager.DisableChangeEvent(false);
        }

        /// <summary>
        /// Removes a model port with events switched off. There is no null-controller check, and
        /// only portId selects the port.
        /// </summary>
        public void RemovePort(string deviceId, string portId)
        {
            topologyEditorManager.DisableChangeEvent(true);

            topologyEditorDataManager.RemovePortByID(portId);

            topologyEditorManager.DisableChangeEvent(false);
        }

        /// <summary>
        /// Refreshes flags and media type of a port already in the model. A missing or non-IPNPort
        /// port is skipped with no change, and Name and Description are never rewritten.
        /// </summary>
        public void UpdatePort(string refDeviceID, string portId)
        {
            if (dtmTopologyEditorCtrl == null)
            {
                return;
            }

            var port = topologyEditorDataManager.GetPortByID(portId);

            var pnPort = port as IPNPort;
            if (pnPort != null)
            {
                topologyEditorManager.DisableChangeEvent(true);

                var portName = string.Empty;
                var mrpSupported = false;
                var MrpPortInRing = false;
                var description = string.Empty;
                var mrpDefault = false;
                var mediaType = PNIOControllerInterfaceLib.EnumMediaTypes.eCupper;
                var disablePort = false;
                var disablePortSupported = false;
                var portMonitoring = false;

                dtmTopologyEditorCtrl.GetPortInfo(refDeviceID, portId, out portName, out mrpSupported,
                    out MrpPortInRing, out description, out mrpDefault, out mediaType, out disablePort,
                    out disablePortSupported, out portMonitoring);

                pnPort.MediaType = (Zaldato.TopologyEditor.Profile.ProfinetIRT.Interface.EnumMediaTypes) mediaType;
                pnPort.MrpSupported = mrpSupported;
                pnPort.MrpPortInRing = MrpPortInRing;
                pnPort.MrpDefaultPort = mrpDefault;
                pnPort.DisablePort = disablePort;
                pnPort.DisablePortSupported = disablePortSupported;
                pnPort.PortMonitoring = portMonitoring;

                topologyEditorManager.DisableChangeEvent(false);
            }
        }
    }
}
