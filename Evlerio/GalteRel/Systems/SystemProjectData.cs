/*
 * Shows a project's name, save date and detail text on a templated control. Three storage strings
 * are read from XML attributes and written back, and the date is restamped with the current time
 * on every save. OnApplyTemplate caches the template parts, and RefreshObject copies the storage
 * strings into them. The property grid can edit the name and the detail, but not the date.
 * Property edits mark the UI modified and raise the object-modified callback.
 */
using System;
using System.IO;
using System.Xml;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Xml.XPath;

using Evlerio;
using Evlerio.Utilities;
using Evlerio.GalteRel.Containers;

namespace Evlerio.GalteRel.Systems
{
	#region System Project Data Class
    public class SystemProjectData : EvlerioComponent
    {
		#region Class Structure Declaration
		/// <summary>
		/// Resource key of the control template and names of its parts, looked up in
		/// OnApplyTemplate.
		/// </summary>
		private const string EVLERIO_TEMPLATE				= "SystemProjectDataTemplate";

		private const string XPART_PROJECT_NAME_LABEL		= "XPART_ProjectNameLabel";
		private const string XPART_PROJECT_NAME				= "XPART_ProjectName";
		private const string XPART_PROJECT_DATE_LABEL		= "XPART_ProjectDateLabel";
		private const string XPART_PROJECT_DATE				= "XPART_ProjectDate";
		private const string XPART_PROJECT_DETAIL_LABEL		= "XPART_ProjectDetailLabel";
		private const string XPART_PROJECT_DETAIL			= "XPART_ProjectDetail";

		private const string XML_PROJECT_NAME				= "PROJECT_NAME";
		private const string XML_PROJECT_DATE				= "PROJECT_DATE";
		private const string XML_PROJECT_DETAIL				= "PROJECT_DETAIL";

        const int DEFAULT_COMPONENT_WIDTH                   = 200;
        const int DEFAULT_COMPONENT_HEIGHT                  = 100;

		Label						_projectNameLabel		= null;
		Label						_projectName			= null;
		Label						_projectDateLabel		= null;
		Label						_projectDate			= null;
		Label						_projectDetailLabel 	= null;
		TextBox						_projectDetail			= null;

		// Storage variables - This is what should be loading/saving to the xml file.
		string						_projectNameData		= null;
		string						_projectDateData		= null;
		string						_projectDetailData		= null;

		#endregion Class Structure Declarations
		
		#region Construction and Destruction

		public SystemProjectData()
		{
			Template = FindResource(EVLERIO_TEMPLATE) as ControlTemplate;

			_componentMinWidth					= DEFAULT_COMPONENT_WIDTH;
			_componentMinHeight					= DEFAULT_COMPONENT_HEIGHT;
		}
		
		public override void Cleanup()
		{
			base.Cleanup();
		}
		
		public override bool Initialize(EvlerioBaseContainer container, EvlerioUniqueObjectID16bits idChecker, EvlerioUniqueObjectName nameChecker, EvlerioUniqueObjectID32bits linkChecker)
		{
			// Make sure it only get attached once
			if (!base.Initialize(container, idChecker, nameChecker, linkChecker))
				return false;
				
			// Runs only after the base initialization has succeeded. An empty or null name falls
			// back to the project container's object name.
			if ((_projectNameData == null) || (_projectNameData == ""))
			{
				if (_projectContainer != null)
					_projectNameData = _projectContainer.GetObjectName();
			}

			return true;
		}
		#endregion Construction and Destruction
		
		#region Save Load Xml
		/// <summary>
		/// XML_COMPONENT_NODE comes from the base class; the opening tag is left unclosed so the
		/// base output continues it.
		/// </summary>
		public override void UpdateXML(FileStream fs, bool fullPreset, bool fullControl)
		{
			string				xmlData;

			xmlData = string.Format("<{0}", XML_COMPONENT_NODE);
			EvlerioUtility.FileAddText(fs, xmlData);

			base.UpdateXML(fs, fullPreset, fullControl);

			xmlData = string.Format("</{0}>\n", XML_COMPONENT_NODE);
			EvlerioUtility.FileAddText(fs, xmlData);
		}	
		
		public override void LoadXMLAttribute(XPathNavigator nav)
		{
			base.LoadXMLAttribute(nav);
			
			// XPathNavigator.GetAttribute returns an empty string for an absent attribute.
			// Initialize treats that empty name as missing.
			_projectNameData		= nav.GetAttribute(XML_PROJECT_NAME, string.Empty);
			_projectDateData		= nav.GetAttribute(XML_PROJECT_DATE, string.Empty);
			_projectDetailData		= nav.GetAttribute(XML_PROJECT_DETAIL, string.Empty);
		}

