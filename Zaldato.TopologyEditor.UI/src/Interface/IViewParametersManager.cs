namespace Zaldato.TopologyEditor.UI.Interface
{
    /// <summary>
    /// Works out the number of rows and the size of the view from the topology plugin's layout
    /// figures and the nodes' places.
    /// </summary>
    public interface IViewParametersManager
    {
        int ContainerCount { get; }
        void UpdateViewParameters();
    }
}
