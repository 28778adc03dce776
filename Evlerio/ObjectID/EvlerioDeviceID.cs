/*
 * Holds the identity and settings of one Ethernet device: a 64-bit ID paired with a MAC address,
 * name, version and model strings, eight password strings, the device's own IPv4 settings, two
 * Dante IPv4 blocks, and several status bytes. Values enter through setters that copy array
 * contents into fixed-size arrays owned by the object, and that log and ignore input of the wrong
 * length. Getters return those same array instances. SetDeviceMac recomputes the ID from the MAC,
 * and SetDeviceID hands the ID and the MAC buffer to EvlerioUtility, so the two are updated
 * together. IsTheSame and IsTheSameNetwork compare objects field by field, while DeviceCopy and
 * DeviceNetworkCopy copy the matching field sets directly without going through the setters.
 */
using System;
using Evlerio.Utilities;

namespace Evlerio.ObjectID
{
    /**
     * Base class for Ethernet device identification
     */
    public class EvlerioDeviceID
    {
        #region Protected data

        /// <summary>
        /// Two-byte blocks stay zero-filled until their setters copy in exactly two bytes; the
        /// array instances themselves are never replaced, so references handed out by the getters
        /// stay live.
        /// </summary>
        protected byte[]							_deviceAnalogInfo = new byte[2];
        protected byte[]							_deviceFrontPanelInfo = new byte[2];

        /// <summary>
        /// The 64-bit identifier is kept paired with _deviceMac: SetDeviceMac recomputes it from
        /// the MAC, and SetDeviceID passes it along with the MAC array to
        /// EvlerioUtility.ULongToMacAddress.
        /// </summary>
        protected ulong								_deviceID;
        protected string							_deviceModelName;
        /// <summary>
        /// IsTheSame compares this flag and DeviceCopy copies it, but no public getter or setter in
        /// this class touches it.
        /// </summary>
        protected bool								_deviceIsVirtual;
        protected string							_deviceName;
        protected string							_deviceVersion;
        /// <summary>
        /// Any UInt16 is stored as given, and IsTheSame treats a differing value as a different
        /// device.
        /// </summary>
        protected UInt16							_deviceLastRecalledPreset;

        /// <summary>
        /// The eight password slots are independent, each with its own numbered getter and setter;
        /// IsTheSame treats null and empty as the same value, and DeviceCopy duplicates them as new
        /// string instances.
        /// </summary>
        protected string							_devicePassword0;
        protected string							_devicePassword1;
        protected string							_devicePassword2;
        protected string							_devicePassword3;
        protected string							_devicePassword4;
        protected string							_devicePassword5;
        protected string							_devicePassword6;
        protected string							_devicePassword7;

        /// <summary>
        /// Device IPv4 settings hold one byte per dotted-quad octet, and all are zero until set.
        /// </summary>
        protected byte[]							_deviceIp = new byte[4];
        /// <summary>
        /// The MAC starts as six 0xff bytes, so a fresh object reports FF:FF:FF:FF:FF:FF until a
        /// setter or a copy writes into this buffer.
        /// </summary>
        protected byte[]							_deviceMac = new byte[] {0xff, 0xff, 0xff, 0xff, 0xff, 0xff };
        protected byte[]							_deviceGateway = new byte[4];
        protected byte[]							_deviceSubnetMask = new byte[4];
        /// <summary>
        /// Both flags start false and the boot ID starts at zero.
        /// </summary>
        protected bool								_deviceDHCP = false;
        protected bool								_deviceUnInitialized = false;
        protected UInt16							_deviceBootID = 0;

        /// <summary>
        /// The first Dante interface's IPv4 settings use the same layout as the device settings
        /// above, and their setters validate them to four bytes.
        /// </summary>
        protected byte[]							_danteIp_1 = new byte[4];
        protected byte[]							_danteGateway_1 = new byte[4];
        protected byte[]							_danteSubnetMask_1 = new byte[4];
        protected bool								_danteDHCP_1 = false;

        /// <summary>
        /// The second Dante interface has the same layout and rules as the first but its own
        /// arrays, so the two interfaces never share storage.
        /// </summary>
        protected byte[]							_danteIp_2 = new byte[4];
        protected byte[]							_danteGateway_2 = new byte[4];
        protected byte[]							_danteSubnetMask_2 = new byte[4];
        protected bool								_danteDHCP_2 = false;
        /// <summary>
        /// Defaults to NEUCONSOLE_APP; SetConsoleApp stores any byte without checking it against
        /// the two console constants.
        /// </summary>
        protected byte								_consoleApp = NEUCONSOLE_APP;

        /// <summary>
        /// The status bytes start at the UPGRADE_OK and DSP_OK constants, and their setters accept
        /// any byte.
        /// </summary>
        protected byte								_deviceUpgradeErrorCode = UPGRADE_OK;
        protected byte								_deviceDSPStatus = DSP_OK;

