/*
 * Drawing rectangle whose only setting of its own is stroke thickness. The thickness is copied on
 * clone, read from and written to the LINE_THICKNESS attribute, and offered as a property. It is
 * applied to the template's rectangle part, and the stroke colour follows the base object colour
 * brush. UpdateXML wraps the base output in a component element.
 */
using System;
using System.Xml.XPath;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Evlerio.Utilities;
using Evlerio.ObjectID;
using Evlerio.Windows.Utilities;
using Evlerio.GalteRel.Containers;

namespace Evlerio.GalteRel.Systems
{
    public class SystemRectangle : EvlerioComponent
    {

        private const String EVLERIO_TEMPLATE = "SystemRectangleTemplate";

        private const String XPART_RECTANGLE = "XPART_Rectangle";

        private const String XML_LINE_THICKNESS = "LINE_THICKNESS";

        private const int DEFAULT_COMPONENT_WIDTH = 200;
        private const int DEFAULT_COMPONENT_HEIGHT = 100;
        private const int MIN_COMPONENT_WIDTH = 2;
        private const int MIN_COMPONENT_HEIGHT = 2;

        private const int OBJECT_DEFAULT_LINE_THICKNESS = 2;
        
        private System.Windows.Shapes.Rectangle _rect;

        private int _lineThickness = OBJECT_DEFAULT_LINE_THICKNESS;

        public SystemRectangle ()
            : base ()
        {
            Template = FindResource(EVLERIO_TEMPLATE) as ControlTemplate;
            // A minimum of 2 by 2 lets the rectangle shrink almost to a line.
            _componentMinWidth = MIN_COMPONENT_WIDTH;
            _componentMinHeight = MIN_COMPONENT_HEIGHT;
        }

        public override void Cleanup()
        {
            base.Cleanup ();
        }

        public override void EvlerioObjectClone(EvlerioBaseObject obj)
        {
            if (obj == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "SystemRectangle->EvlerioObjectClone: Null object passed in");
                return;
            }

            base.EvlerioObjectClone(obj);

            // The cast throws if obj is not a SystemRectangle.
            SystemRectangle objRect = (SystemRectangle)obj;
            objRect._lineThickness = _lineThickness;
        }

        public override Boolean Initialize(EvlerioBaseContainer container,
                                                EvlerioUniqueObjectID16bits idChecker,
                                                EvlerioUniqueObjectName nameChecker,
                                                EvlerioUniqueObjectID32bits linkChecker)
        {
            if (!base.Initialize(container, idChecker, nameChecker, linkChecker))
                return false;

            return true;
        }

        public override void LoadXMLAttribute(XPathNavigator nav)
        {
            base.LoadXMLAttribute(nav);

            String data = nav.GetAttribute(XML_LINE_THICKNESS, String.Empty);
            if (data != null && data != "")
            {
                // Convert.ToInt32 throws on text that is not an integer.
                _lineThickness = Convert.ToInt32(data);
            }
        }

        public override void UpdateXML(FileStream fs, Boolean fullPreset, Boolean fullControl)
        {
            // The opening tag is written without its closing bracket, and the base output follows
            // straight after it.
            String tempString = String.Format("<{0}", XML_COMPONENT_NODE);
            EvlerioUtility.FileAddText(fs, tempString);

            base.UpdateXML(fs, fullPreset, fullControl);

            tempString = String.Format("</{0}>\n", XML_COMPONENT_NODE);
            EvlerioUtility.FileAddText(fs, tempString);
        }
        public override void UpdateXMLAttributes(FileStream fs)
        {
            String tempString = null;
            base.UpdateXMLAttributes(fs);

            // The default thickness of 2 is not written; on reload the field initializer gives 2
            // again.
            if (_lineThickness != OBJECT_DEFAULT_LINE_THICKNESS)
                tempString += String.Format(" {0}=\"{1}\"",
                        XML_LINE_THICKNESS, _lineThickness);

            EvlerioUtility.FileAddText(fs, tempString);
        }

        #region WPF Stuffs
        public override void OnApplyTemplate()
        {
            if (_rect == null)
            {
                _rect = GetTemplateChild(XPART_RECTANGLE) as System.Windows.Shapes.Rectangle;
            }

            base.OnApplyTemplate();
            // Applies the thickness after the base has set up the template, so the rectangle part
            // is current.
            updateLineThickness();
        }
        public override void SwitchObjectTemplate(string newTemplate)
        {
            base.SwitchObjectTemplate(newTemplate);

            _rect = null;
        }
        protected override void updateColorBrushes()
        {
            // Does nothing until the UI exists, so no brush is applied to a template that has not
            // been built.
            if (!_uiInstantiated)
                return;

            base.updateColorBrushes();
            if (_rect != null && _objectColorbrush != null)
            {
                _rect.Stroke = _objectColorbrush;
            }
        }
        protected void updateLineThickness()
        {
            if (_rect != null)
            {
                _rect.StrokeThickness = _lineThickness;
            }
        }
        #endregion

        #region Editing & Locking

        public override bool LoadPropertyAttributes(EvlerioSystemProperties propertyList)
        {
            if (!base.LoadPropertyAttributes(propertyList))
                return false;
            Boolean readOnly = false;
            // The thickness is read-only unless the object is being edited, is not in controlling
            // mode and is not itself read-only.
            if (!_editing || _controlling || _readOnly)
                readOnly = true;

            propertyList.AddProperty(EvlerioPropertyType.OBJECT_LINE_THICKNESS,
                                    _lineThickness, readOnly, null, null);
            return true;
        }

        public override bool UpdatePropertyAtributes(EvlerioPropertyData propertyData)
        {
            if (base.UpdatePropertyAtributes(propertyData))
            {
                invokeObjectModifiedCallback();
                return true;
            }
            EvlerioPropertyType propType;
            bool result;
            propType = propertyData.GetPropertyType();
            switch (propType)
            {
                case EvlerioPropertyType.OBJECT_LINE_THICKNESS:
                    // The value goes straight into the field by reference and is applied to the
                    // stroke at once.
                    propertyData.GetPropertyData(ref _lineThickness);
                    updateLineThickness();
                    result = true;
                    break;
                default:
                    // Unknown property types return false without marking the UI modified.
                    return false;
            }
            if (result)
            {
                MarkUIModified();
                invokeObjectModifiedCallback();
            }
            return result;
        }
        #endregion
    }
}
