/*
 * Serializes and parses the fixed 1024-byte device information block that follows the CPUPayload
 * header, and moves its values to and from an EvlerioDeviceID. ReadByteArray and WriteByteArray
 * each handle the base class first and then walk the fields in one fixed order, so the two methods
 * must list the same fields in the same order with the same widths. LoadMessage copies values out
 * of a device ID into the fields before a write, and ReadFromMessage pushes fields decoded from a
 * stream back into a device ID. Text fields travel as fixed-width char arrays, zero padded on
 * write and cut at the first zero or at a char above 252 on read.
 */
using System;
using System.IO;
using Evlerio.Network;
using Evlerio.ObjectID;
using Evlerio.Utilities;

namespace Evlerio.Messaging
{
    public class CPUDeviceInfoPayload : CPUPayload
    {
        /// <summary>
        /// Byte count this class adds to the base size. It equals the sum of every field width read
        /// and written below (2 + 32 + 16 + 8×8 + 6 + 4 + 4 + 4 + 32 + 3 + 2 + 2 + 2 + 13 + 13 + 1
        /// + 824 = 1024) when each char takes one byte, so changing any field width means changing
        /// this value too.
        /// </summary>
        private const UInt16 MESS_PAYLOAD_DEVICE_INFO_SIZE = 1024;
        /// <summary>
        /// Char width of the model name field on the read side; the write side sizes the same field
        /// with X_MAX_DEVICE_NAME, which has the same value 32.
        /// </summary>
        private const int CPU_DEVICE_NAME_SIZE = 32;
        private const int CPU_VERSION_NUMBER_SIZE = 16;
        /// <summary>
        /// Char width of each of the eight password fields, 64 chars in all on the wire.
        /// </summary>
        public const int X_MAX_PASSWORD_NAME = 8;
        public const int X_MAX_DEVICE_NAME = 32;
        /// <summary>
        /// Filler width chosen so the block adds up to MESS_PAYLOAD_DEVICE_INFO_SIZE; shrinking or
        /// growing any other field needs a matching change here.
        /// </summary>
        private const int CPU_DUMMY_INFO_SIZE = 824;
        #region Public classes

        /// <summary>
        /// These widths fix how many bytes each loop in ReadByteArray and WriteByteArray moves.
        /// LoadMessage replaces the arrays with the ones the device ID returns, and WriteByteArray
        /// indexes them up to these widths, so replacement arrays must be at least this long for a
        /// write to succeed.
        /// </summary>
        protected byte[] _cpuAnalogInfo = new byte[2];
        protected byte[] _cpuMacAddress = new byte[6];
        protected byte[] _cpuIPAddress = new byte[4];
        protected byte[] _cpuGateway = new byte[4];
        protected byte[] _cpuSubnetMask = new byte[4];
        protected byte[] _cpuFrontPanelInfo = new byte[2];
        protected byte[] _dante1IPAddress = new byte[4];
        protected byte[] _dante1Gateway = new byte[4];
        protected byte[] _dante1SubnetMask = new byte[4];
        protected byte[] _dante2IPAddress = new byte[4];
        protected byte[] _dante2Gateway = new byte[4];
        protected byte[] _dante2SubnetMask = new byte[4];
        protected byte[] _cpuDummy = new byte[CPU_DUMMY_INFO_SIZE];

        /// <summary>
        /// Decoded text fields. They are null on a fresh instance until LoadMessage or
        /// ReadByteArray sets them; WriteByteArray sends an all-zero field for null.
        /// </summary>
        protected string _cpuModelName;
        protected string _cpuVersionNumber;
        protected string _cpuPassword0;
        protected string _cpuPassword1;
        protected string _cpuPassword2;
        protected string _cpuPassword3;
        protected string _cpuPassword4;
        protected string _cpuPassword5;
        protected string _cpuPassword6;
        protected string _cpuPassword7;
        protected string _cpuDeviceName;