        /// <summary>
        /// The DNS address, NTP flag and time zone have non-virtual setters, and IsTheSame,
        /// DeviceCopy and DeviceNetworkCopy neither compare nor copy them.
        /// </summary>
        protected byte[]							_dnsIp = new byte[4];
        protected bool								_ntpEnabled;
        protected string							_timezone;
        /// <summary>
        /// Within this class these constants serve only as field defaults; DSP_ERROR and
        /// SOLAROCONSOLE_APP are not referenced by any code shown here.
        /// </summary>
        public const byte							UPGRADE_OK = 255;
        public const byte							DSP_OK = 1;
        public const byte							DSP_ERROR = 0;
        public const byte							NEUCONSOLE_APP = 0;
        public const byte							SOLAROCONSOLE_APP = 1;
        #endregion	// Protected data

        #region Construction
        /**
         * Default Constructor
         */
        public EvlerioDeviceID()
        {

        }

        #endregion	// Construction

        #region Public Gets

        /**
         * Get device ID set in this object
         *
         * @return 64 Bit ID
         */
        public ulong GetDeviceID() { return _deviceID; }

        /// <summary>
        /// Returns the internal two-byte array itself, not a copy, so writes through the returned
        /// reference change this object and affect IsTheSame and DeviceCopy.
        /// </summary>
        public byte[] GetDeviceAnalogInfo() { return _deviceAnalogInfo; }

        public byte[] GetDeviceFrontPanelInfo() { return _deviceFrontPanelInfo; }

        /**
         * Get device name set in this object
         *
         * @return a device name
         */
        public string GetDeviceName() { return _deviceName; }
        
        /**
         * Get device version set in this object
         *
         * @return a device version
         */
        public string GetDeviceVersion() { return _deviceVersion; }

        /**
         * Get device model name set in this object
         *
         * @return a device model
         */
        public string GetDeviceModelName() { return _deviceModelName; }

        public UInt16 GetDeviceLastRecalledPreset() { return _deviceLastRecalledPreset; }

        /**
         * Get password 0
         */
        public string	GetPassword0() { return _devicePassword0; }

        /**
         * Get password 1
         */
        public string	GetPassword1() { return _devicePassword1; }

        /**
         * Get password 2
         */
        public string	GetPassword2() { return _devicePassword2; }

        /**
         * Get password 3
         */
        public string	GetPassword3() { return _devicePassword3; }

        /**
         * Get password 4
         */
        public string	GetPassword4() { return _devicePassword4; }

        /**
         * Get password 5
         */
        public string	GetPassword5() { return _devicePassword5; }

        /**
         * Get password 6
         */
        public string	GetPassword6() { return _devicePassword6; }

        /**
         * Get password 7
         */
        public string	GetPassword7() { return _devicePassword7; }

        /**
         * Get Mac address
         *
         * @return a 6 byte array unsigned byte array
         */
        public byte[] GetDeviceMac() { return _deviceMac; }

        /**
         * Get IP address
         *
         * @return a 4 byte array for IP number
         */
        public byte[] GetDeviceIp() { return _deviceIp; }

        /**
         * Get gateway
         *
         * @return a 4 byte array for IP number
         */
        public byte[] GetDeviceGateway() { return _deviceGateway; }

        /// <summary>
        /// Like the other array getters, this returns the live four-byte array; SetDeviceSubnetMask
        /// later overwrites its contents in place, so a reference a caller already holds reflects
        /// the change.
        /// </summary>
        public byte[] GetDeviceSubnetMask() { return _deviceSubnetMask; }

        public bool GetDeviceDHCP() { return _deviceDHCP; }

        /**
         * Get Dante IP address
         *
         * @return a 4 byte array for IP number
         */
        public byte[] GetDanteIp_1() { return _danteIp_1; }

        /**
         * Get Dante gateway
         *
         * @return a 4 byte array for IP number
         */
        public byte[] GetDanteGateway_1() { return _danteGateway_1; }

        /// <summary>
        /// The Dante getters likewise hand out the object's own arrays rather than copies.
        /// </summary>
        public byte[] GetDanteSubnetMask_1() { return _danteSubnetMask_1;} 

        public bool GetDanteDHCP_1() { return _danteDHCP_1; }

        /**
         * Get Dante IP address
         *
         * @return a 4 byte array for IP number
         */
        public byte[] GetDanteIp_2() { return _danteIp_2; }

        /**
         * Get Dante gateway
         *
         * @return a 4 byte array for IP number
         */
        public byte[] GetDanteGateway_2() { return _danteGateway_2; }

        public byte[] GetDanteSubnetMask_2() { return _danteSubnetMask_2; }

        public bool GetDanteDHCP_2() { return _danteDHCP_2; }

        /// <summary>
        /// Returns the raw byte, which may differ from both console constants because the setter
        /// does not restrict it.
        /// </summary>
        public byte GetConsoleApp() { return _consoleApp; }

        public bool GetDeviceUnInitialized() { return _deviceUnInitialized; }

