using System;
using Evlerio.ObjectID;
using Evlerio.EvlerioProxys;
using Evlerio.Utilities;

namespace Evlerio.EvlerioProxys
{
	// New Device Discovered by Discovery
	public delegate void NewDeviceDetectedEventHandler(object sender, EvlerioDeviceProxyNewDeviceEventArgs e);

	// Device Updated -> Netlist has changed
	public delegate void DeviceModifiedEventHandler(object sender, EvlerioDeviceProxyNewDeviceEventArgs e);

	// Device Uploaded Progress
	public delegate void DeviceProxyUploadProgressEventHandler(object sender, EvlerioDeviceProxyUploadProgressEventArgs e);

	// Device Uploaded Config File from processor
	public delegate void DeviceConfigFileUploadedEventHandler(object sender, EvlerioDeviceProxyConfigFileUploadEventArgs e);

	// Device Netlist Schematic Info
	public delegate void DeviceNetlistSchematicInfoEventHandler(object sender, EvlerioDeviceProxyNetlistSchematicInfoEventArgs e);

	// Value Changed -> Network Object or UI object or both depends on location
	public delegate void ValueChangedEventHandler(object sender, EvlerioDSPProxyValueChangedEventArgs e);

	// Device Online state changed
	public delegate void StatusChangedEventHandler(object sender, EvlerioDeviceProxyStatusChangedEventArgs e);

    // Device Online state changed
    public delegate void OnlineStateChangedEventHandler(object sender, EvlerioDSPProxyValueChangedEventArgs e);

	// Device Preset Callback
	public delegate void DSPPresetSaveEventHandler(object sender, EvlerioDSPProxyValueSaveEventArgs e);

	// Device Preset Name Changed
	public delegate void DevicePresetNameChangedEventHandler(object sender, EvlerioDevicePresetNameChangedEventArgs e);
			
}
