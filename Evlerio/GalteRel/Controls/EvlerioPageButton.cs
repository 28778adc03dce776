/*
 * Places a button that asks the host to switch to a named page, and carries that page name through
 * cloning, XML load and save, the properties panel and web export. The name is held in _pageName,
 * and the button's Click passes it to invokePageRequestCallback. In generated JavaScript the name
 * becomes an .html page reached through a login script parameter. The object is marked as not
 * being a DSP control point.
 */
using System;
using System.IO;
using System.Xml.XPath;
using System.Windows;
using System.Windows.Controls;
using System.Collections;

using Evlerio;
using Evlerio.ObjectID;
using Evlerio.Utilities;

namespace Evlerio.GalteRel.Controls
{
    /// <summary>
    /// Architect Page Button.
    /// 
    /// </summary>

    public class EvlerioPageButton : BaseControl
    {
        #region Class Variables

        /// <summary>
        /// Resource key of the control template that the constructor loads.
        /// </summary>
        private const string EVLERIO_TEMPLATE = "ControlPageButtonTemplate";

        /// <summary>
        /// XML attribute name used both to read and to write the page name.
        /// </summary>
        private const string XML_PAGE_NAME = "PAGE_NAME";

        private const string XPART_PAGE_BUTTON = "XPART_Page_Button";

        /// <summary>
        /// Button part found in the template and kept so its Click can be wired; it is cleared on a
        /// template switch.
        /// </summary>
        private System.Windows.Controls.Button _button = null;

        private const int DEFAULT_COMPONENT_WIDTH = 60;
        private const int DEFAULT_COMPONENT_HEIGHT = 30;
        //
        // Object Properities
        //
        private string _pageName = null;


        #endregion

        #region Class Methods

        //
        // Constructor
        //
        public EvlerioPageButton()
        {
            // The template comes from resources, and the object is flagged as not being a DSP
            // control point.
            Template = FindResource(EVLERIO_TEMPLATE) as ControlTemplate;

            _dspControlPoint = false;
        }

        public override void InitializeNetwork(ulong deviceID, uint modType, string moduleName, ushort moduleID, ushort paramID)
        {
            // The type tag is set before the base call so the base initialisation sees a page
            // button.
            _evlerioObjectType = EvlerioObjectType.OBJECT_CONTROL_PAGE_BUTTON;

            base.InitializeNetwork(deviceID, modType, moduleName, moduleID, paramID);

            return;
        }

        public override void InitializeNetwork(EvlerioDSPParameterID controlData)
        {
            _evlerioObjectType = EvlerioObjectType.OBJECT_CONTROL_PAGE_BUTTON;

            base.InitializeNetwork(controlData);

            return;
        }

        //
        // EvlerioObjectClone() - clone object
        //
        public override void EvlerioObjectClone(EvlerioBaseObject obj)
        {
            // A null clone target is logged and ignored before any base state is copied.
            if (obj == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioPageButton->EvlerioObjectClone: Null object passed in");
                return;
            }

            // The base copies shared state first; the cast comes after it, so an obj that is not
            // an EvlerioPageButton throws InvalidCastException once the base copy has run.
            base.EvlerioObjectClone(obj);

            // Cast it
            EvlerioPageButton clonedObject = (EvlerioPageButton)obj;

            // The page name is the only state specific to this class that is copied.
            clonedObject._pageName = this._pageName;
        }


        //
        // LoadXMLAttribute() - Load XML Attributes
        //
        public override void LoadXMLAttribute(XPathNavigator nav)
        {
            // Base call first
            base.LoadXMLAttribute(nav);

            // Page Name
            _pageName = nav.GetAttribute(XML_PAGE_NAME, string.Empty);
        }


        //
        // UpdateXMLAttrivute() - Update XML Attributes before saving
        //
        public override void UpdateXMLAttributes(FileStream fs)
        {
            // Starts null; += on null yields just the formatted text, so when the name is empty
            // nothing is added and xmlString stays null when it reaches FileAddText.
            string xmlString = null;

            // The Base class first
            base.UpdateXMLAttributes(fs);

            // Page Name is either construct in constructor or change though property change
            if (_pageName != null && _pageName != "")
            {
                // Escape turns characters such as <, & and quotes into XML entities, so the name
                // cannot break the attribute quoting.
                xmlString += String.Format(" {0}=\"{1}\"", XML_PAGE_NAME, System.Security.SecurityElement.Escape(_pageName));
            }

            // Written after the base attributes, so the page name follows them in the same
            // element.
            EvlerioUtility.FileAddText(fs, xmlString);
        }



