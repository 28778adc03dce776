/*
 * Draws a link between two system IO points and can show a cable label for it. The label is a
 * yellow WPF Label placed just above and to the right of the link's start point, and it shows the
 * cable type and ID. Both values are read from and written to the CABLE and CABLE_TYPE XML
 * attributes, and they can be edited through the property list. Each accepted edit refreshes the
 * object, which adds, moves or removes the label. The link can also report the remote device and
 * IO names for its source, using either the source IO's own names or names built from a physical
 * device ID.
 */
using System;
using System.IO;
using System.Xml.XPath;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

using Evlerio.Event;
using Evlerio.Utilities;
using Evlerio.ObjectID;
using Evlerio.EvlerioProxys;
using Evlerio.Windows.Utilities;


namespace Evlerio.GalteRel.Systems
{
    public class SystemLink : EvlerioLink
    {
        private const string XML_CABLE_ID = "CABLE";
        private const string XML_CABLE_TYPE = "CABLE_TYPE";

        /// <summary>
        /// Passed to the base class as _outputXExtendedOffset in the constructor.
        /// </summary>
        private const int OUTPUT_X_EXTEND_OFFSET = 20;             //   Extended Output to be behind the input

        private int LABEL_OFFSET = 10;
        private int LABEL_Z_ORDER = 99;
        /// <summary>
        /// Used both as the label height and to lift the label so its bottom sits one unit above
        /// the start point.
        /// </summary>
        private int LABEL_HEIGHT = 8;
        private string LABEL_FONT_FAMILY = "Arial";
        private int LABEL_FONT_SIZE = 9;

        //  Cable
        private Label _label;
        private string _linkID;
        private string _linkType;

        public SystemLink() : base()
        {
            _outputXExtendedOffset = OUTPUT_X_EXTEND_OFFSET;
        }

        //  cleanup
        public override void Cleanup()
        {
            base.Cleanup();
        }

        //  clone
        public override void EvlerioObjectClone(EvlerioBaseObject obj)
        {
            if (obj == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "SystemLink->EvlerioObjectClone: Null object passed in");
                return;
            }

            base.EvlerioObjectClone(obj);

            SystemLink o = (SystemLink)obj;

            return;
        }

        //  instantiate UI
        public override bool InstantiateUI(Canvas parent)
        {
            // Repeated calls return true without building the UI again.
            if (_uiInstantiated)
                return true;

            if (base.InstantiateUI(parent) == false)
                return false;

            return true;
        }

        //  load xml attribute
        public override void LoadXMLAttribute(XPathNavigator nav)
        {
            base.LoadXMLAttribute(nav);

            // XPathNavigator.GetAttribute returns an empty string when the attribute is missing,
            // which the label and save code treat the same as no value.
            _linkID = nav.GetAttribute(XML_CABLE_ID, string.Empty);
            _linkType = nav.GetAttribute(XML_CABLE_TYPE, string.Empty);

            return;
        }

        //	Update XML Attribute
        public override void UpdateXMLAttributes(FileStream fs)
        {
            string str = null;
            base.UpdateXMLAttributes(fs);

            // Empty or null values are left out, so a link without cable data writes no extra
            // attributes.
            if ((_linkID != null) && (_linkID != ""))
                str += string.Format(" {0}=\"{1}\"", XML_CABLE_ID, _linkID);
            if ((_linkType != null) && (_linkType != ""))
                str += string.Format(" {0}=\"{1}\"", XML_CABLE_TYPE, _linkType);

            EvlerioUtility.FileAddText(fs, str);
        }


        //  Reading Remote Location
        public void LocateRemoteConnectionData(ref string deviceName, ref string ioName)
        {
            // Both outputs are set to null when the link has no source IO.
            if (_source_IO == null)
            {
                deviceName = null;
                ioName = null;
                return;
            }
            // A physical ID of 0 means the names come from the source IO itself; otherwise they
            // are built from the device ID and the source index used as a channel number.
            ulong devPhyID = _source_IO.LocateDevicePhysicalID();
            // Convert.ToUInt16 throws OverflowException when the source index lies outside 0 to
            // 65535.
            ushort ch = Convert.ToUInt16(_source_index);

            if (devPhyID == 0)
            {
                deviceName = _source_IO.LocateDeviceName();
                ioName = _source_IO.LocateIOName();
            }
            else
            {
                deviceName = EvlerioUtility.DanteDeviceName(devPhyID);
                ioName = EvlerioUtility.DanteChannelName(ch);
            }
        }

        //  Refresh Object
        public override void RefreshObject()
        {
            base.RefreshObject();
            // The label is only updated once the link sits in a root container.
            if (_rootContainer == null)
                return;

            checkCableLabel();
        }

        //  Disconnect IO
        public override void DisconnectIO()
        {
            base.DisconnectIO();
            // Removing the label here means a later refresh builds a new one.
            if (_label != null)
            {
                _rootContainer.Children.Remove(_label);
                _label = null;
            }
        }