        /// <summary>
        /// Single-byte flags and codes on the wire. ReadFromMessage maps the DHCP and uninitialized
        /// bytes to bool with any nonzero value meaning true.
        /// </summary>
        protected byte _cpuDHCP;
        protected byte _cpuLastRecalledPreset;
        protected byte _cpuDeviceUnInitialized;
        /// <summary>
        /// Travels as two bytes and passes through EvlerioUtility.SwapUInt16 on both the read and
        /// the write path, keeping the two directions symmetric.
        /// </summary>
        protected UInt16 _cpuDeviceBootID;
        protected byte _cpuDeviceUpgradeErrorCode;
        protected byte _cpuDeviceDSPStatus;
        protected byte _dante1DHCP;
        protected byte _dante2DHCP;
        protected byte _consoleApp;
        #endregion

        #region Constructors and Destructor
        public CPUDeviceInfoPayload()
        {
            // _cpuCommand is inherited from CPUPayload; every new instance starts with the
            // read-device-info request command value.
            _cpuCommand = (ushort)CPUPayloadCommand.CPU_READ_DEVICE_INFO_REQUEST;
        }
        #endregion

        #region Public functions
        public override UInt32 CalculateMessageSize()
        {
            UInt32 messageSize;

            // The total is the base size plus the fixed 1024-byte block and does not depend on
            // string contents, since text fields are always padded or cut to their widths.
            messageSize = base.CalculateMessageSize();
            messageSize += MESS_PAYLOAD_DEVICE_INFO_SIZE;
            return messageSize;
        }

