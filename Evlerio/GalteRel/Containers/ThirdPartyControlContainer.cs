using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.XPath;
using System.Collections;
using System.IO;

using Evlerio.Utilities;
using Evlerio.ObjectID;
using Evlerio.EvlerioComponentDefinition;
using Evlerio.GalteRel;
using Evlerio.GalteRel.Controls;

namespace Evlerio.GalteRel.Containers
{
	/// <summary>
	/// In Class ThirdPartyControlContainer: The site 3rd Party control container
	/// </summary>
	public class ThirdPartyControlContainer : EvlerioBaseContainer
	{
		/// <summary>
		/// XML node string for container
		/// </summary>
		public const string XML_CONTAINER_NODE = "THIRD_PARTY_CONTROL";

		/// <summary>
		/// Configuration file name of the third party control
		/// </summary>
		public const string THIRD_PARTY_CONFIG_FILENAME = "translator.conf";

		/// <summary>
		/// The XML node for definition of the control parameters
		/// </summary>
		private const string XML_CONF_TRANSLATOR = "TRANSLATOR_TABLE";

        /// <summary>
        /// The three arrays run in parallel: entry i of the label list describes width i and height
        /// i, so they must keep the same length and order.
        /// </summary>
        private string[] _allowWHString = { "920 x 3000" };
        private uint[] _allowedW = { 920 };
        private uint[] _allowedH = { 3000 };

        /// <summary>
        /// Constructor of ThirdPartyControlContainer
        /// </summary>
        public ThirdPartyControlContainer()
        {
            _allowedWidthHeightString = _allowWHString;
            _allowedWidth = _allowedW;
            _allowedHeight = _allowedH;

            // The first allowed size becomes the default, so a new container starts at 920 by
            // 3000.
            if (_allowedWidth != null && _allowedWidth.Count() > 0)	// At least one is present
            {
                _container_width = _allowedWidth[0];
            }
            if (_allowedHeight != null && _allowedHeight.Count() > 0)	// At least one is present
            {
                _container_height = _allowedHeight[0];
            }
            _showTileBackground = true;
        }


		#region overloaded functions
		/// <summary>
		/// Overloaded function of EvlerioBaseNonFloatingContainer: Initialize object
		/// </summary>
		/// <param name="container"> The parent container of the object </param>
		/// <param name="idChecker"> The 16 bit ID checker </param>
		/// <param name="nameChecker"> The name checker </param>
		/// <param name="linkChecker"> The 32 bit ID checker </param>
		/// <returns> 1 if success, 0 if fail </returns>
		public override bool Initialize(EvlerioBaseContainer container, EvlerioUniqueObjectID16bits idChecker,
			EvlerioUniqueObjectName nameChecker, EvlerioUniqueObjectID32bits linkChecker)
		{
			if (!base.Initialize(container, idChecker, nameChecker, linkChecker))
			{
				return false;
			}

			// Control points may come from touch-tree or schematic items; allowComponentAdd also
			// checks the parent device's drag type against the device list below.
			_supportedComponentDropType = new string[2];
			_supportedComponentDropType[0] = "EvlerioControlTouchTreeItem";
			_supportedComponentDropType[1] = "EvlerioSchematicControlItem";
			
			_supportedDeviceDropType = new string[7];
			_supportedDeviceDropType[0] = "EvlerioControlProjectItem";
			_supportedDeviceDropType[1] = "EvlerioControlNeutrinoItem";
			_supportedDeviceDropType[2] = "EvlerioControlUnoItem";
			_supportedDeviceDropType[3] = "EvlerioControlBlueBridgeItem";
			_supportedDeviceDropType[4] = "EvlerioControlFocuxItem";
			_supportedDeviceDropType[5] = "EvlerioControlCMItem";
			_supportedDeviceDropType[6] = "EvlerioControlDolbyItem";
			
			return true;
		}


