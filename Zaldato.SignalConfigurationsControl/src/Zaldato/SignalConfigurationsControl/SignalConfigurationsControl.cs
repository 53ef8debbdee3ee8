/*
 * Hosts a WPF signal-configuration view inside a COM-visible WinForms control and passes the
 * ISignalConfig calls on to the view's SignalConfigUIModel. The constructor hands every DLL beside
 * the assembly to a resolver, builds the hosted view and links the view model back to this
 * control. The host then calls IDtmActiveXControl.Init with a DTM. From it the control takes its
 * admin and base interfaces, connects, subscribes to event data and loads the working PDI
 * fragment. PrepareToRelease undoes the connection and the subscription. Commit writes the view
 * model's content back under the same parameter path and reloads it, and editing is allowed only
 * while offline at a user level above zero.
 */
namespace Zaldato.SignalConfigurationsControl {
   using System;
   using System.Windows.Forms;
   using System.Windows.Forms.Design;
   using System.Runtime.InteropServices;
   using System.IO;
   using System.Reflection;
   using System.Linq;
   using System.Windows;
   using System.Windows.Interop;

   using log4net;
   using Microsoft.Win32;   

   using Jigfdt.Fdt100;
   using DtmBaseLib;
   using Zaldato.SignalConfigurationsControl.ViewModels;
   using System.Windows.Forms.Integration;

   [ProgId("Zaldato.SignalConfigurationsControl.1")]
   [Guid("8F5EF276-8987-3EC2-A048-D0AE39ADEA5E")]
   [ClassInterface(ClassInterfaceType.None)]
   [ComSourceInterfaces(typeof(ISignalConfigEvents))]
   [ComVisible(true)]    
   public partial class SignalConfigurationsControl : UserControl, ISignalConfig, IDtmActiveXControl, IDTMBaseActiveX, IActiveXDataAdmin, IEventData {
      /// <summary>
      /// Set in Init when the event-data connection point is found, and released and cleared in
      /// PrepareToRelease.
      /// </summary>
      private DtmBaseLib.IConnectionPoint connectionPoint = null;
      /// <summary>
      /// Returned by Advise and passed to Unadvise; it has meaning only while connectionPoint is
      /// non-null.
      /// </summary>
      private uint cookie = 0;
      /// <summary>
      /// this object is the interface of the dataadministration of the dtm. It is passed over the set interface methode
      /// </summary>
      private IDtm dtm = null;
      /// <summary>
      /// This and dtmBase are the same object as dtm under other interfaces. IsEditable,
      /// OnChangeLanguage and Commit call through this one, so they need Init to have succeeded
      /// first.
      /// </summary>
      private IDTMBaseAdmin dtmBaseAdmin = null;
      private IDTMBase dtmBase = null;
      /// <summary>
      /// Connect and Disconnect run only when both this and invokeId are non-empty.
      /// </summary>
      private string functionCall = null;
      private string invokeId = null;
      /// <summary>
      /// Stays eObserver until SetUserLevel is called; IsEditable allows edits only for levels whose
      /// integer value is above zero.
      /// </summary>
      private userLevel usrLevel = userLevel.eObserver;

      
      public SignalConfigurationsControl() {
         // we use a custom AssemblyResolver to load the assemblies of our directory
         Helper.AssemblyResolver resolver = new Helper.AssemblyResolver();
         // Runs before InitializeComponent, so the resolver has been handed each DLL in the
         // assembly's folder before the WPF view is created.
         foreach (string dllFile in Directory.GetFiles(Path.GetDirectoryName(this.GetType().Assembly.Location), "*.dll")) {
            resolver.LoadAssemblyFrom(dllFile);
         }

         signalConfigUI = null;
         // If InitializeComponent throws, the error is only logged and construction goes on. The
         // control can then exist with signalConfigUI still null.
         try {
            InitializeComponent();

            // Together with the host's Fill dock and AutoSize, this lets the control grow and
            // shrink with the hosted view.
            this.AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            
            ((SignalConfigUIModel)signalConfigUI.DataContext).ParentCtrl = this;
         }
         catch (System.Exception ex) {
            if (Log.IsFatalEnabled) {
               Log.Fatal("Internal Error:", ex);
            }
         }
         this.Text = @"Signal Configuration";
      }