        public UInt16 GetDeviceBootID() { return _deviceBootID; }

        public byte GetDeviceUpgradeErrorCode() { return _deviceUpgradeErrorCode; }

        public byte GetDeviceDSPStatus() { return _deviceDSPStatus; }

        public byte[] GetDNSIP() { return _dnsIp; }

        /// <summary>
        /// Can return null, since _timezone has no initializer and SetTimeZone stores null as
        /// given.
        /// </summary>
        public string GetTimeZone() { return _timezone; }
        public bool GetDeviceNTPEnabled() { return _ntpEnabled; }
        #endregion // Public Gets
        #region Public Sets
        /**
         * Sets device Id
         *
         * @param id
         */
        public virtual void SetDeviceID( ulong id ) { 
            // The ID is stored first and then handed, with the existing MAC array, to the utility;
            // the array is not replaced, so references from GetDeviceMac point at the same buffer
            // the utility receives.
            _deviceID = id; 
            EvlerioUtility.ULongToMacAddress(_deviceID, _deviceMac);
        }

        /// <summary>
        /// Accepts exactly two bytes; null or any other length is logged and ignored, leaving the
        /// previous values in place, so a three-byte array changes nothing.
        /// </summary>
        public virtual void SetDeviceAnalogInfo(byte[] info)
        {
            if ((info == null) || (info.Length != 2))
            {
                EvlerioLogger.Log(2, "EvlerioDeviceID->SetDeviceAnalogInfo: Null Device Analog Info");
                return;
            }

            // Copies element by element into the existing array rather than keeping the caller's
            // array, so later changes to info do not reach this object.
            for (int i = 0; i < 2; i++)
            {
                _deviceAnalogInfo[i] = info[i];
            }
        }

        /// <summary>
        /// Uses the same two-byte rule and element-wise copy as SetDeviceAnalogInfo.
        /// </summary>
        public virtual void SetDeviceFrontPanelInfo(byte[] info)
        {
            if ((info == null) || (info.Length != 2))
            {
                EvlerioLogger.Log(2, "EvlerioDeviceID->SetDeviceFrontPanelInfo: Null Device Front Panel Info");
                return;
            }

            for (int i = 0; i < 2; i++)
            {
                _deviceFrontPanelInfo[i] = info[i];
            }
        }

        /// <summary>
        /// Stored by reference with no checks; null is allowed, and IsTheSame then treats it as
        /// equal to an empty name.
        /// </summary>
        public virtual void SetDeviceName(string name)
        {
            _deviceName = name;
        }

        public virtual void SetDeviceVersion(string version)
        {
            _deviceVersion = version;
        }

        public virtual void SetDeviceModelName(string modelName)
        {
            _deviceModelName = modelName;
        }

        public virtual void SetDeviceLastRecalledPreset(UInt16 preset)
        {
            _deviceLastRecalledPreset = preset;
        }

        public virtual void SetDeviceUnInitialized(bool unInit)
        {
            _deviceUnInitialized = unInit;
        }

        public virtual void SetDeviceBootID(UInt16 bootID)
        {
            _deviceBootID = bootID;
        }


        /// <summary>
        /// Passwords are stored as given, null included, with no length or content checks.
        /// </summary>
        public virtual void SetDevicePassword0(string password)
        {
            _devicePassword0 = password;
        }

        public virtual void SetDevicePassword1(string password)
        {
            _devicePassword1 = password;
        }

        public virtual void SetDevicePassword2(string password)
        {
            _devicePassword2 = password;
        }

        public virtual void SetDevicePassword3(string password)
        {
            _devicePassword3 = password;
        }

        public virtual void SetDevicePassword4(string password)
        {
            _devicePassword4 = password;
        }

        public virtual void SetDevicePassword5(string password)
        {
            _devicePassword5 = password;
        }

        public virtual void SetDevicePassword6(string password)
        {
            _devicePassword6 = password;
        }

        public virtual void SetDevicePassword7(string password)
        {
            _devicePassword7 = password;
        }


        /**
         * Set device Mac
         *
         * @param mac
         */
        public virtual void SetDeviceMac(byte[] mac)
        {
            // Exactly six bytes are required; a null or wrongly sized array is logged and leaves
            // both the MAC and _deviceID untouched.
            if ( (mac == null) || (mac.Length != 6) ) {
                EvlerioLogger.Log(2, "EvlerioDeviceID->SetDeviceMac: Null Device Mac address");
                return;
            }

            // Copies into the existing buffer so that references obtained from GetDeviceMac see
            // the new address.
            for (int i = 0; i < 6; i++) {
                _deviceMac[i] = mac[i];
            }

            // Recomputes the ID from the just-copied MAC, overwriting any value set earlier by
            // SetDeviceID; calling SetDeviceID afterwards replaces the ID again, so the last of
            // the two calls decides the ID.
            _deviceID = EvlerioUtility.MacAddressToULong( _deviceMac);
        }