        /// <summary>
        /// Load industry standard XML nodes and process it. This function will usually be overloaded
        /// at derive class/function.
        /// </summary>
        /// <param name="nav">An XPath navigator which has been focused to the corresponding XML node</param>
        public override void LoadXML(XPathNavigator nav)
        {
            XPathNavigator compNav = null;
            XPathNodeIterator compIterator = null;

            // call load xml node for container
            base.LoadXML(nav);

            // proceed further for component nodes
            compIterator = nav.Select("./THIRD_PARTY_CONTROL_OBJECT");
            // Each child node is built through the factory from its stored object type, then loads
            // its own XML before being added, so it arrives fully populated.
            while (compIterator.MoveNext())
            {
                compNav = compIterator.Current.Clone();
                EvlerioComponent comp;
                uint objType = GetXMLObjectType(compNav);

                comp = (EvlerioComponent)ComponentFactory.CreateComponent(_projectContainer, (EvlerioObjectType)objType);
                comp.LoadXML(compNav);

                addComponent(comp);
            }
        }

        /// <summary>
        /// Update container XML node. This function will usually be overloaded
        /// as well.
        /// </summary>
        /// <param name="fs">A Stream out object to where to write information. This is a filestream.</param>
        /// <param name="fullPreset">Indicate the information to be written in the node is full information, or
        /// only what required for a file loading.</param>
        /// <param name="fullControl">Indicate the information to be written control data.</param>
        public override void UpdateXML(FileStream fs, bool fullPreset, bool fullControl)
        {
            // The opening tag is left unclosed because the base call writes the attributes and the
            // closing ">" with the children; this must stay ahead of base.UpdateXML.
            string tempStr = string.Format("<{0}", XML_CONTAINER_NODE);
            EvlerioUtility.FileAddText(fs, tempStr);

            // call update xml node for container
            base.UpdateXML(fs, fullPreset, fullControl);

            tempStr = string.Format("</{0}>\n", XML_CONTAINER_NODE);
            EvlerioUtility.FileAddText(fs, tempStr);
        }

        /// <summary>
        /// Load attribute XML for container
        /// </summary>
        /// <param name="nav"></param>
        public override void LoadXMLAttribute(XPathNavigator nav)
        {
            base.LoadXMLAttribute(nav);
        }

        /// <summary>
        /// Update attribute XML for container
        /// </summary>
        /// <param name="fs"></param>
        public override void UpdateXMLAttributes(FileStream fs)
        {
            base.UpdateXMLAttributes(fs);
        }

		/// <summary>
		/// Generate the third party control configuration file
		/// </summary>
		/// <returns> True if successful, false if failed </returns>
		public bool GenerateThirdPartyConfigFile()
		{
			// The mapping file is rebuilt from scratch on every call; any earlier copy is deleted
			// first so stale entries never survive.
			string filePathName = EvlerioSystemSettings._user_system_directory + THIRD_PARTY_CONFIG_FILENAME;
			if (File.Exists(filePathName))					// Check file exist
			{
				File.Delete(filePathName);
			}
			FileStream fs = File.Open(filePathName, FileMode.Create);

			EvlerioUtility.FileAddText(fs, string.Format("{0}\n", "<?xml version=\"1.0\" encoding=\"utf-8\" ?>"));
			EvlerioUtility.FileAddText(fs, string.Format("<EVLERIO>\n<{0}>\n", XML_CONF_TRANSLATOR));
			// Only third party control entries are written; other or null children are skipped. An
			// empty list still yields a valid file with an empty table.
			for (int i = 0; i < _componentList.Count; i++)
			{
				if (_componentList[i] != null && _componentList[i] is SiteComponents.ThirdPartyControl)
				{
					((SiteComponents.ThirdPartyControl)_componentList[i]).GenerateConfigXML(fs);
				}
			}
			EvlerioUtility.FileAddText(fs, string.Format("</{0}>\n</EVLERIO>", XML_CONF_TRANSLATOR));
			fs.Close();

			return true;
		}

