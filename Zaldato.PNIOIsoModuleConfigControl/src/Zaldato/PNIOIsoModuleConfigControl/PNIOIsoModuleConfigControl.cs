namespace Zaldato.PNIOIsoModuleConfigControl {
   using System;
   using System.Globalization;
   using System.Runtime.InteropServices;
   using System.Runtime.InteropServices.ComTypes;
   using System.Threading;
   using System.Windows.Forms;
   using System.Windows.Forms.Integration;
   using System.Windows.Markup;

   using log4net;

   using Jigfdt.Fdt100;
   using DTMBaseLib;
   using Zaldato.PNIOIsoModuleConfigControl.Interfaces;
   using Zaldato.PNIOIsoModuleConfigControl.Properties;
   using Zaldato.PNIOIsoModuleConfigControl.Service;
   using Zaldato.PNIOIsoModuleConfigControl.ViewModels;
   using Zaldato.PNIOIsoModuleConfigControl.Views;
   using Zaldato.XML.ProcessData;

   /// <summary>
   /// ActiveX control of the isochronous-module configuration: shows the isochronous devices, modules
   /// and submodules of the DTM's working process data and writes the edits back on Commit.
   /// </summary>
   [ProgId("Zaldato.PNIOIsoModuleConfigControl.1")]
   [Guid("41698E67-1244-42A8-8E20-2CDC56039B63")]
   [ClassInterface(ClassInterfaceType.None)]
   [ComSourceInterfaces(typeof(IConfigEvents))]
   [ComVisible(true)]
   public class PNIOIsoModuleConfigControl : UserControl, IDtmActiveXControl, IDTMBaseActiveX, IActiveXDataAdmin, IEventData {
      static readonly ILog Log = LogManager.GetLogger(typeof(PNIOIsoModuleConfigControl));

      /// <summary>
      /// The DTM's working process data, the path the configuration data source serves.
      /// </summary>
      const string ProcessDataPath = "/pdi:PDIWorking";

      private IConnectionPoint connectionPoint = null;
      private int cookie = 0;
      private IDtm dtm = null;
      private IDTMBaseAdmin dtmBaseAdmin = null;
      private IDTMBase dtmBase = null;
      private string functionCall = null;
      private string invokeId = null;
      /// <summary>
      /// Stays eObserver (read only) until the host calls SetUserLevel.
      /// </summary>
      private userLevel usrLevel = userLevel.eObserver;
      private ProcessData processData = null;
      private PDIRootViewModel root = null;
      private IsochronousConfigView view = new IsochronousConfigView();

      public PNIOIsoModuleConfigControl() {
         ElementHost host = new ElementHost();
         host.Dock = DockStyle.Fill;
         host.Child = view;
         this.Controls.Add(host);
         this.Text = Resources.Title;
      }

      public delegate void OnChangedContentDelegate();
      public event OnChangedContentDelegate OnChangedContent;

      public delegate void OnErrorDelegate(string error);
      public event OnErrorDelegate OnError;

      private E_ONLINE_STATUS OnlineStatus {
         get { return (E_ONLINE_STATUS)dtmBaseAdmin.GetOnlineStatus(String.Empty); }
      }

      #region IDtmActiveXControl implementation

      /// <summary>
      /// The host object must implement IDTMBaseAdmin, IDTMBase and IDtmParameter; Init returns false
      /// when it does not or when it holds no working process data.
      /// </summary>
      bool IDtmActiveXControl.Init(string invokeId, string functionCall, IDtm dtm) {
         this.invokeId = invokeId;
         this.functionCall = functionCall;
         this.dtm = dtm;
         dtmBaseAdmin = dtm as IDTMBaseAdmin;
         dtmBase = dtm as IDTMBase;
         if (dtmBaseAdmin == null || dtmBase == null) {
            if (Log.IsErrorEnabled) {
               Log.Error("IDTMBaseAdmin or IDTMBase not available");
            }
            return false;
         }

         // Tell host about ourselves
         if (!String.IsNullOrEmpty(this.invokeId) && !String.IsNullOrEmpty(this.functionCall)) {
            try {
               dtmBase.Connect(this.invokeId, this.functionCall, this);
            }
            catch (Exception ex) {
               if (Log.IsFatalEnabled) {
                  Log.Fatal("Internal Error:", ex);
               }
            }
         }

         // observe the status changes of the DTM as IEventData sink
         try {
            object commonData = null;
            dtmBaseAdmin.GetCommonData(typeof(IPDIDataAdmin).GUID, out commonData);
            IPDIDataAdmin pdiDataAdmin = commonData as IPDIDataAdmin;
            if (pdiDataAdmin != null) {
               IConnectionPointContainer pCPC = pdiDataAdmin.GetEventDataConnectionPoint();
               if (pCPC != null) {
                  Guid refGuid = typeof(IEventData).GUID;
                  pCPC.FindConnectionPoint(ref refGuid, out connectionPoint);
                  if (connectionPoint != null) {
                     connectionPoint.Advise(this, out cookie);
                  }
                  ReleaseComObject(pCPC);
               }
            }
            ReleaseComObject(commonData);
         }
         catch (Exception ex) {
            if (Log.IsFatalEnabled) {
               Log.Fatal("Internal Error:", ex);
            }
         }

         OnChangeLanguage();
         return LoadProcessData();
      }

      bool IDtmActiveXControl.PrepareToRelease() {
         if (!String.IsNullOrEmpty(invokeId) && !String.IsNullOrEmpty(functionCall)) {
            try {
               dtmBase.Disconnect(invokeId);
            }
            catch (Exception ex) {
               if (Log.IsFatalEnabled) {
                  Log.Fatal("Internal Error:", ex);
               }
            }
         }

         if (null != connectionPoint) {
            connectionPoint.Unadvise(cookie);
            ReleaseComObject(connectionPoint);
            connectionPoint = null;
         }

         // dtmBase and dtmBaseAdmin are casts of the same object as dtm
         dtmBase = null;
         dtmBaseAdmin = null;
         ReleaseComObject(dtm);
         dtm = null;
         return true;
      }
      #endregion
      #region IDTMBaseActiveX implementation
      public void OnChangeConnection() {
         SetUserLevel((int)usrLevel);
      }

      public void OnChangeDataSource() {
         // Pending edits are stored before the edit state is checked again for the new data source.
         this.Commit();
         SetUserLevel((int)usrLevel);
      }

      public void OnChangeLanguage() {
         CultureInfo culture = new CultureInfo(dtmBaseAdmin.GetLCID());
         Thread.CurrentThread.CurrentUICulture = culture;
         view.Language = XmlLanguage.GetLanguage(culture.IetfLanguageTag);
         this.Text = Resources.Title;
      }

      public void OnLock() {
         this.Enabled = false;
      }

      public void OnUnLock() {
         this.Enabled = true;
      }
      #endregion
      #region IActiveXDataAdmin implementation

      /// <summary>
      /// Writes the edits into the process data and hands it to the DTM only when something changed.
      /// </summary>
      public bool Commit() {
         try {
            if (root != null && ActualizeProcessData.Actualize(processData, root.Items)) {
               return ((IDtmParameter)dtm).SetParameters(ProcessDataPath, processData.XML());
            }
            return true;
         }
         catch (Exception ex) {
            if (Log.IsFatalEnabled) {
               Log.Fatal("Internal Error:", ex);
            }
            SetError(String.Format("Internal Error: {0}", ex.Message));
            return false;
         }
      }

      public bool IsValid() {
         return root == null || !root.HasErrors;
      }

      /// <summary>
      /// Drops the edits and shows the DTM's working process data again.
      /// </summary>
      public void Revert() {
         LoadProcessData();
      }

      public void SetUserLevel(int longUserLevel) {
         usrLevel = (userLevel)longUserLevel;
         if (root != null) {
            root.SetUserLevel(usrLevel, OnlineStatus);
         }
      }
      #endregion
      #region IEventData implementation
      public void Update(int type) {
         const int dcCustom_Update = 20000;
         if (type == dcCustom_Update) { //delayed commit
            Commit();
         }
      }
      #endregion

      public void OnConfigChanged() {
         OnChangedContentDelegate handler = OnChangedContent;
         try {
            if (null != handler) {
               handler();
            }
         }
         catch (Exception) {
         }
      }

      public void SetError(string error) {
         OnErrorDelegate handler = OnError;
         if (null != handler) {
            handler(error);
         }
      }

      /// <summary>
      /// Reads the working process data, builds the tree for the current user level and online state
      /// and shows it; the root's change and error events raise OnChangedContent and OnError.
      /// </summary>
      private bool LoadProcessData() {
         try {
            string xml = ((IDtmParameter)dtm).GetParameters(ProcessDataPath);
            if (String.IsNullOrEmpty(xml)) {
               return false;
            }

            processData = ProcessData.CreateProcessData(xml);
            root = PDIViewModelCreator.CreatePDIViewModel(processData, usrLevel, OnlineStatus);
            root.IsochronousChanged += (sender, e) => OnConfigChanged();
            root.ErrorChanged += (sender, e) => {
               IRootViewModel changed = (IRootViewModel)sender;
               if (changed.HasErrors) {
                  SetError(changed.GetError);
               }
            };
            view.DataContext = root;
            return true;
         }
         catch (Exception ex) {
            if (Log.IsFatalEnabled) {
               Log.Fatal("Internal Error:", ex);
            }
            SetError(String.Format("Internal Error: {0}", ex.Message));
            return false;
         }
      }

      /// <summary>
      /// Only COM objects are released; the host may hand in managed objects.
      /// </summary>
      private static void ReleaseComObject(object obj) {
         if (obj != null && Marshal.IsComObject(obj)) {
            Marshal.ReleaseComObject(obj);
         }
      }
   }
}
