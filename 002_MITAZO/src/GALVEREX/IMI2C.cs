/*
 * Declares the register-level bus operations a device driver exposes: command, byte, word and
 * three-byte writes and reads against an address and register code, block writes and reads with a
 * pec_en flag, an acknowledge probe and a kit version read.
 */
using System;

namespace GALVEREX
{
    interface IMI2C
    {
         bool WriteCmd(UInt32 pmbus_addr_int, byte register_code);

         bool WriteByte(UInt32 pmbus_addr_int, byte register_code, byte data);

         bool WriteWord(UInt32 pmbus_addr_int, byte register_code, UInt16 data);

         bool Write3Byte(UInt32 pmbus_addr_int, byte register_code, byte data1, byte data2, byte data3, byte byte_num);

         bool BlockWrite(UInt32 pmbus_addr_int, byte register_code, byte byte_num, byte[] byte_data, bool pec_en);

         byte[] BlockRead(UInt32 pmbus_addr_int, byte register_code, bool pec_en, uint mCount);

         byte ReadKitVersion();

         byte ReadACK(UInt32 pmbus_addr_int_temp, byte register_code);

         byte ReadByte(UInt32 pmbus_addr_int, byte register_code);

         UInt16 ReadWord(UInt32 pmbus_addr_int, byte register_code);

         UInt32 Read3Byte(UInt32 pmbus_addr_int, byte register_code);
    }
}
