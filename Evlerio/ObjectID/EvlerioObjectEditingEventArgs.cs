/*
 * Event data for an edit of one editor object: its type, the object, selection state, move deltas,
 * size, start and end markers and a special action, held in public fields that handlers read
 * directly.
 */
using Evlerio.Event;
using Evlerio.ObjectID;

namespace Evlerio.ObjectID
{
	public class EvlerioObjectEditingEventArgs :EvlerioEventArgs
	{
		public	EvlerioObjectType		_objectType;
		public 	EvlerioBaseObject		_object;
		public	bool			        _selected;
		public	int				        _objectDeltaX;
		public	int				        _objectDeltaY;
		public  int				        _objectWidth;
		public  int				        _objectHeight;
		public  bool			        _startModify;
		public  bool			        _endModify;
		public	ObjectSpecialAction		_specialAction;

		public EvlerioObjectEditingEventArgs(
			EvlerioObjectType	objectType,
			EvlerioBaseObject	evlerioObject,
			bool				selected
			):base()
		{
			_objectType = objectType;
			_object = evlerioObject;
			_selected = selected;
		}
		
		/// <summary>
		/// Resets the args for reuse, but leaves _specialAction at its value from the previous use.
		/// </summary>
		public void InitEvent(
			EvlerioObjectType	objectType,
			EvlerioBaseObject	evlerioObject,
			bool				selected
			)
		{
			_objectType = objectType;
			_object = evlerioObject;
			_selected = selected;
			
			_objectDeltaX = 0;
			_objectDeltaY = 0;
			_objectWidth = 0;
			_objectHeight = 0;
			_startModify=false;
			_endModify=false;
		}

		/// <summary>
		/// Stores deltas and size as given, with no check on sign or range.
		/// </summary>
		public void SetXYWidthHeight(int deltax,int deltay,int width,int height)
		{
			_objectDeltaX = deltax;
			_objectDeltaY = deltay;
			_objectWidth = width;
			_objectHeight = height;
		}

		public void StartModify()
		{
			_startModify = true;
		}

		public void EndModify()
		{
			_endModify = true;
		}
	}
}
