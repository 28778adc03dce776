// Stand-in: the USB upgrade texts of the StringLiteral table. The original table is not in the
// repository; the texts below are taken from the constant names. USB_UPGRADE_CHANGE_TO_UPGRADE_MODE
// and EVLERIO_REQUEST are prompts awaited from the device and USB_UPLOAD_FPGA_IMAGE is sent to it
// on the serial line, so their real values are unknown.
namespace Evlerio.Utilities
{
    /// <summary>
    /// Texts of the USB upgrade client.
    /// </summary>
    internal static partial class StringLiteral
    {
        public const string LOG_USBSTATE_IN_USE = "USB upgrade: in use";
        public const string LOG_USBSTATE_NULL_COMPORT = "USB upgrade: null COM port";
        public const string LOG_USBSTATE_WRONG_SIZE = "USB upgrade: wrong size ";
        public const string LOG_USBSTATE_BAD_IMAGE = "USB upgrade: bad image";
        public const string LOG_USBSTATE_IMAGE_SIZE = "USB upgrade: image size {0} blocks of {1} bytes, boot ID {2} {3}";
        public const string LOG_USBSTATE_SHOULD_NOT_HAPPEN = "USB upgrade: should not happen";
        public const string USB_INITIALIZING_COMMAND = "Initializing";
        public const string USB_INITIALIZING_FAIL = "Initializing failed";
        public const string USB_ENTER_UPGRADE_MODE = "Enter upgrade mode";
        public const string USB_START_IMAGE_LOADING = "Start image loading";
        public const string USB_UPLOAD_BLOCK_COMMAND = "Upload block";
        public const string USB_UPLOAD_ERROR_REASON = "Upload error reason: ";
        public const string USB_UPGRADE_CHANGE_TO_UPGRADE_MODE = "Change to upgrade mode";
        public const string USB_UPLOAD_FPGA_IMAGE = "Upload FPGA image";
        public const string EVLERIO_REQUEST = "Evlerio request";
    }
}