		/// <summary>
		/// The name and detail are escaped and written only when they are not empty. xmlData starts
		/// as null, which C# string concatenation treats as empty, so the first += works.
		/// </summary>
		public override void UpdateXMLAttributes(FileStream fs)
		{
			string				xmlData = null;

			// Any class specific savings.
			base.UpdateXMLAttributes(fs);

			if ((_projectNameData != null) && (_projectNameData != ""))
				xmlData	+= string.Format(" {0}=\"{1}\"", XML_PROJECT_NAME, System.Security.SecurityElement.Escape(_projectNameData));
			if ((_projectDetailData != null) && (_projectDetailData != ""))
				xmlData	+= string.Format(" {0}=\"{1}\"", XML_PROJECT_DETAIL, System.Security.SecurityElement.Escape(_projectDetailData));

			// Project date is only refreshed during saving!!
			_projectDateData = Convert.ToString(DateTime.Now);
			RefreshObject();
			xmlData	+= string.Format(" {0}=\"{1}\"", XML_PROJECT_DATE, _projectDateData);

			EvlerioUtility.FileAddText(fs, xmlData);
		}
		#endregion Save Load Xml
		
		#region Control and Drawing

		public override void OnApplyTemplate()
		{
			// Each part is looked up only while its field is still null. A part missing from the
			// template stays null and is skipped everywhere else in the class.
			if (_projectNameLabel == null)
				_projectNameLabel		= GetTemplateChild(XPART_PROJECT_NAME_LABEL) as Label;
			if (_projectName == null)
				_projectName			= GetTemplateChild(XPART_PROJECT_NAME) as Label;
			if (_projectDateLabel == null)
				_projectDateLabel		= GetTemplateChild(XPART_PROJECT_DATE_LABEL) as Label;
			if (_projectDate == null)
				_projectDate			= GetTemplateChild(XPART_PROJECT_DATE) as Label;
			if (_projectDetailLabel == null)
				_projectDetailLabel		= GetTemplateChild(XPART_PROJECT_DETAIL_LABEL) as Label;
			if (_projectDetail == null)
				_projectDetail			= GetTemplateChild(XPART_PROJECT_DETAIL) as TextBox;

			// Call Base class.
			base.OnApplyTemplate();
			
			// Only the name and detail captions are set here; the date caption keeps whatever the
			// template gives it.
			if (_projectNameLabel != null)
				_projectNameLabel.Content	= EvlerioLabelText.GetLabel(EvlerioLabelTextID.SYSTEMCONTROL_PROJECT_DATA_NAME);
			if (_projectDetailLabel != null)
				_projectDetailLabel.Content	= EvlerioLabelText.GetLabel(EvlerioLabelTextID.SYSTEMCONTROL_PROJECT_DATA_DETAIL);
		}	
		
		/// <summary>
		/// Copies the storage strings into whichever display controls were found.
		/// </summary>
		public override void RefreshObject()
		{
			base.RefreshObject();
			
			if (_projectName != null)
				_projectName.Content		= _projectNameData;
			if (_projectDate != null)
				_projectDate.Content		= _projectDateData;
			if (_projectDetail != null)
				_projectDetail.Text			= _projectDetailData;
		}

		#endregion Control and Drawing

		#region Properties
		
		public override bool LoadPropertyAttributes(EvlerioSystemProperties propertyList)
		{
			Boolean editable;
			if (!base.LoadPropertyAttributes(propertyList))
				return false;
				  
			// Both properties share the same editable flag, computed from the editing, controlling
			// and read-only state. The project date is not offered as a property.
			editable	= (!_editing || _controlling || _readOnly);
			propertyList.AddProperty(EvlerioPropertyType.SYSTEM_PROJECT_DATA, _projectNameData, editable, null, null);
			propertyList.AddProperty(EvlerioPropertyType.SYSTEM_PROJECT_DATA_DETAIL, _projectDetailData, editable, null, null);

			return true;
		}
		
		public override bool UpdatePropertyAtributes(EvlerioPropertyData propertyData)
		{
			EvlerioPropertyType 	newPropertyType;
			bool				updated = false;

			// When the base handles the property, the modified callback is raised and true is
			// returned without checking this class's own types.
			if (base.UpdatePropertyAtributes(propertyData))
			{
				invokeObjectModifiedCallback();
				return true;
			}
			
			newPropertyType = propertyData.GetPropertyType();
			switch (newPropertyType)
			{
				case EvlerioPropertyType.SYSTEM_PROJECT_DATA:
					propertyData.GetPropertyData(ref _projectNameData);
					updated = true;
					break;
				case EvlerioPropertyType.SYSTEM_PROJECT_DATA_DETAIL:
					propertyData.GetPropertyData(ref _projectDetailData);
					updated = true;
					break;
				// An unknown property type returns false with no UI marking and no callback.
				default:
					return false;
			}
			
			if (updated)
			{
				MarkUIModified();
				invokeObjectModifiedCallback();
			}

			return updated;
		}
		#endregion Properties
    }
	#endregion System Project Data Class
}
