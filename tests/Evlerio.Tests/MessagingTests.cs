using System;
using System.IO;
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

        /// <summary>
        /// A message's own fields: a multi DSP message keeps its payload type when a value is
        /// loaded, each response code is its request's plus 0x8000, a netlist table too short for
        /// its segment fails the write, and an email setup body that ends early fails the read.
        /// </summary>
        [Fact]
        public void MessageFields_KeepTheirKindCodesAndLengths()
        {
            EvlerioDeviceID device = new EvlerioDeviceID();
            device.SetDeviceMac(new byte[] { 0x00, 0x11, 0x22, 0x33, 0x44, 0x55 });

            EvlerioDSPMultiMessage multi = new EvlerioDSPMultiMessage();
            multi.LoadMessage(device, new EvlerioDSPParameterID(), 1);
            byte[] frame = new byte[multi.MessageLength() + 2];
            Assert.True(multi.WriteMessage(frame));
            Assert.Equal(PayloadType.MULTI_DSP_PAYLOAD, EvlerioMessage.ChecktMessageHeaderPayloadType(frame));

            Assert.Equal((int)CPUPayloadCommand.CPU_WRITE_PASSWORD7_REQUEST + 0x8000, (int)CPUPayloadCommand.CPU_WRITE_PASSWORD7_RESPONSE);

            EvlerioCPUNetlistLoadMessage netlist = new EvlerioCPUNetlistLoadMessage();
            netlist.PrepareCPUMessage(CPUPayloadCommand.CPU_WRITE_NETLIST_LOAD_REQUEST, device, 0, 0);
            byte[] table = new byte[16];
            netlist.LoadMessageBuffer(table, table, table, table, table, table, table, table, table, table, table);
            Assert.False(netlist.WriteMessage(new byte[netlist.MessageLength() + 2]));

            CPUDeviceEmailSetupPayload email = new CPUDeviceEmailSetupPayload();
            email.LoadMessageBuffer("ops@example.org", "dsp@example.org", "mail.example.org", "25", "dsp", "secret");
            MemoryStream body = new MemoryStream();
            Assert.True(email.WriteByteArray(new BinaryWriter(body)));
            byte[] cut = body.ToArray()[..^30];
            Assert.False(new CPUDeviceEmailSetupPayload().ReadByteArray(new BinaryReader(new MemoryStream(cut))));
        }
    }
}
