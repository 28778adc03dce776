using System;
using System.Xml.XPath;
using Evlerio.Utilities;


namespace Evlerio.ObjectID
{
	// OBJECT ID DEFINITION
	// NOTE - If adding more objects, do NOT edit any existing objects. Add to the list. 
	// 
	// IMPORTANT NOTE - If adding more obect, do NOT edit any existing objects without upgrading projects.
	// All Object ID will be written to project files. If object number or group number
	// is changed for any objects, projects that have that objects in the design would
	// not be read/processed correctly. It is not a good idea to margin them together.
	// In order to change or reorgnize the structure of the objects, you MUST upgrade
	// all project files.

	public class EvlerioIOPoint : EvlerioBaseObject   // Generic IO Point
	{
		public const int MAX_IO_GROUP	= 3;
		public const int MAX_IO_TYPE	= 9;	
		public const int MAX_NUM_POINTS	= 32;
		public const int MAX_IO_INOUT	= 2; //IN & OUT

		public IOGroupType		_groupType;
		public IOPointType		_pointType;
		public uint				_pointNum;
		public IOINOUT			_inout;

		public EvlerioIOPoint()
		{
		}

		public override void EvlerioObjectClone(EvlerioBaseObject obj)
		{
			if (obj == null)
			{
				EvlerioLogger.Log(2, "EvlerioIOPoint->EvlerioObjectClone: Null object passed in");
				return;
			}
			base.EvlerioObjectClone(obj);

            EvlerioIOPoint ioPoint = (EvlerioIOPoint)obj;
			ioPoint._groupType = _groupType;
			ioPoint._pointType = _pointType;
			ioPoint._inout = _inout;
			ioPoint._pointNum = _pointNum;
		}
	}
}
