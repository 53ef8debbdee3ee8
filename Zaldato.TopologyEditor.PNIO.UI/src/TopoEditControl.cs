using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using PNIOControllerInterfaceLib;
using System.Windows;
using System.Windows.Forms.Integration;
using DTMBaseLib;

namespace Zaldato.TopologyEditor.PNIO.UI
{
    /// <summary>
    /// Wrapper of TopoEdit as an COM ActiveX
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(Fdt100Lib.IDtmActiveXControl))]
    [ComVisible(true)]
    [Guid("396d20e6-54d2-4aac-a362-b776cc22f111")]
    [ProgId("Zaldato.TopoEdit.WiFoAdapter.1")]
    public class TopoEditControl : UserControl, Fdt100Lib.IDtmActiveXControl, DTMBaseLib.IDTMBaseActiveX, IDtmBaseFunctions
    {
        /// <summary>
        /// Constructor for Topoloedit as an COM Object
        /// </summary>
        public TopoEditControl()
        {
            try
            {
                //User control generated
                InitializeComponent();
                // The wrapper is created before any DTM is known; Init links it to the controller
                // later.
                this.topoEditWrapper = new TopoEditWrapper(this);
                System.Windows.UIElement element = this.topoEditWrapper.UserInterfaceCreator();
                // GrowAndShrink lets the control follow the size of the hosted WPF element.
                this.AutoSize = true;
                this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
                System.Windows.Forms.Integration.ElementHost host = new System.Windows.Forms.Integration.ElementHost();
                host.AutoSize = true;
                host.Dock = DockStyle.Fill;
                host.Child = element;
                this.MinimumSize = new System.Drawing.Size(0, 0);
                // Scroll bars appear once the client area is smaller than 400 x 300.
                this.AutoScrollMinSize = new System.Drawing.Size(400, 300);
                this.Controls.Add(host);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// gets the dimensions in pixel
        /// </summary>
        /// <param name="element"></param>
        public System.Windows.Size GetElementPixelSize(System.Windows.UIElement element)
        {
            System.Windows.Media.Matrix transformToDevice;
            System.Windows.PresentationSource source = System.Windows.PresentationSource.FromVisual(element);
            if (source != null)
            {
                transformToDevice = source.CompositionTarget.TransformToDevice;
            }
            else
            {
                // An element not yet in a visual tree has no presentation source, so a temporary
                // HwndSource supplies the system DPI transform and is disposed at once.
                using (var dummySource = new System.Windows.Interop.HwndSource(new System.Windows.Interop.HwndSourceParameters()))
                    transformToDevice = dummySource.CompositionTarget.TransformToDevice;
            }

            // DesiredSize stays zero until a measure pass has run; measuring against infinite
            // space yields the element's natural size.
            if (element.DesiredSize == new System.Windows.Size())
            {
                element.Measure(new System.Windows.Size(double.PositiveInfinity, double.PositiveInfinity));
            }

            // Transforming a Vector applies only the scale, never the offset. For example, at 144
            // DPI a 400 x 300 size becomes 600 x 450 pixels.
            return (System.Windows.Size)transformToDevice.Transform((System.Windows.Vector)element.DesiredSize);
        }

        /// <summary>
        /// Method Init of Interface IDtmActiveXControl
        /// 
        /// This method is invoked by FDT immediatly after the construction of the object. 
        /// The invokeId and a pointer to the host window must be stored.
        /// </summary>
        /// <param name="invokeId">Identifier to be used for all method calls in order to identify a unique call hierarchy.</param>
        /// <param name="functionCall"></param>
        /// <param name="dtm"></param>
        /// <returns></returns>
        bool Fdt100Lib.IDtmActiveXControl.Init(string invokeId, string functionCall, Fdt100Lib.IDtm dtm)
        {
            bool linked = false;
            this.invokeId = invokeId;
            this.functionCall = functionCall;
            this.dtm = dtm;

            if (this.dtm is DTMBaseLib.IDTMBaseAdmin)
            { 
                dtmBaseAdmin = this.dtm as DTMBaseLib.IDTMBaseAdmin;
            }
            else
            { 
                return false;
            }

            if (this.dtm is DTMBaseLib.IDTMBase)
            { 
                 dtmBase = this.dtm as DTMBaseLib.IDTMBase;
            }
            else
            {
                return false;
            }

            object obj = null;
            dtmBaseAdmin.GetCommonData(new System.Guid("3091771E-CD6C-41B6-9B56-088C742B0D82"), out obj);

            // The object stored under this common-data key is used only if it implements
            // IDtmTopologyEditorCtrl; otherwise the editor stays unlinked and Init returns false.
            if (obj is PNIOControllerInterfaceLib.IDtmTopologyEditorCtrl)
            {
                linked = true;
                // The wrapper gets the controller before it is registered as the controller's
                // connector, so callbacks through the connector find it already linked.
                this.topoEditWrapper.Init(obj as PNIOControllerInterfaceLib.IDtmTopologyEditorCtrl, this);
                (obj as PNIOControllerInterfaceLib.IDtmTopologyEditorCtrl).SetTopologyEditorConnector(this.topoEditWrapper);
            }

            // Connect runs whether or not the editor was linked. It registers this control as the
            // target of the On* notifications.
            dtmBase.Connect(this.invokeId, this.functionCall, this);

            // The language is applied once here; later switches arrive through OnChangeLanguage.
            int lcID = dtmBaseAdmin.GetLCID();
            topoEditWrapper.SetLanguage(lcID);

            return linked;
        }

        /// <summary>
        /// This method is called by FDT immediately before destruction of the DTM instance.
        /// </summary>
        /// <returns></returns>
        bool Fdt100Lib.IDtmActiveXControl.PrepareToRelease()
        {
            // Disconnect must use the same invokeId that was passed to Connect, and must run
            // before the COM object is released, because dtmBase and dtmBaseAdmin are casts of
            // that same object.
            dtmBase.Disconnect(this.invokeId);
            dtmBase = null;
            dtmBaseAdmin = null;
            // dtmBase and dtmBaseAdmin are cleared first, so no reference to the released runtime
            // callable wrapper stays in use after ReleaseComObject lowers its count.
            if (dtm != null)
            {
                if (Marshal.IsComObject(dtm))
                {
                    Marshal.ReleaseComObject(dtm);
                }
                dtm = null;
            }
            // The wrapper switches the editor's change events off and releases the controller.
            topoEditWrapper.PrepareToRelease();
            return true;
        }

        /// <summary>
        /// This method provides a notification that the connection to a communication enabled DTM has 
        /// changed (either connected or disconnected). Queries the online status via interface IDTMBaseComms.
        /// 
        /// This member is called when DTMBase::Disconnect(DTMBase.Disconnect) is called or after DTMBase::Connect(DTMBase.Connect) has been called for a connection process.
        /// </summary>
        public void OnChangeConnection()
        { }

        /// <summary>
        /// This method provides a notification that the data source (interface IDTMBaseData) has changed.
        /// 
        /// This member is not currently implemented.
        /// </summary>
        public void OnChangeDataSource()
        { }

        /// <summary>
        /// This method provides a notification that the current language has changed. 
        /// The current language can be obtained either with the aid of the host (IDTMBaseAdmin) or the manager (DtmAdmin::GetLCID).
        /// 
        /// This member is called after DTMBase::SetLanguage(DTMBase.SetLanguage) has been called and every time the language in the FDT container is switched.
        /// </summary>
        public void OnChangeLanguage()
        { 
            //set new language
            int lcID = dtmBaseAdmin.GetLCID();
            topoEditWrapper.SetLanguage(lcID);
        }

        /// <summary>
        /// This method provides a notification that the Device Type Manager (DTM) is locked 
        /// and the functionality of the user controls in DTM's active X must be limited.
        /// 
        /// This member is called every time a lock of the DTM is requested or released.
        /// </summary>
        public void OnLock()
        { }

        /// <summary>
        /// This method provides a notification that the Device Type Manager (DTM) has been 
        /// unlocked and the functionality of the user controls in DTM's active X can be restored.
        /// 
        /// This member is called every time a lock of the DTM is requested or released.
        /// </summary>
        public void OnUnLock()
        { }

        /// <summary>
        /// Commits the Dtm values
        /// </summary>
        public void Commit()
        {
            // Commits under the invokeId stored by Init.
            dtmBase.Commit(invokeId);
        }

        /// <summary>
        /// Releases the resources used by the control.
        /// </summary>
        /// <param name="disposing">true to release managed resources</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "TopoEditControl";
            this.Size = new System.Drawing.Size(0, 0);
            this.ResumeLayout(false);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.TopoEditControl_HelpRequested);
        }

        private void TopoEditControl_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            // Marking the request handled stops F1 help from being passed on to the parent.
            hlpevent.Handled = true;
        }

        #region Variables

        private TopoEditWrapper topoEditWrapper;

        private Fdt100Lib.IDtm dtm; //is also a IDTMBase

        private DTMBaseLib.IDTMBaseAdmin dtmBaseAdmin;

        private DTMBaseLib.IDTMBase dtmBase;

        private string functionCall;

        private string invokeId;

        private System.ComponentModel.IContainer components = null;

        #endregion
    }

    public interface IDtmBaseFunctions
    {
        void Commit();
    }
}
