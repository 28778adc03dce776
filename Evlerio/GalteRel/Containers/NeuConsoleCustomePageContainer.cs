using System;
using System.IO;
using System.Xml.XPath;
using System.Windows;
using System.Windows.Controls;

using System.Linq;

using Evlerio.Utilities;
using Evlerio.ObjectID;

using Evlerio.GalteRel;
using Evlerio.GalteRel.Editors;


namespace Evlerio.GalteRel.Containers
{
    /// <summary>
    /// NeuConsoleCustomePageContainer can hold a series of touch panel components
    /// </summary>
   public class  NeuConsoleCustomePageContainer : EvlerioBaseContainer
    {

        #region class properties and private members

        /// <summary>
        /// Element name written around this container's XML by UpdateXML.
        /// </summary>
        public const string XML_CONTAINER_NODE = "NEUCONSOLE_CUSTOM_PAGES";
        private const string EVLERIO_TEMPLATE = "NeuConsoleCustomPagesComponentTemplate";
        private const int DEFAULT_COMPONENT_WIDTH = 100;
        private const int DEFAULT_COMPONENT_HEIGHT = 100;
        private const string DEFAULT_PANEL_NAME = "New Panel";
        /// <summary>
        /// The allowed size lists are empty, so the constructor below leaves the container width
        /// and height unchanged.
        /// </summary>
        private string[] _allowWHString = new string[] { };
        private uint[] _allowedW = new uint[] { };
        private uint[] _allowedH = new uint[] { };
        #endregion private

       #region constructor

        public NeuConsoleCustomePageContainer()
        {
            this.Template = this.FindResource(EVLERIO_TEMPLATE) as ControlTemplate;
            _componentMinWidth = DEFAULT_COMPONENT_WIDTH;
            _componentMinHeight = DEFAULT_COMPONENT_HEIGHT;
            _allowedWidthHeightString = _allowWHString;
            _allowedWidth = _allowedW;
            _allowedHeight = _allowedH;

            // Only the first allowed width and height are used as the initial size, and only when
            // a list has entries.
            if ((_allowedWidth != null) && (_allowedWidth.Count<uint>() > 0))
            {
                _container_width = _allowedWidth[0];
            }

            if ((_allowedHeight != null) && (_allowedHeight.Count<uint>() > 0))
            {
                _container_height = _allowedHeight[0];
            }
        }

        #endregion

        #region Container Initialization

        /// <summary>
        /// Initialize the parent container and the unique ID checker
        /// The unique ID checker is a function that need to be called
        ///  before an ID is assign to a object/component. The checker
        /// will ensure unique ID is assigned to all object/component within
        /// the same collection. Two object/component within the same 
        /// collection should not have the save ID
        /// </summary>
        /// <param name="container">parent container</param>
        /// <param name="idChecker">Unique ID 16 Bits Checker</param>
        /// <param name="nameChecker">Unique string Checker</param>
        /// <param name="linkChecker">Unique ID 32 Bits Checker.</param>
        /// <returns></returns>
        public override bool Initialize(EvlerioBaseContainer container, EvlerioUniqueObjectID16bits idChecker, EvlerioUniqueObjectName nameChecker, EvlerioUniqueObjectID32bits linkChecker)
        {
            if (base.Initialize(container, idChecker, nameChecker,linkChecker) == false)
            {
                return false;
            }

            // Only touch panel and PC panel tree items can be dropped here; device drops are
            // disabled by the null list.
            _supportedComponentDropType = new string[2] { "EvlerioPanelTouchTreeItem", "EvlerioPanelPCTreeItem" };
            _supportedDeviceDropType = null;

            // A container with no panels gets one named after itself, created through GetPanel, so
            // it is never left empty after initialization.
            if ((_componentList == null) || (_componentList.Count <= 0))
            {
                GetPanel(_name);
            }
            
            return true;
        }

        #endregion

        #region Import/Export XML methods