        /**
         * Set device IP
         *
         * @param ip
         */
        public virtual void SetDeviceIp(byte[] ip)
        {
            // The IP setters all take exactly four bytes; anything else is logged and the old
            // address is kept.
            if ( (ip == null) || (ip.Length != 4) ) {
                EvlerioLogger.Log(2, "EvlerioDeviceID->SetDeviceIp: Null Device IP address");
                return;
            }

            for (int i = 0; i < 4; i++) {
                _deviceIp[i] = ip[i];
            }
        }

        /**
         * Set device gateway
         *
         * @param ip
         */
        public virtual void SetDeviceGateway(byte[] ip)
        {
            if ( (ip == null) || (ip.Length != 4) ) {
                EvlerioLogger.Log(2, "EvlerioDeviceID->SetDeviceGateway: Null Device IP address");
                return;
            }

            for (int i = 0; i < 4; i++) {
                _deviceGateway[i] = ip[i];
            }
        }

        /// <summary>
        /// Follows the same rule as SetDeviceIp: {255,255,255,0} is copied byte for byte, while a
        /// five-byte array is logged and ignored.
        /// </summary>
        public virtual void SetDeviceSubnetMask(byte[] ip)
        {
            if ( (ip == null) || (ip.Length != 4) ) {
                EvlerioLogger.Log(2, "EvlerioDeviceID->SetDeviceSubnetMask: Null Device IP address");
                return;
            }

            for (int i = 0; i < 4; i++) {
                _deviceSubnetMask[i] = ip[i];
            }
        }

        /// <summary>
        /// The DHCP flag is stored independently of the address fields; turning it on does not
        /// clear the stored address, gateway or mask.
        /// </summary>
        public virtual void SetDeviceDHCP(bool dhcp)
        {
            _deviceDHCP = dhcp;
        }

        /// <summary>
        /// The Dante setters repeat the device rules for the first interface: exactly four bytes or
        /// no change, copied into the existing arrays.
        /// </summary>
        public virtual void SetDanteIp_1(byte[] ip)
        {
            if ((ip == null) || (ip.Length != 4))
            {
                EvlerioLogger.Log(2, "EvlerioDeviceID->SetDanteIp_1: Null Dante IP address");
                return;
            }

            for (int i = 0; i < 4; i++)
            {
                _danteIp_1[i] = ip[i];
            }
        }

        public virtual void SetDanteGateway_1(byte[] ip)
        {
            if ((ip == null) || (ip.Length != 4))
            {
                EvlerioLogger.Log(2, "EvlerioDeviceID->SetDanteGateway_1: Null Dante IP address");
                return;
            }

            for (int i = 0; i < 4; i++)
            {
                _danteGateway_1[i] = ip[i];
            }
        }

        public virtual void SetDanteSubnetMask_1(byte[] ip)
        {
            if ((ip == null) || (ip.Length != 4))
            {
                EvlerioLogger.Log(2, "EvlerioDeviceID->SetDanteSubnetMask_1: Null Dante IP address");
                return;
            }

            for (int i = 0; i < 4; i++)
            {
                _danteSubnetMask_1[i] = ip[i];
            }
        }

        public virtual void SetDanteDHCP_1(bool dhcp)
        {
            _danteDHCP_1 = dhcp;
        }

        /// <summary>
        /// The second-interface setters follow the same four-byte rule and write only the _2
        /// fields.
        /// </summary>
        public virtual void SetDanteIp_2(byte[] ip)
        {
            if ((ip == null) || (ip.Length != 4))
            {
                EvlerioLogger.Log(2, "EvlerioDeviceID->SetDanteIp_2: Null Dante IP address");
                return;
            }

            for (int i = 0; i < 4; i++)
            {
                _danteIp_2[i] = ip[i];
            }
        }

        public virtual void SetDanteGateway_2(byte[] ip)
        {
            if ((ip == null) || (ip.Length != 4))
            {
                EvlerioLogger.Log(2, "EvlerioDeviceID->SetDanteGateway_2: Null Dante IP address");
                return;
            }

            for (int i = 0; i < 4; i++)
            {
                _danteGateway_2[i] = ip[i];
            }
        }

        public virtual void SetDanteSubnetMask_2(byte[] ip)
        {
            if ((ip == null) || (ip.Length != 4))
            {
                EvlerioLogger.Log(2, "EvlerioDeviceID->SetDanteSubnetMask_2: Null Dante IP address");
                return;
            }

            for (int i = 0; i < 4; i++)
            {
                _danteSubnetMask_2[i] = ip[i];
            }
        }

        public virtual void SetDanteDHCP_2(bool dhcp)
        {
            _danteDHCP_2 = dhcp;
        }

        /// <summary>
        /// No range check is made: any byte is stored, including values that match neither console
        /// constant.
        /// </summary>
        public virtual void SetConsoleApp(byte app)
        {
            _consoleApp = app;
        }

