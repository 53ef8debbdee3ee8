using System.Windows;
using Zaldato.TopologyEditor.Interface;

namespace Zaldato.TopologyEditor.Manager.Interface
{
    /// <summary>
    /// The topology editor as its host sees it: its view, its data and its settings.
    /// </summary>
    public interface ITopologyEditorManager
    {
        void SetUIParameters(string data);
        ITopologyEditorDataManager GetTopologyDataManager();
        UIElement GetUIControl();
        void ShowMessage(string type, string message);
        void SetState(E_ONLINE_STATUS state);
        void DisableChangeEvent(bool disableChangeEvent);
        void SetLanguage(int culture);
    }
}
