using System.Xml.XPath; 
using System.Windows;
using System.Windows.Controls;
using Evlerio.ObjectID;
using Evlerio.Utilities;

namespace Evlerio.GalteRel.DSPs {
   public class DSPLogicIOComponent : DSPInputOutputComponent
    {
    	
       public DSPLogicIOComponent() : base()
       {
       }


	public override void UpdateIOModuleLabel(EvlerioIOPoint ioPoint,
											 IOINOUT ioType,
											 int index)
	{ 
		// The cast assumes every point passed to a logic component is a EvlerioIO; any other
		// EvlerioIOPoint throws InvalidCastException.
		updateIOLabel((EvlerioIO)ioPoint, ioType, IOPointType.LOCAL_LOGIC, index);
	}		

	protected override void invokeComponentIOLabelChangedCallback(EvlerioIOEditingEventArgs e)
	{
		// Retargets the event to the control IO layer before it is raised; a null argument is
		// passed on unchanged to the base callback.
		if (e != null) {
			e.SetTargetPointType(IOPointType.SYSTEM_LOGIC);
		}
		
		base.invokeComponentIOLabelChangedCallback(e);
	}		
    }
}
