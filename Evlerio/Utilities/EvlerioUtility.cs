using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Net;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Windows;

namespace Evlerio.Utilities
{
    public class EvlerioUtility
    {
        private const bool SHOW_TIME = false;

        private static EvlerioUtility _instance = null;
        /// <summary>
        /// Written for the build from the names of their uses (no source of the values was found):
        /// VERSION_DELIMITER splits version strings such as "5.4.1"; the invalid name characters are those
        /// that break a file name or an unescaped XML attribute, and third-party names also refuse a space;
        /// DANTE_CHANNEL_PREFIX starts a Dante channel name ("CH1").
        /// </summary>
        private const string VERSION_DELIMITER = ".";
        private const string G_INVALID_NAME_CHAR = "\\/:*?\"<>|&";
        private const string INVALID_NAME_CHAR_3RD_PARTY = G_INVALID_NAME_CHAR + " ";
        private const string DANTE_CHANNEL_PREFIX = "CH";

        private static bool _bigEndian = !BitConverter.IsLittleEndian;
        private static string _blankString = new string(' ', EvlerioConstant.X_MAX_NAME_SIZE);
        private static char[] _versionDelimiters = VERSION_DELIMITER.ToCharArray();
        private static char[] _invalidNameChars = G_INVALID_NAME_CHAR.ToArray();
        private static char[] _invalidNameChars3rdParty = INVALID_NAME_CHAR_3RD_PARTY.ToArray();
        private static string[] _comPortList = SerialPort.GetPortNames();
        private static object _obj = new object();
        private static IFormatProvider _invariantFormat = System.Globalization.DateTimeFormatInfo.InvariantInfo;
        private static IFormatProvider _currentFormat = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat;
        // Days either side of the PC's date within which ValidateDateTime takes a device clock as set.
        private static double SHOW_TIME_RANGE = 365;

