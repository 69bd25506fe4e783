/*
 * Checks the HR1200PMBus flash and version calls against a kit chosen through Kit.Plug, which sets
 * the kit by name and runs CheckUSBStatus before returning the bus. The first three tests plug a
 * Silicon Labs kit and expect each call to succeed. The last plugs a Cypress kit and expects the
 * calls to be refused with every ref argument left as it was.
 */
using Xunit;

namespace MITAZO.Tests
{
    public class HR1200PMBusTests
    {
        [Fact]
        public void Flash_ReadsBackWhatWasWritten()
        {
            HR1200PMBus bus = Kit.Plug<HR1200PMBus>("silabs");
            byte[] frame = { 0xE2, 1, 2, 3, 4, 5, 6, 7 };

            Assert.True(bus.BlockWriteToFlash(frame));
            // read starts with length 0, so the 128-length assertion below only passes if
            // BlockReadFromFlash assigns a new array to the ref argument.
            byte[] read = new byte[0];
            Assert.True(bus.BlockReadFromFlash(0, ref read));

            Assert.Equal(128, read.Length);
            // Only the first eight bytes are compared with the written frame; the other 120 are
            // not checked.
            Assert.Equal(frame, read[..frame.Length]);
        }

        [Fact]
        public void ReadMCUAndKitVersion_FormatsBothVersions()
        {
            HR1200PMBus bus = Kit.Plug<HR1200PMBus>("silabs");
            string mcu = "";
            string kit = "";

            bus.ReadMCUAndKitVersion(ref mcu, ref kit);

            Assert.Equal("M1.05", mcu);
            Assert.Equal("EPK 02B", kit);
        }

        [Fact]
        public void FlashToEEPROM_ReportsSuccess()
        {
            HR1200PMBus bus = Kit.Plug<HR1200PMBus>("silabs");
            // errorchannel starts at 0xFF, so the expected 0 can only come from the call writing
            // it.
            byte errorchannel = 0xFF;
            bool result = false;

            Assert.True(bus.FlashToEEPROM(0xE5, 1, ref errorchannel, ref result));
            Assert.Equal(0, errorchannel);
            Assert.True(result);
        }

        [Fact]
        public void WithCypressOpen_FlashCallsAreRefused()
        {
            HR1200PMBus bus = Kit.Plug<HR1200PMBus>("cypress");
            // Each ref argument is preset to a value the successful calls would not give, so the
            // assertions at the end show the refused calls wrote nothing; ReadMCUAndKitVersion
            // returns nothing, so its unchanged strings are its only check.
            byte[] read = null;
            string mcu = "preset";
            string kit = "preset";
            byte errorchannel = 7;
            bool result = true;

            Assert.False(bus.BlockWriteToFlash(new byte[] { 0xE2, 1 }));
            Assert.False(bus.BlockReadFromFlash(0, ref read));
            bus.ReadMCUAndKitVersion(ref mcu, ref kit);
            Assert.False(bus.FlashToEEPROM(0xE5, 1, ref errorchannel, ref result));

            Assert.Null(read);
            Assert.Equal("preset", mcu);
            Assert.Equal("preset", kit);
            Assert.Equal(7, errorchannel);
            Assert.True(result);
        }
    }
}
