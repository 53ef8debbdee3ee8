using System;
using System.Reflection;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using System.Xml.Serialization;

using System.Runtime.InteropServices;

using Microsoft.VisualStudio.OLE.Interop;
using STATSTG = Microsoft.VisualStudio.OLE.Interop.STATSTG;

using Jigfdt.Fdt100;

using System.Diagnostics;
using System.Runtime.CompilerServices;
using Zaldato.Model.PdiDataStorage;
using Constants = Zaldato.Model.PdiDataStorage.Constants;
using Zaldato.XML.ConfigurationDataSource;

using DtmBaseLib;

#pragma warning restore 618
#pragma warning restore 600

namespace Zaldato.Model.ConfigurationDataSource
{
    [ComVisible(true)]
    [Guid("3B24B357-11C6-4717-B9E7-AC07A3CC8B08")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("ProcessData.PDIWrapper")]
    public class ConfigurationDataSource : IConfigurationDataSource, IFdtEvents, IPersistStorage, IPersist, IDtmParameter, IDataAdmin
    {
        #region Instances of Data

        private bool exportParameterIsActive;
        private bool handlesAssemblyResolve;

        private int traceLevel = 0;
        private bool filterPdi = true;

        private DataModel persistentData = new DataModel();
        private DataModel topologyData = new DataModel();
        private DataModel transientData = new DataModel();
        // The persistent data as last loaded from or saved to the project storage.
        private DataModel storedData;

        #endregion

        #region PrivateProperties

        private string ChannelPath { get; set; }
        private bool ExportParameterIsActive
        {
            get { return this.exportParameterIsActive; }
            set { this.exportParameterIsActive = value; }
        }
        private IFdtContainer FdtContainer { get; set; }
        private bool FilterPdi
        {
            get { return this.filterPdi; }
            set { this.filterPdi = value; }
        }
        private DataModel PersistentData
        {
            get { return this.persistentData; }
            set { this.persistentData = value; }
        }
        private string SystemTag { get; set; }
        private DataModel TopologyData
        {
            get { return this.topologyData; }
            set { this.topologyData = value; }
        }
        private DataModel TransientData
        {
            get { return this.transientData; }
            set { this.transientData = value; }
        }
        #endregion

        #region PrivateMethods
        private bool ConvertProcessData(ref string processData)
        {
            var bIsFragment = processData.Contains("PDIFragment");
            processData = processData.Replace("PDIFragment", "ProcessData");
            processData = processData.Replace("blockNumber=\"\"", string.Empty);

            return bIsFragment;
        }

        private List<string> GetChildSystemTagList()
        {
            List<string> system_tag_list = new List<string>();

            try
            {
                // Query children.
                string fdtNodes = ((IFdtTopology)this.FdtContainer).GetChildNodes(this.SystemTag, this.ChannelPath);

                // Parse the XML.
                XmlSerializer serializer = new XmlSerializer(typeof(FDT));
                XmlReaderSettings settings = new XmlReaderSettings();
                settings.ValidationType = ValidationType.None;

                XmlReader reader = XmlReader.Create(new StringReader(fdtNodes), settings);
                var fdt = (FDT)serializer.Deserialize(reader);
                system_tag_list = fdt.Items.Select(dtmChildList => new
                {
                    dtmChildList,
                    dtmSystemTagList = dtmChildList.DtmSystemTagList
                })
                    .SelectMany(a => a.dtmSystemTagList, (a, dtmSystemTag) =>
                        dtmSystemTag.systemTag)
                    .ToList();
            }
            catch (Exception)
            {
                // Return empty list if an exception occurs.
            }

            return system_tag_list;
        }

        private bool GetDeviceParameter(string deviceSystemTag, ref string parameter, string xmlPath = "/pdif:PDIFragment")
        {
            IDtm child = null;
            try
            {
                child = GetDtmForSystemTag(deviceSystemTag);

                IDtmParameter param = (IDtmParameter)child;
                parameter = param.GetParameters(xmlPath);

                param = null;
            }
            catch (Exception excep)
            {
                Trace.Write(excep.ToString() + "\n");
                parameter = excep.ToString();
                return false;
            }
            finally
            {
                if (null != child && Marshal.IsComObject(child))
                    Marshal.ReleaseComObject(child);
                ReleaseDtmForSystemTag(deviceSystemTag);
            }
            return true;
        }