      /// <summary>
      /// These three events are raised through OnConfigChanged, SetError and ResetModified.
      /// </summary>
      public delegate void OnChangedContentDelegate();
      public event OnChangedContentDelegate OnChangedContent;

      public delegate void OnErrorDelegate(string error);
      public event OnErrorDelegate OnError;

      public delegate void OnResetModifiedDelegate();
      public event OnResetModifiedDelegate OnResetModified;
      
      #region ISignalConfig implementation

      /// <summary>
      /// Each ISignalConfig method casts the view's DataContext to SignalConfigUIModel, so all of
      /// them need InitializeComponent to have completed.
      /// </summary>
      public void Enable(bool enable) {
         ((SignalConfigUIModel)signalConfigUI.DataContext).SetEnabled(enable);
      }

      public string GetPDIFragment() {
         return ((SignalConfigUIModel)signalConfigUI.DataContext).GetContent();
      }

      /// <summary>
      /// The host's long mode is narrowed to int for the view model.
      /// </summary>
      public void Init(string configXML, string xmlStringTable, long mode) {
         ((SignalConfigUIModel)signalConfigUI.DataContext).InitConfiguration(configXML, xmlStringTable, (int)mode);
      }

      public bool IsDirty() {
         return false; // this is a silly statement, because we don't really handle and eventual changes between the content here and the one in FDT
      }

      public bool Save() {
         return ((SignalConfigUIModel)signalConfigUI.DataContext).SaveContent();
      }

      public void SetLanguage(long languageID) {
         ((SignalConfigUIModel)signalConfigUI.DataContext).SetLanguage((int)languageID);
      }
      
      public void SetPDIFragment(string pdiFragment) {
         ((SignalConfigUIModel)signalConfigUI.DataContext).UpdateContent(pdiFragment);
      }

      #endregion
      #region IDtmActiveXControl implementation

