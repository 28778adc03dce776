// The user status and the user event handlers that EvlerioUser and EvlerioUserManager use. They
// follow the device versions in EvlerioDevices/EvlerioDeviceKindsAndEvents.cs (DeviceXMLStatus and
// the device event handlers).
namespace Evlerio.User
{
	/// <summary>
	/// Event handler to handle the property change of the user properties.
	/// </summary>
	public delegate void PropertyChangedEventHandler(object sender, EvlerioUserPropertyChangedEventArgs e);

	public delegate void EditingStateChangedEventHandler(object sender, EvlerioUserPropertyChangedEventArgs e);

	public delegate void UserSavedEventHandler(object sender, EvlerioUserPropertyChangedEventArgs e);

	public delegate void DeleteUserEventHandler(object sender, EvlerioUserPropertyChangedEventArgs e);

	/// <summary>
	/// Same values as DeviceXMLStatus.
	/// </summary>
	public enum EvlerioUserStatus
	{
		UNKNOWN					= 0,
		MODIFIED				= 2,	// indicate this user has been dirtied since last save
		PENDING_DELETE			= 3,	// Deletion is pending
		PENDING_UPDATE			= 4,	// Update is pending
		XML_UPDATED				= 5
	}
}