        /// <summary>
        /// Syncs the label with the cable fields: with both fields empty the label is removed,
        /// otherwise the existing label is moved and its text updated, or a new one is created.
        /// </summary>
        private void checkCableLabel()
        {
            if (!_uiInstantiated)
                return;

                // Null and empty strings both count as absent.
                bool LinkIDExisted = (_linkID != null) && (_linkID != "");
                bool LinkTypeExisted = (_linkType != null) && (_linkType != "");

            if (LinkIDExisted == false && LinkTypeExisted == false)
            {
                if (_label != null)
                {
                    if (_rootContainer != null)
                    {
                        _rootContainer.Children.Remove(_label);
                        _label = null;
                    }
                }
            }
            else if (LinkIDExisted == true || LinkTypeExisted == true)
            {
                if (_label != null)
                {
                    _label.Visibility = Visibility.Visible;
                    // A start point of (100, 50) gives a left margin of 110 and a top margin of 50
                    // - 1 - 8 = 41.
                    _label.Margin = new Thickness(LABEL_OFFSET + _start.X, _start.Y - 1 - LABEL_HEIGHT, 0, 0);
                    // Type "CAT6" and ID "12" give "CAT6 ID:12"; with no type the text starts with
                    // " ID:".
                    _label.Content = _linkType + " ID:" + _linkID;
                }
            }

            if (LinkIDExisted == true || LinkTypeExisted == true)
            {
                if (_label == null)
                {
                    _label = new Label();
                    // A NaN width lets WPF size the label to its text.
                    _label.Width = Double.NaN;
                    _label.Height = LABEL_HEIGHT;
                    _label.FontFamily = new FontFamily(LABEL_FONT_FAMILY);
                    _label.FontSize = LABEL_FONT_SIZE;
                    _label.HorizontalAlignment = HorizontalAlignment.Left;
                    _label.VerticalAlignment = VerticalAlignment.Bottom;
                    _label.Background = Brushes.Yellow;
                    _label.Foreground = Brushes.Black;
                    _label.Padding = new Thickness(5, 0, 5, 0);

                    _label.Visibility = (LinkIDExisted == true || LinkTypeExisted == true) ? Visibility.Visible : Visibility.Hidden;
                    _label.Margin = new Thickness(LABEL_OFFSET + _start.X, _start.Y - 1 - LABEL_HEIGHT, 0, 0);
                    _label.Content = _linkType + " ID:" + _linkID;

                    if (_rootContainer != null)
                    {
                        _rootContainer.Children.Add(_label);
                        // The Z index keeps the label drawn above the links.
                        Panel.SetZIndex(_label, LABEL_Z_ORDER);
                    }
                }
            }
        }

        // get cable type
        public string GetCableType()
        {
            return _linkType;
        }

        // get cable ID
        public string GetCableID()
        {
            return _linkID;
        }

        //  Load Property properties
        public override bool LoadPropertyAttributes(EvlerioSystemProperties propertyList)
        {
            // The base properties are added first; if that fails, the cable fields are not added.
            if (base.LoadPropertyAttributes(propertyList) == false)
                return false;

            // Both cable fields share the link's read-only flag.
            propertyList.AddProperty(EvlerioPropertyType.LINK_CABLE_ID, _linkID, _readOnly);
            propertyList.AddProperty(EvlerioPropertyType.LINK_CABLE_TYPE, _linkType, _readOnly);
            return true;
        }

        //  Update Property Attributes
        public override bool UpdatePropertyAtributes(EvlerioPropertyData propertyData)
        {
            EvlerioPropertyType propertyType;
            string property = null;
            string errorMsg = null;

            // Properties the base class accepts are finished there; only when it returns false
            // does this switch try the cable properties.
            if (base.UpdatePropertyAtributes(propertyData) == true)
                return true;

            propertyType = propertyData.GetPropertyType();

            switch (propertyType)
            {
                case EvlerioPropertyType.LINK_CABLE_ID:
                    {
                        propertyData.GetPropertyData(ref property);
                        // Only a name that passes CheckValidName is stored; then the label is
                        // refreshed, the UI is marked modified and listeners are notified.
                        if (EvlerioUtility.CheckValidName(property, 0, EvlerioConstant.X_MAX_NAME_SIZE, ref errorMsg) == true)
                        {
                            _linkID = property;

                            _needUIRefresh = true;
                            RefreshObject();
                            base.MarkUIModified();
                            base.invokeObjectModifiedCallback();
                            return true;
                        }
                        else
                        {
                            // A rejected name shows a warning with the validator's message, leaves
                            // the old value in place and returns false.
                            EvlerioWindowsUtility.ShowWarningMessageBox(errorMsg);
                            return false;
                        }
                    }
                case EvlerioPropertyType.LINK_CABLE_TYPE:
                    {
                        propertyData.GetPropertyData(ref property);
                        if (EvlerioUtility.CheckValidName(property, 0, EvlerioConstant.X_MAX_NAME_SIZE, ref errorMsg) == true)
                        {
                            _linkType = property;

                            _needUIRefresh = true;
                            RefreshObject();
                            base.MarkUIModified();
                            base.invokeObjectModifiedCallback();
                            return true;
                        }
                        else
                        {
                            EvlerioWindowsUtility.ShowWarningMessageBox(errorMsg);
                            return false;
                        }
                    }
                // Property types that neither the base class nor this class handles return false.
                default:
                    return false;
            }
        }
    }
}
