/*
 * Holds the address of one DSP parameter (module type, module definition name, permanent module
 * ID, channel, aux and parameter IDs, kept in base-class fields) together with a third-party name
 * for it. Generate3rdPartyControlKey joins those address parts into a dash-separated key.
 * LoadXMLAttribute and UpdateXML read and write the object as a DSP_3RD_PARTY element whose N
 * attribute holds the name. Write3rdPartyData looks the parameter up in a definition cache and
 * emits a fixed-size binary record, but only when a name is set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.XPath;
using Evlerio.ObjectID;
using Evlerio.Utilities;
using Evlerio.EvlerioComponentDefinition;
using Evlerio.GalteRel.Controls;
using System.Linq;

namespace Evlerio.GalteRel.DSPs
{
    public class DSP3rdPartyControl : EvlerioDSPParameterID
    {
        #region members
        public const string XML_DATA_ITEM_NODE  = "DSP_3RD_PARTY";
        private const string XML_3RD_PARTY_NAME = "N";

        public string _3rdPartyName;
        #endregion

        #region Private members
        /// <summary>
        /// Stays null after the default constructor or an XML load until Generate3rdPartyControlKey
        /// runs.
        /// </summary>
        private string _dsp3rdPartyControlKey;
        #endregion

        #region Constructors


        public DSP3rdPartyControl()
        {
        }

        /// <summary>
        /// The six address parts must be copied before the key is built, since the key is formed
        /// from them.
        /// </summary>
        public DSP3rdPartyControl(EvlerioDSPControlID controlID)
        {
            _dspModuleDefName = controlID.GetModuleDefinitionName();
            _dspModulePermID = controlID.GetModulePermID();
            _dspModuleType = controlID.GetModuleType();
            _dspChannelID = controlID.GetChannelID();
            _dspAuxID = controlID.GetAuxID();
            _dspParameterID = controlID.GetParameterID();

            // Create part of the key for this 3rd party control
            Generate3rdPartyControlKey();
        }
        #endregion

        #region API implementation

        /// <summary>
        /// Copies only the name and key into obj; the address fields of obj are left as they were.
        /// </summary>
        public void Clone(DSP3rdPartyControl obj)
        {
            if (obj == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "DSP3rdPartyControl->Clone: Null object passed in");
                return;
            }

            obj._3rdPartyName = _3rdPartyName;
            obj._dsp3rdPartyControlKey = _dsp3rdPartyControlKey;
        }

        public void Cleanup()
        {
        }

        public override void LoadXMLAttribute(XPathNavigator nav)
        {
            base.LoadXMLAttribute(nav);
            _3rdPartyName                                          = nav.GetAttribute(XML_3RD_PARTY_NAME, string.Empty);
        }

        /// <summary>
        /// Appends N="name" after the base attributes, and only when the name is non-empty.
        /// </summary>
        public override void UpdateXMLAttributes(FileStream fs)
        {
            string text = null;

            base.UpdateXMLAttributes(fs);

            if ((_3rdPartyName != null) && (_3rdPartyName != ""))
            {
                text += string.Format(" {0}=\"{1}\"", XML_3RD_PARTY_NAME, _3rdPartyName);
            }

            EvlerioUtility.FileAddText(fs, text);
        }

        /// <summary>
        /// The attributes must be written between the open tag name and the closing bracket, so the
        /// three writes must stay in this order.
        /// </summary>
        public override void UpdateXML(FileStream fs)
        {
            string text = null;
            text        = string.Format("<{0}", XML_DATA_ITEM_NODE);
            EvlerioUtility.FileAddText(fs, text);
            UpdateXMLAttributes(fs);
            text = string.Format("></{0}>\n", XML_DATA_ITEM_NODE);
            EvlerioUtility.FileAddText(fs, text);
        }
        #endregion

        /// <summary>
        /// The stored key is not rebuilt here, so call Generate3rdPartyControlKey afterwards if the
        /// key must reflect the new ID.
        /// </summary>
        public void UpdateModuleID(ushort modID)
        {
            _dspModulePermID = modID;
        }

        public string Get3rdPartyControKey()
        {
            return _dsp3rdPartyControlKey;
        }

        /// <summary>
        /// For example, type 2, definition "EQ", perm ID 5, channel 1, aux 0 and parameter 7 give
        /// "2-EQ-5-1-0-7".
        /// </summary>
        public string Generate3rdPartyControlKey()
        {
            _dsp3rdPartyControlKey = string.Format("{0}-{1}-{2}-{3}-{4}-{5}", _dspModuleType, _dspModuleDefName, _dspModulePermID, _dspChannelID, _dspAuxID, _dspParameterID);

            return _dsp3rdPartyControlKey;
        }

        /// <summary>
        /// Codes 1 to 3 map to names; every other value, including 0, gives "None".
        /// </summary>
        public string GetDataTypeName(byte type)
        {
            switch (type)
            {
                case 1:
                    return "Boolean";
                case 2:
                    return "String";
                case 3:
                    return "Number";
                default:
                    return "None";
            }
        }

        /// <summary>
        /// Writes a 64-byte record (33 name bytes, three single bytes, three definition values and
        /// four address values of 4 bytes each) and advances index by the same count. With no name
        /// it writes nothing and returns true; if the definition is not found it returns false
        /// without writing.
        /// </summary>
        public bool Write3rdPartyData(DSPParameterDefinition[] paramDefsCache, BinaryWriter rdPartyWriter, ref uint index)
        {
            // First find the definition for this parameter again. A bit cumbersome but we never know when
            // a definition may go missing
            var j          = 0;
            var found      = false;
            const int MAX_3RD_PARTY_FIELD_LENGTH = 32;             // For name and string value 
            const int MAX_3RD_PARTY_FIELD_WITH_TERMINATE_LENGTH = MAX_3RD_PARTY_FIELD_LENGTH + 1;
            int k;
            var char3RdList = new char[MAX_3RD_PARTY_FIELD_LENGTH];
            int charLen;

            if ((_3rdPartyName != null) && (_3rdPartyName != ""))
            {
                // The break leaves j on the matching definition, which the writes below rely on.
                for (j = 0; ((!found) && (j < paramDefsCache.Count())); j++)
                {
                    if (_dspParameterID == paramDefsCache[j].GetDefinitionID())
                    {
                        found = true;
                        break;
                    }
                }

                // We can't find the parameter... the device has a server definition mismatch?
                if (!found)
                {
                    return false;
                }

                // Start writing the content here
                charLen = (_3rdPartyName.Length > MAX_3RD_PARTY_FIELD_LENGTH ? MAX_3RD_PARTY_FIELD_LENGTH : _3rdPartyName.Length);
                // Names longer than 32 characters are cut to 32.
                _3rdPartyName.CopyTo(0, char3RdList, 0, charLen);

                // Each character is cast to a byte, keeping only its low 8 bits, and the rest is
                // padded with zeros up to 33 bytes. "Gain", for example, gives 4 bytes then 29
                // zeros, so the last byte is always a zero terminator.
                for (k = 0; k < MAX_3RD_PARTY_FIELD_WITH_TERMINATE_LENGTH; k++)
                {
                    if (k < charLen)
                    {
                        rdPartyWriter.Write((byte)char3RdList[k]);
                    }
                    else
                    {
                        // Write terminant byte
                        rdPartyWriter.Write((byte)0);
                    }
                }
                index += MAX_3RD_PARTY_FIELD_WITH_TERMINATE_LENGTH;

                // Packs flags into one byte: toggle adds 1, increment adds 2, the data type is
                // multiplied by 4, and a module type other than 1 adds 16. Toggle set, increment
                // clear, data type 2 and module type 1 give 1 + 0 + 8 + 0 = 9.
                byte recordControl = (byte)((paramDefsCache[j].GetIsSupport3rdPartyToggle() ? 1 : 0) + 
                                            (paramDefsCache[j].GetIsSupport3rdPartyIncrement() ? 2 : 0) + 
                                            (paramDefsCache[j].Get3rdPartyDataType() * 4) + 
                                            (paramDefsCache[j].GetModType() != 1 ? 16 : 0));
                rdPartyWriter.Write(recordControl);
                index += 1;
                rdPartyWriter.Write(paramDefsCache[j].Get3rdPartyStringType());
                index += 1;
                rdPartyWriter.Write(paramDefsCache[j].GetNumberOfDecimal());
                index += 1;
                // Multiplier, minimum and maximum are each cast to uint and passed through
                // EvlerioUtility.SwapUInt32 before being written.
                rdPartyWriter.Write(EvlerioUtility.SwapUInt32((uint)paramDefsCache[j].GetMultiplier()));
                index += 4;
                rdPartyWriter.Write(EvlerioUtility.SwapUInt32((uint)paramDefsCache[j].GetMinValue()));
                index += 4;
                rdPartyWriter.Write(EvlerioUtility.SwapUInt32((uint)paramDefsCache[j].GetMaxValue()));
                index += 4;

                // The control's own address follows the definition values, in the order permanent
                // module ID, channel, aux, parameter.
                rdPartyWriter.Write(EvlerioUtility.SwapUInt32((uint)_dspModulePermID));
                index += 4;
                rdPartyWriter.Write(EvlerioUtility.SwapUInt32((uint)_dspChannelID));
                index += 4;
                rdPartyWriter.Write(EvlerioUtility.SwapUInt32((uint)_dspAuxID));
                index += 4;
                rdPartyWriter.Write(EvlerioUtility.SwapUInt32((uint)_dspParameterID));
                index += 4;
            }
            return true;
        }
    }
}
