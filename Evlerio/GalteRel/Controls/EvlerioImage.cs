/*
 * Provides a templated WPF control that shows a PNG image, named by _objImageFilename, inside the
 * template's image part. The filename and a flag are cloned, saved as the IMAGE and SYS
 * attributes, and loaded back. The flag marks whether the name refers to a file in the user data
 * directory. The filename is shown as an editable property and written into generated web files as
 * a JavaScript object entry plus a div. SaveSystemImageLocation copies the file into the user data
 * directory and switches to the bare name. UpdateImage picks its loader from the flag, and editing
 * the property clears the flag.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.IO;
using System.Xml.XPath;
using System.Collections;

using Evlerio.Utilities;
using Evlerio.Windows.Utilities;
using Evlerio.GalteRel.Containers;
using Evlerio.ObjectID;

namespace Evlerio.GalteRel.Controls
{
    public class EvlerioImage : BaseControl
    {
        private const string     EVLERIO_TEMPLATE                    = "ControlImageTemplate";
        private const string     XPART_OBJECT_IMAGE                 = "XPART_Object_Image";
        private const string     CONTROL_IMAGE                      = "IMAGE";
        private const string     CONTROL_SYSTEM_LOCATION            = "SYS";

        private const int        DEFAULT_COMPONENT_WIDTH            = 30;
        private const int        DEFAULT_COMPONENT_HEIGHT           = 30;

        /// <summary>
        /// Found in the template on apply, and set back to null when the template is switched.
        /// </summary>
        private Image            _objectImage                          = null;
        private string           _objImageFilename                     = null;
        /// <summary>
        /// When true, _objImageFilename is a bare file name inside the user data directory. When
        /// false, it is a path used as given.
        /// </summary>
        private bool             _objFileSystemLocation                = false;

        //
        // Constructor
        //
        public EvlerioImage()
        {
            // WPF FindResource throws if no resource with this key can be found.
            Template = FindResource(EVLERIO_TEMPLATE) as ControlTemplate;
            _dspControlPoint = false;
            _objFileSystemLocation = false;
        }

        //
        // Object Cloning 
        //
        public override void InitializeNetwork(UInt64 deviceID, UInt32 modType, String moduleName, UInt16 moduleID, UInt16 paramID)
        {
            // Virtual ID is assigned here. Uses Virtual Digital Control ID
            _evlerioObjectType = EvlerioObjectType.OBJECT_CONTROL_IMAGE;

            // The object type is set before calling the base, so base initialization runs with the
            // image type. The other overload does the same.
            base.InitializeNetwork(deviceID, modType, moduleName, moduleID, paramID);
        }

        public override void InitializeNetwork(EvlerioDSPParameterID controlData)
        {
            // Virtual ID is assigned here. Uses Virtual Digital Control ID
            _evlerioObjectType = EvlerioObjectType.OBJECT_CONTROL_IMAGE;
            
            base.InitializeNetwork(controlData);

        }


        /// <summary>
        /// Copies this image's state into obj, not the other way round; obj must be a EvlerioImage
        /// or the cast throws.
        /// </summary>
        public override void EvlerioObjectClone(EvlerioBaseObject obj)
        {
            // A null target is logged, and nothing is copied, including the base state.
            if (obj == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_DEBUG, "EvlerioImage->EvlerioObjectClone: Null object passed in");
                return;
            }

            base.EvlerioObjectClone(obj);
            EvlerioImage image = (EvlerioImage)obj;

            image._objImageFilename   = (_objImageFilename == null) ? null : (String)_objImageFilename.Clone();
            image._objFileSystemLocation = _objFileSystemLocation;
        }

        //
        // XML Database Functions.
        //
        public override void LoadXMLAttribute(XPathNavigator nav)
        {
            string strFS = null;

            base.LoadXMLAttribute(nav);
            // XPathNavigator.GetAttribute returns an empty string for a missing attribute, so a
            // file without IMAGE gives "" rather than null, and UpdateImage treats "" as no image.
            _objImageFilename = nav.GetAttribute(CONTROL_IMAGE, String.Empty);

            strFS = nav.GetAttribute(CONTROL_SYSTEM_LOCATION, String.Empty);
            // Only the exact text "TRUE" sets the flag. "true", "FALSE" or a missing attribute all
            // give false.
            _objFileSystemLocation = (strFS != null && strFS == "TRUE");

        }

        public override void UpdateXMLAttributes(FileStream fs)
        {
            string controlString = null;

            base.UpdateXMLAttributes(fs);

            // An empty or null filename omits the attribute entirely. SecurityElement.Escape turns
            // XML special characters into entities, for example & into &amp;.
            if (_objImageFilename != null && _objImageFilename != "")
            {
                controlString += String.Format(" {0}=\"{1}\"", CONTROL_IMAGE, System.Security.SecurityElement.Escape(_objImageFilename));
            }

            // SYS is written only when the flag is set, so it is always "TRUE", and its absence
            // reads back as false in LoadXMLAttribute.
            if (_objFileSystemLocation)
            {
                controlString += String.Format(" {0}=\"{1}\"", CONTROL_SYSTEM_LOCATION, (_objFileSystemLocation ? "TRUE" : "FALSE"));
            }

            EvlerioUtility.FileAddText(fs, controlString);
        }

        //
        // Neutrino Web File Database Functions.
        //
        public override bool GenerateNeutrinoWebFiles(FileStream confFS, FileStream webFS, FileStream jsFs, ref Hashtable ctlHash, ref int pageIndex, ref int ctlIndex)
        {
            string jsString = "G_objectList[{0}] =\n";
            // The post-increment writes the current index and advances it for the next control.
            // With ctlIndex 3, this writes "G_objectList[3] =" and leaves 4, and the base call may
            // advance it further through ref.
            string lineString = string.Format(jsString, ctlIndex++);

            EvlerioUtility.FileAddText(jsFs, lineString);
            EvlerioUtility.FileAddText(jsFs, "{\n");

            if (!base.GenerateNeutrinoWebFiles(confFS, webFS, jsFs, ref ctlHash, ref pageIndex, ref ctlIndex))
            {
                return false;
            }

            // The base writes the object's fields after the opening brace. The image entry is
            // appended after a comma, and then the literal is closed.
            EvlerioUtility.FileAddText(jsFs, ",\n");
            lineString = string.Format("image:\"{0}\"\n", _objImageFilename);
            EvlerioUtility.FileAddText(jsFs, lineString);
            EvlerioUtility.FileAddText(jsFs, "\n};\n");

            // Add control to page per time of creation.
            EvlerioUtility.FileAddText(webFS, "   <!-- Image -->\n");
            // The div id follows the component ID; for _componentID 12 it is "X_12_Obj".
            lineString = string.Format("   <div class=\"XImageObject\" id=\"X_{0}_Obj\" ></div>\n", _componentID);
            EvlerioUtility.FileAddText(webFS, lineString);


            return true;
        }

        // 
        // UI Object Update functions
        //
        public override void OnApplyTemplate()
        {
            // The minimum size is set before base.OnApplyTemplate runs.
            _componentMinWidth  = DEFAULT_COMPONENT_WIDTH;
            _componentMinHeight = DEFAULT_COMPONENT_HEIGHT;

            // The part is looked up only while null. SwitchObjectTemplate clears it, so the next
            // apply finds the part in the new template.
            if (_objectImage == null)
            {

                _objectImage = GetTemplateChild(XPART_OBJECT_IMAGE) as Image;
            }
            
            base.OnApplyTemplate();

            // The image is loaded only after the template part is in hand, because UpdateImage
            // does nothing while _objectImage is null.
            UpdateImage();
        }

        public override void SwitchObjectTemplate(string  newTemplate)
        {
            base.SwitchObjectTemplate(newTemplate);

            _objectImage = null;
        }

        public override void RefreshAllObjectElementsDisplay()
        {
            base.RefreshAllObjectElementsDisplay();

            // Nothing changed for image control.

        }

        public bool SaveSystemImageLocation()
        {
            // Returns true early if the image is already in the system location or there is no
            // image. Returns false if the source file does not exist.
            if(_objFileSystemLocation) return true;
            if(_objImageFilename == null || _objImageFilename == "") return true;  // None image is a valid saving option 

            if(!File.Exists(_objImageFilename)) return false;
            try {
                FileInfo fileInfo = new FileInfo(_objImageFilename);
                if (fileInfo == null) return false;

                // For "C:\pics\logo.png" the file is copied to the user data directory as
                // logo.png, replacing any file of that name. The stored name then becomes
                // "logo.png" with the flag set. The copy is skipped only when the combined path
                // equals the stored string exactly.
                string newFilename = System.IO.Path.Combine(EvlerioSystemSettings._user_data_directory, fileInfo.Name);
                if(newFilename != _objImageFilename)
                {
                    if (File.Exists(newFilename)) File.Delete(newFilename);
                    File.Copy(_objImageFilename, newFilename);
                }
                _objImageFilename = fileInfo.Name;         // there is no need to keep the full path because we saved the image in the system directory.
                _objFileSystemLocation = true;
            }
            catch(Exception) {
                EvlerioLogger.Log(EvlerioLogger.LOG_DEBUG, string.Format("EvlerioImage->SaveSystemImageLocation: Error in saving file to system directory \"{0}\"", _objImageFilename));
                return false;
            }
            return true;
        }

        public void UpdateImage()
        {
            if(_objectImage != null && _objImageFilename != null && _objImageFilename != "")
            {
                try
                {
                    PngBitmapDecoder imageSource;
                    
                    // A system-located name goes through the user-image loader, and any other name
                    // goes through the general loader. Only the first frame is shown.
                    if (_objFileSystemLocation) imageSource = EvlerioWindowsUtility.LoadUserImage(_objImageFilename);
                    else    imageSource = EvlerioWindowsUtility.LoadImage(_objImageFilename);

                    if (imageSource != null) _objectImage.Source = imageSource.Frames[0];
                }
                catch (Exception e)
                {
                    // When loading fails or returns null, Source is not assigned, so the
                    // previously shown image stays.
                    EvlerioLogger.Log(EvlerioLogger.LOG_DEBUG, string.Format("EvlerioImage->UpdateImage: Invalid file format \"{0}\"", e.Message));
                }
            }
        }

        public String GetImageFileName()
        {
            return _objImageFilename;
        }

        //
        // Mouse-Properties Functions!
        //
        public override bool LoadPropertyAttributes(EvlerioSystemProperties propertyList)
        {
            if (!base.LoadPropertyAttributes(propertyList))
                return false;

            propertyList.AddProperty(EvlerioPropertyType.OBJECT_IMAGE, _objImageFilename, true, null, null);

            return true;
        }

        public override bool UpdatePropertyAtributes(EvlerioPropertyData propertyData)
        {
            // If the base class accepts the property, only the modified callback fires here, and
            // the image property below is not examined.
            if (base.UpdatePropertyAtributes(propertyData))
            {
                invokeObjectModifiedCallback();
                return true;
            }

            EvlerioPropertyType type = propertyData.GetPropertyType();
            bool result = false;

            switch (type)
            {
                case EvlerioPropertyType.OBJECT_IMAGE :
                    // The new value is treated as an ordinary path, so the flag is cleared. A
                    // previously copied system image goes back to the general loader until
                    // SaveSystemImageLocation runs again.
                    propertyData.GetPropertyData(ref _objImageFilename);
                    _objFileSystemLocation = false;
                    UpdateImage();

                    result = true;
                    break;
                default:
                    result = false;
                    break;
            }

            if (result)
            {
                // Only an accepted image change marks the UI as modified and fires the callback.
                // Unknown property types return false with no side effects.
                MarkUIModified();
                invokeObjectModifiedCallback();
            }

            return result;
        }
    }

}