        /// <summary>
        /// Reads the block in exactly the order WriteByteArray writes it. It returns false only
        /// when the base read fails; exceptions thrown by the reader, for example on a short
        /// stream, are not caught here.
        /// </summary>
        public override bool ReadByteArray(BinaryReader reader)
        {
            int loop;

            char[] tempModelName = new char[CPU_DEVICE_NAME_SIZE];
            char[] tempVersionNumber = new char[CPU_VERSION_NUMBER_SIZE];
            char[] tempPassword0 = new char[X_MAX_PASSWORD_NAME];
            char[] tempPassword1 = new char[X_MAX_PASSWORD_NAME];
            char[] tempPassword2 = new char[X_MAX_PASSWORD_NAME];
            char[] tempPassword3 = new char[X_MAX_PASSWORD_NAME];
            char[] tempPassword4 = new char[X_MAX_PASSWORD_NAME];
            char[] tempPassword5 = new char[X_MAX_PASSWORD_NAME];
            char[] tempPassword6 = new char[X_MAX_PASSWORD_NAME];
            char[] tempPassword7 = new char[X_MAX_PASSWORD_NAME];
            char[] tempCPUDeviceName = new char[X_MAX_DEVICE_NAME];

            // read the message base class
            if (!base.ReadByteArray(reader))
            {
                // Logs and stops before touching any field of this class, so all fields keep their
                // previous values.
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Calling the read byte function of base class CPUPayload fails.");
                return false;
            }

            // read all the class's member variables
            for (loop = 0; loop < 2; loop++)
                _cpuAnalogInfo[loop] = reader.ReadByte();

            // ReadChars decodes with the reader's encoding, so this field consumes
            // CPU_DEVICE_NAME_SIZE bytes only when that encoding maps each char to one byte.
            // Turning the char arrays into strings waits until every field has been read.
            tempModelName = reader.ReadChars(CPU_DEVICE_NAME_SIZE);
            tempVersionNumber = reader.ReadChars(CPU_VERSION_NUMBER_SIZE);
            tempPassword0 = reader.ReadChars(X_MAX_PASSWORD_NAME);
            tempPassword1 = reader.ReadChars(X_MAX_PASSWORD_NAME);
            tempPassword2 = reader.ReadChars(X_MAX_PASSWORD_NAME);
            tempPassword3 = reader.ReadChars(X_MAX_PASSWORD_NAME);
            tempPassword4 = reader.ReadChars(X_MAX_PASSWORD_NAME);
            tempPassword5 = reader.ReadChars(X_MAX_PASSWORD_NAME);
            tempPassword6 = reader.ReadChars(X_MAX_PASSWORD_NAME);
            tempPassword7 = reader.ReadChars(X_MAX_PASSWORD_NAME);

            // Network bytes are stored in stream order with no conversion.
            for (loop = 0; loop < 6; loop++)
                _cpuMacAddress[loop] = reader.ReadByte();

            for (loop = 0; loop < 4; loop++)
                _cpuIPAddress[loop] = reader.ReadByte();

            for (loop = 0; loop < 4; loop++)
                _cpuGateway[loop] = reader.ReadByte();

            for (loop = 0; loop < 4; loop++)
                _cpuSubnetMask[loop] = reader.ReadByte();

            // The device name comes after the network bytes rather than next to the model name;
            // WriteByteArray must keep the same position.
            tempCPUDeviceName = reader.ReadChars(X_MAX_DEVICE_NAME);

            _cpuDHCP = reader.ReadByte();
            _cpuLastRecalledPreset = reader.ReadByte();
            _cpuDeviceUnInitialized = reader.ReadByte();
            // The swap is applied after reading, matching the same call made before writing the
            // boot ID.
            _cpuDeviceBootID = EvlerioUtility.SwapUInt16(reader.ReadUInt16());
            for (loop = 0; loop < 2; loop++)
                _cpuFrontPanelInfo[loop] = reader.ReadByte();

            _cpuDeviceUpgradeErrorCode = reader.ReadByte();

            _cpuDeviceDSPStatus = reader.ReadByte();

            for (loop = 0; loop < 4; loop++)
                _dante1IPAddress[loop] = reader.ReadByte();

            for (loop = 0; loop < 4; loop++)
                _dante1Gateway[loop] = reader.ReadByte();

            for (loop = 0; loop < 4; loop++)
                _dante1SubnetMask[loop] = reader.ReadByte();

            _dante1DHCP = reader.ReadByte();

            for (loop = 0; loop < 4; loop++)
                _dante2IPAddress[loop] = reader.ReadByte();

            for (loop = 0; loop < 4; loop++)
                _dante2Gateway[loop] = reader.ReadByte();

            for (loop = 0; loop < 4; loop++)
                _dante2SubnetMask[loop] = reader.ReadByte();

            _dante2DHCP = reader.ReadByte();

            _consoleApp = reader.ReadByte();

            // The filler is kept so that a later WriteByteArray sends it back unchanged.
            for (loop = 0; loop < CPU_DUMMY_INFO_SIZE; loop++)
                _cpuDummy[loop] = reader.ReadByte();


            // Decode the Char arrays into strings
            for (loop = 0; loop < CPU_DEVICE_NAME_SIZE; loop++)
                if ((tempModelName[loop] == 0) || (tempModelName[loop] > 252))
                    break;
            // The loop above leaves loop at the index of the first zero or char above 252, or at
            // the full width when neither occurs. For example 'A','B','C',0,... gives loop 3 and
            // the name "ABC", and a 32-char name with no terminator keeps all 32 chars.
            _cpuModelName = new string(tempModelName, 0, loop);

            for (loop = 0; loop < CPU_VERSION_NUMBER_SIZE; loop++)
                if ((tempVersionNumber[loop] == 0) || (tempVersionNumber[loop] > 252))
                    break;
            _cpuVersionNumber = new string(tempVersionNumber, 0, loop);

            for (loop = 0; loop < X_MAX_PASSWORD_NAME; loop++)
                if ((tempPassword0[loop] == 0) || (tempPassword0[loop] > 252))
                    break;
            // Each password is cut the same way within its 8 chars; an all-zero field yields an
            // empty string, not null.
            _cpuPassword0 = new string(tempPassword0, 0, loop);

            for (loop = 0; loop < X_MAX_PASSWORD_NAME; loop++)
                if ((tempPassword1[loop] == 0) || (tempPassword1[loop] > 252))
                    break;
            _cpuPassword1 = new string(tempPassword1, 0, loop);

            for (loop = 0; loop < X_MAX_PASSWORD_NAME; loop++)
                if ((tempPassword2[loop] == 0) || (tempPassword2[loop] > 252))
                    break;
            _cpuPassword2 = new string(tempPassword2, 0, loop);

            for (loop = 0; loop < X_MAX_PASSWORD_NAME; loop++)
                if ((tempPassword3[loop] == 0) || (tempPassword3[loop] > 252))
                    break;
            _cpuPassword3 = new string(tempPassword3, 0, loop);

            for (loop = 0; loop < X_MAX_PASSWORD_NAME; loop++)
                if ((tempPassword4[loop] == 0) || (tempPassword4[loop] > 252))
                    break;
            _cpuPassword4 = new string(tempPassword4, 0, loop);

            for (loop = 0; loop < X_MAX_PASSWORD_NAME; loop++)
                if ((tempPassword5[loop] == 0) || (tempPassword5[loop] > 252))
                    break;
            _cpuPassword5 = new string(tempPassword5, 0, loop);

            for (loop = 0; loop < X_MAX_PASSWORD_NAME; loop++)
                if ((tempPassword6[loop] == 0) || (tempPassword6[loop] > 252))
                    break;
            _cpuPassword6 = new string(tempPassword6, 0, loop);

            for (loop = 0; loop < X_MAX_PASSWORD_NAME; loop++)
                if ((tempPassword7[loop] == 0) || (tempPassword7[loop] > 252))
                    break;
            _cpuPassword7 = new string(tempPassword7, 0, loop);

            for (loop = 0; loop < X_MAX_DEVICE_NAME; loop++)
                if ((tempCPUDeviceName[loop] == 0) || (tempCPUDeviceName[loop] > 252))
                    break;
            // After this line every text field is a non-null string, possibly empty.
            _cpuDeviceName = new string(tempCPUDeviceName, 0, loop);
            // Success here only means the base read succeeded and nothing threw; field contents
            // are not checked.
            return true;
        }

