using System;
using System.Collections.Generic;
using System.Linq;
using DTMBaseLib;
using Zaldato.PNIOIsoModuleConfigControl.Interfaces;

namespace Zaldato.PNIOIsoModuleConfigControl.ViewModels
{
  /// <summary>
  /// Root of the panel: holds the isochronous devices, passes on their change and error events and
  /// decides whether the panel may be edited.
  /// </summary>
  internal class PDIRootViewModel
    : BaseViewModel, IRootViewModel
  {
    readonly List<ITriState> devices;
    bool isEditable;



    public PDIRootViewModel(IEnumerable<ITriState> devices, userLevel userLevel, E_ONLINE_STATUS onlineState)
    {
      this.devices = devices.ToList();

      foreach(var device in this.devices.OfType<IDataInformation>())
      {
        device.IsochronousChanged += (sender, e) => this.Raise(this.IsochronousChanged);
        device.ErrorChanged += (sender, e) => this.Raise(this.ErrorChanged);
      }

      this.SetUserLevel(userLevel, onlineState);
    }



    public event EventHandler ErrorChanged;



    public event EventHandler IsochronousChanged;



    /// <summary>
    /// The error texts of all devices that have errors, one per line.
    /// </summary>
    public string GetError
    {
      get
      {
        return string.Join(Environment.NewLine, this.Devices.Where(device => device.HasErrors).Select(device => device.GetError));
      }
    }



    public bool HasErrors
    {
      get
      {
        return this.Devices.Any(device => device.HasErrors);
      }
    }



    public bool IsEditable
    {
      get
      {
        return this.isEditable;
      }
      private set
      {
        this.SetProperty(ref this.isEditable, value, "IsEditable");
      }
    }



    public IEnumerable<object> Items
    {
      get
      {
        return this.devices;
      }
    }



    IEnumerable<IErrorInformation> Devices
    {
      get
      {
        return this.devices.OfType<IErrorInformation>();
      }
    }



    /// <summary>
    /// As in the signal configuration, edits are allowed only offline and above the observer
    /// level.
    /// </summary>
    public void SetUserLevel(userLevel userlevel, E_ONLINE_STATUS onlineState)
    {
      this.IsEditable = onlineState == E_ONLINE_STATUS.E_DISCONNECTED && userlevel > userLevel.eObserver;
    }



    void Raise(EventHandler handler)
    {
      if(handler != null)
      {
        handler(this, System.EventArgs.Empty);
      }
    }
  }
}
