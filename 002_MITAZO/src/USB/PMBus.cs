/*
 * Presents one PMBus register interface over two USB-to-I2C adapters: Cypress, reached through
 * static I2Comm.dll calls, and Silicon Labs, reached through a Siliconlab object shared by every
 * PMBus instance. CheckUSBStatus must succeed before any transfer, because it sets the inherited
 * open flags. Each read or write then tests the Cypress flag first and the Silicon Labs flag
 * second, and returns false or 0 when neither is set. Calls on one instance are serialized by
 * locking on the instance, and CloseDevice clears the flags again.
 */
using System;
using MITAZO.USB.MCU;

using UInt64 = System.UInt64;
using UInt32 = System.UInt32; 
using UInt16 = System.UInt16; 
using Byte = System.Byte;

namespace MITAZO.USB
{
    /// <summary>
    /// PMBus UsB interface definition
    /// </summary>
    public class PMBus : USBState, IDisposable
    {
        private static readonly object obj = new object();
        private static volatile Siliconlab _Siliconlab;
        /// <summary>
        /// Created on first use under the double-checked lock on obj; volatile makes the assigned
        /// reference visible to threads that skip the lock.
        /// </summary>
        private static Siliconlab Siliconlab
        {
            get
            {
                if (_Siliconlab == null)
                {
                    lock (obj)
                    {
                        if (_Siliconlab == null)
                        {
                            _Siliconlab = new Siliconlab();
                        }
                    }
                }
                return _Siliconlab;
            }
        }
        /// <summary>
        /// Starts with no adapter marked open, so every transfer returns false or 0 until
        /// CheckUSBStatus opens one.
        /// </summary>
        public PMBus()
        {
            isCypressMCUOpen = false;
            isSiliconLabMCUClose = false;
            isSiliconLabMCUOpen = false;
        }

        /// <summary>
        /// Does nothing, so the adapter stays open until CloseDevice is called.
        /// </summary>
        public void Dispose()
        {
        }


        public bool IsCypressMCUOpen
        {
            get
            {
                return isCypressMCUOpen;
            }
        }

        /// <summary>
        /// Holds the result of the Siliconlab.CloseDevice call that CheckUSBStatus makes after a
        /// failed Silicon Labs probe; CloseDevice here does not reset it.
        /// </summary>
        public bool IsSiliconLabMCUClose
        {
            get
            {
                return isSiliconLabMCUClose;
            }
        }
        public bool IsSiliconLabMCUOpen
        {
            get
            {
                return isSiliconLabMCUOpen;
            }
        }
        /// <summary>
        /// Closes only the adapter marked open and clears both flags, so bus calls return false or 0
        /// until CheckUSBStatus opens an adapter again.
        /// </summary>
        public void CloseDevice()
        {
            lock (this)
            {
                if (isCypressMCUOpen)
                {
                    Cypress.CloseDevice();
                }
                else if (isSiliconLabMCUOpen)
                {
                    Siliconlab.CloseDevice();
                }
                isCypressMCUOpen = false;
                isSiliconLabMCUOpen = false;
            }
        }

        /// <summary>
        /// Detects the adapter: Cypress is tried first unless Silicon Labs is already open, then
        /// Silicon Labs is probed only if Cypress did not open, then Cypress once more if neither
        /// is open. Returns true if either is open.
        /// </summary>
        public virtual bool CheckUSBStatus()
        {
            lock (this)
            {
                bool result = false;
                // While Silicon Labs is not marked open, Cypress is closed and reopened on every
                // check. The Cypress flag ends up holding OpenDevice's result, and the Silicon
                // Labs flag is cleared so that only one adapter is marked open.
                if (!isSiliconLabMCUOpen)
                {
                    Cypress.CloseDevice();
                    isCypressMCUOpen = Cypress.IsDeviceOpened();
                    isCypressMCUOpen = Cypress.OpenDevice();
                    isSiliconLabMCUOpen = false;
                }
                if (!isCypressMCUOpen)
                {
                    // Presence is decided by the product-string probe, and OpenDevice's return
                    // does not change the flag. Because this step runs whenever Cypress is not
                    // open, an adapter already open on Silicon Labs is probed and opened again on
                    // each check.
                    isSiliconLabMCUOpen = Siliconlab.GetProductString();
                    if (isSiliconLabMCUOpen)
                    {
                        Siliconlab.OpenDevice();
                    }
                    else
                    {
                        isSiliconLabMCUClose = Siliconlab.CloseDevice();
                    }
                }

                // Example with nothing attached: Cypress OpenDevice fails, the probe fails,
                // Cypress OpenDevice fails again, and false is returned with both flags clear.
                if (!isCypressMCUOpen && !isSiliconLabMCUOpen)
                {
                    isCypressMCUOpen = Cypress.OpenDevice();
                    if (!isCypressMCUOpen)
                    {
                        result =  false;
                    }
                    else
                    {
                        result =  true;
                    }
                }
                else
                {
                    result = true;
                }
                return result;
            }
        }