        /// <summary>
        /// Any byte is stored, as in SetDeviceDSPStatus below.
        /// </summary>
        public virtual void SetDeviceUpgradeErrorCode(byte code)
        {
            _deviceUpgradeErrorCode = code;
        }

        public virtual void SetDeviceDSPStatus(byte status)
        {
            _deviceDSPStatus = status;
        }

        /// <summary>
        /// Unlike the other address setters, this one has no length check or log and is not
        /// virtual; otherwise it copies the first four elements, so {10,0,0,1,9} stores 10.0.0.1.
        /// </summary>
        public void SetDNSIP(byte[] ip)
        {
            for (int i = 0; i < 4; i++) {
                // The null test is made for each element, so a null argument yields four zero
                // bytes rather than an exception.
                _dnsIp[i] = (ip == null) ? (byte)0 : ip[i];
            }
        }

        public void SetTimeZone(string timezone)
        {
            _timezone = timezone;
        }

        public void SetDeviceNTPEnabled(bool enable)
        {
            _ntpEnabled = enable;
        }
        #endregion // Public Sets

        #region Utilities

        /// <summary>
        /// Compares only the 64-bit ID; names, addresses and status are ignored.
        /// </summary>
        public bool IsTheSame(ulong id)	{ return (id == _deviceID); }

