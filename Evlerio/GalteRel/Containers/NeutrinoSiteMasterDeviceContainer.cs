/*
 * Manages a site-master device container whose children are a web server, a third-party control
 * and a scheduler container. Each Get method returns the first child of its type, or creates,
 * initializes, names and adds one. Initialize uses these methods to fill in missing children,
 * while LoadXML rebuilds children from elements named in _componentTypeList.
 * SynchronizeProjectToDevice compiles the web server children, generates the project config and
 * one set of files per child, collects the web server's local and remote file lists, and hands
 * both lists to the mapped device. Context-menu items found in the control template raise
 * special-action requests that open the matching editor.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Schema;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Evlerio.Utilities;
using Evlerio.ObjectID;
using Evlerio.Windows.Utilities;

namespace Evlerio.GalteRel.Containers
{
    #region "NeutrinoSiteMaster"
    public class NeutrinoSiteMasterDeviceContainer : DeviceContainer
    {
        #region "Public - Definitions"
        public const string XML_CONTAINER_NODE = "NEUTRINO_SITE_MASTER_DEVICE";
        #endregion

        #region "Private - Definitions"
        private const string EVLERIO_TEMPLATE = "NeutrinoSiteMasterDeviceComponentTemplate";

        public const string PROJECT_CONFIG_FILENAME = "project.conf";

        /// <summary>
        /// Template part names looked up in OnApplyTemplate. If a part is missing, its menu item
        /// stays null and gets no handler or header.
        /// </summary>
        private const string XPART_MENU_WEB = "XPART_PopupMenu_Web";
        private const string XPART_MENU_THIRD_PARTY_CONTROL = "XPART_PopupMenu_ThirdParty";
        private const string XPART_MENU_SCHEDULER = "XPART_PopupMenu_Scheduler";

        /// <summary>
        /// Minimum component size of 180 by 50, applied in the constructor.
        /// </summary>
        private const int DEFAULT_COMPONENT_WIDTH = 180;
        private const int DEFAULT_COMPONENT_HEIGHT = 50;

        /// <summary>
        /// Display names given to children when a Get method has to create them.
        /// </summary>
        private const string WEB_NAME = "Web Server";
        private const string THIRD_PARTY_NAME = "Third Party Control";
        private const string SCHEDULER_NAME = "Scheduler";
        #endregion

        #region "Private - Variables"
        /// <summary>
        /// Element names that LoadXML searches for, in this order, shared by all instances.
        /// Children are added list by list, not in file order. For example, a file with SCHEDULER
        /// before WEB_SERVER still gets the web server added first.
        /// </summary>
        private static string[] _componentTypeList = new string[]
        {
            "WEB_SERVER",
            "THIRD_PARTY_CONTROL",
            "SCHEDULER"
        };

        /// <summary>
        /// Filled by the web server's GetFileList during synchronization and reset to null at its
        /// start. If no web server child fills them, they stay null and the send step fails with a
        /// "cannot locate device" warning.
        /// </summary>
        private string[] _localFileList = null;
        private string[] _remoteFileList = null;

        /// <summary>
        /// Menu items cached from the template, so later template applications reuse the first
        /// items found.
        /// </summary>
        private MenuItem _popupMenuWeb;
        private MenuItem _popupMenuThirdParty;
        private MenuItem _popupMenuScheduler;
        #endregion

        #region "Public Functions"

        /// <summary>                                                               
        /// NeutrinoSiteMaster constructor.
        /// </summary>
        public NeutrinoSiteMasterDeviceContainer()
        {
            Template = FindResource(EVLERIO_TEMPLATE) as ControlTemplate;
            _componentMinWidth = DEFAULT_COMPONENT_WIDTH;
            _componentMinHeight = DEFAULT_COMPONENT_HEIGHT;
        }

        /// <summary>
        /// Called to initialize the container.
        /// </summary>                                                              
        /// <param name="container">The parent container.</param>
        /// <param name="idChecker">The component ID checker.</param>
        /// <param name="nameChecker">The container name checker.</param> 
        /// <param name="linkChecker">The component link checker.</param> 
        public override bool Initialize(EvlerioBaseContainer container, EvlerioUniqueObjectID16bits idChecker, EvlerioUniqueObjectName nameChecker, EvlerioUniqueObjectID32bits linkChecker)
        {
            if (!base.Initialize(container, idChecker, nameChecker, linkChecker))
            {
                return false;
            }
            // Runs for 0, 1 or 2 children. Because each Get method returns an existing child, only
            // the missing ones are created. For example, a list holding a web server and a
            // scheduler (count 2) gets just a third-party control. With 3 or more children,
            // nothing is checked.
            if(_componentList == null || _componentList.Count <= 2)
            {
                /*
                 * Loading from the toolbox create the NeutrinoSiteMaster directly
                 * from the toolbox so there is no child components, we need to
                 * create the child components. If loading from file, the 
                 * child controllers will be create when LoadXML is called.
                 */
                GetWebServer();
                GetThirdPartyControlContainer();
                GetScheduler();
            }
            return true;
        }

        /// <summary>
        /// Called to load project from file to memory.
        /// </summary>                                                              
        /// <param name="nav">The XmlNode representing current project.</param>
        public override void LoadXML(XPathNavigator nav)
        {
            XPathNavigator child = null;
            XPathNodeIterator iterator = null;

            base.LoadXML(nav);

            // Unlike the touch container, the list is not cleared here. The element name decides
            // which nodes are read and in what order, while each node's stored object type decides
            // which class the factory creates.
            for (int cidx = 0; cidx < _componentTypeList.Count(); cidx++)
            {
                iterator = nav.Select("./" + _componentTypeList[cidx]);
                while (iterator.MoveNext())
                {
                    child = iterator.Current.Clone();
                    uint childType = GetXMLObjectType(child);
                    EvlerioComponent component = (EvlerioComponent)ComponentFactory.CreateComponent(_projectContainer, (EvlerioObjectType)childType);
                    component.LoadXML(child);
                    addComponent(component);
                }
            }
        }

        /// <summary>
        /// Called to load project container component specific attributes
        /// from file to memory.
        /// </summary>                                                              
        /// <param name="nav">The XmlNode representing current container.</param>
        public override void LoadXMLAttribute(XPathNavigator nav)
        {
            base.LoadXMLAttribute(nav);
        }

        /// <summary>
        /// Update the file stream from the container and all its contents.
        /// </summary>                                                              
        /// <param name="fs">The File stream containing the XML node.</param>
        /// <param name="fullPreset">Include full component informtion.</param>
        /// <param name="fullControl">Include full control information.</param>
        public override void UpdateXML(FileStream fs, bool fullPreset, bool fullControl)
        {
            // The start tag is left open, without '>', so the base output continues it; the
            // closing element is written last.
            string xml_text = string.Format("<{0}", XML_CONTAINER_NODE);

            EvlerioUtility.FileAddText(fs, xml_text);
            base.UpdateXML(fs, fullPreset, fullControl);
            xml_text = string.Format("</{0}>\n", XML_CONTAINER_NODE);
            EvlerioUtility.FileAddText(fs, xml_text);
        }

        /// <summary>
        /// Update the file stream with the container component contents.
        /// </summary>                                                              
        /// <param name="fs">The File stream containing the XML node.</param>
        public override void UpdateXMLAttributes(FileStream fs)
        {
            base.UpdateXMLAttributes(fs);
        }

        /// <summary>
        /// Called when the style template is applied to the container.
        /// </summary>                                                               
        public override void OnApplyTemplate()
        {
            // Template parts are fetched before base.OnApplyTemplate runs, and handlers and
            // headers are attached after it. The null checks keep the first items found.
            if (_popupMenuWeb == null)
            {
                _popupMenuWeb = GetTemplateChild(XPART_MENU_WEB) as MenuItem;
            }
            if (_popupMenuThirdParty == null)
            {
                _popupMenuThirdParty = GetTemplateChild(XPART_MENU_THIRD_PARTY_CONTROL) as MenuItem;
            }
            if (_popupMenuScheduler == null)
            {
                _popupMenuScheduler = GetTemplateChild(XPART_MENU_SCHEDULER) as MenuItem;
            }

            base.OnApplyTemplate();

            if (_popupMenuWeb != null)
            {
                _popupMenuWeb.Click += popupMenuWeb;
                // The header comes from label text rather than from the template.
                _popupMenuWeb.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.TEXT_LABEL_DEV_WEBSERVER);
            }
            if (_popupMenuThirdParty != null)
            {
                _popupMenuThirdParty.Click += popupMenuThirdPartyHandler;
                _popupMenuThirdParty.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.TEXT_LABEL_DEV_THIRD_PARTY_CONTROL);
            }
            if (_popupMenuScheduler != null)
            {
                _popupMenuScheduler.Click += popupMenuSchedulerHandler;
                _popupMenuScheduler.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.TEXT_LABEL_DEV_SCHEDULER);
            }
        }

        /// <summary>
        /// Gets the Web Server
        /// </summary>
        public WebServerContainer GetWebServer()
        {
            // A null list is logged and returns null. This is the case in which Initialize's calls
            // create nothing.
            if (_componentList == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "NeutrinoSiteMasterDeviceContainer->GetWebServer: Null web server");
                return null;
            }

            // Returns the first web server child found; later ones, if any, are never returned.
            for (int i = 0; i < _componentList.Count; i++)
            {
                if (_componentList[i] is WebServerContainer)
                {
                    return (WebServerContainer)_componentList[i];
                }
            }

            // Creates the child with this container as its parent, sharing the same ID, name and
            // link checkers, so uniqueness checks cover siblings. It is then named "Web Server"
            // and added.
            WebServerContainer webServerContainer = (WebServerContainer)ComponentFactory.CreateComponent(_projectContainer, EvlerioObjectType.OBJECT_CONTAINER_WEB_SERVER);
            webServerContainer.Initialize(this, _containerIDChecker, _containerNameChecker, _containerLinkChecker);
            webServerContainer.SetName(WEB_NAME);
            addComponent(webServerContainer);
            // The modified callback fires only when a child is created, not when an existing one
            // is returned.
            invokeObjectModifiedCallback();

            return webServerContainer;
        }

        /// <summary>
        /// Gets the ThirdPartyControlContainer
        /// </summary>
        public ThirdPartyControlContainer GetThirdPartyControlContainer()
        {
            // Same lookup-or-create pattern as GetWebServer, for the third-party control child.
            if (_componentList == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "NeutrinoSiteMasterDeviceContainer->GetThirdPartyControlContainer: Null third party controller");
                return null;
            }

            for (int i = 0; i < _componentList.Count; i++)
            {
                if (_componentList[i] is ThirdPartyControlContainer)
                {
                    return (ThirdPartyControlContainer)_componentList[i];
                }
            }

            ThirdPartyControlContainer thirdPartyControlElement = (ThirdPartyControlContainer)ComponentFactory.CreateComponent(_projectContainer, EvlerioObjectType.OBJECT_CONTAINER_THIRD_PARTY_CONTROL);
            thirdPartyControlElement.Initialize(this, _containerIDChecker, _containerNameChecker, _containerLinkChecker);
            thirdPartyControlElement.SetName(THIRD_PARTY_NAME);
            addComponent(thirdPartyControlElement);
            invokeObjectModifiedCallback();

            return thirdPartyControlElement;
        }

        /// <summary>
        /// Gets the SchedulerContainer
        /// </summary>
        public SchedulerContainer GetScheduler()
        {
            // Same lookup-or-create pattern as GetWebServer, for the scheduler child.
            if (_componentList == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "NeutrinoSiteMasterDeviceContainer->GetScheduler: Null scheduler");
                return null;
            }

            for (int i = 0; i < _componentList.Count; i++)
            {
                if (_componentList[i] is SchedulerContainer)
                {
                    return (SchedulerContainer)_componentList[i];
                }
            }

            SchedulerContainer schedulerElement = (SchedulerContainer)ComponentFactory.CreateComponent(_projectContainer, EvlerioObjectType.OBJECT_CONTAINER_SCHEDULER);
            schedulerElement.Initialize(this, _containerIDChecker, _containerNameChecker, _containerLinkChecker);
            schedulerElement.SetName(SCHEDULER_NAME);
            addComponent(schedulerElement);
            invokeObjectModifiedCallback();

            return schedulerElement;
        }

        /// <summary>
        /// Called to compilation process before compiling any project
        /// to device.
        /// </summary>
        public override bool CompileDeviceData()
        {
            // Only web server children are compiled; other children pass unchecked. It stops at
            // the first failure, and an empty list returns true.
            for (int cidx = 0; cidx < _componentList.Count; cidx++)
            {
                if (_componentList[cidx] is WebServerContainer)
                {
                    if (!((WebServerContainer)_componentList[cidx]).CompileDeviceData())
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Synchronize the new project to device
        /// </summary>                                                               
        public override bool SynchronizeProjectToDevice(bool forceReload)
        {
            // The order is: check the mapped ID and compile, generate the project config, generate
            // each child's files, then send. Failures inside the generation steps return false
            // without a message box.
            int cidx;           //child index
            string errMsg = null;
            int pageNum = 0;
            int pageSize = 0;
            Hashtable idTable = new Hashtable();

            if ((_mappedDeviceID != 0) && CompileDeviceData())
            {
                /*
                 * Start Synchronizing the files
                 */
                _localFileList = null;
                _remoteFileList = null;

                // Without a project container, the project config step is skipped rather than
                // treated as an error.
                if(_projectContainer != null)
                {
                    if(!_projectContainer.GenerateProjectConfigFile())
                    {
                        return false;
                    }
                }

                for (cidx = 0; cidx < _componentList.Count; cidx++)
                {
                    if (_componentList[cidx] is WebServerContainer)
                    {
                        //Generate the necessary data files to synchronize.
                        WebServerContainer wsContainer = (WebServerContainer)_componentList[cidx];
                        // The page counters and ID table are reset for each web server child, so
                        // each generation starts from zero and an empty table.
                        pageNum = 0;
                        pageSize = 0;
                        idTable.Clear();
                        if (!wsContainer.GenerateNeutrinoWebFiles(null, null, null, ref idTable, ref pageNum, ref pageSize))
                        {
                            return false;
                        }
                        //Get the list of files to synchronize
                        wsContainer.GetFileList(ref _localFileList, ref _remoteFileList);
                    }
                    else if (_componentList[cidx] is ThirdPartyControlContainer)
                    {
                        ThirdPartyControlContainer thChild = (ThirdPartyControlContainer)_componentList[cidx];
                        if (!thChild.GenerateThirdPartyConfigFile())
                        {
                            return false;
                        }
                    }
                    else if (_componentList[cidx] is SchedulerContainer)
                    {
                        SchedulerContainer schedChild = (SchedulerContainer)_componentList[cidx];
                        if (!schedChild.GenerateSchedulerConfigFile())
                        {
                            return false;
                        }
                    }
                    else
                    {
                        // Any child that is not one of the three known types aborts the whole
                        // synchronization, so a new child type needs its own branch here.
                        EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "NeutrinoSiteMasterDeviceContainer->SynchronizeProjectToDevice: Invalid child component type");
                        return false;
                    }
                }
            }
            else
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "NeutrinoSiteMasterDeviceContainer->SynchronizeProjectToDevice: Cannot locate device.");
                EvlerioWindowsUtility.ShowWarningMessageBox(string.Format(EvlerioLiteral.GetString(EvlerioLiteralID.EVLERIO_LITERAL_CANT_LOCATE_DEVICE_SYNC_DEVICE), _name));
                return false;
            }

            /*
             * Start sending file
             */
            if( (_mappedDevice != null) && (_localFileList != null) && (_remoteFileList != null))
            {
                if (!_mappedDevice.StartDeviceWebServerFileListLoad(_name, _localFileList, _remoteFileList))
                {
                    EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "NeutrinoSiteMasterDeviceContainer->SynchronizeProjectToDevice: Error loading File to device");
                    EvlerioWindowsUtility.ShowWarningMessageBox(string.Format(EvlerioLiteral.GetString(EvlerioLiteralID.EVLERIO_LITERAL_ERROR_SEND_FILE_TO_DEVICE), _name, errMsg));
                    return false;
                }
            }
            else
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "NeutrinoSiteMasterDeviceContainer->SynchronizeProjectToDevice: Cannot locate device.");
                EvlerioWindowsUtility.ShowWarningMessageBox(string.Format(EvlerioLiteral.GetString(EvlerioLiteralID.EVLERIO_LITERAL_CANT_LOCATE_DEVICE_LOCATE_DEVICE), _name));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sets the editing state for the container.
        /// </summary>                                                               
        /// <param name="edit">Current edit mode state.</param>
        public override void SetEditingState(bool edit)
        {
            // Change detection happens before base.SetEditingState runs, so the comparison uses
            // the state from before the call.
            bool bControlStateUpdate = false;

            if (edit != _editing)
            {
                bControlStateUpdate = true;
            }
            base.SetEditingState(edit);

            // Controlling is the reverse of editing and is switched only on a real change. For
            // example, going from not editing to editing turns controlling off, and a repeated
            // call with true does nothing more.
            if (bControlStateUpdate == true)
            {
                SetControllingState(!edit);
            }
        }

        #endregion
        #region "Private Functions"

        private void popupMenuWeb(object sender, RoutedEventArgs e)
        {
            // The popup menu is hidden before the request is raised, so the editor opens without
            // the menu still showing.
            hideComponentPopupMenu();
            // Callback to open webserver screen
            invokeObjectSpecialActionRequestCallback(ObjectSpecialAction.WEB_INTERFACE_EDIT);
        }

        private void popupMenuThirdPartyHandler(object sender, RoutedEventArgs e)
        {
            hideComponentPopupMenu();
            // Callback to open 3rd Party window
            invokeObjectSpecialActionRequestCallback(ObjectSpecialAction.THIRD_PARTY_CONTROL_EDIT);
        }

        private void popupMenuSchedulerHandler(object sender, RoutedEventArgs e)
        {
            hideComponentPopupMenu();
            // Callback to open scheduler window
            invokeObjectSpecialActionRequestCallback(ObjectSpecialAction.SYSTEM_SCHEDULER_EDIT);
        }

        /// <summary>
        /// Load properties/controls attributes of this contiainer.
        /// </summary>
        /// <param name="propertyList">All the properties associated to this container.</param> 
        public override bool LoadPropertyAttributes(EvlerioSystemProperties propertyList)
        {

            // Adds nothing beyond the base load; it returns the base result.
            if (!base.LoadPropertyAttributes(propertyList))
            {
                return false;
            }

            //NeutrinoSiteMasterDeviceContainer does not have any controls for now

            return true;
        }

        /// <summary>
        /// Update the controls/properties attributes of this container.
        /// </summary>
        /// <param name="propertyData">A node data with the properties.</param> 
        public override bool UpdatePropertyAtributes(EvlerioPropertyData propertyData)
        {
            bool result = false;
            // Since result stays false, the value returned equals the base update's result.
            if (base.UpdatePropertyAtributes(propertyData))
            {
                return true;
            }
            return result;
        }

        #endregion 
    }
    #endregion
}
