/*
 * Draws a rectangle outline whose stroke colour follows the object colour brush and whose stroke
 * thickness is a user property. Line thickness defaults to 2 and is read from and saved to XML
 * only when it differs from that default. It is also copied on clone, edited through the
 * properties panel, and exported as lineThickness in generated JavaScript. The template's
 * rectangle part is looked up in OnApplyTemplate and cleared on a template switch, and each later
 * colour or thickness change is pushed to that cached part.
 */
using System;
using System.IO;
using System.Xml.XPath;
using System.Windows;
using System.Windows.Media; 
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Collections;

using Evlerio;
using Evlerio.ObjectID;
using Evlerio.Utilities;

namespace Evlerio.GalteRel.Controls
{
    /// <summary>
    /// Architect Component.
    /// 
    /// </summary>

    public class EvlerioRectangle : BaseControl
    {
        #region Class Variables

        //
        // Constants
        //
        private const string EVLERIO_TEMPLATE = "SystemRectangleTemplate";
        /// <summary>
        /// Name of the Rectangle part looked up in the SystemRectangleTemplate.
        /// </summary>
        private const string XPART_RECTANGLE = "XPART_Rectangle";

        /// <summary>
        /// XML attribute name used both to read and to write the line thickness.
        /// </summary>
        private const string XML_LINE_THICKNESS = "LINE_THICKNESS";

        private const int DEFAULT_COMPONENT_WIDTH = 200;
        private const int DEFAULT_COMPONENT_HEIGHT = 100;

        /// <summary>
        /// The 2 by 2 minimum size is set in the constructor, not in OnApplyTemplate.
        /// </summary>
        private const int MIN_COMPONENT_WIDTH = 2;
        private const int MIN_COMPONENT_HEIGHT = 2;

        /// <summary>
        /// The default thickness also decides whether the thickness attribute is written on save.
        /// </summary>
        private const int OBJECT_DEFAULT_LINE_THICKNESS = 2;


        //
        // Object Properities
        //
        private Rectangle _rect = null;
        /// <summary>
        /// Starts at the default, so an object loaded from XML without the attribute keeps a
        /// thickness of 2.
        /// </summary>
        private int _lineThickness = OBJECT_DEFAULT_LINE_THICKNESS;

        #endregion

        #region Class Methods

        //
        // Constructor
        //
        public EvlerioRectangle()
            : base()
        {
            Template = FindResource(EVLERIO_TEMPLATE) as ControlTemplate;

            _componentMinWidth = MIN_COMPONENT_WIDTH;
            _componentMinHeight = MIN_COMPONENT_HEIGHT;
            // Flags the rectangle as not being a DSP control point.
            _dspControlPoint = false;
        }


        //
        // Cleanup() - Clean up the resources before deleting the object
        // 
        public override void Cleanup()
        {
            base.Cleanup();
        }


        //
        // EvlerioObjectClone() - clone object
        //
        public override void EvlerioObjectClone(EvlerioBaseObject obj)
        {
            // A null clone target is logged and ignored before any base state is copied.
            if (obj == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioRectangle->EvlerioObjectClone: Null object passed in");
                return;
            }

            base.EvlerioObjectClone(obj);

            // Cast it
            EvlerioRectangle clonedObject = (EvlerioRectangle)obj;

            // Thickness is copied after the base copy; an obj that is not an EvlerioRectangle
            // makes the cast above throw.
            clonedObject._lineThickness = _lineThickness;
        }


        //
        // LoadXMLAttribute() - Load XML Attributes
        //
        public override void LoadXMLAttribute(XPathNavigator nav)
        {
            // Base call first
            base.LoadXMLAttribute(nav);

            string str;

            // ------ Line Thickness ------
            str = nav.GetAttribute(XML_LINE_THICKNESS, string.Empty);
            // A missing or empty attribute keeps the current value, while a non-numeric one makes
            // Convert.ToInt32 throw FormatException.
            if (str != null && str != "")
            {
                //In case line thinkness is not defined in .xml file, 
                //line thickness property will be set as default value.
                _lineThickness = Convert.ToInt32(str);   
            }
        }

        //
        // UpdateXMLAttrivute() - Update XML Attributes before saving
        //
        public override void UpdateXMLAttributes(FileStream fs)
        {
            string xmlString = null;

            base.UpdateXMLAttributes(fs);

            // Example: a thickness of 4 writes LINE_THICKNESS="4", while a thickness of 2 writes
            // nothing, and on reload the field falls back to its default of 2.
            if (_lineThickness != OBJECT_DEFAULT_LINE_THICKNESS)
            {
                xmlString += String.Format(" {0}=\"{1}\"", XML_LINE_THICKNESS, _lineThickness);
            }

            EvlerioUtility.FileAddText(fs, xmlString);
        }