        /// <summary>
        /// Writes the base header, then this block in the same order ReadByteArray reads it. It
        /// returns false only when the base write fails.
        /// </summary>
        public override bool WriteByteArray(BinaryWriter writer)
        {
            int loop;
            int minLength;
            // Temporary arrays start all zero, which supplies the padding after a shorter string.
            // The model name is sized with X_MAX_DEVICE_NAME here and CPU_DEVICE_NAME_SIZE on
            // read; both are 32.
            char[] tempModelName = new char[X_MAX_DEVICE_NAME];
            char[] tempVersionNumber = new char[CPU_VERSION_NUMBER_SIZE];
            char[] tempPassword0 = new char[X_MAX_PASSWORD_NAME];
            char[] tempPassword1 = new char[X_MAX_PASSWORD_NAME];
            char[] tempPassword2 = new char[X_MAX_PASSWORD_NAME];
            char[] tempPassword3 = new char[X_MAX_PASSWORD_NAME];
            char[] tempPassword4 = new char[X_MAX_PASSWORD_NAME];
            char[] tempPassword5 = new char[X_MAX_PASSWORD_NAME];
            char[] tempPassword6 = new char[X_MAX_PASSWORD_NAME];
            char[] tempPassword7 = new char[X_MAX_PASSWORD_NAME];
            char[] tempCPUDeviceName = new char[X_MAX_DEVICE_NAME];

            if (!base.WriteByteArray(writer))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Calling the write byte function of base class CPUPayload fails.");
                return false;
            }

            // Character conversion begins here
            if (_cpuModelName != null)
            {
                // At most the field width is copied, so a longer string is cut without any error.
                // For example, a 40-char model name sends only its first 32 chars, and on
                // read-back it returns as those 32 chars because no terminator follows.
                minLength = (_cpuModelName.Length > X_MAX_DEVICE_NAME ? X_MAX_DEVICE_NAME : _cpuModelName.Length);
                _cpuModelName.CopyTo(0, tempModelName, 0, minLength);
                // We will not explicitly NULL terminate it
            }
            else
                tempModelName[0] = '\0';

            if (_cpuVersionNumber != null)
            {
                // A version string of 10 chars is followed by 6 zero chars, which the reader
                // treats as the end of the text.
                minLength = (_cpuVersionNumber.Length > CPU_VERSION_NUMBER_SIZE ? CPU_VERSION_NUMBER_SIZE : _cpuVersionNumber.Length);
                _cpuVersionNumber.CopyTo(0, tempVersionNumber, 0, minLength);
            }
            else
                tempVersionNumber[0] = '\0';

