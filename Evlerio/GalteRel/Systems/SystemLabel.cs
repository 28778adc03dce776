/*
 * A WPF label component that shows text in a TextBlock found in its template. The label text comes
 * from the LABEL_TEXT XML attribute, or from the object's name when that attribute is absent or
 * empty. It is written back only when non-empty, copied into clones, and edited through the
 * property tool after validation. The TextBlock is looked up on template apply and dropped on a
 * template switch, so the next apply finds the new one. RefreshObject pushes the text, font size
 * and colour to it only once the UI exists.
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

namespace Evlerio.GalteRel.Systems
{
    public class SystemLabel : EvlerioComponent
    {
        #region CONSTANTS
        private const string EVLERIO_TEMPLATE = "SystemLabelTemplate";
        private const string XML_LABEL = "LABEL_TEXT";

        // Declare the template part parameters needed to update data
        private const string XPART_CONTROL_LABEL = "XPART_ComponentLabel";

        private const int DEFAULT_COMPONENT_WIDTH = 120;
        private const int DEFAULT_COMPONENT_HEIGHT = 40;
        #endregion

        #region CONSTRUCTOR

        public SystemLabel()
        {
            Template = FindResource(EVLERIO_TEMPLATE) as ControlTemplate;

            _componentMinWidth = DEFAULT_COMPONENT_WIDTH;
            _componentMinHeight = DEFAULT_COMPONENT_HEIGHT;
        }
        #endregion

        #region LOCAL VARIABLES
        // local information
        private string _labelText;
        /// <summary>
        /// Cached template part; it stays null until OnApplyTemplate finds it, and
        /// SwitchObjectTemplate clears it again.
        /// </summary>
        private TextBlock _componentLabel = null;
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
        /// <summary>
        /// Copies from this object into obj, not the other way round; the cast after the base call
        /// throws if obj is not a SystemLabel.
        /// </summary>
        public override void EvlerioObjectClone(EvlerioBaseObject obj)
        {
            if (obj == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_WARNING,
                    "SystemLabel->EvlerioObjectClone: Null object passed in");
                return;
            }
            base.EvlerioObjectClone(obj);

            SystemLabel comp = (SystemLabel)obj;

            comp._labelText = this._labelText;
        }


        #endregion

        #region XML Read/Write
        public override void UpdateXML(FileStream fs, bool fullPreset, bool fullControl)
        {
            string s = String.Format("<{0}", XML_COMPONENT_NODE);
            EvlerioUtility.FileAddText(fs, s);
            base.UpdateXML(fs, fullPreset, fullControl);

            s = String.Format("</{0}>\n", XML_COMPONENT_NODE);
            EvlerioUtility.FileAddText(fs, s);
        }

        public override void LoadXMLAttribute(XPathNavigator nav)
        {
            base.LoadXMLAttribute(nav);

            // GetAttribute returns an empty string when the attribute is missing. For example, a
            // node without LABEL_TEXT for an object named Pump1 gives the label "Pump1".
            _labelText = nav.GetAttribute(XML_LABEL, String.Empty);
            if (_labelText == null || _labelText == "")
            {
                _labelText = _name;
            }
        }
        public override void UpdateXMLAttributes(FileStream fs)
        {
            // data starts as null, and concatenating onto null yields just the formatted text, so
            // a label Main gives  LABEL_TEXT="Main".
            string data = null;
            base.UpdateXMLAttributes(fs);

            // An empty label is not written, so a reload falls back to the object's name through
            // LoadXMLAttribute.
            if (_labelText != null && _labelText != "")
            {
                data += String.Format(" {0}=\"{1}\"", XML_LABEL, _labelText);
            }
            EvlerioUtility.FileAddText(fs, data);
        }


        #endregion XML Read/Write

        #region Presentation Functions

        public override void OnApplyTemplate()
        {
            // The minimum size is set again on every template apply, not only in the constructor.
            _componentMinWidth = DEFAULT_COMPONENT_WIDTH;
            _componentMinHeight = DEFAULT_COMPONENT_HEIGHT;

            // The lookup runs only while the field is null, so a stale part from an earlier
            // template is replaced only after SwitchObjectTemplate clears it.
            if (_componentLabel == null)
            {
                _componentLabel =
                                this.GetTemplateChild(XPART_CONTROL_LABEL) as TextBlock;

            }


            base.OnApplyTemplate();
        }

        public override void SwitchObjectTemplate(string newTemplate)
        {
            base.SwitchObjectTemplate(newTemplate);
            // must reset the forward pointer after switch otherwise wrong pointer saved
            // from before.
            _componentLabel = null;
        }

        public override void RefreshObject()
        {
            // The base refresh runs first; the label text, _compFontSize and _textColorBrush are
            // then copied onto the TextBlock.
            base.RefreshObject();
            // have to check UI instantiated to protect against default property box 
            // modifying a system component. Since system component does not follow edit
            // box change property when selected logic.
            if (_uiInstantiated && _componentLabel != null)
            {
                _componentLabel.Text = this._labelText;
                _componentLabel.FontSize = _compFontSize;
                _componentLabel.Foreground = _textColorBrush;
            }
        }
        #endregion Presentation Functions

        #region Property Tool Functions
        public override bool LoadPropertyAttributes(EvlerioSystemProperties propertyList)
        {
            if (!base.LoadPropertyAttributes(propertyList))
            {
                return false;
            }

            // The label is editable only while editing, not controlling and not read-only. For
            // example, editing=true, controlling=false and readOnly=false give false; any one of
            // these conditions flipped makes it read-only.
            bool read_only = !_editing || _controlling || _readOnly;

            propertyList.AddProperty(EvlerioPropertyType.OBJECT_LABEL, _labelText, read_only, null, null);


            return true;
        }
        public override bool UpdatePropertyAtributes(EvlerioPropertyData propertyData)
        {
            EvlerioPropertyType pType;
            bool dataChanged = false;
            String textTxt = null;

            String error_msg = null;

            // The base class gets the first chance to handle the property, and OBJECT_LABEL is
            // checked only when the base class declines it.
            if (base.UpdatePropertyAtributes(propertyData))
            {
                // need to do call back for parent to be modified in case need list children without
                // refreshing from the server.
                invokeObjectModifiedCallback();
                return true;
            }

            pType = propertyData.GetPropertyType();

            switch (pType)
            {
                case EvlerioPropertyType.OBJECT_LABEL:

                    propertyData.GetPropertyData(ref textTxt);
                    // The text is checked by CheckValidName with bounds 0 and 256. On failure, the
                    // message it fills in is shown in a warning box and _labelText keeps its old
                    // value.
                    if (EvlerioUtility.CheckValidName(textTxt, 0, 256, ref error_msg))
                    {
                        _labelText = textTxt;
                        dataChanged = true;
                    }
                    else
                    {
                        EvlerioWindowsUtility.ShowWarningMessageBox(error_msg);
                        dataChanged = false;
                    }
                    break;

                default:
                    // Property types other than OBJECT_LABEL return false without marking the UI
                    // modified.
                    return false;
            }
            // Both the UI-modified mark and the callback happen only when a valid label was
            // stored.
            if (dataChanged)
            {
                MarkUIModified();
                invokeObjectModifiedCallback();
            }

            return dataChanged;
        }
        #endregion Property Tool Functions
    }

}