        public override bool GenerateNeutrinoWebFiles(FileStream confFS, FileStream webFS, FileStream jsFs, ref Hashtable ctlHash, ref int pageIndex, ref int ctlIndex)
        {
            string str;
            // The page file name is the web form of the page name from ToWebString with ".html"
            // appended.
            string pageHtml = EvlerioUtility.ToWebString(_pageName) + ".html";

            // Opens this control's object literal at the current ctlIndex slot and moves the index
            // on for the next control.
            str = String.Format("G_objectList[{0}] =\n", ctlIndex++);
            EvlerioUtility.FileAddText(jsFs, str);
            EvlerioUtility.FileAddText(jsFs, "{\n");

            // Base Class first
            if (!base.GenerateNeutrinoWebFiles(confFS, webFS, jsFs, ref ctlHash, ref pageIndex, ref ctlIndex))
                return false;

            // The comma separates the last field the base wrote from the page field added here.
            EvlerioUtility.FileAddText(jsFs, ",\n");             // "," is needed
            // The page field points at cgi/XLogin.php, with the generated .html name passed as
            // PAGE.
            str = String.Format("page:\"cgi/XLogin.php?PAGE={0}\"\n", pageHtml);
            EvlerioUtility.FileAddText(jsFs, str);

            EvlerioUtility.FileAddText(jsFs, "\n};\n");

            // ----- web file -----
            EvlerioUtility.FileAddText(webFS, "   <!-- Page Button -->\n");

            // Three divs are written: an outer object div holding a name div and an action div,
            // all with ids built from _componentID.
            str = String.Format("   <div class=\"XButtonObject\" id=\"X_{0}_Obj\" >\n", _componentID);
            EvlerioUtility.FileAddText(webFS, str);

            str = String.Format("   <div class=\"XButtonName\" id=\"X_{0}_Name\"></div>\n", _componentID);
            EvlerioUtility.FileAddText(webFS, str);

            str = String.Format("   <div class=\"XButtonAction\" id=\"X_{0}_Action\"></div>\n   </div>\n", _componentID);
            EvlerioUtility.FileAddText(webFS, str);

            return true;
        }



        //
        // OnApplyTemplate() - Apply Tempate overwrite
        //
        public override void OnApplyTemplate()
        {
            // Minimum size for the button is 60 by 30.
            _componentMinWidth = DEFAULT_COMPONENT_WIDTH;
            _componentMinHeight = DEFAULT_COMPONENT_HEIGHT;

            // The button is fetched only while null, so after SwitchObjectTemplate it is taken
            // from the new template.
            if (_button == null)
                _button = GetTemplateChild(XPART_PAGE_BUTTON) as System.Windows.Controls.Button;

            // Call the base
            base.OnApplyTemplate();

            // Click is wired once the part is found; a template without the part leaves the button
            // inactive.
            if (_button != null)
                _button.Click += actionHandler;
        }


        //
        // SwitchObjectTemplate() - Apply tempate
        //
        public override void SwitchObjectTemplate(string newTemplate)
        {
            base.SwitchObjectTemplate(newTemplate);

            // Clearing the cached button makes the next OnApplyTemplate find it in the new
            // template.
            _button = null;
        }

        #endregion

        //
        // Page Request Handling
        //
        private void actionHandler(System.Object sender, RoutedEventArgs e)
        {
            // Passes the stored name as it is, which is null if no name was ever loaded or set.
            invokePageRequestCallback(_pageName);
        }

        #region Properties panel access funcitons

        //
        // LoadPropertyAttributes() - Load Object property attributes into the property list
        //
        public override bool LoadPropertyAttributes(EvlerioSystemProperties propertyList)
        {
            // If the base fails to load its properties, the page name is not added either.
            if (!base.LoadPropertyAttributes(propertyList))
                return false;

            // Page Name
            propertyList.AddProperty(EvlerioPropertyType.OBJECT_PAGE_NAME, _pageName, !_editing || _controlling, null, null);

            return true;
        }

        // ************************  Top Routines ***********
        //
        // UpdatePropertyAtributes() - Call from Tree control to update properity values
        //                             This function will find the correct Evlerio object
        //                             it belongs to and then update the content of the property
        //
        public override bool UpdatePropertyAtributes(Utilities.EvlerioPropertyData propertyData)
        {
            // Doubles as the return value: true only when this class took the property.
            bool bRefreshAll = false;

            // Base First
            if (base.UpdatePropertyAtributes(propertyData))
                return true;        // Base Class Handsel the request

            // Check for read only
            if (_readOnly)
            {
                // Returns true, so the request counts as handled even though nothing is changed.
                EvlerioLogger.Log(EvlerioLogger.LOG_INFO, "EvlerioPageButton->UpdatePropertyAtributes: Cannot update ReadOnly object. Update Aborted");
                return true;
            }

            EvlerioPropertyType propertyType = propertyData.GetPropertyType();  // Get Property type
            switch (propertyType)
            {
                case EvlerioPropertyType.OBJECT_PAGE_NAME:
                    // The new name is written straight into the field; it takes effect on the next
                    // click and on the next save or export.
                    propertyData.GetPropertyData(ref _pageName);
                    bRefreshAll = true;

                    break;

                default:
                    bRefreshAll = false;
                    break;
            }

            if (bRefreshAll)
            {
                // The object is marked modified and observers are notified only when the page name
                // was updated.
                MarkUIModified();
                invokeObjectModifiedCallback();
            }

            // False for any property type this class does not handle.
            return bRefreshAll;
        }
        #endregion
    }
}
