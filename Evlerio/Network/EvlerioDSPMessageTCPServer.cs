using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Threading;
using Evlerio.Messaging;
using Evlerio.ObjectID;
using Evlerio.Utilities;

namespace Evlerio.Network
{
	/// <summary>
	/// TCP listener that accepts one client at a time and raises DSPValueUpdate for each DSP write
	/// message it reads.
	/// </summary>
	public class EvlerioDSPMessageTCPServer : EvlerioNetwork
	{
		private	static	NetworkDSPEventHandler	_TalveToDSPEvent		= null;			// event handle for adding network details
		private			Thread					_TalveToListenerThread;				// listener thread
		private TcpListener _tcpListener;

		public EvlerioDSPMessageTCPServer()													// constructor
		{
			EvlerioLogger.Log (3, "EvlerioDSPMessageTCPServer() - Integrator Network DSP Receiver constructed !!");
			_TalveToListenerThread	= new Thread (NetworkThreadCode);						// let thread invoke the following method
		}


		public static event NetworkDSPEventHandler DSPValueUpdate								// add DSP handler
		{
			[MethodImpl (MethodImplOptions.Synchronized)]
			add		{ _TalveToDSPEvent  = (NetworkDSPEventHandler)Delegate.Combine (_TalveToDSPEvent, value); }
			[MethodImpl (MethodImplOptions.Synchronized)]
			remove	{ _TalveToDSPEvent  = (NetworkDSPEventHandler)Delegate.Remove  (_TalveToDSPEvent, value); }
		}
		public void StartServer ()															// start the Network server thread
		{
			if (_TalveToListenerThread != null)											// has thread instanced
			{
				_TalveToListenerThread.Start ();											// go for it
			}
			else
			{
				EvlerioLogger.Log (2, "EvlerioDSPMessageTCPServer() - Network X-DSP Receiver Thread was not properly instanced !");
			}
		}
		/// <summary>
		/// Stopping the listener makes a blocked AcceptTcpClient throw, which ends the outer loop
		/// through the catch below.
		/// </summary>
		public void StopServer ()															// stop the Network server thread
		{
			if (_TalveToListenerThread != null)												// instance exists
			{
				if (_tcpListener != null)
				{
					_tcpListener.Stop ();
				}
			}
		}

		private void NetworkThreadCode ()													// listener thread
		{
			string ipAddr;
			EvlerioDSPWriteMessage xDspMessage = new EvlerioDSPWriteMessage ();				// data structure to hold parameter data
			EvlerioDeviceID xDev = new EvlerioDeviceID ();									// just like the cat !
			EvlerioDSPParameterID xParam = new EvlerioDSPParameterID ();						// (dito)
			// A frame is read up to the length in its bytes 1 and 2 plus the start and stop flags, so
			// a frame that comes in parts is completed and the next frame waits for the next pass.
			byte[] packetData = new byte[4194304];											// buffer size = 4Mb
			int packetLength;																// number of bytes in buffer
			int frameLength;																// bytes in this frame
			int count;																		// bytes of the last read
			Boolean repeat = true;															// init flag
			// The handler set is read again for each message, so handlers added or removed while
			// the server runs take effect.
			NetworkDSPEventHandler networkDSPEvent;													// who's using now

			try
			{
				ipAddr = EvlerioUtility.IpAddressToString (EvlerioSystemSettings._localIpAddress);					// save server ip address
				IPAddress addr = IPAddress.Parse (ipAddr);									// get IP addr class
				// One listener takes the clients one after another.
				_tcpListener = new TcpListener (addr, TCP_SERVER_PORT);					// unlimited time to block
				_tcpListener.Start ();														// bind listener

				while (true)																// forever loop
				{
					TcpClient xClient = _tcpListener.AcceptTcpClient ();
					NetworkStream xNwStream = xClient.GetStream ();

					repeat = true;															// read this client
					while (repeat)															// initial loop forever
					{
						try
						{
							packetLength = 0;
							frameLength = 3;													// start flag and length first
							count = 1;
							while (packetLength < frameLength && count > 0)
							{
								count = xNwStream.Read (packetData, packetLength, frameLength - packetLength);	// replace udp
								packetLength += count;
								if (packetLength >= 3)
									frameLength = packetData[1] * 256 + packetData[2] + 2;
							}
							if (count > 0)														// have data
							{
								EvlerioLogger.DumpMsg (packetData, "EvlerioDSPMessageTCPServer()", packetLength);
								if (!xDspMessage.ReadMessage (packetData))				// failed to load
								{
									EvlerioLogger.Log (2, "EvlerioDSPMessageTCPServer() - fail to load");
								}
								else
								{
									int updateValue = xDspMessage.ReadFromMessage (xDev, xParam);	// read back individual value
									networkDSPEvent = _TalveToDSPEvent;							// who's using now
									if (networkDSPEvent != null)									// if event is created
									{
										EvlerioNetworkDSPEventArgs eventInfo = new EvlerioNetworkDSPEventArgs (updateValue, xDev.GetDeviceID (), xParam.GenerateDSPObjectKey ());	// create new event argument
										networkDSPEvent (this, eventInfo);							// notify callers
									}
								}
								repeat = true;												// another pass
							}
							else															// no connection; not data
							{
								// A zero-byte Read means the peer closed the connection, a part
								// of a frame included.
								repeat = false;												// terminate
							}
						}
						catch (Exception ex1)
						{
							EvlerioLogger.Log (2, "EvlerioDSPMessageTCPServer() - Network X-DSP Receiver Thread caught: " + ex1);
							repeat = xClient.Connected;										// a failed read ends the client
						}
					}
					xNwStream.Close();														// free stream
					xClient.Close ();														// free connection
				}
			}
			catch (Exception ex)
			{
				EvlerioLogger.Log (2, "EvlerioDSPMessageTCPServer() - Network X-DSP Receiver Thread caught: " + ex);
			}
		}
	}
}
