using Zaldato.XML.ProcessData;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections;
using System.Linq;
using System.Windows.Data;

namespace Zaldato.SignalConfigurationsControl.ViewModels
{
    public class GridModule : NotificationObject
    {
        #region Private Fields

        private GridSignal currentGridSignal = null;
        private int currentSignalPos = 0;
        private IEventAggregator eventAggregator = null;
        private int moduleByteLen;
        private int moduleOffset;
        private Module pdiModule = null;
        private Module pdiParentModule = null;
        private string rootId = String.Empty;
        /// <summary>
        /// Keys are positions in the source collection, not in the view. Because the dictionary is
        /// sorted, First() is always the lowest selected position.
        /// </summary>
        SortedDictionary<int, GridSignal> selectedSignals = new SortedDictionary<int, GridSignal>();
        private ListCollectionView signalCollection = null;
        private TransformRules transformRules = null;
        private bool isGroupingForArray = false;
        #endregion Private Fields

        #region Constructor

        /// <summary>
        /// The transform rules are held by this instance and also handed by reference to every
        /// created GridSignal.
        /// </summary>
        public GridModule(Module pdiModule, ref TransformRules transformRules, IEventAggregator eventAggregator, Module pdiParentModule, string rootId="")
        {
            this.rootId = rootId;
            this.eventAggregator = eventAggregator;
            this.pdiModule = pdiModule;
            this.pdiParentModule = pdiParentModule;
            this.transformRules = transformRules;

            // create GridSignal entities to encapsulate PDI Signals with a convenient interface for presentation
            ObservableCollection<GridSignal> collection = new ObservableCollection<GridSignal>(
                (from signal in pdiModule.Signal
                 select new GridSignal(signal, this, ref this.transformRules, eventAggregator)).ToList());

            SignalCollection = new ListCollectionView(collection);

            // For a module with no signals, no current signal or selection is set, and the offset
            // and byte length stay 0.
            if (SignalCollection.IsEmpty == false)
            {
                // select first signal as default entry
                CurrentGridSignal = SignalCollection.GetItemAt(0) as GridSignal;
                CurrentSignalPosition = 0;
                SelectedGridSignals.Add(0, CurrentGridSignal);

                // get module's byte offset address
                int offsetEnd = 0;
                // The module's start offset is the start offset of its first signal. The end
                // offset is not used.
                CurrentGridSignal.GetOffsets(out moduleOffset, out offsetEnd);

                // get module's byte length
                uint bitLen = 0;
                foreach (GridSignal gridSignal in SignalCollection)
                {
                    bitLen += gridSignal.SignalBitLength;
                }
                // Integer division truncates any trailing partial byte, e.g. 20 bits give 2 bytes,
                // not 3.
                this.moduleByteLen = (int)(bitLen / 8);
            }

            // prepare for upcoming selection changes
            SignalSelectionChangedCommand = new DelegateCommand<object>(
                (items) =>
                {
                    if (SignalCollection != null)
                    {
                        // look at which signal set the user selected currently before opening the dialog
                        CurrentGridSignal = SignalCollection.CurrentItem as GridSignal;
                        // Current item and position come from the view, so they follow its sort
                        // order, not source indexes.
                        CurrentSignalPosition = SignalCollection.CurrentPosition;

                        IList list = (IList)items;
                        // if this event callback delivers a selection when the items list is not empty, then obtain the indexes of all selected signals
                        if (list.Count > 0)
                        {
                            UpdateSelectedSignalsMap(list.Cast<GridSignal>().ToList<GridSignal>());
                        }

                        // update the dialog state cache
                        if (CurrentGridSignal != null)
                            CurrentGridSignal.UpdateSignalMenu();
                    }
                }
            ); 
        }
        #endregion Constructor

        #region Public Properties
        
        /// <summary>
        /// This change is handled by the user interface
        /// </summary>
        public DelegateCommand<object> SignalSelectionChangedCommand { get; set; }

        /// <summary>
        /// Storage for currently selected signal on the module page
        /// </summary>
        public GridSignal CurrentGridSignal
        {
            get { return currentGridSignal; }
            set
            {
                if (currentGridSignal != value)
                {
                    currentGridSignal = value;
                    this.RaisePropertyChanged(()=>this.CurrentGridSignal);
                }
            }
        }

        /// <summary>
        /// Index of currently selected signal on the module page
        /// </summary>
        public int CurrentSignalPosition
        {
            get { return currentSignalPos; }
            set
            {
                if (currentSignalPos != value)
                {
                    currentSignalPos = value;
                    this.RaisePropertyChanged(() => this.CurrentSignalPosition);
                }
            }
        }

