/*
 * Holds a small drop target that takes a dragged control and copies that control's ID, device
 * target flag and value into itself. OnApplyTemplate finds the drop thumb and attaches the drag
 * handlers, and it hooks the popup menu's clear item. Drag enter and drag over decide whether the
 * drop is allowed. Drop commits the data, and the clear menu removes it. Subclasses choose which
 * sources they accept by overriding dropAllowed. The has-data flag and the optional controller ID
 * are saved to and loaded from XML attributes, and the has-data flag also sets how the thumb
 * looks.
 */
using System;
using System.Xml.XPath;
using System.IO;
using System.Collections;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Evlerio.Utilities;
using Evlerio.ObjectID;

using Evlerio.EvlerioComponentDefinition;

using Evlerio.Windows.Utilities;

namespace Evlerio.GalteRel.Controls
{
    public class EvlerioMiniControl : BaseControl
    {
        private const String XPART_DROP_THUMB = "XPART_Drop_Thumb";

        private const Double EDIT_THUMB_EMPTY_OPACITY   = 0.1;
        private const Double EDIT_THUMB_HAS_DATA_OPACITY = 0.1;
        /// <summary>
        /// Opacity shown while an acceptable drag hovers over the thumb; updateThumbColor sets the
        /// resting look again after a leave or a drop.
        /// </summary>
        private const Double EDIT_THUMB_DROP_READY = 0.7;

        private const String CONTROL_HAS_DATA = "HAS_DATA";
        private const String CONTROL_CONTROLLER_ID = "CONTROLLER_ID";
        private const String CONTROL_ALL_DEVICES = "ALL_DEVICES";
        /// <summary>
        /// Fixed layer that SetSelectState applies on every call, whether the control is being
        /// selected or deselected.
        /// </summary>
        private const int MINI_CONTROL_INDEX = 110;

        private Thumb _dropThumb;

        private Boolean _hasData;

        /// <summary>
        /// Marks whether _controllerID holds a real value; while it is set, an ID of 0 is still
        /// saved.
        /// </summary>
        private Boolean _hasID;
        private byte _controllerID;

        public EvlerioMiniControl ()
            : base ()
        {
            _dspControlPoint = false;
        }

        public override void LoadXMLAttribute(XPathNavigator nav)
        {
            base.LoadXMLAttribute(nav);

            // Only the exact uppercase text TRUE sets the flag; "true", an empty value or a
            // missing attribute all read as no data.
            String data = nav.GetAttribute(CONTROL_HAS_DATA, String.Empty);
            if (data != null && data == "TRUE")
                _hasData = true;
            else
                _hasData = false;

            data = nav.GetAttribute(CONTROL_CONTROLLER_ID, String.Empty);
            // Convert.ToByte throws on text that is not a whole number from 0 to 255; for example
            // "300" raises an OverflowException.
            if (data != null && data != "")
            {
                _hasID = true;
                _controllerID = Convert.ToByte(data);
            }
        }

        /// <summary>
        /// The base writes its attributes first, and these are appended as name="value" pairs; a
        /// flag at its default (no data, no ID) is not written at all.
        /// </summary>
        public override void UpdateXMLAttributes(System.IO.FileStream fs)
        {
            String tempString = null;
            base.UpdateXMLAttributes(fs);

            if (_hasData)
                tempString += String.Format(" {0}=\"{1}\"", CONTROL_HAS_DATA, "TRUE");

            if (_hasID)
                tempString += String.Format(" {0}=\"{1}\"", CONTROL_CONTROLLER_ID, _controllerID);

            EvlerioUtility.FileAddText(fs, tempString);
        }

        public override void OnApplyTemplate()
        {
            // The lookup is cached; SwitchObjectTemplate clears the cache, so a new template is
            // searched again.
            if (_dropThumb == null)
            {
                _dropThumb = GetTemplateChild(XPART_DROP_THUMB) as Thumb;
            }

            base.OnApplyTemplate();

            if (_popupMenuClearParam != null)
            {
                _popupMenuClearParam.Click += menuClearDataClickHandler;
            }

            if (_dropThumb != null)
            {
                _dropThumb.AllowDrop = true;
                _dropThumb.Drop += objectDropHandler;
                _dropThumb.DragEnter += objectDropDragEnterHandler;
                // DragOver shares the enter handler, so the effect and the highlight are checked
                // again as the pointer moves.
                _dropThumb.DragOver += objectDropDragEnterHandler;
                _dropThumb.DragLeave += objectDropDragLeaveHandler;
                _dropThumb.DragStarted += objectDropDragStartedHandler;
                _dropThumb.MouseRightButtonDown += objectDropMouseRightButtonDown;
                updateThumbColor();
            }
        }
        public override void SwitchObjectTemplate(string newTemplate)
        {
            base.SwitchObjectTemplate(newTemplate);

            // Clearing the cached thumb makes the next OnApplyTemplate look the part up in the new
            // template.
            _dropThumb = null;
        }

        public override void SetSelectState(bool select)
        {
            base.SetSelectState(select);
            Panel.SetZIndex(this, MINI_CONTROL_INDEX);
        }

        public Boolean HasData()
        {
            return _hasData;
        }
        public Boolean ToAllDevices()
        {
            return _toAllDevices;
        }

        public Boolean HasID()
        {
            return _hasID;
        }
        public byte GetControllerID()
        {
            return _controllerID;
        }
        public void SetControllerID(byte id)
        {
            _controllerID = id;
            _hasID = true;
        }

