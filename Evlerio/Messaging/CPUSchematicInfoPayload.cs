using System;
using System.Collections.Generic;
using System.IO;


using Evlerio.ObjectID;
using Evlerio.Utilities;


namespace Evlerio.Messaging
	{
    /// <summary>
    /// <para>
    /// This class creates a object of the type required for the EvlerioCPUPCPanelLoadMessage.
    /// The total size of the payload is 36 bytes, as the size of the load is 32 bytes and
    /// characters created as the schematic name</para>
    /// <para lang="japanese">
    /// 全面パネル受信データのメッセージ・オブジェクトを作成するクラスである。パターン名とデータ長の32バイトを含めて
    /// サイズは36バイト
    /// </para></summary>
	public class CPUSchematicInfoPayload : CPUPayload
	{
		# region "--Variables--"

		private const UInt16 _cpuSchematicInfoPayloadSize = 36; //Contains the 4 byte schematic size plus a 
		// 32 character array holding the schematic name

		private const int _cpuSchematicNameSize = 32;


		 protected uint _cpuSchematicSize      = 0;				//Schematic Size 
		 protected String _cpuSchematicName    = null;			//Schematic Name 

		# endregion

		# region "--Constructor--"
        /// <summary>
        /// CPU schematic constructor
        /// </summary>
		public CPUSchematicInfoPayload ()
			{

			CPUPayloadCommand cpuPayloadCommand = CPUPayloadCommand.CPUPC_WRITE_PANEL_LOAD_RESPONSE;

			
			 _cpuCommand       = (UInt16) cpuPayloadCommand;

			}

		# endregion

		# region "--Public Functions--"
        /// <summary>
        /// Creates the message size
        /// </summary>
        /// <returns>message size value</returns>
		public override uint CalculateMessageSize ()
			{

			return base.CalculateMessageSize () + _cpuSchematicInfoPayloadSize;
			}

        /// <summary>
        /// Reads byte data from the stream, uses a 32 character array to extract the data and is copied up to the point of 
        /// '\0' which is the end point of the string now contained in variable tempArray
        /// This array is then used to create the schematics name
        /// </summary>
        /// <param name="reader">binary reader object</param>
        /// <returns>true if read is successfull</returns>
		public override bool	ReadByteArray (BinaryReader reader) 
			{

			char[] tempArray = new char[_cpuSchematicInfoPayloadSize - 4];
            int tempCounter;

			if ( !base.ReadByteArray (reader) ) 
					{

					EvlerioLogger.Log(EvlerioLogger.LOG_DEBUG,
										 "CPUSchematicInfoPayload-ReadByteArray-Failed to read the message"
										 );
					return false;
					}


			_cpuSchematicSize = EvlerioUtility.SwapUInt32 ( reader.ReadUInt32 ());

			tempArray         = reader.ReadChars (_cpuSchematicInfoPayloadSize - 4);

			tempCounter       = 0;

			while ( tempCounter < (_cpuSchematicInfoPayloadSize - 4) && tempArray[tempCounter] != '\0' && (int)tempArray[tempCounter] < 253 )
                {

				tempCounter++;
 
                }

			_cpuSchematicName = new string(tempArray, 0, tempCounter);

			return true;
			}
        /// <summary>
        /// Writes the byte data to stream. Uses a 32 character array to write the data
        /// Since 32 characters are not always written into the array, an end of string character is inserted at 
        /// the end of the data to signify the end of the array
        /// </summary>
        /// <param name="writer">binary writer object</param>
        /// <returns>true if read is successfull</returns>
		public override bool	WriteByteArray ( BinaryWriter writer ) 
			{

			char[] tempArray = new char[_cpuSchematicNameSize];

			if ( !base.WriteByteArray (writer) ) 
				{

				EvlerioLogger.Log(EvlerioLogger.LOG_DEBUG,
					                 "CPUSchematicInfoPayload-WriteByteArray-Failed to read the message"
							         );
			
				return false;
				}


			if ( _cpuSchematicName != null )
				{

				int copyLength = ( _cpuSchematicName.Length <= _cpuSchematicNameSize ) ? _cpuSchematicName.Length : _cpuSchematicNameSize;
				_cpuSchematicName.CopyTo ( 0, tempArray, 0, copyLength );

				}
			else
				{
				tempArray[0] = '\0';
				}


			writer.Write (EvlerioUtility.SwapUInt32 (_cpuSchematicSize));
			writer.Write (tempArray);

			return true;
			}

        /// <summary>
        /// The method loads parameter values into the payload. Relevance- steering
        /// </summary>
        /// <param name="deviceID">the object id of the device for which the parameter is to be saved</param>
        /// <param name="paramID">the object id of the parameter to be saved</param>
        /// <param name="value">the value to be loaded into the payload</param>
		public override void LoadMessage ( EvlerioDeviceID deviceID, EvlerioDSPParameterID paramID, int value ) 
			{

			base.LoadMessage (deviceID, paramID, value);
			//Do nothing
			}
        /// <summary>
        /// Read the parameter values
        /// </summary>
        /// <param name="deviceID">the object id of the device for which the parameter is to be read</param>
        /// <param name="paramID">the object id of the parameter to be read parameter</param>
        /// <returns>read value</returns>
		public override int ReadFromMessage ( EvlerioDeviceID deviceID,  EvlerioDSPParameterID paramID ) 
			{
            int value = base.ReadFromMessage(deviceID, paramID);

			// DO NOTHING

			return 0;

			}

        /// <summary>
        /// This functions, loads the buffer or the schematic name to be transferred between the remote and the pc.
        /// The schematic name is taken as input CS and the size of the file to be transferred is also sent as CPU schematic size. The name of the file to be transferred
        /// is copied to the CPUSchematicName which is of type string
        /// </summary>
        /// <param name="name">the schematic name</param>
        /// <param name="size">the size of the file stored</param>
		public void   LoadMessageBuffer ( String name, UInt32 size ) 
			{

			if ( name == null || name == "" )
				{
				EvlerioLogger.Log(EvlerioLogger.LOG_DEBUG, "CPUSchematicInfoPayload : Schematic Name Not Specified");
				return;
				}

			_cpuSchematicSize = size;
			_cpuSchematicName = name;

			}
        /// <summary>
        /// This function is used to read the schmeatic name and the schematics size when read from the file
        /// </summary>
        /// <param name="name">schematic name</param>
        /// <returns>schematic size</returns>
		public  UInt32 ReadMessageBuffer ( ref String name ) 
			{
			name = _cpuSchematicName;
			return   _cpuSchematicSize;
			}





		# endregion
        }//CPUSchematicInfoPayload//
}