        /// <summary>
        /// Full equality check that returns false at the first differing field, covering every
        /// field except the DNS address, NTP flag and time zone.
        /// </summary>
        public bool IsTheSame(EvlerioDeviceID deviceID)
        {
            // A null argument is never treated as the same device.
            if (deviceID == null) { return false; }

            if (_deviceID != deviceID._deviceID) { return false; }

            // The three string checks together treat null and empty as equal and otherwise require
            // identical text: null vs "" passes all three, "A" vs null fails the third, and "A" vs
            // "B" fails the first.
            if ((_deviceName != null) && (deviceID._deviceName != null) && (_deviceName != deviceID._deviceName)) { return false; }
            if (((_deviceName == null) || (_deviceName == "")) && ((deviceID._deviceName != null) && (deviceID._deviceName != ""))) { return false; }
            if (((_deviceName != null) && (_deviceName != "")) && ((deviceID._deviceName == null) || (deviceID._deviceName == ""))) { return false; }

            // The version uses the same null-equals-empty rule as the name.
            if ((_deviceVersion != null) && (deviceID._deviceVersion != null) && (_deviceVersion != deviceID._deviceVersion)) { return false; }
            if (((_deviceVersion == null) || (_deviceVersion == "")) && ((deviceID._deviceVersion != null) && (deviceID._deviceVersion != ""))) { return false; }
            if (((_deviceVersion != null) && (_deviceVersion != "")) && ((deviceID._deviceVersion == null) || (deviceID._deviceVersion == ""))) { return false; }

            // The model name uses the same rule.
            if ((_deviceModelName != null) && (deviceID._deviceModelName != null) && (_deviceModelName != deviceID._deviceModelName)) { return false; }
            if (((_deviceModelName == null) || (_deviceModelName == "")) && ((deviceID._deviceModelName != null) && (deviceID._deviceModelName != ""))) { return false; }
            if (((_deviceModelName != null) && (_deviceModelName != "")) && ((deviceID._deviceModelName == null) || (deviceID._deviceModelName == ""))) { return false; }
            
            if (_deviceIsVirtual != deviceID._deviceIsVirtual) { return false; }

            if ( _deviceLastRecalledPreset != deviceID._deviceLastRecalledPreset) { return false; }

            // Each of the eight passwords uses the same three-step rule, so a slot never set
            // matches a slot set to "". The != operator on strings compares ordinally and is
            // case-sensitive, so "abc" and "ABC" differ.
            if ((_devicePassword0 != null) && (deviceID._devicePassword0 != null) && (_devicePassword0 != deviceID._devicePassword0)) { return false; }
            if (((_devicePassword0 == null) || (_devicePassword0 == "")) && ((deviceID._devicePassword0 != null) && (deviceID._devicePassword0 != ""))) { return false; }
            if (((_devicePassword0 != null) && (_devicePassword0 != "")) && ((deviceID._devicePassword0 == null) || (deviceID._devicePassword0 == ""))) { return false; }

            if ((_devicePassword1 != null) && (deviceID._devicePassword1 != null) && (_devicePassword1 != deviceID._devicePassword1)) { return false; }
            if (((_devicePassword1 == null) || (_devicePassword1 == "")) && ((deviceID._devicePassword1 != null) && (deviceID._devicePassword1 != ""))) { return false; }
            if (((_devicePassword1 != null) && (_devicePassword1 != "")) && ((deviceID._devicePassword1 == null) || (deviceID._devicePassword1 == ""))) { return false; }

            if ((_devicePassword2 != null) && (deviceID._devicePassword2 != null) && (_devicePassword2 != deviceID._devicePassword2)) { return false; }
            if (((_devicePassword2 == null) || (_devicePassword2 == "")) && ((deviceID._devicePassword2 != null) && (deviceID._devicePassword2 != ""))) { return false; }
            if (((_devicePassword2 != null) && (_devicePassword2 != "")) && ((deviceID._devicePassword2 == null) || (deviceID._devicePassword2 == ""))) { return false; }

            if ((_devicePassword3 != null) && (deviceID._devicePassword3 != null) && (_devicePassword3 != deviceID._devicePassword3)) { return false; }
            if (((_devicePassword3 == null) || (_devicePassword3 == "")) && ((deviceID._devicePassword3 != null) && (deviceID._devicePassword3 != ""))) { return false; }
            if (((_devicePassword3 != null) && (_devicePassword3 != "")) && ((deviceID._devicePassword3 == null) || (deviceID._devicePassword3 == ""))) { return false; }

            if ((_devicePassword4 != null) && (deviceID._devicePassword4 != null) && (_devicePassword4 != deviceID._devicePassword4)) { return false; }
            if (((_devicePassword4 == null) || (_devicePassword4 == "")) && ((deviceID._devicePassword4 != null) && (deviceID._devicePassword4 != ""))) { return false; }
            if (((_devicePassword4 != null) && (_devicePassword4 != "")) && ((deviceID._devicePassword4 == null) || (deviceID._devicePassword4 == ""))) { return false; }

            if ((_devicePassword5 != null) && (deviceID._devicePassword5 != null) && (_devicePassword5 != deviceID._devicePassword5)) { return false; }
            if (((_devicePassword5 == null) || (_devicePassword5 == "")) && ((deviceID._devicePassword5 != null) && (deviceID._devicePassword5 != ""))) { return false; }
            if (((_devicePassword5 != null) && (_devicePassword5 != "")) && ((deviceID._devicePassword5 == null) || (deviceID._devicePassword5 == ""))) { return false; }

            if ((_devicePassword6 != null) && (deviceID._devicePassword6 != null) && (_devicePassword6 != deviceID._devicePassword6)) { return false; }
            if (((_devicePassword6 == null) || (_devicePassword6 == "")) && ((deviceID._devicePassword6 != null) && (deviceID._devicePassword6 != ""))) { return false; }
            if (((_devicePassword6 != null) && (_devicePassword6 != "")) && ((deviceID._devicePassword6 == null) || (deviceID._devicePassword6 == ""))) { return false; }

            if ((_devicePassword7 != null) && (deviceID._devicePassword7 != null) && (_devicePassword7 != deviceID._devicePassword7)) { return false; }
            if (((_devicePassword7 == null) || (_devicePassword7 == "")) && ((deviceID._devicePassword7 != null) && (deviceID._devicePassword7 != ""))) { return false; }
            if (((_devicePassword7 != null) && (_devicePassword7 != "")) && ((deviceID._devicePassword7 == null) || (deviceID._devicePassword7 == ""))) { return false; }

            // Array fields are compared element by element over their fixed lengths, which relies
            // on both objects keeping the array sizes set by the field initializers.
            for (int i = 0; i < 2; i++)
            {
                if (_deviceAnalogInfo[i] != deviceID._deviceAnalogInfo[i]) { return false; }
            }

            for (int i = 0; i < 2; i++)
            {
                if (_deviceFrontPanelInfo[i] != deviceID._deviceFrontPanelInfo[i]) { return false; }
            }

            for (int i = 0; i < 4; i++) {
                if (_deviceIp[i] != deviceID._deviceIp[i]) { return false; }
            }

            // The MAC is compared in addition to _deviceID even though SetDeviceMac derives the ID
            // from it, so two objects with equal IDs but different MAC buffers still differ.
            for (int i = 0; i < 6; i++) {
                if (_deviceMac[i] != deviceID._deviceMac[i]) { return false; }
            }

            for (int i = 0; i < 4; i++) {
                if (_deviceGateway[i] != deviceID._deviceGateway[i]) { return false; }
            }

            for (int i = 0; i < 4; i++)
            {
                if (_deviceSubnetMask[i] != deviceID._deviceSubnetMask[i]) { return false; }
            }

            if (_deviceDHCP != deviceID._deviceDHCP) { return false; }

            // Both Dante interfaces are compared in full, including their DHCP flags.
            for (int i = 0; i < 4; i++)
            {
                if (_danteIp_1[i] != deviceID._danteIp_1[i]) { return false; }
            }

            for (int i = 0; i < 4; i++)
            {
                if (_danteGateway_1[i] != deviceID._danteGateway_1[i]) { return false; }
            }

            for (int i = 0; i < 4; i++)
            {
                if (_danteSubnetMask_1[i] != deviceID._danteSubnetMask_1[i]) { return false; }
            }

            if (_danteDHCP_1 != deviceID._danteDHCP_1) { return false; }

            for (int i = 0; i < 4; i++)
            {
                if (_danteIp_2[i] != deviceID._danteIp_2[i]) { return false; }
            }

            for (int i = 0; i < 4; i++)
            {
                if (_danteGateway_2[i] != deviceID._danteGateway_2[i]) { return false; }
            }

            for (int i = 0; i < 4; i++)
            {
                if (_danteSubnetMask_2[i] != deviceID._danteSubnetMask_2[i]) { return false; }
            }

            if (_danteDHCP_2 != deviceID._danteDHCP_2) { return false; }
            // The console app, initialization flag, boot ID and the two status bytes complete the
            // comparison.
            if (_consoleApp != deviceID._consoleApp) { return false; }

            if (_deviceUnInitialized != deviceID._deviceUnInitialized) { return false; }

            if ( _deviceBootID != deviceID._deviceBootID) { return false; }

            if (_deviceUpgradeErrorCode != deviceID._deviceUpgradeErrorCode) { return false; }

            if (_deviceDSPStatus != deviceID._deviceDSPStatus) { return false; }

            // Reached only when every compared field matched.
            return true;
        }

