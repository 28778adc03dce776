using System;
using System.IO;


using Evlerio.ObjectID;
using Evlerio.Utilities;

namespace Evlerio.Messaging
	{
    /// <summary>
    /// <para>
    /// The class is the top level class and inherits from the EvlerioMessage class.
    /// It is designed to create, read and write multi DSP messages, mainly the payload type
    /// and its associated packets. </para>
    /// <para lang="japanese">
    /// 多層メッセージ・クラスは、EvlerioMessageクラスを継承して、多層タイプのメッセージの作成、書き込み、読み出しを行うクラスである。
    /// </para>
    /// </summary>
	public class EvlerioDSPMultiMessage : EvlerioMessage
	{

		# region "--Variables--"

		private const UInt16 _messPayloadRuleID = 0;

		 protected DSPMultiPayload _messPayload = null;
		# endregion

		# region "--Constructor--"
        /// <summary>
        /// DSP Multi message Constructor
        /// </summary>
		public EvlerioDSPMultiMessage ()
			{


			this.LoadMessageHeaderPayloadType (PayloadType.MULTI_DSP_PAYLOAD);

			_messPayload     = new DSPMultiPayload () ;

			}

		# endregion

		# region "--Public Functions--"
        /// <summary>
        /// Calculates the message size
        /// </summary>
        /// <returns>message size</returns>
		public override uint CalculateMessageSize ()
			{

			uint size = base.CalculateMessageSize ();

			if ( _messPayload != null )
				{
				size += _messPayload.CalculateMessageSize ();
				}


			return size;

			}
        /// <summary>
        /// Reads multiple bytes from payload
        /// </summary>
        /// <param name="reader">binary reader object</param>
        /// <returns>true if bytes were correctly read</returns>
		public override bool ReadByteArray (BinaryReader reader) 
			{

			bool bReadSuccessful = false;


				if ( !base.ReadByteArray (reader) ) 
					{

					EvlerioLogger.Log(EvlerioLogger.LOG_DEBUG,
										 "EvlerioDSPMultiMessage-ReadByteArray-Failed to read the message"
										 );
					return false;
					}

				bReadSuccessful = _messPayload.ReadByteArray ( reader );

				return bReadSuccessful;
			}
        /// <summary>
        /// Writes multiple bytes to payload
        /// </summary>
        /// <param name="writer">binary writer object</param>
        /// <returns>true if bytes were correctly written</returns>
		public override bool WriteByteArray ( BinaryWriter writer ) 
			{

			bool bWriteSuccessful = false;
			if ( base.WriteByteArray ( writer ) == false )
				{

				EvlerioLogger.Log(EvlerioLogger.LOG_DEBUG,
 					        "EvlerioDSPMultiMessage-WriteByteArray-Failed to read the message"
							);
			
				 return false ;

				}

			
			bWriteSuccessful = _messPayload.WriteByteArray ( writer );

			return bWriteSuccessful;
			}

        /// <summary>
        /// <para>The method loads parameter values into the payload. Note the that the payload type
        /// is loaded by the base class to the packet with the variable and all other information loaded to the payload structure.</para>
        /// </summary>
        /// <param name="deviceID">the object id of the device for which the parameter is to be loaded</param>
        /// <param name="paramID">the object id of the parameter to be loaded</param>
        /// <param name="value">the value to be loaded into the payload</param>
		public override void LoadMessage ( EvlerioDeviceID deviceID, EvlerioDSPParameterID paramID, int value ) 
			{

			base.LoadMessage (deviceID, paramID, value);
			if ( paramID != null )
				{
				 this.LoadMessageHeaderPayloadType (PayloadType.MULTI_DSP_PAYLOAD);
				}

			if ( _messPayload == null )
				{
				EvlerioLogger.Log(
					EvlerioLogger.LOG_DEBUG, "EvlerioDSPMultiMessage : LoadMessage - Payload Not Created "
					);
				return ;
				}


			 _messPayload.LoadMessage ( deviceID, paramID, value );


			}

        /// <summary>
        /// Reads the parameter values
        /// </summary>
        /// <param name="deviceID">the object id of the device for which the parameter is to be read</param>
        /// <param name="paramID">the object id of the parameter to be read parameter</param>
        /// <returns></returns>
		public override int ReadFromMessage ( EvlerioDeviceID deviceID,  EvlerioDSPParameterID paramID ) 
			{

			int value = base.ReadFromMessage (deviceID, paramID);

			if (  _messPayload == null)
				{
				EvlerioLogger.Log(
					EvlerioLogger.LOG_DEBUG, "EvlerioDSPMultiMessage : ReadFromMessage - Payload Not Created "
					);
				return 0 ;
				}

			return  _messPayload.ReadFromMessage( deviceID, paramID );

			}
        /// <summary>
        /// Reads the parameter values
        /// </summary>
        /// <param name="deviceIDs">device id param</param>
        /// <param name="paramIDs">paramter id</param>
        /// <returns>read values</returns>
		public int[] ReadMultiDSPDataFromMessage (  ref EvlerioDeviceID[] deviceIDs, ref EvlerioDSPParameterID[] paramIDs ) 
			{

			if (  _messPayload == null)
				{
				EvlerioLogger.Log(
					EvlerioLogger.LOG_DEBUG, "EvlerioDSPMultiMessage : ReadFromMessage - Payload Not Created "
					);
				return null ;
				}

			int[] values = _messPayload.ReadMultiDSPDataFromMessage (ref deviceIDs, ref paramIDs );

			if ( values != null )
				{

				if (values.Length > 0 )
					{
					for ( int i = 0; i < values.Length; i++ )
						{

						int value = ReadFromMessage (deviceIDs [i], paramIDs [i]);

						}
					}
				}
			
			return values;
			}


		# endregion
        }
}
