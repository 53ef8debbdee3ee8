/*
 * Presents one device node in a tree of tri-state checkbox items, wrapping a Device and its
 * isochronous timing record. The constructor reads the record's integer timing strings, divides
 * them by 1000000 and keeps them in fields, then ties this node's checkbox state to its children.
 * Child changes bubble up through TriStateChanged into TriStateItemChanged, and a change made on
 * this node is pushed down through SetTriState. The time setters check each value against min, max
 * and interval, record keyed errors that are shown through INotifyDataErrorInfo and
 * IDataErrorInfo, and write only valid values back to the record. Any accepted edit raises
 * IsochronousChanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Zaldato.PNIOIsoModuleConfigControl.EventArgs;
using Zaldato.PNIOIsoModuleConfigControl.Interfaces;
using Zaldato.PNIOIsoModuleConfigControl.Serialization;
using Zaldato.XML.ProcessData;
using Calculation = Zaldato.PNIOIsoModuleConfigControl.Enums.Calculation;
using Resources = Zaldato.PNIOIsoModuleConfigControl.Properties.Resources;



namespace Zaldato.PNIOIsoModuleConfigControl.ViewModels
{
  using System;



  /// <summary>
  /// Child items must implement ITriState; only children that also implement IProcessDataItem count
  /// toward Required.
  /// </summary>
  internal class PDIDeviceViewModel
    : BaseViewModel, IProcessDataItem, ITriState, IDataInformation, IErrorInformation, System.ComponentModel.INotifyDataErrorInfo, IDataErrorInfo
  {
    /// <summary>
    /// Resource keys, not message text; GetErrors looks each key up in Resources and fills in the
    /// stored bound.
    /// </summary>
    readonly string errorMessageInOutputMax = "ErrorMessageInOutputMax";
    readonly string errorMessageInOutputMin = "ErrorMessageInOutputMin";
    readonly string errorMessageInOutputStepSize = "ErrorMessageInOutputStepSize";
    /// <summary>
    /// Scale between the record's integer strings and the displayed doubles, for example "250000" /
    /// 1000000 = 0.25.
    /// </summary>
    readonly uint factor = 1000000;
    /// <summary>
    /// Used with trailingZero to print the interval in the step-size message without trailing
    /// zeros, for example 0.125 becomes "0.125".
    /// </summary>
    readonly string format = "F25";
    readonly char trailingZero = '0';

    ObservableCollection<KeyValuePair<string, bool>> calculation =
      new ObservableCollection<KeyValuePair<string, bool>>();

    /// <summary>
    /// Times read at construction, restored whenever the calculation mode switches to Automatic.
    /// </summary>
    double defaultAutomaticInputTime;
    double defaultAutomaticOutputTime;
    /// <summary>
    /// Maps a property name to its (resource key, bound value) errors. A list can stay in the map
    /// after its last entry is removed, so emptiness is judged by Count.
    /// </summary>
    Dictionary<string, List<Tuple<string, object>>> errorDictionary =
      new Dictionary<string, List<Tuple<string, object>>>();

    string imagePath = string.Empty;
    bool required;
    Calculation selectedCalculationItem;
    /// <summary>
    /// Write-back callbacks assigned in DefineActions and handed to SetProperty by the matching
    /// setters.
    /// </summary>
    Action setAutoCalcAction;
    Action setUserInputAction;

    Action setUserOutputAction;
    string systemTag = string.Empty;
    string tag = string.Empty;
    double userInputTime;
    double userInputTimeInterval;
    double userInputTimeMax;
    double userInputTimeMin;
    double userOutputTime;
    double userOutputTimeInterval;
    double userOutputTimeMax;
    double userOutputTimeMin;
    /// <summary>
    /// Null means the children disagree.
    /// </summary>
    bool? triState = false;

    string type = string.Empty;



    public PDIDeviceViewModel(
    Device device,
      IEnumerable<ITriState> childItems,
      IsochronousDevice isochronousProperty)
    {
      this.Device = device;
      this.IsochronousProperty = isochronousProperty;

      this.Type = string.Format("{0} <{1}>", this.Device.displayName, this.Device.stationAddress);
      this.ImagePath = @"..\Images\Device.png";
      this.Tag = this.Device.displayName;
      this.SystemTag = this.Device.systemTag;

      // Items must be assigned before the initializers and RegisterEvents, which all walk it.
      this.IsTriStateChildItemChanged = false;
      this.Items = new ObservableCollection<ITriState>(childItems);
      this.InitializeRequired();
      this.InitializeTriState();

      this.RegisterEvents();
      // DefineActions runs before the SelectedCalculationItem assignment below, so the action that
      // setter hands to SetProperty is already assigned.
      this.DefineActions();

      try
      {
        // Fields are written directly so construction skips validation, write-back and change
        // events.
        this.userInputTime = Convert.ToDouble(isochronousProperty.Item.UserInputTime) / this.factor;
        this.userOutputTime = Convert.ToDouble(isochronousProperty.Item.UserOutputTime) / this.factor;

        this.defaultAutomaticInputTime = this.UserInputTime;
        this.defaultAutomaticOutputTime = this.UserOutputTime;

        this.userInputTimeInterval = Convert.ToDouble(isochronousProperty.Item.UserInputTimeInterval) / this.factor;
        this.userInputTimeMax = Convert.ToDouble(isochronousProperty.Item.UserInputTimeMax) / this.factor;
        this.userInputTimeMin = Convert.ToDouble(isochronousProperty.Item.UserInputTimeMin) / this.factor;

        this.userOutputTimeInterval = Convert.ToDouble(isochronousProperty.Item.UserOutputTimeInterval) / this.factor;
        this.userOutputTimeMax = Convert.ToDouble(isochronousProperty.Item.UserOutputTimeMax) / this.factor;
        this.userOutputTimeMin = Convert.ToDouble(isochronousProperty.Item.UserOutputTimeMin) / this.factor;

        // Convert.ToBoolean accepts "True" or "False" in any case; any other text throws and is
        // wrapped by the catch below.
        var readValue = Convert.ToBoolean(isochronousProperty.Item.AutoCalc);

        if(readValue == true)
        {
          this.SelectedCalculationItem = Enums.Calculation.Automatic;
        }
        else
        {
          this.SelectedCalculationItem = Enums.Calculation.Manuel;
        }
      }
      catch(Exception exception)
      {
        // Any failure in the block, including a conversion or parse error, is rethrown with the
        // original as inner exception.
        throw new Exception("Could not convert string. The provided parameter is invalid.", exception);
      }
    }



    /// <summary>
    /// Gives the view every member of the enum as the list of choices.
    /// </summary>
    public System.Array Calculation
    {
      get
      {
        return System.Enum.GetValues(typeof(Calculation));
      }
    }



    public event System.EventHandler ErrorChanged;



    public event System.EventHandler<System.ComponentModel.DataErrorsChangedEventArgs> ErrorsChanged;



    public event System.EventHandler IsochronousChanged;



    public event System.EventHandler<TriStateEventArgs> TriStateChanged;



    public Device Device
    {
      get;
      private set;
    }



    /// <summary>
    /// An empty name makes GetErrors gather messages for all properties, joined by line breaks.
    /// </summary>
    public string Error
    {
      get
      {
        return this.GenerateErrorMessageForDataErrorInfoInterface(string.Empty);
      }
    }



    public string GetError
    {
      get
      {
        return this.GenerateErrorMessageForDataErrorInfoInterface(string.Empty);
      }
    }



    public bool HasErrors
    {
      get
      {
        // True as soon as any property has at least one error entry.
        if(errorDictionary.Where(errorItem => errorItem.Value.Count > 0).Select(errorItem => errorItem.Key).FirstOrDefault() != null)
        {
          return true;
        }

        return false;
      }
    }



    public string ImagePath
    {
      get
      {
        return this.imagePath;
      }
      protected set
      {
        this.SetProperty(ref this.imagePath, value, "ImagePath");
      }
    }



    public bool? InternalTriState
    {
      get
      {
        return this.triState;
      }
    }



    public IsochronousDevice IsochronousProperty
    {
      get;
      private set;
    }



    public bool IsTriStateChildItemChanged
    {
      get;
      private set;
    }



    public ObservableCollection<ITriState> Items
    {
      get;
      protected set;
    }



    public bool Required
    {
      get
      {
        return this.required;
      }
      protected set
      {
        this.SetProperty(ref this.required, value, "Required");
      }
    }



    public Calculation SelectedCalculationItem
    {
      get
      {
        return this.selectedCalculationItem;
      }
      set
      {
        // Runs only when the mode actually changes. Switching to Automatic sends the
        // construction-time values through the validating time setters, which may write them back.
        if(this.SetProperty(ref this.selectedCalculationItem, value, this.setAutoCalcAction, "SelectedCalculationItem"))
        {
          if(this.SelectedCalculationItem == Enums.Calculation.Automatic)
          {
            this.UserInputTime = this.defaultAutomaticInputTime;
            this.UserOutputTime = this.defaultAutomaticOutputTime;
          }

          this.RaiseIsochronousChangeEvent();
        }
      }
    }



    public string SystemTag
    {
      get
      {
        return this.systemTag;
      }
      protected set
      {
        this.SetProperty(ref this.systemTag, value, "SystemTag");
      }
    }



    public string Tag
    {
      get
      {
        return this.tag;
      }
      protected set
      {
        this.SetProperty(ref this.tag, value, "Tag");
      }
    }



    public bool? TriState
    {
      get
      {
        return this.InternalTriState;
      }
      set
      {
        // IsochronousChanged fires even when SetTriStateProperty rejected the value or nothing
        // changed.
        if(this.SetTriStateProperty(value))
        {
          this.OnPropertyChanged("TriState");
          this.RaiseTriStateChangedEvent();
        }

        this.RaiseIsochronousChangeEvent();
      }
    }



    public string Type
    {
      get
      {
        return this.type;
      }
      protected set
      {
        this.SetProperty(ref this.type, value, "Type");
      }
    }



    public double UserInputTime
    {
      get
      {
        return this.userInputTime;
      }
      set
      {
        // Valid values go through SetProperty with the write-back action. Invalid values are still
        // shown and stored in the field but are not written back, so the record keeps its last
        // valid time.
        if(this.ValidateUserTime(this.userInputTimeMin, this.userInputTimeMax, this.UserInputTimeInterval, value, "UserInputTime"))
        {
          if(this.SetProperty(ref this.userInputTime, value, this.setUserInputAction, "UserInputTime"))
          {
            this.RaiseIsochronousChangeEvent();
          }
        }
        else
        {
          if(this.SetProperty(ref this.userInputTime, value, "UserInputTime"))
          {
            this.RaiseIsochronousChangeEvent();
          }
        }
      }
    }



    public double UserInputTimeInterval
    {
      get
      {
        return this.userInputTimeInterval;
      }
      private set
      {
        this.SetProperty(ref this.userInputTimeInterval, value, "UserInputTimeInterval");
      }
    }



    public double UserOutputTime
    {
      get
      {
        return this.userOutputTime;
      }
      set
      {
        // Same flow as UserInputTime, using the output bounds and write-back action.
        if(this.ValidateUserTime(this.userOutputTimeMin, this.userOutputTimeMax, this.UserOutputTimeInterval, value, "UserOutputTime"))
        {
          if(this.SetProperty(ref this.userOutputTime, value, this.setUserOutputAction, "UserOutputTime"))
          {
            this.RaiseIsochronousChangeEvent();
          }
        }
        else
        {
          if(this.SetProperty(ref this.userOutputTime, value, "UserOutputTime"))
          {
            this.RaiseIsochronousChangeEvent();
          }
        }
      }
    }



    public double UserOutputTimeInterval
    {
      get
      {
        return this.userOutputTimeInterval;
      }
      private set
      {
        this.SetProperty(ref this.userOutputTimeInterval, value, "UserOutputTimeInterval");
      }
    }



    public string this[string columnName]
    {
      get
      {
        return this.GenerateErrorMessageForDataErrorInfoInterface(columnName);
      }
    }



    /// <summary>
    /// Null returns null. An empty name returns every message, or null when there are none. A known
    /// name returns that property's messages, which can be an empty sequence. An unknown name
    /// returns null.
    /// </summary>
    public IEnumerable GetErrors(string propertyName)
    {
      if(propertyName != null)
      {
        if(propertyName != string.Empty)
        {
          List<Tuple<string, object>> errorDictionaryEntry;

          if(this.errorDictionary.TryGetValue(propertyName, out errorDictionaryEntry))
          {
            // The query is deferred, so messages are formatted from the list's current contents
            // each time it is enumerated.
            return errorDictionaryEntry.Select(item => new
              {
                item,
                stringRepresentation = string.Format(
                  string.Format(Resources.ResourceManager.GetString(item.Item1), item.Item2))
              })
              .Select(a => a.stringRepresentation);
          }
        }
        else
        {
          var errors = this.errorDictionary.Select(
                item => new
                {
                  item,
                  valueList = item.Value
                })
              .SelectMany(
                a => a.valueList,
                (a, value) => new
                  {
                    a,
                    value
                  })
              .Select(a => new
                {
                  a,
                  stringRepresentation = String.Format(
                    String.Format(Resources.ResourceManager.GetString(a.value.Item1), a.value.Item2))
                })
              .Select(a => a.stringRepresentation)
              .ToList();

          if(errors.Count() != 0)
          {
            return errors;
          }
        }
      }

      return null;
    }



    /// <summary>
    /// Sets the field without notifying: for example children (true, true) give true, (true, false)
    /// give null, and no children give null.
    /// </summary>
    public void InitializeTriState()
    {
      bool? value = null;

      if(this.Items.Count != 0)
      {
        value = this.Items[0].TriState;

        foreach(var item in this.Items)
        {
          if(value != item.TriState)
          {
            value = null;

            break;
          }
        }
      }

      this.triState = value;
    }



    /// <summary>
    /// Called by a parent to push its state down; it sets this node and then every child in turn,
    /// without raising TriStateChanged.
    /// </summary>
    public virtual void SetTriState(bool? triState)
    {
      this.SetProperty(ref this.triState, triState, "TriState");
      this.SetChildTriProperty(this.Items);
    }



    /// <summary>
    /// Required is true if at least one child IProcessDataItem is required.
    /// </summary>
    protected virtual void InitializeRequired()
    {
      bool isFound = false;

      foreach(var item in this.Items)
      {
        var processDataItem = item as IProcessDataItem;

        if(processDataItem != null && processDataItem.Required == true)
        {
          isFound = true;
          break;
        }
      }

      this.Required = isFound;
    }



    protected virtual void RaiseErrorChangedEvent()
    {
      if(this.ErrorChanged != null)
      {
        this.ErrorChanged(this, System.EventArgs.Empty);
      }
    }



    protected virtual void RaiseErrorsChangedEvent(string propertyName)
    {
      if(this.ErrorsChanged != null)
      {
        this.ErrorsChanged(this, new System.ComponentModel.DataErrorsChangedEventArgs(propertyName));
      }
    }



    protected virtual void RaiseIsochronousChangeEvent()
    {
      if(this.IsochronousChanged != null)
      {
        this.IsochronousChanged(this, System.EventArgs.Empty);
      }
    }



    protected virtual void RaiseTriStateChangedEvent()
    {
      if(this.TriStateChanged != null)
      {
        this.TriStateChanged(this, new Zaldato.PNIOIsoModuleConfigControl.EventArgs.TriStateEventArgs(this.TriState));
      }
    }



    /// <summary>
    /// Only the children present now are subscribed here; later additions and removals are handled
    /// in Items_CollectionChanged.
    /// </summary>
    protected void RegisterEvents()
    {
      foreach(var item in this.Items)
      {
        item.TriStateChanged += this.TriStateItemChanged;
      }

      this.Items.CollectionChanged += this.Items_CollectionChanged;
    }



    /// <summary>
    /// Returns whether the stored state changed. On a non-required node, a change made on the node
    /// itself turns null into false, so clicking a mixed box unchecks it, and pushes the result to
    /// the children. A change that came from a child keeps the computed value, which may be null,
    /// and is not pushed back down. A required node accepts only changes coming from children. In
    /// every path the child-origin flag is cleared.
    /// </summary>
    protected virtual bool SetTriStateProperty(bool? value)
    {
      if(this.triState != value)
      {
        if(this.Required == false)
        {
          if(this.IsTriStateChildItemChanged == false)
          {
            if(value == null)
            {
              this.triState = false;
            }
            else
            {
              this.triState = value;
            }

            this.SetChildTriProperty(this.Items);
          }
          else
          {
            this.triState = value;
            this.IsTriStateChildItemChanged = false;
          }

          return true;
        }
        else if(this.IsTriStateChildItemChanged)
        {
          this.triState = value;
          this.IsTriStateChildItemChanged = false;

          return true;
        }

        return false;
      }

      this.IsTriStateChildItemChanged = false;

      return false;
    }



    void DefineActions()
    {
      this.setAutoCalcAction = () =>
      {
        switch(this.SelectedCalculationItem)
        {
          case Enums.Calculation.Automatic:
            // These strings are the ones the constructor's Convert.ToBoolean reads back.
            this.IsochronousProperty.Item.AutoCalc = "True";

            break;
          case Enums.Calculation.Manuel:
            this.IsochronousProperty.Item.AutoCalc = "False";

            break;
          default:
            throw new ArgumentException("This enum type is not defined");
        }
      };

      // This writes back in the stored integer unit, using factor 1000000. For example, 1.5
      // becomes "1500000". The product is rounded to the nearest integer, so 1.001 is stored as
      // "1001000" and not truncated to "1000999"; the uint cast needs a non-negative value.
      this.setUserInputAction = () => this.IsochronousProperty.Item.UserInputTime = Convert.ToString((uint) Math.Round(this.UserInputTime * this.factor));

      this.setUserOutputAction = () => this.IsochronousProperty.Item.UserOutputTime = Convert.ToString((uint) Math.Round(this.UserOutputTime * this.factor));
    }



    /// <summary>
    /// Joins the messages with Environment.NewLine and then removes the final separator, so two
    /// errors give "A" + NewLine + "B".
    /// </summary>
    string GenerateErrorMessageForDataErrorInfoInterface(string propertyName)
    {
      var errors = this.GetErrors(propertyName);

      if(errors == null)
      {
        return string.Empty;
      }

      string localListError = string.Empty;

      foreach(object item in errors)
      {
        localListError += item + System.Environment.NewLine;
      }

      if(localListError.Length != 0)
      {
        localListError = localListError.Remove(localListError.Length - System.Environment.NewLine.Length);
      }

      return localListError;
    }



    void Items_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      // Only Add and Remove actions change the subscriptions to child TriStateChanged events.
      if(e.Action == NotifyCollectionChangedAction.Add)
      {
        foreach(var item in e.NewItems)
        {
          if(item is ITriState)
          {
            var itemToAdd = item as ITriState;

            itemToAdd.TriStateChanged += this.TriStateItemChanged;
          }
        }
      }
      else if(e.Action == NotifyCollectionChangedAction.Remove)
      {
        foreach(var item in e.OldItems)
        {
          if(item is ITriState)
          {
            var itemToRemove = item as ITriState;

            itemToRemove.TriStateChanged -= this.TriStateItemChanged;
          }
        }
      }
    }



    /// <summary>
    /// Removes the first entry with that key. When no entry matches, FirstOrDefault yields null,
    /// Remove finds nothing and false is returned without an event.
    /// </summary>
    bool RemoveErrorMessage(string property, string messageKey)
    {
      List<Tuple<string, object>> value;
      bool isFound = this.errorDictionary.TryGetValue(
        property,
        out value);

      if(isFound)
      {
        var targetMessage = value.Where(item => item.Item1 == messageKey).FirstOrDefault();
        var itemWasDeleted = value.Remove(targetMessage);

        if(itemWasDeleted)
        {
          this.RaiseErrorsChangedEvent(property);
        }

        return itemWasDeleted;
      }

      return false;
    }



    void SetChildTriProperty(ObservableCollection<ITriState> items)
    {
      foreach(var item in items)
      {
        item.SetTriState(this.TriState);
      }
    }



    /// <summary>
    /// Returns false when an entry with the same key already exists; that entry keeps its old bound
    /// value. ErrorsChanged is raised on every call, even when nothing was added.
    /// </summary>
    bool SetErrorMessage(string property, string messageKey, object value)
    {
      bool noEqualValue = true;

      bool propertyExists = this.errorDictionary.ContainsKey(property);

      List<Tuple<string, object>> localValue;
      bool isFound = this.errorDictionary.TryGetValue(property, out localValue);

      var newEntry = Tuple.Create<string, object>(messageKey, value);

      if(propertyExists)
      {
        if(isFound == false)
        {
          this.errorDictionary[property] = new List<Tuple<string, object>> { newEntry };
        }
        else
        {
          var existingEntry = localValue.Where(item => item.Item1 == messageKey).FirstOrDefault();

          if(existingEntry == null)
          {
            localValue.Add(newEntry);
          }
          else
          {
            noEqualValue = false;
          }
        }
      }
      else
      {
        this.errorDictionary.Add(property, new List<Tuple<string, object>> { newEntry });
      }

      this.RaiseErrorsChangedEvent(property);

      return noEqualValue;
    }



    /// <summary>
    /// The flag set here makes SetTriStateProperty, through the TriState setter, take the value
    /// that came from a child without pushing it back down. The aggregate is computed the same way
    /// as in InitializeTriState.
    /// </summary>
    void TriStateItemChanged(object sender, TriStateEventArgs eventArgs)
    {
      this.IsTriStateChildItemChanged = true;
      bool? valueOfTriState = this.Items[0].TriState;

      foreach(var item in this.Items)
      {
        if(valueOfTriState != item.TriState)
        {
          valueOfTriState = null;
          break;
        }
      }

      this.TriState = valueOfTriState;
    }



    /// <summary>
    /// ErrorChanged is raised only when the max error is newly added or actually removed, not on
    /// repeated identical results.
    /// </summary>
    bool ValidateUserMaxTime(double maxTime, double time, string property)
    {
      if(time > maxTime)
      {
        bool noEqualValue = this.SetErrorMessage(property, this.errorMessageInOutputMax, maxTime);

        if(noEqualValue)
        {
          this.RaiseErrorChangedEvent();
        }

        return false;
      }

      bool isValueRemoved = this.RemoveErrorMessage(property, this.errorMessageInOutputMax);

      if(isValueRemoved)
      {
        this.RaiseErrorChangedEvent();
      }

      return true;
    }



    bool ValidateUserMinTime(double minTime, double time, string property)
    {
      if(time < minTime)
      {
        bool noEqualValue = this.SetErrorMessage(property, this.errorMessageInOutputMin, minTime);

        if(noEqualValue)
        {
          this.RaiseErrorChangedEvent();
        }

        return false;
      }

      bool isValueRemoved = this.RemoveErrorMessage(property, this.errorMessageInOutputMin);

      if(isValueRemoved)
      {
        this.RaiseErrorChangedEvent();
      }

      return true;
    }



    /// <summary>
    /// Checks run in order min, max, step and stop at the first failure, so the later checks
    /// neither add nor clear their messages on that call.
    /// </summary>
    bool ValidateUserTime(double minTime, double maxTime, double stepTime, double time, string property)
    {
      if(this.ValidateUserMinTime(minTime, time, property) == false)
      {
        return false;
      }

      if(this.ValidateUserMaxTime(maxTime, time, property) == false)
      {
        return false;
      }

      if(this.ValidateUserTimeStepTime(stepTime, time, property) == false)
      {
        return false;
      }

      return true;
    }



    bool ValidateUserTimeStepTime(double stepTime, double time, string property)
    {
      // Decimal arithmetic avoids binary remainders: 0.3 % 0.1 in double is about 0.1, while
      // (decimal)0.3 % (decimal)0.1 is 0. A zero interval makes the decimal remainder throw
      // DivideByZeroException.
      if((decimal) time % (decimal) stepTime != 0)
      {
        bool noEqualValue = this.SetErrorMessage(property, this.errorMessageInOutputStepSize, stepTime.ToString(this.format).TrimEnd(this.trailingZero));

        if(noEqualValue)
        {
          this.RaiseErrorChangedEvent();
        }

        return false;
      }

      bool isValueRemoved = this.RemoveErrorMessage(property, this.errorMessageInOutputStepSize);

      if(isValueRemoved)
      {
        this.RaiseErrorChangedEvent();
      }

      return true;
    }
  }
}
