/*
 * Shared enums: IN/OUT direction with IN as 0, and I/O group kinds numbered 0 to 2.
 */
using System;
using Evlerio.EvlerioComponentDefinition;
using Evlerio.Utilities;

namespace Evlerio.ObjectID
{
#region Enum
	public enum	IOINOUT
	{
		IN						= 0,
		OUT
	} ;

	public enum IOGroupType
	{
		COMPONENT_GROUP		= 0,	
		IN_GROUP			= 1,	
		OUT_GROUP			= 2	
	}
#endregion
}
