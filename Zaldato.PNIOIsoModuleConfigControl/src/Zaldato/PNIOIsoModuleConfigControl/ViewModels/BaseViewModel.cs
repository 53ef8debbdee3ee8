using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Zaldato.PNIOIsoModuleConfigControl.ViewModels
{
  /// <summary>
  /// Property change notification for the view models; the setters return true only when the value
  /// changed.
  /// </summary>
  internal abstract class BaseViewModel : INotifyPropertyChanged
  {
    public event PropertyChangedEventHandler PropertyChanged;



    protected bool SetProperty<T>(ref T storage, T value, string propertyName)
    {
      return this.SetProperty(ref storage, value, null, propertyName);
    }



    /// <summary>
    /// The value is stored first, then the action runs (it may read the new value), then
    /// PropertyChanged is raised.
    /// </summary>
    protected bool SetProperty<T>(ref T storage, T value, Action onChanged, string propertyName)
    {
      if(EqualityComparer<T>.Default.Equals(storage, value))
      {
        return false;
      }

      storage = value;

      if(onChanged != null)
      {
        onChanged();
      }

      this.OnPropertyChanged(propertyName);

      return true;
    }



    protected void OnPropertyChanged(string propertyName)
    {
      if(this.PropertyChanged != null)
      {
        this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
      }
    }
  }
}