        /// <summary>
        /// Unified representation of module path for display purposes
        /// </summary>
        public string DisplayName
        {
            get 
            {
                if (pdiParentModule == null)
                {
                    return this.pdiModule.displayName;
                }
                else
                {
                    // A child module shows as parent and child names joined by " / ". A top-level
                    // module shows its own name only.
                    return pdiParentModule.displayName + @" / " + this.pdiModule.displayName;
                }
            }

            set
            {
                if (this.pdiModule.displayName != value)
                {
                    this.pdiModule.displayName = value;
                    this.RaisePropertyChanged(() => this.DisplayName);
                }
            }
        }
        /// <summary>
        /// Module's start offset in the process image
        /// </summary>
        public int ModuleOffset
        {
            get { return moduleOffset; }
            set
            {
                if (moduleOffset != value)
                {
                    moduleOffset = value;
                    this.RaisePropertyChanged(() => this.ModuleOffset);
                }
            }
        }

        /// <summary>
        /// Mapped signals, which are currently selected on the module page
        /// </summary>
        public SortedDictionary<int, GridSignal> SelectedGridSignals
        {
            get { return selectedSignals; }
            set
            {
                if (selectedSignals != value)
                {
                    selectedSignals = value;
                    this.RaisePropertyChanged(()=>this.SelectedGridSignals);
                }
            }
        }

        /// <summary>
        /// A reference to an interface that facilitates access to a ListCollectionView instance
        /// </summary>
        public ListCollectionView SignalCollection
        {
            get { return signalCollection; }
            set
            {
                if (signalCollection != value)
                {
                    signalCollection = value;
                    this.RaisePropertyChanged(() => this.SignalCollection);
                }
            }
        }


        /// <summary>
        /// <List>rootId</List>
        /// <List>moduleId</List>
        /// <List>systemTag</List>
        /// </summary>
        public string Slot
        {
            // Each non-empty part is joined with " / ", e.g. root "R", parent address "2" and
            // module address "5" give "R / 2 / 5". A missing root or parent is simply left out.
            get { return ((!string.IsNullOrEmpty(rootId)) ? rootId + " / " : string.Empty) + ((pdiParentModule != null) ? pdiParentModule.moduleAddress + " / " : string.Empty) + this.pdiModule.moduleAddress; }
        }

        public string SystemTag
        {
            get { return this.pdiModule.systemTag; }
        }

        public string Type
        {
            get { return this.pdiModule.moduleType; }
        }

        /// <summary>
        /// Indicates whether the signals selection is to handle as EIP array
        /// </summary>
        public bool IsGroupingForArray
        {
            get { return isGroupingForArray; }
            set
            {
                // No change notification is raised, unlike the other settable properties.
                isGroupingForArray = value;
            }
        }
        #endregion Public Properties

        #region Methods

        /// <summary>
        /// Computes the not-normalized bit length of all selected signals
        /// </summary>
        public UInt32 GetSelectedGroupBitLength()
        {
            UInt32 selectionBitLength = 0;
            foreach (KeyValuePair<int, GridSignal> pair in this.SelectedGridSignals)
            {
                selectionBitLength += pair.Value.SignalBitLength;
            }
            return selectionBitLength;
        }

        /// <summary>
        /// Computes the possible conversion targets for the general fragment of the currently selected signals
        /// </summary>
        public List<SignalDataType> GetMatchingGroupTypes()
        {
            List<SignalDataType> targetTypes = new List<SignalDataType>();

            // Fewer than two selected signals never yields a target type, so an empty list is
            // returned.
            if (SelectedGridSignals.Count > 1)
            {
                return transformRules.GetMatchingGroupTypes(GetSelectedGroupBitLength()); 
            }

            return targetTypes;
        }

        /// <summary>
        /// Determines whether the current selection of signals is valid for grouping
        /// </summary>
        public bool IsSelectedGroupValid()
        {

            if (SelectedGridSignals.Count > 1)
            {
                // The group must start on a byte boundary, judged by the first signal in index
                // order, because the map is sorted by position. A signal whose BitOffset is not a
                // multiple of 8 cannot start a valid group.
                if ((float)((SelectedGridSignals.First().Value.BitOffset) % 8) != 0)
                {
                    return false;
                }

                // Absolute bit address of the first signal, e.g. ByteOffset 3 and BitOffset 2 give
                // 3 * 8 + 2 = 26. Each later signal must start exactly where the previous one
                // ended.
                ulong groupedAddressOfNextBit = SelectedGridSignals.First().Value.ByteOffset * 8 + SelectedGridSignals.First().Value.BitOffset;
                SignalSignalType type = SelectedGridSignals.First().Value.PDISignal.signalType;
                string nodeReference = SelectedGridSignals.First().Value.PDISignal.nodeReference;

                // The loop includes the first signal, so it meets the same child, parent and type
                // checks. For that signal the address check always passes.
                foreach (KeyValuePair<int, GridSignal> selectedGridSignal in this.SelectedGridSignals)
                {
                    // if there are already extracted signals in the selection, the resulting group will not be valid
                    if (selectedGridSignal.Value.HasChilds || selectedGridSignal.Value.HasParents)
                    {
                        return false;
                    }

                    ulong groupedAddress = selectedGridSignal.Value.ByteOffset * 8 + selectedGridSignal.Value.BitOffset;
                    string nodeReferenceOfNextSignal = selectedGridSignal.Value.PDISignal.nodeReference;

                    // check if all signals belonging to one structure/array
                    if (type != selectedGridSignal.Value.PDISignal.signalType)
                    {
                        return false;
                    }

                    // check whether the sequence of signals is byte-wise gap-less
                    if (groupedAddressOfNextBit != groupedAddress)
                    {
                        return false;
                    }


                    // Node references are compared only when at least one side is set. Two empty
                    // or null references count as matching, while one set and one empty reject the
                    // group.
                    if (!String.IsNullOrEmpty(nodeReference) || !String.IsNullOrEmpty(nodeReferenceOfNextSignal))
                    {
                        if (nodeReference != nodeReferenceOfNextSignal)
                        {
                            return false;
                        }
                    }

                    // compute the address (bit position) of the next subsequent signal and remember the current signal type to drive the subsequent iteration forward
                    groupedAddressOfNextBit += selectedGridSignal.Value.SignalBitLength;
                }

                // again, if there are currently type-transformation matches for the selection, the group is valid
                return this.transformRules.GetMatchingGroupTypes(this.GetSelectedGroupBitLength()).Count == 0 ? false : true;
            }
            return false;
        }


