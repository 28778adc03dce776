/*
 * A base for DSP components with I/O points. UpdateIOModuleLabel does nothing here and is meant to
 * be overridden. Label-change callbacks are forwarded to IOLabelChanged subscribers and skipped
 * when there are none.
 */
using System.Xml.XPath; 
using System.Windows;
using System.Windows.Controls;
using Evlerio.ObjectID;
using Evlerio.Utilities;

namespace Evlerio.GalteRel.DSPs
{
    public class DSPInputOutputComponent : DSPComponent
    {
		public event IOChangeRequestHandler IOLabelChanged; 
		
        public DSPInputOutputComponent() : base() {
        }

		public virtual void UpdateIOModuleLabel(EvlerioIOPoint ioPoint,
												IOINOUT ioType,
												int index)
		{
		}

		protected override void invokeComponentIOLabelChangedCallback(EvlerioIOEditingEventArgs e)
		{ 
			if (IOLabelChanged != null) {
				IOLabelChanged(this, e); 
			}
		}		

    }
}
