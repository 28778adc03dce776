/*
 * Connectivity component drawn from a fixed template, with a 140 by 20 minimum size and a blue
 * body with white text. Its XML is wrapped in the component node element, and its child objects
 * are created as IO system objects. In the property list it replaces the base's text color and
 * color entries with its own.
 */
using System.Windows;
using System.Windows.Controls;

using Evlerio.Event;
using Evlerio.ObjectID;
using Evlerio.Utilities;
using Evlerio.Windows.Utilities;
using Evlerio.EvlerioComponentDefinition;
using Evlerio.GalteRel.Containers;
using Evlerio.GalteRel.Editors;
using Evlerio.GalteRel.Trees;

namespace Evlerio.GalteRel.Systems {
    public class SystemAtlasComponent : EvlerioConnectivityComponent {

        #region Constants
        private const string EVLERIO_TEMPLATE = "SystemAtlasComponentTemplate";
        private const int DEFAULT_COMPONENT_WIDTH = 140;
        private const int DEFAULT_COMPONENT_HEIGHT = 20;
        #endregion

        #region Constructor
        //------------------------------------------------------------
	    public SystemAtlasComponent() {
	        // The "as" cast leaves Template null if the resource is not a ControlTemplate.
	        base.Template = base.FindResource(EVLERIO_TEMPLATE) as ControlTemplate;
	        _componentMinWidth = DEFAULT_COMPONENT_WIDTH;
	        _componentMinHeight = DEFAULT_COMPONENT_HEIGHT;

	        // Default colors, exposed again in LoadPropertyAttributes.
	        _compColorName = "Blue";
	        _textColorName = "White";
	    }
        
        #endregion

        #region Initialize
        //------------------------------------------------------------
	    public override void Cleanup() {
            base.Cleanup();
        }

        //------------------------------------------------------------
	    public override bool Initialize(EvlerioBaseContainer container, EvlerioUniqueObjectID16bits idChecker, EvlerioUniqueObjectName nameChecker,
	        EvlerioUniqueObjectID32bits linkChecker) {
	        if (!base.Initialize(container, idChecker, nameChecker, linkChecker)) {
	            return false;
	        }

	        return true;
	    }

        #endregion

        #region Preset XML Methods
        //-----------------------------------
        public override void UpdateXML(System.IO.FileStream fs, bool fullPreset, bool fullControl) {
            // Only "<" and the node name are written here. The base call writes what follows, and
            // the closing tag is written after it.
            string tempText = string.Format("<{0}", XML_COMPONENT_NODE);
            EvlerioUtility.FileAddText(fs, tempText);

            base.UpdateXML(fs, fullPreset, fullControl);

            tempText = string.Format("</{0}>\n", XML_COMPONENT_NODE);
            EvlerioUtility.FileAddText(fs, tempText);
        }
        
        #endregion

        //------------------------------------------------------------
        protected override EvlerioBaseObject createChildObject()
        {
            // Children of this component are created as OBJECT_IO_SYSTEM objects of the same
            // project container.
            return ComponentFactory.CreateComponent(_projectContainer, EvlerioObjectType.OBJECT_IO_SYSTEM);
        }
        
        #region Property Methods
        //------------------------------------------------------------
	    public override bool LoadPropertyAttributes(EvlerioSystemProperties propertyList) {
	        if (!base.LoadPropertyAttributes(propertyList)) {
	            return false;
	        }

	        // Clear for new ones
	        propertyList.ClearProperty(EvlerioPropertyType.OBJECT_TEXT_COLOR);
	        propertyList.ClearProperty(EvlerioPropertyType.OBJECT_COLOR);

	        // Both color entries were cleared first so that this component's color names take the
	        // place of those the base added.
	        propertyList.AddProperty(EvlerioPropertyType.OBJECT_TEXT_COLOR, _textColorName,
	            true, null, null);
	        propertyList.AddProperty(EvlerioPropertyType.OBJECT_COLOR, _compColorName,
	            true, null, null);

	        return true;
	    }

        //------------------------------------------------------------
	    public override bool UpdatePropertyAtributes(EvlerioPropertyData propertyData) {
	        if (base.UpdatePropertyAtributes(propertyData)) {
	            invokeObjectModifiedCallback();
	            return true;
	        }
	        else {
	            EvlerioPropertyType propertyType = propertyData.GetPropertyType();
            }

            // Property types the base does not handle are reported as unchanged.
            return false;
        }

        #endregion
    }
}
