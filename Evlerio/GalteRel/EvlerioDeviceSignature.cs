/*
 * Holds one device's compiled image: _projectPermID, the model name and description, netlist and
 * schematic bytes with their sizes and hashes, and a flat preset block. The data arrives from
 * project XML through LoadXMLAttribute or from a compile through LoadCompiledData. It leaves as
 * attributes of a DEVICE_SIGNATURE element through UpdateXML and UpdateXMLAttributes, or as files
 * through SaveCompiledDataToDevice. Numbers travel as decimal text, strings as they are and byte
 * arrays as Base64, so reader and writer must keep the same names and encodings.
 * SaveCompiledDataToDevice writes whatever the fields hold, so one load path must run before it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.IO;
using System.Xml.XPath;
using Evlerio.Utilities;

// Internal files

namespace Evlerio.GalteRel
{
    public class EvlerioDeviceSignature : EvlerioComponent
    {
        #region XML Tag
        /// <summary>
        /// Element name used by UpdateXML; the other constants are attribute names on that element,
        /// shared by the reader and the writer.
        /// </summary>
        public const string XML_DEVICE_SIGNATURE_NODE = "DEVICE_SIGNATURE";
        private const string XML_PERM_ID = "PERM_ID";
        private const string XML_MODEL = "MODEL";
        private const string XML_MODEL_DESC = "MODEL_DESC";
        private const string XML_NETLIST_SIZE = "NETLIST_SIZE";
        private const string XML_NETLIST_HASH = "NETLIST_HASH";
        private const string XML_NETLIST_DATA = "NETLIST_DATA";
        private const string XML_SCHEMATIC_SIZE = "SCHEMATIC_SIZE";
        private const string XML_SCHEMATIC_HASH = "SCHEMATIC_HASH";
        private const string XML_SCHEMATIC_DATA = "SCHEMATIC_DATA";
        private const string XML_PRESET_DATA = "PRESET_DATA";
        #endregion


        /// <summary>
        /// Always written as PERM_ID, even when 0; it is read back only when the attribute is
        /// non-empty, so an absent one keeps the current value.
        /// </summary>
        private UInt16 _projectPermID;

        private String _model;
        private String _modelDesc;
                
        /// <summary>
        /// Written on every save, but nothing in this class compares it with _netlistData.Length,
        /// and the netlist file always gets the whole array.
        /// </summary>
        private UInt32 _netlistSize;
        private String _netlistHash;
        private byte[] _netlistData;

        private Byte[] _schematicData;
        private String _schematicHash;
        /// <summary>
        /// Number of bytes SaveCompiledDataToDevice takes from _schematicData; a value above the
        /// array length makes that write throw, and the save returns false.
        /// </summary>
        private UInt32 _schematicSize;

        /// <summary>
        /// After LoadCompiledData this holds X_MAX_DEVICE_PRESET slots of X_MAX_PRESET_SIZE bytes,
        /// with slot n starting at n * X_MAX_PRESET_SIZE; loaded from XML, it is whatever the
        /// Base64 decodes to.
        /// </summary>
        private Byte[] _presetData;

        public EvlerioDeviceSignature()
        {
        }

        public override void LoadXML(XPathNavigator nav)
        {
            base.LoadXML(nav);

        }

        public override void LoadXMLAttribute(XPathNavigator nav)
        {
            base.LoadXMLAttribute(nav);

            // GetAttribute returns an empty string, not null, for a missing attribute, so the
            // empty check is what skips it; non-numeric text or a value outside 0..65535 makes
            // Convert.ToUInt16 throw, and nothing here catches that.
            string garbage = nav.GetAttribute(XML_PERM_ID, string.Empty);
            if (garbage != null && garbage != "")
                this._projectPermID = Convert.ToUInt16(garbage);

            this._model = nav.GetAttribute(XML_MODEL, string.Empty);
            this._modelDesc = nav.GetAttribute(XML_MODEL_DESC, string.Empty);

            garbage = nav.GetAttribute(XML_NETLIST_SIZE, string.Empty);
            if (garbage != null && garbage != "")
                this._netlistSize = Convert.ToUInt32(garbage);

            this._netlistHash = nav.GetAttribute(XML_NETLIST_HASH, string.Empty);
            // Only null is checked here, so a missing NETLIST_DATA comes back as an empty string
            // and decodes to a zero-length array instead of leaving the field null; SCHEMATIC_DATA
            // below behaves the same way.
            garbage = nav.GetAttribute(XML_NETLIST_DATA, string.Empty);
            if (garbage != null)
                this._netlistData = Convert.FromBase64String(garbage);

            garbage = nav.GetAttribute(XML_SCHEMATIC_SIZE, string.Empty);
            if (garbage != null && garbage != "")
                this._schematicSize = Convert.ToUInt32(garbage);

            this._schematicHash = nav.GetAttribute(XML_SCHEMATIC_HASH, string.Empty);
            garbage = nav.GetAttribute(XML_SCHEMATIC_DATA, string.Empty);
            if (garbage != null)
                this._schematicData = Convert.FromBase64String(garbage);

            // Unlike the netlist and schematic data, an absent PRESET_DATA is skipped, so a fresh
            // object keeps a null block and an existing one keeps its old bytes.
            garbage = nav.GetAttribute(XML_PRESET_DATA, string.Empty);
            if (garbage != null && garbage != "")
                this._presetData = Convert.FromBase64String(garbage);
        }

        /// <summary>
        /// The '&gt;' that ends the start tag is not written here; everything between the opening
        /// '&lt;DEVICE_SIGNATURE' and the closing tag comes from the base class.
        /// </summary>
        public override void UpdateXML(System.IO.FileStream fs, bool fullPreset = true, bool fullControl = true)
        {
            String textToAppend = String.Format("<{0}", XML_DEVICE_SIGNATURE_NODE);
            EvlerioUtility.FileAddText(fs, textToAppend);

            // append the rest of the xml
            base.UpdateXML(fs, fullPreset, fullControl);

            textToAppend = String.Format("</{0}>\n", XML_DEVICE_SIGNATURE_NODE);
            EvlerioUtility.FileAddText(fs, textToAppend);
        }

        public override void UpdateXMLAttributes(System.IO.FileStream fs)
        {
            // Update base object
            String textToAppend = null;
            // Base attributes come first; the fields below are gathered into one string and
            // appended with a single FileAddText call.
            base.UpdateXMLAttributes(fs);

            // PERM_ID, NETLIST_SIZE and SCHEMATIC_SIZE are always written, strings only when
            // non-empty and byte arrays only when non-null; each pair starts with a space so it
            // follows the previous attribute.
            textToAppend = String.Format(" {0}=\"{1}\"", XML_PERM_ID, this._projectPermID);
            if (this._model != null && this._model != "") textToAppend += String.Format(" {0}=\"{1}\"", XML_MODEL, this._model);
            if (this._modelDesc != null && this._modelDesc != "") textToAppend += String.Format(" {0}=\"{1}\"", XML_MODEL_DESC, this._modelDesc);

            textToAppend += String.Format(" {0}=\"{1}\"", XML_NETLIST_SIZE, this._netlistSize);
            if (this._netlistHash != null && this._netlistHash != "") textToAppend += String.Format(" {0}=\"{1}\"", XML_NETLIST_HASH, this._netlistHash);
            if (this._netlistData != null)
                textToAppend += String.Format(" {0}=\"{1}\"", XML_NETLIST_DATA, Convert.ToBase64String(this._netlistData));

            textToAppend += String.Format(" {0}=\"{1}\"", XML_SCHEMATIC_SIZE, this._schematicSize);
            if (this._schematicHash != null && this._schematicHash != "") textToAppend += String.Format(" {0}=\"{1}\"", XML_SCHEMATIC_HASH, this._schematicHash);
            if (this._schematicData != null)
                textToAppend += String.Format(" {0}=\"{1}\"", XML_SCHEMATIC_DATA, Convert.ToBase64String(this._schematicData));

            if (this._presetData != null)
                textToAppend += String.Format(" {0}=\"{1}\"", XML_PRESET_DATA, Convert.ToBase64String(this._presetData));

            EvlerioUtility.FileAddText(fs, textToAppend);
        }

        public void LoadCompiledData(UInt32 netlistSize, String netlistHash, byte[] netlistData, UInt32 schematicSize, String schematicHash, Byte[] schematicData, Byte[][] presetData)
        {
            this._netlistSize = netlistSize;
            this._netlistHash = netlistHash;
            this._netlistData = netlistData;

            this._schematicSize = schematicSize;
            this._schematicHash = schematicHash;
            this._schematicData = schematicData;

            // The block is reallocated only when it is missing or has the wrong length; a new one
            // is all zeros, while a reused one keeps its earlier bytes wherever the loop below
            // does not write.
            if (this._presetData == null || this._presetData.Length != EvlerioConstant.X_MAX_DEVICE_PRESET * EvlerioConstant.X_MAX_PRESET_SIZE) this._presetData = new Byte[EvlerioConstant.X_MAX_DEVICE_PRESET * EvlerioConstant.X_MAX_PRESET_SIZE];

            // A presetData that is null or has any count other than X_MAX_DEVICE_PRESET is ignored
            // as a whole, leaving the block as prepared above.
            if (presetData != null && presetData.Count() == EvlerioConstant.X_MAX_DEVICE_PRESET)
            {
                for (int n = 0; n < EvlerioConstant.X_MAX_DEVICE_PRESET; n++)
                {
                    // Example: preset n = 2 is copied to offset 2 * X_MAX_PRESET_SIZE; a shorter
                    // array leaves the rest of its slot as it was.
                    int start = n * EvlerioConstant.X_MAX_PRESET_SIZE;
                    if (presetData[n] != null)
                    {
                        presetData[n].CopyTo(this._presetData, start);
                    }
                    else
                    {
                        // Set the preset to empty
                        for (int i = 0; i < EvlerioConstant.X_MAX_PRESET_SIZE; i++)
                        {
                            // A null entry marks its slot empty with 0xFF, the same byte
                            // SaveCompiledDataToDevice writes when the whole block is null.
                            this._presetData[start + i] = 0xFF;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes netlist, schematic, preset and 3rd party config into per-device files in the user system directory,
        /// each first to a temp file and then moved into place. Returns false when a write fails,
        /// leaving earlier files already replaced.
        /// </summary>
        public bool SaveCompiledDataToDevice(UInt64 deviceID)
        {
            // Example: deviceID 42 gives temp_42, then 42NetlistData.dat, 42Schematic.xml,
            // 42Preset.dat and 42rdParty.dat, each appended straight to _user_system_directory
            // with no separator added.
            string filetemp = EvlerioSystemSettings._user_system_directory + "temp_" + deviceID;

            // Save the netlist
            if(File.Exists(filetemp)) File.Delete(filetemp);
            FileStream stream;
            
            try
            {
                stream = File.Open(filetemp, FileMode.Create);
                // Writes the whole netlist array; a null _netlistData throws here, and the catch
                // turns that into a logged false.
                stream.Write(this._netlistData, 0, this._netlistData.Length);
                stream.Close();
            }
            catch (Exception)
            {
                EvlerioLogger.Log(2, "EvlerioDeviceSignature->SaveCompiledDataToDevice: Cannot write netlist data to file");
                return false;
            }
            string fileNetlist = EvlerioSystemSettings._user_system_directory + deviceID + "NetlistData.dat";
            if (File.Exists(fileNetlist)) File.Delete(fileNetlist);
            File.Move(filetemp, fileNetlist);
            if (File.Exists(filetemp)) File.Delete(filetemp);

            // Save the schematics
            try
            {
                stream = File.Open(filetemp, FileMode.Create);
                // Writes _schematicSize bytes rather than the array length, so any bytes past that
                // size are left out of Schematic.xml.
                stream.Write(this._schematicData, 0, (int)this._schematicSize);
                stream.Close();
            }
            catch (Exception)
            {
                EvlerioLogger.Log(2, "EvlerioDeviceSignature->SaveCompiledDataToDevice: Cannot write schematic data to file");
                return false;
            }
            string fileSchematic = EvlerioSystemSettings._user_system_directory + deviceID + "Schematic.xml";
            if (File.Exists(fileSchematic)) File.Delete(fileSchematic);
            File.Move(filetemp, fileSchematic);
            if (File.Exists(filetemp)) File.Delete(filetemp);

            // Save the preset
            try
            {
                stream = File.Open(filetemp, FileMode.Create);
                // A non-null block is written at its own length, which is the full preset size
                // after LoadCompiledData but may be any length after loading from XML.
                if (this._presetData != null)
                {
                    stream.Write(this._presetData, 0, this._presetData.Length);
                }
                else
                {
                    // Fill the preset completely as 0xFF
                    int p_size = EvlerioConstant.X_MAX_DEVICE_PRESET * EvlerioConstant.X_MAX_PRESET_SIZE;
                    for (int n = 0; n < p_size; n++)
                    {
                        stream.WriteByte(0xFF);
                    }
                }
                stream.Close();
            }
            catch (Exception)
            {
                EvlerioLogger.Log(2, "EvlerioDeviceSignature->SaveCompiledDataToDevice: Cannot write preset data to file");
                return false;
            }
            string filePreset = EvlerioSystemSettings._user_system_directory + deviceID + "Preset.dat";
            if (File.Exists(filePreset)) File.Delete(filePreset);
            File.Move(filetemp, filePreset);

            // Save the 3rd party config: the signature holds none, so it is the empty table
            // (control count 0, the rest 0xFF) that the device load requires
            try
            {
                stream = File.Open(filetemp, FileMode.Create);
                stream.WriteByte(0x00);
                // The loop starts at 1 because the 0x00 byte is already written, which makes the
                // file exactly NETLIST_PARAM_ARRAY_SIZE bytes long.
                for (int n = 1; n < EvlerioConstant.NETLIST_PARAM_ARRAY_SIZE; n++)
                {
                    stream.WriteByte(0xFF);
                }
                stream.Close();
            }
            catch (Exception)
            {
                EvlerioLogger.Log(2, "EvlerioDeviceSignature->SaveCompiledDataToDevice: Cannot write 3rd party data to file");
                return false;
            }
            string file3rdParty = EvlerioSystemSettings._user_system_directory + deviceID + "rdParty.dat";
            if (File.Exists(file3rdParty)) File.Delete(file3rdParty);
            File.Move(filetemp, file3rdParty);

            return true;
        }

        #region Encapsulation
        public UInt16 GetProjectPermID()
        {
            return this._projectPermID;
        }

        public String GetModelName()
        {
            return this._model;
        }

        public String GetModelDescription()
        {
            return this._modelDesc;
        }

        public UInt32 GetNetlistSize()
        {
            return this._netlistSize;
        }

        public String GetNetlistHash()
        {
            return this._netlistHash;
        }

        public UInt32 GetSchematicSize()
        {
            return this._schematicSize;
        }

        public String GetSchematicHash()
        {
            return this._schematicHash;
        }

        /// <summary>
        /// There are no setters for the netlist data or for the schematic and preset fields; they
        /// change only through LoadXMLAttribute and LoadCompiledData.
        /// </summary>
        public void SetProjectPermID(UInt16 id)
        {
            this._projectPermID = id;
        }
        public void SetModelName(String model)
        {
            this._model = model;
        }
        public void SetModelDescription(String model)
        {
            this._modelDesc = model;
        }
        public void SetNetlistSize(UInt32 size)
        {
            this._netlistSize = size;
        }
        public void SetNetlistHash(String hash)
        {
            this._netlistHash = hash;
        }
        #endregion
    }
}
