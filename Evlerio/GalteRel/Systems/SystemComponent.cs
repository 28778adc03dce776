/*
 * A WPF system component that loads its control template from resources by key and sets a minimum
 * size of 120 by 20. Initialization, cleanup and property loading pass straight to the base class.
 * XML output wraps what the base class writes inside this component's node. Child objects it
 * creates are always I/O system objects in the project container. A property update that the base
 * class accepts also raises the object-modified callback.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Evlerio.GalteRel;
using System.Xml.XPath;

using Evlerio.ObjectID;
using Evlerio.Utilities;
using Evlerio.Windows.Utilities;
using Evlerio.GalteRel.Containers;
using Evlerio.EvlerioDevices;

namespace Evlerio.GalteRel.Systems
{
    public class SystemComponent : EvlerioConnectivityComponent
    {
        #region CONSTANTS

        private const string EVLERIO_TEMPLATE = "SystemComponentTemplate";

        private const int DEFAULT_COMPONENT_WIDTH = 120;
        private const int DEFAULT_COMPONENT_HEIGHT = 20;

        #endregion

        #region CONSTRUCTOR

        public SystemComponent()
        {
            // FindResource throws if the key is not found, and the "as" cast leaves Template null
            // if the resource is not a ControlTemplate.
            Template = FindResource(EVLERIO_TEMPLATE) as ControlTemplate;

            _componentMinWidth = DEFAULT_COMPONENT_WIDTH;
            _componentMinHeight = DEFAULT_COMPONENT_HEIGHT;
        }
        #endregion

        #region Over-Ridden Functions
        public override void Cleanup()
        {
            base.Cleanup();
        }
        public override bool Initialize(EvlerioBaseContainer container, EvlerioUniqueObjectID16bits idChecker,
            EvlerioUniqueObjectName nameChecker, EvlerioUniqueObjectID32bits linkChecker)
        {
            if (!(base.Initialize(container, idChecker, nameChecker, linkChecker)))
            {
                return false;
            }
            return true;
        }

        #endregion

        #region XML Read/Write
        public override void UpdateXML(FileStream fs, bool fullPreset, bool fullControl)
        {
            // The opening tag is written without its closing bracket, so the base class output is
            // placed straight after the node name, ahead of the closing tag written below.
            string s = String.Format("<{0}", XML_COMPONENT_NODE);
            EvlerioUtility.FileAddText(fs, s);
            base.UpdateXML(fs, fullPreset, fullControl);

            s = String.Format("</{0}>\n", XML_COMPONENT_NODE);
            EvlerioUtility.FileAddText(fs, s);
        }

        protected override Evlerio.ObjectID.EvlerioBaseObject createChildObject()
        {
            // Children are created through the factory in _projectContainer and are always typed
            // OBJECT_IO_SYSTEM, whatever the XML being read.
            return ComponentFactory.CreateComponent(_projectContainer, EvlerioObjectType.OBJECT_IO_SYSTEM);
        }

        #endregion XML Read/Write

        #region Property Tool Functions
        public override bool LoadPropertyAttributes(EvlerioSystemProperties propertyList)
        {
            if (!base.LoadPropertyAttributes(propertyList))
            {
                return false;
            }
            return true;
        }
        public override bool UpdatePropertyAtributes(EvlerioPropertyData propertyData)
        {
            // Only a property that the base class handles leads to true here, because this class
            // adds no property types of its own.
            if (base.UpdatePropertyAtributes(propertyData))
            {
                // need to do call back for parent to be modified in case need list children without
                // refreshing from the server.
                invokeObjectModifiedCallback();
                return true;
            }

            EvlerioPropertyType pType = propertyData.GetPropertyType();

            return false;

        }
        #endregion Property Tool Functions
    }

}
