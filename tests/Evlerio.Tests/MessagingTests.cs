using System;
using Evlerio.Messaging;
using Evlerio.ObjectID;
using Evlerio.Utilities;
using Xunit;

namespace Evlerio.Tests
{
    /// <summary>
    /// The frame check that every receive path runs first (EvlerioNetwork's TCP reply, the UDP
    /// servers): EvlerioMessage.ValidateMessage gives the frame length or 0.
    /// </summary>
    public class MessagingTests
    {
        /// <summary>A device-info request as EvlerioConfigMessageUDPClient builds it.</summary>
        private static byte[] DeviceInfoRequestFrame()
        {
            EvlerioDeviceID device = new EvlerioDeviceID();
            device.SetDeviceMac(new byte[] { 0x00, 0x11, 0x22, 0x33, 0x44, 0x55 });

            EvlerioCPUCommandMessage message = new EvlerioCPUCommandMessage();
            message.PrepareCPUMessage(CPUPayloadCommand.CPU_READ_DEVICE_INFO_REQUEST, device, 3, 0);
            byte[] frame = new byte[message.MessageLength() + 2];
            Assert.True(message.WriteMessage(frame));
            return frame;
        }

        [Fact]
        public void ValidateMessage_RefusesFrameShorterThanItsLength()
        {
            byte[] good = DeviceInfoRequestFrame();
            Assert.Equal((uint)good.Length, EvlerioMessage.ValidateMessage(good));

            // The (big-endian) length field claims one byte more than the frame holds.
            byte[] badLength = (byte[])good.Clone();
            badLength[2]++;
            Assert.Equal(0u, EvlerioMessage.ValidateMessage(badLength));
        }
    }
}
