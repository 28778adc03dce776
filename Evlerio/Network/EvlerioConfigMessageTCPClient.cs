/*
 * Runs configuration, transfer and maintenance exchanges with a device's CPU. Each public method
 * builds one or more CPU messages for the given device, sends them, checks the reply's result code
 * and returns a bool. Single commands go through TransmitMessageSynchronized. Queries pair a
 * request with a receiving template in SendCPUMessageAndGetReply. Bulk data such as netlists,
 * schematics, presets, panels, firmware and files goes through SendCPUMessageSequenceAndGetReply
 * with begin, data and end commands. Progress and completion are reported through static events on
 * the calling thread, while the StartCPU methods send a prepared message on a worker thread that
 * is recorded in a shared static table.
 */
using System;
using System.Collections;
using System.Threading;
using System.Net.Sockets;
using System.IO;
using Evlerio.ObjectID;
using Evlerio.Messaging;
using Evlerio.Utilities;
using TalveTo.Runtime;

namespace Evlerio.Network{
/// <summary>
/// The only fields declared here are static, so every instance shares the events, the thread table
/// and its lock. Listeners attached through one instance hear transfers started by any other
/// instance, and the sender argument tells them which instance raised the event.
/// </summary>
public class EvlerioConfigMessageTCPClient : EvlerioNetwork{


	/// <summary>
	/// Raised during netlist transfers in both directions, because
	/// SynchronizedUploadNetListReadClient also reports its progress here. Reads and writes build
	/// their progress args with different StringTable descriptions, so a listener can tell them
	/// apart only through that text.
	/// </summary>
	public static event NetworkUploadProgressEventHandler DeviceNetlsitUploadProgress;	
	/// <summary>
	/// Raised once after a netlist write sequence finishes, whether it succeeded or failed. The
	/// args carry a finished flag, 100 as progress and the sequence result as success. It is not
	/// raised when an exception aborts the write.
	/// </summary>
	public static event NetworkUploadProgressEventHandler DeviceNetlsitUploadDone;	
    /// <summary>
    /// Completion counterpart for netlist reads. It carries the same finished flag, 100 progress
    /// and sequence result that DeviceNetlsitUploadDone carries for writes.
    /// </summary>
    public static event NetworkUploadProgressEventHandler DeviceNetlistReadDone;	
    /// <summary>
    /// Raised only by SynchronizedNetlistInfoReadClient after a successful reply, carrying the
    /// device's reported netlist hash and size.
    /// </summary>
    public static event NetworkConfigInfoEventHandler DeviceNetlistInfoRead;	

	/// <summary>
	/// Shared by schematic reads and writes, like the netlist progress event, so the description in
	/// the args is what tells them apart.
	/// </summary>
	public static event NetworkUploadProgressEventHandler DeviceSchematicUploadProgress;	
	public static event NetworkUploadProgressEventHandler DeviceSchematicUploadDone;	
    /// <summary>
    /// For reads this completion event carries the schematic size reported by the device, or the
    /// caller's size if the info query failed.
    /// </summary>
    public static event NetworkUploadProgressEventHandler DeviceSchematicReadDone;	
		
	/// <summary>
	/// Shared by mini panel reads and writes. The completion events below are separate for each
	/// direction.
	/// </summary>
	public static event NetworkUploadProgressEventHandler DevicePanelMiniUploadProgress;	
	public static event NetworkUploadProgressEventHandler DevicePanelMiniUploadDone;	
    public static event NetworkUploadProgressEventHandler DevicePanelMiniReadDone;	
	
	/// <summary>
	/// Shared by plain and zip firmware transfers in both directions. DeviceFirmwareUploadDone and
	/// DeviceFirmwareReadDone are likewise shared by the plain and zip variants.
	/// </summary>
	public static event NetworkUploadProgressEventHandler DeviceFirmwareUploadProgress;	
	public static event NetworkUploadProgressEventHandler DeviceFirmwareUploadDone;	
    public static event NetworkUploadProgressEventHandler DeviceFirmwareReadDone;	
        
	/// <summary>
	/// Shared by preset reads and writes. Completion is split into DevicePresetUploadDone and
	/// DevicePresetReadDone.
	/// </summary>
	public static event NetworkUploadProgressEventHandler DevicePresetUploadProgress;	
	public static event NetworkUploadProgressEventHandler DevicePresetUploadDone;	
    /// <summary>
    /// Used by the third-party config read and write methods. Writes finish with
    /// Device3rdPartyConfigUploadDone and reads with Device3rdPartyConfigReadDone.
    /// </summary>
    public static event NetworkUploadProgressEventHandler Device3rdPartyConfigUploadProgress;	
	public static event NetworkUploadProgressEventHandler Device3rdPartyConfigUploadDone;	
    public static event NetworkUploadProgressEventHandler Device3rdPartyConfigReadDone;	
    public static event NetworkUploadProgressEventHandler DevicePresetReadDone;	
	/// <summary>
	/// Raised by SynchronizedPresetInfoReadClient after each successful batch of ten presets, and
	/// once more with a finished flag at the end.
	/// </summary>
	public static event NetworkUploadProgressEventHandler DevicePresetInfoReadProgress;
    /// <summary>
    /// The args carry only the device id, with zeros and nulls for the remaining fields. Listeners
    /// have to take the preset data from the arrays that were passed to
    /// SynchronizedPresetInfoReadClient.
    /// </summary>
    public static event NetworkPresetInfoEventHandler DevicePresetInfoReadDone;	
    /// <summary>
    /// Progress of SynchronizeDeviceCurrentValueReadClient. It runs through the preset read
    /// commands but reports on its own events.
    /// </summary>
    public static event NetworkUploadProgressEventHandler DeviceValueReadProgress;
    public static event NetworkUploadProgressEventHandler DeviceValueReadDone;	

    /// <summary>
    /// Raised only after a TCP test command is answered with result code 0. Failures produce a log
    /// entry and no event.
    /// </summary>
    public static event NetworkDeviceInfoEventHandler DeviceTCPTestOkay;	

    /// <summary>
    /// Both file read and file write report progress here. Only SynchronizedFileLoadClient raises
    /// DeviceFileLoadDone, so file reads have no completion event.
    /// </summary>
    public static event NetworkUploadProgressEventHandler DeviceFileLoadProgress;	
    public static event NetworkUploadProgressEventHandler DeviceFileLoadDone;	

	private const ushort ushortZero = 0;
	private const byte byteZero = 0;

	public EvlerioConfigMessageTCPClient(){
	}

	/// <summary>
	/// Maps ManagedThreadId to Thread for every worker started by a StartCPU method that has not
	/// yet removed itself. ThreadCleanup aborts whatever is still listed. Guarded by _lock.
	/// </summary>
	private static Hashtable g_threadPool = new Hashtable();  
	/// <summary>
	/// Guards every access to g_threadPool, including enumeration in ThreadCleanup. Without it a
	/// worker could remove its entry while the table is being enumerated.
	/// </summary>
	private static object _lock = new object();

	/// <summary>
	/// Returns as soon as the worker has started. The outcome of the uninit-flag write is only
	/// logged by CPUWriteUninitFlagClient, so a caller that needs the result should use
	/// SynchronizedInitializedDeviceClient, which sends the same command inline.
	/// </summary>
	public void StartCPUInitializedDeviceClient(EvlerioDeviceID deviceID)
	{
		Thread recvThread = null;
		
		// The thread procedure receives its device and message through
		// EvlerioNetworkThreadArguments when it is started, not through fields.
		recvThread = new Thread(new ParameterizedThreadStart(CPUWriteUninitFlagClient));
		if (recvThread != null)
		{

            // The message is fully built on the caller's thread. The worker only checks that it is
            // non-null and transmits it.
            EvlerioCPUCommandMessage initFlagRequestMsg = new EvlerioCPUCommandMessage();
            initFlagRequestMsg.PrepareCPUMessage(CPUPayloadCommand.CPU_WRITE_UNINIT_FLAG_REQUEST,deviceID,0,0);

			lock(_lock)
			{
				// The thread is registered before Start, because the worker removes its own entry
				// when it finishes. Registering after Start could let a fast worker try its
				// removal first, leaving a stale entry that ThreadCleanup would later abort.
				g_threadPool.Add(recvThread.ManagedThreadId,recvThread);
			}

			// The worker rejects arguments with a null device id or message and logs instead of
			// sending.
			recvThread.Start(new EvlerioNetworkThreadArguments(deviceID,initFlagRequestMsg));
        }
        else
		{
			EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(24595));
		}
	}