        /// <summary>
        /// This method will load the XML data
        /// from the navigator. It will parse all the attribute node
        /// and pass the node to all the component it contains
        /// </summary>
        /// <param name="nav">XPath Navigator</param>
        public override void LoadXML(XPathNavigator nav)
        {
            XPathNavigator components = null;

            XPathNodeIterator iterator0 = null;

            // load all the common object properties
            base.LoadXML(nav);

            // Every TOUCH_PANEL child becomes a component; the existing list is cleared first so
            // loading replaces rather than appends.
            iterator0 = nav.Select("./TOUCH_PANEL");
            _componentList.Clear();

            while (iterator0.MoveNext())
            {
                uint objectType;
                EvlerioComponent oMeter;

                // The navigator is cloned because the component reads from it while the iterator
                // keeps moving.
                components = iterator0.Current.Clone();

                objectType = GetXMLObjectType(components);

                // The component type comes from the XML, so the cast assumes the factory returns a
                // EvlerioComponent for every stored type.
                oMeter = (EvlerioComponent)ComponentFactory.CreateComponent(_projectContainer,(EvlerioObjectType)objectType);

                // the container will load additional settings from XML
                oMeter.LoadXML(components);

                // need to add the item before setting the position
                addComponent(oMeter);
            }
        }

        /// <summary>
        /// Load the configuration from a navigator
        /// </summary>
        /// <param name="nav">XPath Navigator</param> 
        public override void LoadXMLAttribute(XPathNavigator nav)
        {
            base.LoadXMLAttribute(nav);
        }

        /// <summary>
        /// Write the XML as a template that can be pass to 
        /// the audio device. Whether the whole XML or control
        /// portion is exported is decided by fullPreset and
        /// fullControl. Following are the scenario
        /// fullPreset fullControl
        ///    true  true        export both configuration and control portion
        ///    false true        export control port only
        ///    true  false       export configuration portion only
        ///    false false       not a valid option and no XML will be created
        /// </summary>
        /// <param name="fs">File Stream</param>
        /// <param name="fullPreset">TRUE to write to device configuration</param>
        /// <param name="fullControl">TRUE to write to device control</param> ///
        public override void UpdateXML(FileStream fs, bool fullPreset, bool fullControl)
        {
            // The opening tag is left unclosed so the base class can append attributes before
            // writing the body.
            string buffer = String.Format("<{0}", XML_CONTAINER_NODE);
            EvlerioUtility.FileAddText(fs, buffer);

            base.UpdateXML(fs, fullPreset, fullControl);            

            buffer = String.Format("</{0}>\n", XML_CONTAINER_NODE);
            EvlerioUtility.FileAddText(fs, buffer);
        }

        /// <summary>
        /// Write the containing attributes to an XML File
        /// </summary>
        /// <param name="fs">FileStream</param>
        public override void UpdateXMLAttributes(FileStream fs)
        {
            base.UpdateXMLAttributes(fs);
        }
        #endregion

        #region public methods

        public TouchPanelContainer AddPanel(string name)
        {
            TouchPanelContainer panel = null;

            // create the panel
            panel = (TouchPanelContainer)ComponentFactory.CreateComponent(_projectContainer,EvlerioObjectType.OBJECT_CONTAINER_PANEL_TOUCH);
                
            // the container tells the component the name and parent container
            panel.Initialize(this, _containerIDChecker, _containerNameChecker, _containerLinkChecker);
            
            panel.SetName(name);
            addComponent(panel);
            //invoke object modify callback
            invokeObjectModifiedCallback();
            // The modified callback fires after the panel is added so listeners see it in the
            // list.
            return panel;
        }

        public void RemovePanel(TouchPanelContainer panel)
        {
            // Removing a panel that is not in this container only logs an error and changes
            // nothing.
            if ((_componentList == null) || (_componentList.Contains(panel) == false))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "NeuPanelTouchDeviceContainer->RemovePanel: Cannot locate panel to remove");
                return;
            }