            if (_cpuPassword0 != null)
            {
                // Passwords longer than 8 chars lose their tail; a 5-char password is sent with 3
                // zero chars after it.
                minLength = (_cpuPassword0.Length > X_MAX_PASSWORD_NAME ? X_MAX_PASSWORD_NAME : _cpuPassword0.Length);
                _cpuPassword0.CopyTo(0, tempPassword0, 0, minLength);
            }
            else
                tempPassword0[0] = '\0';

            if (_cpuPassword1 != null)
            {
                minLength = (_cpuPassword1.Length > X_MAX_PASSWORD_NAME ? X_MAX_PASSWORD_NAME : _cpuPassword1.Length);
                _cpuPassword1.CopyTo(0, tempPassword1, 0, minLength);
            }
            else
                tempPassword1[0] = '\0';

            if (_cpuPassword2 != null)
            {
                minLength = (_cpuPassword2.Length > X_MAX_PASSWORD_NAME ? X_MAX_PASSWORD_NAME : _cpuPassword2.Length);
                _cpuPassword2.CopyTo(0, tempPassword2, 0, minLength);
            }
            else
                tempPassword2[0] = '\0';

            if (_cpuPassword3 != null)
            {
                minLength = (_cpuPassword3.Length > X_MAX_PASSWORD_NAME ? X_MAX_PASSWORD_NAME : _cpuPassword3.Length);
                _cpuPassword3.CopyTo(0, tempPassword3, 0, minLength);
            }
            else
                tempPassword3[0] = '\0';

            if (_cpuPassword4 != null)
            {
                minLength = (_cpuPassword4.Length > X_MAX_PASSWORD_NAME ? X_MAX_PASSWORD_NAME : _cpuPassword4.Length);
                _cpuPassword4.CopyTo(0, tempPassword4, 0, minLength);
            }
            else
                tempPassword4[0] = '\0';

            if (_cpuPassword5 != null)
            {
                minLength = (_cpuPassword5.Length > X_MAX_PASSWORD_NAME ? X_MAX_PASSWORD_NAME : _cpuPassword5.Length);
                _cpuPassword5.CopyTo(0, tempPassword5, 0, minLength);
            }
            else
                tempPassword5[0] = '\0';

            if (_cpuPassword6 != null)
            {
                minLength = (_cpuPassword6.Length > X_MAX_PASSWORD_NAME ? X_MAX_PASSWORD_NAME : _cpuPassword6.Length);
                _cpuPassword6.CopyTo(0, tempPassword6, 0, minLength);
            }
            else
                tempPassword6[0] = '\0';

            if (_cpuPassword7 != null)
            {
                minLength = (_cpuPassword7.Length > X_MAX_PASSWORD_NAME ? X_MAX_PASSWORD_NAME : _cpuPassword7.Length);
                _cpuPassword7.CopyTo(0, tempPassword7, 0, minLength);
            }
            else
                tempPassword7[0] = '\0';

            if (_cpuDeviceName != null)
            {
                // The device name is cut to X_MAX_DEVICE_NAME chars like the model name.
                minLength = (_cpuDeviceName.Length > X_MAX_DEVICE_NAME ? X_MAX_DEVICE_NAME : _cpuDeviceName.Length);
                _cpuDeviceName.CopyTo(0, tempCPUDeviceName, 0, minLength);
            }
            else
                tempCPUDeviceName[0] = '\0';

            // Character conversion ends here

            // write all the class's member variables
            for (loop = 0; loop < 2; loop++)
                writer.Write(_cpuAnalogInfo[loop]);

            // BinaryWriter.Write(char[]) encodes with the writer's encoding, so the bytes sent
            // match the field widths only for an encoding with one byte per char.
            writer.Write(tempModelName);
            writer.Write(tempVersionNumber);
            writer.Write(tempPassword0);
            writer.Write(tempPassword1);
            writer.Write(tempPassword2);
            writer.Write(tempPassword3);
            writer.Write(tempPassword4);
            writer.Write(tempPassword5);
            writer.Write(tempPassword6);
            writer.Write(tempPassword7);

            for (loop = 0; loop < 6; loop++)
                writer.Write(_cpuMacAddress[loop]);

