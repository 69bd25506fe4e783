using System;
using MITAZO;
using MITAZO.USB;

// Uses the library as a caller would: the shared PMBus for the chip at 0x4B, then the flash and
// EEPROM calls of HR1200PMBus. The class is named MITAZO.GALVEREX in full, since GALVEREX alone
// is also a namespace.
const uint chip = 0x4B;
PMBus pmbus = MITAZO.GALVEREX.PMBus;
bool connected = pmbus.CheckUSBStatus();
string adapter = pmbus.IsCypressMCUOpen ? "Cypress" : pmbus.IsSiliconLabMCUOpen ? "Silicon Labs" : "none";
Console.WriteLine("CheckUSBStatus: " + connected + ", adapter: " + adapter);
Console.WriteLine("ReadACK 0x4B: " + pmbus.ReadACK(chip, 0x00));
Console.WriteLine("WriteByte REG00 = 0x38: " + pmbus.WriteByte(chip, 0x00, 0x38));
Console.WriteLine("ReadByte REG00: 0x" + pmbus.ReadByte(chip, 0x00).ToString("X2"));
Console.WriteLine("WriteWord 0x10 = 0x1234: " + pmbus.WriteWord(chip, 0x10, 0x1234));
Console.WriteLine("ReadWord 0x10: 0x" + pmbus.ReadWord(chip, 0x10).ToString("X4"));
byte[] block = { 0x11, 0x22, 0x33, 0x44, 0, 0, 0, 0, 0, 0 };
Console.WriteLine("BlockWrite 0x20, 4 bytes with PEC: " + pmbus.BlockWrite(chip, 0x20, 4, block, true));
Console.WriteLine("BlockRead 0x20 with PEC: " + BitConverter.ToString(pmbus.BlockRead(chip, 0x20, true, 5)));

HR1200PMBus hr1200 = MITAZO.GALVEREX.hr1200pmbus;
hr1200.CheckUSBStatus();
string mcu = "unknown";
string kit = "unknown";
hr1200.ReadMCUAndKitVersion(ref mcu, ref kit);
Console.WriteLine("ReadMCUAndKitVersion: " + mcu + ", " + kit);
byte[] flash = { 0xE2, 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07 };
Console.WriteLine("BlockWriteToFlash: " + hr1200.BlockWriteToFlash(flash));
byte[] readBack = new byte[flash.Length];
bool read = hr1200.BlockReadFromFlash(50, ref readBack);
Console.WriteLine("BlockReadFromFlash: " + read + ", " + BitConverter.ToString(readBack, 0, flash.Length));
byte errorchannel = 0;
bool result = false;
Console.WriteLine("FlashToEEPROM: " + hr1200.FlashToEEPROM(0xE5, 1, ref errorchannel, ref result) + ", errorchannel " + errorchannel + ", result " + result);
