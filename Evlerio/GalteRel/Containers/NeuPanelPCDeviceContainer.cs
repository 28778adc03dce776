/*
 * Models a PC panel device: a container of PC and touch panel components that is loaded from and
 * saved to an XML file rooted at EVLERIO/NEUPANEL_PC_DEVICE, compiled and pushed to a mapped
 * device, and exported as a panel application from its popup menu. LoadNeuPanelPCXML finds the
 * container node and hands it to LoadXML, which rebuilds the component list through
 * ComponentFactory. SaveNeuPanelPCXML wraps UpdateXML output in the shared header and footer. Both
 * record the path in _filename, which a later save reuses when passed null.
 * SaveCompiledDataToDevice and SynchronizeProjectToDevice write into the user system directory
 * under a name built from the device ID.
 */
using System;
using System.IO;
using System.Linq;
using Evlerio.Utilities;
using Evlerio.ObjectID;
using Evlerio.EvlerioDevices;
using System.Windows;
using System.Windows.Controls;
using System.Xml.XPath;
using Evlerio.Windows.Utilities;

namespace Evlerio.GalteRel.Containers
{
	public class NeuPanelPCDeviceContainer : NeuPanelDeviceContainer
	{
		/// <summary>
		/// Element name of the container under the EVLERIO root; it locates the node on load and
		/// wraps the UpdateXML output on save.
		/// </summary>
		public const string		XML_CONTAINER_NODE			= "NEUPANEL_PC_DEVICE";

		private const string	EVLERIO_TEMPLATE				= "NeuPanelPCDeviceComponentTemplate";

		private const int		DEFAULT_COMPONENT_WIDTH		= 100;
		private const int		DEFAULT_COMPONENT_HEIGHT	= 100;

		private const string	XPART_MENU_EXPORT_PANEL_APP	= "XPART_PopupMenu_ExportApplication";

		private MenuItem		_popupMenuExportApplication	= null;

		/// <summary>
		/// Parallel size tables handed to the base fields in the constructor; all three are empty
		/// here.
		/// </summary>
		private string[]		_allowWHString				= new string[] { };
		private uint[]			_allowedW					= new uint[] { };
		private uint[]			_allowedH					= new uint[] { };

		public NeuPanelPCDeviceContainer()
		{
			// FindResource throws when the key is not found; a resource that is not a
			// ControlTemplate makes the as-cast yield null.
			Template						= FindResource(EVLERIO_TEMPLATE) as ControlTemplate;
			_componentMinWidth				= DEFAULT_COMPONENT_WIDTH;
			_componentMinHeight				= DEFAULT_COMPONENT_HEIGHT;

			_allowedWidthHeightString		= _allowWHString;
			_allowedWidth					= _allowedW;
			_allowedHeight					= _allowedH;
			// With the empty arrays above, both checks fail, so _container_width and
			// _container_height keep whatever value they already had.
			if (_allowedWidth != null && _allowedWidth.Count() > 0)
				_container_width			= _allowedWidth[0];
			if (_allowedHeight != null && _allowedHeight.Count() > 0)
				_container_height			= _allowedHeight[0];
		}

		public override bool Initialize(EvlerioBaseContainer container, EvlerioUniqueObjectID16bits idChecker, EvlerioUniqueObjectName nameChecker, EvlerioUniqueObjectID32bits linkChecker)
		{
			// Base initialization runs first; if it fails, the drop types below stay unset and
			// false is passed up.
			if(!base.Initialize(container, idChecker, nameChecker, linkChecker))
				return false;

			// Only tree items of these two kinds may be dropped in as components.
			this._supportedComponentDropType	= new string[] { "EvlerioPanelTouchTreeItem",
																"EvlerioPanelPCTreeItem" };
			this._supportedDeviceDropType		= null;

			// When nothing has been loaded into the component list, GetPanel is called with the
			// container name.
			if (_componentList == null || _componentList.Count <= 0)
				GetPanel(_name);

			return true;
		}