		#endregion

		#region Internal functions

		/// <summary>
		/// Overloaded function of EvlerioBaseContainer: Check if the component can be added
		/// </summary>
		/// <param name="comp"> The component </param>
		/// <param name="message"> The reject message </param>
		/// <returns> True if can add, false if otherwise </returns>
		protected override bool allowComponentAdd(EvlerioComponent comp, ref string message)
		{
			string strDeviceType;
			int i;
			bool bSupportType = false;

			if (!base.allowComponentAdd(comp, ref message))
			{
				return false;
			}

			// Only DSP control points are accepted; anything else gets the not-DSP message.
			if (comp is BaseControl && ((BaseControl)comp).IsDSPControlPoint())
			{
				strDeviceType = ((BaseControl)comp).GetParentDeviceDragType();
				// Check the container can accept the device type
				if (_supportedDeviceDropType != null && _supportedDeviceDropType.Length > 0)
				{
					// When the parent device has no drag type, the device check is skipped and the
					// control is let through to the later checks.
					if (strDeviceType != null && strDeviceType != "")
					{
						for (i = 0; i < _supportedDeviceDropType.Length && bSupportType == false; i++)
						{
							if (_supportedDeviceDropType[i] == strDeviceType)
							{
								bSupportType = true;
							}
						}

						if (!bSupportType)
						{
							message = EvlerioLiteral.GetString(EvlerioLiteralID.EVLERIO_CONTROL_MG_NOT_DSP_COMP);
							return false;
						}
					}
				}

				// Check not exist the same control parameter
				ComponentDefinition objComp = ((BaseControl)comp).GetDSPParameterDefinition();
				DSPParameterDefinition dspParDef = (DSPParameterDefinition)objComp;
				// Only level controls (dial mini-control type) can be mapped; a missing definition
				// is refused as well, using the generic message because there is no name to
				// report.
				if (dspParDef == null
					|| (dspParDef.GetMiniControlType() != DSPParameterMiniControlType.MINI_CONTROL_DIAL
					&& dspParDef.GetMiniControlType() != DSPParameterMiniControlType.MINI_CONTROL_DIAL))
				{
					if (objComp != null)
					{
						message = string.Format(EvlerioLiteral.GetString(EvlerioLiteralID.EVLERIO_CONTROL_MG_NOT_SUPPORTED_1)
							, objComp.GetName());
					}
					else
					{
						message = EvlerioLiteral.GetString(EvlerioLiteralID.EVLERIO_CONTROL_MG_NOT_DSP_COMP);
					}
					return false;
				}
				
				// A control parameter may be mapped only once per site; a duplicate is refused,
				// naming the entry that already holds it.
				for (i = 0; i < _componentList.Count; i++)
				{
					if (_componentList[i] != null && _componentList[i] is SiteComponents.ThirdPartyControl
						&& ((SiteComponents.ThirdPartyControl)_componentList[i]).IsSameControlParameter(((BaseControl)comp).GetFirstControlID()))
					{
						message = string.Format(EvlerioLiteral.GetString(EvlerioLiteralID.EVLERIO_CONTROL_MG_SIMILAR_PARAMETER_1),
							((SiteComponents.ThirdPartyControl)_componentList[i]).GetObjectName(),
							((SiteComponents.ThirdPartyControl)_componentList[i]).GetControlParameterDescription());
						return false;
					}
				}

				return true;
			}
			else
			{
				message = EvlerioLiteral.GetString(EvlerioLiteralID.EVLERIO_CONTROL_MG_NOT_DSP_COMP);
			}
			return false;
		}