        /// <summary>
        /// Determines whether the current selection of signals is valid for grouping to an array
        /// </summary>
        public bool IsSelectedGroupValidForArray()
        {

            if (SelectedGridSignals.Count > 1)
            {
                SignalDataType dataType = SelectedGridSignals.First().Value.PDISignal.dataType;

                // Only a type the rules allow as array element can form an array. Every other
                // selected signal must then share this same data type.
                if (!this.transformRules.GetMatchingArrayTypes(this.GetSelectedGroupBitLength()).Contains(dataType))
                {
                    return false;
                }

                ulong groupedAddressOfNextBit = SelectedGridSignals.First().Value.ByteOffset * 8 + SelectedGridSignals.First().Value.BitOffset;

                SignalSignalType type = SelectedGridSignals.First().Value.PDISignal.signalType;

                foreach (KeyValuePair<int, GridSignal> selectedGridSignal in this.SelectedGridSignals)
                {
                    ulong groupedAddress = selectedGridSignal.Value.ByteOffset * 8 + selectedGridSignal.Value.BitOffset;

                    // if there are already extracted signals in the selection, the resulting group will not be valid
                    if (selectedGridSignal.Value.HasChilds || selectedGridSignal.Value.HasParents)
                    {
                        return false;
                    }

                    // reject selections that contain signals of different types
                    if (type != selectedGridSignal.Value.PDISignal.signalType)
                    {
                        return false;
                    }

                    if (dataType != selectedGridSignal.Value.PDISignal.dataType)
                    {
                        return false;
                    }

                    // check whether the sequence of signals is byte-wise gap-less
                    if (groupedAddressOfNextBit != groupedAddress)
                    {
                        return false;
                    }

                    // compute the address (bit position) of the next subsequent signal and remember the current signal type to drive the subsequent iteration forward
                    groupedAddressOfNextBit += selectedGridSignal.Value.SignalBitLength;
                }

                // The whole array must fill complete bytes, e.g. three contiguous 4-bit signals
                // (12 bits) are rejected, while four (16 bits) pass. Unlike grouping, the start
                // offset is not required to be byte aligned here.
                if (((float)(this.GetSelectedGroupBitLength()) % 8) != 0)
                {
                    return false;
                }

                return true;
            }
            return false;
        }

        public void SaveModuleContent()
        {
            // Only signals without children are written back. The module's whole signal list is
            // removed and replaced by this set, in collection order.
            Signal[] pdiSignals = (from GridSignal gridSignal in SignalCollection where !gridSignal.HasChilds select gridSignal.PDISignal).ToArray<Signal>();
            this.pdiModule.Remove(this.pdiModule.Signal);
            this.pdiModule.Add(pdiSignals);
        }

     
        public void UpdateFirstInGroup(bool mergeAsArray)
        {
            // The flag is stored before the call so it already holds the new mode while the
            // current signal updates its state.
            isGroupingForArray = mergeAsArray;
            CurrentGridSignal.UpdateConfigStateOpen();
        }

        private void UpdateSelectedSignalsMap(List<GridSignal> selectedSignals)
        {
            // obtain indexes of the currently selected signals
            List<GridSignal> collection = (this.SignalCollection.SourceCollection as IList<GridSignal>).ToList<GridSignal>();
            SortedDictionary<int, GridSignal> selectionMap = new SortedDictionary<int, GridSignal>();
            foreach (GridSignal signal in selectedSignals)
            {
                int index = collection.IndexOf(signal);
                // Add throws if the same signal appears twice in the selection. A signal not found
                // in the collection gets key -1 and sorts first.
                selectionMap.Add(index, signal);
            }

            // if the selection holds more than one signal, then obtain the type of the first signal in the selection as the base for next steps
            if (selectionMap.Count > 1)
            {
                // update the currently selected grid signal
                this.CurrentGridSignal = selectionMap.First().Value;
                this.CurrentSignalPosition = selectionMap.First().Key;
            }
            this.SelectedGridSignals = selectionMap;
        }
        #endregion Methods
    }
}