      /// <summary>
      /// Stores the call ids and returns false early, before any connection, when either DTM
      /// interface is missing. Failures while connecting or subscribing are only logged and do not
      /// change the result. The result is false only when the loaded fragment is empty or loading
      /// throws.
      /// </summary>
      bool IDtmActiveXControl.Init(string invokeId, string functionCall, IDtm dtm) {
         bool ret = true;
         
         this.invokeId = invokeId;
         this.functionCall = functionCall;
         this.dtm = dtm;

         if (this.dtm is IDTMBaseAdmin) {
            dtmBaseAdmin = this.dtm as IDTMBaseAdmin;
         } else {
            if (Log.IsErrorEnabled) {
               Log.Error("IDTMBaseAdmin not available");
            }
            return false;
         }

         if (this.dtm is IDTMBase) {
            dtmBase = this.dtm as IDTMBase;
         } else {
            if (Log.IsErrorEnabled) {
               Log.Error("IDTMBase not available");
            }
            return false;
         }

         if (!String.IsNullOrEmpty(this.invokeId) && !String.IsNullOrEmpty(this.functionCall)) {
            // Tell host about ourselves
            try {
               dtmBase.Connect(this.invokeId, this.functionCall, this);
            }
            catch (System.Exception ex) {
               if (Log.IsFatalEnabled) {
                  Log.Fatal("Internal Error:", ex);
               }
            }
         }

         object commonData = null;
         try {
            // Looks up the common data object by the GUID of the IPDIDataAdmin interface.
            dtmBaseAdmin.GetCommonData(typeof(IPDIDataAdmin).GUID, out commonData);
            if (commonData != null) {
               // With an as cast, a non-matching object yields null. The next call then throws,
               // and the catch below logs it.
               IPDIDataAdmin pdiDataAdmin = commonData as IPDIDataAdmin;
               object propVal;
               if (pdiDataAdmin.GetProperty("SignalTransformingRules", out propVal)) {
                  // The transforming rules are loaded with an empty string table and mode 1.
                  Init(propVal.ToString(), String.Empty, 1);
               }

               //add in version 1.0.1 for observing status change
               DtmBaseLib.IConnectionPointContainer pCPC = pdiDataAdmin.GetEventDataConnectionPoint();
               if (pCPC!=null){
                  Guid refGuid = typeof(IEventData).GUID;
                  // Found by the IEventData GUID. Advise registers this control, so the OnLock,
                  // OnUnLock and OnChange methods below receive the host's notifications.
                  pCPC.FindConnectionPoint( ref refGuid, out connectionPoint );
                  if(connectionPoint != null)
                     connectionPoint.Advise(this, out cookie);

                  // The container and the common data are released at once, while connectionPoint
                  // is kept until PrepareToRelease.
                  if (Marshal.IsComObject(pCPC))
                     Marshal.ReleaseComObject(pCPC);
               }
                  
               if (Marshal.IsComObject(commonData))
                  Marshal.ReleaseComObject(commonData);
            }
         }
         catch (System.Exception ex) {
            if (Log.IsFatalEnabled) {
               Log.Fatal("Internal Error:", ex);
            }
         }

         // load the data from the nested dtm
         try {
            // IDtmParameter is reached by casting the admin interface. If that cast yields null,
            // the call throws into the catch below.
            string pdiFragment = (dtmBaseAdmin as IDtmParameter).GetParameters("/pdif:PDIFragmentWorking");
            if (String.IsNullOrEmpty(pdiFragment)) {
               ret = false;
            } else {
               SetPDIFragment(pdiFragment);
            }
         }
         catch (System.Exception ex) {
            // SetError raises OnError so the host sees the failure. The exception itself is only
            // logged.
            SetError("Internal error: the Signal Table context can not be loaded!");
            if (Log.IsFatalEnabled) {
               Log.Fatal("Internal Error:", ex);
            }
            ret = false;
         }

         return ret;
      }

      /// <summary>
      /// Tears down in reverse order of Init: disconnect, unadvise, then drop the interfaces. It
      /// always returns true.
      /// </summary>
      bool IDtmActiveXControl.PrepareToRelease() {
         if (!String.IsNullOrEmpty(invokeId) && !String.IsNullOrEmpty(functionCall)) {
            try {
               dtmBase.Disconnect(invokeId);
            }
            catch (System.Exception ex) {
               if (Log.IsFatalEnabled) {
                  Log.Fatal("Internal Error:", ex);
               }
            }
         }
         
         if (null != connectionPoint) {
            // Unadvise runs before the release, while the COM reference is still usable.
            connectionPoint.Unadvise(cookie);
            if (Marshal.IsComObject(connectionPoint))
               Marshal.ReleaseComObject(connectionPoint);
            connectionPoint = null;
         }
         
         if (null != dtmBase) {
            dtmBase = null;
         }

         if (null != dtmBaseAdmin) {
            dtmBaseAdmin = null;
         }

         // Only dtm is passed to ReleaseComObject. dtmBase and dtmBaseAdmin refer to that same
         // object and are only set to null.
         if (null != dtm) {
            if (Marshal.IsComObject(dtm))
               Marshal.ReleaseComObject(dtm);
            dtm = null;
         }

         return true;
      }
      #endregion
      #region IEventData implementation
      public void OnChangeConnection() {
         Enable(this.IsEditable());
      }

      public void OnChangeDataSource() {
         // Pending edits are committed before the editable state is worked out again for the new
         // source.
         this.Commit();
         Enable(this.IsEditable());
      }