        public void LoadNeuPanelPCXML(string filename)
        {
			XPathDocument			doc		= null;
			XPathNavigator			nav		= null;
			XPathNavigator			child	= null;
			XPathNodeIterator		iter	= null;

			// Missing or empty paths are logged and ignored, and _filename keeps its previous
			// value.
			if (filename == null || filename == "" || !File.Exists(filename))
			{
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, 
									string.Format("NeuPanelPCDeviceContainer->LoadNeuPanelPCXML: NeuPanel PC Device file \"{0}\" not found!", 
									filename));
				return;
			}
			// The path is recorded before parsing, so it stays set even when the XML below fails
			// to load.
			_filename							= filename;
			try
			{
				doc								= new XPathDocument(_filename);
				nav								= doc.CreateNavigator();
				// Only the first NEUPANEL_PC_DEVICE child of the EVLERIO root is loaded. A file
				// without one loads nothing and logs nothing, and parse errors are logged rather
				// than thrown.
				iter							= nav.Select("EVLERIO/" + XML_CONTAINER_NODE);
				if (iter.MoveNext())
				{
					child						= iter.Current.Clone();
					LoadXML(child);
				}
			}
			catch (Exception e)
			{
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, string.Format("NeuPanelPCDeviceContainer->LoadNeuPanelPCXML: Load Error {0}", (e == null ? "Null Exception e" : e.Message)));
			}
        }

		public bool SaveNeuPanelPCXML(string filename)
		{
			// Passing null reuses the last path from a load or save; a non-null argument replaces
			// it.
			if(filename != null)
				_filename						= filename;
			if(_filename == null || _filename == "")
			{
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, string.Format("NeuPanelPCDeviceContainer->SaveNeuPanelPCXML: NeuPanel PC file \"{0}\" is empty. Schematic NOT saved!", _filename));
				return false;
			}

			// Writing goes to a side file first, so the current file is deleted only after the new
			// content has been written and the stream closed.
			string					temp_filename	= _filename + "_temp";
			if(File.Exists(temp_filename))
				File.Delete(temp_filename);

 			FileStream				fs;

			try
			{
				fs									= File.Open(temp_filename, FileMode.Create);	
				EvlerioXMLFile.WriteXMLHeader(fs, EvlerioXMLType.PANEL_PC_XML);
				UpdateXML(fs, true, true);
				EvlerioXMLFile.WriteXMLFooter(fs);
				fs.Close();

				// File.Move throws when the destination already exists, so the old file is deleted
				// before the rename.
				if(File.Exists(_filename))
					File.Delete(_filename);
				if(File.Exists(temp_filename))
					File.Move(temp_filename, _filename);
			}
			catch (Exception e)
			{
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, string.Format("NeuPanelPCDeviceContainer->SaveNeuPanelPCXML: Save Error {0}", e==null ? "Null Exception e" : e.Message));
				return false;
			}

			return true;
		}
        public override void LoadXML(XPathNavigator nav)
        {
			XPathNavigator					child		= null;
			XPathNodeIterator				iter		= null;

			// Base state loads first; then PC_PANEL and TOUCH_PANEL children are each built by
			// ComponentFactory from the object type stored in the node.
			base.LoadXML(nav);

			iter								= nav.Select("./PC_PANEL");
			// The list is cleared once, before the PC panels, and the touch panel loop appends to
			// the same list. Two PC_PANEL nodes and one TOUCH_PANEL node therefore give a
			// three-item list with the PC panels first.
			_componentList.Clear();
			while(iter.MoveNext())
			{
				child							= iter.Current.Clone();
				uint							objectType				= GetXMLObjectType(child);
				EvlerioComponent					component				= (EvlerioComponent) ComponentFactory.CreateComponent(
																				base._projectContainer, 
																				(EvlerioObjectType) objectType);
				component.LoadXML(child);
				addComponent(component);
			}

			iter								= nav.Select("./TOUCH_PANEL");
			while(iter.MoveNext())
			{
				child							= iter.Current.Clone();
				uint							objectType				= GetXMLObjectType(child);
				EvlerioComponent					component				= (EvlerioComponent) ComponentFactory.CreateComponent(
																				base._projectContainer, 
																				(EvlerioObjectType) objectType);
				component.LoadXML(child);
				addComponent(component);
			}
        }

		public override void UpdateXML(FileStream fs, bool fullPreset, bool fullControl)
		{
			// Only '<NEUPANEL_PC_DEVICE' is written here; everything up to the end tag below comes
			// from base.UpdateXML.
			string			strXML				= string.Format("<{0}", XML_CONTAINER_NODE);
			EvlerioUtility.FileAddText(fs, strXML);

			base.UpdateXML(fs, fullPreset, fullControl);

			strXML								= string.Format("</{0}>\n", XML_CONTAINER_NODE);
			EvlerioUtility.FileAddText(fs, strXML);
		}

		public override void OnApplyTemplate()
		{
			// The menu part is fetched from the template once and cached. A template without that
			// named part leaves it null, and the export entry gets no handler or header.
			if(_popupMenuExportApplication == null)
				_popupMenuExportApplication		= GetTemplateChild(XPART_MENU_EXPORT_PANEL_APP) as MenuItem;
			base.OnApplyTemplate();
			if (_popupMenuExportApplication != null)
			{
				_popupMenuExportApplication.Click+= popupMenuExportApplication_ClickHandler;
				_popupMenuExportApplication.Header			= EvlerioLabelText.GetLabel(EvlerioLabelTextID.lblExportApp);
			}
		}

		public bool SaveCompiledDataToDevice(ulong deviceID)
		{
			// For device ID 42, the compiled file is first saved as <system dir>temp_42 and then
			// renamed to <system dir>42PCPanel.xml, with no separator added.
			string temp_filename				= EvlerioSystemSettings._user_system_directory + "temp_" + deviceID;
			if(File.Exists(temp_filename))
				File.Delete(temp_filename);

			// SaveNeuPanelPCXML writes through temp_42_temp and also stores temp_42 as _filename.
			// A failed save removes any partial file and returns false.
			if(!SaveNeuPanelPCXML(temp_filename))
			{
				if(File.Exists(temp_filename))
					File.Delete(temp_filename);
				return false;
			}

				// Any earlier compiled file for this device is replaced.
				string final_filename			= EvlerioSystemSettings._user_system_directory + deviceID + "PCPanel.xml";
				if(File.Exists(final_filename))
					File.Delete(final_filename);
			
			File.Move(temp_filename, final_filename);
			
			return true;
		}

		public override bool SynchronizeProjectToDevice(bool forceReload)
		{
			// Both an assigned device ID and a successful compile are required. CompileDeviceData
			// is not called when the ID is 0, and either failure shows the cannot-locate warning
			// below.
			if(_mappedDeviceID != 0 && CompileDeviceData())
			{
				// Uses the same naming as SaveCompiledDataToDevice: ID 42 gives <system
				// dir>42PCPanel.xml. Saving directly to this path also makes it _filename.
				string		final_filename			= EvlerioSystemSettings._user_system_directory + _mappedDeviceID + "PCPanel.xml";
				if(!this.SaveNeuPanelPCXML(final_filename))
				{
					EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "NeuPanelPCDeviceContainer->SynchronizeProjectToDevice: Error Saving Compiled PC Panel to file");
					EvlerioWindowsUtility.ShowWarningMessageBox(string.Format(EvlerioLiteral.GetString(EvlerioLiteralID.EVLERIO_LITERAL_ERROR_SYNC_NEUPANEL_TOUCH_TO_DEVICE), _name));
					return false;
				}

				if(_mappedDevice != null)
				{
					string				failedDevice	= null;
					// The loader receives the container name, the bare file name and the compiled
					// panel images. On failure it may fill failedDevice, which goes into the
					// warning text.
					if(!((EvlerioDevice) _mappedDevice).StartDeviceNeuPanelLoad(_name, "PCPanel.xml", _compiledPanelImages, ref failedDevice))
					{
						EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "NeuPanelPCDeviceContainer->SynchronizeProjectToDevice: Error loading PC Panel to device");
						EvlerioWindowsUtility.ShowWarningMessageBox(string.Format(EvlerioLiteral.GetString(EvlerioLiteralID.EVLERIO_LITERAL_ERROR_LOAD_NEUPANEL_TOUCH_TO_DEVICE), _name, failedDevice));
						return false;
					}
				}
				else
				{
					// A nonzero mapped ID with no mapped device object also fails.
					EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "NeuPanelPCDeviceContainer->SynchronizeProjectToDevice: Cannot locate device.");
					EvlerioWindowsUtility.ShowWarningMessageBox(string.Format(EvlerioLiteral.GetString(EvlerioLiteralID.EVLERIO_LITERAL_CANT_LOCATE_DEVICE_LOCATE_DEVICE), _name));
					return false;
				}
			}
			else
			{
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "NeuPanelPCDeviceContainer->SynchronizeProjectToDevice: Cannot locate device.");
				EvlerioWindowsUtility.ShowWarningMessageBox(string.Format(EvlerioLiteral.GetString(EvlerioLiteralID.EVLERIO_LITERAL_CANT_LOCATE_DEVICE_SYNC_DEVICE), _name));
				return false;
			}
			return true;
		}

		protected override EvlerioBaseObject createChildObject()
		{
			// New child objects of this container are PC panel containers.
			return ComponentFactory.CreateComponent(_projectContainer, EvlerioObjectType.OBJECT_CONTAINER_PANEL_PC);
		}

		private void popupMenuExportApplication_ClickHandler(object sender, RoutedEventArgs e)
		{
			hideComponentPopupMenu();

			// Exporting needs a saved project: the user can cancel at the prompt, and a failed
			// save stops the export.
			if(_projectContainer != null && _projectContainer.IsModified())
			{
				if (!EvlerioWindowsUtility.ShowOKCancelMessageBox(EvlerioLiteral.GetString("Project not saved yet!\nWill save project before exporting panel application!")))
					return;
				if(!_projectContainer.SaveProjectXML(null))
				{
					EvlerioWindowsUtility.ShowErrorMessageBox(EvlerioLiteral.GetString("Error saving project!\nPlease retry!"));
					return;
				}
			}
			// The panel application is created without a project container and is bound to this PC
			// device before compiling.
			PanelApplicationContainer			panelApp	= (PanelApplicationContainer) ComponentFactory.CreateComponent(
																null, EvlerioObjectType.OBJECT_CONTAINER_PANEL_APPLICATION);
			panelApp.SetPCDevice(this);
			string								failureReason= null;

			// Short-circuit order means the application XML is saved only after CompileDevicePanel
			// succeeds. When only the save fails, failureReason stays null and the message shows
			// an empty reason.
			if(!this.CompileDevicePanel(panelApp, ref failureReason) || !panelApp.SavePanelApplicationXML(null))
				EvlerioWindowsUtility.ShowErrorMessageBox(string.Format(EvlerioLiteral.GetString("Error in Generating Panel Application XML!\n{0}"), failureReason));
		}
	}
}
