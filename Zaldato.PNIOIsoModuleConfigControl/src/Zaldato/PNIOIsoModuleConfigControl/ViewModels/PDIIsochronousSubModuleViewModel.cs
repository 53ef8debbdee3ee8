/*
 * Wraps one module's isochronous flag for a tri-state tree. The constructor reads the current and
 * required flags from IsochronousModule.Item. Setting TriState or calling SetTriState both go
 * through SetIsochronousMode, which writes the new value back to the same Item as text. Only the
 * TriState setter raises TriStateChanged.
 */
using System;
using System.Collections.ObjectModel;
using Zaldato.PNIOIsoModuleConfigControl.EventArgs;
using Zaldato.PNIOIsoModuleConfigControl.Interfaces;
using Zaldato.PNIOIsoModuleConfigControl.Serialization;
using Zaldato.XML.ProcessData;

namespace Zaldato.PNIOIsoModuleConfigControl.ViewModels
{
  /// <summary>
  /// An isochronous entry (a submodule, or a module that carries the property itself). Its
  /// TriState switches isochronous operation in the IsochronousModule; a required entry cannot be
  /// switched off.
  /// </summary>
  internal class PDIIsochronousSubModuleViewModel
    : BaseViewModel, IProcessDataItem, ITriState
  {
    bool? triState;



    public PDIIsochronousSubModuleViewModel(Module module, IsochronousModule isochronousModule)
    {
      this.IsochronousModule = isochronousModule;
      this.SystemTag = module.systemTag;
      this.Tag = module.displayName;
      // Shown as the display name followed by the address in angle brackets, e.g. a module named
      // Axis at address 3 gives "Axis <3>".
      this.Type = string.Format("{0} <{1}>", module.displayName, module.moduleAddress);
      this.ImagePath = @"..\Images\Module.png";
      this.Items = new ObservableCollection<ITriState>();
      this.Required = Convert.ToBoolean(isochronousModule.Item.IsochronousModeRequired);
      // SetIsochronousMode writes this flag as "True" or "False". Convert.ToBoolean reads such
      // text back, takes null as false and throws FormatException on any other text.
      this.triState = Convert.ToBoolean(isochronousModule.Item.IsochronousMode);
    }



    public event EventHandler<TriStateEventArgs> TriStateChanged;



    public string ImagePath { get; private set; }



    public IsochronousModule IsochronousModule { get; private set; }



    public ObservableCollection<ITriState> Items { get; private set; }



    public bool Required { get; private set; }



    public string SystemTag { get; private set; }



    public string Tag { get; private set; }



    public bool? TriState
    {
      get
      {
        return this.triState;
      }
      set
      {
        // The event fires only when SetIsochronousMode returns true, so switching off a required
        // entry raises nothing.
        if(this.SetIsochronousMode(value) && this.TriStateChanged != null)
        {
          this.TriStateChanged(this, new TriStateEventArgs(this.TriState));
        }
      }
    }



    public string Type { get; private set; }



    /// <summary>
    /// Applies the same rules as the TriState setter but never raises TriStateChanged, whatever the
    /// result.
    /// </summary>
    public void SetTriState(bool? triState)
    {
      this.SetIsochronousMode(triState);
    }



    /// <summary>
    /// Null counts as false. The new state is written to IsochronousModule.Item.IsochronousMode.
    /// </summary>
    bool SetIsochronousMode(bool? value)
    {
      bool isochronousMode = value == true;

      // Switching off is refused for false and null alike, and the field and the Item keep their
      // values.
      if(this.Required && isochronousMode == false)
      {
        return false;
      }

      // The field and the lambda go to SetProperty together, so one call sets both the state and
      // the Item text.
      return this.SetProperty(
        ref this.triState,
        isochronousMode,
        () => this.IsochronousModule.Item.IsochronousMode = Convert.ToString(isochronousMode),
        "TriState");
    }
  }
}