        private IDtm GetDtmForSystemTag(string systemTag)
        {
            try
            {
                return ((IFdtTopology)this.FdtContainer).GetDtmForSystemTag(systemTag);
            }
            catch (Exception excep)
            {
                Trace.Write(excep.ToString() + "\nSystemTag: " + systemTag + "\n");
            }
            return null;
        }

        private bool IsPdiFragment(string fragment)
        {
            XDocument doc = XDocument.Parse(fragment);
            XNamespace rootNamespace = doc.Root.Name.Namespace;
            var pdiFragments = doc.Descendants(rootNamespace + "PDIFragment");
            if (pdiFragments.Count() == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Loads the process data of the master device from its DTM.
        /// </summary>
        private string LoadMasterPdi()
        {
            var masterDtm = GetDtmForSystemTag(this.SystemTag);


            Boolean boSuccessful = false;
            string pdiXmlString = String.Empty;
            ProcessDataLib.IProcessDataInfo pdi = (ProcessDataLib.IProcessDataInfo)masterDtm;

            try
            {
                pdi.Export(out pdiXmlString, out boSuccessful);
            }
            catch (Exception excep)
            {
                Trace.Write(excep.ToString() + "\n");
            }

            if (1 == this.traceLevel)
                Trace.Write("LoadMasterPdi:\n" + pdiXmlString + "\n");

            pdi = null;
            if (null != masterDtm && Marshal.IsComObject(masterDtm))
                Marshal.ReleaseComObject(masterDtm);
            masterDtm = null;
            ReleaseDtmForSystemTag(this.SystemTag);
            return pdiXmlString;
        }

        /// <summary>
        /// Merges your modified Process Data Model with the topologie (which is used as base)
        /// </summary>
        private long MergeData(DataModel dataToMerge, ref string parameter, bool filterOutReferenceIds, uint inputByteBoundary = 5712, uint outputByteBoundary = 5760, uint moduleByteAlignment = 1)
        {
            long lResult = Constants.HRESULT.S_OK;
            try
            {
                this.TopologyData.ChildDtmProxies = dataToMerge.ChildDtmProxies;
                dataToMerge = DataModel.MergeDataModel(this.TopologyData, dataToMerge); //merge...
                lResult = dataToMerge.Export(ref parameter, filterOutReferenceIds, inputByteBoundary, outputByteBoundary, moduleByteAlignment);

                if (Constants.HRESULT.S_OK != lResult)
                {
                    return lResult;
                }
            }
            catch (Exception excep)
            {
                Trace.Write(excep.ToString() + "\n");
                return Constants.HRESULT.E_FAIL;
            }

            return lResult;
        }

        private void ReleaseDtmForSystemTag(string systemTag)
        {
            try
            {
                ((IFdtTopology)this.FdtContainer).ReleaseDtmForSystemTag(systemTag);
            }
            catch (Exception excep)
            {
                Trace.Write(excep.ToString() + "\nSystemTag: " + systemTag + "\n");
            }
        }

        /// <summary>
        /// Loads the data of the device.
        /// If parameter 'pdi' is set, this will not be loaded from the dtm
        /// </summary>
        private void ReloadData(bool loadPersistent, bool loadTransient, string pdi = null)
        {
            if (string.IsNullOrEmpty(pdi))
                pdi = this.LoadMasterPdi();

            this.TopologyData.LoadProcessData(pdi);
            if (loadPersistent)
                this.PersistentData.LoadProcessData(pdi);
            if (loadTransient)
                this.TransientData.LoadProcessData(pdi);
        }

        private void StoreChildProxy(DataModel model, string childSystemTag, string parameter, bool isFragment)
        {
            if (model.ChildDtmProxies.ContainsKey(childSystemTag))
            {
                model.ChildDtmProxies[childSystemTag].PdiFragment = parameter;
            }
            else
            {
                var childProxy = new ChildDeviceProxy();
                childProxy.PdiFragment = parameter;
                if (isFragment)
                {
                    childProxy.Type = ChildDeviceProxy.ChildDeviceType.Adapter;
                }
                else
                {
                    childProxy.Type = ChildDeviceProxy.ChildDeviceType.Slave;
                }
                model.ChildDtmProxies.Add(childSystemTag, childProxy);
            }
        }
        #endregion

        #region PublicMethods
        /// <summary>
        /// Not working
        /// </summary>
        public long Apply()
        {
            return Constants.HRESULT.S_FALSE;
        }

        public void Commit()
        {
            //overwrite for persistent data
            this.PersistentData = new DataModel(this.TransientData);
        }
                
        /// <summary>
        /// Dark magic starts here! Seriously though, use the MSDN to find out how to use the Dispose pattern correctly!!
        /// </summary> 
        public void Dispose()
        {
#pragma warning disable 612
            this.Dispose(true);
            GC.SuppressFinalize(this);
#pragma warning restore 612
        }

        /// <summary>
        /// Exports the ProcessData object to a DTM variable to be exported.
        /// Parameter inputByteBoundary as byte boundary for input block 
        /// Parameter outputByteBoundary as byte boundary for output block 
        /// Parameter moduleByteAlignment as module byte alignment
        /// </summary>
        public long ExportParameter(ref string parameter, uint inputByteBoundary = 5712, uint outputByteBoundary = 5760, uint moduleByteAlignment = 1)
        {
            if (this.ExportParameterIsActive)
            {
                parameter = string.Empty;
                return Constants.HRESULT.S_FALSE;
            }

            this.ExportParameterIsActive = true;
            bool bLoadPersistent = false;
            bool bLoadTransient = false;

            if (null == this.PersistentData || null == this.PersistentData.ProcessDataInstance)
            {
                bLoadPersistent = true;
                if (null == this.TransientData || null == this.TransientData.ProcessDataInstance)
                {
                    bLoadTransient = true;
                }
            }

            long result;
            try
            {
                ReloadData(bLoadPersistent, bLoadTransient);

                result = this.MergeData(this.PersistentData, ref parameter, this.FilterPdi, inputByteBoundary, outputByteBoundary, moduleByteAlignment);
            }
            finally
            {
                this.ExportParameterIsActive = false;
            }
            return result;
        }

        /// <summary>
        /// Return the clsid on request. This CLSID-value is defined by the Guid attribute of the class.
        /// </summary>
        public int GetClassID(out Guid classID)
        {
            classID = typeof(ConfigurationDataSource).GUID;
            return Constants.HRESULT.S_OK;
        }

        /// <summary>
        /// Retrieve parameters by the XML path.
        /// </summary>
        /// <param name="parameterPath"></param>
        public String GetParameters(String parameterPath)
        {
            long result = Constants.HRESULT.S_OK;
            string parameter = string.Empty;
            try
            {
                this.FilterPdi = false;
                if ("/pdi:PDIWorking" == parameterPath)
                {
                    bool bLoadTransient = false;

                    if (null == this.TransientData || null == this.TransientData.ProcessDataInstance)
                    {
                        bLoadTransient = true;
                    }

                    ReloadData(false, bLoadTransient);

                    result = this.MergeData(this.TransientData, ref parameter, false, 5712, 5760, 1);
                }
                else if ("/pdi:PDI" == parameterPath)
                {
                    //This happens when pdi file is written. parameter path is ALWAYS /pdi:PDI for pdi files.
                    bool bLoadPersistent = false;

                    if (null == this.PersistentData || null == this.PersistentData.ProcessDataInstance)
                    {
                        bLoadPersistent = true;
                    }

                    ReloadData(bLoadPersistent, false);
                    result = this.MergeData(this.PersistentData, ref parameter, false, 5712, 5760, 1);              
                }
            }
            catch (Exception excep)
            {
#if DEBUG
                Trace.Write(excep.ToString() + "\n");
#endif
            }
            this.FilterPdi = true;

            return parameter;
        }
               
        public void HandsOffStorage()
        {
        }

        public long Init(string dtmSystemTag, string channelPath, IFdtContainer container)
        {
            if (null == dtmSystemTag ||
               0 == dtmSystemTag.Length ||
               null == channelPath ||
               0 == channelPath.Length ||
               null == container)
                return Constants.HRESULT.E_INVALIDARG;

            try
            {
                this.SystemTag = dtmSystemTag;
                this.ChannelPath = channelPath;
                this.FdtContainer = container;

                return Constants.HRESULT.S_OK;
            }
            catch (Exception excep)
            {
                Trace.Write(excep.ToString() + "\n");
            }

            return Constants.HRESULT.E_FAIL;
        }

        public void InitNew(IStorage storage)
        {
            /* dummy */
            return;
        }
        public int IsDirty()
        {
            // Dirty (S_OK) while the working data holds uncommitted edits or the persistent data
            // differs from what the storage holds.
            return TransientData.Equals(PersistentData) && PersistentData.Equals(storedData) ? 1 : 0;
        }

        public void IsValid()
        {
        }

        public void Load(IStorage storage)
        {
            if (null == storage)
                return;

            try
            {
                SimpleStorage simpleStorageRoot = new SimpleStorage(storage);
                                
                IStorage pdiRootStorage = simpleStorageRoot.OpenStorage("pdi", false);
                if (null == pdiRootStorage)
                    return;

                SimpleStorage simpleStoragePdiRoot = new SimpleStorage(pdiRootStorage);
                SimpleStorage simpleStorageController = new SimpleStorage(simpleStoragePdiRoot.OpenStorage("controller", false));

                string workingPdi = string.Empty;
                simpleStorageController.LoadDeCompressedStream("pdi", ref workingPdi);
                this.TransientData.LoadProcessData(workingPdi);

                SimpleStorage simpleStorageChildDevices = new SimpleStorage(simpleStoragePdiRoot.OpenStorage("childDevices", false));

                IEnumSTATSTG pEnum;
                simpleStorageChildDevices.Store.EnumElements(0, System.IntPtr.Zero, 0, out pEnum);

                uint pceltFetched = 0;
                do
                {
                    STATSTG[] arr = new STATSTG[1];
                    pEnum.Next(1, arr, out pceltFetched);

                    if (0 != pceltFetched)
                    {
                        var streamName = arr[0].pwcsName;
                        string value = string.Empty;
                        simpleStorageChildDevices.LoadDeCompressedStream(streamName, ref value);
                        if (0 < value.Count())
                        {
                            var childDeviceProxy = new ChildDeviceProxy();
                            childDeviceProxy.PdiFragment = value;
                            this.TransientData.ChildDtmProxies.Add(SimpleStorage.Base64urlToUuid(streamName), childDeviceProxy);
                        }
                    }

                } while (pceltFetched > 0);


                //overwrite for persistent data
                this.PersistentData = new DataModel(this.TransientData);
                this.storedData = new DataModel(this.PersistentData);

            }
            catch (Exception excep)
            {
#if DEBUG
                Trace.Write(excep.ToString() + "\n");
#endif
                throw;
            }

            return;
        }

        /// <summary>
        /// This method is called from the FDT Container when a parameter of a child device has changed is changed.
        /// Parameters are gathered via the GetDeviceParameter method.
        /// </summary>
        /// <param name="childSystemTag"></param>
        public void OnChildParameterChanged(string childSystemTag)
        {
            try
            {
                string strParameter = String.Empty;
                if (!this.GetDeviceParameter(childSystemTag, ref strParameter, "/pdif:PDIFragment") || 0 == strParameter.Count())
                {
                    Trace.Write("GetDeviceParameter not available. System tag of device: " + childSystemTag + "\n" + strParameter);
                    return;
                }

                if (!IsPdiFragment(strParameter))
                {
                    Trace.Write("GetDeviceParameter returned an invalid string. System tag of device: " + childSystemTag + "\n" + strParameter + "\n");
                    return;
                }

                if (1 == this.traceLevel)
                    Trace.Write("Get fragment of slave. System tag of device: " + childSystemTag + "\n" + strParameter + "\n");

                var bIsFragment = ConvertProcessData(ref strParameter);
                StoreChildProxy(this.PersistentData, childSystemTag, strParameter, bIsFragment);
                StoreChildProxy(this.TransientData, childSystemTag, strParameter, bIsFragment);
            }
            catch (Exception excep)
            {
                Trace.Write(excep.ToString() + "\n");
            }
        }

        public void OnLockDataSet(string systemTag, string userName)
        {
        }

        public void OnParameterChanged(string systemTag, string parameter)
        {
            /* dummy */
            return;
        }

        public bool OnUnlockDataSet(string systemTag, string userName)
        {
            return false;
        }

        public void Revert()
        {
            //overwrite for transient data
            this.TransientData = new DataModel(this.PersistentData);
        }

        public void Save(IStorage storage,[ComAliasName("Microsoft.VisualStudio.OLE.Interop.BOOL")] int sameAsLoad)
        {    
            //Copies the data from the the Dtmns data to the ProcessData object
            //I know this is ugly as hell, but it's only using the export of IProcessDataInfo
            //no export function will be called
            string emptyPDI = LoadMasterPdi();
            
            if (null == this.PersistentData.ProcessDataInstance) 
                ReloadData(true,false,emptyPDI);

            //we are using a local instance for the empty pdi, as persistent data maybe modified!
            DataModel emptydataModel = new DataModel();
            emptydataModel.LoadProcessData(emptyPDI);

            Zaldato.XML.ProcessData.ProcessData emptyProcessData = emptydataModel.ProcessDataInstance;
            if (null == emptyProcessData)
                throw new MemberAccessException("Not possible to read the PDI XML and to access the process data object");

            
            if (null == storage) return;
            try
            {
                SimpleStorage simpleStorageRoot = new SimpleStorage(storage);

                //create storage structure for pdi;
                SimpleStorage simpleStoragePdiRoot = new SimpleStorage(simpleStorageRoot.OpenStorage("pdi",true));
                SimpleStorage simpleStorageController = new SimpleStorage(simpleStoragePdiRoot.OpenStorage("controller",true));

                //store working pdi
                simpleStorageController.StoreCompressedStream("pdi", this.PersistentData.ProcessDataInstance.XML());

                SimpleStorage simpleStorageChildDevices = new SimpleStorage(simpleStoragePdiRoot.OpenStorage("childDevices",true));

                //create list of children to delete if they are missing in the DTM      
                var deletedAdaptersList = new List<string>();

                for (int index = 0; index < this.PersistentData.ChildDtmProxies.Count; index++)
                {
                    var systemTag = this.PersistentData.ChildDtmProxies
                        .ElementAt(index).Key;
                    
                    //check if child is still existing
                    var wasAdapter = emptyProcessData.Adapter
                        .Where(adapter => adapter.systemTag == systemTag)
                        .FirstOrDefault();

                    var wasSlave = emptyProcessData.Controller
                        .SelectMany(controller => controller.Channel)
                            .SelectMany(channel => channel.Device)
                        .Where(device => device.systemTag == systemTag)
                        .FirstOrDefault();

                    //if still existing, store the child; otherwise put it on the delete list.
                    if (null != wasAdapter || null != wasSlave)
                    {
                        //store the child now
                        var childStreamName = (SimpleStorage.UuidToBase64url(this.PersistentData.ChildDtmProxies.ElementAt(index).Key));
                        simpleStorageChildDevices.StoreCompressedStream(childStreamName,PersistentData.ChildDtmProxies.ElementAt(index).Value.PdiFragment);
                    }
                    else
                    {
                        deletedAdaptersList.Add(systemTag);
                    }
                }

                //remove the nonexisting adapters from the childdevice proxies.

                foreach(string systemTag in deletedAdaptersList)
                {
                    PersistentData.ChildDtmProxies.Remove(systemTag);
                }
                this.storedData = new DataModel(this.PersistentData);
            }
            catch (Exception excep)
            {
#if DEBUG
                Trace.Write(excep.ToString() + "\n");
#endif
                throw;
            }
        }

        public void SaveCompleted(IStorage storageNew)
        {
            /* dummy */
            return;
        }

        /// <summary>
        /// SetParameters loads the XML data into a ProcessData instance.
        /// The path variable defines in which ProcessData instance this shall happen.
        /// </summary>
        /// <param name="parameterPath"> defines if this is the persistent or working pdi (/pdi:PDI, /pdi:PDIWorking)</param>
        /// <param name="fdtXmlDocument">xml data</param>
        public bool SetParameters(String parameterPath, String fdtXmlDocument)
        {
            if ("/pdi:PDIWorking" == parameterPath)
            {
                if (Constants.HRESULT.S_OK == this.TransientData.LoadProcessData(fdtXmlDocument))
                {
                    return true;
                }
                return false;
            }
            else if ("/pdi:PDI" == parameterPath)
            {
                if (Constants.HRESULT.S_OK == this.PersistentData.LoadProcessData(fdtXmlDocument))
                {
                    return true;
                }
                return false;
            }

            return true;
        }
        #endregion

        #region PrivateMethods

        protected virtual void Dispose(bool disposing)
        {
            if (this.handlesAssemblyResolve)
            {
                AppDomain.CurrentDomain.AssemblyResolve -= CurrentDomain_AssemblyResolve;
                this.handlesAssemblyResolve = false;
            }
        }

        /// <summary>
        /// Assembly resolve handler; no assembly is resolved.
        /// </summary>
        public Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            System.Reflection.AssemblyName assemblyname = new System.Reflection.AssemblyName(args.Name);
            return null;
        }

        private void ValidationCallBack(object sender, System.Xml.Schema.ValidationEventArgs e)
        {
            throw new Exception();
        }
        #endregion
    }
}