		/// <summary>
		/// Overloaded function of EvlerioBaseContainer: Create the drop component
		/// </summary>
		/// <param name="sourceObj"> The source dragging object </param>
		/// <param name="component"> A place holder for the new component </param>
		/// <param name="startX"> The dropping X position </param>
		/// <param name="startY"> The dropping Y position </param>
		protected override void createDropComponent(EvlerioBaseObject sourceObj,
			EvlerioComponent component, int startX, int startY)
		{
			if (sourceObj == null)
			{
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "ThirdPartyControlContainer->createDropComponent: Null object to be create");
				return;
			}

			if (sourceObj is BaseControl && ((BaseControl)sourceObj).IsDSPControlPoint())
			{
				// A new third party control wraps the dropped point; the drop position is added to
				// the component's default offset.
				component = (EvlerioComponent)ComponentFactory.CreateComponent(_projectContainer, EvlerioObjectType.OBJECT_CONTROL_THIRD_PARTY_CONTROL);
				component.Initialize(this, _containerIDChecker, _containerNameChecker, _containerLinkChecker);
				int locX = startX + component.Get_X();
				int locY = startY + component.Get_Y();
				((SiteComponents.ThirdPartyControl)component).SetDeviceProjectPermID(((BaseControl)sourceObj).GetDeviceProjectPermID());
				((SiteComponents.ThirdPartyControl)component).CopyControlParameter(((BaseControl)sourceObj).GetFirstControlID());
				component.SetPosition(locX, locY);
				component.InitializeUIParent(_containerCanvas);
				component.SetEditingState(_editing);

				((SiteComponents.ThirdPartyControl)component).SetReposition();
				addComponent(component);
				selectObject(component);
			}
		}

		/// <summary>
		/// Overloaded function of EvlerioTileContainer
		/// To regenerate the children components after they have been moved or re-sized in UI
		/// </summary>
		public override void SpecialReconstructContainerAfterResizeAndMove()
		{
			int i;
			int increX = 0;
			// Starts as a large sentinel; CheckDisplayOrder may lower it to the Y that splits
			// unordered tiles from ordered ones, and it also adds to increX.
			int normalITile = 99999999;
			SortedList sortedList = new SortedList();
			SortedList repositionSortedList = new SortedList();
			int unorder_tile = 0;
			int updateUnorder = 0;
			int posStart, updateY;
			SiteComponents.ThirdPartyControl tilePart;
			bool bReposition = false;

			if (_componentList == null || _componentList.Count <= 0)			// No children or not initialized
			{
				return;
			}

			// Reconstruct the list
			for (i = 0; i < _componentList.Count; i++)
			{
				if (_componentList[i] is SiteComponents.ThirdPartyControl)
				{
					tilePart = (SiteComponents.ThirdPartyControl)_componentList[i];
					tilePart.CheckDisplayOrder(ref increX, ref normalITile);
					
					updateY = tilePart.Get_Y();

					if (tilePart.NeedReposition())
					{
						bReposition = true;
						// Sorted lists reject duplicate keys, so a clashing Y is bumped by one
						// until free; order by Y stays intact.
						while (repositionSortedList.Contains(updateY))
						{
							updateY++;
						}
						repositionSortedList.Add(updateY, tilePart);
					}
					else
					{
						while (true)
						{
							if (!sortedList.Contains(updateY))
							{
								break;
							}
							updateY++;
						}
						sortedList.Add(updateY, tilePart);
					}
				}
			}
			
			// Without a flagged entry the layout is left alone, so a plain move or resize never
			// re-stacks tiles.
			if (!bReposition)
			{
				return;
			}
			
			for (i = 0; i < sortedList.Count; i++)				// Loop for normal partitions
			{
				tilePart = (SiteComponents.ThirdPartyControl)sortedList.GetByIndex(i);
				if (tilePart != null)
				{
					if (tilePart.Get_Y() < normalITile)
					{
						// Rows are 70 units high with a top margin of 10: the third row (index 2)
						// lands at 2 * 70 + 10 = 150. Tiles at or beyond normalITile are pushed
						// down by increX rows.
						posStart = unorder_tile * 70;
						posStart += 10;
						updateUnorder++;
					}
					else
					{
						posStart = (unorder_tile + increX) * 70;
						posStart += 10;
					}

					tilePart.SetPosition(10, posStart);
					unorder_tile++;
				}
			}

			for (i = 0; i < repositionSortedList.Count; i++)		// Loop for reordered partitions
			{
				tilePart = (SiteComponents.ThirdPartyControl)repositionSortedList.GetByIndex(i);
				if (tilePart != null)
				{
					// Flagged entries are appended after the rows counted in updateUnorder, keep
					// their X, and have the flag cleared so they settle on the next pass.
					posStart = updateUnorder * 70;
					posStart += 10;
					tilePart.SetPosition(tilePart.Get_X(), posStart);
					tilePart.ClearReposition();
					updateUnorder++;
				}
			}
		}

