using Zaldato.SignalConfigurationsControl.Events;
using Zaldato.XML.ProcessData;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;
using System;
using System.Collections.ObjectModel;

namespace Zaldato.SignalConfigurationsControl.ViewModels
{
    /// <summary>
    /// DataContext of SignalConfigUI. Holds the PDI fragment being edited, one GridModule per module with signals,
    /// and the transform rules that all rows share.
    /// </summary>
    public class SignalConfigUIModel : NotificationObject
    {
        #region Private Fields

        private IEventAggregator eventAggregator = new EventAggregator();
        private bool isEnabled = true;
        private ObservableCollection<GridModule> modules = new ObservableCollection<GridModule>();
        private PDIFragment pdiFragment = null;
        private TransformRules transformRules = new TransformRules();
        private double viewHeight = double.PositiveInfinity;
        private double viewWidth = double.PositiveInfinity;
        #endregion Private Fields

        #region Constructor

        public SignalConfigUIModel()
        {
            // every change a row publishes is reported to the host through the control
            eventAggregator.GetEvent<OnChangeEvent>().Subscribe((changed) =>
            {
                if (changed && ParentCtrl != null)
                {
                    ParentCtrl.OnConfigChanged();
                }
            });
        }
        #endregion Constructor

        #region Public Properties

        /// <summary>
        /// The control that hosts the view; it is told about changes and errors and gives the view its size.
        /// </summary>
        public SignalConfigurationsControl ParentCtrl { get; set; }

        /// <summary>
        /// One row per module with signals, in the order of the fragment
        /// </summary>
        public ObservableCollection<GridModule> Modules
        {
            get { return modules; }
        }

        /// <summary>
        /// Height the view may take in the hosting control
        /// </summary>
        public double ViewHeight
        {
            get { return viewHeight; }
            set
            {
                if (viewHeight != value)
                {
                    viewHeight = value;
                    this.RaisePropertyChanged(() => this.ViewHeight);
                }
            }
        }

        /// <summary>
        /// Width the view may take in the hosting control
        /// </summary>
        public double ViewWidth
        {
            get { return viewWidth; }
            set
            {
                if (viewWidth != value)
                {
                    viewWidth = value;
                    this.RaisePropertyChanged(() => this.ViewWidth);
                }
            }
        }
        #endregion Public Properties

        #region Methods

        /// <summary>
        /// The PDI fragment with the changes of all rows, or an empty string when none is loaded
        /// </summary>
        public string GetContent()
        {
            return pdiFragment == null ? String.Empty : pdiFragment.XML();
        }

        /// <summary>
        /// Takes the host's transform rules. Empty rules keep the ones in force; the string table and the mode
        /// have no reader in the view.
        /// </summary>
        public void InitConfiguration(string configXML, string stringTable, int mode)
        {
            if (!String.IsNullOrWhiteSpace(configXML))
            {
                transformRules.Update(configXML);
            }
        }

        /// <summary>
        /// Writes the signals of every row back into the fragment; true also when no fragment is loaded.
        /// </summary>
        public bool SaveContent()
        {
            foreach (GridModule gridModule in modules)
            {
                gridModule.SaveModuleContent();
            }
            return true;
        }

        public void SetEnabled(bool enable)
        {
            isEnabled = enable;
            eventAggregator.GetEvent<EnabledEvent>().Publish(enable);
        }

        /// <summary>
        /// The view has no localized texts; the control switches its title itself (OnChangeLanguage).
        /// </summary>
        public void SetLanguage(int languageID)
        {
        }

        /// <summary>
        /// Replaces the rows by those of the given fragment; an empty fragment leaves the view empty.
        /// </summary>
        public void UpdateContent(string pdiFragment)
        {
            modules.Clear();
            this.pdiFragment = null;
            if (String.IsNullOrEmpty(pdiFragment))
            {
                return;
            }

            this.pdiFragment = PDIFragment.CreatePDIFragment(pdiFragment);
            if (this.pdiFragment.Device != null)
            {
                AddModules(this.pdiFragment.Device.Module, null, String.Empty);
            }
            if (this.pdiFragment.Adapter != null)
            {
                AddModules(this.pdiFragment.Adapter.Module, null, String.Empty);
                foreach (Channel channel in this.pdiFragment.Adapter.Channel)
                {
                    foreach (Device device in channel.Device)
                    {
                        AddModules(device.Module, null, device.stationAddress);
                    }
                }
            }

            // new rows start enabled, so they are told the current state
            eventAggregator.GetEvent<EnabledEvent>().Publish(isEnabled);
        }

        /// <summary>
        /// Follows the size of the hosting control; the first call comes before ParentCtrl is set.
        /// </summary>
        public void UpdateSize()
        {
            if (ParentCtrl != null)
            {
                ViewWidth = ParentCtrl.ClientSize.Width;
                ViewHeight = ParentCtrl.ClientSize.Height;
            }
        }

        private void AddModules(Module[] pdiModules, Module pdiParentModule, string rootId)
        {
            foreach (Module pdiModule in pdiModules)
            {
                if (pdiModule.Signal.Length > 0)
                {
                    modules.Add(new GridModule(pdiModule, ref transformRules, eventAggregator, pdiParentModule, rootId));
                }
                AddModules(pdiModule.SubModule, pdiModule, rootId);
            }
        }
        #endregion Methods
    }
}
