/*
 * Touch panel container: a password-capable panel that adds auto-logout and timeout-logout flags,
 * a table of preset screen sizes, and its own XML file rooted at EVLERIO/TOUCH_PANEL. Initialize
 * sets which tree items may be dropped as components and which device drag types controls may
 * belong to; PanelContainer.allowComponentAdd checks the latter. The two flags follow the same
 * path as the password: they are loaded from XML attributes, written back only when set, and
 * offered as properties only while the panel has a password. GenerateThirdPartyControlString
 * gathers text from DSP control points and preset buttons.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml.XPath;
using Evlerio.Utilities;
using Evlerio.ObjectID;
using Evlerio.EvlerioDevices;
using Evlerio.Windows.Utilities;

namespace Evlerio.GalteRel.Containers
{
	public class TouchPanelContainer : PanelContainer
	{
		public const string					XML_CONTAINER_NODE				= "TOUCH_PANEL";

		private const int					DEFAULT_TOUCH_PANEL_WIDTH		= 800;
		private const int					DEFAULT_TOUCH_PANEL_HEIGHT		= 430;
		private const string				XML_AUTO_LOGOUT					= "AUTO_LOGOUT";
		private const string				XML_TIMEOUT_LOGOUT				= "TIMEOUT_LOGOUT";

		protected bool						_autoLogout;
		protected bool						_timeoutLogout;

		/// <summary>
		/// This table is index-matched with the two arrays below: entry 1 is "1024 x 550" with 1024
		/// and 550, and "Custom Size" pairs with 0 and 0.
		/// </summary>
		private string[]					_allowWHString					= new string[]{ "800 x 430", "1024 x 550", "1024 x 718", "Custom Size" };
		private uint[]						_allowedW						= new uint[]{ 800, 1024, 1024, 0 };
		private uint[]						_allowedH						= new uint[]{ 430, 550, 718, 0 };

		public TouchPanelContainer()
		{
			_allowedWidthHeightString		= _allowWHString;
			_allowedWidth					= _allowedW;
			_allowedHeight					= _allowedH;
			// Index 0 is the default, so a new touch panel starts at 800 x 430.
			if (_allowedWidth != null && _allowedWidth.Count() > 0)
				_container_width			= _allowedWidth[0];
			if (_allowedHeight != null && _allowedHeight.Count() > 0)
				_container_height			= _allowedHeight[0];
		}

		public override bool Initialize(EvlerioBaseContainer container, EvlerioUniqueObjectID16bits idChecker, EvlerioUniqueObjectName nameChecker, EvlerioUniqueObjectID32bits linkChecker)
		{
			if(!base.Initialize(container, idChecker, nameChecker, linkChecker))
				return false;

			// Tree item kinds accepted as dropped components.
			this._supportedComponentDropType	= new string[] { "EvlerioControlTouchTreeItem", 
																"EvlerioSchematicControlItem" }; 

			// Device drag types allowed for controls on this panel. allowComponentAdd rejects a
			// control whose non-empty drag type is not in this list.
			this._supportedDeviceDropType		= new string[] { "EvlerioControlProjectItem", 
																"EvlerioControlNeutrinoItem",
																"EvlerioControlUnoItem",
																"EvlerioControlBlueBridgeItem",
																"EvlerioControlFocuxItem",
																"EvlerioControlCMItem",
																"EvlerioControlDolbyItem" };

			return true;
		}

        public void LoadTouchPanelXML(string filename)
        {
			XPathDocument			doc		= null;
			XPathNavigator			nav		= null;
			XPathNavigator			child	= null;
			XPathNodeIterator		iter	= null;

			// Missing paths are logged and skipped. Only the first TOUCH_PANEL under the EVLERIO
			// root is loaded, and parse errors are logged rather than thrown.
			if (filename == null || filename == "" || !File.Exists(filename))
			{
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, 
									string.Format("TouchPanelContainer->LoadTouchPanelXML: TouchPanel file \"{0}\" not found!", 
									filename));
				return;
			}
			_filename				= filename;
			try
			{
				doc					= new XPathDocument(_filename);
				nav					= doc.CreateNavigator();
				iter				= nav.Select("EVLERIO/" + TouchPanelContainer.XML_CONTAINER_NODE);
				if (iter.MoveNext())
				{
					child			= iter.Current.Clone();
					LoadXML(child);
				}
			}
			catch (Exception e)
			{
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, string.Format("TouchPanelContainer->LoadTouchPanelXML: Load Error {0}", (e == null ? "Null Exception e" : e.Message)));
			}
        }

		public bool SaveTouchPanelXML(string filename)
		{
			// Passing null reuses the last loaded or saved path.
			if(filename != null)
				_filename						= filename;
			if(_filename == null || _filename == "")
			{
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, 
									string.Format("TouchPanelContainer->SaveTouchPanelXML: Touch Panel file \"{0}\" is empty. Touch Panel NOT saved!", 
									_filename));
				return false;
			}

			FileStream	fs;
			// Writing to the side file first keeps the existing file until the new one is
			// complete. FileMode.Create truncates any leftover temp file.
			string		temp_filename			= _filename + "_temp";
 			try
			{
				fs								= File.Open(temp_filename, FileMode.Create);	
				EvlerioXMLFile.WriteXMLHeader(fs, EvlerioXMLType.PANEL_TOUCH_XML);
				UpdateXML(fs, true, true);
				EvlerioXMLFile.WriteXMLFooter(fs);
				fs.Close();

				// File.Move throws when the target exists, so the old file is deleted first.
				if(File.Exists(_filename))
					File.Delete(_filename);
				if(File.Exists(temp_filename))
					File.Move(temp_filename, _filename);
			}
			catch (Exception e)
			{
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, string.Format("TouchPanelContainer->SaveTouchPanelXML: Save Error {0}", e==null ? "Null Exception e" : e.Message));
				return false;
			}

			return true;
		}

		public override void UpdateXML(FileStream fs, bool fullPreset, bool fullControl)
		{
			// Only '<TOUCH_PANEL' is written here; the rest, up to the end tag below, comes from
			// base.UpdateXML.
			string			strXML				= string.Format("<{0}", XML_CONTAINER_NODE);
			EvlerioUtility.FileAddText(fs, strXML);
			
			base.UpdateXML(fs, fullPreset, fullControl);

			strXML								= string.Format("</{0}>\n", XML_CONTAINER_NODE);
			EvlerioUtility.FileAddText(fs, strXML);
		}

		public override void LoadXMLAttribute(XPathNavigator nav)
		{
			base.LoadXMLAttribute(nav);

			string								autoLogout				= nav.GetAttribute(XML_AUTO_LOGOUT, string.Empty);
			// Only the exact text "TRUE" sets a flag. A missing attribute reads as an empty
			// string, and "true" in lower case also gives false.
			_autoLogout														= (autoLogout != null && autoLogout == "TRUE");
			string								timeoutLogout			= nav.GetAttribute(XML_TIMEOUT_LOGOUT, string.Empty);
			_timeoutLogout													= (timeoutLogout != null && timeoutLogout == "TRUE");
		}

		public override void UpdateXMLAttributes(FileStream fs)
		{
			string								strXML					= null;
			base.UpdateXMLAttributes(fs);

			// In C#, appending to a null string gives just the appended text. With both flags set,
			// the output is ' AUTO_LOGOUT="TRUE" TIMEOUT_LOGOUT="TRUE"'. Cleared flags are left
			// out, and the loader reads them back as false.
			if(_autoLogout)
				strXML							+= string.Format(" {0}=\"{1}\"", XML_AUTO_LOGOUT, "TRUE");
			if(_timeoutLogout)
				strXML							+= string.Format(" {0}=\"{1}\"", XML_TIMEOUT_LOGOUT, "TRUE");
			EvlerioUtility.FileAddText(fs, strXML);
		}

		public bool GenerateThirdPartyControlString(ref string controlString)
		{
			// Each qualifying control appends to the same string in list order, and the method
			// returns true in every case.
			foreach (EvlerioComponent component in _componentList)
				if(component != null && component is GalteRel.Controls.BaseControl)
					if(((GalteRel.Controls.BaseControl) component).IsDSPControlPoint() || component is GalteRel.Controls.EvlerioPresetButton)
						((GalteRel.Controls.BaseControl) component).GenerateThirdPartyControlString(ref controlString);
			
			return true;
		}

		protected override EvlerioBaseObject createChildObject()
		{
			// New child objects of this container are touch panel containers.
			return ComponentFactory.CreateComponent(_projectContainer, EvlerioObjectType.OBJECT_CONTAINER_PANEL_TOUCH);
		}

		public override bool LoadPropertyAttributes(EvlerioSystemProperties propertyList)
		{
			if(!base.LoadPropertyAttributes(propertyList))
				return false;

			bool bReadOnly						= (!_editing || _controlling || _readOnly);
			// The logout options are offered only while the panel has a non-empty password.
			if(_password != null && _password != "")
			{
				propertyList.AddProperty(EvlerioPropertyType.PANEL_AUTO_LOGOUT, _autoLogout, bReadOnly, null, null);
				propertyList.AddProperty(EvlerioPropertyType.PANEL_TIMEOUT_LOGOUT, _timeoutLogout, bReadOnly, null, null);
			}

			return true;
		}

		public override bool UpdatePropertyAtributes(EvlerioPropertyData propertyData)
		{
			// PanelContainer handles the password and any types its own base handles; those
			// requests end here.
			if(base.UpdatePropertyAtributes(propertyData))
				return true;

			if(_readOnly)
			{
				EvlerioLogger.Log(EvlerioLogger.LOG_INFO, "TouchPanelContainer->UpdatePropertyAtributes: Cannot update ReadOnly object. Update Aborted");
				return true;
			}

			EvlerioPropertyType					propertyType			= propertyData.GetPropertyType();
			bool								ret;
			switch (propertyType)
			{
				// Updating either flag marks the UI modified and notifies listeners; unknown types
				// return false to the caller.
				case EvlerioPropertyType.PANEL_AUTO_LOGOUT:
				{
					propertyData.GetPropertyData(ref _autoLogout);
					ret												= true;
					break;
				}
				case EvlerioPropertyType.PANEL_TIMEOUT_LOGOUT:
				{
					propertyData.GetPropertyData(ref _timeoutLogout);
					ret												= true;
					break;
				}
				default:
				{
					ret												= false;
					break;
				}
			}
			if(ret)
			{
				MarkUIModified();
				invokeObjectModifiedCallback();
			}
			return ret;
        }
	}
}