		#region Container Property List
		/// <summary>
		/// The sub-routine to load property atributes
		/// </summary>
		/// <param name="propertyList"> the given EvlerioSystemProperties object for loading </param>
		/// <returns> True if is done, false if there is problems </returns>
		public override bool LoadPropertyAttributes(EvlerioSystemProperties propertyList)
		{
			// The base fills the common property list first; the entries removed below do not
			// apply to this container.
			if (!base.LoadPropertyAttributes(propertyList))			// Make sure the derivative classes can call
			{														// the base class first to arrange common object properties
				return false;
			}

			// Remove unwanted property
			propertyList.ClearProperty(EvlerioPropertyType.EVLERIO_PROPERTIES_SITE_LOCATION);
			propertyList.ClearProperty(EvlerioPropertyType.EVLERIO_PROPERTIES_SITE_GPS);
			propertyList.ClearProperty(EvlerioPropertyType.EVLERIO_PROPERTIES_DELAY_FORMAT);
			propertyList.ClearProperty(EvlerioPropertyType.EVLERIO_PROPERTIES_DELAY_SPEED);
			propertyList.ClearProperty(EvlerioPropertyType.EVLERIO_PROPERTIES_GAIN_DISPLAY);
			propertyList.ClearProperty(EvlerioPropertyType.EVLERIO_PROPERTIES_GAIN_UNIT);
			propertyList.ClearProperty(EvlerioPropertyType.EVLERIO_PROPERTIES_QUANTIZE);
			propertyList.ClearProperty(EvlerioPropertyType.EVLERIO_PROPERTIES_VELOCITY);
			propertyList.ClearProperty(EvlerioPropertyType.EVLERIO_PROPERTIES_TEMPERATURE);
			propertyList.ClearProperty(EvlerioPropertyType.EVLERIO_PROPERTIES_SMPTE);
			propertyList.ClearProperty(EvlerioPropertyType.EVLERIO_PROPERTIES_APPLY_MIXER_TYPE);
			propertyList.ClearProperty(EvlerioPropertyType.EVLERIO_PROPERTIES_APPLY_MIXER_LIMIT);
			propertyList.ClearProperty(EvlerioPropertyType.EVLERIO_PROPERTIES_APPLY_ADVANCED_LICENSE);
			propertyList.ClearProperty(EvlerioPropertyType.EVLERIO_PROPERTIES_SHOW_LEGACY_TILE);
			return true;
		}

		/// <summary>
		/// A sub-routine to handle the changes for a given 
		/// property name and value
		/// </summary>
		/// <param name="propertyData"> The EvlerioPropertyData object with name and value </param>
		/// <returns> True if registerd, False if not found </returns>
		public override bool UpdatePropertyAtributes(EvlerioPropertyData propertyData)
		{
			bool bRet = false;

			if (base.UpdatePropertyAtributes(propertyData))			// Make sure the derivative classes can call
			{														// the base class first to arrange common object properties
				return true;
			}

			return bRet;
		}

		#endregion
		#endregion
	}
}
