using Evlerio.Event;

namespace Evlerio.ObjectID
{
	/// <summary>
	/// Event data for an undo request sent by an object to its container. Either one of the
	/// multi-object markers is set, or _action tells what is to be recorded for _object.
	/// </summary>
	public class EvlerioObjectUndoEventArgs : EvlerioEventArgs
	{
		public	UndoAction				_action;
		public	EvlerioBaseObject		_object;
		public	bool					_multiStart;
		public	bool					_multiEnd;

		public EvlerioObjectUndoEventArgs(UndoAction action, EvlerioBaseObject evlerioObject)
			: base()
		{
			_action = action;
			_object = evlerioObject;
		}
	}
}