        /// <summary>
        /// Refuses every source, so a plain mini control never accepts a drop; subclasses widen
        /// this.
        /// </summary>
        protected virtual bool dropAllowed (EvlerioComponent component)
        {
            return false;
        }
        public virtual bool GetInvertStatusIndicator()
        {
            return false;
        }

        /// <summary>
        /// Allows a copy only when the data has a schematic control item and every BaseControl in
        /// the object list passes dropAllowed; for example, a list of two controls whose second is
        /// refused gives None. List entries that are not BaseControl do not change the result.
        /// </summary>
        private void objectDropDragEnterHandler(object sender, DragEventArgs e)
        {
            if (sender == null || e == null || e.Data == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioMiniControl->objectDropDragEnterHandler: Sender is null, drag & drop operation failed");
                return;
            }
            if (_dropThumb == null)
                return;

            bool effect = false;
            IDataObject containerData = e.Data;
            // Presence is tested on the item format, while the list itself is read from the object
            // format.
            if (containerData != null && containerData.GetDataPresent("EvlerioSchematicControlItem"))
            {
                ArrayList ObjectList = (ArrayList)containerData.GetData("EvlerioSchematicControlObject");
                if (ObjectList != null && ObjectList.Count >= 1)
                {
                    effect = true;
                    foreach (EvlerioBaseObject sourceObject in ObjectList)
                    {
                        if (sourceObject != null && sourceObject is BaseControl)
                        {
                            if (!dropAllowed ((BaseControl)sourceObject))
                                effect = false;
                        }
                    }
                }
            }
            if (effect)
            {
                e.Effects = DragDropEffects.Copy;
                _dropThumb.Opacity = EDIT_THUMB_DROP_READY;
            }
            else
            {
                e.Effects = DragDropEffects.None;
            }
            // Marking the event handled stops it from reaching the containers around this control.
            e.Handled = true;

            hideComponentPopupMenu();
        }
        private void objectDropDragLeaveHandler(object sender, DragEventArgs e)
        {
            if (sender == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioMiniControl->objectDropDragLeaveHandler: Sender is null, drag & drop operation failed");
                return;
            }

            hideComponentPopupMenu();
            updateThumbColor();
        }
        /// <summary>
        /// Repeats the acceptance check and then copies each accepted source's first control ID,
        /// along with its device project ID. The target flag and the value come from the last
        /// source in the list, while the control's device project ID comes from the first.
        /// </summary>
        private void objectDropHandler(object sender, DragEventArgs e)
        {
            IDataObject containerData = e.Data;
            if (containerData.GetDataPresent("EvlerioSchematicControlItem"))
            {
                ArrayList ObjectList = (ArrayList)containerData.GetData("EvlerioSchematicControlObject");
                bool effect = false;
                if (ObjectList != null && ObjectList.Count > 0)
                {
                    effect = true;
                    foreach (EvlerioBaseObject sourceObject in ObjectList)
                    {
                        if (sourceObject != null && sourceObject is BaseControl)
                        {
                            if (!dropAllowed ((BaseControl)sourceObject))
                                effect = false;
                        }
                    }
                }
                if (effect)
                {
                    EvlerioDSPControlID parameterData;
                    EvlerioDSPControlID controlData;
                    foreach (EvlerioBaseObject sourceObject in ObjectList)
                    {
                        if (sourceObject != null && sourceObject is BaseControl)
                        {
                            parameterData = ((BaseControl)sourceObject).GetFirstControlID();

                            controlData = new EvlerioDSPControlID();
                            controlData.Copy(parameterData);
                            controlData.SetControlDeviceProjectPermID(parameterData.GetControlDeviceProjectPermID());
                            addControlID(controlData);

                            _toAllDevices = ((BaseControl)sourceObject).ToAllDevice();
                            _objValue = ((BaseControl)sourceObject).GetControlValue();
                        }
                    }

                    SetDeviceProjectPermID(((BaseControl)ObjectList[0]).GetDeviceProjectPermID());

                    // The data flag is set before the definition cache is rebuilt and the selected
                    // and modified callbacks run.
                    _hasData = true;
                    RegenerateParameterDefinitionCache();
                    invokeObjectSelectedCallback();
                    invokeObjectModifiedCallback();
                }

            }
            hideComponentPopupMenu();
            updateThumbColor();
        }
        private void objectDropDragStartedHandler(object sender, DragStartedEventArgs e)
        {
            hideComponentPopupMenu();
            invokeObjectSelectedCallback();
        }

        /// <summary>
        /// Clears the parameter and the data flag, reports the change and then resets the thumb's
        /// look.
        /// </summary>
        private void menuClearDataClickHandler(object sender, RoutedEventArgs e)
        {
            ClearControlParameter();
            _hasData = false;
            invokeObjectModifiedCallback();
            updateThumbColor();

            hideComponentPopupMenu();
        }

        private void objectDropMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            hideComponentPopupMenu();
            showComponentPopupMenu();
        }

        /// <summary>
        /// A control that holds data gets a red background; otherwise the background takes the
        /// thumb's foreground brush. The method needs _dropThumb to be non-null.
        /// </summary>
        private void updateThumbColor()
        {
            _dropThumb.Opacity = _hasData ? EDIT_THUMB_EMPTY_OPACITY : EDIT_THUMB_EMPTY_OPACITY;
            _dropThumb.Background = _hasData ? Brushes.Red : _dropThumb.Foreground;
        }
    }
}
