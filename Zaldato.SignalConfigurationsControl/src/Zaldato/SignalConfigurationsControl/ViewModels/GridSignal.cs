using Zaldato.SignalConfigurationsControl.Events;
using Zaldato.Model.ProcessData;
using Zaldato.XML.ProcessData;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Xceed.Wpf.Toolkit;

namespace Zaldato.SignalConfigurationsControl.ViewModels
{
    public class GridSignal : NotificationObject
    {
        #region fields

        private bool isSigned;
        private uint signalBitLength;
        private List<string> childSignalsSysTags = new List<string>();
        private GridSignal parentGridSignal;
        private GridModule parentModule;
        private Signal pdiSignal;
        private bool applyAsArray;
        private int bitOffset;
        private int byteOffset;
        private string changedName;
        private WindowState configWndState;
        private bool isEditing;
        private bool isEnabled = true;
        private List<string> mergedSignalsSysTags = new List<string>();
        private long selectedTypeCount = 1;
        private SignalDataType selectedType;
        private TransformRules transformRules;
        private IEventAggregator eventAggregator;

        #endregion fields

        #region ctors

        public GridSignal(Signal pdiSignal, GridModule parentModule, ref TransformRules transformRules, IEventAggregator eventAggregator)
        {
            this.eventAggregator = eventAggregator;
            this.pdiSignal = pdiSignal;
            // Bit length covers the whole array, so a signal with 4 elements of a 16-bit type
            // holds 64 bits. Array conversions and group checks compare against this value. It is
            // taken once here and is not updated when the type or element count changes later.
            this.signalBitLength = SignalType.BitLength(this.pdiSignal.dataType) * this.pdiSignal.arrayElements;
            this.isSigned = SignalType.IsSigned(this.pdiSignal.dataType);
            this.transformRules = transformRules;
            this.selectedType = this.SignalNativeType;
            // Edit state starts equal to the stored signal, so an untouched dialog converts
            // nothing.
            this.selectedTypeCount = (int)this.ArrayElements;
            this.changedName = this.SignalDisplayName;
            this.parentModule = parentModule;
            // This reads SelectedTypeCount and SignalSelectedType, so it must run after both are
            // set above.
            this.applyAsArray = this.AllowedAsArray;

            // calculate offsets for bit signals
            if (this.SignalNativeType == SignalDataType.bit)
            {
                TransformRules.GetBitSignalOffsets(this.pdiSignal.signalAccessPath, out this.byteOffset, out this.bitOffset);
            }
            else
            {
                this.byteOffset = TransformRules.GetSignalByteOffset(this.pdiSignal.signalAccessPath);
            }

            // The window is closed before the change is applied. ApplySignalConfiguration can
            // insert or remove rows, and that must not happen under an open dialog.
            this.SignalConfigOKCommand = new DelegateCommand(() =>
            {
                this.ConfigWindowState = WindowState.Closed;
                this.ApplySignalConfiguration();
            });

            // Cancel goes back to the stored signal values. CancelSignalConfiguration also sets
            // IsEditing back to false.
            this.SignalConfigCancelCommand = new DelegateCommand(() =>
            {
                this.ConfigWindowState = WindowState.Closed;
                this.CancelSignalConfiguration();
            });
            this.ConfigWindowState = WindowState.Closed;

            // Reset is offered only on a signal that has split or merged results to undo.
            this.ResetSignalCommand = new DelegateCommand(() =>
            {
                this.ResetSignal();
            }, () => this.HasChilds);

            // A signal that already has children cannot be edited again until it is reset. A
            // multi-selection goes through the merge commands instead.
            this.SignalEditCommand = new DelegateCommand(() =>
            {
                this.UpdateConfigStateOpen();
            }, () => !this.IsGroupSelected && !this.HasChilds);

            // Merging is handled by the module, which marks the first selected row as the one that
            // runs the grouped edit. The flag decides whether the group becomes an array.
            this.MergeSignalsCommand = new DelegateCommand(() =>
            {
                parentModule.UpdateFirstInGroup(false);
            }, () => parentModule.IsSelectedGroupValid());

            this.MergeSignalsAsArrayCommand = new DelegateCommand(() =>
            {
                parentModule.UpdateFirstInGroup(true);
            }, () => parentModule.IsSelectedGroupValidForArray() );

            // Disabling the view also cancels an open configuration dialog (see OnEnabledEvent).
            this.eventAggregator.GetEvent<EnabledEvent>().Subscribe(OnEnabledEvent);
        }
        #endregion ctors

        #region properties

