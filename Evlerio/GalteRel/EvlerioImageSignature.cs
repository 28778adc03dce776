using System;
using System.Linq;
using System.Xml.XPath;
using System.IO;

using Evlerio.Utilities;

namespace Evlerio.GalteRel
{
    /// <summary>
    /// In Class EvlerioImageSignature: A component that holds a signature image and its data
    /// </summary>
    public class EvlerioImageSignature : EvlerioComponent
    {
        /// <summary>
        /// XML node string
        /// </summary>
        public const string XML_IMAGE_SIGNATURE_NODE = "IMAGE_SIGNATURE";

        private const string XML_IMAGE_NAME = "IMAGE_NAME";
        private const string XML_IMAGE_SIZE = "IMAGE_SIZE";
        private const string XML_IMAGE_DATA = "IMAGE_DATA";

        private string _imageName;
        private uint _imageSize;
        private byte[] _imageData;

        /// <summary>
        /// Constructor of EvlerioImageSignature
        /// </summary>
        public EvlerioImageSignature()
            : base()
        {
        }


        #region Overloaded methods
        /// <summary>
        /// Overloaded method of EvlerioComponent: Load XML definitions for the object
        /// </summary>
        public override void LoadXML(XPathNavigator nav)
        {
            // Load the base class XML call and then my own (like added derived class member)
            base.LoadXML(nav);

        }

        /// <summary>
        /// Overloaded method of EvlerioComponent: Load XML attributes for the object
        /// </summary>
        public override void LoadXMLAttribute(XPathNavigator nav)
        {
            // Load the base class XML call and then my own (like added derived class member)
            base.LoadXMLAttribute(nav);

            // The image size is only overwritten when the attribute has text; otherwise the
            // earlier value stays.
            _imageName = nav.GetAttribute(XML_IMAGE_NAME, string.Empty);

            string value = nav.GetAttribute(XML_IMAGE_SIZE, string.Empty);
            if (value != null && value != "")
            {
                _imageSize = Convert.ToUInt32(value);
            }

            // A present but empty data attribute decodes to an empty array, and SaveImageFile then
            // logs that there is no data. Malformed base64 throws out of this method.
            value = nav.GetAttribute(XML_IMAGE_DATA, string.Empty);
            if (value != null)
            {
                _imageData = Convert.FromBase64String(value);
            }

            // Save the image data to user system directory
            SaveImageFile();
        }

        /// <summary>
        /// Overloaded method of EvlerioComponent: Update XMLs for the object
        /// </summary>
        public override void UpdateXML(FileStream fs, bool fullPreset, bool fullControl)
        {
            // The tag is left open for the attributes that base.UpdateXML writes through
            // UpdateXMLAttributes.
            string header = string.Format("<{0}", XML_IMAGE_SIGNATURE_NODE);
            EvlerioUtility.FileAddText(fs, header);

            base.UpdateXML(fs, fullPreset, fullControl);

            header = string.Format("</{0}>\n", XML_IMAGE_SIGNATURE_NODE);
            EvlerioUtility.FileAddText(fs, header);
        }

        /// <summary>
        /// Overloaded method of EvlerioComponent: Update XML attribute for the object
        /// </summary>
        /// <param name="fs">The file stream to write the header in</param>
        public override void UpdateXMLAttributes(FileStream fs)
        {
            string header = null;

            // Load the base class XML call and then my own (like added derived class member)
            base.UpdateXMLAttributes(fs);

            header = string.Format(" {0}=\"{1}\"", XML_IMAGE_NAME, System.Security.SecurityElement.Escape(_imageName));
            header += string.Format(" {0}=\"{1}\"", XML_IMAGE_SIZE, _imageSize);
            // The data attribute is left out when there is no image, and LoadXMLAttribute then
            // leaves _imageData unset.
            if (_imageData != null)
            {
                header += string.Format(" {0}=\"{1}\"", XML_IMAGE_DATA, Convert.ToBase64String(_imageData));
            }
            EvlerioUtility.FileAddText(fs, header);
        }
        #endregion

