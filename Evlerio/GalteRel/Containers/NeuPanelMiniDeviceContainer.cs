/*
 * Represents a device that holds one mini panel component and passes panel loading, compiling and
 * device download to that panel. LoadXML rebuilds the panel from the first MINI_PANEL child node.
 * GetPanel returns the existing panel, or creates one from the device definition's template file
 * when the list is empty. CompileDeviceData and CompileMiniDevicePanel pass the compile to the
 * panel. SynchronizeProjectToDevice runs only for a mapped device: it saves the panel's compiled
 * data, then starts the device-side load by name. Each failure is logged and usually also shown to
 * the user as a warning box.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Controls;
using System.Xml.XPath;

using Evlerio;
using Evlerio.ObjectID;
using Evlerio.Utilities;
using Evlerio.EvlerioComponentDefinition;
using Evlerio.EvlerioDevices;
using Evlerio.Windows.Utilities;


namespace Evlerio.GalteRel.Containers
{
	#region NeuPanel Mini Device Container Class
	//
	// The NeuPanel Mini device contaioner class represents a NeuPanel Mini type of DSP in the system. It is basically a device container that simply
	// holds the mini device panel. The panel and everything related to the panel is handled by the mini panel container.
	//
	public class NeuPanelMiniDeviceContainer :  DeviceContainer
	{
		/// <summary>
		/// Element name written around the base class output in UpdateXML.
		/// </summary>
		public const string XML_CONTAINER_NODE     = "NEUPANEL_MINI_DEVICE";
		
		// Control parts constants
		const string EVLERIO_TEMPLATE				= "NeuPanelMiniDeviceComponentTemplate";

        /// <summary>
        /// Minimum component size of 70 by 80, assigned in the constructor.
        /// </summary>
        const int DEFAULT_COMPONENT_WIDTH           = 70;
        const int DEFAULT_COMPONENT_HEIGHT          = 80;

		/// <summary>
		/// Field initializers run before this body, so the allowed size arrays are already empty
		/// here. Both Count checks therefore fail, and the container width and height are not
		/// changed here.
		/// </summary>
		public NeuPanelMiniDeviceContainer ()
		{
			Template = FindResource(EVLERIO_TEMPLATE) as ControlTemplate;

			_componentMinWidth					= DEFAULT_COMPONENT_WIDTH;
			_componentMinHeight					= DEFAULT_COMPONENT_HEIGHT;
			_allowedWidthHeightString			= _allowWHString;
			_allowedWidth						= _allowedW;
			_allowedHeight						= _allowedH;
			if (_allowedWidth != null && _allowedWidth.Count() > 0)
				_container_width				= _allowedWidth[0];
			if (_allowedHeight != null && _allowedHeight.Count() > 0)
				_container_height				= _allowedHeight[0];
		}

		/// <summary>
		/// Empty arrays, so this device declares no fixed allowed widths or heights.
		/// </summary>
		private string[] _allowWHString             = new string[0];
        uint[] _allowedW                            = new uint[0];
        uint[] _allowedH                            = new uint[0];

        /// <summary>
        /// Runs the base initialization first and stops on its failure. Only then does it limit
        /// drops to the mini panel tree item type, with no device drop types.
        /// </summary>
        public override bool Initialize(EvlerioBaseContainer container, EvlerioUniqueObjectID16bits idChecker, EvlerioUniqueObjectName nameChecker, EvlerioUniqueObjectID32bits linkChecker)
        {
            if (!base.Initialize(container, idChecker, nameChecker, linkChecker))
                return false;

            // Handle drop operation, this only includes the drop type for the Mini Panel.
            _supportedComponentDropType     = new string[] { "EvlerioPanelMiniTreeItem" };
            _supportedDeviceDropType        = null;
 
            return true;
        }

        /// <summary>
        /// Clears the component list before reading, so reloading replaces the panel instead of
        /// adding a second one. Only the first MINI_PANEL child is read and any later ones are
        /// ignored. The object type stored in the node decides which class the factory creates.
        /// </summary>
        public override void LoadXML(XPathNavigator nav)
		{
			XPathNavigator		iteratorNav		= null;
			XPathNodeIterator	deviceListNav	= null;

			// Call base class
			base.LoadXML(nav);

			// should only have one mini panel container in the list
			deviceListNav = nav.Select("./MINI_PANEL");
			_componentList.Clear();
			if (deviceListNav.MoveNext()) {
				// Clones the current node so the panel's own LoadXML reads from an independent
				// navigator.
				iteratorNav = deviceListNav.Current.Clone();
				EvlerioComponent miniPanel;
				uint objectType = GetXMLObjectType(iteratorNav);
				miniPanel = (EvlerioComponent)ComponentFactory.CreateComponent(_projectContainer, (EvlerioObjectType)objectType);
				miniPanel.LoadXML(iteratorNav);
				addComponent(miniPanel);
			}
		}		
		
		public override void LoadXMLAttribute(XPathNavigator nav)
		{
			base.LoadXMLAttribute(nav);
		}
		
		/// <summary>
		/// Writes the opening tag without its closing bracket, so the base class output continues
		/// that tag. The closing tag follows. If more than one component exists, a warning is
		/// logged after the element has already been written.
		/// </summary>
		public override void UpdateXML(FileStream fs, bool fullPreset, bool fullControl)
		{
			string xmlData = string.Format("<{0}", XML_CONTAINER_NODE);
			EvlerioUtility.FileAddText(fs, xmlData);

			base.UpdateXML(fs, fullPreset, fullControl);
		
			xmlData = string.Format("</{0}>\n", XML_CONTAINER_NODE);
			EvlerioUtility.FileAddText(fs, xmlData);

            if (_componentList.Count > 1)
                EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, "NeuPanelMiniDeviceContainer->UpdateXML: Duplicate Mini Panel detected.");
		}
		
		public override void UpdateXMLAttributes(FileStream fs)
		{
			base.UpdateXMLAttributes(fs);
		}

        // 
        // Returns false if fail, MUST Append message as legitimate messages may have been added - provide detailed message
		// This function compiles the Mini Panel information into a compiled array of data. The compiled array can be sent to the device for 
		// configuration.
        //
        public bool CompileMiniDevicePanel(ref string message)
        {
            // The compile needs exactly one non-null component that is a MiniPanelContainer.
            // Otherwise the message is set to the panel-not-available text and false is returned.
            if (_componentList == null || _componentList.Count != 1 || _componentList[0] == null || !(_componentList[0] is MiniPanelContainer))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, "NeuPanelMiniDeviceContainer->CompileMiniDevicePanel: Cannot perform mini panel compile as panel not available");
				message = EvlerioLiteral.GetString(EvlerioLiteralID.ERROR_PANEL_NOT_AVAILABLE);
                return false;
            } 

			MiniPanelContainer container = (MiniPanelContainer)_componentList[0];
			// On failure the panel's compile has already filled in the message, and it is passed
			// back to the caller unchanged.
			if (!container.CompileMiniPanel(ref message))
			{
                EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, "NeuPanelMiniDeviceContainer->CompileMiniDevicePanel: Compile Failed");
				return false;
			}

			return true;
        }

		/// <summary>
		/// Returns null when the list is null or holds more than one component. With an empty list
		/// it builds a panel from the template file under the install directory's XMLs folder. For
		/// example, "C:\App\" plus "mini.xml" gives "C:\App\XMLs\mini.xml". The install directory
		/// is joined as is, so it must end with a separator. The new panel gets this container's
		/// checkers and the device name, is added to the list, and the modified callback is raised.
		/// </summary>
		public MiniPanelContainer GetPanel()
		{
			MiniPanelContainer		miniPanel;

			if (_componentList == null || _componentList.Count > 1) 
			{
                EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, "NeuPanelMiniDeviceContainer->GetPanel: Null panel or incorrect index");
				return null;
			} 

			if (_componentList.Count == 0)
			{
				string miniPanelFile	= EvlerioSystemSettings._application_install_directory + "XMLs\\" + ((DeviceDefinition)_compDef).GetChildContainerTemplate();
				if (System.IO.File.Exists(miniPanelFile))
				{
					miniPanel				= (MiniPanelContainer)ComponentFactory.CreateComponent(_projectContainer, EvlerioObjectType.OBJECT_CONTAINER_PANEL_MINI);
					miniPanel.LoadMiniPanelXML(miniPanelFile);
					miniPanel.Initialize(this, _containerIDChecker, _containerNameChecker, _containerLinkChecker);
					miniPanel.SetName(_name);
					addComponent(miniPanel);
					invokeObjectModifiedCallback();
				} 
				else 
				{
                    EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, string.Format("NeuPanelMiniDeviceContainer->GetPanel: Cannot locate mini template file \"{0}\"", miniPanelFile));
					return null;
				}
			} 
			else 
			{
				// Assumes the single existing component is a MiniPanelContainer; the cast throws
				// if it is not.
				miniPanel = (MiniPanelContainer)_componentList[0];
			}
			return miniPanel;
		}

		/// <summary>
		/// The compile message starts as null and is filled in by the panel. On failure it is shown
		/// in a warning box together with the device name.
		/// </summary>
		public override bool CompileDeviceData()
		{
			string compileMessage			= null;

			if (!CompileMiniDevicePanel(ref compileMessage))
			{
				EvlerioWindowsUtility.ShowWarningMessageBox(string.Format(EvlerioLiteral.GetString(EvlerioLiteralID.WARNING_PANEL_MINI_COMPILE_FAIL), _name, compileMessage));
				return false;
			}

            return true;
		}

        /// <summary>
        /// An unmapped device (ID 0) returns true without doing anything. For a mapped device there
        /// are three steps: save the compiled data for the ID, look up the device, then start the
        /// load by name. Each failure logs, shows a warning and returns false.
        /// </summary>
        public override bool SynchronizeProjectToDevice(bool forceReload)
        {

			// Only synchronize when the mini panel container is actually mapped!
				
			if (_mappedDeviceID != 0)
			{
				string deviceErrorMessage = null;
				MiniPanelContainer miniPanel = (MiniPanelContainer)_componentList[0];
				if (!miniPanel.SaveCompiledDataToDevice(_mappedDeviceID))
				{
					EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, "NeuPanelMiniDeviceContainer->CompileMiniDevicePanel: Error Saving Compiled Mini Panel to file");
					EvlerioWindowsUtility.ShowWarningMessageBox(string.Format(EvlerioLiteral.GetString(EvlerioLiteralID.WARNING_PANEL_MINI_SAVE_FAIL), _name));
					return false;
				}
				
				// The device object is looked up again from the manager on every synchronization.
				_mappedDevice = EvlerioDeviceManager.GetDevice(_mappedDeviceID);
				if (_mappedDevice != null)
				{
					if (!((EvlerioDevice)_mappedDevice).StartDeviceMiniPanelLoad(_name, ref deviceErrorMessage))
					{
						EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, "NeuPanelMiniDeviceContainer->CompileMiniDevicePanel: Error loading Mini Panel to device");
						EvlerioWindowsUtility.ShowWarningMessageBox(string.Format(EvlerioLiteral.GetString(EvlerioLiteralID.WARNING_PANEL_MINI_DOWNLOAD_FAIL), _name, deviceErrorMessage));
						return false;
					}
				}
				else
				{
					EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, "NeuPanelMiniDeviceContainer->CompileMiniDevicePanel: Cannot locate device.");
					EvlerioWindowsUtility.ShowWarningMessageBox(string.Format(EvlerioLiteral.GetString(EvlerioLiteralID.WARNING_DEVICE_NOT_EXIST), _name));
					return false;
				}
			}
			return true;
        }
    }
	#endregion NeuPanel Mini Device Container Class
}
