/*
 * Lets the editor call back into the host. Each create or remove action has a Can check to ask
 * before acting. Parameter edits return success and pass text back through an out message. The
 * rest covers dialogs, help, UI settings and device configuration.
 */
namespace Zaldato.TopologyEditor.Interface
{
	public interface ITopologyEditorInvoke
	{
		bool CanCreateDevice(string xmlData);
		bool CreateDevice(string xmlData);

		bool CanCreateConnection(string sourceDeviceRefID, string sourcePortRefID, string destinationDeviceRefID, string destinationPortRefID);
		bool CreateConnection(string sourceDeviceRefID, string sourcePortRefID, string destinationDeviceRefID, string destinationPortRefID);

		/// <summary>
		/// Elements are named here by reference ID strings, not by object.
		/// </summary>
		bool ChangedDeviceParameter(string refID, string PropertyName, object value, out string message);
		bool ChangedPortParameter(string refID, string deviceRefID, string PropertyName, object value, out string message);
		bool ChangedConnectionParameter(string refID, string PropertyName, object value, out string message);
		
		
		bool CanRemoveDevice(string refID);
		void RemoveDevice(string refID);

		bool CanRemoveConnection(string refID);
		void RemoveConnection(string refID);

		void SetUIParameters(string data);
		EnumMessageBoxResult MessageBoxShow(string messageBoxText, string caption, EnumMessageBoxButton button, EnumMessageBoxImage icon);

		void CallHelp();

		void OpenDTMConfiguration(string deviceID);
	}
}