        /// <summary>
        /// Load image file from user system directory
        /// </summary>
        /// <param name="imageName"> Image file to be loaded </param>
        public void LoadCompiledData(string imageName)
        {
            // Fields are reset first so a missing or unreadable file leaves an empty signature
            // rather than old data.
            _imageName = imageName;
            _imageSize = 0;
            _imageData = null;

            try
            {
                FileInfo fi = new FileInfo(imageName);
                if (fi != null)
                {
                    // Only the file name part is used; the image is always read from the user data
                    // directory, whatever folder imageName points to.
                    string sourcefile = Path.Combine(EvlerioSystemSettings._user_data_directory, fi.Name);

                    if (File.Exists(sourcefile))	// Check file exist
                    {
                        // Open the file and read it
                        FileStream fs = File.Open(sourcefile, FileMode.Open);
                        _imageSize = Convert.ToUInt32(fs.Length);
                        if (_imageSize > 0)
                        {
                            _imageData = new byte[_imageSize];
                            fs.Read(_imageData, 0, (int)_imageSize);
                        }
                        fs.Close();
                    }
                }
            }
            catch (Exception ex)															// File does not exist or corrupted
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, string.Format("{0}->{1}: Error Getting image file: {2}", "EvlerioImageSignature", "LoadCompiledData", ex.Message));
                _imageSize = 0;
                _imageData = null;
            }
        }

        /// <summary>
        /// Write the image file to device, the file name will be changed to deviceID + imageName
        /// </summary>
        /// <param name="deviceID"> The parent device ID </param>
        /// <returns>True if successfuly save to device, false if save failed</returns>
        /// 


        #region Class Methods
        public bool SaveCompiledDataToDevice(ulong deviceID)
        {
            FileStream fsTemp;
            // The data is written to a temporary file and then moved, so the final device file
            // appears only once the write has finished.
            string destfileTemp = EvlerioSystemSettings._user_system_directory + "temp_" + deviceID;
            if (File.Exists(destfileTemp))					// Check file exist
            {
                File.Delete(destfileTemp);
            }

            try
            {
                fsTemp = File.Open(destfileTemp, FileMode.Create);
                fsTemp.Write(_imageData, 0, _imageData.Length);
                fsTemp.Close();
            }
            catch (Exception)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioImageSignature->"
                                + "SaveCompiledDataToDevice: Cannot write image data to file");
                return false;
            }

            // The device ID and the bare image name are joined with no separator: device 12 with
            // "logo.bmp" gives "12logo.bmp".
            string destfile = EvlerioSystemSettings._user_system_directory + deviceID + Path.GetFileName(_imageName);

            if (File.Exists(destfile))					// Check file exist
            {
                File.Delete(destfile);
            }

            File.Move(destfileTemp, destfile);

            return true;
        }

        /// <summary>
        /// Save the image file data into user data directory as copy from XML
        /// </summary>
        public void SaveImageFile()
        {
            // Nothing is written unless both the data and the recorded size are non-zero.
            if (_imageData == null || _imageData.Length <= 0 || _imageSize <= 0)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, string.Format("{0}->{1}: No image data to save.", "EvlerioImage", "SaveImageFile"));
                return;
            }

            try
            {
                FileInfo fi = new FileInfo(_imageName);
                if (fi == null)
                {
                    return;
                }

                // The file is written under its bare name into the user data directory, matching
                // where LoadCompiledData reads it from.
                string destfile = Path.Combine(EvlerioSystemSettings._user_data_directory, fi.Name);

                if (File.Exists(destfile))					// Check file exist
                {
                    File.Delete(destfile);
                }

                FileStream fsDes = File.Open(destfile, FileMode.Create);
                fsDes.Write(_imageData, 0, _imageData.Length);
                fsDes.Close();
            }
            catch (Exception)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, string.Format("{0}->{1}: Error in saving file to system directory \"{2}\"", "EvlerioImage", "SaveImageFile", _imageName));
            }
        }
        #endregion
    	
        
        /// <summary>
        /// Get the image name
        /// </summary>
        /// <returns> The image name </returns>
        public string GetImageName()
        {
            return _imageName;
        }

        /// <summary>
        /// Get the image size
        /// </summary>
        /// <returns> The image size </returns>
        public uint GetImageSize()
        {
            return _imageSize;
        }

        /////////////////////////////////////////////////////////
        // Setter methods
        public void SetImageName(string name)
        {
            _imageName = name;
        }

        public void SetImageSize(uint size)
        {
            _imageSize = size;
        }
    }
}
