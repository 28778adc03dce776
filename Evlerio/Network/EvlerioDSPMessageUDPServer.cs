using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using Evlerio.Messaging;
using Evlerio.ObjectID;
using Evlerio.Utilities;

namespace Evlerio.Network
{
	/// <summary>
	/// Bundles a device and a message so they can be passed as one object to a worker thread.
	/// </summary>
	public class EvlerioNetworkThreadArguments
	{
		public EvlerioDeviceID		_deviceID;
		public EvlerioMessage		_xMessage;

		public EvlerioNetworkThreadArguments (EvlerioDeviceID deviceID, EvlerioMessage xMessage)						// constructor for XOver commands
		{
			_deviceID	= deviceID;
			_xMessage	= xMessage;
		}
	}

	/// <summary>
	/// UDP listener that decodes single and multi DSP parameter packets addressed to this host and
	/// raises DSPValueUpdate for each value.
	/// </summary>
	public class EvlerioDSPMessageUDPServer : EvlerioNetwork
	{
		/// <summary>
		/// Static, so handlers attached here receive updates from every instance of this server.
		/// </summary>
		private	static	NetworkDSPEventHandler _TalveToDSPEvent = null;			// event handle for adding network details
		private Thread						_TalveToListenerThread;			// listener thread
		private UdpClient					_TalveToListenerUdpClient;			// UDP thread
		private bool						_continueRunning = true;			// flag to reset server thread
		private int							_portNumber     = 10003;			// default UDP port

		public EvlerioDSPMessageUDPServer (int port)								// constructor
		{
			EvlerioLogger.Log (3, "Integrator Network DSP Receiver constructed !!");
			_TalveToListenerThread	= new Thread (NetworkThreadCode);			// let thread invoke the following method
			_portNumber = port;													// save the port number
		}


		public static event NetworkDSPEventHandler DSPValueUpdate			// add DSP handler
		{
			// Synchronized accessors serialize add and remove, because Delegate.Combine and
			// Delegate.Remove return new delegates that would otherwise race.
			[MethodImpl (MethodImplOptions.Synchronized)]
			add		{ _TalveToDSPEvent  = (NetworkDSPEventHandler)Delegate.Combine (_TalveToDSPEvent, value); }
			[MethodImpl (MethodImplOptions.Synchronized)]
			remove	{ _TalveToDSPEvent  = (NetworkDSPEventHandler)Delegate.Remove  (_TalveToDSPEvent, value); }
		}
		/// <summary>
		/// Thread.Start may be called only once, so a stopped server cannot be restarted; a new
		/// instance is needed.
		/// </summary>
		public void StartServer ()												// start the Network server thread
		{
			if (_TalveToListenerThread != null)								// has thread instanced
			{
				_TalveToListenerThread.Start ();								// go for it
			}
			else
			{
				EvlerioLogger.Log (2, "Network XOverDSP Receiver Thread was not properly instanced !");
			}
		}
		public void StopServer ()												// stop the Network server thread
		{
			EvlerioLogger.Log (3, "EvlerioDSPMessageUDPServer ... attempting to stop me!!");
			if (_TalveToListenerUdpClient != null)								// instance exists
			{
				// Cleared before the wake-up packet is sent, so the listener sees the flag as soon
				// as Receive returns.
				_continueRunning = false;										// set the run flag before closing port

				// Receive blocks with no timeout, so a datagram is sent to our own port on
				// loopback to wake the thread and let it test _continueRunning and exit.
				UdpClient udpSender = new UdpClient ();							// kill exiting local udp socket
				try
				{
					udpSender.Connect (IPAddress.Loopback, _portNumber);		// connect to loopback
					byte[] dummy = Encoding.ASCII.GetBytes ("stop");			// create a small message
					int dummyLength = udpSender.Send (dummy, dummy.Length);									// send the message
					udpSender.Close ();											// existing thread should exit now
				}
				catch (Exception e)
				{
					EvlerioLogger.Log (2, "EvlerioDSPMessageUDPServer StopServer error: " + e);
				}
			}
		}

