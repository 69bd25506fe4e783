/*
 * Declares the native entry points of I2Comm.dll that PMBus uses for the Cypress adapter: device
 * open, close and state, register byte and word reads and writes, PEC reads and writes, and
 * multi-byte block transfers. All are static cdecl calls with no managed state, and the class
 * derives from USBState but uses none of its flags. Arrays marked Out are allocated by the caller
 * and filled by the native code.
 */
using System;
using System.Runtime.InteropServices;

namespace MITAZO.USB.MCU
{
    /// <summary>
    /// Cypress USB IO interface
    /// </summary>
    internal class Cypress : USBState
    {
        /// <summary>
        /// With ExactSpelling false and CharSet Ansi, the runtime may also look up an A-suffixed
        /// export name if the exact one is not found.
        /// </summary>
        [DllImport("I2Comm.dll",CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl, ExactSpelling = false)]
        public static extern bool IsDeviceOpened();

        [DllImport("I2Comm.dll",CallingConvention = CallingConvention.Cdecl, ExactSpelling = false)]
        public static extern bool OpenDevice();

        [DllImport("I2Comm.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false)]
        public static extern void CloseDevice();

        /// <summary>
        /// The return value carries only the register contents, and the signature has no separate
        /// success flag.
        /// </summary>
        [DllImport("I2Comm.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false)]
        public static extern byte ReadRegistersByte(UInt32 pmbus_addr_int, byte register_code);

        [DllImport("I2Comm.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false)]
        public static extern byte ReadRegistersByteExt(UInt32 pmbus_addr_int,byte require_code, byte register_code);

        [DllImport("I2Comm.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false)]
        public static extern UInt16 ReadRegistersWord(UInt32 pmbus_addr_int, byte register_code);

        /// <summary>
        /// PMBus.ReadACK calls this with require_code 0xB7 and register_code 0x21 and tests bit 0
        /// of the word.
        /// </summary>
        [DllImport("I2Comm.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false)]
        public static extern UInt16 ReadRegistersWordExt(UInt32 pmbus_addr_int, byte require_code, byte register_code);

        [DllImport("I2Comm.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false)]
        public static extern bool SendCommand(UInt32 pmbus_addr_int, byte cmd_code);

        [DllImport("I2Comm.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false)]
        public static extern bool WriteByte(UInt32 pmbus_addr_int, byte register_code, byte data);

        [DllImport("I2Comm.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false)]
        public static extern bool WriteWord(UInt32 pmbus_addr_int, byte register_code, UInt16 data);

        /// <summary>
        /// pData is passed by reference, so the native side receives the address of a single
        /// managed byte.
        /// </summary>
        [DllImport("I2Comm.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false)]
        public static extern bool WriteByteExt(UInt32 pmbus_addr_int,byte require_code, byte register_code, ref byte pData, byte cDataLen);

        [DllImport("I2Comm.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false)]
        public static extern bool Write_Command_PEC(UInt32 byte_count, UInt32 pmbus_addr_int,
                                             byte register_code, UInt16 data, bool pec_en);

        /// <summary>
        /// No length for bufout is passed, so the caller's array must be large enough for what the
        /// driver writes; PMBus.Read3Byte allocates 25 bytes for a 3-byte read.
        /// </summary>
        [DllImport("I2Comm.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false)]
        public static extern bool Read_Command_PEC(UInt32 byte_count, UInt32 pmbus_addr_int,
                                            byte register_code, [Out, MarshalAs(UnmanagedType.LPArray)] byte[] bufout, bool pec_en);

        /// <summary>
        /// PMBus.Write3Byte passes its byte_num as byte_count and widens each data byte to UInt16.
        /// </summary>
        [DllImport("I2Comm.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false)]
        public static extern bool WriteCommand_5023(UInt32 byte_count, UInt32 pmbus_addr_int,
                                             byte register_code, UInt16 data1, UInt16 data2, UInt16 data3);

        /// <summary>
        /// The four ReadCommand variants cover counts 1 to 3, 4 to 6, 7 to 9 and 10 to 11;
        /// PMBus.BlockRead picks one by mCount and passes an array of exactly mCount bytes.
        /// </summary>
        [DllImport("I2Comm.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false)]
        public static extern bool ReadCommand_1_3_Byte_5023(UInt32 mCount, UInt32 Pmbus_addr_int, byte register_code, [Out, MarshalAs(UnmanagedType.LPArray)] byte[] t);

        [DllImport("I2Comm.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false)]
        public static extern bool ReadCommand_4_6_Byte_5023(UInt32 mCount, UInt32 Pmbus_addr_int, byte register_code, [Out, MarshalAs(UnmanagedType.LPArray)] byte[] t);

        [DllImport("I2Comm.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false)]
        public static extern bool ReadCommand_7_9_Byte_5023(UInt32 mCount, UInt32 Pmbus_addr_int, byte register_code, [Out, MarshalAs(UnmanagedType.LPArray)] byte[] t);

        [DllImport("I2Comm.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false)]
        public static extern bool ReadCommand_10_11_Byte_5023(UInt32 mCount, UInt32 Pmbus_addr_int, byte register_code, [Out, MarshalAs(UnmanagedType.LPArray)] byte[] t);
 
        [DllImport("I2Comm.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false)]
        public static extern bool Receive_Byte_5023(UInt32 mCount, UInt32 Pmbus_addr_int, byte register_code, [Out, MarshalAs(UnmanagedType.LPArray)] byte[] t);

        /// <summary>
        /// EntryPoint binds this name to the WriteCommand_Max_11BYTES export. PMBus.BlockWrite
        /// passes byte_num in m_data1 and ten data bytes in m_data2 to m_data11, each widened to
        /// UInt16, with the register code widened to UInt32.
        /// </summary>
        [DllImport("I2Comm.dll", EntryPoint = "WriteCommand_Max_11BYTES", CallingConvention = CallingConvention.Cdecl, ExactSpelling = false)]
        public static extern bool BolckWriteCommand(UInt32 byte_count, UInt32 Pmbus_addr_int, UInt32 Reg_code,
                                                UInt16 m_data1, UInt16 m_data2, UInt16 m_data3, UInt16 m_data4, UInt16 m_data5,
                                               UInt16 m_data6, UInt16 m_data7, UInt16 m_data8, UInt16 m_data9, UInt16 m_data10, UInt16 m_data11);
    }
}
