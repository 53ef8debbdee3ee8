using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Zaldato.PNIOIsoModuleConfigControl.EventArgs;
using Zaldato.PNIOIsoModuleConfigControl.Interfaces;
using Zaldato.XML.ProcessData;

namespace Zaldato.PNIOIsoModuleConfigControl.ViewModels
{
  /// <summary>
  /// A module whose submodules are isochronous entries. Its TriState is the common state of its
  /// children, or null when they differ; a user change is pushed down to all children.
  /// </summary>
  internal class PDIModuleViewModel
    : BaseViewModel, IProcessDataItem, ITriState
  {
    bool? triState;



    public PDIModuleViewModel(Module module, IEnumerable<ITriState> childItems)
    {
      this.SystemTag = module.systemTag;
      this.Tag = module.displayName;
      this.Type = string.Format("{0} <{1}>", module.displayName, module.moduleAddress);
      this.ImagePath = @"..\Images\Module.png";
      this.Items = new ObservableCollection<ITriState>(childItems);
      this.Required = this.Items.OfType<IProcessDataItem>().Any(item => item.Required);
      this.triState = this.GetChildTriState();

      foreach(var item in this.Items)
      {
        item.TriStateChanged += this.TriStateItemChanged;
      }
    }



    public event EventHandler<TriStateEventArgs> TriStateChanged;



    public string ImagePath { get; private set; }



    public ObservableCollection<ITriState> Items { get; private set; }



    public bool Required { get; private set; }



    public string SystemTag { get; private set; }



    public string Tag { get; private set; }



    /// <summary>
    /// A user change (null counts as false) switches all children; a required module only follows
    /// its children.
    /// </summary>
    public bool? TriState
    {
      get
      {
        return this.triState;
      }
      set
      {
        if(this.Required == false)
        {
          this.SetTriState(value ?? false);
          this.RaiseTriStateChangedEvent();
        }
      }
    }



    public string Type { get; private set; }



    /// <summary>
    /// This sets the state and pushes it down to all children without raising TriStateChanged.
    /// </summary>
    public void SetTriState(bool? triState)
    {
      this.SetProperty(ref this.triState, triState, "TriState");

      foreach(var item in this.Items)
      {
        item.SetTriState(triState);
      }
    }



    bool? GetChildTriState()
    {
      var states = this.Items.Select(item => item.TriState).Distinct().ToList();

      return states.Count == 1 ? states[0] : null;
    }



    void RaiseTriStateChangedEvent()
    {
      if(this.TriStateChanged != null)
      {
        this.TriStateChanged(this, new TriStateEventArgs(this.TriState));
      }
    }



    /// <summary>
    /// Every child change is passed on, also when the common state stays the same, so that the
    /// device and the root hear of it.
    /// </summary>
    void TriStateItemChanged(object sender, TriStateEventArgs eventArgs)
    {
      this.SetProperty(ref this.triState, this.GetChildTriState(), "TriState");
      this.RaiseTriStateChangedEvent();
    }
  }
}
