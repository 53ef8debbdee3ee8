/*
 * Supplies minimum and increment sizes for the view and its containers, and stores its settings as
 * a string through GetParameters and SetParameters.
 */
namespace Zaldato.TopologyEditor.Interface
{
	public interface ITopologyPlugin
	{
		double MinWidthOfView { get; }
		double MinHeightOfView { get; }
		int MinContainerCount { get; }

		double MinWidthElement { get; }
		double HeightContainer { get; }
		double AddedWidth { get; }
		double AddedHeight { get; }
		int AddedContainerCount { get; }

		string GetParameters();
		void SetParameters(string data);
	}
}
