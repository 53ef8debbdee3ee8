/*
 * Defines the COM contracts of a signal configuration control: a dual interface for initialising,
 * setting language, enabling, exchanging a fragment string, checking for changes and saving, and a
 * dispatch-only callback interface for content changes, errors and reset of the modified state.
 */
using System.Runtime.InteropServices;

namespace Zaldato.SignalConfigurationsControl
{
    [ComVisible(true), Guid("900A8B4E-ECC9-41FA-95B6-8AD715D2EF56"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface ISignalConfig
    {
        /// <summary>
        /// In C#, long is 64-bit, so mode and languageID are passed as 64-bit integers.
        /// </summary>
        [DispId(1)]
        void Init(string configXML, string xmlStringTable, long mode);
        [DispId(2)]
        void SetLanguage(long languageID);
        [DispId(3)]
        void Enable(bool enable);
        [DispId(4)]
        void SetPDIFragment(string pdiFragment);
        [DispId(5)]
        string GetPDIFragment();
        [DispId(6)]
        bool IsDirty();
        [DispId(7)]
        bool Save();
    }

    [ComVisible(true), Guid("B7D7F006-F65D-44F0-95B5-113BB2B4C7FE"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface ISignalConfigEvents
    {
        [DispId(1)]
        void OnChangedContent();
        [DispId(2)]
        void OnError(string error);
        [DispId(3)]
        void OnResetModified();
    }
}