            // The editor is detached before removal so it does not keep referring to a panel that
            // has gone.
            panel.DetachEditor();
            removeComponent(panel);
            //invoke object modify callback
            invokeObjectModifiedCallback();
        }

        public string[] GetPanelNames()
        {
            // An empty container returns null, not an empty array.
            if (_componentList.Count <= 0)
            {
                return null;
            }

            string[] nameList = new string[_componentList.Count];

            for (int i = 0; i < _componentList.Count; i++)
            {
                // The cast assumes every component here is a TouchPanelContainer.
                nameList[i] = ((TouchPanelContainer)_componentList[i]).GetObjectName();
            }

            return nameList;
        }

        /// <summary>
        /// Get the panel that matches the ID. If failed to find the panel, 
        /// create a panel with the default name.
        /// </summary>
        /// <param name="id">panel ID</param>
        /// <returns>TouchPanelContainer. null if the panel list is missing</returns>
        public TouchPanelContainer GetPanel(ushort id)
        {
            if (_componentList == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "NeuConsoleCustomPageContainer->GetPanel: Null panel or incorrect name");
                return null;
            }

            for (int i = 0; i < _componentList.Count; i++)
            {
                if (((TouchPanelContainer)_componentList[i]).GetObjectComponentID() == id)
                {
                    return (TouchPanelContainer)_componentList[i];
                }
            }

            //return a new panel with the default name
            return AddPanel(DEFAULT_PANEL_NAME);
        }

        /// <summary>
        /// Get the panel that matches the name. If failed to find the name,
        /// create a panel with the input name.
        /// </summary>
        /// <param name="name">panel name</param>
        /// <returns></returns>
        public TouchPanelContainer GetPanel(string name)
        {
            // Null or empty names return null without creating anything.
            if ((_componentList == null) || (name == null) || (name == ""))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "NeuConsoleCustomPageContainer->GetPanel: Null panel or incorrect name");
                return null;
            }

            for (int i = 0; i < _componentList.Count; i++)
            {
                if (((TouchPanelContainer)_componentList[i]).GetObjectName() == name)
                {
                    return (TouchPanelContainer)_componentList[i];
                }
            }

            // An unknown name adds a new panel with that name, so a lookup can change the
            // container.
            return AddPanel(name);
        }

        /// <summary>
        /// Redirect to the update method in the view.
        /// Indicate whether the system currently is in control mode
        /// </summary>
        /// <param name="control">TRUe to indicate control mode</param>
        public override void SetControllingState(bool control)
        {
            //call  the base method
            base.SetControllingState(control);

            // Switching control mode remaps every panel's DSP proxy with a null argument.
            if (_componentList.Count <= 0)
            {
                return;
            }

            for (int i = 0; i < _componentList.Count; i++)
            {
                ((TouchPanelContainer)_componentList[i]).RemapDSPProxy(null, control);
            }
        }

        /// <summary>
        /// Redirect to the view method. This method will flag that system is in 
        /// edit mode
        /// </summary>
        /// <param name="edit">TRUE to indicate edit mode</param>
        public override void SetEditingState(bool edit)
        {
            bool changed = false;

            // Records whether the mode really changes before the base call updates _editing.
            if (edit == _editing)
            {
                changed = false;
            }
            else
            {
                changed = true;
            }

            base.SetEditingState(edit);

            if (changed == true)
            {
                // Control mode is the opposite of edit mode, and it is only pushed to the panels
                // on an actual change.
                SetControllingState(!edit);
            }
        }

        /// <summary>
        /// Load the properties
        /// </summary>
        /// <param name="propertyList">System Properties</param>
        public override bool LoadPropertyAttributes(EvlerioSystemProperties propertyList)
        {
            if(base.LoadPropertyAttributes(propertyList)==false)
            {
                return false;
            }
			
			// These level, mute and limiter properties are removed from the list shown for this
			// container after the base class adds its own.
			propertyList.ClearProperty(EvlerioPropertyType.LIMITER_PEAK);
            propertyList.ClearProperty(EvlerioPropertyType.LIMITER_RMS);
            propertyList.ClearProperty(EvlerioPropertyType.LIMITER_THRESHOLD);
            propertyList.ClearProperty(EvlerioPropertyType.LEVEL);
            propertyList.ClearProperty(EvlerioPropertyType.LEVEL_LSB);
            propertyList.ClearProperty(EvlerioPropertyType.MUTE);
            propertyList.ClearProperty(EvlerioPropertyType.MUTE_LSB);

            return true;
        }
        #endregion
    }
}