      public void OnChangeLanguage() {
         int lcid = dtmBaseAdmin.GetLCID();
         SetLanguage(lcid);

         // LCID 0x0407 is German (Germany) and selects the German title. Every other LCID falls
         // back to English.
         this.Text = lcid == 0x0407 ? "Signalkonfiguration" : "Signal Configuration";
      }

      public void OnLock() {
         Enable(false);
      }

      public void OnUnLock() {
         Enable(this.IsEditable());
      }
      #endregion
      #region IActiveXDataAdmin implementation

      public bool IsEditable() {
         // For example, an E_DISCONNECTED status with SetUserLevel(0) still gives false, because
         // the level must be above zero.
         return (dtmBaseAdmin.GetOnlineStatus(String.Empty) == E_ONLINE_STATUS.E_DISCONNECTED && ((int)usrLevel > 0));
      }

      public void OnConfigChanged() {
         // Copying the delegate to a local keeps the null check and the call on the same list.
         // Exceptions from handlers are swallowed here and in ResetModified, but not in SetError.
         OnChangedContentDelegate handler = OnChangedContent;
         try {
            if (null != handler) {
               handler();
            }
         }
         catch (System.Exception) {
         }
      }

      public void SetError(string error) {
         OnErrorDelegate handler = OnError;
         if (null != handler) {
            handler(error);
         }
      }

      public void ResetModified() {
         OnResetModifiedDelegate handler = OnResetModified;
         try {
            if (null != handler) {
               handler();
            }
         }
         catch (System.Exception) {
         }
      }
      #endregion
      #region IDTMBaseActiveX implementation

      /// <summary>
      /// Saves the view model, then writes its fragment to the DTM, then always reads the fragment
      /// back into the view. Any failure raises OnError, and a false result adds one more generic
      /// error.
      /// </summary>
      public bool Commit() {
         bool ret = false;

         // store all data into the nested dtm
         try {
            ret = Save();
            if (ret) {
               string pdiFrag = GetPDIFragment();
               // An empty fragment skips SetParameters, so ret keeps the true returned by Save.
               if (!String.IsNullOrEmpty(pdiFrag)) {
                  ret = (dtmBaseAdmin as IDtmParameter).SetParameters("/pdif:PDIFragmentWorking", pdiFrag);
               }
            }
         }
         catch (System.Exception ex) {
            if (Log.IsFatalEnabled) {
               Log.Fatal("Internal Error:", ex);
            }

            SetError(String.Format("Internal Error: {0}", ex.Message));
         }

         // reload the changed PDIFragment for UI seynchronize
         try {
            // This runs even when saving failed, so the view ends up showing what the DTM holds.
            string pdiFrag = (dtmBaseAdmin as IDtmParameter).GetParameters("/pdif:PDIFragmentWorking");
            SetPDIFragment(pdiFrag);
         }
         catch (System.Exception ex) {
            if (Log.IsFatalEnabled) {
               Log.Fatal("Internal Error:", ex);
            }

            SetError(String.Format("Internal Error: {0}", ex.Message));
         }

         if (!ret) {
            SetError("Save of signal configuration fails!");
         }
         return ret;
      }

      public bool IsValid() {
         return true;
      }

      public void Revert() {
      }
      
      public void SetUserLevel(int longUserLevel) {
         // The int is cast to the enum without a range check. Any value above zero counts toward
         // editability.
         usrLevel = (userLevel)longUserLevel;
         Enable(this.IsEditable());
      }

      public void Update(int type) {
         const int dcCustom_Update = 20000;
         // The unchecked cast is needed because 0x8000001B is above int.MaxValue. Type values
         // other than these two are ignored.
         const int dcPostLoad      = unchecked((int)0x8000001B);
         switch (type) {
            case dcCustom_Update://delayend commit
               // ResetModified follows even when Commit returned false.
               Commit();
               ResetModified();
               break;
            case dcPostLoad:
               ResetModified();
               break;
         }
      }

      #endregion
   }
}
