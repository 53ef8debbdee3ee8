/*
 * Root model that exposes a loosely typed item list and receives the user level together with the
 * online connection state.
 */
using System.Collections.Generic;
using DTMBaseLib;

namespace Zaldato.PNIOIsoModuleConfigControl.Interfaces
{
    public interface IRootViewModel : IDataInformation, IErrorInformation
    {

        IEnumerable<object> Items { get; }

        void SetUserLevel(userLevel userlevel, E_ONLINE_STATUS onlineState);
    }
}
