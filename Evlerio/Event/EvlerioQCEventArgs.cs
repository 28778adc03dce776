/*
 * Holds a message string and a done flag that starts out true.
 */
namespace Evlerio.Event
{
	public class EvlerioQCEventArgs
	{
		public string _message;

		public bool _done = true;

		public EvlerioQCEventArgs()
		{
		}
	}
}