        public DelegateCommand MergeSignalsAsArrayCommand { get; set; }
        public DelegateCommand MergeSignalsCommand { get; set; }
        public DelegateCommand ResetSignalCommand { get; set; }
        public ICommand SignalConfigCancelCommand { get; set; }
        public ICommand SignalConfigOKCommand { get; set; }
        public DelegateCommand SignalEditCommand { get; set; }

        public string ActionName
        {
            get 
            { 
                // Text for the dialog title. A multi-selection yields either the array-grouping
                // text or the merge text, and a single row yields the edit text.
                return this.IsGroupSelected ? this.parentModule.IsGroupingForArray ? "Group Signals as Array" : "Merge Signals" :
                "Edit Signal";
            }
        }

        public bool IsGroupingAsArrayEnabled { get { return this.transformRules.IsTransformToArraySupported(); } }

        /// <summary>
        /// gets a flag stating whether the signal should currently be alllowed as
        /// an array
        /// </summary>
        public bool AllowedAsArray
        {
            get 
            {
                // The selected type times the chosen count must fill exactly the bits of the
                // original signal. For example, a 32-bit signal re-typed to a 16-bit type with
                // count 2 passes this check, while count 1 does not.
                uint reqBitLength = SignalType.BitLength(this.SignalSelectedType) * (uint)this.SelectedTypeCount;
                // Merged signals and multi-selections are excluded. Their array handling is driven
                // by UpdateApplyAsArrayFlag instead.
                return this.SelectedTypeCount > 1 && this.SignalBitLength == reqBitLength &&
                    this.transformRules.GetMatchingArrayTypes(reqBitLength).Contains(this.SignalSelectedType) && !this.IsMerged && !this.IsGroupSelected;
            }
        }

        /// <summary>
        /// gets a list of possibly supported array dimensions the current signal can be amended to
        /// E.g. a USINT[2] works naturally as USINT[1] and USINT[2]; the conversion to UINT would allow UINT[1]
        /// </summary>
        public List<long> AllowedTypeCounts 
        { 
            get 
            {
                // For a group or a merged signal there is only one count. It is the total bit
                // length of the selection divided by the bit length of the chosen type, so 16
                // selected bits as an 8-bit type gives a count of 2.
                if ( this.IsGroupSelected || this.IsMerged)
                {
                    // merging signals does not allow specifying arrays
                    return new List<long>() { this.parentModule.GetSelectedGroupBitLength() / SignalType.BitLength(this.SignalSelectedType) };
                }
                // Single signals get every split count that the transform rules allow for the
                // native type and element count.
                return this.transformRules.GetPossibleSplitCounts(this.SignalNativeType, (int)this.ArrayElements, this.SignalSelectedType); 
            } 
        }

        /// <summary>
        /// gets a list of possibly supported native types the current
        /// signal can be amended to.
        /// E.g. a single SINT will display a SINT type (negative feedback)
        /// seven boolean listed after this will display an additional BYTE (positive feedback)...
        /// </summary>
        public List<SignalDataType> AllowedTypes 
        { 
            // This getter has side effects: reading it resets SignalSelectedType. Through that
            // setter it also resets SelectedTypeCount and the array flag. UpdateConfigStateOpen
            // relies on this when it raises the property first.
            get 
            {
                List<SignalDataType>  allowedTypes = null;
                if (IsGroupSelected)
                {
                    // When grouping as an array, the offered types are those whose multiples fill
                    // the selected bit length, and the native type stays preselected.
                    if (this.parentModule.IsGroupingForArray)
                    {
                        List<SignalDataType> groupTypes = this.transformRules.GetMatchingArrayTypes(this.parentModule.GetSelectedGroupBitLength());
                        this.SignalSelectedType = this.SignalNativeType;
                        return groupTypes;
                    }
                    else
                    {
                        // For a plain merge the first matching group type is preselected. A null
                        // or empty list leaves the selection unchanged and is returned as it is.
                        allowedTypes = this.parentModule.GetMatchingGroupTypes();
                        if (allowedTypes != null && allowedTypes.Count > 0)
                            this.SignalSelectedType = allowedTypes[0];
                    }
                }
                else if (IsMerged)
                {
                    this.SignalSelectedType = this.SignalNativeType;
                    if (this.IsArrayType)
                        return this.transformRules.GetMatchingGroupTypes(this.SignalBitLength);
                    else
                        return (this.transformRules.GetMatchingArrayTypes(this.SignalBitLength).Union(this.transformRules.GetMatchingNativeTypes(this.SignalNativeType))).ToList();
                }
                else
                {
                    // A single, unmerged signal offers split targets. An array signal is split by
                    // its total bit length, and a scalar is split by its native type.
                    this.SignalSelectedType = this.SignalNativeType;
                    if (this.IsArrayType)
                        allowedTypes = this.transformRules.GetMatchingSplitArraysTypes(this.SignalBitLength);
                    else
                        allowedTypes = new List<SignalDataType>(transformRules.GetMatchingSplitTypes(this.SignalNativeType));
                }
                return allowedTypes; 
            } 
        }

