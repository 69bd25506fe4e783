/*
 * Checks PMBus transfers through the two adapters the Kit helper can select. Values written must
 * come back through the matching read, and block replies carry a count byte first and, when asked,
 * a PEC byte last. With no accepted kit, every write must return false and every read zeros. The
 * tests share process-wide environment settings, which is why Kit's assembly attribute runs them
 * one at a time.
 */
using System;
using MITAZO.USB;
using MITAZO.USB.Formatter;
using Xunit;

namespace MITAZO.Tests
{
    public class PMBusTests
    {
        private const uint Chip = Kit.Chip;

        [Fact]
        public void CheckUSBStatus_FindsTheSiliconLabsKit()
        {
            Kit.Use("silabs");
            // The shared PMBus from MITAZO.GALVEREX is used here; Kit.Use has already set the kit,
            // so CheckUSBStatus sees the Silicon Labs setting.
            PMBus bus = MITAZO.GALVEREX.PMBus;

            Assert.True(bus.CheckUSBStatus());
            Assert.True(bus.IsSiliconLabMCUOpen);
            Assert.False(bus.IsCypressMCUOpen);
        }

        [Fact]
        public void CheckUSBStatus_TriesTheCypressKitFirst()
        {
            PMBus bus = Kit.Plug<PMBus>("cypress");

            Assert.True(bus.IsCypressMCUOpen);
            Assert.False(bus.IsSiliconLabMCUOpen);
        }

        /// <summary>
        /// The two failing cases are no kit at all, and a Silicon Labs kit whose serial is
        /// "unknown", which must be treated the same as no kit.
        /// </summary>
        [Theory]
        [InlineData("none", "abcd")]
        [InlineData("silabs", "unknown")]
        public void WithoutAnAcceptedKit_ReadsGiveZeroAndWritesFalse(string kit, string serial)
        {
            Kit.Use(kit, serial);
            PMBus bus = new PMBus();

            Assert.False(bus.CheckUSBStatus());
            Assert.False(bus.IsSiliconLabMCUOpen);
            Assert.False(bus.IsCypressMCUOpen);
            Assert.False(bus.WriteByte(Chip, 0x00, 0x38));
            Assert.False(bus.WriteWord(Chip, 0x10, 0x1234));
            Assert.False(bus.WriteCmd(Chip, 0x00));
            Assert.False(bus.BlockWrite(Chip, 0x20, 1, new byte[10], false));
            Assert.Equal(0, bus.ReadByte(Chip, 0x00));
            Assert.Equal(0, bus.ReadWord(Chip, 0x10));
            Assert.Equal(0u, bus.Read3Byte(Chip, 0x30));
            Assert.Equal(0, bus.ReadACK(Chip, 0x00));
            // Even without a kit, BlockRead with count 4 returns five zero bytes rather than null
            // or an empty array.
            Assert.Equal(new byte[5], bus.BlockRead(Chip, 0x20, false, 4));
            Assert.False(bus.SetI2CFrequency(1));
        }

        [Theory]
        [InlineData("silabs")]
        [InlineData("cypress")]
        public void ByteWordAndCommand_ReachTheChip(string kit)
        {
            PMBus bus = Kit.Plug<PMBus>(kit);

            Assert.True(bus.WriteByte(Chip, 0x00, 0x38));
            Assert.True(bus.WriteWord(Chip, 0x10, 0x1234));
            Assert.True(bus.WriteCmd(Chip, 0x00));

            // The command alone sends no data, so the register keeps its byte.
            Assert.Equal(0x38, bus.ReadByte(Chip, 0x00));
            Assert.Equal(0x1234, bus.ReadWord(Chip, 0x10));
            // ReadACK gives 1 for the chip at 0x4B and 0 for address 0x20, where nothing was
            // written.
            Assert.Equal(1, bus.ReadACK(Chip, 0x00));
            Assert.Equal(0, bus.ReadACK(0x20, 0x00));
        }

        [Fact]
        public void ThreeBytes_OnSiliconLabs_ComeBackLowByteFirst()
        {
            PMBus bus = Kit.Plug<PMBus>("silabs");

            // Write3Byte takes the bytes low first with a count of 3, so Read3Byte must assemble
            // 0x56, 0x34 and 0x12 into 0x123456.
            Assert.True(bus.Write3Byte(Chip, 0x30, 0x56, 0x34, 0x12, 3));

            Assert.Equal(0x123456u, bus.Read3Byte(Chip, 0x30));
            // Each reply is five bytes: the first n bytes of the three-byte write, then zeros,
            // with no count byte in front.
            Assert.Equal(new byte[] { 0x56, 0, 0, 0, 0 }, bus.BlockRead(Chip, 0x30, false, 1));
            Assert.Equal(new byte[] { 0x56, 0x34, 0, 0, 0 }, bus.BlockRead(Chip, 0x30, false, 2));
            Assert.Equal(new byte[] { 0x56, 0x34, 0x12, 0, 0 }, bus.BlockRead(Chip, 0x30, false, 3));
        }

