/*
 * Sends a firmware image to a device on a serial port from a background thread, driven by a polled
 * state machine. StartUSBUpgrade checks the arguments, reads the block count, block size and boot
 * IDs from the image, and rewrites the image in place with the product name, logo and per-block
 * checksums. It then sets the static in-use flag and starts the worker thread. Every 10 ms the
 * worker polls the port, checks the current state's timeout, runs one step and counts the timeout
 * down. The finish, timeout and exception paths each close the port, clear the flag and report
 * through two events that share one caller-supplied args object.
 */
using System;
using System.Text;
using System.Threading;
using System.IO.Ports;
using System.Net.Sockets;
using Evlerio.Network;
using Evlerio.Utilities;
using Evlerio.Messaging;
using Evlerio.ObjectID;

namespace Evlerio.USB
{
	// state machine is stared in a thread
	// to transfer image file to USB connected device.
	public class EvlerioUSBUpgradeClient
	{
	    /// <summary>
	    /// Static, so every instance shares it: one upgrade runs at a time across the process, and
	    /// each exit path of the worker clears it.
	    /// </summary>
	    static public bool _inUse = false; // can only singleton instance connecting to device for upgrade

	    /// <summary>
	    /// The worker copies both events to locals when it starts, so handlers added or removed
	    /// after that are not seen by the running upgrade.
	    /// </summary>
	    public event NetworkUploadProgressEventHandler DeviceUSBUploadProgress;
	    public event NetworkUploadProgressEventHandler DeviceUSBUploadInfo;

	    const int BAUDRATE = 115200;
	    /// <summary>
	    /// _stateTimeout counts in these ticks, not in seconds.
	    /// </summary>
	    const int TIMEOUT_UNIT = 10; // 10 ms as a unit

	    string _portName;
	    /// <summary>
	    /// Holds the caller's array, not a copy, so the caller's bytes change when AssembleHeader
	    /// rewrites it.
	    /// </summary>
	    byte[] _image;
	    int _uploadTotalBytes;
	    USBUpgradeState _state;
	    int _stateTimeout;
	    int _totalBlocks;
	    int _blockSize;
	    int _imageBlockNumber;
	    int _bootIdHi;
	    int _bootIdLo;
	    EvlerioNetworkUploadProgressEventArgs _progressEvent;
	    ASCIIEncoding _ascii = new ASCIIEncoding();
		
	    public EvlerioUSBUpgradeClient()
	    {
	    }

	    public static bool IsInUse() { return _inUse; }

	    /// <summary>
	    /// Returns false and starts nothing if an upgrade is already running, the port name is null
	    /// or empty, the image is null or shorter than size, size is out of range, or the image
	    /// info cannot be parsed. On true, the work goes on in the new thread and results arrive
	    /// only through the events.
	    /// </summary>
	    public bool StartUSBUpgrade(string portName, byte[] image, int size, string productName, string logo, EvlerioNetworkUploadProgressEventArgs progressEvent)
	    {
	        if (_inUse)
	        {
	            EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringLiteral.LOG_USBSTATE_IN_USE);
	            return false; 
	        }

	        if ((portName == null) || portName.Equals("") || (image == null) || (image.Length < size))
	        {
	            EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringLiteral.LOG_USBSTATE_NULL_COMPORT);
	            return false;
	        }

	        _portName = portName;
	        _image = image;
	        _uploadTotalBytes = size;
	        _progressEvent = progressEvent;

