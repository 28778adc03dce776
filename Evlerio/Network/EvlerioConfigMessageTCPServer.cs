/*
 * Runs one background thread that listens for TCP connections on the local address and answers
 * configuration requests from one connected client at a time. TCPServerProc reads each message
 * into a reusable buffer, works out its full length from the header, dispatches on payload type
 * and command, hands the parsed request to a Process method and writes a status response back on
 * the same stream. The Process methods turn requests addressed to this device into the static
 * events declared below, whose subscribers are shared by every instance. StartServer must follow
 * construction; StopServer sets the stop flags and closes the sockets so the blocked thread wakes
 * and exits.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Runtime.CompilerServices;

using Evlerio.Messaging;
using Evlerio.ObjectID;
using Evlerio.Utilities;

namespace Evlerio.Network 
    {
    /// <summary>
    /// This class creates an TCP listening thread that accepts configuration requests/ notify messages
    /// </summary>

    public class EvlerioConfigMessageTCPServer: EvlerioNetwork
        { 

        # region "--EvlerioConfigMessageTCPServer()"
        //--Constructor--

        public EvlerioConfigMessageTCPServer()
            {
            // The constructor only creates the thread; nothing listens until StartServer is
            // called. A Thread can be started only once, so each instance supports a single
            // StartServer call.
            EvlerioLogger.Log(EvlerioLogger.LOG_DEBUG, "EvlerioConfigMessageTCPServer : " +
                                "Constructing");

            //-- Create the server thread--

            _tcpServerThread = new Thread(new ThreadStart(TCPServerProc));

            }// _EvlerioConfigMessageTCPServer()//

# endregion
    
        

         # region "--public variables for Schematic details--"

        //--Needed for Inter Thread communication--
        public static uint _schematicSize = 0;
        public static string _schematicID = null;

        /// <summary>
        /// Port the server listens on (at the local IP address). Tests may point it at another port.
        /// </summary>
        public static int _serverPort = TCP_SERVER_PORT;
        # endregion

        # region "--Event Handlers and its subscriptors--"
        
        /// <summary>
        /// Backing delegates for the public static events. Because they are static, a handler added
        /// through any instance is raised by every server instance. Delegates are immutable, so add
        /// and remove replace the field with a new combined list rather than changing it in place.
        /// </summary>
        private static NetworkConfigInfoEventHandler DeviceConfigFileUplaodedEvent;
        private static NetworkConfigInfoEventHandler DeviceImageFileUploadedEvent ;

        /// <summary>
        /// The name-set handlers are invoked directly on the server thread, while the reset and
        /// flashing handlers are handed to StartNetworkConfigHandler.
        /// </summary>
        private static NetworkDeviceInfoEventHandler DeviceNameSetEvent ;
        private static NetworkDeviceInfoEventHandler DeviceResetRequestEvent ;
        private static NetworkDeviceInfoEventHandler DeviceFlashingChangedEvent ;

        /// <summary>
        /// To notify that the message has arrived
        /// </summary>
        public static event NetworkConfigInfoEventHandler DeviceConfigFileUplaoded
            {
            // Synchronized on a static accessor locks on the type, so concurrent adds and removes
            // cannot overwrite each other's Combine or Remove result.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add      { DeviceConfigFileUplaodedEvent = (NetworkConfigInfoEventHandler)Delegate.Combine(DeviceConfigFileUplaodedEvent, value); }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove   { DeviceConfigFileUplaodedEvent = (NetworkConfigInfoEventHandler)Delegate.Remove(DeviceConfigFileUplaodedEvent, value); }
            }//event NetworkConfigInfoEventHandler DeviceConfigFileUplaoded//

         /// <summary>
        /// To notify that the message has arrived
        /// </summary>
        public static event NetworkConfigInfoEventHandler DeviceImageFileUploaded
            {
            // The raising code reads the field once into a local, so it does not need this lock.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { DeviceImageFileUploadedEvent = (NetworkConfigInfoEventHandler)Delegate.Combine(DeviceImageFileUploadedEvent, value); }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { DeviceImageFileUploadedEvent = (NetworkConfigInfoEventHandler)Delegate.Remove(DeviceImageFileUploadedEvent, value); }
            }//event NetworkConfigInfoEventHandler DeviceImageFileUploaded//
       
          /// <summary>
         /// To notify that the message has arrived
         /// </summary>
        public static event NetworkDeviceInfoEventHandler DeviceNameSet
            {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { DeviceNameSetEvent = (NetworkDeviceInfoEventHandler)Delegate.Combine(DeviceNameSetEvent, value); }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { DeviceNameSetEvent = (NetworkDeviceInfoEventHandler)Delegate.Remove(DeviceNameSetEvent, value); }
            }//event NetworkDeviceInfoEventHandler DeviceNameSet//

        /// <summary>
        /// To notify that the message has arrived
        /// </summary>
        public static event NetworkDeviceInfoEventHandler DeviceResetRequest
            {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { DeviceResetRequestEvent = (NetworkDeviceInfoEventHandler)Delegate.Combine(DeviceResetRequestEvent, value); }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { DeviceResetRequestEvent = (NetworkDeviceInfoEventHandler)Delegate.Remove(DeviceResetRequestEvent, value); }
            }//event NetworkDeviceInfoEventHandler DeviceResetRequest//

       
        /// <summary>
        /// To notify that the message has arrived
        /// </summary>
        public static event NetworkDeviceInfoEventHandler DeviceFlashingChanged
            {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { DeviceFlashingChangedEvent = (NetworkDeviceInfoEventHandler)Delegate.Combine(DeviceFlashingChangedEvent, value); }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { DeviceFlashingChangedEvent = (NetworkDeviceInfoEventHandler)Delegate.Remove(DeviceFlashingChangedEvent, value); }
            }//event NetworkDeviceInfoEventHandler DeviceFlashingChanged//

        # endregion

        
        # region "--private variables--"
        
        //--Server Thread--

        private Thread _tcpServerThread = null;

        //--TCP Components--

        private TcpListener _tcpListener = null;
        /// <summary>
        /// The one connection being served. Both fields are set by the server thread and closed
        /// either there or by StopServer on another thread.
        /// </summary>
        private TcpClient _tcpAcceptedClient = null;
        private NetworkStream _tnwStream = null;
        /// <summary>
        /// _keepConnection ends the read loop for the current client; _performedStop ends the outer
        /// listen loop, and nothing in this class resets it, so a stopped instance does not listen
        /// again.
        /// </summary>
        private bool _keepConnection = true;

        //--For Server Shutdown--
        private bool _performedStop = false;


        # endregion

        # region "--StartServer () and StopServer()--"
        //--------------------------------------------------------
        //-- <fnName> StartServer </fnName>
        //-- <desc> This starts the TCP client --</desc>
        //--------------------------------------------------------

        public void StartServer ()
            {

             if (null != _tcpServerThread) 
                {
                // Starts TCPServerProc; Thread.Start throws ThreadStateException if it is called a
                // second time on the same thread.
                _tcpServerThread.Start ();
                }// if (null != _tcpServerThread) 

            else
                {

                //-- !!Error --
                EvlerioLogger.Log(EvlerioLogger.LOG_DEBUG, "StartUDPServer : " +
                                    "Server thread not initialized"
                                    );

                }// else

            }// StartServer()

        //--------------------------------------------------------
        //-- <fnName> StopServer </fnName>
        //-- <desc> This stops the TCP client --</desc>
        //--------------------------------------------------------

        public void StopServer ()
            {

             //--Start the shutdown sequence --

            if (_tcpServerThread != null)
                {

                //--Set before the sockets close: closing them wakes the server thread, which must
                //--then see the stop rather than listen again
                _keepConnection = false;
                _performedStop = true;

                // Stopping the listener makes a pending AcceptTcpClient throw, which sends the
                // server thread to its outer catch and ends it. The stream and client are closed
                // only while a listener exists, which covers the whole time a client is connected,
                // because the thread clears _tcpListener only after it has closed them.
                if (null != _tcpListener)
                    {

                    _tcpListener.Stop();
                    _tcpListener = null;

                    if (null != _tnwStream)
                        {
                        // Closing the stream makes a blocked Read on the server thread throw, so
                        // the per-message catch clears _keepConnection and the outer loop then
                        // sees _performedStop.
                        _tnwStream.Close();
                        _tnwStream = null;
                        }

                    if (null != _tcpAcceptedClient)
                        {
                        _tcpAcceptedClient.Close();
                        _tcpAcceptedClient = null;
                        }
                    } // if (null != _tcpListener) 

                } // if (_tcpServerThread != null)

            }// StopServer()

        # endregion

        # region "--void TCPServerProc()--"

		/// <summary>
		/// Server thread body: each pass of the outer loop opens a listener, waits for one client,
		/// serves it until it disconnects or a message fails, releases the sockets and listens
		/// again. Any exception outside the per-message try, including the one AcceptTcpClient
		/// throws when StopServer stops the listener, ends the thread.
		/// </summary>
		private void TCPServerProc()
			{

			//-- Variable Declaration --

			EvlerioCPUPCPanelLoadMessage panelLoadMessage = new EvlerioCPUPCPanelLoadMessage();
			// Each request type has one message object, created once per thread and refilled by
			// ReadMessage for every request. They are locals of this thread, so no other code
			// shares them.
			EvlerioCPUPCImageLoadMessage imageLoadMessage = new EvlerioCPUPCImageLoadMessage();
			EvlerioCPUDeviceNameMessage deviceNameMessage = new EvlerioCPUDeviceNameMessage();

			EvlerioCPUCommandMessage messageCPUTCPTestRequest = new EvlerioCPUCommandMessage();		// TCP test request message
			// Refilled by PrepareCPUMessage before each reply.
			EvlerioCPUCommandMessage cpuResponseCommandMessage = new EvlerioCPUCommandMessage();	// Response message
			EvlerioCPUCommandMessage resetDeviceCommandMessage = new EvlerioCPUCommandMessage();	// Reset device command message
			EvlerioCPUActionMessage deviceFlashingCommandMessage = new EvlerioCPUActionMessage();	// Flashing action message
			PayloadType payloadType;
			CPUPayloadCommand payloadCommand;

			// This default-constructed device ID goes into every response; nothing in this method
			// changes it.
			EvlerioDeviceID deviceID = new EvlerioDeviceID ();
        
			EvlerioDSPParameterID paramID = new EvlerioDSPParameterID();
			// 4194304 bytes (4 × 1024 × 1024) holds one whole message. Every message is read into
			// it from offset 0, so dataLength + 2 bytes must fit in it.
			byte[] receivedData = new byte[4194304];

			while (false == _performedStop)
				{

				try {

	                // The local address and _serverPort are read again on every pass, so a change
	                // to either takes effect the next time the server starts listening.
	                string ip4Address = EvlerioUtility.IpAddressToString(EvlerioSystemSettings._localIpAddress);
	                IPAddress local_address = IPAddress.Parse(ip4Address);
	                _tcpListener = new TcpListener(local_address, _serverPort);

	                // call the start of the server here
	                _tcpListener.Start();
	            
					// Reset for each new client because the previous client's loop left it false.
					_keepConnection = true;

	                // Blocks until a client connects. Only this client is served until its loop
	                // ends; after that the listener is stopped and a new one is created.
	                _tcpAcceptedClient = _tcpListener.AcceptTcpClient();
	                 _tnwStream = _tcpAcceptedClient.GetStream();

					while (_keepConnection)
	                    {

						try
	                        {
							bool requestProcessed;

							// The first read may return only part of a message; at least 3 bytes
							// are needed to hold the length field at offsets 1 and 2.
							int bytesRead = _tnwStream.Read(receivedData, 0, receivedData.Length);
							if (bytesRead > 2) {

								EvlerioLogger.DumpMsg( receivedData, "EvlerioConfigMessageTCPServer : Received", bytesRead );
								//-- Forming the length and processing the packets --

								ushort tempLength     = (ushort) (receivedData[1] + receivedData[2] * 256 );
								// Bytes 1 and 2 are combined low byte first (0x01, 0x2C gives
								// 0x2C01) and passed through SwapUInt16 to get the length the
								// sender wrote.
								uint dataLength		  = EvlerioUtility.SwapUInt16 (tempLength );
								// A length field of 65535 is a marker: the real length is then a
								// 32-bit value in bytes 21 to 24, which can only be decoded once
								// 25 bytes have arrived.
								bool shouldDataBeMoreThan255 = ( dataLength == 65535 );

								if ((shouldDataBeMoreThan255) && ( bytesRead >= 25 ))
									{
									// High word from bytes 21 and 22, low word from 23 and 24,
									// each swapped like the 16-bit length. With a high word of 1
									// and a low word of 16, the length is 1 × 65536 + 16 = 65552.
									ushort highWord		  = (ushort) (receivedData[21] + receivedData[22] * 256 );
									highWord			  = EvlerioUtility.SwapUInt16 (highWord );
									ushort lowWord		  = (ushort) (receivedData[23] + receivedData[24] * 256 );
									lowWord				  = EvlerioUtility.SwapUInt16 (lowWord );
									dataLength			  = highWord * 256u * 256u + lowWord;
									}

								// Keeps reading until dataLength + 2 bytes are in the buffer, each
								// read appending at bytesRead. For a length field of 300, the loop
								// stops once 302 bytes have arrived.
								while (bytesRead < dataLength + 2)
	                                {

									int ret = _tnwStream.Read (receivedData, bytesRead, receivedData.Length - bytesRead);
									bytesRead += ret;

									// Decodes the 32-bit length here when the first read held
									// fewer than 25 bytes. The dataLength == 65535 test keeps it
									// from being decoded again once it has been replaced by
									// another value.
									if ( (shouldDataBeMoreThan255) && ( dataLength == 65535 ) &&
										 ( bytesRead >= 25 ) )
										{
										ushort highWord		  = (ushort) (receivedData[21] + receivedData[22] * 256 );
										highWord			  = EvlerioUtility.SwapUInt16 (highWord );
										ushort lowWord		  = (ushort) (receivedData[23] + receivedData[24] * 256 );
										lowWord				  = EvlerioUtility.SwapUInt16 (lowWord );
										dataLength			  = highWord * 256u * 256u + lowWord;
										}

	                                }
					   
								// Dispatch looks only at the header of the reassembled message;
								// the matching message object's ReadMessage then parses the same
								// buffer.
								payloadType  = EvlerioMessage.ChecktMessageHeaderPayloadType(receivedData);

								switch (payloadType)
									{
									case PayloadType.CPU_PAYLOAD :
										payloadCommand = EvlerioCPUMessage.GetMessageCommand(receivedData);
									
										switch ( payloadCommand )
											{

											// The test request is answered with a fixed response,
											// with no Process step and no MAC checks.
											case CPUPayloadCommand.CPU_WRITE_TCP_TEST_REQUEST :

												//-- Move back pointer to start of message and load message struct with info -->

												if (messageCPUTCPTestRequest.ReadMessage (receivedData)) 
													{
													// Both trailing arguments are 0 here; in the other
													// cases the last one carries 0 for processed and 1
													// for rejected.
													cpuResponseCommandMessage.PrepareCPUMessage (
														CPUPayloadCommand.CPU_WRITE_TCP_TEST_RESPONSE , 
														deviceID , 
														0, 
														0
														);

													// Sends the reply on the stream of the client that
													// made the request.
													SendTCPCPUResponseMessage (_tnwStream, messageCPUTCPTestRequest, cpuResponseCommandMessage );
	                                       
													}// if (messageCPUTCPTestRequest.ReadMessage (receivedData)) 

												else
													{
													// A request that ReadMessage cannot parse is only
													// logged; the client gets no response to it.
													EvlerioLogger.Log(EvlerioLogger.LOG_DEBUG, "EvlerioConfigMessageTCPServer : TCP Test - Unable to load the Message");
													}

												break;


											case CPUPayloadCommand.CPU_WRITE_DEVICE_NAME_REQUEST:

												//-- parse the packet here --//

												if ( deviceNameMessage.ReadMessage (receivedData) )
													{

													//-- Acknowledge every request, the status tells whether it was processed --
													requestProcessed = ProcessDeviceNameRequest ( deviceNameMessage );

													// Every parsed request is acknowledged: status 0
													// when ProcessDeviceNameRequest accepted it, 1 when
													// its MAC checks rejected it.
													cpuResponseCommandMessage.PrepareCPUMessage (
														CPUPayloadCommand.CPU_WRITE_DEVICE_NAME_RESPONSE , 
														deviceID , 
														0, 
														(true == requestProcessed ? (byte)0 : (byte)1)
														);
	                                                
													SendTCPCPUResponseMessage (_tnwStream, deviceNameMessage, cpuResponseCommandMessage );

													}// if ( LoadMessageStructure ( deviceNameMessage, receivedData ) )

												else
													{
													EvlerioLogger.Log(EvlerioLogger.LOG_DEBUG, "EvlerioConfigMessageTCPServer : Device Name Change - Unable to load the Message");
													}


												break;

											case CPUPayloadCommand.CPU_WRITE_RESET_DEVICE_REQUEST :

												//-- parse the packet here --//

												if ( resetDeviceCommandMessage.ReadMessage (receivedData) )
													{

													// Status 0 means only that the MAC checks passed,
													// whether or not any reset handler is subscribed.
													requestProcessed = ProcessResetDeviceRequest( resetDeviceCommandMessage );

													cpuResponseCommandMessage.PrepareCPUMessage (
														CPUPayloadCommand.CPU_WRITE_RESET_DEVICE_RESPONSE , 
														deviceID , 
														0, 
														(true == requestProcessed ? (byte)0 : (byte)1)
														);
	                                                
													SendTCPCPUResponseMessage (_tnwStream, resetDeviceCommandMessage, cpuResponseCommandMessage );

													}// if ( LoadMessageStructure ( resetDeviceCommandMessage, receivedData ) )

												else
													{
													EvlerioLogger.Log(EvlerioLogger.LOG_DEBUG, "EvlerioConfigMessageTCPServer : Device Reset - Unable to load the Message");
													}


												break;
	                                   
											case CPUPayloadCommand.CPU_WRITE_DEVICE_FLASH_REQUEST :

												//-- parse the packet here --//

												if ( deviceFlashingCommandMessage.ReadMessage (receivedData) )
													{

													// As with reset, status 0 reflects the MAC checks,
													// not whether a handler ran.
													requestProcessed = ProcessDeviceFlashingRequest( deviceFlashingCommandMessage );

													cpuResponseCommandMessage.PrepareCPUMessage (
														CPUPayloadCommand.CPU_WRITE_DEVICE_FLASH_RESPONSE , 
														deviceID , 
														0, 
														(true == requestProcessed ? (byte)0 : (byte)1)
														);
	                                                
													SendTCPCPUResponseMessage (_tnwStream, deviceFlashingCommandMessage, cpuResponseCommandMessage );

													}// if ( LoadMessageStructure ( deviceFlashingCommandMessage, receivedData ) )

												else
													{
													EvlerioLogger.Log(EvlerioLogger.LOG_DEBUG, "EvlerioConfigMessageTCPServer : Device Flashing - Unable to load the Message");
													}


												break;

											// The Ethernet info request shares the default branch,
											// so it and any unknown CPU command are logged and get
											// no reply.
											case CPUPayloadCommand.CPU_WRITE_ETHERNET_INFO_REQUEST :
											default :

												EvlerioLogger.Log(EvlerioLogger.LOG_DEBUG,
																	"EvlerioConfigMessageTCPServer : Ethernet info " + payloadCommand
																	);

												break;
											}//Switch

										break;

									// DSP and multi-DSP payloads arriving on this port are logged
									// and not answered; the connection stays open.
									case PayloadType.DSP_PAYLOAD :

										//-- parse the packet here --//
	                                
										EvlerioLogger.Log(EvlerioLogger.LOG_DEBUG,
															"EvlerioConfigMessageTCPServer : DSP packet not handled");

										break;

									case PayloadType.MULTI_DSP_PAYLOAD :

										//-- parse the packet here --//
	                                
										EvlerioLogger.Log(EvlerioLogger.LOG_DEBUG,
															"EvlerioConfigMessageTCPServer : Multi DSP packet not handled");

										break;


									// PC payloads read their command through the same CPU command
									// reader and cover panel and image uploads.
									case PayloadType.PC_PAYLOAD :
	                                
										//-- parse the packet here --//

										payloadCommand = EvlerioCPUMessage.GetMessageCommand ( receivedData );

										switch ( payloadCommand )
											{

											case CPUPayloadCommand.CPUPC_WRITE_PANEL_LOAD_REQUEST :

												if ( panelLoadMessage.ReadMessage (receivedData) )
													{

													// The upload event runs on this thread inside
													// ProcessPanelLoadMessage, so the response is
													// written only after every subscriber has returned.
													requestProcessed = ProcessPanelLoadMessage ( panelLoadMessage );

													cpuResponseCommandMessage.PrepareCPUMessage (
														CPUPayloadCommand.CPUPC_WRITE_PANEL_LOAD_RESPONSE , 
														deviceID , 
														0, 
														(true == requestProcessed ? (byte)0 : (byte)1)
														);
	                                                
													SendTCPCPUResponseMessage (_tnwStream, panelLoadMessage, cpuResponseCommandMessage );

													}// if ( panelLoadMessage.ReadMessage (receivedData) )

												else
													{
													EvlerioLogger.Log(EvlerioLogger.LOG_DEBUG, "EvlerioConfigMessageTCPServer : Panel Load - Unable to load the Message");
													}

												break;
	                                
											case CPUPayloadCommand.CPUPC_WRITE_PANEL_IMAGE_LOAD_REQUEST :

												if ( imageLoadMessage.ReadMessage (receivedData) )
													{

													// The same synchronous event flow applies to image
													// uploads.
													requestProcessed = ProcessImageLoadMessage ( imageLoadMessage );

													cpuResponseCommandMessage.PrepareCPUMessage (
														CPUPayloadCommand.CPUPC_WRITE_PANEL_IMAGE_LOAD_RESPONSE , 
														deviceID , 
														0, 
														(true == requestProcessed ? (byte)0 : (byte)1)
														);
	                                                
													SendTCPCPUResponseMessage (_tnwStream, imageLoadMessage, cpuResponseCommandMessage );

													}// if ( imageLoadMessage.ReadMessage (receivedData) )

												else
													{
													EvlerioLogger.Log(EvlerioLogger.LOG_DEBUG, "EvlerioConfigMessageTCPServer : Image Load - Unable to load the Message");
													}

												break;
											// A panel load response arriving here is treated like
											// an unknown command: logged and not answered.
											case CPUPayloadCommand.CPUPC_WRITE_PANEL_LOAD_RESPONSE:
											default :
												EvlerioLogger.Log(EvlerioLogger.LOG_DEBUG,
																	"EvlerioConfigMessageTCPServer : CPU PC payload request" + payloadCommand);
												break;

											}// switch
										break;
	                                          
								
									// Unknown payload types are logged and the connection stays
									// open.
									default :
										EvlerioLogger.Log(EvlerioLogger.LOG_DEBUG,
															"EvlerioConfigMessageTCPServer : Invalid packet received");
										break;
									
									}//Switch

								// After each handled message the connection stays open unless
								// StopServer has set _performedStop in the meantime.
								_keepConnection = (  true == _performedStop ? false : true );
								}
							else
								{
								// A read of 0 bytes (the client closed) or of only 1 or 2 bytes
								// ends this client's session, and the thread goes back to
								// listening.
								_keepConnection = false;
								}// if (bytesRead > message header size) 

							}// try 
						catch (Exception e) 
							{
							// Any failure while reading or handling one message ends this client's
							// session but not the thread. This includes a throwing event
							// subscriber and a stream closed by StopServer. No response is sent
							// for that message.
							EvlerioLogger.Log(EvlerioLogger.LOG_DEBUG, "EvlerioConfigMessageTCPServer : TCPServerProc exception :" + e.ToString());

							//-- shutdown connection here --//
							_keepConnection = false;
							}

					}// while (_keepConnection)

	                        //-- free up resources

	                if (null != _tnwStream)
	                    {
	                    // Releases this client's sockets before listening again. StopServer may
	                    // already have closed and cleared some of them, hence the null checks.
	                    _tnwStream.Close();
	                    _tnwStream = null;
	                    }

	                if ( null != _tcpAcceptedClient)
	                    {
	                    _tcpAcceptedClient.Close();
	                    _tcpAcceptedClient = null;
	                    }

	                if ( null != _tcpListener)
	                    {
	                    // The listener is stopped and created again for each client, so no further
	                    // connection is accepted while a client is being served.
	                    _tcpListener.Stop();
	                    _tcpListener = null;
	                    }

	                }  //try

	            catch (Exception e)
	                {
	                // Reached when the address cannot be parsed or bound, when AcceptTcpClient
	                // fails (including after StopServer stops the listener) or when cleanup
	                // throws. The thread ends here and does not listen again.
	                EvlerioLogger.Log(EvlerioLogger.LOG_DEBUG, "EvlerioConfigMessageTCPServer : TCPServerProc exception :" + e.ToString());
	                return;
	                }

				}// while (false == _performedStop)

			}// TCPServerProc()

		# endregion


        # region "--private bool ProcessPanelLoadMessage ( EvlerioCPUPCPanelLoadMessage pMessage )--"

        //--------------------------------------------------------
        //-- <fnName> bool ProcessPanelLoadMessage ( EvlerioCPUPCPanelLoadMessage pMessage ) </fnName>
        //-- <desc> To process the panel load message, load it to
        //			the device, if matched </desc>
		//-- <piParam name="pMessage"> Panel Message: EvlerioCPUPCPanelLoadMessage</piParam>
		//-- <returns> true if proper message format: bool </returns>
        //--------------------------------------------------------

		private bool ProcessPanelLoadMessage ( EvlerioCPUPCPanelLoadMessage pMessage ) 
			{

			EvlerioDeviceID deviceID										  = new EvlerioDeviceID();
			string schematicId											  = null;
			// A new 4194304-byte array is created for each upload and passed by ref to
			// ReadMessageBuffer. The event gets whichever array comes back, and it is not reused
			// for later requests.
			byte[] schematicData										  = new byte[4194304];
			uint schematicDataSize                                        = 0;
			// Copying the delegate to a local before the null test means a handler removed on
			// another thread between the test and the call cannot leave a null to invoke.
			NetworkConfigInfoEventHandler DeviceConfigFileUplaodedEventCpy = DeviceConfigFileUplaodedEvent;

			//-- Ignore packets sent by this device itself
			if ( true == pMessage.CheckSourceMacAddress ( EvlerioSystemSettings._macAddress ) )
			    {

			    EvlerioLogger.Log(EvlerioLogger.LOG_DEBUG, "EvlerioConfigMessageTCPServer : Ignoring packet received from self");
			    return false;

			    }

			//-- Ignore packets not addressed to this device
			if ( false == pMessage.CheckDestionationMacAddress ( EvlerioSystemSettings._macAddress ) )
			    {

			    EvlerioLogger.Log(EvlerioLogger.LOG_DEBUG, "EvlerioConfigMessageTCPServer : Ignoring packet not addressed to this device");
			    return false;

			    }

			// Called with the new deviceID and a null parameter ID; whatever it stores in deviceID
			// is what the event reports.
			pMessage.ReadFromMessage ( deviceID, null );

			// Returns the schematic byte count; the ID and data come back through the ref
			// parameters.
			schematicDataSize	  = pMessage.ReadMessageBuffer ( ref schematicId, ref schematicData );

			if (DeviceConfigFileUplaodedEventCpy != null )
				{

				EvlerioNetworkConfigInfoEventArgs deviceConfigFileUploadedEvent  = new EvlerioNetworkConfigInfoEventArgs () ; 
                deviceConfigFileUploadedEvent.SetConfigFileInfo (
						 deviceID.GetDeviceID() , 
						deviceID, schematicId, schematicData, schematicDataSize);
                // Subscribers run synchronously on the server thread. An exception from one
                // propagates to TCPServerProc's per-message catch and ends the client session.
                DeviceConfigFileUplaodedEventCpy (this, deviceConfigFileUploadedEvent);
				
				}// if (DeviceConfigFileUplaoded != null)

			// True even when no handler is subscribed, so the client is told the upload was
			// accepted either way.
			return true;

			}

	# endregion

        # region "--private bool ProcessImageLoadMessage ( EvlerioCPUPCImageLoadMessage pMessage )--"

        //--------------------------------------------------------
        //-- <fnName> bool ProcessImageLoadMessage ( EvlerioCPUPCImageLoadMessage pMessage ) </fnName>
        //-- <desc> To process the Image load message, load it to
        //			the device, if matched </desc>
		//-- <piParam name="pMessage"> Image Message: EvlerioCPUPCImageLoadMessage</piParam>
		//-- <returns> true if proper message format: bool </returns>
        //--------------------------------------------------------

		private bool ProcessImageLoadMessage ( EvlerioCPUPCImageLoadMessage pMessage ) 
			{

			EvlerioDeviceID deviceID								    = new EvlerioDeviceID ();
			string imageId											= null;

			byte[] imageData										= 
				new byte[4194304];
			uint imageDataSize                                      = 0;
			// Same flow as ProcessPanelLoadMessage, except that the image ID and data are raised
			// through DeviceImageFileUploaded.
			NetworkConfigInfoEventHandler DeviceImageFileUploadedEventCpy = DeviceImageFileUploadedEvent;

			//-- Ignore packets sent by this device itself
			if ( true == pMessage.CheckSourceMacAddress ( EvlerioSystemSettings._macAddress ) )
				{

				EvlerioLogger.Log(EvlerioLogger.LOG_DEBUG, "EvlerioConfigMessageTCPServer : Ignoring packet received from self");
				return false;

				}

			//-- Ignore packets not addressed to this device
			if ( false == pMessage.CheckDestionationMacAddress ( EvlerioSystemSettings._macAddress ) )
				{

				EvlerioLogger.Log(EvlerioLogger.LOG_DEBUG, "EvlerioConfigMessageTCPServer : Ignoring packet not addressed to this device");
				return false;

				}

			pMessage.ReadFromMessage ( deviceID, null );

			imageDataSize = pMessage.ReadMessageBuffer ( ref imageId, ref imageData );

			if (DeviceImageFileUploadedEventCpy != null )
				{

                EvlerioNetworkConfigInfoEventArgs deviceConfigInfoEvent = new EvlerioNetworkConfigInfoEventArgs () ; 
				deviceConfigInfoEvent.SetConfigFileInfo (
					 deviceID.GetDeviceID(), 
					deviceID, imageId, imageData, imageDataSize);
                DeviceImageFileUploadedEventCpy (this, deviceConfigInfoEvent);
				
				}// if (DeviceImageFileUploadedEvent != null)

			return true;

			}

	# endregion

        # region "--private bool ProcessDeviceNameRequest ( EvlerioCPUDeviceNameMessage pMessage )--"

        //--------------------------------------------------------
        //-- <fnName> bool ProcessDeviceNameRequest ( EvlerioCPUDeviceNameMessage pMessage ) </fnName>
        //-- <desc> To process the Device Name change message, load it to
        //			the device, if matched </desc>
		//-- <piParam name="pMessage"> Device Name Message: EvlerioCPUDeviceNameMessage</piParam>
		//-- <returns> true if proper message format: bool </returns>
        //--------------------------------------------------------

		
		private bool ProcessDeviceNameRequest ( EvlerioCPUDeviceNameMessage pMessage ) 
			{

			EvlerioDeviceID deviceID								= new EvlerioDeviceID ();
			string deviceName                                   = null;
			NetworkDeviceInfoEventHandler deviceNameSetEventCpy = DeviceNameSetEvent;

			//-- Ignore packets sent by this device itself
			if ( true == pMessage.CheckSourceMacAddress ( EvlerioSystemSettings._macAddress ) )
			    {

			    EvlerioLogger.Log(EvlerioLogger.LOG_DEBUG, "EvlerioConfigMessageTCPServer : Ignoring packet received from self");
			    return false;

			    }

			//-- Ignore packets not addressed to this device
			if ( false == pMessage.CheckDestionationMacAddress ( EvlerioSystemSettings._macAddress ) )
			    {

			    EvlerioLogger.Log(EvlerioLogger.LOG_DEBUG, "EvlerioConfigMessageTCPServer : Ignoring packet not addressed to this device");
			    return false;

			    }

			pMessage.ReadFromMessage ( deviceID, null );

			// The name comes back through the ref parameter and is stored on the device ID, which
			// is where subscribers read it.
			pMessage.ReadMessageBuffer ( ref deviceName );

			deviceID.SetDeviceName ( deviceName );

			if (deviceNameSetEventCpy != null )
				{

				// The third argument is 0 here; the flashing event uses it for the flashing type.
				EvlerioNetworkDeviceInfoEventArgs deviceNameSetEvent = new EvlerioNetworkDeviceInfoEventArgs(
					 deviceID.GetDeviceID() , 
					deviceID, 0);
                deviceNameSetEventCpy (this, deviceNameSetEvent);
                
				}// if (DeviceNameSetEvent != null)
			return true;

			}

		# endregion

        # region "--private bool ProcessResetDeviceRequest ( EvlerioCPUCommandMessage pMessage )--"

        //--------------------------------------------------------
        //-- <fnName> bool ProcessResetDeviceRequest ( EvlerioCPUCommandMessage pMessage ) </fnName>
        //-- <desc> To process the device reset message, load it to
        //			the device, if matched </desc>
		//-- <piParam name="pMessage"> Device Reset Message: EvlerioCPUCommandMessage</piParam>
		//-- <returns> true if proper message format: bool </returns>
        //--------------------------------------------------------

		private bool ProcessResetDeviceRequest ( EvlerioCPUCommandMessage pMessage ) 
			{


			EvlerioDeviceID deviceID								        = new EvlerioDeviceID ();
			NetworkDeviceInfoEventHandler deviceResetRequestEventCpy    = DeviceResetRequestEvent;

			//-- Ignore packets sent by this device itself
			if ( true == pMessage.CheckSourceMacAddress ( EvlerioSystemSettings._macAddress ) )
			    {

			    EvlerioLogger.Log(EvlerioLogger.LOG_DEBUG, "EvlerioConfigMessageTCPServer : Ignoring packet received from self");
			    return false;

			    }

			//-- Ignore packets not addressed to this device
			if ( false == pMessage.CheckDestionationMacAddress ( EvlerioSystemSettings._macAddress ) )
			    {

			    EvlerioLogger.Log(EvlerioLogger.LOG_DEBUG, "EvlerioConfigMessageTCPServer : Ignoring packet not addressed to this device");
			    return false;

			    }

			// Unlike the name and upload events, this handler is not invoked here. It and its
			// arguments are packed into EvlerioNetworkHandlerThreadArguments and passed to
			// StartNetworkConfigHandler.
			if (deviceResetRequestEventCpy != null)
				{

				 EvlerioNetworkHandlerThreadArguments deviceResetRequestArguments  = new EvlerioNetworkHandlerThreadArguments () ;
				// The deviceID here is newly constructed; no field of the request is read into it
				// before the event is built.
				EvlerioNetworkDeviceInfoEventArgs deviceResetRequestEvent         = new EvlerioNetworkDeviceInfoEventArgs (
					 deviceID.GetDeviceID() , 
					deviceID, 0);

				deviceResetRequestArguments._eventType                    = NetworkEventType.DEVICE_INFO_EVENT;
				deviceResetRequestArguments._networkDeviceInfoHandler     = deviceResetRequestEventCpy;
				deviceResetRequestArguments._handlerEvent                 = deviceResetRequestEvent;
				StartNetworkConfigHandler ( deviceResetRequestArguments );
				
				}// if (DeviceResetRequestEvent != null)

			// True whenever the MAC checks pass, with or without a subscriber.
			return true;


			}

		# endregion

        # region "--private bool ProcessDeviceFlashingRequest ( EvlerioCPUActionMessage pMessage )--"

        //--------------------------------------------------------
        //-- <fnName> bool ProcessDeviceFlashingRequest ( EvlerioCPUActionMessage pMessage ) </fnName>
        //-- <desc> To process the device flashing change message,
        //			load it to the device, if matched </desc>
		//-- <piParam name="pMessage"> Device Flashing Message: EvlerioCPUActionMessage</piParam>
		//-- <returns> true if proper message format: bool </returns>
        //--------------------------------------------------------

		private bool ProcessDeviceFlashingRequest ( EvlerioCPUActionMessage pMessage ) 
			{


			EvlerioDeviceID deviceID									= new EvlerioDeviceID ();
			NetworkDeviceInfoEventHandler deviceFlashingChangedEvent = DeviceFlashingChangedEvent;
			byte  s64FlashingType                                          = 0;

			//-- Ignore packets sent by this device itself
			if ( true == pMessage.CheckSourceMacAddress ( EvlerioSystemSettings._macAddress ) )
			    {

			    EvlerioLogger.Log(EvlerioLogger.LOG_DEBUG, "EvlerioConfigMessageTCPServer : Ignoring packet received from self");
			    return false;

			    }

			//-- Ignore packets not addressed to this device
			if ( false == pMessage.CheckDestionationMacAddress ( EvlerioSystemSettings._macAddress ) )
			    {

			    EvlerioLogger.Log(EvlerioLogger.LOG_DEBUG, "EvlerioConfigMessageTCPServer : Ignoring packet not addressed to this device");
			    return false;

			    }

			if (deviceFlashingChangedEvent != null)
				{

				// The flashing type is read from the message only when a handler is subscribed; it
				// then goes out as the event's third argument.
				pMessage.ReadMessageBuffer ( ref s64FlashingType );

				EvlerioNetworkHandlerThreadArguments deviceFlashingChangedArguments = new EvlerioNetworkHandlerThreadArguments ();
				EvlerioNetworkDeviceInfoEventArgs deviceFlashingChangedInfoEvent         = new EvlerioNetworkDeviceInfoEventArgs (
					 deviceID.GetDeviceID() , 
					deviceID, s64FlashingType);

				deviceFlashingChangedArguments._eventType                    = NetworkEventType.DEVICE_INFO_EVENT;
				deviceFlashingChangedArguments._networkDeviceInfoHandler     = deviceFlashingChangedEvent;
				deviceFlashingChangedArguments._handlerEvent                 = deviceFlashingChangedInfoEvent;
				// Handed to StartNetworkConfigHandler the same way as the reset request.
				StartNetworkConfigHandler ( deviceFlashingChangedArguments );
				
				}// if (DeviceFlashingChangedEvent != null)

			return true;

			}

		# endregion

        }
}
