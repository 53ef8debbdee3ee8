/*
 * Internal contract for a node in a tree of checkable items whose state is true, false or null,
 * with an event reporting state changes.
 */
using System;
using System.Collections.ObjectModel;
using Zaldato.PNIOIsoModuleConfigControl.EventArgs;

namespace Zaldato.PNIOIsoModuleConfigControl.Interfaces
{
    internal interface ITriState
    {
        event EventHandler<TriStateEventArgs>   TriStateChanged;
        /// <summary>
        /// Children are typed as ITriState, so nodes can nest to any depth.
        /// </summary>
        ObservableCollection<ITriState>         Items { get; }
        bool?                                   TriState { get; }

        void SetTriState(bool? triState);
    }
}