	        // Both bounds are inclusive; the upper one equals the buffer length that
	        // AssembleHeader allocates.
	        if ((_uploadTotalBytes < 14) || (_uploadTotalBytes > 2101262))
	        {
	            EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringLiteral.LOG_USBSTATE_WRONG_SIZE + _uploadTotalBytes.ToString());
	            return false;
	        }

	        // Fills the block count, block size and the two boot IDs by ref; every later step
	        // depends on these values.
	        if (!EvlerioUtility.GetFirmwareInfo(_image, _uploadTotalBytes, ref _totalBlocks, ref _blockSize, ref _bootIdHi, ref _bootIdLo))
	        {
	            EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringLiteral.LOG_USBSTATE_BAD_IMAGE);
	            return false;
	        }

	        EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, string.Format(StringLiteral.LOG_USBSTATE_IMAGE_SIZE, _totalBlocks, _blockSize, _bootIdHi, _bootIdLo));
	        AssembleHeader(_totalBlocks, _blockSize, productName, logo);

	        // The flag is set only after every check has passed, and it is set before the thread
	        // starts, so a later call is refused.
	        _inUse = true;
	        ResetState(USBUpgradeState.NOT_STARTED, 0);
	        Thread upgrademe = new Thread(new ThreadStart(UpgradeMyImage));
	        
	        upgrademe.Start();
	        return true;
	    }

	    /// <summary>
	    /// Here resByteLength is the block count and nextByteLength is the block size. In each
	    /// block, every byte except the last two keeps only its low nibble. The last two bytes are
	    /// skipped on the first pass and replaced by a checksum on the second.
	    /// </summary>
	    void AssembleHeader(int resByteLength, int nextByteLength, string productName, string logo)
	    {
	        int j, k;
	        byte[] buffer = new byte[2101262];
	        byte[] two = new byte[2];
	        byte sumNextBytes;

	        // Gives the nibble pairs per block: a 6-byte block gives (6 - 2) / 2 = 2.
	        int halfNextByteLength = (nextByteLength - 2) / 2;

	        int fromIndex = 0;
	        // Spreads each pair over the block's span in the buffer, from both ends. With h = 2,
	        // image bytes 0 to 3 go to buffer[0] low, buffer[1] high, buffer[1] low and buffer[0]
	        // high, and image bytes 4 and 5 are skipped.
	        for (j = 0; j < resByteLength; j++)
	        {
	            for (k = 0; k < halfNextByteLength; k++)
	            {
	                two[0] = _image[fromIndex++];
	                two[1] = _image[fromIndex++];

	                buffer[j * halfNextByteLength + k] |= (byte)((two[0] & 0x0f) << 0);
	                buffer[j * halfNextByteLength + halfNextByteLength - 1 - k] |= (byte)((two[1] & 0x0f) << 4);
	            }

	            fromIndex += 2;
	        }

            // Product name and logo overwrite whole packed bytes at these fixed offsets, so the
            // second pass splits them into nibbles in the image.
            _ascii.GetBytes(productName, 0, productName.Length, buffer, 16384);
            int logoSize = _ascii.GetBytes(logo, 0, logo.Length, buffer, 16432);

            #region Byte mixing
            // Reverses the first layout: each buffer position sends its nibbles back to the image
            // positions they came from, so data left untouched keeps its low nibble and loses its
            // high one.
            fromIndex = 0;
            for (j = 0; j < resByteLength; j++)
            {
                // 8-bit running sum of the nibbles written for this block; byte addition wraps
                // modulo 256.
                sumNextBytes = 0;
                for (k = 0; k < halfNextByteLength; k++)
                {
                    two[0] = (byte)((buffer[j * halfNextByteLength + k] & 0x0f) >> 0);
                    two[1] = (byte)((buffer[j * halfNextByteLength + halfNextByteLength - 1 - k] & 0xf0) >> 4);

                    _image[fromIndex++] = two[0];
                    _image[fromIndex++] = two[1];
                    sumNextBytes += (byte)((two[0] + two[1]) & 0xff);
                }

                // put checksum into stream
                two[0] = (byte)((sumNextBytes & 0xf0) >> 4);
                // For a sum of 0x5A, the byte above holds 0x05 and this one 0x0A, filling the
                // block's last two bytes.
                two[1] = (byte)((sumNextBytes & 0x0f) >> 0);
                _image[fromIndex++] = two[0];
                _image[fromIndex++] = two[1];
            }
            #endregion
	    }

	    void UpgradeMyImage()
	    {
	        USBPort portPtr = new USBPort();
	        byte[] fwDataPtr = new byte[_blockSize] ;

			string errMsg;

	        NetworkUploadProgressEventHandler uploadEvt = DeviceUSBUploadProgress;
	        NetworkUploadProgressEventHandler uploadInfoEvt = DeviceUSBUploadInfo;

	        // Stops if the worker runs without StartUSBUpgrade having set the fields.
	        if ((!_inUse) || (_image == null) || (_portName == null) || _portName.Equals(""))
	        {
	            EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringLiteral.LOG_USBSTATE_SHOULD_NOT_HAPPEN);
	            _inUse = false;
	            return;
	        }

			try {
				bool flag = portPtr.OpenUSBPort(_portName, BAUDRATE);
				while (true) {
					portPtr.PortRx();
					// Only the waiting states SEND_BOOTID, START_IMAGE_LOAD and FINISH_BLOCK end
					// the upgrade here. NOT_STARTED and SEND_IMAGE_BLOCK move on in one tick with
					// a timeout of 0, and INITIALIZING handles its own expiry.
					if ((_stateTimeout <= 0) && (_state != USBUpgradeState.NOT_STARTED) && (_state != USBUpgradeState.INITIALIZING) && (_state != USBUpgradeState.SEND_IMAGE_BLOCK))
					{
			            portPtr.PortRx();
						portPtr.CloseSerialPort();
			            _inUse = false;

			            if ((uploadEvt != null) && (_progressEvent != null))
			            {
				            _progressEvent._percentage = 0;
				            _progressEvent._done = true;
				            _progressEvent._success = false;
				            uploadEvt(this, _progressEvent);
			            }

			            if ((uploadInfoEvt != null) && (_progressEvent != null))
			            {
				            _progressEvent._percentage = 0;
				            _progressEvent._done = true;
				            _progressEvent._success = false;
							// A timeout while waiting to start the image load gets its own
							// message; the other states use the generic one.
							_progressEvent._commandName = (_state == USBUpgradeState.START_IMAGE_LOAD) ? EvlerioLiteral.GetString(EvlerioLiteralID.USB_UPGRADE_IMAGE_LOAD_TIMEOUT) : EvlerioLiteral.GetString(EvlerioLiteralID.USB_UPGRADE_TIMEOUT);

				            uploadInfoEvt(this, _progressEvent);
			            }
			            
			            return;
					}

					#region State Machine
					switch (_state) {
		            case USBUpgradeState.NOT_STARTED :
			            if (uploadEvt != null && _progressEvent != null) {
				            _progressEvent._commandName = StringLiteral.USB_INITIALIZING_COMMAND;
				            _progressEvent._percentage = 0;
				            _progressEvent._done = false;
				            _progressEvent._success = true;
				            uploadEvt(this, _progressEvent);
			            }

                        portPtr.PortTx(portPtr.TxCount());
			            portPtr.RxClr(); portPtr.TxClr();

			            _imageBlockNumber = 0;
			            // 2 s, or 200 ticks, to see the upgrade-mode text before falling back.
			            ResetState(USBUpgradeState.INITIALIZING, 2);
			            break;
			        case USBUpgradeState.INITIALIZING :
				        errMsg = StringLiteral.USB_UPGRADE_CHANGE_TO_UPGRADE_MODE;

			            // Expiry here does not fail the upgrade: it reports with success still
			            // true, then waits up to 120 s in SEND_BOOTID for the same text.
			            if (_stateTimeout == 0) {
				            if (uploadInfoEvt != null && _progressEvent != null) {
					            _progressEvent._commandName = EvlerioLiteral.GetString(EvlerioLiteralID.USB_UPGRADE_INIT_TIMEOUT);
					            _progressEvent._percentage = 0;
					            _progressEvent._done = false;
					            _progressEvent._success = true;
					            uploadInfoEvt(this, _progressEvent);
				            }

				            if (uploadEvt != null && _progressEvent != null) {
					            _progressEvent._commandName = StringLiteral.USB_INITIALIZING_FAIL;
					            _progressEvent._percentage = 0;
					            _progressEvent._done = false;
					            _progressEvent._success = true;
					            uploadEvt(this, _progressEvent);
				            }

				            ResetState(USBUpgradeState.SEND_BOOTID, 120);
			            }
			            else {
				            if (portPtr.RxControl(errMsg))
				            {
								#region Fill in BoodID with FPGA_ID assembling
								// The reply is the fixed prefix, then the two boot IDs each as a
								// single char, then the upload literal; SEND_BOOTID sends the same
								// string.
								errMsg = ("2.0" + (char)_bootIdHi + (char)_bootIdLo + StringLiteral.USB_UPLOAD_FPGA_IMAGE);
								#endregion

								portPtr.PortTx(errMsg);

								// 4 s for the request text before the general timeout ends the
								// upgrade.
								ResetState(USBUpgradeState.START_IMAGE_LOAD, 4);
				            }
			            }
			            break;
			        case USBUpgradeState.SEND_BOOTID:
				        errMsg = StringLiteral.USB_UPGRADE_CHANGE_TO_UPGRADE_MODE;
				        if (portPtr.RxControl(errMsg))
			            {
				            if (uploadEvt != null && _progressEvent != null) {
					            _progressEvent._commandName = StringLiteral.USB_ENTER_UPGRADE_MODE;
					            _progressEvent._percentage = 0;
					            _progressEvent._done = false;
					            _progressEvent._success = true;
					            uploadEvt(this, _progressEvent);
				            }

							#region Fill in BoodID with FPGA_ID assembling
							errMsg = ("2.0" + (char)_bootIdHi + (char)_bootIdLo + StringLiteral.USB_UPLOAD_FPGA_IMAGE);
							#endregion

				            portPtr.PortTx(errMsg);
				            ResetState(USBUpgradeState.START_IMAGE_LOAD, 4);
			            }

			            break;
			        case USBUpgradeState.START_IMAGE_LOAD:
				        if (portPtr.RxControl(StringLiteral.EVLERIO_REQUEST)) {
					        if (uploadEvt != null && _progressEvent != null) {
						        _progressEvent._commandName = StringLiteral.USB_START_IMAGE_LOADING;
						        _progressEvent._percentage = 0;
						        _progressEvent._done = false;
						        _progressEvent._success = true;
						        uploadEvt(this, _progressEvent);
					        }

				            // A timeout of 0 is fine here, because SEND_IMAGE_BLOCK is left out of
				            // the general check and never waits.
				            ResetState(USBUpgradeState.SEND_IMAGE_BLOCK, 0);
				            break;
				        }
				        break;
			        case USBUpgradeState.SEND_IMAGE_BLOCK:
				        if (uploadEvt != null && _progressEvent != null) {
					        _progressEvent._commandName = StringLiteral.USB_UPLOAD_BLOCK_COMMAND;
					        // Integer percent of blocks already acknowledged, not counting the
					        // block being sent: block 5 of 20 gives 25.
					        _progressEvent._percentage = (_imageBlockNumber * 100 / _totalBlocks);
					        _progressEvent._done = false;
					        _progressEvent._success = true;
					        uploadEvt(this, _progressEvent);
				        }

				        portPtr.RxClr(); portPtr.TxClr();

				        for (int i = 0; i < _blockSize; i++) {
					        // The offset is computed as long, so block number times block size is
					        // not computed in int.
					        fwDataPtr[i] = _image[(long)_imageBlockNumber * _blockSize + i];
				        }

				        portPtr.Tx(fwDataPtr, 0, _blockSize);
				        portPtr.PortTx(_blockSize);

				        // Gives 1000 ticks, about 10 s plus loop time, for the block to be
				        // acknowledged.
				        ResetState(USBUpgradeState.FINISH_BLOCK, 10);		// 10 seconds for every block
				        break;
			        case USBUpgradeState.FINISH_BLOCK:
				        if (portPtr.RxControl(StringLiteral.EVLERIO_REQUEST)) {
				            // The counter moves only on an acknowledgement, and the upgrade
				            // finishes once it reaches _totalBlocks.
				            if ((++_imageBlockNumber) < _totalBlocks) {
					            ResetState(USBUpgradeState.SEND_IMAGE_BLOCK, 0);
				            }
				            else {
          						portPtr.CloseSerialPort();
					            _inUse = false;

				                if (uploadEvt != null && _progressEvent != null) {
					                _progressEvent._percentage = 100;
					                _progressEvent._done = true;
					                _progressEvent._success = true;
					                uploadEvt(this, _progressEvent);
				                }

				                // Both events get the same args object in turn, so the info call's
				                // values overwrite what progress handlers saw.
				                if (uploadInfoEvt != null && _progressEvent != null) {
					                _progressEvent._commandName = EvlerioLiteral.GetString(EvlerioLiteralID.USB_UPGRADE_FINISHED);
					                _progressEvent._percentage = 0;
					                _progressEvent._done = false;
					                _progressEvent._success = true;
					                uploadInfoEvt(this, _progressEvent);
				                }
				                return;
				            }
				        }
				        break;
			        }
					#endregion

					Thread.Sleep(TIMEOUT_UNIT);
					// The counter stops at 0 and never goes negative; states given a timeout of 0
					// stay at 0.
					if (_stateTimeout <= 0) continue;
					--_stateTimeout;
				}
			}
			catch (Exception ex) {
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringLiteral.USB_UPLOAD_ERROR_REASON + ex.ToString());
				portPtr.CloseSerialPort();
				_inUse = false;
				if (uploadInfoEvt != null && _progressEvent != null) {
					_progressEvent._percentage = 0;
					_progressEvent._done = true;
					_progressEvent._success = false;
					
					_progressEvent._commandName = EvlerioLiteral.GetString(EvlerioLiteralID.USB_UPGRADE_FAILED_MESSAGE);
					uploadInfoEvt(this, _progressEvent);
				}
			}
	    }

	    /// <summary>
	    /// For example, 120 s gives 120 * 1000 / 10 = 12000 ticks, and 0 gives 0.
	    /// </summary>
	    void ResetState(USBUpgradeState state, int timeout_sec)
	    {
	        _state = state;
	        _stateTimeout = timeout_sec * 1000 / TIMEOUT_UNIT;
	    }

	}
}
