/*
 * A WPF toggle control that shows an on/off state and can invert how that state is drawn.
 * Initialize resolves a template resource key and applies it, taking the key from the object's own
 * ControlDefinition or, failing that, from the library definition of its first supported type.
 * OnApplyTemplate then caches the named template parts and hooks clicks on the label and the
 * ellipse. A click flips _objectUIValue between 0 and 1, redraws opacities through
 * UpdateButtonDisplay and calls updateNetworkValue. The _reverse flag is carried through XML load
 * and save, cloning, web export and the property list, and every redraw reads it.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime;
using System.Xml.XPath;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Media.Media3D;
using System.Windows.Shapes;
using System.Windows.Resources;
using Evlerio.ObjectID;
using Evlerio.Network;
using Evlerio.Utilities;
using Evlerio.EvlerioComponentDefinition;
using Evlerio.GalteRel.Containers;

namespace Evlerio.GalteRel.Controls
{
    /// <summary>
    /// Represents a generic toggle button. Which does not send any control by itself.
    /// </summary>
    public class EvlerioGenericToggleButton : BaseControl
    {
        #region Private Data Member
        /// <summary>
        /// Name of the XML attribute that LoadXMLAttribute reads and UpdateXMLAttributes writes for
        /// the reverse flag; its only meaningful value is the literal TRUE.
        /// </summary>
        private const string CONTROL_REVERSE_STATE = "REVERSE";

        /*********************************************************
         * 
         * Constants use in the component template
         * 
         * ******************************************************/
        private const string XPART_ACTION_BUTTON = "XPART_Action_Button";
        /// <summary>
        /// Keys passed to GetTemplateChild in OnApplyTemplate; a template lacking one leaves that
        /// field null, and the related display or click step is then skipped.
        /// </summary>
        private const string XPART_ACTION_LABEL = "XPART_Action_Label";
        private const string XPART_ACTION_ELLIPSE = "XPART_Action_Ellipse";
        private const string XPART_ROUND_ONOFF_MASK = "XPART_ComponentRoundOnOffMask";
        private const string XPART_ONOFF_MASK = "XPART_ComponentOnOffMask";

        /// <summary>
        /// Written into _componentMinWidth and _componentMinHeight each time the template is
        /// applied.
        /// </summary>
        private const int DEFAULT_COMPONENT_WIDTH = 20;
        private const int DEFAULT_COMPONENT_HEIGHT = 20;

        /// <summary>
        /// When true, drawing is inverted: value 0 is shown lit and a non-zero value dimmed. It is
        /// saved only when true, so false is the default on load.
        /// </summary>
        private bool _reverse = false;

        /*********************************************************
         * 
         * Implementation data member
         * 
         * ******************************************************/
        private Button _button;
        private Label _actionLabel;
        private Ellipse _actionEllispe;
        private Rectangle _onOffMask;
        private Ellipse _roundOnOffMask;
        #endregion
	
        public EvlerioGenericToggleButton()
            : base()
        {
        }

        /// <summary>
        /// Initializes the control. This is used when drag and drop action is effected.
        /// </summary>
        public override bool Initialize(EvlerioBaseContainer container, EvlerioUniqueObjectID16bits idChecker, EvlerioUniqueObjectName nameChecker, EvlerioUniqueObjectID32bits linkChecker)
        {
            // A failed base initialization returns before the supported types or the template are
            // set.
            if (base.Initialize(container, idChecker, nameChecker, linkChecker) == false)
            {
                return false;
            }

            // Control types this class accepts; the first entry is also the key for the library
            // definition used when the object has no ControlDefinition of its own.
            _supportedControlType = new uint[] { 112005, 112018, 112019 };

            // A template name that is already set is kept; only a null or empty name is resolved
            // from a definition.
            if (_controlTemplate == null || _controlTemplate == "")
            {
                if (_compDef != null && _compDef is ControlDefinition)
                {
                    _controlTemplate = ((ControlDefinition)_compDef).GetTemplate();
                }
                else
                {
                    // If the library has no definition, the template name stays null, no template
                    // is applied below, and Initialize still returns true.
                    ControlDefinition def = (ControlDefinition)ComponentLibraryManager.GetComponentDefinition(_supportedControlType[0]);
                    if (def != null)
                    {
                        _controlTemplate = def.GetTemplate();
                    }
                    else
                    {
                        _controlTemplate = null;
                    }
                }
            }

            if (_controlTemplate != null && _controlTemplate != "")
            {
                // FindResource searches the element tree and application resources and throws when
                // the key is not found; the as cast gives a null Template if the resource is not a
                // ControlTemplate.
                this.Template = this.FindResource(_controlTemplate) as ControlTemplate;
            }
            return true;
        }

        /// <summary>
        /// clone all variables from object instance
        /// </summary>
        public override void EvlerioObjectClone(EvlerioBaseObject obj)
        {
            if (obj == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, "EvlerioGenericToggleButton->EvlerioObjectClone: Null object passed in");
                return;
            }
            base.EvlerioObjectClone(obj);

            // The reverse flag is copied into the passed object, not out of it, so obj must be a
            // EvlerioGenericToggleButton.
            EvlerioGenericToggleButton button = (EvlerioGenericToggleButton)obj;
            button._reverse = this._reverse;
        }

        /// <summary>
        /// Use XPathNavigator to parse XML to get control's attribute value
        /// </summary>
        /// <param name="nav">XPathNavigator</param>
        public override void LoadXMLAttribute(XPathNavigator nav)
        {
            base.LoadXMLAttribute(nav);

            string tmp = nav.GetAttribute(CONTROL_REVERSE_STATE, string.Empty);
            // GetAttribute returns an empty string for a missing attribute, so an absent attribute
            // or any value other than exactly TRUE (case-sensitive) sets _reverse to false,
            // whatever it held before.
            _reverse = (tmp != null && tmp == "TRUE");
        }

        public override void UpdateXMLAttributes(FileStream fs)
        {
            string temp = null;

            base.UpdateXMLAttributes(fs);

            // The attribute is emitted only when set, appending text like REVERSE="TRUE" after the
            // base attributes; leaving it out matches the false default used on load.
            if (_reverse == true)
            {
                temp += string.Format(" {0}=\"{1}\"", CONTROL_REVERSE_STATE, "TRUE");
            }

            EvlerioUtility.FileAddText(fs, temp);
        }

        public override bool GenerateNeutrinoWebFiles(FileStream confFS, FileStream webFS, FileStream jsFs, ref Hashtable ctlHash, ref int pageIndex, ref int ctlIndex)
        {
            // Emits one JavaScript entry into G_objectList. ctlIndex is post-incremented, so with
            // ctlIndex 4 the header reads G_objectList[4] and the base call sees 5. The base
            // writes its fields between the braces, then a comma and reverse:true or reverse:false
            // close the object.
            string temp = "G_objectList[{0}] =\n";

            temp = string.Format(temp, ctlIndex++);
            EvlerioUtility.FileAddText(jsFs, temp);

            EvlerioUtility.FileAddText(jsFs, "{\n");

            if (base.GenerateNeutrinoWebFiles(confFS, webFS, jsFs, ref ctlHash, ref pageIndex, ref ctlIndex) == false)
            {
                return false;
            }
            EvlerioUtility.FileAddText(jsFs, ",\n");

            temp = string.Format("reverse:{0}\n", ((this._reverse == true) ? "true" : "false"));
            EvlerioUtility.FileAddText(jsFs, temp);
            EvlerioUtility.FileAddText(jsFs, "\n};\n");

            /****************************************************
             * 
             * Write out the web data
             * 
             * *************************************************/
            EvlerioUtility.FileAddText(webFS, "   <!-- Toggle Button -->\n");

            // The HTML is an outer XButtonObject div keyed by _componentID that holds four child
            // divs, and the last format string also closes the outer div. For component 7 the ids
            // are X_7_Obj, X_7_OffMask, X_7_Name, X_7_Action and X_7_Off.
            temp = string.Format("   <div class=\"XButtonObject\" id=\"X_{0}_Obj\" >\n", _componentID);
            EvlerioUtility.FileAddText(webFS, temp);

            // Background On/Off Mask
            temp = string.Format("   <div class=\"XButtonOffMask\" id=\"X_{0}_OffMask\"></div>\n", _componentID);
            EvlerioUtility.FileAddText(webFS, temp);

            // Name caption
            temp = string.Format("   <div class=\"XButtonName\" id=\"X_{0}_Name\"></div>\n", _componentID);
            EvlerioUtility.FileAddText(webFS, temp);

            // Action Button
            temp = string.Format("   <div class=\"XButtonAction\" id=\"X_{0}_Action\"></div>\n", _componentID);
            EvlerioUtility.FileAddText(webFS, temp);

            // On/Off
            temp = string.Format("   <div class=\"XControlOff\" id=\"X_{0}_Off\"></div>\n   </div>\n", _componentID);
            EvlerioUtility.FileAddText(webFS, temp);

            return true;
        }

        /// <summary>
        /// Creation of control tamplate. Obtains all template parts' object.
        /// </summary>
        public override void OnApplyTemplate()
        {
            // The minimum size is set before base.OnApplyTemplate runs.
            _componentMinWidth = DEFAULT_COMPONENT_WIDTH;
            _componentMinHeight = DEFAULT_COMPONENT_HEIGHT;

            // Parts are looked up only while their field is null; SwitchObjectTemplate nulls them
            // so that a new template's parts replace the old ones.
            if (_button == null)
            {
                _button = GetTemplateChild(XPART_ACTION_BUTTON) as System.Windows.Controls.Button;
            }
            if (_actionLabel == null)
            {
                _actionLabel = GetTemplateChild(XPART_ACTION_LABEL) as System.Windows.Controls.Label;
            }
            if (_actionEllispe == null)
            {
                _actionEllispe = GetTemplateChild(XPART_ACTION_ELLIPSE) as System.Windows.Shapes.Ellipse;
            }
            if (_roundOnOffMask == null)
            {
                _roundOnOffMask = GetTemplateChild(XPART_ROUND_ONOFF_MASK) as System.Windows.Shapes.Ellipse;
            }
            if (_onOffMask == null)
            {
                _onOffMask = GetTemplateChild(XPART_ONOFF_MASK) as System.Windows.Shapes.Rectangle;
            }

            base.OnApplyTemplate();

            // The label and the ellipse both route clicks to the same toggle handler; the button
            // part is used only for its opacity.
            if (_actionLabel != null)
            {
                _actionLabel.MouseLeftButtonDown += new MouseButtonEventHandler(actionLabel_MouseLeftButtonDownHandler);
            }

            if (_actionEllispe != null)
            {
                _actionEllispe.MouseLeftButtonDown += new MouseButtonEventHandler(actionLabel_MouseLeftButtonDownHandler);
            }

            // Draws the current value at once so the newly applied template shows the right state.
            UpdateButtonDisplay();
        }

        /// <summary>
        /// Sets the template of the current control.
        /// </summary>
        /// <param name="newTemplate">New template to be applied.</param>
        public override void SwitchObjectTemplate(string newTemplate)
        {
            // Switching to the template name already in use does nothing, so the cached parts stay
            // in place.
            if (newTemplate != _controlTemplate)
            {
                base.SwitchObjectTemplate(newTemplate);

                // The cached parts belong to the old template and are cleared before the new one
                // is set, so the next OnApplyTemplate fetches fresh ones.
                _button = null;
                _actionLabel = null;
                _actionEllispe = null;
                _onOffMask = null;
                _roundOnOffMask = null;

                _controlTemplate = newTemplate;
                // Assigning Template makes WPF apply the new template, which runs OnApplyTemplate
                // again.
                this.Template = this.FindResource(newTemplate) as ControlTemplate;
            }
        }

        public override void RefreshAllObjectElementsDisplay()
        {
            base.RefreshAllObjectElementsDisplay();
            // Opacities are redrawn after the base refresh so they match the current
            // _objectUIValue and _reverse.
            UpdateButtonDisplay();
        }

        /// <summary>
        /// Event handler for the toggle button. When the user clicked on the button check what opertion
        /// should be done. Update the UI display accordingly.
        /// </summary>
        private void actionLabel_MouseLeftButtonDownHandler(object sender, MouseButtonEventArgs e)
        {
            // Any non-zero value counts as on and becomes 0, so a value of 5 toggles to 0, while 0
            // becomes 1.
            if (_objectUIValue == 0)
            {
                _objectUIValue = 1;
            }
            else
            {
                _objectUIValue = 0;
            }
            // The display is updated before updateNetworkValue is called.
            UpdateButtonDisplay();
            updateNetworkValue();
        }

        /// <summary>
        /// Updates the button display based on the value of the button.
        /// </summary>
        private void UpdateButtonDisplay()
        {
            // Opacity table: with _reverse false, a non-zero value gives the button 1.0 and both
            // masks 0, and a value of 0 gives the button 0.3 and the masks 0.7. _reverse true
            // swaps these two rows. A part missing from the template is skipped.
            if (_button != null)
            {
                _button.Opacity = (_objectUIValue != 0)
                                   ? ((_reverse == true) ? 0.3 : 1.0)
                                   : ((_reverse == true) ? 1.0 : 0.3);
            }

            if (_roundOnOffMask != null)
            {
                _roundOnOffMask.Opacity = (_objectUIValue != 0)
                                           ? ((_reverse == true) ? 0.7 : 0)
                                           : ((_reverse == true) ? 0 : 0.7);
            }

            if (_onOffMask != null)
            {
                _onOffMask.Opacity = (_objectUIValue != 0)
                                           ? ((_reverse == true) ? 0.7 : 0)
                                           : ((_reverse == true) ? 0 : 0.7);
            }
        }

        public bool IsReverse()
        {
            return _reverse;
        }

        /// <summary>
        /// Fill in the property extension list and Load property from the list
        /// </summary>
        public override bool LoadPropertyAttributes(EvlerioSystemProperties propertyList)
        {
            if (base.LoadPropertyAttributes(propertyList) == false)
            {
                return false;
            }
            bool readOnly = true;

            // The reverse property is editable only while editing, not controlling and not
            // read-only; in any other state it is listed as read-only.
            if (_editing == true && _controlling == false && _readOnly == false)
            {
                readOnly = false;
            }

            propertyList.AddProperty(EvlerioPropertyType.OBJECT_REVERSE_STATUS, _reverse, readOnly, null, null);
            // These base properties are removed from the property list for this control.
            propertyList.ClearProperty(EvlerioPropertyType.ID_TYPE_LINKOBJECTID32);
            propertyList.ClearProperty(EvlerioPropertyType.ID_TYPE_VALUELOCK);
            propertyList.ClearProperty(EvlerioPropertyType.ID_TYPE_CONTROLWORKREMOTE);
            propertyList.ClearProperty(EvlerioPropertyType.ID_TYPE_ROUTEWORKREMOTE);
            return true;
        }

        public override bool UpdatePropertyAtributes(EvlerioPropertyData propertyData)
        {
            // The base handles the property first; if it did, this class only raises the modified
            // callback.
            if (base.UpdatePropertyAtributes(propertyData) == true)
            {
                invokeObjectModifiedCallback();
                return true;
            }

            // Only OBJECT_REVERSE_STATUS is handled here; any other type returns false without
            // marking the UI modified.
            EvlerioPropertyType type = propertyData.GetPropertyType();

            switch (type)
            {
                case EvlerioPropertyType.OBJECT_REVERSE_STATUS:
                    // The new value goes straight into _reverse by reference, and MarkUIModified
                    // and the modified callback follow.
                    propertyData.GetPropertyData(ref _reverse);
                    break;
                default:
                    return false;
            }

            MarkUIModified();
            invokeObjectModifiedCallback();
            return true;
        }
    }
}