        /// <summary>
        /// A narrower check covering only the ID, IP, MAC, gateway and subnet mask; DHCP, Dante
        /// settings, strings and status are ignored. These are exactly the fields DeviceNetworkCopy
        /// writes, so after a.DeviceNetworkCopy(b), a.IsTheSameNetwork(b) returns true.
        /// </summary>
        public bool IsTheSameNetwork(EvlerioDeviceID deviceID)
        {
            if (deviceID == null) { return false; }

            if (_deviceID != deviceID._deviceID) { return false; }

            for (int i = 0; i < 4; i++)
            {
                if (_deviceIp[i] != deviceID._deviceIp[i]) { return false; }
            }

            for (int i = 0; i < 6; i++)
            {
                if (_deviceMac[i] != deviceID._deviceMac[i]) { return false; }
            }

            for (int i = 0; i < 4; i++)
            {
                if (_deviceGateway[i] != deviceID._deviceGateway[i]) { return false; }
            }

            for (int i = 0; i < 4; i++)
            {
                if (_deviceSubnetMask[i] != deviceID._deviceSubnetMask[i]) { return false; }
            }

            return true;
        }

        /// <summary>
        /// Exactly six bytes are required; a null or wrong-length argument is logged and counts as
        /// not matching.
        /// </summary>
        public bool IsTheSameMac(byte[] mac)
        {
            if ((mac == null) || (mac.Length != 6))
            {
                EvlerioLogger.Log(2, "EvlerioDeviceID->IsTheSameMac: Null Device Mac address");
                return false;
            }

            // Compares against the stored buffer, so a fresh object matches only six 0xff bytes.
            for (int i = 0; i < 6; i++)
            {
                if (_deviceMac[i] != mac[i]) { return false; }
            }

            return true;
        }

        /// <summary>
        /// Uses the four-byte rule from the setters; invalid input is logged and returns false
        /// rather than throwing.
        /// </summary>
        public bool IsTheSameIp(byte[] ip)
        {
            if ((ip == null) || (ip.Length != 4))
            {
                EvlerioLogger.Log(2, "EvlerioDeviceID->IsTheSameIp: Null Device IP address");
                return false;
            }

            for (int i = 0; i < 4; i++)
            {
                if (_deviceIp[i] != ip[i]) { return false; }
            }

            return true;
        }