        public static EvlerioUtility Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new EvlerioUtility();
                }
                return _instance;
            }
        }

        private EvlerioUtility()
        {}

        public static void GetSystemIPList(ref string[] descriptions, ref string[] addresses)
        {
            int i, count=0;
            string mac;
            IPInterfaceProperties ipproperty = null;

            NetworkInterface[] adapters = NetworkInterface.GetAllNetworkInterfaces();

            // find out number of avaible adapter
            for (i = 0; i < adapters.Length; i++)
            {
                PhysicalAddress address = adapters[i].GetPhysicalAddress();
                mac = address.ToString();
                if (adapters[i].OperationalStatus != OperationalStatus.Up)
                    continue;
                if (mac == null || mac == "")
                    continue;
                ipproperty = adapters[i].GetIPProperties();
                foreach (IPAddressInformation unicastAddress in ipproperty.UnicastAddresses)
                {
                    if (unicastAddress.Address.AddressFamily != global::System.Net.Sockets.AddressFamily.InterNetwork)
                        continue;

                    count++;
                }                
            }

            descriptions = new string[count];
            addresses = new string[count];
            count = 0;
            foreach (var adapter in NetworkInterface.GetAllNetworkInterfaces())
            {
                PhysicalAddress address = adapter.GetPhysicalAddress();
                mac = address.ToString();
                if (adapter.OperationalStatus != OperationalStatus.Up)
                    continue;
                if (mac != null)
                {
                    if (mac == "")
                        continue;
                    ipproperty = adapter.GetIPProperties();
                    foreach (var unicastAddress in ipproperty.UnicastAddresses)
                    {

                        if (unicastAddress.Address.AddressFamily != System.Net.Sockets.AddressFamily.InterNetwork)
                        {
                            continue;
                        }
                        descriptions[count] = adapter.Description;
                        addresses[count++] = "" + unicastAddress.Address;
                    }                    
                }
            }
        } // end of GetSystemIPList

        /// <summary>
        /// This function copies all the sample files from installation directory
        /// into the user's system directory if they don't exist.
        /// </summary>
        public static void CopySampleFiles()
        {
            DirectoryInfo source_dir = new DirectoryInfo(EvlerioSystemSettings._application_install_directory + EvlerioConstant.EVLERIO_SAMPLE_FILE_DIR);
            DirectoryInfo dest_dir = new DirectoryInfo(EvlerioSystemSettings._user_system_directory);

            foreach (FileInfo file in source_dir.GetFiles())
            {
                string file_path = dest_dir.ToString() + file.Name;
                if (File.Exists(file_path))
                {
                    continue;
                }

                file.CopyTo(dest_dir.ToString() + file.Name, true);
            } // end foreach
        } // end of CopySampleFiles

        /// <summary>
        /// This function overwrites the sample files whose destination path contains '~'
        /// in the user's system directory even if they exist.
        /// </summary>
        public static void OverwriteSampleFiles()
        {
            DirectoryInfo source_dir = new DirectoryInfo(EvlerioSystemSettings._application_install_directory + EvlerioConstant.EVLERIO_SAMPLE_FILE_DIR);
            DirectoryInfo dest_dir = new DirectoryInfo(EvlerioSystemSettings._user_system_directory);

            foreach (FileInfo file in source_dir.GetFiles())
            {
                string file_path = dest_dir.ToString() + file.Name;
                if (!file_path.Contains('~'))
                    continue;
                FileInfo file1 = file.CopyTo(file_path, true);                
            } // end foreach
        } // end of OverwriteSampleFiles
        
        /// <summary>
        /// Trims string so it does not exceed specified maximum length.
        /// </summary>
        /// <param name="inStr">String to validate.</param>
        /// <param name="maxLength">Maximum allowed length.</param>
        /// <returns>Trimmed string.</returns>
        public static string TrimString(string inStr, int maxLength)
        {
            if (inStr == null)
                return null;
            if(inStr.Length >= maxLength)
                return inStr.Substring(0,maxLength) + "...";
            return inStr;
        } // end of TrimString
		
		/// <summary>
		/// Converts the string into an internet friendly string.
		/// </summary>
		/// <param name="inStr">String to convert.</param>
		/// <returns>Converted string.</returns>
		public static string ToWebString(string inStr)
		{
			if(inStr != null)
				return inStr.Replace(' ','_');
			return null;
		} // end of ToWebString

        public static string ToControllerName(string name)
        {
            if (name != null)
            {
				if(name.Length != 32) {
					if (name.Length < 32)
					{
						name = name + _blankString;
					}

					return name.Substring(0, 32);
				}
            }
            return name;
        } // end of ToControllerName

        /// <summary>
        /// Check if the string is an integer string.
        /// </summary>
        /// <param name="inStr">The string to check.</param>
        /// <returns>True if the string is an integer string.</returns>
        public static bool CheckInteger(string inStr)
        {
            if (inStr == null || inStr.Length == 0)
                return false;

            int len = inStr.Length;
            char[] arr = inStr.ToCharArray();

            if (arr[0] == '-' || arr[0] == '+')
            {
                if (len <= 1)
                    return false;
                for(int i=1;i<len;i++)
                {
                    if (arr[i] < '0' || arr[i] > '9')
                        return false;
                }
            }
            else
            {
                for (int i = 0; i < len; i++)
                {
                    if (arr[i] < '0' || arr[i] > '9')
                        return false;
                }
            }

            return true;
        }
		
		/// <summary>
        /// Check if the string is a number.
        /// </summary>
        /// <param name="inStr">The string to check.</param>
        /// <returns>True if the string is a number.</returns>
        public static bool CheckNumber(string inStr)
        {
            if (inStr == null || inStr.Length == 0)
                return false;

            int len = inStr.Length;
            char[] arr = inStr.ToCharArray();

            if (arr[0] == '-' || arr[0] == '+')
            {
                if (len <= 1)
                    return false;
                for(int i=1;i<len;i++)
                {
                    if ((arr[i] < '0' || arr[i] > '9') && arr[i] != '.')
                        return false;
                }
            }
            else
            {
                for (int i = 0; i < len; i++)
                {
                    if ((arr[i] < '0' || arr[i] > '9') && arr[i] != '.')
                        return false;
                }
            }

            return true;
        }
		
		

        /// <summary>
        /// Check if the string is a valid name.
        /// </summary>
        /// <param name="name">Name string to check.</param>
        /// <param name="minLength">Minimum string length.</param>
        /// <param name="maxLength">Maximum string length.</param>
        /// <param name="message">Error message to accompany validation failure,</param>
        /// <returns>True if string is valid.</returns>
        public static bool CheckValidName(string name, int minLength, int maxLength, ref string message)
        {
            int i;

            if (name == null || (name == "" && minLength > 0))
            {
                if(minLength > 0)
                    message = "Name cannot be NULL.";
                else
                    return true;
                return false;
            }

            if (name.Length > maxLength)
            {
                message = EvlerioLiteral.GetString(EvlerioLiteralID.MESSAGE_ID_170) + maxLength;
                return false;
            }

            for (i = 0; i < _invalidNameChars.Length; i++)
            {
                if (name.Contains(_invalidNameChars[i]))
                {
                    message = EvlerioLiteral.GetString(EvlerioLiteralID.MESSAGE_ID_171) + _invalidNameChars[i];
                    return false;
                }
            }

            return true;
        } // end of CheckValidName
        /// <summary>
        /// Check if the string is a valid name.
        /// </summary>
        /// <param name="name">Name string to check.</param>
        /// <param name="minLength">Minimum string length.</param>
        /// <param name="maxLength">Maximum string length.</param>
        /// <param name="message">Error message to accompany validation failure,</param>
        /// <returns>True if string is valid.</returns>
        public static bool CheckValid3rdPartyName(string name, int minLength, int maxLength, ref string message)
        {
            int i;

            if (name == null || (name == "" && minLength > 0))
            {
                if(minLength > 0)
                    message = "Name cannot be NULL.";
                else
                    return true;
                return false;
            }

            if (name.Length > maxLength)
            {
                message = EvlerioLiteral.GetString(EvlerioLiteralID.MESSAGE_ID_170) + maxLength;
                return false;
            }

            for (i = 0; i < _invalidNameChars3rdParty.Length; i++)
            {
                if (name.Contains(_invalidNameChars3rdParty[i]))
                {
                    message = EvlerioLiteral.GetString(EvlerioLiteralID.MESSAGE_ID_171) + _invalidNameChars3rdParty[i];
                    return false;
                }
            }

            return true;
        } // end of CheckValid3rdPartyName
        /// <summary>
        /// Check if the string is a valid password.
        /// </summary>
        /// <param name="password">Password string to check.</param>
        /// <param name="message">Error message to accompany validation failure,</param>
        /// <returns>True if string is valid.</returns>
        public static bool CheckValidPassword(string password, ref string message)
        {
            if (password == null || password == "") return true;

            if (password.Length > 8)
            {
                message = EvlerioLiteral.GetString(EvlerioLiteralID.MESSAGE_ID_172) + 8;
                return false;
            }

            for (int i = 0; i < password.Length; i++)
                if ((password[i] > '9' || password[i] < '0') && (password[i] < 'A' || password[i] > 'Z'))
                {
                    message = EvlerioLiteral.GetString(EvlerioLiteralID.MESSAGE_ID_173);
                    return false;
                }

            return true;
        } // end of CheckValidPassword

        /// <summary>
        /// Check if the system file is exists.
        /// </summary>
        /// <param name="filename">The system file name.</param>
        /// <returns>True if the file is exists or false if not.</returns>
        public static bool CheckSystemFileExists(string filename)
        {
            string file_path = EvlerioSystemSettings._application_install_directory + filename;
            return File.Exists(file_path);
        } // end of CheckSystemFileExists

        /// <summary>
        /// Check if the user file is exists.
        /// </summary>
        /// <param name="filename">The user file name.</param>
        /// <returns>True if the file is exists or false if not.</returns>
        public static bool CheckUserFileExists(string filename)
        {
            string file_path = EvlerioSystemSettings._user_data_directory + filename;
            return File.Exists(file_path);
        } // end of CheckUserFileExists

		public static void FileAddText(FileStream fs, string value)
		{
			if(value == null)
				return;
			byte[] info = new UTF8Encoding(true).GetBytes(value);
			lock( _obj )
			{
				fs.Write(info, 0, info.Length);
			}
		} // end of FileAddText

		public static UInt64 MacAddressToULong(byte[] mac)
		{
			UInt64 id=mac[0];
			for(int i=1;i<6;i++)
			{
				id *= 256;
				id += mac[i];
			}
			return id;
		}

		public static void ULongToMacAddress(UInt64 id, byte[] mac)
		{
			UInt64 x;
			for(int i=5;i>=0;i--)
			{
				x = id % 256;
				mac[i] = (byte)x;
				id /= (UInt64)256;
			}
		}

		public static string MacAddressToString(byte[] mac)
		{
			string buffer = null;
			buffer = string.Format("{0:X2}-{1:X2}-{2:X2}-{3:X2}-{4:X2}-{5:X2}", mac[0], mac[1], mac[2], mac[3], mac[4], mac[5]);
			return buffer;
		} // end of MacAddressToString

		/// <summary>
		/// Convert Internet Protocol string into bytes.
		/// </summary>
		/// <param name="ipstring">Internet protocol string to convert.</param>
        /// <returns>True if conversion is successful.</returns>
		public static bool IPAddressToByteArray(string ipstring, byte[] ip)
		{
			if(ipstring == null || ip == null)
			{
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Invalid Function Parameter.");
				return false;
			}

			if( ipstring == "" )
			{
				for(int i=0;i<4;i++)
					ip[i] = 0;
				return true;
			}

			try
			{
				IPAddress ipAddr;
				ipAddr = IPAddress.Parse(ipstring);
				Byte[] ipBytes = ipAddr.GetAddressBytes();
				for(int i=0;i<4;i++)
					ip[i] = ipBytes[i];
			}
			catch (Exception ex)
			{
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Invalid IP address: "+ex.ToString());
				return false;
			}
			return true;
		} // end of IPAddressToByteArray

		/// <summary>
		/// Convert Internet Protocol Array into string.
		/// </summary>
		/// <param name="ip">Internet protocol to convert.</param>
		/// <returns>string representation for the ip.</returns>
		public static string IpAddressToString(byte[] ip)
		{
			string buffer = null;
			buffer = string.Format("{0}.{1}.{2}.{3}", ip[0], ip[1], ip[2], ip[3]);
			return buffer;
		} // end of IpAddressToString

		/// <summary>
		/// Compare two internet protocol.
		/// </summary>
		/// <param name="ip1">First ip to compare.</param>
		/// <param name="ip2">Second ip to compare.</param>
        /// <returns>True if the ip are the same.</returns>
		public static bool IsSameIP( byte[] ip1, byte[] ip2)
		{
			if(ip1 == null || ip2 == null)
				return false;

			if(ip1.Length != 4)
				return false;

			if(ip2.Length != 4)
				return false;

			for(int i=0;i<4;i++)
				if(ip1[i] != ip2[i])
					return false;
			return true;
		} // end of IsSameIP

		public static string ConstructDanteChannelName(UInt64 deviceID, ushort channel)
		{
            return string.Format("{0}" + VERSION_DELIMITER + "{1}", DanteChannelName(channel), DanteDeviceName(deviceID));
		} // end of ConstructDanteChannelName

		public static string DanteDeviceName(UInt64 deviceID) {
			byte[] mac = new byte[6];
			UInt64 x;
			for(int i=5;i>=0;i--)
			{
				x = deviceID % 256;
				mac[i] = (byte)x;
				deviceID /= (UInt64)256;
			}
            return string.Format("{0:X2}-{1:X2}-{2:X2}-{3:X2}-{4:X2}-{5:X2}", mac[0], mac[1], mac[2], mac[3], mac[4], mac[5]);
		} // end of DanteDeviceName

		public static string DanteChannelName(ushort channel)
		{
            return DANTE_CHANNEL_PREFIX + (channel + 1);
		} // end of DanteChannelName

		public static ushort SwapUInt16(ushort v)
		{
			if(_bigEndian == true)
				return v;
			else
				return (ushort)((((v & 0xFF)) << 8) | (((v >> 8) & 0xFF)));
		} // end of SwapUInt16

		public static Int16 SwapInt16(Int16 v)
		{
			if(_bigEndian == true)
				return v;
			else
				return (Int16)(((((UInt16)v & 0xFF)) << 8) | ((((UInt16)v >> 8) & 0xFF)));
		} // end of SwapInt16

		public static uint SwapUInt32(uint v)
		{
			if(_bigEndian == true)
				return v;
			else
				return (((uint)SwapUInt16((UInt16)v)) << 16) | (uint)SwapUInt16((UInt16)(v >> 16));
		} // end of SwapUInt32

		public static Int32 SwapInt32(Int32 v)
		{
			if(_bigEndian == true)
				return v;
			else
				return (((Int32)SwapInt16((Int16)v) & 0xFFFF) << 16) | ((Int32)SwapInt16((Int16)(v >> 16)) & 0xFFFF);
		} // end of SwapInt32

		public static UInt64 SwapUInt64(UInt64 v)
		{
			if(_bigEndian == true)
				return v;
			else
				return (((UInt64)SwapUInt32((UInt32)v)) << 32) | (UInt64)SwapUInt32((UInt32)(v >> 32));
		} // end of SwapUInt64
        
        /// <summary>
        /// It checks if the string return (CR,LF,CR+LF)
        /// </summary>
        /// <param name="inStr">string which needs to be checked.</param>
        /// <returns>Returns True if the string has return and False if it does not.</returns>
        public static bool CheckReturn(string inStr)
        {
            if (inStr == null) return false;

            int i = inStr.Length;

            if (i <= 0) return false;
            return inStr.Contains("\r");
        } // end of CheckReturn


        /// <summary>
        /// Generate the hash code for an array of bytes.
        /// </summary>
        /// <param name="array">Array to generate hash code.</param>
        /// <returns>Hash code of the array.</returns>
        public static string GenerateArrayHashCode(byte[] array)
        {
            MD5CryptoServiceProvider MD5 = new MD5CryptoServiceProvider();

            StringBuilder builder = new StringBuilder();
            if (array == null || array.Length <= 0)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Invalid Array");
                return null;
            }

            byte[] bytes = MD5.ComputeHash(array);

            for (int i = 0; i < bytes.Length; i++)
                builder.Append(bytes[i].ToString("X2"));

            return builder.ToString();
        } // end of GenerateArrayHashCode

        /// <summary>
        /// Generate the hash code for a file using MD5.
        /// </summary>
        /// <param name="filename">File path to generate hash code.</param>
        /// <returns>Hash code of the file.</returns>
        public static string GenerateFileHashCode(string filename)
        {
            MD5CryptoServiceProvider MD5 = new MD5CryptoServiceProvider();

            StringBuilder builder = new StringBuilder();
            if (filename == null || filename == "" || !File.Exists(filename))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Invalid filename: " + filename);
                return null;
            }

            // Open the file
            FileStream fs = File.Open(filename,FileMode.Open);
            // Get size of the file
            int fileSize = Convert.ToInt32(fs.Length);
            // Create byte array to store file
            byte[] arr = new byte[fileSize];
            // Read file to byte array
            int res = fs.Read(arr, 0, fileSize);
            // Compute hash
            byte[] bytes = MD5.ComputeHash(arr);

            for (int i = 0; i < bytes.Length; i++)
                builder.Append(bytes[i].ToString("X2"));

            string result = builder.ToString();
            fs.Close();
            return result;
        } // end of GenerateFileHashCode

        /// <summary>
        /// Generate the hash code for a password.
        /// </summary>
        /// <param name="password">Password to generate hash code.</param>
        /// <returns>Hash code of the password.</returns>
        public static string GeneratePasswordHashCode(string password)
        {
            if( password == null || password == "")
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Invalid Password field.");
                return null;
            }
            return ""+password.GetHashCode();
        } // end of GeneratePasswordHashCode

        public static bool CheckDeviceVersion(string expectedVersion, string deviceVersion)
        {
            if(expectedVersion==null || expectedVersion=="")
                return true;
            if(deviceVersion==null || deviceVersion=="")
                return false;

            string[] expectVer = expectedVersion.Split(_versionDelimiters);
            string[] devVer = deviceVersion.Split(_versionDelimiters);

            if(expectVer==null || devVer==null)
                return false;
            if(expectVer.Length<1 || devVer.Length<1)
                return false;

            int expectNum;
            int devNum;

            try
            {
                expectNum = Convert.ToInt32(expectVer[0]);
                devNum = Convert.ToInt32(devVer[0]);
                if(devNum < expectNum)
                    return false;
                else if(devNum > expectNum)
                    return true;
                else
                {
                    if(expectVer.Length < 2)
                        return true;
                    if(devVer.Length < 2)
                        return false;
                    expectNum = Convert.ToInt32(expectVer[1]);
                    devNum = Convert.ToInt32(devVer[1]);
                    if(devNum < expectNum)
                        return false;
                    else if(devNum > expectNum)
                        return true;
                    else
                    {
                        if(expectVer.Length < 3)
                            return true;
                        if(devVer.Length < 3)
                            return false;
                        expectNum = Convert.ToInt32(expectVer[2]);
                        devNum = Convert.ToInt32(devVer[2]);
                        if(devNum < expectNum)
                            return false;
                        else if(devNum > expectNum)
                            return true;
                        else
                        {
                            if(expectVer.Length < 4)
                                return true;
                        }
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        public static bool CheckDeviceMajorVersion(string expectedVersion, string deviceVersion)
        {
            if(expectedVersion ==null || expectedVersion =="")
                    return true;
                if(deviceVersion == null || deviceVersion == "")
                    return false;

            string[] expectVer = expectedVersion.Split(_versionDelimiters);
            string[] devVer = deviceVersion.Split(_versionDelimiters);

            if(expectVer==null || devVer==null)
                return false;
            if(expectVer.Length<1 || devVer.Length<1)
                return false;

            try
            {
                int expectNum = Convert.ToInt32(expectVer[0]);
                int devNum = Convert.ToInt32(devVer[0]);
                if(devNum < expectNum)
                    return false;
                else if(devNum > expectNum)
                    return true;
                else
                {
                    if(expectVer.Length < 2)
                        return true;
                    else
                    {
                        return true;
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// This function parse the firmware and check for valid firmware.
        /// </summary>
        /// <param name="filename">Firmware file path which needs to be checked.</param>
        /// 
        /// <returns>Returns True if the firmware is valid. <para> If the value is False, <see cref="message"/> will be updated to reflect the error.</para></returns>
        public static bool ValidateFileHashCode(string filename, ref string message)
        {
            int i;
            if(filename == null || filename == "" || !File.Exists(filename))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Invalid filename: "+filename);
                message = "Invalid Filename: "+filename;
                return false;
            }

            // Open the file
            FileStream sourceFile = File.Open(filename,FileMode.Open);
            // Get size of the file
            int fileSize = Convert.ToInt32(sourceFile.Length);
            // Create byte array to store file
            byte[] arr = new byte[fileSize];
            // Read file to byte array
            sourceFile.Read(arr, 0, fileSize);
            
            sourceFile.Close();

            int signaturePos;
            int signatureLen = EvlerioConstant.FILE_HASH.Length;
            int hashKeyPos;
            int hashKeyLen = EvlerioConstant.EMPTY_HASH.Length;

            bool checker = false;
            for(signaturePos = 0; signaturePos < fileSize-hashKeyLen && !checker; signaturePos++)
            {
                checker = true;
                for(i=0;i<signatureLen && checker;i++)
                {
                    if(EvlerioConstant.FILE_HASH[i] != arr[signaturePos+i])
                    {
                        checker = false;
                    }
                }
            }
            if(!checker)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Invalid hash signature: "+filename);
                message = string.Format("Invalid Signature {0}: {1}", EvlerioConstant.FILE_HASH, filename);
                return false;                
            }
            
            hashKeyPos = signaturePos + signatureLen + 1;
            if(hashKeyPos + hashKeyLen > fileSize)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Invalid hash size.");
                message = "Firmware file is corrupted. Please download new copy";
                return false;
            }
            byte[] keyFromFile = new byte[hashKeyLen];
            for(i=0; i<hashKeyLen; i++)
            {
                keyFromFile[i] = arr[hashKeyPos+i];
            }
            // Generate Hashcode from file
            byte[] generateKey = Encoding.UTF8.GetBytes(EvlerioConstant.EMPTY_HASH);
            for(i=0; i<hashKeyLen; i++)
            {
                if(i<generateKey.Length)
                {
                    arr[hashKeyPos+i] = generateKey[i];
                    continue;
                }
                arr[hashKeyPos+i] = 0;
            }
            
            string comparingHash;
            comparingHash = GenerateArrayHashCode(arr);

            // Check if file has completed
            if(comparingHash == null || comparingHash.Length != hashKeyLen)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Invalid hash size.");
                message = "Firmware file is corrupted. Please download new copy";
                return false;
            }
            
            // Check if file hash matches with the one in file
            for(i=0;i<hashKeyLen;i++)
            {
                if (keyFromFile[i] != (byte)comparingHash[i])
                {
                    message = string.Format("Firmware file hash key is invalid. Please download new copyFile Hash key:  {{");
                    for (i = 0; i < hashKeyLen; i++)
                    {
                        message += "" + (char)keyFromFile[i];
                    }
                    message += "}";
                    return false;
                }
            }
            return true;
        } // end of ValidateFileHashCode

        /// <summary>
        /// Backup a file by shifting its numbered copies (.1 to .5).
        /// </summary>
        /// <param name="filename">File to be backup.</param>
        /// <returns>True if backup is successful.</returns>
        public static bool BackupFile(string filename)
        {
            string file1, file2;
            int i=5;
            do
            {
                file2 = filename+"."+(i);
                file1 = filename+"."+(i-1);
                if(i==1)
                    file1 = filename;
                if(File.Exists(file1))
                {
                    if (File.Exists(file2))
                        File.Delete(file2);
                    File.Move(file1, file2);
                }
                i--;
            } while (i > 0);

            return !File.Exists(filename);
        } // end of BackupFile

        /// <summary>
        /// Backup a file to new name with version attached.
        /// </summary>
        /// <param name="filename">File to be backup.</param>
        /// <param name="version">Version to attach to the name.</param>
        /// <returns>True if backup is successful.</returns>
        public static bool BackupFileVersion(string filename, string version)
        {
            String filepath = filename + "." + version;

            if(File.Exists(filepath))
                return false;
                
            File.Copy(filename, filepath);
            return true;
        } // end of BackupFileVersion

        public static bool UpdateFileHashCode(string filename)
        {
            int i;
            if(filename == null || filename == "" || !File.Exists(filename))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Invalid filename: "+filename);
                return false;
            }

            // Open the file
            FileStream sourceFile = File.Open(filename,FileMode.Open);
            // Get size of the file
            int fileSize = Convert.ToInt32(sourceFile.Length);
            // Create byte array to store file
            byte[] arr = new byte[fileSize];
            // Read file to byte array
            int t = sourceFile.Read(arr, 0, fileSize);
            
            sourceFile.Close();

            int signaturePos;
            int signatureLen = EvlerioConstant.FILE_HASH.Length;
            int hashKeyPos;
            int hashKeyLen = EvlerioConstant.EMPTY_HASH.Length;

            bool checker = false;
            for(signaturePos = 0; signaturePos < fileSize-hashKeyLen && !checker; signaturePos++)
            {
                checker = true;
                for(i=0;i<signatureLen && checker;i++)
                {
                    if(EvlerioConstant.FILE_HASH[i] != arr[signaturePos+i])
                    {
                        checker = false;
                    }
                }
            }
            if(!checker)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Invalid hash signature: "+filename);
                return false;                
            }
            
            hashKeyPos = signaturePos + signatureLen + 1;
            if(hashKeyPos + hashKeyLen > fileSize)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Invalid hash size.");
                return false;
            }

            // Generate Hashcode from file
            byte[] generateKey = Encoding.UTF8.GetBytes(EvlerioConstant.EMPTY_HASH);
            for(i=0; i<hashKeyLen; i++)
            {
                if(i<generateKey.Length)
                {
                    arr[hashKeyPos+i] = generateKey[i];
                    continue;
                }
                arr[hashKeyPos+i] = 0;
            }
            
            string comparingHash;
            comparingHash = GenerateArrayHashCode(arr);

            // Check if file has completed
            if(comparingHash == null || comparingHash.Length != hashKeyLen)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Invalid hash size.");
                return false;
            }

            // Store the hash into the file
            for(i=0; i<hashKeyLen; i++)
            {
                arr[hashKeyPos+i] = (byte)comparingHash[i];
            }

            // Write back the file            
            sourceFile = File.Open(filename,FileMode.Open);
            sourceFile.Write(arr, 0, fileSize);
            sourceFile.Close();
            return true;            
        } // end of UpdateFileHashCode        

        public static byte HexToNum(byte nHex1, byte nHex0)
		{
			byte code=0;
			switch((char)nHex1)
			{
				case '1': code=1*0x10; break;
				case '2': code=2*0x10; break;
				case '3': code=3*0x10; break;
				case '4': code=4*0x10; break;
				case '5': code=5*0x10; break;
				case '6': code=6*0x10; break;
				case '7': code=7*0x10; break;
				case '8': code=8*0x10; break;
				case '9': code=9*0x10; break;
				case 'a':case 'A': code=10*0x10; break;
				case 'b':case 'B': code=11*0x10; break;
				case 'c':case 'C': code=12*0x10; break;
				case 'd':case 'D': code=13*0x10; break;
				case 'e':case 'E': code=14*0x10; break;
				case 'f':case 'F': code=15*0x10; break;
				default: code=0; break;
			}
			switch((char)nHex0)
			{
				case '1': code+=0x1; break;
				case '2': code+=0x2; break;
				case '3': code+=0x3; break;
				case '4': code+=0x4; break;
				case '5': code+=0x5; break;
				case '6': code+=0x6; break;
				case '7': code+=0x7; break;
				case '8': code+=0x8; break;
				case '9': code+=0x9; break;
				case 'a':case 'A': code+=0xA; break;
				case 'b':case 'B': code+=0xB; break;
				case 'c':case 'C': code+=0xC; break;
				case 'd':case 'D': code+=0xD; break;
				case 'e':case 'E': code+=0xE; break;
				case 'f':case 'F': code+=0xF; break;
			}
			return code;
		}

		public static byte NumToHex(uint nNum, int nDigit)
		{
			byte nHex;
			if(nDigit == 0)
			{
				nHex = (byte)(nNum % 0x10);
			}
			else if(nDigit == 1)
			{
				if(nNum >= 0x100)
				{
					nHex = (byte)((nNum % 0x100)/0x10);
				}
				else
				{
					nHex = (byte)((nNum)/0x10);
				}

			}
			else if(nDigit == 2)
			{
				if(nNum >= 0x1000)
				{
					nHex = (byte)((nNum % 0x1000)/0x100);
				}
				else
				{
					nHex = (byte)((nNum)/0x100);
				}
			}
			else
			{
				nHex = (byte)((nNum)/0x1000);
			}

			if(nHex < 10)
				return (byte)(nHex+0x30);
			else
				return (byte)(nHex - 10 + 0x41);
		}

        public static bool GetFirmwareInfo(byte[] imageData, int imageSize, ref int maxBlock, ref int size, ref int bootID_Hi, ref int bootID_Lo)
        {
            if(imageData == null || imageData.Length < imageSize)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Invalid firmware source or array size");
                return false;
            }
            int tempSize;
            tempSize = imageSize;
            if (tempSize > 2101262 || tempSize < 14)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Invalid file size: " + tempSize);
                return false;
            }
            maxBlock = HexToNum(imageData[tempSize - 14], imageData[tempSize - 13]);
            maxBlock = maxBlock << 8;
            maxBlock = maxBlock | HexToNum(imageData[tempSize - 12], imageData[tempSize - 11]);
            
            size = HexToNum(imageData[tempSize - 10], imageData[tempSize - 9]);
            size = size << 8;
            size = size | HexToNum(imageData[tempSize - 8], imageData[tempSize - 7]);
            bootID_Hi = HexToNum(imageData[tempSize - 6], imageData[tempSize - 5]);
            bootID_Lo = HexToNum(imageData[tempSize - 4], imageData[tempSize - 3]);

            return true;
        }

		public static string[] GetComPortList()
		{
			return _comPortList;
		} // end of GetComPortList
		
		public static string GetTimeComponent(DateTime date)
		{
			return date.ToString("HH:mm:ss", _currentFormat);
		} // end of GetTimeComponent
		
		public static string GetDateComponent(DateTime date)
		{
			string result=null;
			result = date.ToString("yyy-MM-ddTHH:mm:ss", _invariantFormat);
			if(result != null)
				return result.Substring(0,10);
			return null;
		} // end of GetDateComponent

		public static string GetCurrentDateTime()
		{
			DateTime date = DateTime.Now;
			return date.ToString("yyy-MM-ddTHH:mm:ss", _invariantFormat).Substring(0,19);
		} // end of GetCurrentDateTime
		
		public static bool ValidateDateTime(string clock)
		{
			if(clock == null || clock == "")
				return false;
			try
			{
				DateTime yearBefore;
				DateTime yearAfter;
				DateTime serverTime;
				DateTime current = DateTime.Now;
				yearBefore = current.AddDays(-1d * SHOW_TIME_RANGE);
				yearAfter = current.AddDays(SHOW_TIME_RANGE);
				serverTime = DateTime.Parse(clock);
				if((serverTime.CompareTo(yearBefore) < 0) || (serverTime.CompareTo(yearAfter) > 0))
					return false;
				return true;
			}
			catch (Exception ex)
			{
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Error retrieving date time info: "+ex.ToString());
				return false;
			}
		} // end of ValidateDateTime

        public static string ToSiteManagerFileName(string inStr)
        {
            if (inStr != null)
                return inStr.Replace(' ', '_');
            return null;
        } // end of ToSiteManagerFileName

        public static string FromSiteManagerFileName(string inStr)
        {
            if (inStr != null)
                return inStr.Replace(':', '_');
            return null;
        } // end of FromSiteManagerFileName

        public static string FilterNewLine(string inStr)
        {
            if (inStr != null)
                return inStr.Replace('\n', ' ').Replace('\r', ' ');
            return null;
        } // end of FilterNewLine
    } // end of EvlerioUtility Class
} // end of Evlerio.Utilities