            for (loop = 0; loop < 4; loop++)
                writer.Write(_cpuIPAddress[loop]);

            for (loop = 0; loop < 4; loop++)
                writer.Write(_cpuGateway[loop]);

            for (loop = 0; loop < 4; loop++)
                writer.Write(_cpuSubnetMask[loop]);

            writer.Write(tempCPUDeviceName);

            // Last recalled preset and uninitialized state are not filled by LoadMessage. They
            // carry values from an earlier ReadByteArray, or zero on a fresh instance.
            writer.Write(_cpuDHCP);
            writer.Write(_cpuLastRecalledPreset);
            writer.Write(_cpuDeviceUnInitialized);

            // Swapped before writing so the bytes match what ReadByteArray swaps back.
            writer.Write(EvlerioUtility.SwapUInt16(_cpuDeviceBootID));

            for (loop = 0; loop < 2; loop++)
                writer.Write(_cpuFrontPanelInfo[loop]);

            writer.Write(_cpuDeviceUpgradeErrorCode);

            writer.Write(_cpuDeviceDSPStatus);

            for (loop = 0; loop < 4; loop++)
                writer.Write(_dante1IPAddress[loop]);

            for (loop = 0; loop < 4; loop++)
                writer.Write(_dante1Gateway[loop]);

            for (loop = 0; loop < 4; loop++)
                writer.Write(_dante1SubnetMask[loop]);

            writer.Write(_dante1DHCP);

            for (loop = 0; loop < 4; loop++)
                writer.Write(_dante2IPAddress[loop]);

            for (loop = 0; loop < 4; loop++)
                writer.Write(_dante2Gateway[loop]);

            for (loop = 0; loop < 4; loop++)
                writer.Write(_dante2SubnetMask[loop]);

            writer.Write(_dante2DHCP);

            writer.Write(_consoleApp);

            // The filler is all zero unless an earlier ReadByteArray filled it, because neither
            // LoadMessage nor ReadFromMessage touches it.
            for (loop = 0; loop < CPU_DUMMY_INFO_SIZE; loop++)
                writer.Write(_cpuDummy[loop]);

            return true;
        }

        /// <summary>
        /// Runs the base load and then, only when deviceID is not null, sets every field from it.
        /// With a null deviceID the fields keep their values. Array fields take whatever arrays the
        /// getters return.
        /// </summary>
        public override void LoadMessage(EvlerioDeviceID deviceID, EvlerioDSPParameterID paramID, int value)
        {
            base.LoadMessage(deviceID, paramID, value);

            if (deviceID != null)
            {
                this._cpuDeviceName = deviceID.GetDeviceName();
                this._cpuAnalogInfo = deviceID.GetDeviceAnalogInfo();
                this._cpuFrontPanelInfo = deviceID.GetDeviceFrontPanelInfo();
                this._cpuModelName = deviceID.GetDeviceModelName();
                this._cpuVersionNumber = deviceID.GetDeviceVersion();
                this._cpuMacAddress = deviceID.GetDeviceMac();
                this._cpuIPAddress = deviceID.GetDeviceIp();
                this._cpuSubnetMask = deviceID.GetDeviceSubnetMask();
                this._cpuGateway = deviceID.GetDeviceGateway();
                // Convert.ToByte turns the DHCP result into a byte; ReadFromMessage later reads
                // any nonzero byte back as true.
                this._cpuDHCP = Convert.ToByte(deviceID.GetDeviceDHCP());
                // The boot ID is stored as is here; the byte swap happens only when writing and
                // reading.
                this._cpuDeviceBootID = deviceID.GetDeviceBootID();
                this._cpuPassword0 = deviceID.GetPassword0();
                this._cpuPassword1 = deviceID.GetPassword1();
                this._cpuPassword2 = deviceID.GetPassword2();
                this._cpuPassword3 = deviceID.GetPassword3();
                this._cpuPassword4 = deviceID.GetPassword4();
                this._cpuPassword5 = deviceID.GetPassword5();
                this._cpuPassword6 = deviceID.GetPassword6();
                this._cpuPassword7 = deviceID.GetPassword7();
                this._cpuDeviceUpgradeErrorCode = deviceID.GetDeviceUpgradeErrorCode();
                this._cpuDeviceDSPStatus = deviceID.GetDeviceDSPStatus();
                this._dante1IPAddress = deviceID.GetDanteIp_1();
                this._dante1Gateway = deviceID.GetDanteGateway_1();
                this._dante1SubnetMask = deviceID.GetDanteSubnetMask_1();
                this._dante1DHCP = Convert.ToByte(deviceID.GetDanteDHCP_1());
                this._dante2IPAddress = deviceID.GetDanteIp_2();
                this._dante2Gateway = deviceID.GetDanteGateway_2();
                this._dante2SubnetMask = deviceID.GetDanteSubnetMask_2();
                this._dante2DHCP = Convert.ToByte(deviceID.GetDanteDHCP_2());
                this._consoleApp = deviceID.GetConsoleApp();
            }
        }