        /// <summary>
        /// gets or sets a flag stating whether the conversion should create an array signal rather than splitting the single entries
        /// into multiple individual signals
        /// </summary>
        public bool ApplyAsArray 
        { 
            get 
            {
                return this.applyAsArray;
            } 
            set
            {
                // Any real change to the flag puts the row into edit mode.
                if (this.applyAsArray != value)
                {
                    this.applyAsArray = value;
                    this.IsEditing = true;
                    RaisePropertyChanged(() => this.ApplyAsArray);
                }
            } 
        }

        /// <summary>
        /// gets the array dimension of the current signal
        /// </summary>
        public uint ArrayElements { get { return pdiSignal.arrayElements; } }

        /// <summary>
        /// gets the signal bit offset
        /// </summary>
        public uint BitOffset
        {
            get { return (uint)this.bitOffset; }
        }

        /// <summary>
        /// gets the signal byte offset
        /// </summary>
        public uint ByteOffset
        {
            get { return (uint)this.byteOffset; }
        }

        /// <summary>
        /// gets or sets the configuration window state.
        /// </summary>
        public WindowState ConfigWindowState
        {
            get { return configWndState; }
            set
            {
                if (configWndState != value)
                {
                    configWndState = value;
                    RaisePropertyChanged(() => this.ConfigWindowState);
                }
            }
        }

        public bool GridSignalOPC
        {
            get { return pdiSignal.opc; }
            set 
            { 
                pdiSignal.opc = value;
                RaisePropertyChanged(() => this.GridSignalOPC);
            }
        }

        /// <summary>
        /// gets a flag stating whether the signal has children, e.g. offers split options
        /// </summary>
        public bool HasChilds 
        {
            // Children are tracked only by system tag, so the child rows themselves are looked up
            // again in the source collection when needed.
            get { return this.childSignalsSysTags.Count > 0; }
        }

        /// <summary>
        /// gets a flag stating whether the signal has parents
        /// </summary>
        public bool HasParents 
        {
            // A row counts as derived either when it came from a split (it has a parent row) or
            // when it came from a merge (it has source tags).
            get { return this.parentGridSignal != null || this.mergedSignalsSysTags.Count > 0; }
        }

        /// <summary>
        /// gets a flag stating whether the signal as an array dimension greater than 1.
        /// The array option is only available for signals with an array dimension otherwise
        /// </summary>
        public bool IsArrayType 
        {
            get { return this.pdiSignal.arrayElements > 1; }
        }
        public bool ShowArrayCheckBox 
        {
            get { return this.IsArrayType || this.IsGroupingAsArrayEnabled; }
        }

        /// <summary>
        /// gets a flag stating whether the signal is a child of another signal, e.g. the result of a split-up
        /// </summary>
        public bool IsChild
        {
            get { return this.HasParents; } 
        }

        /// <summary>
        /// gets or sets a flag stating whether the current configuration is in edit mode
        /// </summary>
        public bool IsEditing
        {
            get
            {
                return this.isEditing;
            }
            set
            {
                if (this.isEditing != value)
                {
                    this.isEditing = value;
                    RaisePropertyChanged(() => this.IsEditing);
                }
            }
        }

