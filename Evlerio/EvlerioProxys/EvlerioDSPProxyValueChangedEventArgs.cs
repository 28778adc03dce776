/*
 * Carries one of two reports to value and online-state handlers: a new parameter value, which also
 * marks it online and initialized, or an online-state change with zero value.
 */
using Evlerio.Event;

namespace Evlerio.EvlerioProxys
{
	public class EvlerioDSPProxyValueChangedEventArgs : EvlerioEventArgs
	{
		public int _value;
        public bool _onlineStatus;
        public bool _valueInitialized;

		public EvlerioDSPProxyValueChangedEventArgs(int value)
		{
			_value = value;
            _onlineStatus = true;
            _valueInitialized = true;
		}
        public EvlerioDSPProxyValueChangedEventArgs(bool status, bool valueInitialized)
        {
            _value = 0;
            _onlineStatus = status;
            _valueInitialized = valueInitialized;
        }
    }
}