        /// <summary>
        /// Runs the base call and, when deviceID is not null, pushes every field into it. The
        /// values reflect whichever of ReadByteArray or LoadMessage ran last.
        /// </summary>
        public override int ReadFromMessage(EvlerioDeviceID deviceID, EvlerioDSPParameterID paramID)
        {
            base.ReadFromMessage(deviceID, paramID);

            if (deviceID != null)
            {
                deviceID.SetDeviceName(this._cpuDeviceName);
                deviceID.SetDeviceAnalogInfo(this._cpuAnalogInfo);
                deviceID.SetDeviceFrontPanelInfo(this._cpuFrontPanelInfo);
                deviceID.SetDeviceModelName(this._cpuModelName);
                deviceID.SetDeviceVersion(this._cpuVersionNumber);
                deviceID.SetDevicePassword0(this._cpuPassword0);
                deviceID.SetDevicePassword1(this._cpuPassword1);
                deviceID.SetDevicePassword2(this._cpuPassword2);
                deviceID.SetDevicePassword3(this._cpuPassword3);
                deviceID.SetDevicePassword4(this._cpuPassword4);
                deviceID.SetDevicePassword5(this._cpuPassword5);
                deviceID.SetDevicePassword6(this._cpuPassword6);
                deviceID.SetDevicePassword7(this._cpuPassword7);
                deviceID.SetDeviceMac(this._cpuMacAddress);
                deviceID.SetDeviceIp(this._cpuIPAddress);
                deviceID.SetDeviceSubnetMask(this._cpuSubnetMask);
                deviceID.SetDeviceGateway(this._cpuGateway);
                // Any nonzero byte maps to true, so both 1 and 255 mean enabled; the two Dante
                // DHCP flags below follow the same rule.
                deviceID.SetDeviceDHCP((this._cpuDHCP == 0 ? false : true));
                // These two values reach the device ID here even though LoadMessage never sets
                // them, so they come from the stream or stay zero.
                deviceID.SetDeviceUnInitialized((this._cpuDeviceUnInitialized == 0 ? false : true));
                deviceID.SetDeviceBootID(this._cpuDeviceBootID);
                deviceID.SetDeviceLastRecalledPreset(this._cpuLastRecalledPreset);
                deviceID.SetDeviceUpgradeErrorCode(this._cpuDeviceUpgradeErrorCode);
                deviceID.SetDeviceDSPStatus(this._cpuDeviceDSPStatus);
                deviceID.SetDanteIp_1(this._dante1IPAddress);
                deviceID.SetDanteGateway_1(this._dante1Gateway);
                deviceID.SetDanteSubnetMask_1(this._dante1SubnetMask);
                deviceID.SetDanteDHCP_1((this._dante1DHCP == 0 ? false : true));
                deviceID.SetDanteIp_2(this._dante2IPAddress);
                deviceID.SetDanteGateway_2(this._dante2Gateway);
                deviceID.SetDanteSubnetMask_2(this._dante2SubnetMask);
                deviceID.SetDanteDHCP_2((this._dante2DHCP == 0 ? false : true));
                deviceID.SetConsoleApp(this._consoleApp);
            }
            // The base call's result is discarded and 0 is always returned, including when
            // deviceID is null.
            return 0;
        }
        #endregion
    }
}
