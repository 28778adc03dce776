/*
 * States a DSP parameter proxy passes through as it hands values between the network and UI
 * threads.
 */
using Evlerio.Event;

namespace Evlerio.EvlerioProxys
{
	public enum ProxyStatus { 
		NO_ACTION,
		UPDATE_NETWORK, 
		UPDATE_UI, 
		FILTER_UI_UPDATE };

}