	/// <summary>
	/// Same pattern as StartCPUInitializedDeviceClient, but CPUWriteResetDeviceClient transmits
	/// with the wait flag set to true. The caller still gets no result back.
	/// </summary>
	public void StartCPUResetDeviceClient(EvlerioDeviceID deviceID)
	{
		Thread recvThread = null;
		
		recvThread = new Thread(new ParameterizedThreadStart(CPUWriteResetDeviceClient));
		if (recvThread != null)
		{
            EvlerioCPUCommandMessage resetDeviceRequestMsg = new EvlerioCPUCommandMessage();
            // The reset command takes no payload beyond the header prepared here.
            resetDeviceRequestMsg.PrepareCPUMessage(CPUPayloadCommand.CPU_WRITE_RESET_DEVICE_REQUEST,deviceID,0,0);

			lock(_lock)
			{
				g_threadPool.Add(recvThread.ManagedThreadId,recvThread);
			}

			recvThread.Start( new EvlerioNetworkThreadArguments(deviceID, resetDeviceRequestMsg));
			
        }
        else
		{
			EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(24829));
		}
	}

	/// <summary>
	/// Starts a worker that sends the reload-config command with the wait flag set to true. The
	/// result only reaches the log.
	/// </summary>
	public void StartCPUReloadDeviceConfigClient(EvlerioDeviceID deviceID)
	{
		Thread recvThread = null;
		
		recvThread = new Thread(new ParameterizedThreadStart(CPUWriteReloadConfigClient));
		if (recvThread != null)
		{

            EvlerioCPUCommandMessage reloadConfigRequestMsg = new EvlerioCPUCommandMessage();
            reloadConfigRequestMsg.PrepareCPUMessage(CPUPayloadCommand.CPU_WRITE_RELOAD_CONFIG_REQUEST,deviceID,0,0);

			lock(_lock)
			{
				g_threadPool.Add(recvThread.ManagedThreadId,recvThread);
			}

			recvThread.Start( new EvlerioNetworkThreadArguments(deviceID, reloadConfigRequestMsg));
			
        }
        else
		{
			// Logged only when the thread object is missing, before any message is sent.
			EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(25051));
		}
	}


	/// <summary>
	/// Sends the clear-config command in the background. SynchronizedClearDeviceConfigClient sends
	/// the same command inline with the wait flag set to false and returns the result.
	/// </summary>
	public void StartCPUClearDeviceConfigClient(EvlerioDeviceID deviceID)
	{
		Thread recvThread = null;
		
		// The reload procedure is reused here because it transmits whatever message the arguments
		// carry. The command that reaches the device is therefore the clear command built below,
		// sent with the wait flag set to true.
		recvThread = new Thread(new ParameterizedThreadStart(CPUWriteReloadConfigClient));
		if (recvThread != null)
		{
            EvlerioCPUCommandMessage clearConfigRequestMsg = new EvlerioCPUCommandMessage();
            clearConfigRequestMsg.PrepareCPUMessage(CPUPayloadCommand.CPU_WRITE_CLEAR_CONFIG_REQUEST,deviceID,0,0);

			lock(_lock)
			{
				g_threadPool.Add(recvThread.ManagedThreadId,recvThread);
			}

			recvThread.Start( new EvlerioNetworkThreadArguments(deviceID, clearConfigRequestMsg));
			
        }
        else
		{
			EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(25287));
		}
	}



	/// <summary>
	/// Sends a preset recall in the background. The preset number travels in the message's
	/// preset number field, not in the PrepareCPUMessage arguments.
	/// </summary>
	public void StartCPUPresetRecallClient(EvlerioDeviceID deviceID, ushort presetNum)
	{
		Thread recvThread = null;
		
		recvThread = new Thread(new ParameterizedThreadStart(CPUWritePresetRecallClient));
		if (recvThread != null)
		{

            EvlerioCPUCommandMessage recallRequestMsg = new EvlerioCPUCommandMessage();
            recallRequestMsg.PrepareCPUMessage(CPUPayloadCommand.CPU_WRITE_PRESET_RECALL_REQUEST,deviceID,0,0);
            // The preset number is stored after PrepareCPUMessage, the same order every builder in
            // this class follows: prepare the header first, then load the payload fields.
            recallRequestMsg.LoadMessagePresetNumber(presetNum);

			lock(_lock)
			{
				g_threadPool.Add(recvThread.ManagedThreadId,recvThread);
			}

			recvThread.Start( new EvlerioNetworkThreadArguments(deviceID, recallRequestMsg));
			
        }
        else
		{
			EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(25521));
		}
	}

	/// <summary>
	/// The eleven arrays are handed unchanged to the message, and 64 is passed as the section count
	/// instead of being computed from the data. The method blocks until the whole begin, data and
	/// end exchange finishes and returns its result. Any exception is logged and turned into false
	/// without raising the done event.
	/// </summary>
	public bool SynchronizedUploadNetListWriteClient(EvlerioDeviceID deviceID, byte[] data,
        												byte[] permID, byte[] dynamicID,
       													byte[] modNumber, byte[] channelNumber,
														byte[] auxNumber, byte[] paramNumber,
        												byte[] modType, byte[] defaultValue, 
			                                            byte[] modName, byte[] networkConf)
	{

        EvlerioCPUNetlistLoadMessage netlistLoadMsg = null;
		EvlerioNetworkUploadProgressEventArgs progressArgs = null;

        bool bReturn = false;

        try
        {

            netlistLoadMsg = new EvlerioCPUNetlistLoadMessage();
            // The data command prepared here is the same code passed below as the middle command
            // of the sequence.
            netlistLoadMsg.PrepareCPUMessage(CPUPayloadCommand.CPU_WRITE_NETLIST_LOAD_REQUEST, deviceID,0,0);

            netlistLoadMsg.LoadMessageBuffer(data,
                                                    permID,dynamicID,
                                                    modNumber,channelNumber,
                                                    auxNumber,paramNumber,
                                                    modType,defaultValue,
                                                    modName,networkConf);

			// This args object is the template the sequence updates for each
			// DeviceNetlsitUploadProgress report. It starts at 0 percent, not finished, with
			// success true.
			progressArgs = new EvlerioNetworkUploadProgressEventArgs(
				            deviceID.GetDeviceID(), StringTable.Get(25745), false, 0, 0 /*progress*/, true);

            // Writes pass their message in the first message slot and null in the second. The read
            // variants swap these so the message receives data. The two zeros fill the
            // preset-number and load-type positions that the preset and firmware transfers use.
            bReturn = SendCPUMessageSequenceAndGetReply(deviceID, netlistLoadMsg, null,
                64,
                0, 0,
                CPUPayloadCommand.CPU_WRITE_NETLIST_LOAD_BEGIN_REQUEST,
                CPUPayloadCommand.CPU_WRITE_NETLIST_LOAD_REQUEST,
                CPUPayloadCommand.CPU_WRITE_NETLIST_LOAD_END_REQUEST,
                DeviceNetlsitUploadProgress, progressArgs);

            // A fresh args object is built for completion instead of reusing progressArgs, so any
            // listener still holding the progress args does not see them change.
            if (DeviceNetlsitUploadDone != null)
            {
				EvlerioNetworkUploadProgressEventArgs readargs = new EvlerioNetworkUploadProgressEventArgs(
					            deviceID.GetDeviceID(), StringTable.Get(25745), true, 0, 100, bReturn);
                DeviceNetlsitUploadDone(this, readargs);
            }


        }
        catch (Exception e)
        {
			EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(25784) + e.ToString());
			return false;
		}

		return bReturn;

	}


	/// <summary>
	/// The ref arrays are never reassigned in this method. Anything read has to come back through
	/// the arrays the caller passed in, which are handed to LoadMessageBuffer as the receiving
	/// buffers.
	/// </summary>
	public bool SynchronizedUploadNetListReadClient(EvlerioDeviceID deviceID, ref byte[] data,
        												ref byte[] permID, ref byte[] dynamicID,
       													ref byte[] modNumber, ref byte[] channelNumber,
														ref byte[] auxNumber, ref byte[] paramNumber,
        												ref byte[] modType, ref byte[] defaultValue,
			                                            ref byte[] modName, ref byte[] networkConf)
	{

        EvlerioCPUNetlistLoadMessage netlistLoadMsg = null;
		EvlerioNetworkUploadProgressEventArgs progressArgs;

        bool bReturn = false;

        try
        {
			// construct the netlist load request message for read

            netlistLoadMsg = new EvlerioCPUNetlistLoadMessage();
            // It is prepared with the read-response command, as every receiving message in this
            // class is, because it goes in the second, receiving slot of the sequence call.
            netlistLoadMsg.PrepareCPUMessage(CPUPayloadCommand.CPU_READ_NETLIST_LOAD_RESPONSE,
                                                deviceID,0,0);
            netlistLoadMsg.LoadMessageBuffer(data,
                                                    permID,dynamicID,
                                                    modNumber,channelNumber,
                                                    auxNumber,paramNumber,
                                                    modType,defaultValue,
                                                    modName,networkConf);

			progressArgs = new EvlerioNetworkUploadProgressEventArgs(
				            deviceID.GetDeviceID(), StringTable.Get(25948), false, 0, 0 /*progress*/, true);

            // Same fixed count of 64 as the write. The read-side begin, data and end commands are
            // used, and progress still goes to DeviceNetlsitUploadProgress.
            bReturn = SendCPUMessageSequenceAndGetReply(deviceID, null, netlistLoadMsg,
                64,
                0, 0,
                CPUPayloadCommand.CPU_READ_NETLIST_LOAD_BEGIN_REQUEST,
                CPUPayloadCommand.CPU_READ_NETLIST_LOAD_REQUEST,
                CPUPayloadCommand.CPU_READ_NETLIST_LOAD_END_REQUEST,
                DeviceNetlsitUploadProgress, progressArgs);

            // Raised after the sequence, carrying its result as success, even when that result is
            // false.
            if (DeviceNetlistReadDone != null)
            {
				EvlerioNetworkUploadProgressEventArgs readargs = new EvlerioNetworkUploadProgressEventArgs(
					            deviceID.GetDeviceID(), StringTable.Get(25948), true, 0, 100, bReturn);
                DeviceNetlistReadDone(this, readargs);
            }


        }
        catch (Exception e)
        {
			EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(25987) + e.ToString());
			return false;
		}

		return bReturn;

	}

	/// <summary>
	/// Writes a schematic. The section count is taken from the schematic size held by the
	/// message, in 512-byte sections.
	/// </summary>
	public bool SynchronizedUploadSchematicWriteClient(EvlerioDeviceID deviceID, uint schematicSize,byte[] schematicData)
	{
        EvlerioCPUSchematicLoadMessage netlistLoadMsg = null;

        bool bReturn = false;

        try
        {

            netlistLoadMsg = new EvlerioCPUSchematicLoadMessage();
            netlistLoadMsg.PrepareCPUMessage(CPUPayloadCommand.CPU_WRITE_SCHEMATIC_LOAD_REQUEST,
                                                deviceID,0,0);
            netlistLoadMsg.LoadMessageBuffer(schematicSize,schematicData);

			EvlerioNetworkUploadProgressEventArgs progressArgs = new EvlerioNetworkUploadProgressEventArgs(
				            deviceID.GetDeviceID(), StringTable.Get(26149), false, 0, 0 /*progress*/, true);
	
			// The count is based on the size the message reports after LoadMessageBuffer, not
			// directly on the schematicSize argument. Changes to how the message stores the size
			// therefore change the number of sections.
			uint sendingBytes = netlistLoadMsg.GetBufferSchematicSize();
			
	        // Rounds up to whole segments. With segment size S, a size of 3S gives 3 sections and
	        // 3S+1 gives 4, so a trailing partial segment is still sent. A size of 0 gives 0
	        // sections.
	        int sectionNum = 0;
			// data section + dummy sectioin len
			if (sendingBytes%CPUSchematicLoadPayload.X_SCHEMATIC_SEGMENT_SIZE == 0)
	        	sectionNum = (int)(sendingBytes/CPUSchematicLoadPayload.X_SCHEMATIC_SEGMENT_SIZE);
			else
	        	sectionNum = (int)(sendingBytes/CPUSchematicLoadPayload.X_SCHEMATIC_SEGMENT_SIZE)+1;
	
            // The computed count replaces the fixed count the netlist transfer uses, so the number
            // of data sections follows the actual schematic size.
            bReturn = SendCPUMessageSequenceAndGetReply(deviceID, netlistLoadMsg, null,
                sectionNum,
                0, 0,
                CPUPayloadCommand.CPU_WRITE_SCHEMATIC_LOAD_BEGIN_REQUEST,
                CPUPayloadCommand.CPU_WRITE_SCHEMATIC_LOAD_REQUEST,
                CPUPayloadCommand.CPU_WRITE_SCHEMATIC_LOAD_END_REQUEST,
                DeviceSchematicUploadProgress, progressArgs);

            if (DeviceSchematicUploadDone != null)
            {
				// This completion uses a different StringTable description from the progress args.
				EvlerioNetworkUploadProgressEventArgs readargs = new EvlerioNetworkUploadProgressEventArgs(
					            deviceID.GetDeviceID(), StringTable.Get(26192), true, 0, 100, bReturn);
                DeviceSchematicUploadDone(this, readargs);
            }


        }
        catch (Exception e)
        {
			EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(26241) + e.ToString());
			return false;
		}

		return bReturn;

	}

	/// <summary>
	/// Works in two phases. The schematic info query first learns the stored size from the device,
	/// then the size is written back to the caller through the ref and used to size the read
	/// sequence. schematicData is never reassigned, so the data can only arrive in the array the
	/// caller supplied.
	/// </summary>
	public bool SynchronizedUploadSchematicReadClient(EvlerioDeviceID deviceID, ref uint schematicSize,ref byte[] schematicData)
	{
        EvlerioCPUSchematicLoadMessage netlistLoadMsg = null;
		EvlerioCPUMessage readMessage = null;
		EvlerioCPUSchematicInfoMessage schematicInfoMessage = null;
		EvlerioCPUMessage responseMessage = null;
        int sectionNum = 0;
		string fileHash = null;

        // Starts true, unlike the other methods. Only the info-query failure branch or the
        // sequence result can change it.
        bool bReturn = true;
	
        try
        {
	        // Make the schematic load request message for read
            netlistLoadMsg = new EvlerioCPUSchematicLoadMessage();
            netlistLoadMsg.PrepareCPUMessage(CPUPayloadCommand.CPU_READ_SCHEMATIC_LOAD_RESPONSE,
                                                deviceID,0,0);
            // The buffer is loaded with the caller's size here, and LoadMessageSize corrects it
            // later once the device has reported the real size.
            netlistLoadMsg.LoadMessageBuffer(schematicSize,schematicData);

			EvlerioNetworkUploadProgressEventArgs progressArgs = new EvlerioNetworkUploadProgressEventArgs(
				            deviceID.GetDeviceID(), StringTable.Get(26409), false, 0, 0 /*progress*/, true);

            // pre-read the schematic file information
            readMessage = new EvlerioCPUCommandMessage();
            ((EvlerioCPUCommandMessage)readMessage).PrepareCPUMessage(
            					CPUPayloadCommand.CPU_READ_SCHEMATIC_INFO_REQUEST,
            					deviceID,0,0);

		    schematicInfoMessage = new EvlerioCPUSchematicInfoMessage();            			
            schematicInfoMessage.PrepareCPUMessage(
            					CPUPayloadCommand.CPU_READ_SCHEMATIC_INFO_RESPONSE,
            					deviceID,0,0);

			// The request goes out as a command message, and the reply is expected in the
			// schematicInfoMessage template. The wait flag is false.
			responseMessage = this.SendCPUMessageAndGetReply(readMessage,schematicInfoMessage,false);

            // On a null reply or a nonzero result code the transfer is skipped. The done event
            // below still fires, with success false and the caller's original size.
            if ((responseMessage == null) || responseMessage.MessageHeaderResultCode() != 0)
            {
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(26452));
				bReturn = false;
			}
			else
			{
	            // Overwrites the caller's size with the device's value. The hash is read into a
	            // local and then discarded.
	            schematicSize = schematicInfoMessage.ReadMessageBuffer(ref fileHash);

				// data section + dummy sectioin len
				if (schematicSize%CPUSchematicLoadPayload.X_SCHEMATIC_SEGMENT_SIZE == 0)
		        	sectionNum = (int)(schematicSize/CPUSchematicLoadPayload.X_SCHEMATIC_SEGMENT_SIZE);
				else
		        	sectionNum = (int)(schematicSize/CPUSchematicLoadPayload.X_SCHEMATIC_SEGMENT_SIZE)+1;

	            // Sets the message to the device's size so the receiving message expects that many
	            // bytes instead of the size it was created with.
	            netlistLoadMsg.LoadMessageSize(schematicSize);

	            // The section count uses the same rounding as the write, taken from the
	            // device-reported size.
	            bReturn = SendCPUMessageSequenceAndGetReply(deviceID, null,netlistLoadMsg, sectionNum,
	                0, 0,
	                CPUPayloadCommand.CPU_READ_SCHEMATIC_LOAD_BEGIN_REQUEST,
	                CPUPayloadCommand.CPU_READ_SCHEMATIC_LOAD_REQUEST,
	                CPUPayloadCommand.CPU_READ_SCHEMATIC_LOAD_END_REQUEST,
	                DeviceSchematicUploadProgress, progressArgs);
			}

            // Raised after either path. It carries schematicSize so listeners learn the size
            // without the ref argument.
            if (DeviceSchematicReadDone != null)
            {
				EvlerioNetworkUploadProgressEventArgs readargs = new EvlerioNetworkUploadProgressEventArgs(
					            deviceID.GetDeviceID(), StringTable.Get(26728), true, schematicSize, 100, bReturn);
                DeviceSchematicReadDone(this, readargs);
            }


        }
        catch (Exception e)
        {
			EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(26777) + e.ToString());
			return false;
		}

		return bReturn;
 
	}

	/// <summary>
	/// Uses presetSize for both the buffer and the section count, rounded up to whole preset
	/// segments. The preset number is stored in the message and is also passed as the sequence's
	/// preset-number argument.
	/// </summary>
	public bool SynchronizedUploadPresetWriteClient(EvlerioDeviceID deviceID, ushort presetNum, uint presetSize,byte[] presetData)
	{
        EvlerioCPUPresetLoadMessage presetLoadMsg = null;

        bool bReturn = false;
		int sectionNum = 0;

        try
        {

			// then, begin to upload the preset
            presetLoadMsg = new EvlerioCPUPresetLoadMessage();
            presetLoadMsg.PrepareCPUMessage(CPUPayloadCommand.CPU_WRITE_PRESET_LOAD_REQUEST,
                                                deviceID,0,0);
            presetLoadMsg.LoadMessageBuffer(presetSize,presetData);
            // Stored after LoadMessageBuffer. The transfer relies on the message already holding
            // both the data and the target preset.
            presetLoadMsg.LoadMessagePresetNumber(presetNum);

			// data section + dummy sectioin len
			if (presetSize%CPUPresetLoadPayload.X_PRESET_SEGMENT_SIZE == 0)
	        	sectionNum = (int)(presetSize/CPUPresetLoadPayload.X_PRESET_SEGMENT_SIZE);
			else
	        	sectionNum = (int)(presetSize/CPUPresetLoadPayload.X_PRESET_SEGMENT_SIZE)+1;

			// presetNum is zero-based while the description is one-based, so preset 0 is shown
			// with 1 appended and preset 9 with 10.
			string desc = StringTable.Get(26917) + (presetNum + 1);
			EvlerioNetworkUploadProgressEventArgs progressArgs = new EvlerioNetworkUploadProgressEventArgs(
				            deviceID.GetDeviceID(), desc, false, 0, 0 /*progress*/, true);

            // presetNum fills the preset-number position. Every non-preset transfer in this class
            // passes 0 there.
            bReturn = SendCPUMessageSequenceAndGetReply(deviceID, presetLoadMsg, null,
                sectionNum,
                presetNum, 0,
                CPUPayloadCommand.CPU_WRITE_PRESET_LOAD_BEGIN_REQUEST,
                CPUPayloadCommand.CPU_WRITE_PRESET_LOAD_REQUEST,
                CPUPayloadCommand.CPU_WRITE_PRESET_LOAD_END_REQUEST,
                DevicePresetUploadProgress, progressArgs);

            if (DevicePresetUploadDone != null)
            {
				EvlerioNetworkUploadProgressEventArgs readargs = new EvlerioNetworkUploadProgressEventArgs(
					            deviceID.GetDeviceID(), StringTable.Get(26960), true, 0, 100, bReturn);
                DevicePresetUploadDone(this, readargs);
            }


        }
        catch (Exception e)
        {
			EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(26999) + e.ToString());
			return false;
		}

		return bReturn;

	}

	/// <summary>
	/// presetSize only sizes the receiving buffer. The transfer length is always the maximum preset
	/// size, whatever the caller passes. presetData is never reassigned, so the result comes back
	/// through the array supplied.
	/// </summary>
	public bool SynchronizedUploadPresetReadClient(EvlerioDeviceID deviceID, ushort presetNum, uint presetSize,ref byte[] presetData)
	{

        EvlerioCPUPresetLoadMessage presetLoadMsg;
		int sectionNum = 0;
        bool bReturn = false;
	
        try
        {

			// then, begin to upload the preset
            presetLoadMsg = new EvlerioCPUPresetLoadMessage();
            presetLoadMsg.PrepareCPUMessage(CPUPayloadCommand.CPU_READ_PRESET_LOAD_RESPONSE,
                                                deviceID,0,0);
            presetLoadMsg.LoadMessageBuffer(presetSize,presetData);
            presetLoadMsg.LoadMessagePresetNumber(presetNum);
            // Overrides the message size with the maximum preset size so the receiving side
            // expects a full preset.
            presetLoadMsg.LoadMessageSize(EvlerioConstant.X_MAX_PRESET_SIZE);

			string desc = StringTable.Get(27133) + (presetNum + 1);

			// Plain integer division instead of the rounded-up form. The count is the number of
			// whole preset segments in the maximum preset size.
			sectionNum = EvlerioConstant.X_MAX_PRESET_SIZE/CPUPresetLoadPayload.X_PRESET_SEGMENT_SIZE;
			EvlerioNetworkUploadProgressEventArgs progressArgs = new EvlerioNetworkUploadProgressEventArgs(
				            deviceID.GetDeviceID(), desc, false, 0, 0 /*progress*/, true);


            // The receiving message goes in the second slot, with presetNum as the preset-number
            // argument.
            bReturn = SendCPUMessageSequenceAndGetReply(deviceID, null, presetLoadMsg, sectionNum,
                presetNum, 0,
                CPUPayloadCommand.CPU_READ_PRESET_LOAD_BEGIN_REQUEST,
                CPUPayloadCommand.CPU_READ_PRESET_LOAD_REQUEST,
                CPUPayloadCommand.CPU_READ_PRESET_LOAD_END_REQUEST,
                DevicePresetUploadProgress, progressArgs);


            if (DevicePresetReadDone != null)
            {
				// Reports the maximum preset size as the completed size, not the caller's
				// presetSize.
				EvlerioNetworkUploadProgressEventArgs readargs = new EvlerioNetworkUploadProgressEventArgs(
					            deviceID.GetDeviceID(), StringTable.Get(27176), true, EvlerioConstant.X_MAX_PRESET_SIZE, 100, bReturn);
                DevicePresetReadDone(this, readargs);
            }


        }
        catch (Exception e)
        {
			EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(27215) + e.ToString());
			return false;
		}

		return bReturn;
 
	}

	/// <summary>
	/// Passes the data to the message as it is and sends a fixed 16 as the section count, in the
	/// same way the netlist transfer uses 64.
	/// </summary>
	public bool SynchronizedUpload3rdPartyConfigWriteClient(EvlerioDeviceID deviceID, byte[] data)
	{

        bool bReturn = false;

        try
        {

            EvlerioCPU3rdPartyConfigLoadMessage configLoadMsg = new EvlerioCPU3rdPartyConfigLoadMessage();
            configLoadMsg.PrepareCPUMessage(CPUPayloadCommand.CPU_WRITE_3RD_PARTY_CONFIG_REQUEST, deviceID,0,0);
            configLoadMsg.LoadMessageBuffer(data);

			EvlerioNetworkUploadProgressEventArgs progressArgs = new EvlerioNetworkUploadProgressEventArgs(
				            deviceID.GetDeviceID(), StringTable.Get(27375), false, 0, 0 /*progress*/, true);

            // Only the section count and the commands differ from the netlist flow.
            bReturn = SendCPUMessageSequenceAndGetReply(deviceID, configLoadMsg, null, 16,0,0, 
                        CPUPayloadCommand.CPU_WRITE_3RD_PARTY_CONFIG_BEGIN_REQUEST,
                        CPUPayloadCommand.CPU_WRITE_3RD_PARTY_CONFIG_REQUEST,
                        CPUPayloadCommand.CPU_WRITE_3RD_PARTY_CONFIG_END_REQUEST,
                        Device3rdPartyConfigUploadProgress, progressArgs);


            if (Device3rdPartyConfigUploadDone != null)
            {
				EvlerioNetworkUploadProgressEventArgs readargs = new EvlerioNetworkUploadProgressEventArgs(
					            deviceID.GetDeviceID(), StringTable.Get(27375), true, 0, 100, bReturn);
                Device3rdPartyConfigUploadDone(this, readargs);
            }


        }
        catch (Exception e)
        {
			EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(27434) + e.ToString());
			return false;
		}

		return bReturn;
	}

	/// <summary>
	/// data is never reassigned. Any configuration read back has to land in the array passed in.
	/// </summary>
	public bool SynchronizedUpload3rdPartyConfigReadClient(EvlerioDeviceID deviceID, ref byte[] data)
	{
        bool bReturn = false;

        try
        {

            EvlerioCPU3rdPartyConfigLoadMessage configLoadMsg = new EvlerioCPU3rdPartyConfigLoadMessage();
            configLoadMsg.PrepareCPUMessage(CPUPayloadCommand.CPU_READ_3RD_PARTY_CONFIG_RESPONSE, deviceID,0,0);
            configLoadMsg.LoadMessageBuffer(data);

			EvlerioNetworkUploadProgressEventArgs progressArgs = new EvlerioNetworkUploadProgressEventArgs(
				            deviceID.GetDeviceID(), StringTable.Get(27612), false, 0, 0 /*progress*/, true);


            // The receiving message goes in the second slot with the same fixed count of 16 as the
            // write.
            bReturn = SendCPUMessageSequenceAndGetReply(deviceID, null, configLoadMsg,16,0,0, 
					        CPUPayloadCommand.CPU_READ_3RD_PARTY_CONFIG_BEGIN_REQUEST,
					        CPUPayloadCommand.CPU_READ_3RD_PARTY_CONFIG_REQUEST,
					        CPUPayloadCommand.CPU_READ_3RD_PARTY_CONFIG_END_REQUEST,
					        Device3rdPartyConfigUploadProgress, progressArgs);

            if (Device3rdPartyConfigReadDone != null)
            {
				EvlerioNetworkUploadProgressEventArgs readargs = new EvlerioNetworkUploadProgressEventArgs(
					            deviceID.GetDeviceID(), StringTable.Get(27612), true, 0, 100, bReturn);
                Device3rdPartyConfigReadDone(this, readargs);
            }


		}
		catch (Exception e)
		{
			EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(27671) + e.ToString());
			return false;
		}

		return bReturn;
	}


	/// <summary>
	/// Sends one info message with the netlist name and size, with no progress events. The result
	/// is false on a failed reply or an exception.
	/// </summary>
	public bool SynchronizedNetlistInfoWriteClient(EvlerioDeviceID deviceID, uint netlistSize,string netlistName)
	{
		try
		{
	
	        EvlerioCPUNetlistInfoMessage netlistInfoMsg = new EvlerioCPUNetlistInfoMessage();
	        netlistInfoMsg.PrepareCPUMessage(CPUPayloadCommand.CPU_WRITE_NETLIST_INFO_REQUEST,deviceID,0,0);
	        netlistInfoMsg.LoadMessageBuffer(netlistName,netlistSize);
	
	        // Passes false as the wait flag, like most single commands here.
	        if (this.TransmitMessageSynchronized(netlistInfoMsg, false) == false)
	        {
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(27847));
				return false;
			}
		}
		catch (Exception e)
		{
			EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(28109) + e.ToString());
			return false;
		}

		return true;

	}

	/// <summary>
	/// Queries the device's netlist size and hash. The ref outputs are written only when the reply
	/// is present with result code 0, and the caller's values stay unchanged otherwise.
	/// </summary>
	public bool SynchronizedNetlistInfoReadClient(EvlerioDeviceID deviceID, ref uint size,ref string hashcode)
	{
        EvlerioCPUNetlistInfoMessage netlistInfoMsg = new EvlerioCPUNetlistInfoMessage();
		EvlerioCPUCommandMessage requestMessage = null;
		EvlerioCPUMessage responseMessage = null;

		try
		{		
            requestMessage = new EvlerioCPUCommandMessage();
            requestMessage.PrepareCPUMessage(CPUPayloadCommand.CPU_READ_NETLIST_INFO_REQUEST, deviceID,0,0);

            netlistInfoMsg = new EvlerioCPUNetlistInfoMessage();
            netlistInfoMsg.PrepareCPUMessage(CPUPayloadCommand.CPU_READ_NETLIST_INFO_RESPONSE, deviceID,0,0);

			// The reply is requested into netlistInfoMsg. responseMessage is used only for the
			// null and result-code check.
			responseMessage = this.SendCPUMessageAndGetReply(requestMessage,netlistInfoMsg,false);

            if ((responseMessage == null) || responseMessage.MessageHeaderResultCode() != 0)
            {
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(28269));
				return false;
			}

			// The size and hash are read from the template netlistInfoMsg, not from the returned
			// reference.
			size = netlistInfoMsg.ReadMessageBuffer(ref hashcode);


            // Raised only on success, after the ref outputs have been set.
            if (DeviceNetlistInfoRead != null)
            {
				EvlerioNetworkConfigInfoEventArgs args = new EvlerioNetworkConfigInfoEventArgs();
				args.SetNetlistInfo(deviceID.GetDeviceID(),hashcode, size);

				DeviceNetlistInfoRead(this,args);
			}

		}
		catch (Exception e)
		{
			EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(28529) + e.ToString());
			return false;
		}

		return true;
	}

	/// <summary>
	/// The schematic counterpart of SynchronizedNetlistInfoWriteClient. It sends the id and size in
	/// one message.
	/// </summary>
	public bool SynchronizedSchematicInfoWriteClient(EvlerioDeviceID deviceID, uint schematicSize,string schematicID)
	{
		try
		{
	
	        EvlerioCPUSchematicInfoMessage schematicInfoMsg = new EvlerioCPUSchematicInfoMessage();
	        schematicInfoMsg.PrepareCPUMessage(CPUPayloadCommand.CPU_WRITE_SCHEMATIC_INFO_REQUEST,deviceID,0,0);
	        schematicInfoMsg.LoadMessageBuffer(schematicID,schematicSize);
	
	        if (this.TransmitMessageSynchronized(schematicInfoMsg, false) == false)
	        {
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(28687));
				return false;
			}
		}
		catch (Exception e)
		{
			EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(28957) + e.ToString());
			return false;
		}

		return true;
    }

	/// <summary>
	/// Same query pattern as SynchronizedNetlistInfoReadClient, but no event is raised. Callers get
	/// the size and hash only through the refs.
	/// </summary>
	public bool SynchronizedSchematicInfoReadClient(EvlerioDeviceID deviceID, ref uint size,ref string hashcode)
	{
        EvlerioCPUSchematicInfoMessage schematicInfoMsg = new EvlerioCPUSchematicInfoMessage();
		EvlerioCPUCommandMessage requestMessage;
		EvlerioCPUMessage responseMessage = null;

		try
		{		
            requestMessage = new EvlerioCPUCommandMessage();
            requestMessage.PrepareCPUMessage(CPUPayloadCommand.CPU_READ_SCHEMATIC_INFO_REQUEST, deviceID,0,0);

            schematicInfoMsg = new EvlerioCPUSchematicInfoMessage();
            schematicInfoMsg.PrepareCPUMessage(CPUPayloadCommand.CPU_READ_SCHEMATIC_INFO_RESPONSE, deviceID,0,0);

			responseMessage = this.SendCPUMessageAndGetReply(requestMessage,schematicInfoMsg,false);

            if ((responseMessage == null) || responseMessage.MessageHeaderResultCode() != 0)
            {
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(29121));
				return false;
			}

			// Read from the template, as in the netlist info read.
			size = schematicInfoMsg.ReadMessageBuffer(ref hashcode);

		}
		catch (Exception e)
		{
			EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(29393) + e.ToString());
			return false;
		}

		return true;
    }


	/// <summary>
	/// Reads preset enables, names and hashes in 7 batches of 10, filling indices 0 to 69 of the
	/// caller's arrays. The arrays must already hold at least 70 entries, because they are indexed
	/// directly. Returns false if any batch fails. Batches copied before the failure stay in the
	/// arrays.
	/// </summary>
	public bool SynchronizedPresetInfoReadClient(EvlerioDeviceID deviceID, 
					ref byte[] presetEnables,
					ref String[] presetNames,
					ref String[] presetHashs)
	{
		EvlerioCPUPresetInfoMultiRequestMessage requestMsg;
        EvlerioCPUPresetInfoMultiResponseMessage responseMsg;
		EvlerioCPUPresetInfoMultiResponseMessage tempMsg = null;
		// Scratch arrays sized to one batch of ten presets, refilled by each reply.
		byte[] enables = new byte[0x0a];
		String[] names = new String[0x0a];
		String[] hashs = new String[0x0a];
        ushort presetNumber = 0;
		bool bSuccessProgress = true;
		// 7 batches of 10 presets give 70 entries in total.
		int total = 7;
		
		try
		{

	        requestMsg = new EvlerioCPUPresetInfoMultiRequestMessage();
	        requestMsg.PrepareCPUMessage(CPUPayloadCommand.CPU_READ_PRESET_INFO_REQUEST,deviceID,0,0);
			// The command is loaded into the payload as well as the header prepared above.
			requestMsg.LoadMessageCommand(CPUPayloadCommand.CPU_READ_PRESET_INFO_REQUEST);

            responseMsg = new EvlerioCPUPresetInfoMultiResponseMessage();
            responseMsg.PrepareCPUMessage(CPUPayloadCommand.CPU_READ_PRESET_INFO_RESPONSE,
                                        deviceID,0,0);
											
			EvlerioNetworkUploadProgressEventArgs args = new EvlerioNetworkUploadProgressEventArgs(
				            deviceID.GetDeviceID(), StringTable.Get(29555), false, 0, 0, bSuccessProgress);

			for (int i = 0; i<total; i++)
			{
				// The value is an index into the preset table, not a preset id. Batch i starts at
				// 10*i, so batch 3 covers presets 30 to 39.
				presetNumber = (ushort)(10*i);
				
				// This presetNumber is an index, not really the preset number
				requestMsg.LoadMessagePresetNumber(presetNumber);

				// The same request and response objects are reused for every batch. Only the start
				// index changes between iterations.
				tempMsg = (EvlerioCPUPresetInfoMultiResponseMessage)this.SendCPUMessageAndGetReply(requestMsg,responseMsg,false);

				// Stops at the first failed batch. bSuccessProgress then makes the final progress
				// event and the return value report failure.
				if (tempMsg == null || tempMsg.MessageHeaderResultCode() != 0)
				{
					EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(29610));
					bSuccessProgress = false;
					break;
				}
				tempMsg.ReadMessageBuffer(ref enables,ref names,ref hashs);

				// Copies the batch into the caller's arrays. For the batch starting at 30, j runs
				// from 30 to 39 and reads scratch entries 0 to 9.
				for (int j = presetNumber; j < presetNumber+10; j++)
				{
					presetEnables[j] = enables[j-presetNumber];
					presetNames[j]= names[j-presetNumber];
					presetHashs[j]= hashs[j-presetNumber];
				}

				if (DevicePresetInfoReadProgress != null)
				{

					// Uses i before it is incremented, so the reports are 0, 14, 28, 42, 57, 71
					// and 85. 100 is reported only by the final event.
					args._percentage = Convert.ToByte((i)*100/total);
					args._done = false;
					args._success = true;
					DevicePresetInfoReadProgress(this,args);
				}
			}


			// Sent even after a failed batch, with finished set and success reflecting whether all
			// batches came back.
			if (DevicePresetInfoReadProgress != null)
			{
				args._percentage = 100;
				args._done = true;
				args._success = bSuccessProgress;
				DevicePresetInfoReadProgress(this,args);
			}

            if (DevicePresetInfoReadDone != null)
            {
				// Raised on success and failure alike, with no preset data in the args.
				EvlerioNetworkPresetInfoEventArgs readargs = new EvlerioNetworkPresetInfoEventArgs(deviceID.GetDeviceID(),0,0,null,null);
                DevicePresetInfoReadDone(this, readargs);
            }



		}
		catch (Exception e)
		{
			EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(29884) + e.ToString());
			return false;
		}

		// Returns the batch result, not a constant true, unlike the single-command writers.
		return bSuccessProgress;
	}

	/// <summary>
	/// Returns true unless an exception is thrown. A transmit that fails or gets a nonzero result
	/// code only produces a log entry.
	/// </summary>
	public bool SynchronizedPresetEnableMaskWriteClient(EvlerioDeviceID deviceID, byte[] mask)
	{
		try
		{
	
	        EvlerioCPUPresetEnableMaskMessage enableReadMsg = new EvlerioCPUPresetEnableMaskMessage();
	        enableReadMsg.PrepareCPUMessage(CPUPayloadCommand.CPU_WRITE_PRESET_ENABLE_MASK_REQUEST,deviceID,0,0);
	        enableReadMsg.LoadMessageBuffer(mask);

	        if (this.TransmitMessageSynchronized(enableReadMsg, false)==false)
	        {
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(30040));
			}
		}
		catch (Exception e)
		{
			EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(30324) + e.ToString());
			return false;
		}

		return true;
	}

	/// <summary>
	/// Reads the device's current values through the preset read commands, using the preset id
	/// X_CURRENT_PRESET_ID and the maximum preset size. dataSize and valueData are never
	/// reassigned, so the values can reach the caller only through the array supplied.
	/// </summary>
	public bool SynchronizeDeviceCurrentValueReadClient(EvlerioDeviceID deviceID,
									                                           ref uint dataSize, ref byte[] valueData)
	{
        EvlerioCPUPresetLoadMessage presetLoadMsg;
		ushort presetNum = 0;
		int sectionNum = 0;
		
		
        bool bReturn = false;
	
        try
        {

			// then, begin to read
            presetLoadMsg = new EvlerioCPUPresetLoadMessage();
            presetLoadMsg.PrepareCPUMessage(CPUPayloadCommand.CPU_READ_PRESET_LOAD_RESPONSE, deviceID,0,0);
            presetLoadMsg.LoadMessageBuffer(dataSize,valueData);
            // The special preset id makes the preset read fetch current values instead of a stored
            // preset.
            presetLoadMsg.LoadMessagePresetNumber(EvlerioConstant.X_CURRENT_PRESET_ID);
            presetLoadMsg.LoadMessageSize(EvlerioConstant.X_MAX_PRESET_SIZE);


			EvlerioNetworkUploadProgressEventArgs args = new EvlerioNetworkUploadProgressEventArgs(
				            deviceID.GetDeviceID(), StringTable.Get(30506), false, 0, 0 /*progress*/, true);


			// The sequence's preset-number argument is read back from the message, so it is
			// exactly the value LoadMessagePresetNumber stored.
			presetNum = presetLoadMsg.ReadPresetNumberFromMessage();
			
			
			// data section + dummy sectioin len
			sectionNum = EvlerioConstant.X_MAX_PRESET_SIZE/CPUPresetLoadPayload.X_PRESET_SEGMENT_SIZE;

            // Progress goes to DeviceValueReadProgress instead of the preset events, so preset
            // listeners are not triggered.
            bReturn = SendCPUMessageSequenceAndGetReply(deviceID, null, presetLoadMsg, sectionNum,
                presetNum, 0,
                CPUPayloadCommand.CPU_READ_PRESET_LOAD_BEGIN_REQUEST,
                CPUPayloadCommand.CPU_READ_PRESET_LOAD_REQUEST,
                CPUPayloadCommand.CPU_READ_PRESET_LOAD_END_REQUEST,
                DeviceValueReadProgress, args);
            if (DeviceValueReadDone != null)
            {
				EvlerioNetworkUploadProgressEventArgs readargs = new EvlerioNetworkUploadProgressEventArgs(
					            deviceID.GetDeviceID(), StringTable.Get(30506), true,
					            EvlerioConstant.X_MAX_PRESET_SIZE, 100, bReturn);
                DeviceValueReadDone(this,readargs);
            }


        }
        catch (Exception e)
        {
			EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(30563) + e.ToString());
			return false;
		}

		return bReturn;
 
	}


	/// <summary>
	/// Writes the mini panel file. The section count is based on the panel size held by the
	/// message in 1024-byte sections. For example, 2500 bytes gives 3.
	/// </summary>
	public bool SynchronizedUploadPanelMiniWriteClient(EvlerioDeviceID deviceID, uint panelSize,byte[] panelData)
	{
        EvlerioCPUPanelMiniLoadMessage panelLoadMsg = null;

        bool bReturn = false;
		int sectionNum = 0;
		
        try
        {

			panelLoadMsg = new EvlerioCPUPanelMiniLoadMessage();
			panelLoadMsg.PrepareCPUMessage(CPUPayloadCommand.CPU_WRITE_PANEL_MINI_LOAD_REQUEST,
												deviceID,0,0);
			panelLoadMsg.LoadMessageBuffer(panelSize,panelData);

			EvlerioNetworkUploadProgressEventArgs progressArgs = new EvlerioNetworkUploadProgressEventArgs(
				            deviceID.GetDeviceID(), StringTable.Get(30745), false, 0, 0 /*progress*/, true);
		
			// The count follows the size the message holds after LoadMessageBuffer, not the raw
			// panelSize argument.
			uint sendingBytes = panelLoadMsg.GetBufferDataSize();
			
			// data section + dummy sectioin len
			if (sendingBytes%CPUPanelMiniLoadPayload.X_PANEL_MINI_SEGMENT_SIZE == 0)
				sectionNum = (int)(sendingBytes/CPUPanelMiniLoadPayload.X_PANEL_MINI_SEGMENT_SIZE);
			else
				sectionNum = (int)(sendingBytes/CPUPanelMiniLoadPayload.X_PANEL_MINI_SEGMENT_SIZE)+1;

			// A write sequence with the message in the first slot and zeros for the preset-number
			// and load-type positions.
			bReturn = SendCPUMessageSequenceAndGetReply(deviceID, panelLoadMsg, null,
										sectionNum, 0, 0, 
										CPUPayloadCommand.CPU_WRITE_PANEL_MINI_LOAD_BEGIN_REQUEST,
										CPUPayloadCommand.CPU_WRITE_PANEL_MINI_LOAD_REQUEST,
										CPUPayloadCommand.CPU_WRITE_PANEL_MINI_LOAD_END_REQUEST,
										DevicePanelMiniUploadProgress, progressArgs);

            if (DevicePanelMiniUploadDone != null)
            {
				EvlerioNetworkUploadProgressEventArgs readargs = new EvlerioNetworkUploadProgressEventArgs(
					            deviceID.GetDeviceID(), StringTable.Get(30745), true, 0, 100, bReturn);
                DevicePanelMiniUploadDone(this, readargs);
            }


        }
        catch (Exception e)
        {
			EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(30786) + e.ToString());
			return false;
		}

		return bReturn;

	}

	/// <summary>
	/// The size is taken from the netlist info response before the mini panel data is read, then
	/// returned to the caller through the panelSize ref. panelData is never reassigned, so the data
	/// arrives in the array passed in.
	/// </summary>
	public bool SynchronizedUploadPanelMiniReadClient(EvlerioDeviceID deviceID, ref uint panelSize,ref byte[] panelData)
	{
        EvlerioCPUPanelMiniLoadMessage panelLoadMsg = null;
		EvlerioCPUMessage readMessage = null;
		EvlerioCPUNetlistInfoMessage netlistInfoMessage = null;
		EvlerioCPUMessage responseMessage = null;
		int sectionNum = 0;
		string hashCode = null;
		
        // Starts false. It becomes true only if the info query succeeds and the sequence then
        // succeeds.
        bool bReturn = false;
	
        try
        {

			panelLoadMsg = new EvlerioCPUPanelMiniLoadMessage();
			panelLoadMsg.PrepareCPUMessage(CPUPayloadCommand.CPU_READ_PANEL_MINI_LOAD_RESPONSE,
												deviceID,0,0);
			panelLoadMsg.LoadMessageBuffer(panelSize,panelData);

			EvlerioNetworkUploadProgressEventArgs progressArgs = new EvlerioNetworkUploadProgressEventArgs(
				            deviceID.GetDeviceID(), StringTable.Get(30954), false, 0, 0 /*progress*/, true);

            // pre-read the netlist file information for the file size
            readMessage = new EvlerioCPUCommandMessage();
            ((EvlerioCPUCommandMessage)readMessage).PrepareCPUMessage(
            					CPUPayloadCommand.CPU_READ_NETLIST_INFO_REQUEST,
            					deviceID,0,0);

		    netlistInfoMessage = new EvlerioCPUNetlistInfoMessage();            			
		    netlistInfoMessage.PrepareCPUMessage(
            					CPUPayloadCommand.CPU_READ_NETLIST_INFO_RESPONSE,
            					deviceID,0,0);

			// The query uses the netlist info request and response, so the size used below is the
			// one the device reports there.
			responseMessage = this.SendCPUMessageAndGetReply(readMessage,netlistInfoMessage,false);

            // On failure no transfer happens, and the done event still fires with success false
            // and the caller's panelSize.
            if ((responseMessage == null) || responseMessage.MessageHeaderResultCode() != 0)
            {
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(30995));
				bReturn = false;
			}
			else
			{
	            // The device's size replaces the caller's value through the ref. The hash is read
	            // and not used.
	            panelSize = netlistInfoMessage.ReadMessageBuffer(ref hashCode);

				// data section + dummy sectioin len
				if (panelSize%CPUPanelMiniLoadPayload.X_PANEL_MINI_SEGMENT_SIZE == 0)
					sectionNum = (int)(panelSize/CPUPanelMiniLoadPayload.X_PANEL_MINI_SEGMENT_SIZE);
				else
					sectionNum = (int)(panelSize/CPUPanelMiniLoadPayload.X_PANEL_MINI_SEGMENT_SIZE)+1;

				// Resizes the receiving message to the device's size before the sections are
				// requested.
				panelLoadMsg.LoadMessageSize(panelSize);

				// Rounds up to whole mini panel segments, using the device size.
				bReturn = SendCPUMessageSequenceAndGetReply(deviceID, null, panelLoadMsg,
											sectionNum, 0, 0, 
											CPUPayloadCommand.CPU_READ_PANEL_MINI_LOAD_BEGIN_REQUEST,
											CPUPayloadCommand.CPU_READ_PANEL_MINI_LOAD_REQUEST,
											CPUPayloadCommand.CPU_READ_PANEL_MINI_LOAD_END_REQUEST,
											DevicePanelMiniUploadProgress, progressArgs);
			}

            if (DevicePanelMiniReadDone != null)
            {
				// Reports panelSize, which now holds the device's size if the query succeeded.
				EvlerioNetworkUploadProgressEventArgs readargs = new EvlerioNetworkUploadProgressEventArgs(
					            deviceID.GetDeviceID(), StringTable.Get(31277), true, panelSize, 100, bReturn);
                DevicePanelMiniReadDone(this, readargs);
            }


        }
        catch (Exception e)
        {
			EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(31320) + e.ToString());
			return false;
		}

		return bReturn;
 
	}


	/// <summary>
	/// Sends the file name, size and data in one message instead of a sectioned sequence, so no
	/// progress events are raised. Returns false on a bad reply or an exception.
	/// </summary>
	public bool SynchronizedNeuPanelWriteClient(EvlerioDeviceID deviceID, string filename, uint panelSize,byte[] panelData)
	{
        EvlerioCPUPCPanelLoadMessage panelLoadMsg = null;

        try
        {

			panelLoadMsg = new EvlerioCPUPCPanelLoadMessage();
			panelLoadMsg.PrepareCPUMessage(CPUPayloadCommand.CPUPC_WRITE_PANEL_LOAD_REQUEST,
												deviceID,0,0);
			panelLoadMsg.LoadMessageBuffer(filename,panelSize,panelData);

	        if (this.TransmitMessageSynchronized(panelLoadMsg, false)==false)
	        {
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(31486));
				return false;
			}


        }
        catch (Exception e)
        {
			EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(31738) + e.ToString());
			return false;
		}

		return true;

	}

	/// <summary>
	/// Same single-message pattern as SynchronizedNeuPanelWriteClient, using the panel image
	/// command.
	/// </summary>
	public bool SynchronizedPanelImageWriteClient(EvlerioDeviceID deviceID, string name,uint imageSize,byte[] imageData)
	{
        EvlerioCPUPCImageLoadMessage imageLoadMsg = null;

        try
        {

			imageLoadMsg = new EvlerioCPUPCImageLoadMessage();
			imageLoadMsg.PrepareCPUMessage(CPUPayloadCommand.CPUPC_WRITE_PANEL_IMAGE_LOAD_REQUEST,
												deviceID,0,0);
			imageLoadMsg.LoadMessageBuffer(name,imageSize,imageData);

	        if (this.TransmitMessageSynchronized(imageLoadMsg, false)==false)
	        {
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(31892));
				return false;
			}


        }
        catch (Exception e)
        {
			EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(32160) + e.ToString());
			return false;
		}

		return true;

	}
	/// <summary>
	/// Same single-message pattern again, for the panel touch firmware command.
	/// </summary>
	public bool SynchronizedPanelTouchFirmwareWriteClient(
                    EvlerioDeviceID deviceID, string name,uint imageSize,byte[] imageData)
	{
        EvlerioCPUPCPanelTouchFirmwareLoadMessage imageLoadMsg = null;

        try
        {

			imageLoadMsg = new EvlerioCPUPCPanelTouchFirmwareLoadMessage();
			imageLoadMsg.PrepareCPUMessage(CPUPayloadCommand.CPUPC_WRITE_PANEL_FIRMWARE_LOAD_REQUEST,
												deviceID,0,0);
			imageLoadMsg.LoadMessageBuffer(name,imageSize,imageData);

	        if (this.TransmitMessageSynchronized(imageLoadMsg, false)==false)
	        {
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(32318));
				return false;
			}


        }
        catch (Exception e)
        {
			EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(32620) + e.ToString());
			return false;
		}

		return true;

	}


	/// <summary>
	/// loadType is set on the message and also passed in the sequence's load-type position. The
	/// section count comes from the message's GetMaxSegment after the firmware has been loaded.
	/// Progress and completion use the firmware events shared with the zip and read variants.
	/// </summary>
	public bool SynchronizedFirmwareWriteClient(EvlerioDeviceID deviceID, byte[] firmware, byte loadType)
	{
        EvlerioCPUFirmwareLoadMessage firmwareMsg = null;
		EvlerioNetworkUploadProgressEventArgs progressArgs = null;

        bool bReturn = false;

        try
        {

            firmwareMsg = new EvlerioCPUFirmwareLoadMessage();
			// set to upgrade request id for upgrade	
            firmwareMsg.PrepareCPUMessage(CPUPayloadCommand.CPU_WRITE_DIGITAL_UPGRADE_REQUEST,
                                                deviceID,0,0);

            firmwareMsg.LoadMessageBuffer(firmware);
            // Set after LoadMessageBuffer. GetMaxSegment is called only after both have been
            // loaded.
            firmwareMsg.SetLoadType(loadType);

			progressArgs = new EvlerioNetworkUploadProgressEventArgs(
				            deviceID.GetDeviceID(), StringTable.Get(32794), false, 0, 0 /*progress*/, true);
            // The uint count is cast to int for the sequence call.
            uint len = firmwareMsg.GetMaxSegment();
																
            // The firmware is the only bulk write that passes a nonzero value in the load-type
            // position.
            bReturn = SendCPUMessageSequenceAndGetReply(deviceID, firmwareMsg, null,
                (int)len,
                0, loadType,
                CPUPayloadCommand.CPU_WRITE_DIGITAL_UPGRADE_BEGIN_REQUEST,
                CPUPayloadCommand.CPU_WRITE_DIGITAL_UPGRADE_REQUEST,
                CPUPayloadCommand.CPU_WRITE_DIGITAL_UPGRADE_END_REQUEST,
                DeviceFirmwareUploadProgress, progressArgs);

            if (DeviceFirmwareUploadDone != null)
            {
				EvlerioNetworkUploadProgressEventArgs readargs = new EvlerioNetworkUploadProgressEventArgs(
					            deviceID.GetDeviceID(), StringTable.Get(32794), true, 0, 100, bReturn);
                DeviceFirmwareUploadDone(this, readargs);
            }


        }
        catch (Exception e)
        {
			EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(32841) + e.ToString());
			return false;
		}

		return bReturn;
	}

	/// <summary>
	/// Same flow as SynchronizedFirmwareWriteClient but builds EvlerioCPUZipFirmwareLoadMessage,
	/// which supplies its own segment count. The same upgrade commands and the same events are
	/// used.
	/// </summary>
	public bool SynchronizedZipFirmwareWriteClient(EvlerioDeviceID deviceID, byte[] firmware, byte loadType)
	{
        EvlerioCPUZipFirmwareLoadMessage firmwareMsg = null;
		EvlerioNetworkUploadProgressEventArgs progressArgs = null;

        bool bReturn = false;

        try
        {

            firmwareMsg = new EvlerioCPUZipFirmwareLoadMessage();
			// set to upgrade request id for upgrade	
            firmwareMsg.PrepareCPUMessage(CPUPayloadCommand.CPU_WRITE_DIGITAL_UPGRADE_REQUEST,
                                                deviceID,0,0);

            firmwareMsg.LoadMessageBuffer(firmware);
            firmwareMsg.SetLoadType(loadType);

			progressArgs = new EvlerioNetworkUploadProgressEventArgs(
				            deviceID.GetDeviceID(), StringTable.Get(32794), false, 0, 0 /*progress*/, true);
            uint len = firmwareMsg.GetMaxSegment();

            bReturn = SendCPUMessageSequenceAndGetReply(deviceID, firmwareMsg, null,
                (int)len,
                0, loadType,
                CPUPayloadCommand.CPU_WRITE_DIGITAL_UPGRADE_BEGIN_REQUEST,
                CPUPayloadCommand.CPU_WRITE_DIGITAL_UPGRADE_REQUEST,
                CPUPayloadCommand.CPU_WRITE_DIGITAL_UPGRADE_END_REQUEST,
                DeviceFirmwareUploadProgress, progressArgs);

            if (DeviceFirmwareUploadDone != null)
            {
				EvlerioNetworkUploadProgressEventArgs readargs = new EvlerioNetworkUploadProgressEventArgs(
					            deviceID.GetDeviceID(), StringTable.Get(32794), true, 0, 100, bReturn);
                DeviceFirmwareUploadDone(this, readargs);
            }

        }
        catch (Exception e)
        {
			EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(32995) + e.ToString());
			return false;
		}

		return bReturn;
	}



	/// <summary>
	/// Reads firmware into the supplied array. firmware is never reassigned, so the result can only
	/// arrive through the array passed in, and its size feeds GetMaxSegment.
	/// </summary>
	public bool SynchronizedFirmwareReadClient(EvlerioDeviceID deviceID,ref byte[] firmware, byte loadType)
	{
        EvlerioCPUFirmwareLoadMessage firmwareMsg;
		EvlerioNetworkUploadProgressEventArgs progressArgs;

        bool bReturn = false;
		
        try
        {
            firmwareMsg = new EvlerioCPUFirmwareLoadMessage();
            firmwareMsg.PrepareCPUMessage(CPUPayloadCommand.CPU_READ_DIGITAL_UPGRADE_RESPONSE,
                                                deviceID,0,0);

            firmwareMsg.LoadMessageBuffer(firmware);
            firmwareMsg.SetLoadType(loadType);

			progressArgs = new EvlerioNetworkUploadProgressEventArgs(
				            deviceID.GetDeviceID(), StringTable.Get(33155), false, 0, 0 /*progress*/, true);
            // The segment count comes from the array loaded above, so the length of the array
            // chooses how many sections are requested.
            uint len = firmwareMsg.GetMaxSegment();

            bReturn = SendCPUMessageSequenceAndGetReply(deviceID, null, firmwareMsg,
                (int)len,
                0, loadType,
                CPUPayloadCommand.CPU_READ_DIGITAL_UPGRADE_BEGIN_REQUEST,
                CPUPayloadCommand.CPU_READ_DIGITAL_UPGRADE_REQUEST,
                CPUPayloadCommand.CPU_READ_DIGITAL_UPGRADE_END_REQUEST,
                DeviceFirmwareUploadProgress, progressArgs);

            if (DeviceFirmwareReadDone != null)
            {
				EvlerioNetworkUploadProgressEventArgs readargs = new EvlerioNetworkUploadProgressEventArgs(
					            deviceID.GetDeviceID(), StringTable.Get(33198), true, 0, 100, bReturn);
                DeviceFirmwareReadDone(this, readargs);
            }


        }
        catch (Exception e)
        {
			EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(33245) + e.ToString());
			return false;
		}

		return bReturn;
	}

	/// <summary>
	/// The zip message counterpart of SynchronizedFirmwareReadClient, with identical commands and
	/// events.
	/// </summary>
	public bool SynchronizedZipFirmwareReadClient(EvlerioDeviceID deviceID,ref byte[] firmware, byte loadType)
	{
        EvlerioCPUZipFirmwareLoadMessage firmwareMsg;
		EvlerioNetworkUploadProgressEventArgs progressArgs;

        bool bReturn = false;
		
        try
        {
            firmwareMsg = new EvlerioCPUZipFirmwareLoadMessage();
            firmwareMsg.PrepareCPUMessage(CPUPayloadCommand.CPU_READ_DIGITAL_UPGRADE_RESPONSE,
                                                deviceID,0,0);

            firmwareMsg.LoadMessageBuffer(firmware);
            firmwareMsg.SetLoadType(loadType);

			progressArgs = new EvlerioNetworkUploadProgressEventArgs(
				            deviceID.GetDeviceID(), StringTable.Get(33155), false, 0, 0 /*progress*/, true);
            uint len = firmwareMsg.GetMaxSegment();

            bReturn = SendCPUMessageSequenceAndGetReply(deviceID, null, firmwareMsg,
                (int)len,
                0, loadType,
                CPUPayloadCommand.CPU_READ_DIGITAL_UPGRADE_BEGIN_REQUEST,
                CPUPayloadCommand.CPU_READ_DIGITAL_UPGRADE_REQUEST,
                CPUPayloadCommand.CPU_READ_DIGITAL_UPGRADE_END_REQUEST,
                DeviceFirmwareUploadProgress, progressArgs);

            if (DeviceFirmwareReadDone != null)
            {
				EvlerioNetworkUploadProgressEventArgs readargs = new EvlerioNetworkUploadProgressEventArgs(
					            deviceID.GetDeviceID(), StringTable.Get(33198), true, 0, 100, bReturn);
                DeviceFirmwareReadDone(this, readargs);
            }


        }
        catch (Exception e)
        {
			EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(33409) + e.ToString());
			return false;
		}

		return bReturn;
	}


	/// <summary>
	/// Inline version of StartCPUInitializedDeviceClient. It sends the same uninit-flag command and
	/// returns whether the reply had result code 0.
	/// </summary>
	public bool SynchronizedInitializedDeviceClient(EvlerioDeviceID deviceID)
	{
		try
		{
	
	        EvlerioCPUCommandMessage initFlagMsg = new EvlerioCPUCommandMessage();
	        initFlagMsg.PrepareCPUMessage(CPUPayloadCommand.CPU_WRITE_UNINIT_FLAG_REQUEST,
	                                deviceID,0,0);
	
	        if (this.TransmitMessageSynchronized(initFlagMsg, false)==false)
	        {
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(33579));
				return false;
			}
		}
		catch (Exception e)
		{
			EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(33853) + e.ToString());
			return false;
		}

		return true;

	}

	/// <summary>
	/// One of the few single commands sent with the wait flag set to true.
	/// </summary>
	public bool SynchronizedFirmwareUpgradeRunClient(EvlerioDeviceID deviceID)
	{
		try
		{
	        EvlerioCPUCommandMessage firmwareUpgradeRunMsg = new EvlerioCPUCommandMessage();
	        firmwareUpgradeRunMsg.PrepareCPUMessage(CPUPayloadCommand.CPU_WRITE_UPGRADE_RUN_REQUEST,
	                                deviceID,0,0);
	
	        if (this.TransmitMessageSynchronized(firmwareUpgradeRunMsg, true)==false)
	        {
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(34027));
				return false;
			}
		}
		catch (Exception e)
		{
			EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(34309) + e.ToString());
			return false;
		}

		return true;

	}




	/// <summary>
	/// The message is addressed to deviceID but carries newDevice as its payload. Like the upgrade
	/// run, it is sent with the wait flag set to true.
	/// </summary>
	public bool SynchronizedEthernetInfoWriteClient(EvlerioDeviceID deviceID, 
													EvlerioDeviceID newDevice)
	{
		try
		{
	
	        EvlerioCPUEthernetInfoMessage ethernetMsg = new EvlerioCPUEthernetInfoMessage();
	        ethernetMsg.PrepareCPUMessage(CPUPayloadCommand.CPU_WRITE_ETHERNET_INFO_REQUEST,
	                                deviceID,0,0);
	        
	        ethernetMsg.LoadMessageBuffer(newDevice);
	
	        if (this.TransmitMessageSynchronized(ethernetMsg, true)==false)
	        {
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(34473));
				return false;
			}

		}
		catch (Exception e)
		{
			EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(34737) + e.ToString());
			return false;
		}

		return true;
	}
	
	/// <summary>
	/// Sends the name in one message with the wait flag set to false. Returns false on a missing
	/// reply, a nonzero result code or an exception.
	/// </summary>
	public bool SynchronizedDeviceNameWriteClient(EvlerioDeviceID deviceID, 
													string deviceName)
	{
		try
		{
	        EvlerioCPUDeviceNameMessage deviceNameMsg = new EvlerioCPUDeviceNameMessage();
	        deviceNameMsg.PrepareCPUMessage(CPUPayloadCommand.CPU_WRITE_DEVICE_NAME_REQUEST,
	        
	                                deviceID,0,0);
	        
	        deviceNameMsg.LoadMessageBuffer(deviceName);
	
	        if (this.TransmitMessageSynchronized(deviceNameMsg, false) == false)
	        {
					EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(34899));
					return false;
			}

		}
		catch (Exception e)
		{
			EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(35157) + e.ToString());
			return false;
		}

		return true;
	}


	/// <summary>
	/// Sends the host's date and time from EvlerioUtility.GetCurrentDateTime, taken when the
	/// message is built.
	/// </summary>
	public bool SynchronizedDeviceRTCWriteClient(EvlerioDeviceID deviceID)
	{
		try
		{
	        EvlerioCPURTCMessage rtcMsg = new EvlerioCPURTCMessage();
	        rtcMsg.PrepareCPUMessage(CPUPayloadCommand.CPU_WRITE_REAL_TIME_CLOCK_REQUEST,
	                                deviceID,0,0);
	        
	        rtcMsg.LoadMessageBuffer(EvlerioUtility.GetCurrentDateTime());
	
	        if (this.TransmitMessageSynchronized(rtcMsg, false) == false)
	        {
					EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(35315));
					return false;
			}

		}
		catch (Exception e)
		{
			EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(35579) + e.ToString());
			return false;
		}

		return true;
	}

	/// <summary>
	/// clock is written only after a reply with result code 0. On failure the caller's value is
	/// left unchanged.
	/// </summary>
	public bool SynchronizedDeviceRTCReadClient(EvlerioDeviceID deviceID, ref string clock)
	{
        EvlerioCPURTCMessage rtcMsg = new EvlerioCPURTCMessage();
		EvlerioCPUCommandMessage requestMessage;
		EvlerioCPUMessage responseMessage = null;

		try
		{		
            requestMessage = new EvlerioCPUCommandMessage();
            requestMessage.PrepareCPUMessage(CPUPayloadCommand.CPU_READ_REAL_TIME_CLOCK_REQUEST, deviceID,0,0);

            rtcMsg = new EvlerioCPURTCMessage();
            rtcMsg.PrepareCPUMessage(CPUPayloadCommand.CPU_READ_REAL_TIME_CLOCK_RESPONSE, deviceID,0,0);

			responseMessage = this.SendCPUMessageAndGetReply(requestMessage,rtcMsg,false);

            if ((responseMessage == null) || responseMessage.MessageHeaderResultCode() != 0)
            {
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(35735));
				return false;
			}

			// Read from the rtcMsg template that the reply was requested into.
			rtcMsg.ReadMessageBuffer(ref clock);
		}
		catch (Exception e)
		{
			EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(35981) + e.ToString());
			return false;
		}

		return true;

    }



	/// <summary>
	/// Uses the same single-message pattern as the device name write, with the password as the
	/// payload.
	/// </summary>
	public bool SynchronizedPasswordWriteClient(EvlerioDeviceID deviceID, 
													string password)
	{
		try
		{
	        EvlerioCPUPasswordMessage passwordMsg = new EvlerioCPUPasswordMessage();
	        passwordMsg.PrepareCPUMessage(CPUPayloadCommand.CPU_WRITE_PASSWORD0_REQUEST,
	        
	                                deviceID,0,0);
	        
	        passwordMsg.LoadMessageBuffer(password);
	
	        if (this.TransmitMessageSynchronized(passwordMsg, false) == false)
	        {
					EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(34899));
					return false;
			}

		}
		catch (Exception e)
		{
			EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(35157) + e.ToString());
			return false;
		}

		return true;
	}

	
	/// <summary>
	/// A bare command with no payload, like the other EvlerioCPUCommandMessage writers.
	/// </summary>
	public bool SynchronizedNetlistRunClient(EvlerioDeviceID deviceID)
	{
		try
		{
	
	        EvlerioCPUCommandMessage netlistRunMsg = new EvlerioCPUCommandMessage();
	        netlistRunMsg.PrepareCPUMessage(CPUPayloadCommand.CPU_WRITE_NETLIST_RUN_REQUEST,
	                                deviceID,0,0);
	        
	        if (this.TransmitMessageSynchronized(netlistRunMsg, false)==false)
	        {
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(36135));
				return false;
			}
		}
		catch (Exception e)
		{
			EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(36383) + e.ToString());
			return false;
		}

		return true;
	}

	/// <summary>
	/// Console app, device flash and device mute all use EvlerioCPUActionMessage with one byte of
	/// payload. Only the command code differs.
	/// </summary>
	public bool SynchronizedSetConsoleAppClient(EvlerioDeviceID deviceID,byte app)
	{
		try
		{
	
	        EvlerioCPUActionMessage consoleAppSetMsg = new EvlerioCPUActionMessage();
	        consoleAppSetMsg.PrepareCPUMessage(CPUPayloadCommand.CPU_WRITE_CONSOLE_APP_REQUEST,
	                                deviceID,0,0);
	        
			consoleAppSetMsg.LoadMessageBuffer(app);
	
	        if (this.TransmitMessageSynchronized(consoleAppSetMsg, false)==false)
	        {
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(36531));
				return false;
			}
		}
		catch (Exception e)
		{
			EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(36793) + e.ToString());
			return false;
		}

		return true;
	}

	/// <summary>
	/// action is passed as the one-byte payload.
	/// </summary>
	public bool SynchronizedDeviceFlashWriteClient(EvlerioDeviceID deviceID, byte action)
	{
		try
		{
	
	        EvlerioCPUActionMessage consoleAppSetMsg = new EvlerioCPUActionMessage();
	        consoleAppSetMsg.PrepareCPUMessage(CPUPayloadCommand.CPU_WRITE_DEVICE_FLASH_REQUEST,
	                                deviceID,0,0);
	        
			consoleAppSetMsg.LoadMessageBuffer(action);
	
	        if (this.TransmitMessageSynchronized(consoleAppSetMsg, false)==false)
	        {
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(36947));
				return false;
			}
		}
		catch (Exception e)
		{
			EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(37209) + e.ToString());
			return false;
		}

		return true;
	}


	/// <summary>
	/// Same shape as SynchronizedDeviceFlashWriteClient, with the mute command.
	/// </summary>
	public bool SynchronizedDeviceMuteWriteClient(EvlerioDeviceID deviceID, byte action)
	{
		try
		{
	
	        EvlerioCPUActionMessage consoleAppSetMsg = new EvlerioCPUActionMessage();
	        consoleAppSetMsg.PrepareCPUMessage(CPUPayloadCommand.CPU_WRITE_DEVICE_MUTE_REQUEST,
	                                deviceID,0,0);
	        
			consoleAppSetMsg.LoadMessageBuffer(action);
	
	        if (this.TransmitMessageSynchronized(consoleAppSetMsg, false)==false)
	        {
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(37369));
				return false;
			}
		}
		catch (Exception e)
		{
			EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(37627) + e.ToString());
			return false;
		}

		return true;
	}

	/// <summary>
	/// The test passes only on a reply with result code 0. DeviceTCPTestOkay is raised only then,
	/// after the try block.
	/// </summary>
	public bool SynchronizedTCPTestWriteClient(EvlerioDeviceID deviceID)
	{
		try
		{
	        EvlerioCPUCommandMessage tcpTestMsg = new EvlerioCPUCommandMessage();
	        tcpTestMsg.PrepareCPUMessage(CPUPayloadCommand.CPU_WRITE_TCP_TEST_REQUEST, deviceID,0,0);
	        
	        if (this.TransmitMessageSynchronized(tcpTestMsg, false)==false)
	        {
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(37785));
				return false;
			}

		}
		catch (Exception e)
		{
			EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(38013) + e.ToString());
			return false;
		}

        if (DeviceTCPTestOkay != null)
        {
            // The device id object is passed along with its id value. The last argument is 0.
            EvlerioNetworkDeviceInfoEventArgs args = new EvlerioNetworkDeviceInfoEventArgs(deviceID.GetDeviceID(), deviceID, 0);
			DeviceTCPTestOkay(this,args);

		}

		
		return true;
	}


	/// <summary>
	/// Uses the sequence overload that takes prepared begin and end messages instead of command
	/// codes. The begin message can then carry the file name, hash and size, and both messages
	/// carry preset number 0. The section count is the file size rounded up to whole file segments.
	/// </summary>
	public bool SynchronizedFileLoadClient(EvlerioDeviceID deviceID, string fileName,
										string fileHash, uint fileSize, byte[] fileData)
	{
        EvlerioCPUFileLoadMessage fileLoadMessage = null;

        bool bReturn = false;
		int sectionNum = 0;

        try
		{

			// Upload the file content
            fileLoadMessage = new EvlerioCPUFileLoadMessage();
            fileLoadMessage.PrepareCPUMessage(CPUPayloadCommand.CPU_WRITE_DEVICE_FILE_REQUEST,
                                                deviceID,0,0);
			// The data message holds the whole file, and the sequence sends it in sections.
			fileLoadMessage.LoadMessageBuffer(fileSize,fileData); 

			// BEGIN
		    EvlerioCPUFileLoadBeginMessage fileLoadBeginMessage = new EvlerioCPUFileLoadBeginMessage();
            fileLoadBeginMessage.PrepareCPUMessage(CPUPayloadCommand.CPU_WRITE_DEVICE_FILE_BEGIN_REQUEST,
                                                deviceID,0,0);

			// The begin message announces name, hash and size before any data section is sent.
			fileLoadBeginMessage.LoadMessageBuffer(fileName,fileHash,fileSize);
            fileLoadBeginMessage.LoadMessagePresetNumber(0);

			// END
			EvlerioCPUCommandMessage fileLoadEndMessage = new EvlerioCPUCommandMessage();
            fileLoadEndMessage.PrepareCPUMessage(CPUPayloadCommand.CPU_WRITE_DEVICE_FILE_END_REQUEST,
                                                deviceID,0,0);
            fileLoadEndMessage.LoadMessagePresetNumber(0);

			EvlerioNetworkUploadProgressEventArgs progressArgs = new EvlerioNetworkUploadProgressEventArgs(
				            deviceID.GetDeviceID(), StringTable.Get(38165), false, 0, 0 /*progress*/, true);

			// data section + dummy sectioin len
			if (fileSize%CPUFileLoadPayload.X_FILE_SEGMENT_SIZE == 0)
	        	sectionNum = (int)(fileSize/CPUFileLoadPayload.X_FILE_SEGMENT_SIZE);
			else
	        	sectionNum = (int)(fileSize/CPUFileLoadPayload.X_FILE_SEGMENT_SIZE)+1;


            // The data message goes in the first slot, with no receiving message.
            bReturn = SendCPUMessageSequenceAndGetReply(deviceID, fileLoadMessage, null, sectionNum,
                0, 0,
                fileLoadBeginMessage,
                fileLoadEndMessage,
                DeviceFileLoadProgress, progressArgs);

            // Raised after the sequence on success or failure. It is the only completion event for
            // file transfers.
            if (DeviceFileLoadDone != null)
            {
				EvlerioNetworkUploadProgressEventArgs readargs = new EvlerioNetworkUploadProgressEventArgs(
					            deviceID.GetDeviceID(), StringTable.Get(38165), true, 0, 100, bReturn);
                DeviceFileLoadDone(this, readargs);
            }


        }
        catch (Exception e)
        {
			EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(38204) + e.ToString());
			return false;
		}

		return bReturn;

	}

	/// <summary>
	/// Fills the caller's fileData array. Because it is passed by value, the method cannot hand
	/// back a different array. It also raises no completion event, unlike the file write.
	/// </summary>
	public bool SynchronizedFileReadClient(EvlerioDeviceID deviceID, string fileName,
										string fileHash, uint fileSize, byte[] fileData)
	{
		// 1st  is the read file request	
        EvlerioCPUCommandMessage readFileRequestMsg = null;

        EvlerioCPUFileLoadMessage fileLoadMessage = null;
	
        EvlerioCPUFileLoadBeginMessage jumboFileInfoMessage ;
        EvlerioCPUCommandMessage fileLoadEndMessage ;

        bool bReturn = false;
		int sectionNum = 0;
		
        try
		{
			// First, send out the request 
			readFileRequestMsg = new EvlerioCPUCommandMessage();
            readFileRequestMsg.PrepareCPUMessage(CPUPayloadCommand.CPU_READ_DEVICE_FILE_REQUEST,
                                                deviceID,0,0);
            // Preset number 0 is set on all three extra messages, as in the file write.
            readFileRequestMsg.LoadMessagePresetNumber(0);


			// Upload the file content
            fileLoadMessage = new EvlerioCPUFileLoadMessage();
            fileLoadMessage.PrepareCPUMessage(CPUPayloadCommand.CPU_READ_DEVICE_FILE_RESPONSE,
                                                deviceID,0,0);
			fileLoadMessage.LoadMessageBuffer(fileSize,fileData); 

			// BEGIN
            jumboFileInfoMessage = new EvlerioCPUFileLoadBeginMessage();
            jumboFileInfoMessage.PrepareCPUMessage(CPUPayloadCommand.CPU_READ_DEVICE_FILE_BEGIN_REQUEST,
                                                deviceID,0,0);
			// The begin message carries the caller's name, hash and size, so the expected size
			// comes from the caller and not from the device.
			jumboFileInfoMessage.LoadMessageBuffer(fileName,fileHash,fileSize);
            jumboFileInfoMessage.LoadMessagePresetNumber(0);


			// END
			fileLoadEndMessage = new EvlerioCPUCommandMessage();
            fileLoadEndMessage.PrepareCPUMessage(CPUPayloadCommand.CPU_READ_DEVICE_FILE_END_REQUEST,
                                                deviceID,0,0);
            fileLoadEndMessage.LoadMessagePresetNumber(0);

			EvlerioNetworkUploadProgressEventArgs progressArgs = new EvlerioNetworkUploadProgressEventArgs(
				            deviceID.GetDeviceID(), StringTable.Get(38348), false, 0, 0 /*progress*/, true);

			// data section + dummy sectioin len
			if (fileSize%CPUFileLoadPayload.X_FILE_SEGMENT_SIZE == 0)
	        	sectionNum = (int)(fileSize/CPUFileLoadPayload.X_FILE_SEGMENT_SIZE);
			else
	        	sectionNum = (int)(fileSize/CPUFileLoadPayload.X_FILE_SEGMENT_SIZE)+1;


            // Unlike every other read here, both slots are filled: the read-file request goes
            // first and the receiving file message second.
            bReturn = SendCPUMessageSequenceAndGetReply(deviceID, readFileRequestMsg, fileLoadMessage,sectionNum,
                0, 0,
                jumboFileInfoMessage,
                fileLoadEndMessage,
                DeviceFileLoadProgress, progressArgs);


        }
        catch (Exception e)
        {
			EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(38387) + e.ToString());
			return false;
		}

		return bReturn;

	}


	/// <summary>
	/// Queries one file's size and hash by name. The refs are set only when the reply is present
	/// with result code 0.
	/// </summary>
	public bool SynchronizedFileInfoReadClient(EvlerioDeviceID deviceID, string fileName,
										ref string fileHash,ref uint fileSize)
	{
		EvlerioCPUFileInfoMessage responseMessage = new EvlerioCPUFileInfoMessage();

		try
		{		

            EvlerioCPUFileInfoReadMessage requestMessage = new EvlerioCPUFileInfoReadMessage();
            requestMessage.PrepareCPUMessage(CPUPayloadCommand.CPU_READ_DEVICE_FILE_INFO_REQUEST, deviceID,0,0);
			requestMessage.LoadMessageBuffer(fileName);


            responseMessage = new EvlerioCPUFileInfoMessage();
            responseMessage.PrepareCPUMessage(CPUPayloadCommand.CPU_READ_DEVICE_FILE_INFO_RESPONSE, deviceID,0,0);


			EvlerioCPUMessage tempMessage = this.SendCPUMessageAndGetReply(requestMessage,responseMessage,false);

            if ((tempMessage == null) || tempMessage.MessageHeaderResultCode() != 0)
            {
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(38531));
				return false;
			}

			// Read from the template responseMessage, not from tempMessage, which is used only for
			// the status check.
			fileSize=responseMessage.ReadMessageBuffer(ref fileHash);
		}
		catch (Exception e)
		{
			EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(38783) + e.ToString());
			return false;
		}

		return true;

	}

	
	/// <summary>
	/// Inline clear-config. The command goes out with the wait flag set to false, while the
	/// threaded StartCPUClearDeviceConfigClient sends it with the wait flag set to true.
	/// </summary>
	public bool SynchronizedClearDeviceConfigClient(EvlerioDeviceID deviceID)
	{
		try
		{
	        EvlerioCPUCommandMessage clearConfigMsg = new EvlerioCPUCommandMessage();
	        clearConfigMsg.PrepareCPUMessage(CPUPayloadCommand.CPU_WRITE_CLEAR_CONFIG_REQUEST, deviceID,0,0);
	        
	        if (this.TransmitMessageSynchronized(clearConfigMsg, false)==false)
	        {
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(38935));
				return false;
			}
		}
		catch (Exception e)
		{
			EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(39173) + e.ToString());
			return false;
		}

		return true;
	}
	
	/// <summary>
	/// A bare command like clear-config. The result is true only when the reply has result code 0.
	/// </summary>
	public bool SynchronizedDeviceClearAllUserDataClient(EvlerioDeviceID deviceID)
	{
		try
		{
	        EvlerioCPUCommandMessage msg = new EvlerioCPUCommandMessage();
	        msg.PrepareCPUMessage(CPUPayloadCommand.CPU_WRITE_CLEAR_ALL_USER_DATA_REQUEST, deviceID,0,0);

	        if (this.TransmitMessageSynchronized(msg, false)==false)
	        {
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(39335));
				return false;
			}
		}
		catch (Exception e)
		{
			EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(39583) + e.ToString());
			return false;
		}

		return true;
	}
	
	/// <summary>
	/// The file name is the only payload.
	/// </summary>
	public bool SynchronizedFileDeleteClient(EvlerioDeviceID deviceID, string fileName)
	{
		try
		{
	        EvlerioCPUFileDeleteMessage deleteFileMsg = new EvlerioCPUFileDeleteMessage();
	        deleteFileMsg.PrepareCPUMessage(CPUPayloadCommand.CPU_WRITE_DELETE_FILE_REQUEST, deviceID,0,0);

			deleteFileMsg.LoadMessageBuffer(fileName);
	        
	        if (this.TransmitMessageSynchronized(deleteFileMsg, false)==false)
	        {
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(39755));
				return false;
			}
		}
		catch (Exception e)
		{
			EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(39979) + e.ToString());
			return false;
		}

		return true;
	}

	/// <summary>
	/// A bare command with no payload.
	/// </summary>
	public bool SynchronizedUpdateProjectListClient(EvlerioDeviceID deviceID)
	{
		try
		{
	        EvlerioCPUCommandMessage updateProjectListMsg = new EvlerioCPUCommandMessage();
	        updateProjectListMsg.PrepareCPUMessage(CPUPayloadCommand.CPU_WRITE_UPDATE_PROJECT_LIST_REQUEST,
	                                deviceID,0,0);
	        
	        if (this.TransmitMessageSynchronized(updateProjectListMsg, false)==false)
	        {
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(40127));
				return false;
			}
		}
		catch (Exception e)
		{
			EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(40405) + e.ToString());
			return false;
		}

		return true;
	}

	/// <summary>
	/// The ip array goes into the message as it is.
	/// </summary>
	public bool SynchronizedDNSSetupClient(EvlerioDeviceID deviceID, byte[] ip)
	{
		try
		{
	
	        EvlerioCPUDeviceDNSSetupMessage ethernetMsg = new EvlerioCPUDeviceDNSSetupMessage();
	        ethernetMsg.PrepareCPUMessage(CPUPayloadCommand.CPU_WRITE_DNS_SERVER_REQUEST,
	                                deviceID,0,0);
	        
	        ethernetMsg.LoadMessageBuffer(ip);
	
	        if (this.TransmitMessageSynchronized(ethernetMsg, false)==false)
	        {
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(40567));
				return false;
			}
		}
		catch (Exception e)
		{
			EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(40807) + e.ToString());
			return false;
		}

		return true;
	}

	/// <summary>
	/// The time zone text and the NTP flag travel in one message.
	/// </summary>
	public bool SynchronizedTimeZoneSetupClient(EvlerioDeviceID deviceID, string timezone, bool ntpEnable)
	{
		try
		{
	
	        EvlerioCPUDeviceTimeZoneSetupMessage timeZoneMsg = new EvlerioCPUDeviceTimeZoneSetupMessage();
	        timeZoneMsg.PrepareCPUMessage(CPUPayloadCommand.CPU_WRITE_TIME_ZONE_SETUP_REQUEST,
	                                deviceID,0,0);
	        
	        timeZoneMsg.LoadMessageBuffer(timezone,ntpEnable);
	
	        if (this.TransmitMessageSynchronized(timeZoneMsg, false)==false)
	        {
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(40951));
				return false;
			}
		}
		catch (Exception e)
		{
			EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(41213) + e.ToString());
			return false;
		}

		return true;
	}

	/// <summary>
	/// All six mail settings, including login and password, travel in one message.
	/// </summary>
	public bool SynchronizedEmailSetupClient(EvlerioDeviceID deviceID, string receiver,
												string sender,string server,string port,
												string loginName,string password)
	{
		try
		{
	
	        EvlerioCPUDeviceEmailSetupMessage emailMsg = new EvlerioCPUDeviceEmailSetupMessage();
	        emailMsg.PrepareCPUMessage(CPUPayloadCommand.CPU_WRITE_EMAIL_SETUP_REQUEST,
	                                deviceID,0,0);
	        
	        emailMsg.LoadMessageBuffer(receiver,sender,server,port,loginName,password);
	
	        if (this.TransmitMessageSynchronized(emailMsg, false)==false)
	        {
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(41367));
				return false;
			}
		}
		catch (Exception e)
		{
			EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(41615) + e.ToString());
			return false;
		}

		return true;
	}

	/// <summary>
	/// Fetches DNS, time, NTP and mail settings in one query. A single ReadMessageBuffer call fills
	/// every ref, and only after a reply with result code 0. On failure all refs keep the caller's
	/// values.
	/// </summary>
	public bool SynchronizedCentroInfoReadClient(EvlerioDeviceID deviceID, 
													ref byte[] dnsIP, 
													ref string timezone,
													ref bool ntpEnabled,
													ref string receiver,
													ref string sender,
													ref string server,
													ref string port,
													ref string loginName,
													ref string password)
	{
        EvlerioCPUDeviceCentroInfoMessage responseMessage = null;
		EvlerioCPUCommandMessage requestMessage;		

		try
		{		
            requestMessage = new EvlerioCPUCommandMessage();
            requestMessage.PrepareCPUMessage(CPUPayloadCommand.CPU_READ_CENTROL_INFO_REQUEST, deviceID,0,0);

            responseMessage = new EvlerioCPUDeviceCentroInfoMessage();
            responseMessage.PrepareCPUMessage(CPUPayloadCommand.CPU_READ_CENTROL_INFO_RESPONSE, deviceID,0,0);

			EvlerioCPUMessage tempMessage = this.SendCPUMessageAndGetReply(requestMessage,responseMessage,false);

            if ((tempMessage == null) || tempMessage.MessageHeaderResultCode() != 0)
            {
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(41763));
				return false;
			}

			responseMessage.ReadMessageBuffer(ref dnsIP,ref timezone,ref ntpEnabled,
												ref receiver,ref sender,ref server,ref port,
												ref loginName, ref password);

		}
		catch (Exception e)
		{
			EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(42003) + e.ToString());
			return false;
		}

		return true;
	}

	/// <summary>
	/// Worker procedure for StartCPUInitializedDeviceClient. It validates the arguments, sends the
	/// message with the wait flag set to false and removes its own entry from g_threadPool on both
	/// the normal and the exception path.
	/// </summary>
	private void CPUWriteUninitFlagClient(object obj)
	{
		
		object message = null;
		
		try
		{

            // The casts run only after the null check on obj because || stops at the first true
            // operand.
            if ((obj == null) || ((EvlerioNetworkThreadArguments)obj)._deviceID == null ||
				((EvlerioNetworkThreadArguments)obj)._xMessage == null)
			{
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(42159));
				return;
			}
			
			message = ((EvlerioNetworkThreadArguments)obj)._xMessage;
			if (this.TransmitMessageSynchronized(message, false)==false)
			{
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(42357));
			}

			lock(_lock)
			{
            	// The ContainsKey guard makes removal a no-op if ThreadCleanup or another path has
            	// already cleared the entry.
            	if (g_threadPool.ContainsKey(Thread.CurrentThread.ManagedThreadId)) 
                	g_threadPool.Remove(Thread.CurrentThread.ManagedThreadId);
			}

		}
		catch (Exception e)
		{
			// The catch repeats the removal so a thrown exception still unregisters the thread.
			EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(42617) + e.ToString());
			lock(_lock)
			{
            	if (g_threadPool.ContainsKey(Thread.CurrentThread.ManagedThreadId))
                	g_threadPool.Remove(Thread.CurrentThread.ManagedThreadId);
			}

		}
	}

	
	/// <summary>
	/// Same as CPUWriteUninitFlagClient except that the message is sent with the wait flag set to
	/// true.
	/// </summary>
	private void CPUWriteResetDeviceClient(object obj)
	{
		
		object message = null;
		
		try
		{

            if ((obj == null) || ((EvlerioNetworkThreadArguments)obj)._deviceID == null ||
				((EvlerioNetworkThreadArguments)obj)._xMessage == null)
			{
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(42777));
				return;
			}

			message = ((EvlerioNetworkThreadArguments)obj)._xMessage;

			if (!this.TransmitMessageSynchronized(message, true))
			{
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(42963));
			}

			lock(_lock)
			{
            	if (g_threadPool.ContainsKey(Thread.CurrentThread.ManagedThreadId)) 
                	g_threadPool.Remove(Thread.CurrentThread.ManagedThreadId);
			}
		}
		catch (Exception e)
		{
			EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(43201) + e.ToString());
			lock(_lock)
			{
            	if (g_threadPool.ContainsKey(Thread.CurrentThread.ManagedThreadId))
                	g_threadPool.Remove(Thread.CurrentThread.ManagedThreadId);
			}
		}
	}

	/// <summary>
	/// Serves both the reload and the clear-config starters, sending whichever message arrives with
	/// the wait flag set to true.
	/// </summary>
	private void CPUWriteReloadConfigClient(object obj)
	{
		
		object message = null;
		
		try
		{

            if ((obj == null) || ((EvlerioNetworkThreadArguments)obj)._deviceID == null ||
				((EvlerioNetworkThreadArguments)obj)._xMessage == null)
			{
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(43349));
				return;
			}
			
			message = ((EvlerioNetworkThreadArguments)obj)._xMessage;
			
			if (!this.TransmitMessageSynchronized(message, true))
			{
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(43549));
			}

			lock(_lock)
			{
            	if (g_threadPool.ContainsKey(Thread.CurrentThread.ManagedThreadId)) 
                	g_threadPool.Remove(Thread.CurrentThread.ManagedThreadId);
			}

		}
		catch (Exception e)
		{
			EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(43801) + e.ToString());
			lock(_lock)
			{
            	if (g_threadPool.ContainsKey(Thread.CurrentThread.ManagedThreadId))
                	g_threadPool.Remove(Thread.CurrentThread.ManagedThreadId);
			}

		}
	}

	/// <summary>
	/// Sends the recall message prepared by StartCPUPresetRecallClient with the wait flag set to
	/// false.
	/// </summary>
	private void CPUWritePresetRecallClient(object obj)
	{
		
		object message = null;
		
		try
		{

            if ((obj == null) || ((EvlerioNetworkThreadArguments)obj)._deviceID == null ||
				((EvlerioNetworkThreadArguments)obj)._xMessage == null)
			{
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(43963));
				return;
			}
			
			message = ((EvlerioNetworkThreadArguments)obj)._xMessage;
			
			if (!this.TransmitMessageSynchronized(message, false))
			{
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(44151));
			}

			lock(_lock)
			{
            	if (g_threadPool.ContainsKey(Thread.CurrentThread.ManagedThreadId)) 
                	g_threadPool.Remove(Thread.CurrentThread.ManagedThreadId);
			}

		}
		catch (Exception e)
		{
			EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(44393) + e.ToString());
			lock(_lock)
			{
            	if (g_threadPool.ContainsKey(Thread.CurrentThread.ManagedThreadId))
                	g_threadPool.Remove(Thread.CurrentThread.ManagedThreadId);
			}

		}
	}

	/// <summary>
	/// Common single-message path. A null message is logged and returns false before any send.
	/// Otherwise it returns true only for a non-null reply with result code 0. Exceptions from the
	/// send are not caught here and reach the caller's catch.
	/// </summary>
	private bool TransmitMessageSynchronized(object message, bool wait)
	{
		EvlerioCPUMessage responseMessage = null;

		if (message == null)
		{
			EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(44543));
			return false;
		}

		// No receiving template is passed, so only the reply header is examined. wait is passed
		// through as it is.
		responseMessage = this.SendCPUMessageAndGetReply((EvlerioCPUMessage)message, null, wait);

		if ((responseMessage == null) || responseMessage.MessageHeaderResultCode() != 0)
		{
			EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(44725));
			return false;
		}

		return true;
	}

	
	public void Cleanup(){
	}


	/// <summary>
	/// Aborts every worker still listed in g_threadPool. Entries are not removed here. A worker
	/// that handles the abort in its catch block waits for _lock and removes its own entry after
	/// this method releases it.
	/// </summary>
	public static void ThreadCleanup()
	{
		
		Thread tempThread;

		// Holding the lock across the whole loop keeps workers from changing the Hashtable while
		// its keys are enumerated, which would otherwise break the foreach.
		lock(_lock)
		{
			foreach(int keyInt in g_threadPool.Keys)
			{
				tempThread = (Thread)g_threadPool[keyInt];
				tempThread.Abort();
			}
		}
	}
}
}