		private void NetworkThreadCode ()										// listener thread
		{
			byte[] packetData = null;											// packet buffer
			EvlerioDSPWriteMessage xDspMessage = new EvlerioDSPWriteMessage();	// data structure to hold parameter data

			EvlerioDSPMultiMessage xTransitionMessage = new EvlerioDSPMultiMessage();	// for multiple fader transitions

			try
			{
				// If creation or binding fails, the client may be null or unbound. The loop below
				// then throws and logs on every pass until stopped.
				_TalveToListenerUdpClient = new UdpClient (AddressFamily.InterNetwork);			// unlimited time to block
				IPEndPoint xListenerEndpoint = new IPEndPoint (IPAddress.Any, _portNumber);			// allow connection from any
				// ReuseAddress lets the port be bound again at once after a previous listener
				// closes.
				_TalveToListenerUdpClient.Client.SetSocketOption (SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);	// free up ports
				_TalveToListenerUdpClient.Client.Bind (xListenerEndpoint);			// bind listener
			}
			catch (Exception e)
			{
				EvlerioLogger.Log (2, "Network XOverDSP Receiver Thread aborted !!\n" + e);
			}

			try
			{
				IPEndPoint xListenerEndpoint = new IPEndPoint (IPAddress.Any, _portNumber);		// create a local endpoint

				while (true == _continueRunning)												// loop until stopped
				{
					try
					{
						// Receive overwrites the endpoint with the sender address; it is not used
						// further.
						packetData  = _TalveToListenerUdpClient.Receive (ref xListenerEndpoint);	// wait for a packet
						int len = packetData.Length;												// number of bytes in packet

						// Packets whose decoded length is zero are dropped without logging.
						uint packetLength = EvlerioMessage.ValidateMessage (packetData);		// find message length based on "local" assumptions
						if (packetLength > 0)														// has message length
						{
							PayloadType payloadType = EvlerioMessage.ChecktMessageHeaderPayloadType (packetData) ;
							EvlerioLogger.DumpMsg (packetData, "EvlerioDSPMessageUDPServer()", (int)packetLength);

							switch (payloadType)
							{
								// Message objects are allocated once per thread and reused, so
								// each packet overwrites the previous contents.
								case	PayloadType.DSP_PAYLOAD:
										if (xDspMessage.ReadMessage (packetData))
										{
											_processDspMessage (xDspMessage);
										}
										else
										{
											EvlerioLogger.Log (2, "Failed to parse DSP Payload");
										}
										break;

								// CPU payloads are rejected on UDP and must travel over another
								// path.
								case	PayloadType.CPU_PAYLOAD:					// not to be load over UDP
										EvlerioLogger.Log (2, "CPU Payload direct load not allowed");
										break;

								case	PayloadType.MULTI_DSP_PAYLOAD:
										if (xTransitionMessage.ReadMessage (packetData))
										{
											_processMultiDspMessage (xTransitionMessage);
										}
										else
										{
											EvlerioLogger.Log (2, "Failed to parse MULTI_DSP Payload");
										}
										break;

								default:		
										EvlerioLogger.Log (2, "Invalid IP packet to listener; payloadType:");
										break;
							}
						}
					}
					catch (Exception e)
					{
						EvlerioLogger.Log (2, "Network XOverDSP Receiver Thread caught: " + e);
					}
				}
				EvlerioLogger.Log (3, "EvlerioDSPMessageUDPServer thread exiting !!");	// ping
				_TalveToListenerUdpClient.Close ();													// free connection
			}
			catch (Exception e)
			{
				EvlerioLogger.Log (2, "Network XOverDSP Receiver Thread caught: " + e);
			}
		}

		/// <summary>
		/// Rejects packets whose parent MAC is ours, meaning they came from this host, and packets
		/// whose target MAC is not ours.
		/// </summary>
		private void _processDspMessage (EvlerioDSPWriteMessage dspMessage)					// handle individual DSP message
		{
			EvlerioDeviceID	xDevice   = new EvlerioDeviceID ();								// storage for returning device
			EvlerioDSPParameterID xParam = new EvlerioDSPParameterID ();						// storage for returning parameter
			// The handler is copied to a local first, so a concurrent unsubscribe cannot null it
			// between the check and the call.
			NetworkDSPEventHandler networkDSPEvent	=	_TalveToDSPEvent;

			if (dspMessage.CheckSourceMacAddress (EvlerioSystemSettings._macAddress))
			{
				EvlerioLogger.Log (4, "Loop back Mac Addr !! Cannot Process");
				return;
			}

			if (dspMessage.CheckDestionationMacAddress (EvlerioSystemSettings._macAddress) == false)
			{
				EvlerioLogger.Log (4, "Not for me ... Host Mac != Packet Mac");
				return;
			}

			int readValue = dspMessage.ReadFromMessage (xDevice, xParam);
			if (networkDSPEvent != null)													// if event is creeated
			{
				// Clones give each handler its own IDs, since xDevice and xParam are reused.
				EvlerioNetworkDSPEventArgs eventInfo = new EvlerioNetworkDSPEventArgs (readValue, xDevice.GetDeviceID (), xParam.GenerateDSPObjectKey ());	// create new event argument
				networkDSPEvent (this, eventInfo);											// notify callers
			}
		}

		private void _processMultiDspMessage (EvlerioDSPMultiMessage message)				// handle multiple DSP messages
		{
			EvlerioDeviceID[]		xDevices	= null;	// storage for returning devices
			EvlerioDSPParameterID[]	xParams		= null;	// storage for returning parameters
			int[]					readValues;
			NetworkDSPEventHandler networkDSPEvent	=	_TalveToDSPEvent;

			if (message.CheckSourceMacAddress (EvlerioSystemSettings._macAddress))
			{
				EvlerioLogger.Log (4, "Loop back Mac Addr !! Cannot Process");
				return;
			}

			if (message.CheckDestionationMacAddress (EvlerioSystemSettings._macAddress) == false)
			{
				EvlerioLogger.Log (4, "Not for me ... Host Mac != Packet Mac");
				return;
			}

			// The three arrays are indexed together, so they are assumed to be the same length.
			readValues    = message.ReadMultiDSPDataFromMessage (ref xDevices, ref xParams);		// read back array
			if (readValues != null  &&  xDevices != null  &&  xParams != null)
			{
				if (readValues.Length > 0  &&  networkDSPEvent != null)					// if event is creeated
				{
					int readCount = readValues.Length, count;
					for (count = 0; count < readCount; count++)							// unpack packet
					{
						EvlerioNetworkDSPEventArgs eventInfo = new EvlerioNetworkDSPEventArgs (readValues[count], xDevices[count].GetDeviceID (), xParams[count].GenerateDSPObjectKey ());	// create new event argument
						networkDSPEvent (this, eventInfo);								// notify callers
					}
				}
			}
		}
	}
}
