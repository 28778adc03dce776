/*
 * Base for panel containers that adds an optional password and panel compilation. The password is
 * read from and written to the PASSWORD XML attribute and exposed as an editable property.
 * Authenticate checks it, and IsAuthenticated reports the result until Logout or another attempt.
 * CompilePanel walks the components once: it copies images and records image signatures, and it
 * resolves each control's device project IDs to physical device IDs while collecting one signature
 * per Neutrino device. allowComponentAdd accepts only controls whose parent device drag type
 * matches _supportedDeviceDropType, which subclasses such as TouchPanelContainer set in
 * Initialize.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Xml.XPath;
using System.IO;
using System.Security;
using Evlerio.Utilities;
using Evlerio.ObjectID;
using Evlerio.Windows.Utilities;

namespace Evlerio.GalteRel.Containers
{
	public class PanelContainer : EvlerioBaseContainer
	{
		private const string				XML_PASSWORD			= "PASSWORD";

		protected string					_password;
		/// <summary>
		/// Within this class, only Authenticate and Logout set this flag.
		/// </summary>
		private bool						_authenticated;

		public PanelContainer()
		{
		}

		public override void LoadXMLAttribute(XPathNavigator nav)
		{
			base.LoadXMLAttribute(nav);

			// XPathNavigator.GetAttribute returns an empty string when the attribute is absent, so
			// a panel without a password loads with _password as "" rather than null.
			_password							= nav.GetAttribute(XML_PASSWORD, string.Empty);
		}

		public override void UpdateXMLAttributes(FileStream fs)
		{
			string							strXML			= null;
			base.UpdateXMLAttributes(fs);

			// SecurityElement.Escape turns characters such as <, & and quotes into XML entities,
			// so the value stays a valid attribute. An empty password writes no attribute, which
			// loads back as "".
			if(_password != null && _password != "")
				 strXML							= string.Format(" {0}=\"{1}\"", XML_PASSWORD, SecurityElement.Escape(_password));
			EvlerioUtility.FileAddText(fs, strXML);
		}

		public bool CompilePanel(ref Hashtable deviceSignatureList, ref Hashtable imageSignatureList, ref ArrayList panelImages, ref string message)
		{
			// On success, panelImages gets each image file name, imageSignatureList maps image
			// file name to signature, and deviceSignatureList maps device project ID to signature.
			// On failure, message gets the localized reason and the collections may already be
			// partly filled.
			if(_componentList == null || _componentList.Count < 0)
			{
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "PanelContainer->CompilePanel: Cannot perform panel compile as panel not available");
				message				= EvlerioLiteral.GetString(EvlerioLiteralID.erNoComponents);
				return false;
			}

			GalteRel.Controls.BaseControl	control;
			Evlerio.EvlerioDevices.EvlerioDevice		device;
			ulong[]									neutrinoDeviceIdList	= null;
			// The device list is fetched once; controls flagged ToAllDevice get this whole list,
			// or null when there is no project container.
			if(_projectContainer != null)
				neutrinoDeviceIdList				= _projectContainer.GetProjectNeutrinoDeviceList();

			foreach (EvlerioComponent component in _componentList)
			{
				ulong								deviceId				= 0;
				device								= null;
				NeutrinoDeviceContainer				devCont					= null;
				// Every component must be a BaseControl, because this cast throws
				// InvalidCastException otherwise.
				control								= (GalteRel.Controls.BaseControl) component;
				if(component is GalteRel.Controls.EvlerioImage)
				{
					// Images are not bound to a device, so any device ID on them is cleared.
					control.ClearControlDeviceID();
					// Each image must be copied to the system directory; one failed copy aborts
					// the whole compile.
					if (!((Evlerio.GalteRel.Controls.EvlerioImage)control).SaveSystemImageLocation())
					{
						EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, string.Format("PanelContainer->CompilePanel: Cannot copy image file \"{0}\" to system directory", ((Evlerio.GalteRel.Controls.EvlerioImage)control).GetImageFileName()));
						message				= string.Format(EvlerioLiteral.GetString(EvlerioLiteralID.erPanelContainer_2), ((Evlerio.GalteRel.Controls.EvlerioImage)control).GetImageFileName());
						return false;
					}
					if (panelImages != null)
						panelImages.Add(((Evlerio.GalteRel.Controls.EvlerioImage)control).GetImageFileName());
					else
						EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "PanelContainer->CompilePanel: null Panel Image List. Skipping image loading");
					if (imageSignatureList != null)
					{
						try
						{
							string				strImageFilename	= ((Evlerio.GalteRel.Controls.EvlerioImage)control).GetImageFileName();
							EvlerioImageSignature xilSignature			= (EvlerioImageSignature) ComponentFactory.CreateComponent(
																			null, EvlerioObjectType.OBJECT_IMAGE_SIGNATURE);
							xilSignature.LoadCompiledData(strImageFilename);
							// Hashtable.Add throws on a duplicate key and the empty catch swallows
							// it, so an image used twice keeps its first signature. Load errors
							// are swallowed the same way.
							imageSignatureList.Add(strImageFilename, xilSignature);
						}
						catch(Exception)
						{
						}
					}
				}
				else if(component is GalteRel.Controls.BaseControl)
				{
					control.RegenerateParameterDefinitionCache();
					// Each entry is a device project ID; its index i is the slot passed to
					// SetControlDevicePhysicalID.
					ushort[] deviceProjectIDList= control.GetControlDeviceProjectPermIDList();
					if (deviceProjectIDList != null)
					{
						for (int i = 0; i < deviceProjectIDList.Length; i++)
						{
							// These are reset for every slot, so an ID that resolves to no mapped
							// device gets physical ID 0.
							deviceId								= 0;
							device									= null;
							devCont									= null;
							if(_projectContainer != null)
							{
								EvlerioComponent		component2		= _projectContainer.GetProjectComponent(deviceProjectIDList[i]);
								if(component2 != null && component2 is DeviceContainer)
								{
									if(component2 is NeutrinoDeviceContainer)
										devCont		= (NeutrinoDeviceContainer) component2;
									device			= ((DeviceContainer) component2).GetMappedDevice();
									if (device != null)
										deviceId	= device.GetDeviceID();
								}
							}
							if(control.ToAllDevice())
								control.SetDeviceIDList(neutrinoDeviceIdList);
							control.SetControlDevicePhysicalID(i, deviceId);
							if (devCont != null)
							{
								if(deviceSignatureList != null)
								{
									// Each Neutrino device's signature is built once per compile:
									// a second control that refers to project ID 7 finds key 7
									// already present and skips it.
									if(deviceSignatureList.ContainsKey(deviceProjectIDList[i]))
										continue;
									uint				sigVersion			= 0;
									string				model				= null;

									byte[]				fullSignature		= null;
									uint				signatureVersion	= 0;
									string				partialSigModel		= null;
									byte[]				partialSignature	= null;
									byte[][]			rp2400Signature		= null;

									// Compiled data comes back through ref outputs and is copied
									// into a new signature, together with the model name,
									// description and object name.
									devCont.GetCompiledData(ref sigVersion, ref model, ref fullSignature, ref signatureVersion, ref partialSigModel, ref partialSignature, ref rp2400Signature);
									EvlerioDeviceSignature		xilSignature			= (EvlerioDeviceSignature) ComponentFactory.CreateComponent(null, EvlerioObjectType.OBJECT_DEVICE_SIGNATURE);
									xilSignature.SetProjectPermID(deviceProjectIDList[i]);
									xilSignature.SetModelName(devCont.GetDeviceModelName());
									xilSignature.SetModelDescription(devCont.GetDeviceModelDescription());
									xilSignature.SetName(devCont.GetObjectName());
									xilSignature.LoadCompiledData(sigVersion, model, fullSignature, signatureVersion, partialSigModel, partialSignature, rp2400Signature);
									deviceSignatureList.Add(deviceProjectIDList[i], xilSignature);
								}
							}
						}
					}
				}
			}
			return true;
		}

		public void RemapDSPProxy(string deviceName, bool physicalDevice)
		{
			// The foreach casts each element to BaseControl, and null entries are skipped.
			foreach (GalteRel.Controls.BaseControl component in _componentList)
			{
				if(component != null)
					component.ReMapDSPProxy(deviceName, physicalDevice);
			}
		}

		public void RemapDSPProxy(ushort deviceProjectID, ulong deviceID)
		{
			foreach (GalteRel.Controls.BaseControl component in _componentList)
			{
				if(component != null)
					component.ReMapDSPProxy(deviceProjectID, deviceID);
			}
		}

		public bool HasPassword()
		{
			return (_password != null && _password != "");
		}
		public bool IsAuthenticated()
		{
			// A panel whose password is null or empty always counts as authenticated.
			return (_password == null || _password == "" || _authenticated);
		}

		public bool Authenticate(string password)
		{
			// The comparison is exact and case-sensitive, and the result is stored. A wrong
			// attempt therefore also ends an earlier successful login. An empty input matches when
			// _password is the "" loaded from XML.
			if(password == null)		
				return (_authenticated = false);
			if(password == _password)	
				return (_authenticated = true);
			return (_authenticated = false);
		}
		public void Logout()
		{
			_authenticated = false;
		}
		protected override bool allowComponentAdd(EvlerioComponent comp, ref string message)
		{
			// Base checks run first; this override can only narrow what is accepted.
			if(!base.allowComponentAdd(comp, ref message))
				return false;

			// Components that are not controls are always rejected with erPanelContainer_4.
			if(comp is GalteRel.Controls.BaseControl)
			{
				string						dragType			= ((GalteRel.Controls.BaseControl) comp).GetParentDeviceDragType();
				// No configured device types, or a control with no drag type, means no
				// restriction. Otherwise the drag type must equal an entry exactly: with
				// TouchPanelContainer's list, "EvlerioControlUnoItem" passes and any unlisted type
				// gets erPanelContainer_3.
				if (_supportedDeviceDropType == null || _supportedDeviceDropType.Length <= 0 || dragType == null || dragType == "")
					return true;
				for (int i = 0; i < _supportedDeviceDropType.Length; i++)
					if (_supportedDeviceDropType[i] == dragType)
						return true;
				message							= string.Format(EvlerioLiteral.GetString(EvlerioLiteralID.erPanelContainer_3), comp.GetComponentDescription());
				return false;
			}
			message								= EvlerioLiteral.GetString(EvlerioLiteralID.erPanelContainer_4);
			return false;
		}
		public string GetPassword()
		{
			return this._password;
		}

		public void SetParentDeviceDragType(string dragType)
		{
			// An empty panel is logged only at info level and is not treated as an error.
			if(_componentList == null || _componentList.Count <= 0)
			{
				EvlerioLogger.Log(EvlerioLogger.LOG_INFO, "PanelContainer->SetParentDeviceDragType: Cannot perform drag type setting as panel not available");
				return;
			}
			foreach (EvlerioComponent component in _componentList)
			{
				if(component != null && component is GalteRel.Controls.BaseControl)
					((GalteRel.Controls.BaseControl) component).SetParentDeviceDragType(dragType);
			}
		}

		public override bool LoadPropertyAttributes(EvlerioSystemProperties propertyList)
		{
			if(!base.LoadPropertyAttributes(propertyList))
				return false;

			// The password can be edited only while editing, not while controlling, and only when
			// the object is not read-only.
			bool bReadOnly						=(!_editing || _controlling || _readOnly);
			propertyList.AddProperty(EvlerioPropertyType.PANEL_PASSWORD, _password, bReadOnly, null, null);

			// These property types are removed from the list, so a panel does not offer them,
			// width and height included.
			propertyList.ClearProperty(EvlerioPropertyType.xptScheduler);
			propertyList.ClearProperty(EvlerioPropertyType.xptAction);
			propertyList.ClearProperty(EvlerioPropertyType.xptTellID);
			propertyList.ClearProperty(EvlerioPropertyType.xptMessage);
			propertyList.ClearProperty(EvlerioPropertyType.xptLiveMeter);
			propertyList.ClearProperty(EvlerioPropertyType.xptPeakHold);
			propertyList.ClearProperty(EvlerioPropertyType.xptAutoSend);
			propertyList.ClearProperty(EvlerioPropertyType.xptIP);
			propertyList.ClearProperty(EvlerioPropertyType.OBJECT_WIDTH);
			propertyList.ClearProperty(EvlerioPropertyType.OBJECT_HEIGHT);

			return true;
		}

		public override bool UpdatePropertyAtributes(EvlerioPropertyData propertyData)
		{
			// Types that the base handles end here with true.
			if(base.UpdatePropertyAtributes(propertyData))
				return true;
			// Read-only objects return true, so the request counts as handled even though nothing
			// changes.
			if(_readOnly)
			{
				EvlerioLogger.Log(EvlerioLogger.LOG_INFO, "PanelContainer->UpdatePropertyAtributes: Cannot update ReadOnly object. Update Aborted");
				return true;
			}

			EvlerioPropertyType propertyType		= propertyData.GetPropertyType();
			bool bReturnValue;
			switch (propertyType)
			{
				// Only the password is handled here. Other types return false, which lets
				// TouchPanelContainer handle its logout flags.
				case EvlerioPropertyType.PANEL_PASSWORD:
					propertyData.GetPropertyData(ref _password);
					bReturnValue = true;
					break;
				default:
					bReturnValue = false;
					break;
			}
			// A change marks the UI modified and notifies listeners.
			if(bReturnValue)
			{
				MarkUIModified();
				invokeObjectModifiedCallback();
			}
			return bReturnValue;
		}
	}
}