        public override void InitializeNetwork(ulong deviceID, uint modType, string moduleName, ushort moduleID, ushort paramID)
        {
            // The type tag is set before the base call so the base initialisation sees a
            // rectangle.
            _evlerioObjectType = EvlerioObjectType.OBJECT_CONTROL_RECTANGLE;

            base.InitializeNetwork(deviceID, modType, moduleName, moduleID, paramID);

            return;
        }
        public override void InitializeNetwork(EvlerioDSPParameterID controlData)
        {
            _evlerioObjectType = EvlerioObjectType.OBJECT_CONTROL_RECTANGLE;

            base.InitializeNetwork(controlData);

            return;
        }
        public override bool GenerateNeutrinoWebFiles(FileStream confFS, FileStream webFS, FileStream jsFs, ref Hashtable ctlHash, ref int pageIndex, ref int ctlIndex)
        {
            string str;

            // Opens this control's object literal at the current ctlIndex slot and moves the index
            // on for the next control.
            str = String.Format("G_objectList[{0}] =\n", ctlIndex++);
            EvlerioUtility.FileAddText(jsFs, str);
            EvlerioUtility.FileAddText(jsFs, "{\n");

            // Base Class first
            if (!base.GenerateNeutrinoWebFiles(confFS, webFS, jsFs, ref ctlHash, ref pageIndex, ref ctlIndex))
                return false;

            // The comma separates the last field the base wrote from the thickness field.
            EvlerioUtility.FileAddText(jsFs, ",\n");             // "," is needed
            // Example: a thickness of 3 produces "lineThickness:3".
            str = String.Format("lineThickness:{0}\n", _lineThickness);
            EvlerioUtility.FileAddText(jsFs, str);

            EvlerioUtility.FileAddText(jsFs, "\n};\n");

            // ----------- Web file -----------
            EvlerioUtility.FileAddText(webFS, "   <!-- Rectangle -->\n");
            // The rectangle is a single empty div whose id is built from _componentID.
            str = String.Format("   <div class=\"XRectangleObject\" id=\"X_{0}_Obj\" ></div>\n", _componentID);
            EvlerioUtility.FileAddText(webFS, str);

            return true;
        }


        //
        // OnApplyTemplate() - Apply Tempate overwrite
        //
        public override void OnApplyTemplate()
        {
            // the object is not valid
            // Find it
            if (_rect == null)
                _rect = GetTemplateChild(XPART_RECTANGLE) as Rectangle;

            // Call the base
            base.OnApplyTemplate();

            // Update Line Thickness
            updateLineThickness();
        }


        //
        // SwitchObjectTemplate() - Apply tempate
        //
        public override void SwitchObjectTemplate(string newTemplate)
        {
            // Dropping the cached part makes the next OnApplyTemplate find it in the new template.
            base.SwitchObjectTemplate(newTemplate);

            // Apply the templates
            _rect = null;
        }


        //
        // updateColorBrushes() - update Color brushes
        //
        protected override void updateColorBrushes()
        {
            // Does nothing before the UI exists, so the base brushes are not touched then either.
            if (!_uiInstantiated)
                return;

            base.updateColorBrushes();

            // The stroke changes only when both the part and the brush exist; otherwise the
            // template's stroke stays.
            if (_rect != null && _objectColorbrush != null)
            {
                _rect.Stroke = _objectColorbrush;
            }
        }


        //
        // updateLineThickness() - Update Line Thickness
        //
        protected void updateLineThickness()
        {
            if (_rect != null)
            {
                // The integer thickness is used directly as the WPF stroke width.
                _rect.StrokeThickness = (double)_lineThickness;
            }
        }

        #endregion

        #region Properties panel access funcitons

        //
        // LoadPropertyAttributes() - Load Object property attributes into the property list
        //
        public override bool LoadPropertyAttributes(EvlerioSystemProperties propertyList)
        {
            if (!base.LoadPropertyAttributes(propertyList))
                return false;

            // The field is disabled outside edit mode, while controlling, or when the object is
            // read-only.
            bool disable_property = !_editing || _controlling || _readOnly;
            propertyList.AddProperty(EvlerioPropertyType.OBJECT_LINE_THICKNESS, _lineThickness, disable_property, null, null);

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
            bool retStatus = false;

            // Base First
            if (base.UpdatePropertyAtributes(propertyData))
                return true;        // Base Class Handsel the request

            // Check for read only
            if (_readOnly)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_INFO, "EvlerioRectangle->UpdatePropertyAtributes: Cannot update ReadOnly object. Update Aborted");
                // Returns true, so the request counts as handled even though nothing is changed.
                return true;
            }

            EvlerioPropertyType propertyType = propertyData.GetPropertyType();  // Get Property type
            switch (propertyType)
            {
                case EvlerioPropertyType.OBJECT_LINE_THICKNESS:
                    // The new value is read into the field and applied to the stroke straight
                    // away.
                    propertyData.GetPropertyData(ref _lineThickness);
                    updateLineThickness();

                    retStatus = true;
                    break;

                default:
                    retStatus = false;
                    break;
            }

            if (retStatus)
            {
                // The object is marked modified and observers are notified only after a thickness
                // update.
                MarkUIModified();
                invokeObjectModifiedCallback();
            }

            // False for any property type this class does not handle.
            return retStatus;
        }
        #endregion
    }
}