        [Fact]
        public void ThreeBytes_OnCypress_ComeBackLowByteFirst()
        {
            PMBus bus = Kit.Plug<PMBus>("cypress");

            Assert.True(bus.Write3Byte(Chip, 0x30, 0x56, 0x34, 0x12, 3));

            Assert.Equal(0x123456u, bus.Read3Byte(Chip, 0x30));
        }

        [Theory]
        [InlineData(false, 0x40)]
        [InlineData(true, 0x41)]
        public void Block_OnSiliconLabs_ComesBackWithItsCountAndPec(bool pec, byte register)
        {
            PMBus bus = Kit.Plug<PMBus>("silabs");

            Assert.True(bus.BlockWrite(Chip, register, 3, new byte[] { 0x11, 0x22, 0x33 }, pec));

            // Without PEC the reply is four bytes: the count 3, then the data.
            byte[] expected = { 3, 0x11, 0x22, 0x33 };
            if (pec)
            {
                // The PEC covers the write address 0x96 (0x4B shifted left once), the register,
                // the read address 0x97 (0x96 with its low bit set), the count and the data.
                byte crc = (byte)FormatterCore.BlockCRC(new byte[] { 0x96, register, 0x97, 3, 0x11, 0x22, 0x33 });
                expected = new byte[] { 3, 0x11, 0x22, 0x33, crc };
            }
            Assert.Equal(expected, bus.BlockRead(Chip, register, pec, 4));
        }

        [Fact]
        public void Block_OnSiliconLabs_LongerThanTheReply_KeepsWhatArrived()
        {
            PMBus bus = Kit.Plug<PMBus>("silabs");
            byte[] data = new byte[19];
            for (int i = 0; i < data.Length; i++)
            {
                data[i] = (byte)(i + 1);
            }
            Assert.True(bus.BlockWrite(Chip, 0x42, 19, data, false));

            // The 20-byte reply holds the command echo, the count and the first 18 bytes.
            byte[] expected = new byte[19];
            // The result is the count 19 followed by data bytes 1 to 18, 19 bytes in all, so the
            // last data byte does not appear.
            expected[0] = 19;
            Array.Copy(data, 0, expected, 1, 18);
            Assert.Equal(expected, bus.BlockRead(Chip, 0x42, false, 19));
        }

        [Fact]
        public void BlockRead_OnCypress_ReadsEachLengthBandAndNothingOutsideThem()
        {
            PMBus bus = Kit.Plug<PMBus>("cypress");
            byte[] data = { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 };
            Assert.True(bus.BlockWrite(Chip, 0x50, 10, data, false));
            Assert.True(bus.BlockWrite(Chip, 0x51, 3, new byte[] { 0x11, 0x22, 0x33 }, false));
            Assert.Equal(new byte[] { 3, 0x11, 0x22, 0x33 }, bus.BlockRead(Chip, 0x51, false, 4));

            // For n from 1 to 11, a read of count n must return the first n bytes of the count
            // followed by the data; count 0 gives an empty array and count 12 gives twelve zeros.
            byte[] onTheBus = { 10, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 };
            for (uint count = 1; count <= 11; count++)
            {
                Assert.Equal(onTheBus[..(int)count], bus.BlockRead(Chip, 0x50, false, count));
            }
            Assert.Empty(bus.BlockRead(Chip, 0x50, false, 0));
            Assert.Equal(new byte[12], bus.BlockRead(Chip, 0x50, false, 12));
        }

        [Fact]
        public void BlockCRC_IsTheSMBusPec()
        {
            // These are the CRC-8 check values: 0 for no input, 0x07 for the single byte 0x01 (the
            // polynomial itself), and 0xF4 for "123456789".
            Assert.Equal(0u, FormatterCore.BlockCRC(new byte[0]));
            Assert.Equal(0x07u, FormatterCore.BlockCRC(new byte[] { 0x01 }));
            Assert.Equal(0xF4u, FormatterCore.BlockCRC(System.Text.Encoding.ASCII.GetBytes("123456789")));
        }

        [Theory]
        [InlineData("silabs", true)]
        [InlineData("cypress", false)]
        public void SetI2CFrequency_IsTakenOnlyBySiliconLabsKits(string kit, bool taken)
        {
            PMBus bus = Kit.Plug<PMBus>(kit);

            // Both kits are connected here, so a false from the Cypress kit means the call itself
            // is refused, not that the kit is missing.
            Assert.Equal(taken, bus.SetI2CFrequency(1));
        }
    }
}