        /**
         * Copy the supplied devID into this object
         *
         * @param devID
         */
        public virtual void DeviceCopy(EvlerioDeviceID devID)
        {
            // A null source is logged and leaves this object unchanged. Otherwise this
            // implementation copies exactly the fields IsTheSame compares, so a.DeviceCopy(b)
            // followed by a.IsTheSame(b) returns true.
            if (devID == null) {
                EvlerioLogger.Log(2, "EvlerioDeviceID->Copy: Null Device ID");
                return;
            }

            // Make deep copy
            _deviceID = devID._deviceID;

            // Strings are duplicated with String.Copy so this object holds its own instances; a
            // null source field becomes null here, not empty.
            if (devID._deviceName != null) {
                _deviceName = String.Copy(devID._deviceName);
            } else {
                _deviceName = null;
            }

            if (devID._deviceVersion != null) {
                _deviceVersion = String.Copy(devID._deviceVersion);
            } else {
                _deviceVersion = null;
            }

            // Copy Model Name
            if (devID._deviceModelName != null) {
                _deviceModelName = String.Copy(devID._deviceModelName);
            } else {
                _deviceModelName = null;
            }

            // Fields are written directly, bypassing the virtual setters, so subclass overrides of
            // those setters do not run and no ID-MAC conversion happens; the ID and MAC are taken
            // from the source exactly as stored.
            _deviceIsVirtual = devID._deviceIsVirtual;

            _deviceLastRecalledPreset = devID._deviceLastRecalledPreset;

            _deviceUnInitialized = devID._deviceUnInitialized;

            _deviceBootID = devID._deviceBootID;

            // The password slots follow the same copy-or-null pattern as the name.
            if (devID._devicePassword0 != null)
            {
                _devicePassword0 = String.Copy(devID._devicePassword0);
            }
            else
            {
                _devicePassword0 = null;
            }

            if (devID._devicePassword1 != null)
            {
                _devicePassword1 = String.Copy(devID._devicePassword1);
            }
            else
            {
                _devicePassword1 = null;
            }

            if (devID._devicePassword2 != null)
            {
                _devicePassword2 = String.Copy(devID._devicePassword2);
            }
            else
            {
                _devicePassword2 = null;
            }

            if (devID._devicePassword3 != null)
            {
                _devicePassword3 = String.Copy(devID._devicePassword3);
            }
            else
            {
                _devicePassword3 = null;
            }

            if (devID._devicePassword4 != null)
            {
                _devicePassword4 = String.Copy(devID._devicePassword4);
            }
            else
            {
                _devicePassword4 = null;
            }

            if (devID._devicePassword5 != null)
            {
                _devicePassword5 = String.Copy(devID._devicePassword5);
            }
            else
            {
                _devicePassword5 = null;
            }

            if (devID._devicePassword6 != null)
            {
                _devicePassword6 = String.Copy(devID._devicePassword6);
            }
            else
            {
                _devicePassword6 = null;
            }

            if (devID._devicePassword7 != null)
            {
                _devicePassword7 = String.Copy(devID._devicePassword7);
            }
            else
            {
                _devicePassword7 = null;
            }

            // Arrays are copied element by element into this object's own buffers, so the two
            // objects never share an array and references from the getters stay valid.
            for (int i = 0; i < 2; i++)
            {
                _deviceAnalogInfo[i] = devID._deviceAnalogInfo[i];
            }

            for (int i = 0; i < 2; i++)
            {
                _deviceFrontPanelInfo[i] = devID._deviceFrontPanelInfo[i];
            }

            for (int i = 0; i < 4; i++) {
                _deviceIp[i] = devID._deviceIp[i];
            }

            // The MAC bytes are copied as stored, keeping whatever pairing with _deviceID the
            // source had.
            for (int i = 0; i < 6; i++) {
                _deviceMac[i] = devID._deviceMac[i];
            }

            for (int i = 0; i < 4; i++) {
                _deviceGateway[i] = devID._deviceGateway[i];
            }

            for (int i = 0; i < 4; i++)
            {
                _deviceSubnetMask[i] = devID._deviceSubnetMask[i];
            }

            _deviceDHCP = devID._deviceDHCP;

            _deviceUpgradeErrorCode = devID._deviceUpgradeErrorCode;

            _deviceDSPStatus = devID._deviceDSPStatus;

            // Both Dante blocks are copied, including their DHCP flags.
            for (int i = 0; i < 4; i++)
            {
                _danteIp_1[i] = devID._danteIp_1[i];
            }

            for (int i = 0; i < 4; i++)
            {
                _danteGateway_1[i] = devID._danteGateway_1[i];
            }

            for (int i = 0; i < 4; i++)
            {
                _danteSubnetMask_1[i] = devID._danteSubnetMask_1[i];
            }

            _danteDHCP_1 = devID._danteDHCP_1;

            for (int i = 0; i < 4; i++)
            {
                _danteIp_2[i] = devID._danteIp_2[i];
            }

            for (int i = 0; i < 4; i++)
            {
                _danteGateway_2[i] = devID._danteGateway_2[i];
            }

            for (int i = 0; i < 4; i++)
            {
                _danteSubnetMask_2[i] = devID._danteSubnetMask_2[i];
            }

            _danteDHCP_2 = devID._danteDHCP_2;
            // The DNS address, NTP flag and time zone keep their current values in this object.
            _consoleApp = devID._consoleApp;
        }

        /// <summary>
        /// Copies only the network identity (ID, IP, MAC, gateway and subnet mask), leaving
        /// strings, passwords, DHCP, Dante and status fields untouched; this is the same field set
        /// IsTheSameNetwork compares.
        /// </summary>
        public virtual void DeviceNetworkCopy(EvlerioDeviceID devID)
        {
            // A null source is logged and ignored.
            if (devID == null) {
                EvlerioLogger.Log(2, "DeviceNetworkCopy->Copy: Null Device ID");
                return;
            }

            // The ID and MAC are copied directly from the source rather than through SetDeviceID
            // or SetDeviceMac, so no conversion runs between them.
            _deviceID = devID._deviceID;

            for (int i = 0; i < 4; i++)
            {
                _deviceIp[i] = devID._deviceIp[i];
            }

            for (int i = 0; i < 6; i++)
            {
                _deviceMac[i] = devID._deviceMac[i];
            }

            for (int i = 0; i < 4; i++)
            {
                _deviceGateway[i] = devID._deviceGateway[i];
            }

            for (int i = 0; i < 4; i++)
            {
                _deviceSubnetMask[i] = devID._deviceSubnetMask[i];
            }
        }
        #endregion // Utilities
    }


}
