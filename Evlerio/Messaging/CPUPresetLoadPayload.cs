using System;
using System.IO;


using Evlerio.ObjectID;
using Evlerio.Utilities;

namespace Evlerio.Messaging
	{
    /// <summary>
    /// <para>
    /// The class is used to create, read and write payloads to the message packets that are sent
    /// between the PC and the Remote. The good part about this PRESET_PAYLOAD  object is 
    /// that the payload coming in as an input (to LoadMessageBuffer() )  is broken down to 512 byte packets when ReadByteArray or WriteByteArray is called as all messages from the PC should contain only 512 bytes
    /// at a time.
    /// Variable:
    /// - XPresetLoadPayload : static constant UInt16 : 0 : Number of bytes 
    /// to be treated as dummy between the base message header and the payload 
    /// when considering a preset message. In this case, we pass the offset as 0.
    /// <para lang="japanese">
	/// この関連クラスはプリセットのメッセージのペイロード（床部分）を作成し、リード、書き込みを行うクラスです。
	/// 役割は、プリセットのメッセージをPCとリモートコントローラーとの間でやり取りする。
	/// この設備の大事なポイントはPC側から入って来たデーターがLoadMessageBuffer()に割り込む時に512バイトの送付サイズに
	/// 分割してから送って来ることだ。
	/// また、一般的な場合は、メッセージがPCから512バイティーのサイズで送って来ることと仮定してもよいようにプログラムした。
	/// ＊変数
	/// - _cpuPresetSize : 非公開 アンシネッド符号付き32ビット変数 : すでにファイル伝送したデーター・サイズ。
	/// - _cpuPresetData : 非公開 アンシネッド符号付き8ビットアレイ : ファイル伝送した分データーのバイティー・アレイ
	/// - XPresetLoadPayload : 静的定数アンシネッド符号付き16ビット変数 : 0 : 基本メッセージ・
	/// ヘッダーと床部分の間に付け加えられるダミーバイティーの数
	/// </para>
    /// </summary> 
	public class CPUPresetLoadPayload : CPUPayload
	{

		# region "--Variables--"
		/// <summary>
		/// Offset to be used for the preset load payload
		/// </summary>
		private const UInt16 _cpuPresetLoadPayloadOffset = 0;
		public const int X_PRESET_SEGMENT_SIZE = 512;


		 protected uint   _cpuPresetSize  = 0;			//Total preset data size
		 protected byte[] _cpuPresetData  = null;		//Preset data, sent in 512 byte segments



		# endregion

		# region "--Constructor--"

		public CPUPresetLoadPayload ()
			{

			CPUPayloadCommand cpuPayloadCommand = CPUPayloadCommand.CPU_WRITE_PRESET_LOAD_REQUEST;

			_cpuCommand       = (UInt16) cpuPayloadCommand;

			}



		# endregion

		# region "--Public Functions--"
        /// <summary>
        /// Calculates the message size. 
        /// </summary>
        /// <returns>
        /// If the preset size _cpuPresetSize is bigger than 0 then it adds it with the preset load segment
        /// </returns>
		public override uint CalculateMessageSize ()
			{

			uint size = base.CalculateMessageSize ();

			if ( _cpuPresetSize > 0 )
				{
				size += X_PRESET_SEGMENT_SIZE;
				}

			return size;
			}

        /// <summary>
        /// <para>
        /// Reads byte array from the reader object. It breaks down the incoming message in the reader to 
        /// 512 bytes in case the message size is bigger than 512 bytes and copies each 512 segment into _cpuPresetData.
		/// <para lang="japanese">
		/// リーダー・オブジェクトからバイティー・アレイを読み出す。受取った情報が512バイテー以上であれば512バイテー読み出して
		/// その情報分をcpu_PresetData配列に入れる。
		/// </para>
        /// </summary>
        /// <param name="reader">the binary reader object</param>
        /// <returns>true if read successful</returns>
		public override bool	ReadByteArray (BinaryReader reader) 
			{

			if ( !base.ReadByteArray (reader) ) 
				{

				EvlerioLogger.Log(EvlerioLogger.LOG_DEBUG,
									 "CPUPresetLoadPayload-ReadByteArray-Failed to read the message"
									 );
				return false;
				}

			if (_cpuPresetSize > _cpuPayloadNumber * X_PRESET_SEGMENT_SIZE)
				{
				int index = _cpuPayloadNumber * X_PRESET_SEGMENT_SIZE;
				int max = index + X_PRESET_SEGMENT_SIZE;
				if (max >= _cpuPresetSize)
					{
					max = (int)_cpuPresetSize;
					}
				if (max >= _cpuPresetData.Length)
					{
					max = _cpuPresetData.Length;
					}
				while (index < max)
					{
					_cpuPresetData[index] = reader.ReadByte();
					index++;
					}
				}
			else
				{
				EvlerioLogger.Log(EvlerioLogger.LOG_DEBUG, "CPUPresetLoadPayload : Read Bytearray - Index bigger than total size");
				}

			return true;
			}

        /// <summary>
        /// Writes the byte array
        /// </summary>
        /// <param name="writer">binary writer object</param>
        /// <returns>true if the write is sucessful</returns>
		public override bool	WriteByteArray ( BinaryWriter writer ) 
			{

			if ( _cpuPresetData == null )
				{

				EvlerioLogger.Log(EvlerioLogger.LOG_DEBUG,
									 "CPUPresetLoadPayload-WriteByteArray-Payload data not prepared!"
									 );
				return false;
				}

			if ( false == base.WriteByteArray (writer) ) 
				{

				EvlerioLogger.Log(EvlerioLogger.LOG_DEBUG,
									 "CPUPresetLoadPayload-WriteByteArray-Failed to read the message"
									 );
				return false;
				}

			if (_cpuPresetSize > _cpuPayloadNumber * X_PRESET_SEGMENT_SIZE)
				{
				int index = _cpuPayloadNumber * X_PRESET_SEGMENT_SIZE;
				int max = index + X_PRESET_SEGMENT_SIZE;
				int limit = _cpuPresetData.Length;
				while (index < max)
					{
					if (index < limit)
						{
						writer.Write(_cpuPresetData[index]);
						}
					else
						{
						writer.Write((byte)0);
						}
					index++;
					}
				}
			else
				{
				EvlerioLogger.Log(EvlerioLogger.LOG_DEBUG, "CPUPresetLoadPayload : Write Bytearray - Index bigger than total size");
				}

			return true;
			}
        /// <summary>
        /// Loads the message buffer with the presetsize and the preset data. 
        /// </summary>
        /// <param name="presetSize">Stores the preset file size of the incoming data</param>
        /// <param name="presetData">stores the preset data corresponding tothe preset size in a byte array</param>
		public void LoadMessageBuffer (  UInt32 presetSize, byte[] presetData ) 
			{

			if (presetSize > 0 && presetData != null && presetData.Length > 0)
				{
				_cpuPresetSize = presetSize;
				_cpuPresetData = presetData;
				}
			else
				{
				EvlerioLogger.Log(EvlerioLogger.LOG_DEBUG, "CPUPresetLoadPayload : Load Message Buffer - Invalid message");
				EvlerioLogger.Log(EvlerioLogger.LOG_DEBUG, "CPUPresetLoadPayload : Load Message Buffer - Size " + presetSize);
				if (presetData == null)
					{
					EvlerioLogger.Log(EvlerioLogger.LOG_DEBUG, "CPUPresetLoadPayload : Load Message Buffer - Data is Null");
					}
				}
			
			}
        /// <summary>
        /// Loads the message buffer with the preset size only
        /// </summary>
        /// <param name="presetSize">preset size</param>
		public void LoadMessageSize ( UInt32 presetSize ) 
			{

			if ( presetSize > 0 )
				{
				_cpuPresetSize = presetSize;
				}
			else
				{
				EvlerioLogger.Log(EvlerioLogger.LOG_DEBUG, "CPUPresetLoadPayload : Load Message Buffer - Invalid Size");
				}
			}
        /// <summary>
        /// The method loads parameter values into the payload.  Non relevannt
        /// </summary>
        /// <param name="deviceID">the object id of the device for which the parameter is to be loaded</param>
        /// <param name="paramID">the object id of the parameter to be loaded</param>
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
        /// <returns></returns>
		public override int ReadFromMessage ( EvlerioDeviceID deviceID,  EvlerioDSPParameterID paramID ) 
			{
            int value = base.ReadFromMessage(deviceID, paramID);

			//DO NOTHING

			return 0;

			}

        /// <summary>
        /// Gets the current preset size
        /// </summary>
        /// <returns></returns>
		public uint GetBufferPresetSize ()
			{

			return _cpuPresetSize;

			}

		# endregion


                }// CPUPresetLoadPayload
}
