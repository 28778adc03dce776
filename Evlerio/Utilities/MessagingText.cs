// Stand-in: the message-constant tables that the 009 messaging and network code log with. The
// original tables are not in the repository; the texts below are taken from the constant names.
namespace Evlerio.Utilities
{
    /// <summary>
    /// Log texts of the messaging and TCP connection classes.
    /// </summary>
    internal static class VText
    {
        public const string BadCPUPayloadData = "Bad CPU payload data";
        public const string BufferEmpty = "Buffer empty";
        public const string CloseTCPConnectionException = "Close TCP connection exception";
        public const string CreateTCPConnectionException = "Create TCP connection exception";
        public const string ErrorReadingCPUHeader = "Error reading CPU header";
        public const string ErrorReadingMessage = "Error reading message";
        public const string ErrorWritingCPUHeader = "Error writing CPU header";
        public const string ErrorWritingMessage = "Error writing message";
        public const string Error_BufferEmpty = "Error: buffer empty";
        public const string Error_Writing = "Error writing";
        public const string MNullPayload = "Null payload";
        public const string ReadingBufferEmpty = "Reading buffer empty";
        public const string ReceiveMessageException = "Receive message exception";
        public const string SendMessageException = "Send message exception";
        public const string WritingBufferEmpty = "Writing buffer empty";
        public const string XNullMsg = "Null message";
        public const string badArgument = "Bad argument";
        public const string invalidTCPConn = "Invalid TCP connection";
    }

    /// <summary>
    /// Log texts of the messaging classes.
    /// </summary>
    internal static partial class StringLiteral
    {
        public const string SHOULD_NEVER_HAPPEN_NULL_MESSAGE_PAYLOAD = "Should never happen: null message payload";
        public const string TCP_FAIL_READ_CENTROLINK = "TCP: failed to read Centrolink";
        public const string TCP_FAIL_WRITE_CENTROLINK = "TCP: failed to write Centrolink";
        public const string TCP_FAIL_READ_CPU_PC_IMAGELOAD = "TCP: failed to read CPU PC image load";
        public const string TCP_FAIL_WRITE_CPU_PC_IMAGELOAD = "TCP: failed to write CPU PC image load";
        public const string TCP_FAIL_READ_CPU_PRESET_INFO = "TCP: failed to read CPU preset info";
        public const string TCP_FAIL_WRITE_CPU_PRESET_INFO = "TCP: failed to write CPU preset info";
    }

    /// <summary>
    /// Log texts of the payload header checks.
    /// </summary>
    internal static class Lang
    {
        public const string HEADER_NOT_FULLY_READ = "Header not fully read";
        public const string HEADER_NOT_FULLY_WRITTEN = "Header not fully written";
    }
}