        /// <summary>
        /// Only kit versions 1 and 2 can change the I2C frequency, and only through Silicon Labs.
        /// With Cypress open, ReadKitVersion gives 0xFF, and with neither open it gives 0, so both
        /// cases return false. ReadKitVersion takes this same lock again, which Monitor allows on
        /// the same thread.
        /// </summary>
        public bool SetI2CFrequency(byte data)
        {
            lock (this)
            {
                byte KitVersion = ReadKitVersion();
                if (KitVersion == 1 || KitVersion == 2)
                {
                    if (isCypressMCUOpen)
                    {
                        return false;
                    }
                    else if (isSiliconLabMCUOpen)
                    {
                        return Siliconlab.SetI2CFrequency(data);
                    }
                    return false;
                }
                else
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// A true result means the call went to an open adapter, not that the device acknowledged.
        /// On Silicon Labs, a byte count of 0 sends the command code alone.
        /// </summary>
        public bool WriteCmd(uint pmbus_addr_int, byte register_code)
        {
            lock (this)
            {
                if (isCypressMCUOpen)
                {
                    Cypress.SendCommand(pmbus_addr_int, register_code);
                    return true;
                }
                else if (isSiliconLabMCUOpen)
                {
                    Siliconlab.WriteNByte(pmbus_addr_int, register_code, 0, 0, 0, 0);
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// On Silicon Labs, data goes in the first slot with a byte count of 1.
        /// </summary>
        public bool WriteByte(uint pmbus_addr_int, byte register_code, byte data)
        {
            lock (this)
            {
               
				if (isCypressMCUOpen)
                {
                    Cypress.WriteByte(pmbus_addr_int, register_code, data);
                    return true;
                }
                else if (isSiliconLabMCUOpen)
                {
                    Siliconlab.WriteNByte(pmbus_addr_int, register_code, data, 0, 0, 1);
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Silicon Labs receives the word low byte first: 0x1234 is sent as 0x34 then 0x12, with a
        /// count of 2.
        /// </summary>
        public bool WriteWord(uint pmbus_addr_int, byte register_code, UInt16 data)
        {
            lock (this)
            {
                if (isCypressMCUOpen)
                {
                    Cypress.WriteWord(pmbus_addr_int, register_code, data);
                    return true;
                }
                else if (isSiliconLabMCUOpen)
                {
                    Siliconlab.WriteNByte(pmbus_addr_int, register_code, (byte)(data & 0xFF), (byte)((data >> 8) & 0xFF), 0, 2);
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Sends the first byte_num of data1, data2 and data3, data1 first, on either adapter.
        /// </summary>
        public bool Write3Byte(uint pmbus_addr_int, byte register_code, byte data1, byte data2, byte data3, byte byte_num)
        {
            lock (this)
            {

                if (isCypressMCUOpen)
                {
                    // Only the Cypress branch returns the driver's result; each byte is widened to
                    // UInt16 for the native call.
                    return Cypress.WriteCommand_5023(byte_num, pmbus_addr_int, register_code, data1, data2, data3);
                }
                else if (isSiliconLabMCUOpen)
                {
                    Siliconlab.WriteNByte(pmbus_addr_int, register_code, data1, data2, data3, byte_num);
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// On Cypress byte_data is padded with zeros to the driver's 10 data slots; the byte count
        /// passed is byte_num plus 1, so 4 data bytes give 5.
        /// </summary>
        public bool BlockWrite(uint pmbus_addr_int, byte register_code, byte byte_num, byte[] byte_data, bool pec_en)
        {
            lock (this)
            {
                if (isCypressMCUOpen)
                {
                    // A byte_num of 255 wraps to a count of 0 in the byte cast.
                    byte byte_count = (byte)(byte_num + 1);
                    byte data = 0;
                    // A null byte_data throws here. Arrays shorter than 10 are replaced by a
                    // zero-padded copy of length 10, so a 3-byte array sends three bytes then
                    // seven zeros; longer arrays are kept, but only their first ten bytes are
                    // passed. The caller's array is not changed, because Resize replaces only this
                    // parameter.
                    Array.Resize(ref byte_data, Math.Max(byte_data.Length, 10));
                    return Cypress.BolckWriteCommand((byte)(byte_count + data), pmbus_addr_int, register_code, byte_num, (byte_data[0]), (byte_data[1]), (byte_data[2]), (byte_data[3]), (byte_data[4]), (byte_data[5]), (byte_data[6]), (byte_data[7]), (byte_data[8]), (byte_data[9]));
                }
                else if (isSiliconLabMCUOpen)
                {
                    return Siliconlab.BlockWrite(pmbus_addr_int, register_code, byte_num, byte_data, pec_en);
                }
                return false;
            }
        }




        /// <summary>
        /// Cypress returns an array of exactly mCount bytes filled by the range-specific call, so a
        /// count of 0 or above 11 gives an unfilled array of that length. On Silicon Labs, counts 1
        /// to 3 give a 5-byte array holding the value low byte first, and every other count goes to
        /// Siliconlab.BlockRead with mCount cast to byte, so 256 becomes 0. pec_en is used only on
        /// that last path, and with no adapter open a 5-byte zero array is returned.
        /// </summary>
        public byte[] BlockRead(uint pmbus_addr_int, byte register_code, bool pec_en, uint mCount)
        {
            lock (this)
            {
                byte[] temp = new byte[5];
                if (isCypressMCUOpen)
                {
                    temp = new byte[mCount];
                    if (mCount >= 1 && mCount <= 3)
                    {
                        Cypress.ReadCommand_1_3_Byte_5023(mCount, pmbus_addr_int, register_code, temp);
                        return temp;
                    }
                    else if (mCount >= 4 && mCount <= 6)
                    {
                        Cypress.ReadCommand_4_6_Byte_5023(mCount, pmbus_addr_int, register_code, temp);
                        return temp;
                    }
                    else if (mCount >= 7 && mCount <= 9)
                    {
                        Cypress.ReadCommand_7_9_Byte_5023(mCount, pmbus_addr_int, register_code, temp);
                        return temp;
                    }
                    else if (mCount >= 10 && mCount <= 11)
                    {
                        Cypress.ReadCommand_10_11_Byte_5023(mCount, pmbus_addr_int, register_code, temp);
                        return temp;
                    }
                }
                if (isSiliconLabMCUOpen)
                {
                    if (mCount == 1)
                    {
                        temp = new byte[5];
                        temp[0] = Siliconlab.ReadByte(pmbus_addr_int, register_code);
                        return temp;
                    }
                    else if (mCount == 2)
                    {
                        temp = new byte[5];
                        UInt16 data = Siliconlab.ReadWord(pmbus_addr_int, register_code);
                        temp[0] = (byte)(data & 0xFF);
                        temp[1] = (byte)((data >> 8) & 0xFF);
                        return temp;
                    }
                    else if (mCount == 3)
                    {
                        temp = new byte[5];
                        // Example: 0x00ABCDEF is stored as EF, CD, AB in temp[0] to temp[2], with
                        // temp[3] and temp[4] left at 0.
                        UInt32 data = Siliconlab.Read3Bytes(pmbus_addr_int, register_code);
                        temp[0] = (byte)(data & 0xFF);
                        temp[1] = (byte)((data >> 8) & 0xFF);
                        temp[2] = (byte)((data >> 16) & 0xFF);
                        return temp;
                    }
                    else
                    {
                        return Siliconlab.BlockRead(pmbus_addr_int, register_code, pec_en, (byte)mCount);
                    }
                }
                return temp;
            }
        }

        /// <summary>
        /// Gives 0xFF on Cypress and 0 with no adapter open, so a 0 result may also mean that no
        /// adapter is open.
        /// </summary>
        private byte ReadKitVersion()
        {
            if (isCypressMCUOpen)
            {
                return CY_ACK_NOTSUPPORTED;
            }
            else if (isSiliconLabMCUOpen)
            {
                lock (this)
                {
                    return Siliconlab.ReadKitVersion();
                }
            }
            return SI_ACK_FAILD;
        }
        
        /// <summary>
        /// The Cypress path ignores register_code and instead tests bit 0 of a status word read
        /// with 0xB7 and 0x21.
        /// </summary>
        public byte ReadACK(uint pmbus_addr_int_temp, byte register_code)
        {
            // Both adapters use 1 for success and 0 for failure; with no adapter open, 0 is
            // returned as well.
            if (isCypressMCUOpen)
            {
                lock (this)
                {
                    //Check Bus Status
                    if ((Cypress.ReadRegistersWordExt(pmbus_addr_int_temp, 0xB7, 0x21) & 0x0001) != 0x0001)
                    {
                        return CY_ACK_FAILD;
                    }
                    return CY_ACK_SUCCESS;
                }
            }
            else if (isSiliconLabMCUOpen)
            {
                lock (this)
                {
                    bool result = Siliconlab.ReadACK(pmbus_addr_int_temp, register_code);
                    if (result)
                    {
                        return SI_ACK_SUCCESS;
                    }
                    return SI_ACK_FAILD;
                }
            }
            return SI_ACK_FAILD;
        }

        /// <summary>
        /// Returns 0 with no adapter open, the same value as a register that holds 0.
        /// </summary>
        public byte ReadByte(uint pmbus_addr_int, byte register_code)
        {
            byte data = 0;
            if (isCypressMCUOpen)
            {
                lock (this)
                {
                    data = Cypress.ReadRegistersByte(pmbus_addr_int, register_code);
                }
            }
            else if (isSiliconLabMCUOpen)
            {
                lock (this)
                {
                    data = Siliconlab.ReadByte(pmbus_addr_int, register_code);
                }
            }
            return data;
        }


        /// <summary>
        /// Uses the same dispatch as ReadByte: the word comes back as the driver returns it, and 0
        /// when no adapter is open.
        /// </summary>
        public UInt16 ReadWord(uint pmbus_addr_int, byte register_code)
        {
            lock (this)
            {

                
				UInt16 data = 0;
                if (isCypressMCUOpen)
                {
                    data = Cypress.ReadRegistersWord(pmbus_addr_int, register_code);
                }
                else if (isSiliconLabMCUOpen)
                {
                    data = Siliconlab.ReadWord(pmbus_addr_int, register_code);
                }
                return data;
            }
        }

        public UInt32 Read3Byte(uint pmbus_addr_int, byte register_code)
        {
            lock (this)
            {
                uint data = 0;
                byte[] temp = new byte[25];
                if (isCypressMCUOpen)
                {
                    // Three bytes are read with PEC enabled and joined low byte first, so 0x11,
                    // 0x22, 0x33 give 0x332211.
                    Cypress.Read_Command_PEC(3, pmbus_addr_int, register_code, temp, true);
                    data = ((uint)temp[0] & 0xFF) + ((uint)(temp[1] & 0xFF) << 8) + ((uint)(temp[2] & 0xFF) << 16);
                }
                if (isSiliconLabMCUOpen)
                {
                    data = Siliconlab.Read3Bytes(pmbus_addr_int, register_code);
                }
                return data;
            }
        }
    }
}