        /// <summary>
        /// gets or sets a flag stating whether the context menu actions should be active
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                return this.isEnabled;
            }
            set
            {
                if (this.isEnabled != value)
                {
                    this.isEnabled = value;
                    RaisePropertyChanged(() => this.IsEnabled);
                }
            }
        }

        /// <summary>
        /// gets a flag stating whether multiple signals are being selected (grid selection)
        /// </summary>
        public bool IsGroupSelected
        {
            // The selection belongs to the module, so every row in a module gives the same answer
            // here.
            get { return this.parentModule.SelectedGridSignals.Count > 1; }
        }

        /// <summary>
        /// gets a flag stating whether the signal is the result of a merge from an original signal and its subsequent siblings
        /// </summary>
        public bool IsMerged
        {
            get { return this.mergedSignalsSysTags.Count > 0; }
        }

        /// <summary>
        /// gets a flag stating whether the signal has a signed data type, e.g. SINT rather than USINT
        /// </summary>
        public bool IsSigned
        {
            get { return this.isSigned; }
        }

        /// <summary>
        /// gets a flag stating whether the grid context menu target is a single signal
        /// </summary>
        public bool IsSingleSelected
        {
            get { return this.parentModule.SelectedGridSignals.Count < 2; }
        }

        /// <summary>
        /// gets the name of the last signal in the current grid multi-selection
        /// </summary>
        public string LastInGroup
        {
            get 
            {
                // The last entry in SelectedGridSignals is read by its Value, so the selection is
                // a key/value collection in selection order.
                if (this.parentModule.SelectedGridSignals != null && this.parentModule.SelectedGridSignals.Count > 0)
                {
                    return this.parentModule.SelectedGridSignals.Last().Value.SignalDisplayName;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// gets the bit length of the signal - including the array dimension
        /// </summary>
        public uint SignalBitLength
        {
            get { return this.signalBitLength; }
        }

        public GridSignal ParentGridSignal 
        {
            get
            {
                return this.parentGridSignal;
            }
            set
            {
                if (this.parentGridSignal != value)
                {
                    this.parentGridSignal = value;
                    RaisePropertyChanged(() => this.ParentGridSignal);
                }
            }
        }

        /// <summary>
        /// gets the PDI signal linked to this notification object
        /// </summary>
        public Signal PDISignal { get { return this.pdiSignal; } }

        /// <summary>
        /// gets or sets the targeted type of conversion
        /// </summary>
        public SignalDataType SignalSelectedType 
        { 
            get 
            {
                return this.selectedType;
            } 
            set
            {
                if (this.selectedType != value)
                {
                    this.selectedType = value;
                    this.IsEditing = true;

                    RaisePropertyChanged(() => this.SignalSelectedType);
                    
                    // AllowedTypeCounts depends on the new type, so it is announced before its
                    // first entry is taken as the new count.
                    RaisePropertyChanged(() => this.AllowedTypeCounts);
                    if (this.AllowedTypeCounts != null && this.AllowedTypeCounts.Count > 0)
                        this.SelectedTypeCount = this.AllowedTypeCounts[0];
                    // This runs after the count is set, so the array flag is judged against the
                    // updated type and count.
                    this.UpdateApplyAsArrayFlag();
                }
            } 
        }

        /// <summary>
        /// gets or sets the targeted split dimension of conversion
        /// </summary>
        public long SelectedTypeCount 
        { 
            get 
            {
                return this.selectedTypeCount;
            } 
            set
            {
                if (this.selectedTypeCount != value)
                {
                    this.selectedTypeCount = value;
                    this.IsEditing = true;

                    RaisePropertyChanged(() => this.SelectedTypeCount);
                    // A new count can make AllowedAsArray true or false, so the flag is evaluated
                    // again.
                    this.UpdateApplyAsArrayFlag();
                }
            } 
        }

        public string SignalChangedName
        {
            get
            {
                return this.changedName;
            }
            set
            {
                if (this.changedName != value)
                {
                    this.changedName = value;
                    this.IsEditing = true;
                    RaisePropertyChanged(() => this.SignalChangedName);
                }
            }
        }

        public string SignalDisplayName
        {
            get { return this.pdiSignal.displayName; }
            set
            {
                if (this.pdiSignal.displayName != value)
                {
                    this.pdiSignal.displayName = value;
                    RaisePropertyChanged(() => this.SignalDisplayName);
                }
            }
        }

        public string SignalDisplayType
        {
            get 
            {
                string type = pdiSignal.dataType.ToString();
                if (this.pdiSignal.arrayElements > 1)
                    type = string.Format("{0} " + type + " array", this.pdiSignal.arrayElements);

                return type;
            }
        }

        /// <summary>
        /// gets the original/native type of the signal, e.g. UDINT
        /// </summary>
        public SignalDataType SignalNativeType
        {
            set
            {
                if (this.pdiSignal.dataType != value)
                {
                    // This writes straight into the stored signal, so the display type changes
                    // with it.
                    this.pdiSignal.dataType = value;
                    
                    RaisePropertyChanged(() => SignalNativeType);

                    RaisePropertyChanged(() => SignalDisplayType);
                }
            }
            get { return this.pdiSignal.dataType; }
        }

        public string SignalOffset
        {
            get { return this.pdiSignal.signalAccessPath; }
        }

        public string SystemTag
        {
            get { return this.pdiSignal.systemTag; }
        }

        #endregion properties

        #region methods

        /// <summary>
        /// updates thesignal list entries with the grouping attributes
        /// </summary>
        public void ApplyGroupedSignalsChanges()
        {
            // Old child tags are dropped before the new merge result is recorded.
            this.childSignalsSysTags.Clear();

            // create new signal based on current signal config
            Signal signal = new Signal();
            // The merged signal starts at this row's byte offset with bit 0. This row is the first
            // of the selection.
            int byteOffset = (int)ByteOffset;
            signal.displayName = SignalChangedName;
            signal.dataType = SignalSelectedType;
            signal.opc = this.pdiSignal.opc;
            signal.signalAccessPath = string.Format("{0}", byteOffset);
            signal.signalType = this.pdiSignal.signalType;
            // A fresh GUID gives the new signal a system tag that no other row shares. Reset and
            // merge tracking depend on that.
            signal.systemTag = Guid.NewGuid().ToString();
            // The count comes from AllowedTypeCounts, i.e. the group bit length divided by the
            // type's bit length.
            signal.arrayElements = (uint)this.SelectedTypeCount;
            signal.arrayElementsSpecified = true;

            // create new grid signal entry based on new signal
            GridSignal newGridSignal = new GridSignal(signal, this.parentModule, ref this.transformRules, eventAggregator);

            // add to source list
            IList<GridSignal> collection = this.parentModule.SignalCollection.SourceCollection as IList<GridSignal>;
            int gridPosition = this.parentModule.CurrentSignalPosition;
            // Inserting at the current position plus the selection size places the merged row
            // directly after the selected rows, assuming the selection is contiguous from the
            // current row.
            gridPosition += this.parentModule.SelectedGridSignals.Count; // insert after group...
            if (collection != null)
            {
                collection.Insert(gridPosition, newGridSignal);
            }
            // update and pass on offsets (should not make a difference but just in case...)
            newGridSignal.SetOffsets(byteOffset, 0);

            string nodeReference = string.Empty;
            bool nodeRefSet = false;

            // The first selected signal's node reference is used for the merged signal. An empty
            // one is never copied over.
            foreach (var element in this.parentModule.SelectedGridSignals)
            {
                GridSignal groupSignal = element.Value;
                if (!nodeRefSet)
                {
                    nodeReference = groupSignal.PDISignal.nodeReference;
                    nodeRefSet = true;
                }
                if( !string.IsNullOrEmpty(nodeReference))
                     newGridSignal.PDISignal.nodeReference = nodeReference;
                // The links run both ways. The merged row lists its sources, and each source lists
                // the merged row as a child, so ResetSignal can undo from either side.
                newGridSignal.mergedSignalsSysTags.Add(groupSignal.pdiSignal.systemTag);
                groupSignal.childSignalsSysTags.Add(signal.systemTag);
                groupSignal.RaisePropertyChanged(() => groupSignal.HasChilds);
                groupSignal.UpdateSignalMenu();
            }
            newGridSignal.RaisePropertyChanged(() => newGridSignal.HasParents);

            this.IsEditing = false;
            // The change event with true is published after edit mode ends.
            this.eventAggregator.GetEvent<OnChangeEvent>().Publish(true);

            // Move current to new signal
            parentModule.SignalCollection.MoveCurrentTo(newGridSignal);
        }

        /// <summary>
        /// Applies the given signal configuration, e.g. updates setings and offsets of grid stored PDI signal entries
        /// </summary>
        public void ApplySignalConfiguration()
        {
            if (IsGroupSelected)
            {
                this.ApplyGroupedSignalsChanges();
            }
            else
            {
                this.ApplySingleSignalChangesEx();
            }
        }

        /// <summary>
        /// Applies the given signal configuration, e.g. updates setings and offsets of grid stored PDI signal entries
        /// </summary>
        public void ApplySingleSignalChanges()
        {
            // Previous children are forgotten here. Their rows stay in the grid unless this path
            // removes them.
            this.childSignalsSysTags.Clear();
            // transform the signal and calculate new offsets (e.g. byte/bit offset for boolean data types)
            List<SignalDataType> transformedSignals = transformRules.GetTransformedTypes(this.SignalNativeType, (int)this.ArrayElements, this.SignalSelectedType, this.SelectedTypeCount);
            
            int gridPosition = this.parentModule.CurrentSignalPosition;
            IList<GridSignal> collection = this.parentModule.SignalCollection.SourceCollection as IList<GridSignal>;
            
            // The signal is changed in place instead of being split when array mode is on, or when
            // the transform yields one type that covers all the bits.
            if(this.ApplyAsArray || (transformedSignals.Count == 1 && SignalBitLength == SignalType.BitLength(transformedSignals[0])) )
            {
                // apply config as array to current signal...
                PDISignal.arrayElements = SignalType.BitLength(this.SignalNativeType) * this.pdiSignal.arrayElements / SignalType.BitLength(this.SignalSelectedType);
                // The element count is computed before the native type is overwritten, because the
                // formula reads the old type.
                this.SignalNativeType = this.SignalSelectedType;
                this.SignalDisplayName = this.SignalChangedName;
                PDISignal.arrayElementsSpecified = true;
            }
            else
            {
                // Running byte and bit positions. Booleans advance the bit position, and other
                // types advance the byte position by their byte length.
                int accWidth = byteOffset;
                int accBitOffset = bitOffset;
                // Names carry the offset relative to the top parent, so splitting a child again
                // keeps names relative to the original signal.
                int parentBaseOffset = byteOffset;
                if (this.ParentGridSignal != null)
                    parentBaseOffset = this.ParentGridSignal.byteOffset;
                string nodeReference = PDISignal.nodeReference;

                foreach (var dataType in transformedSignals)
                {
                    Signal newSignal = new Signal();
                    int curByteOffset = accWidth;
                    int curBitOffset = accBitOffset;

                    // The name is built from the position before this element's width is added.
                    newSignal.displayName = TransformRules.CreateSignalName(this.SignalChangedName, dataType, curByteOffset - parentBaseOffset, curBitOffset);
                    newSignal.dataType = dataType;
                    newSignal.opc = this.pdiSignal.opc;
                    newSignal.signalAccessPath = dataType == SignalDataType.bit ? TransformRules.CreateBitSignalAccessPath(curByteOffset, curBitOffset): string.Format("{0}",curByteOffset);
                    newSignal.signalType = this.pdiSignal.signalType;
                    newSignal.arrayElements = 1;
                    newSignal.arrayElementsSpecified = true;
                    newSignal.systemTag = Guid.NewGuid().ToString();
                    if( !string.IsNullOrEmpty(nodeReference) )
                        newSignal.nodeReference = nodeReference;
                    
                    // A re-split child hands its new children to its own parent. This keeps the
                    // hierarchy one level deep, so resetting the parent removes all of them.
                    if (this.ParentGridSignal != null)
                        this.ParentGridSignal.childSignalsSysTags.Add(newSignal.systemTag);
                    else
                        this.childSignalsSysTags.Add(newSignal.systemTag);

                    GridSignal newGridSignal = new GridSignal(newSignal, this.parentModule, ref this.transformRules, this.eventAggregator);
                    if( collection != null)
                        collection.Insert(++gridPosition, newGridSignal);
                    newGridSignal.SetOffsets(curByteOffset, curBitOffset);
                    newGridSignal.ParentGridSignal = this.ParentGridSignal != null ? this.ParentGridSignal : this; // in case of recursive application of the command, the first split entry should stay first in the corresponding parent handling

                    // Booleans take one bit each. At bit 8 the byte advances and the bit goes back
                    // to 0, so from byte 3 bit 6 the next bits are 3.6, 3.7 and 4.0.
                    if (dataType == SignalDataType.bit)
                    {
                        accBitOffset++;
                        if (accBitOffset%8 == 0)
                        {
                            accWidth++;
                        }

                        accBitOffset = accBitOffset == 8 ? 0 : accBitOffset;
                    }
                    else
                    {
                        accWidth += (int)SignalType.Length(dataType);
                    }
                }

                // A child that is split further is replaced by its parts. It is unlinked from its
                // parent and removed from the grid, so it no longer shows next to its
                // replacements.
                if (this.ParentGridSignal != null)
                {
                    this.ParentGridSignal.childSignalsSysTags.Remove(this.pdiSignal.systemTag);
                    collection.Remove(this);
                }
            }

            this.RaisePropertyChanged(() => this.HasChilds);
            this.UpdateSignalMenu();

            this.IsEditing = false;
            this.eventAggregator.GetEvent<OnChangeEvent>().Publish(true);
        }

        public void ApplySingleSignalChangesEx()
        {
            // Same flow as ApplySingleSignalChanges, but each transform entry carries its own
            // array count, and the ApplyAsArray flag is passed to the rules.
            this.childSignalsSysTags.Clear();
            // transform the signal and calculate new offsets (e.g. byte/bit offset for boolean data types)
            List<KeyValuePair<SignalDataType, long>> transformedSignals = transformRules.GetTransformedTypesEx(this.SignalNativeType, (int)this.ArrayElements, this.SignalSelectedType, this.SelectedTypeCount, this.ApplyAsArray);

            int gridPosition = this.parentModule.CurrentSignalPosition;
            IList<GridSignal> collection = this.parentModule.SignalCollection.SourceCollection as IList<GridSignal>;

            // Conditions for in-place conversion are the same as in ApplySingleSignalChanges,
            // judged on the first entry's type.
            if (this.ApplyAsArray || (transformedSignals.Count == 1 && SignalBitLength == SignalType.BitLength(transformedSignals[0].Key)))
            {
                // apply config as array to current signal...
                PDISignal.arrayElements = SignalType.BitLength(this.SignalNativeType) * this.pdiSignal.arrayElements / SignalType.BitLength(this.SignalSelectedType);
                this.SignalNativeType = this.SignalSelectedType;
                this.SignalDisplayName = this.SignalChangedName;
                PDISignal.arrayElementsSpecified = true;
            }
            else
            {
                int accWidth = byteOffset;
                int accBitOffset = bitOffset;
                int parentBaseOffset = byteOffset;
                if (this.ParentGridSignal != null)
                    parentBaseOffset = this.ParentGridSignal.byteOffset;
                string nodeReference = PDISignal.nodeReference;

                foreach (var element in transformedSignals)
                {
                    SignalDataType dataType = element.Key;
                    long arrayCount = element.Value;
                    Signal newSignal = new Signal();
                    int curByteOffset = accWidth;
                    int curBitOffset = accBitOffset;

                    newSignal.displayName = TransformRules.CreateSignalName(this.SignalChangedName, dataType, curByteOffset - parentBaseOffset, curBitOffset);
                    newSignal.dataType = dataType;
                    newSignal.opc = this.pdiSignal.opc;
                    newSignal.signalAccessPath = dataType == SignalDataType.bit ? TransformRules.CreateBitSignalAccessPath(curByteOffset, curBitOffset) : string.Format("{0}", curByteOffset);
                    newSignal.signalType = this.pdiSignal.signalType;
                    // Each part keeps the array count supplied by the rules instead of being
                    // forced to a single element.
                    newSignal.arrayElements = (uint)arrayCount;
                    newSignal.arrayElementsSpecified = true;
                    newSignal.systemTag = Guid.NewGuid().ToString();

                    // Child tags go to the top parent, as in ApplySingleSignalChanges, so one
                    // reset removes every level of splits.
                    if (this.ParentGridSignal != null)
                        this.ParentGridSignal.childSignalsSysTags.Add(newSignal.systemTag);
                    else
                        this.childSignalsSysTags.Add(newSignal.systemTag);

                    if (!string.IsNullOrEmpty(nodeReference))
                        newSignal.nodeReference = nodeReference;

                    GridSignal newGridSignal = new GridSignal(newSignal, this.parentModule, ref this.transformRules, this.eventAggregator);
                    if (collection != null)
                        collection.Insert(++gridPosition, newGridSignal);
                    newGridSignal.SetOffsets(curByteOffset, curBitOffset);
                    newGridSignal.ParentGridSignal = this.ParentGridSignal != null ? this.ParentGridSignal : this; // in case of recursive application of the command, the first split entry should stay first in the corresponding parent handling

                    if (dataType == SignalDataType.bit)
                    {
                        accBitOffset += (int)arrayCount;
                        accWidth += accBitOffset / 8;
                        accBitOffset = accBitOffset % 8;
                    }
                    else
                    {
                        // Non-boolean parts advance by the byte length of all their elements.
                        accWidth += (int)(SignalType.Length(dataType) * arrayCount);
                    }
                }

                if (this.ParentGridSignal != null)
                {
                    this.ParentGridSignal.childSignalsSysTags.Remove(this.pdiSignal.systemTag);
                    collection.Remove(this);
                }
            }
            this.RaisePropertyChanged(() => this.HasChilds);
            this.UpdateSignalMenu();

            this.IsEditing = false;
            this.eventAggregator.GetEvent<OnChangeEvent>().Publish(true);
        }

        /// <summary>
        /// cancels the changes made to the signal configuration
        /// </summary>
        public void CancelSignalConfiguration()
        {
            // Type is reset before the count. Setting the type reassigns the count from
            // AllowedTypeCounts, and the count is then restored to the stored element count.
            this.SignalSelectedType = this.SignalNativeType;
            this.SelectedTypeCount = (int)this.ArrayElements;
            this.SignalChangedName = this.SignalDisplayName;
            this.UpdateApplyAsArrayFlag();
            this.IsEditing = false;
        }

        /// <summary>
        /// gets the byte and bit offsets of this instance
        /// </summary>
        public void GetOffsets(out int byteOffset, out int bitOffset)
        {
            byteOffset = this.byteOffset;
            bitOffset = this.bitOffset;
        }

        /// <summary>
        /// removes all child signals again and reinserts current grid signal as original
        /// </summary>
        public void ResetSignal()
        {
            IList<GridSignal> source = this.parentModule.SignalCollection.SourceCollection as IList<GridSignal>;
            if (source == null)
                return;

            // Children are collected first and removed later, so the source list is not changed
            // while it is being searched.
            List<GridSignal> childSignalsToBeDeleted = new List<GridSignal>();
            foreach (var sysTag in this.childSignalsSysTags)
            {
                List<GridSignal> sig = source.Where(x => x.SystemTag == sysTag).ToList();
                childSignalsToBeDeleted.AddRange(sig);
            }

            // check whether the child signals are merged signals...
            // EXAMPLE: if the reset source has a single merged signal, the only existing sibling would be this,
            // its resetting would try to reset the parent as well...
            foreach (var sysTag in childSignalsToBeDeleted.SelectMany(sig => sig.mergedSignalsSysTags, (sig, sysTag) => sysTag).ToList())
            {
                GridSignal groupedSignal = source.ToList().Find((item) => { return item.SystemTag == sysTag; });
                if (groupedSignal != null)
                {
                    groupedSignal.childSignalsSysTags.Clear();
                    groupedSignal.RaisePropertyChanged(() => groupedSignal.HasChilds);
                    groupedSignal.UpdateSignalMenu();
                    groupedSignal.CancelSignalConfiguration();
                }
            }

            // This row's links are cleared before the child rows leave the grid, and the commands
            // are refreshed to match.
            this.childSignalsSysTags.Clear();
            this.RaisePropertyChanged(() => this.HasChilds);
            this.UpdateSignalMenu();

            foreach (var child in childSignalsToBeDeleted)
            {
                source.Remove(child);
            }
            // The edit fields go back to the stored signal, which reset leaves unchanged.
            this.CancelSignalConfiguration();
        }

        /// <summary>
        /// passes the offsets for this instance
        /// </summary>
        public void SetOffsets(int byteOffset, int bitOffset)
        {
            this.byteOffset = byteOffset;
            this.bitOffset = bitOffset;
        }

        /// <summary>
        /// initializes edit state
        /// </summary>
        public void UpdateConfigStateOpen()
        {
            // The dialog opens with the current stored name.
            this.SignalChangedName = this.SignalDisplayName;
            
            RaisePropertyChanged(() => this.ActionName);
            // Raising AllowedTypes makes the view read it, and that read resets the selected type
            // through the getter's side effect.
            RaisePropertyChanged(() => this.AllowedTypes);
            RaisePropertyChanged(() => this.SignalSelectedType);
            RaisePropertyChanged(() => this.IsGroupSelected);
            RaisePropertyChanged(() => this.IsSingleSelected);
            RaisePropertyChanged(() => this.LastInGroup);
            RaisePropertyChanged(() => this.AllowedTypeCounts);
            // A group always uses the single count derived from the selection. A single row starts
            // from its own element count.
            if (this.IsGroupSelected)
                this.SelectedTypeCount = this.AllowedTypeCounts[0];
            else
                this.SelectedTypeCount = (int)this.ArrayElements;
            RaisePropertyChanged(() => this.AllowedAsArray);
            RaisePropertyChanged(() => this.SelectedTypeCount);
            // Array mode is preset whenever the starting count is above 1.
            this.ApplyAsArray = this.SelectedTypeCount > 1;

            // A multi-selection is left in edit mode, so the grouped change counts as pending even
            // without further input.
            if(!IsGroupSelected)
                this.IsEditing = false;


            this.ConfigWindowState = WindowState.Open;
        }

        /// <summary>
        /// updates the enablement state of all relevant commands
        /// </summary>
        public void UpdateSignalMenu()
        {
            this.ResetSignalCommand.RaiseCanExecuteChanged();
            this.SignalEditCommand.RaiseCanExecuteChanged();
            this.MergeSignalsCommand.RaiseCanExecuteChanged();
            this.MergeSignalsAsArrayCommand.RaiseCanExecuteChanged();
        }

        private void UpdateApplyAsArrayFlag()
        {
            // AllowedAsArray depends on type, count and selection, so the view is told to read it
            // again.
            RaisePropertyChanged(() => this.AllowedAsArray);

            // automatically turn on the array option for group-selected signals as well as for merged signals, e.g. 8 booleans an UINT[8]
            if (this.IsGroupSelected || this.IsMerged)
                this.ApplyAsArray = this.selectedTypeCount > 1;
            else if (this.HasParents)
            {
                // Split results keep array mode exactly when they are arrays themselves.
                this.ApplyAsArray = this.IsArrayType;
            }
            else
            {
                // An unrelated signal only loses array mode when it is no longer allowed. It is
                // never switched on automatically here.
                if (!this.AllowedAsArray)
                    ApplyAsArray = false;
            }
        }

        private void OnEnabledEvent(bool enabled)
        {
            this.IsEnabled = enabled;

            // When disabled, an open dialog is cancelled through the same command as the Cancel
            // button, so it closes and its edits are discarded.
            if (!enabled &&  this.ConfigWindowState == WindowState.Open)
                this.SignalConfigCancelCommand.Execute(null);
        }


        #endregion methods
    }
}
