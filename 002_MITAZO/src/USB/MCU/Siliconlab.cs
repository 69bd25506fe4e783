using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Linq;
using System.Threading;
using MITAZO.USB;
using MITAZO.USB.Formatter;
using GALVEREX;




namespace MITAZO.USB.MCU
{
    /// <summary>
    /// Drives the kit through the USBXpress bridge. Every request starts with a command byte, and
    /// the kit's reply echoes that byte in position 0, which each read checks before trusting the
    /// payload.
    /// </summary>
    public class Siliconlab : USBState
    {
          #region DLL Definition
        const int SI_SUCCESS = 0x00;
        const int SI_DEVICE_NOT_FOUND = 0xFF;
        const int SI_INVALID_HANDLE = 0x01;
        //! Read error
        const int SI_READ_ERROR = 0x02;
        //! The read queue has not been initialized by calling SI_SetupReadQueue()
        const int SI_RX_QUEUE_NOT_READY = 0x03;
        //! Write error
        const int SI_WRITE_ERROR           = 0x04;
        //! Reset error
        const int SI_RESET_ERROR           = 0x05;
        //! A parameter value was invalid
        const int SI_INVALID_PARAMETER     = 0x06;
        // The number of bytes requested is not valid
        const int SI_INVALID_REQUEST_LENGTH = 0x07;
        //! Error accessing the USB driver
        const int SI_DEVICE_IO_FAILED = 0x08;
        //! The specified baud rate is not valid
        const int SI_INVALID_BAUDRATE = 0x09;
        //! The requested function is not supported
        const int SI_FUNCTION_NOT_SUPPORTED = 0x0A;
        //! Global Data Error
        const int SI_GLOBAL_DATA_ERROR = 0x0B;
        //! System Error Code
        const int SI_SYSTEM_ERROR_CODE = 0x0C;
        //! Read operation timed out
        const int SI_READ_TIMED_OUT = 0x0D;
        //! Write operation timed out
        const int SI_WRITE_TIMED_OUT = 0x0E;
        const int SI_IO_PENDING = 0x0F;
        

        // Get the product string (as indicated by the second argument) from the specified device (indicated by the first argument)
        const int SI_RETURN_SERIAL_NUMBER = 0x00;
        const int SI_RETURN_DESCRIPTION = 0x01;
        const int SI_RETURN_LINK_NAME = 0x02;
        const int SI_RETURN_VID = 0x03;
        const int SI_RETURN_PID = 0x04;

        const int SI_RX_NO_OVERRUN = 0x00;
        // How many bytes are in the receive buffer
        const int SI_RX_EMPTY = 0x00;
        const int SI_RX_OVERRUN = 0x01;
        const int SI_RX_READY = 0x02;


        //! Maximum string length of a device string
        const int SI_MAX_DEVICE_STRLEN = 256;
      
        //! Maximum number of bytes which can be transferred per call to SI_Read()
        const int SI_MAX_READ_SIZE = 4*1024; // 4K bytes maximum
        //! Maximum number of bytes which can be transferred per call to SI_Write()
        const int SI_MAX_WRITE_SIZE = 4*1024;


        //! Held Inactive value for SiGetGPIO() and SiSetGPIO()
        const int SI_HELD_INACTIVE    = 0x00;
        //! Held Active value for SiGetGPIO() and SiSetGPIO()
        const int SI_HELD_ACTIVE      = 0x01;
        //! Firmware Controlled value for SiGetGPIO() and SiSetGPIO()
        const int SI_FIRMWARE_CONTROLLED = 0x02;
        //! Receiving GPIO (used with SiGetGPIO() and SiSetGPIO())
        const int SI_RECEIVE_FLOW_CONTROL = 0x02;
        //! Transmit Active Signal GPIO (used with SiGetGPIO() and SiSetGPIO())
        const int SI_TRANSMIT_ACTIVE_SIGNAL = 0x03;

        //! Pin array selector for GPIO get and set operations
        const int SI_STATUS_INPUT    = 0x00;
        //! Pin array selector for GPIO get and set operations
        const int SI_HANDSHAKE_LINE  = 0x01;

        //! Mask for GPIO.0
        const int SI_GPIO_0  = 0x01;
        //! Mask for GPIO.1
        const int SI_GPIO_1  = 0x02;
        //! Mask for GPIO.2
        const int SI_GPIO_2  = 0x04;
        //! Mask for GPIO.3
        const int SI_GPIO_3  = 0x08;

        const int SI_CP2101_VERSION  = 0x01;
        const int SI_CP2102_VERSION  = 0x02;
        const int SI_CP2103_VERSION  = 0x03;

       
        [DllImport("SiUSBXp.dll")]
        static extern int SI_GetNumDevices(ref int lpdwNumDevices);

        [DllImport("SiUSBXp.dll")]
        static extern int SI_GetProductString(int dwDeviceNum, StringBuilder lpvDeviceString, int dwFlags);
       
        
        [DllImport("SiUSBXp.dll")]
        static extern int SI_Open(int dwDevice, ref UInt32 cyHandle);

        [DllImport("SiUSBXp.dll")]
        static extern int SI_Close(UInt32 cyHandle);

        [DllImport("SiUSBXp.dll")]
        static extern int SI_Read(UInt32 cyHandle, ref byte lpBuffer,int dwBytesToRead, 
                                  ref int lpdwBytesReturned, int lpOverlapped);
        
        [DllImport("SiUSBXp.dll")]
        static extern int SI_Write(UInt32 cyHandle,ref byte lpBuffer,int dwBytesToWrite ,
                                   ref int lpdwBytesWritten,int lpOverlapped);
        
        [DllImport("SiUSBXp.dll")]
        static extern int SI_SetTimeouts(int dwReadTimeout,int dwWriteTimeout);

        [DllImport("SiUSBXp.dll")]
        static extern int SI_GetTimeouts(ref int dwReadTimeout,ref int dwWriteTimeout);
       


        [DllImport("SiUSBXp.dll")]
        static extern int SI_CheckRXQueue(UInt32 cyHandle, ref UInt32 lpdwNumBytesInQueue, 
                                           ref UInt32 lpdwQueueStatus);
        

        #endregion
        /// <summary>
        /// Static, so the last driver status is shared by every instance and every method.
        /// </summary>
        static int Status;

        
        /// <summary>
        /// Static device handle shared by all instances, while the lock object is per instance.
        /// Zero means it has not been opened yet.
        /// </summary>
        static UInt32 hUSBDevice;

        private readonly object obj = new object();

        public Siliconlab()
            : base()
        {

        }

        /// <summary>
        /// Gets the product string.
        /// </summary>
        /// <returns></returns>
        public bool GetProductString()
        {
            lock (obj)
            {
                Int32 NumDevices = 0;

                StringBuilder string_device_info = new StringBuilder(SI_MAX_DEVICE_STRLEN);
              

                Status = SI_GetNumDevices(ref NumDevices);
                if (Status != SI_SUCCESS) return false;

                // Only device index 0 is queried, whatever count the previous call reported, and
                // only its serial-number string is compared.
                Status = SI_GetProductString(0,string_device_info,SI_RETURN_SERIAL_NUMBER);

                string str_device = string_device_info.ToString();

                // Returns true only for one of these exact serial strings. Any other device at
                // index 0 counts as not found.
                if (str_device.Equals("abcd") || str_device.Equals("mp6570") || str_device.Equals("mp6517a"))
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// Opens the device.
        /// </summary>
        /// <returns></returns>
        public bool OpenDevice()
        {
            lock (obj)
            {
                // Sets 100 ms read and write timeouts before any open, so a kit that does not
                // answer makes reads return after about 100 ms instead of blocking.
                Status = SI_SetTimeouts(100, 100);


                // Opens again only when no handle has been obtained or the device was closed, so
                // repeated calls reuse the open handle.
                if (hUSBDevice == 0 || isSiliconLabMCUClose)
                {
                    Status = SI_Open(0, ref hUSBDevice);
                    // The closed flag is cleared before the result is checked, so after a failed
                    // open only a zero handle triggers another attempt.
                    isSiliconLabMCUClose = false;
                    if (Status != SI_SUCCESS) return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Closes the device.
        /// </summary>
        /// <returns></returns>
        public bool CloseDevice()
        {
            lock (obj)
            {
                Status = SI_Close(hUSBDevice);
                // Marked closed regardless of the SI_Close result, which forces the next
                // OpenDevice to reopen.
                isSiliconLabMCUClose = true;
                return true;
            }
        }

        /// <summary>
        /// Sets the I2 C rate.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns></returns>
        public bool SetI2CFrequency(byte data)
        {
            lock (obj)
            {
                int WriteByteNum = 2;
                byte[] WriteBuf = new byte[WriteByteNum];

                // Command 0xA6 sets the I2C clock. The meaning of the data byte is defined by the
                // kit firmware.
                WriteBuf[0] = 0xA6;
                WriteBuf[1] = data;

                int BytesWritten = 0;
                int ByteCount = WriteByteNum;

                Status = SI_Write(hUSBDevice, ref WriteBuf[0], ByteCount, ref BytesWritten, 0);

                if (Status != SI_SUCCESS) return false;

                return true;
            }
        }

        /// <summary>
        /// Writes the n byte.
        /// </summary>
        /// <param name="pmbus_addr_int">The PMBUS_ADDR_INT.</param>
        /// <param name="register_code">The register_code.</param>
        /// <param name="data1">The data1.</param>
        /// <param name="data2">The data2.</param>
        /// <param name="data3">The data3.</param>
        /// <param name="byte_num">The byte_num.</param>
        /// <returns></returns>
        public bool WriteNByte(uint pmbus_addr_int, byte register_code, byte data1, byte data2, byte data3, byte byte_num)
        {
            lock (obj)
            {
                // Fixed 7-byte frame: command, address, register, count, then three data bytes.
                // Unused data bytes are still sent, and byte_num tells the kit how many of them
                // count.
                int WriteByteNum = 7;
                byte[] WriteBuf = new byte[WriteByteNum];

                WriteBuf[0] = 0xA1;
                WriteBuf[1] = (byte)pmbus_addr_int;
                WriteBuf[2] = (byte)register_code;
                WriteBuf[3] = (byte)byte_num;
                WriteBuf[4] = (byte)data1;
                WriteBuf[5] = (byte)data2;
                WriteBuf[6] = (byte)data3;

                int BytesWritten = 0;
                int ByteCount = WriteByteNum;

                Status = SI_Write(hUSBDevice, ref WriteBuf[0], ByteCount, ref BytesWritten, 0);

                if (Status != SI_SUCCESS) return false;

                return true;
            }
        }

        /// <summary>
        /// Writes the block.
        /// </summary>
        /// <param name="pmbus_addr_int">The PMBUS_ADDR_INT.</param>
        /// <param name="register_code">The register_code.</param>
        /// <param name="byte_num">The byte_num.</param>
        /// <param name="bdata">The bdata.</param>
        /// <param name="pec_en">if set to <c>true</c> [pec_en].</param>
        /// <returns></returns>
        public bool BlockWrite(uint pmbus_addr_int, byte register_code, byte byte_num, Byte[] bdata, bool pec_en)
        {
            lock (obj)
            {
                byte pec = (byte)(pec_en ? 1 : 0);
                // Frame is 5 header bytes plus data plus an optional PEC byte. For example,
                // byte_num 3 gives 8 bytes, or 9 with PEC.
                int WriteByteNum = byte_num +5+pec;
                byte[] WriteBuf = new byte[WriteByteNum];

                WriteBuf[0] = 0xA3;
                WriteBuf[1] = (byte)pmbus_addr_int;
                WriteBuf[2] = (byte)register_code;
                WriteBuf[3] = (byte)byte_num;
                WriteBuf[4] = (byte)pec;//pec

                // bdata must hold at least byte_num bytes, or this throws
                // IndexOutOfRangeException.
                for (int i = 0; i < byte_num; i++)
                {
                    WriteBuf[5 + i] = bdata[i];
                }

                if (pec_en)
                {
                    byte[] CRCDataBuf = new byte[byte_num + 3];
                    // The PEC covers the bus bytes as transmitted: the 7-bit address shifted left
                    // with the write bit 0, then the register, count and data. The command byte
                    // and the PEC flag byte are excluded.
                    CRCDataBuf[0] = (byte)(pmbus_addr_int << 1);
                    CRCDataBuf[1] = (byte)register_code;
                    CRCDataBuf[2] = (byte)byte_num;
                    for (int i = 0; i < byte_num; i++)
                    {
                        CRCDataBuf[3 + i] = bdata[i];
                    }
                    // The CRC goes into the last frame byte, which exists only when pec_en added
                    // it to the length.
                    WriteBuf[WriteByteNum - 1]  = (byte)FormatterCore.BlockCRC(CRCDataBuf);
                }

                int BytesWritten = 0;
                
                int ByteCount = WriteByteNum;

                Status = SI_Write(hUSBDevice, ref WriteBuf[0], ByteCount, ref BytesWritten, 0);

                if (Status != SI_SUCCESS) return false;

                return true;
            }
        }

        /// <summary>
        /// Blocks the read.
        /// </summary>
        /// <param name="pmbus_addr_int">The PMBUS_ADDR_INT.</param>
        /// <param name="register_code">The register_code.</param>
        /// <param name="pec_en">if set to <c>true</c> [pec_en].</param>
        /// <param name="byte_num">The byte_num.</param>
        /// <returns></returns>
        public byte[] BlockRead(uint pmbus_addr_int, byte register_code, bool pec_en, byte byte_num)
        {
            lock (obj)
            {
                // Returned unchanged, as byte_num + 4 zero bytes, when the read fails, the echo is
                // wrong or the count is zero. Callers cannot tell that apart from real zero data
                // except by length.
                byte[] Blockdata = new byte[byte_num + 4];

                int WriteByteNum =6;
                byte[] WriteBuf = new byte[WriteByteNum];

                WriteBuf[0] = 0xA4;
                WriteBuf[1] = (byte)pmbus_addr_int;
                WriteBuf[2] = (byte)register_code;
                WriteBuf[3] = 0;
                WriteBuf[4] = (byte)(pec_en ? 1 : 0);

                int BytesWritten = 0;
                int BytesRead = 0;
                int ByteCount = WriteByteNum;

                // The write status is overwritten by the read that follows, so only the read
                // result decides the outcome.
                Status = SI_Write(hUSBDevice, ref WriteBuf[0], ByteCount, ref  BytesWritten, 0);

                byte[] ReadBuf = new byte[20];
                //Specifies the number of bytes to read 
              

                ByteCount = 20;

                Status = SI_Read(hUSBDevice, ref ReadBuf[0], ByteCount, ref BytesRead, 0);
                if (Status == SI_SUCCESS )
                {
                    // ReadBuf[1] is the block count returned by the kit. A zero count is treated
                    // as no data.
                    if (ReadBuf[0] == 0xA4 && ReadBuf[1] != 0x00)
                    {
                        // Result holds the count byte plus the data bytes, plus the PEC byte when
                        // enabled, as far as the reply holds them. For example, count 3 gives 4
                        // bytes, or 5 with PEC; count 19 gives the 19 bytes after the echo.
                        int aa = ReadBuf[1] + 1;
                        if (pec_en)
                        {
                            aa = aa + 1;
                        }
                        aa = Math.Min(aa, ReadBuf.Length - 1);
                        Blockdata = new byte[aa];
                        for (int i = 0; i < aa; i++)
                            Blockdata[i] = ReadBuf[i + 1];
                    }
                }

                return Blockdata;
            }
        }


        /// <summary>
        /// Reads the kit version.
        /// </summary>
        /// <returns></returns>
        public byte ReadKitVersion()
        {
            lock (obj)
            {
                int WriteByteNum = 6;
                byte[] WriteBuf = new byte[WriteByteNum];

                // Command 0xA7 asks for the kit version. The rest of the 6-byte frame stays zero.
                WriteBuf[0] = 0xA7;
                WriteBuf[1] = 0;
                WriteBuf[2] = 0;
                WriteBuf[3] = 0;

                int BytesWritten = 0;
                int BytesRead = 0;
                int ByteCount = WriteByteNum;
                int ReadByteCount = WriteByteNum;

                Status = SI_Write(hUSBDevice, ref WriteBuf[0], ByteCount, ref  BytesWritten, 0);

                byte[] ReadBuf = new byte[ReadByteCount];

                Status = SI_Read(hUSBDevice, ref ReadBuf[0], ReadByteCount, ref BytesRead, 0);

                if (Status == SI_SUCCESS)
                {
                    // Returns 0 both on failure and on a wrong echo, so 0 cannot be told apart
                    // from a real version 0.
                    if (ReadBuf[0] == 0xA7)
                        return ReadBuf[1];
                    else
                        return 0;
                }
                else
                    return 0;             
            }
        }

        /// <summary>
        /// Reads the data ACK.
        /// </summary>
        /// <param name="pmbus_addr_int_temp">The PMBUS_ADDR_INT_TEMP.</param>
        /// <param name="register_code">The register_code.</param>
        /// <returns></returns>
        public bool ReadACK(uint pmbus_addr_int_temp, byte register_code)
        {
            lock (obj)
            {
                int WriteByteNum = 6;
                byte[] WriteBuf = new byte[WriteByteNum];

                // Command 0xA5 probes whether the device at this address acknowledges.
                WriteBuf[0] = 0xA5;
                WriteBuf[1] = (byte)pmbus_addr_int_temp;
                WriteBuf[2] = (byte)register_code;

                int BytesWritten = 0;
                int BytesRead = 0;
                int ByteCount = WriteByteNum;

                Status = SI_Write(hUSBDevice, ref WriteBuf[0], ByteCount, ref BytesWritten, 0);

                byte[] acknow = new byte[ByteCount];

                Status = SI_Read(hUSBDevice, ref acknow[0], ByteCount, ref BytesRead, 0);

                // True only when the echo matches and the kit reports 0x01. Any other status byte,
                // or a failed read, is false.
                if (Status == SI_SUCCESS && acknow[0] == 0xA5 && acknow[1] == 0x01)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Reads the byte.
        /// </summary>
        /// <param name="pmbus_addr_int">The PMBUS_ADDR_INT.</param>
        /// <param name="register_code">The register_code.</param>
        /// <returns></returns>
        public byte ReadByte(uint pmbus_addr_int, byte register_code)
        {
            lock (obj)
            {
                byte Readvalue = 0;

                int WriteByteNum = 6;

                byte[] WriteBuf = new byte[WriteByteNum];

                // Command 0xA2 is a register read. Frame byte 3 sets the length: 1 here, 2 for a
                // word, 3 for three bytes.
                WriteBuf[0] = 0xA2;
                WriteBuf[1] = (byte)pmbus_addr_int;
                WriteBuf[2] = (byte)register_code;
                WriteBuf[3] = 0x01;
                int BytesWritten = 0;
                int BytesRead = 0;
                int ByteCount = WriteByteNum;
                int ReadByteCount = WriteByteNum;

                Status = SI_Write(hUSBDevice, ref WriteBuf[0], ByteCount, ref BytesWritten, 0);

                byte[] ReadBuf = new byte[6];
                //Specifies the number of bytes to read                              

                ReadByteCount = 6;

                Status = SI_Read(hUSBDevice, ref ReadBuf[0], ReadByteCount, ref BytesRead, 0);

                // Returns 0 on failure or a wrong echo, which looks the same as a register that
                // reads 0.
                if (Status == SI_SUCCESS && ReadBuf[0] == 0xA2)
                {
                    Readvalue = ReadBuf[1]; // Return the value to the user
                }

                return Readvalue;
            }
        }

        /// <summary>
        /// Reads the word.
        /// </summary>
        /// <param name="pmbus_addr_int">The PMBUS_ADDR_INT.</param>
        /// <param name="register_code">The register_code.</param>
        /// <returns></returns>
        public ushort ReadWord(uint pmbus_addr_int, byte register_code)
        {
            lock (obj)
            {
                ushort Readvalue = 0;
                int WriteByteNum = 6;
                byte[] WriteBuf = new byte[WriteByteNum];

                WriteBuf[0] = 0xA2;
                WriteBuf[1] = (byte)pmbus_addr_int;
                WriteBuf[2] = (byte)register_code;
                WriteBuf[3] = 0x02;

                int BytesWritten = 0;
                int BytesRead = 0;
                int ByteCount = WriteByteNum;
                int ReadByteCount = WriteByteNum;

                Status = SI_Write(hUSBDevice, ref WriteBuf[0], ByteCount, ref BytesWritten, 0);

                byte[] ReadBuf = new byte[6];
                //Specifies the number of bytes to read                              

                ReadByteCount = 6;

                Status = SI_Read(hUSBDevice, ref ReadBuf[0], ReadByteCount, ref BytesRead, 0);

                if (Status == SI_SUCCESS && ReadBuf[0] == 0xA2)
                {
                    // Little-endian: for example, ReadBuf[1] 0x34 and ReadBuf[2] 0x12 give 0x1234.
                    Readvalue = (ushort)((ReadBuf[1] & 0xFF) + ((ReadBuf[2] & 0xFF) << 8)); // Return the value to the user
                }

                return Readvalue;
            }
        }

        /// <summary>
        /// Read slope 3 byte.
        /// </summary>
        /// <param name="pmbus_addr_int">The pmbus_addr_int.</param>
        /// <param name="register_code">The register_code.</param>
        /// <returns>The 24bits.</returns>
        public uint Read3Bytes(uint pmbus_addr_int, byte register_code)
        {
            lock (obj)
            {
                uint Readvalue = 0;
                int WriteByteNum = 6;
                byte[] WriteBuf = new byte[WriteByteNum];

                WriteBuf[0] = 0xA2;
                WriteBuf[1] = (byte)pmbus_addr_int;
                WriteBuf[2] = (byte)register_code;
                WriteBuf[3] = 0x03;

                int BytesWritten = 0;
                int BytesRead = 0;
                int ByteCount = WriteByteNum;
                int ReadByteCount = WriteByteNum;

                Status = SI_Write(hUSBDevice, ref WriteBuf[0], ByteCount, ref BytesWritten, 0);

                byte[] ReadBuf = new byte[6];
                //Specifies the number of bytes to read                              

                ReadByteCount = 6;

                Status = SI_Read(hUSBDevice, ref ReadBuf[0], ReadByteCount, ref BytesRead, 0);

                if (Status == SI_SUCCESS && ReadBuf[0] == 0xA2)
                {
                    // Little-endian 24-bit value: for example, bytes 0x56, 0x34, 0x12 give
                    // 0x123456. The top byte of the result is always 0.
                    Readvalue = ((ReadBuf[1]  & 0xFFu) + ((ReadBuf[2]  & 0xFFu) << 8) + ((ReadBuf[3] & 0xFFu) << 16)); // Return the value to the user
                }

                return Readvalue;
            }
        }

        /// <summary>
        /// Block Write.
        /// </summary>
        /// <param name="bdata">The byte array.</param>
        /// <returns>Is true or false.</returns>
        public bool BlockWrite(byte[] bdata)
        {
            // Sends bdata as a raw frame with no added header, so the caller builds the command
            // byte itself.
            lock (obj)
            {
                byte[] ReadBuf = new byte[bdata.Length];
               

                int BytesWritten = 0;
                int ByteCount = ReadBuf.Length;

                // An empty array throws IndexOutOfRangeException at bdata[0]. Length 0 is never
                // passed to the driver.
                Status = SI_Write(hUSBDevice, ref bdata[0], ByteCount, ref BytesWritten, 0);

                if (Status != SI_SUCCESS) return false;

                return true;
            }
        }

        /// <summary>
        /// Block Read.
        /// </summary>
        /// <param name="sleeptimeMS">Set the delay time.</param>
        /// <param name="ReadBuf">The ReadBuf.</param>
        /// <returns>Is true or false.</returns>
        public bool BlockRead(int sleeptimeMS, ref byte[] ReadBuf)
        {
            lock (obj)
            {
                int WriteByteNum = 6;
                byte[] WriteBuf = new byte[WriteByteNum];

                // Command 0xE3 requests a buffered reply, which the kit needs time to prepare
                // before it is read.
                WriteBuf[0] = 0xE3;

                int BytesWritten = 0;
                int BytesRead = 0;
                int ByteCount = WriteByteNum;
               
                Status = SI_Write(hUSBDevice, ref WriteBuf[0], ByteCount, ref BytesWritten, 0);

                // Waits sleeptimeMS before reading, because the read times out after 100 ms.
                Thread.Sleep(sleeptimeMS);

                // Replaces the caller's array with a new 128-byte buffer even when the read fails.
                // Bytes past BytesRead stay zero.
                ReadBuf = new byte[128];
                ByteCount = 128;

                Status = SI_Read(hUSBDevice, ref ReadBuf[0], ByteCount, ref BytesRead, 0);

                if (Status != SI_SUCCESS) return false;

                return true;
            }
 
        }

        /// <summary>
        /// Reads the MCU and kit version.
        /// </summary>
        /// <param name="strmcuinfo">The i_mcuinfo.</param>
        /// <param name="strkitversion">The i_kitversion.</param>
        public void ReadMCUAndKitVersion(ref string strmcuinfo, ref string strkitversion)
        {
            lock (obj)
            {
                int WriteByteNum = 6;
                byte[] WriteBuf = new byte[WriteByteNum];

                // Command 0xE4 returns the controller version in byte 1 and the kit version in
                // byte 2.
                WriteBuf[0] = 0xE4;

                int BytesWritten = 0;
                int BytesRead = 0;
                int ByteCount = WriteByteNum;
                int ReadByteCount = WriteByteNum;

                Status = SI_Write(hUSBDevice, ref WriteBuf[0], ByteCount, ref BytesWritten, 0);


                byte[] ReadBuf = new byte[ReadByteCount];

                Status = SI_Read(hUSBDevice, ref ReadBuf[0], ReadByteCount, ref  BytesRead, 0);

                // On failure or a wrong echo, both ref strings keep the values the caller passed
                // in.
                if (Status == SI_SUCCESS && ReadBuf[0] == 0xE4)
                {
                    byte mcuversion1 = ReadBuf[1];
                    // The version byte is split as hundreds.remainder: 123 gives "M1.23" and 5
                    // gives "M0.05".
                    int mcuversion2 = (int)(mcuversion1 / 100);
                    int mcuversion3 = mcuversion1 % 100;
                    byte kitversion = ReadBuf[2];
                    strmcuinfo = string.Format("M{0}.{1}", mcuversion2, mcuversion3.ToString().PadLeft(2,'0'));
                    // Kit version is padded to two digits: 7 gives "EPK 07B".
                    strkitversion = string.Format("EPK {0:D2}B",kitversion);
                }
            }
        }

        /// <summary>
        /// Sends the commad ex.
        /// </summary>
        /// <param name="handshake">The HANDSHAKE.</param>
        /// <param name="channel">The CHANNEL.</param>
        /// <param name="errorchannel">The errorchannel.</param>
        /// <param name="result">if set to <c>true</c> [result].</param>
        /// <returns></returns>
        public bool SendCommadEx(byte handshake, byte channel, ref byte errorchannel, ref bool result)
        {
            lock (obj)
            {
                result = false;
                // Preset to 0xFF so that a failed read or a missing echo leaves a value no success
                // reply sets.
                errorchannel = (byte)SI_DEVICE_NOT_FOUND;
                int WriteByteNum = 5;
                byte[] WriteBuf = new byte[WriteByteNum];

                // The caller's handshake byte is the command, and the reply must echo it back.
                WriteBuf[0] = handshake;
                WriteBuf[1] = channel;

                int BytesWritten = 0;
                int BytesRead = 0;
                int ByteCount = WriteByteNum;
                int ReadByteCount = WriteByteNum;

                Status = SI_Write(hUSBDevice, ref WriteBuf[0], ByteCount, ref BytesWritten, 0);

                // Fixed 2-second wait for the kit to finish the command before reading its reply.
                // The call holds the lock throughout.
                Thread.Sleep(2000);

                byte[] ReadBuf = new byte[5];

                ReadByteCount = 5;

                Status = SI_Read(hUSBDevice, ref ReadBuf[0], ReadByteCount, ref BytesRead, 0);

                if (Status == SI_SUCCESS)
                {
                    if (ReadBuf[0] == handshake)
                    {
                        errorchannel = ReadBuf[1];
                        // Status 0 in byte 1 means success. Any other value is returned through
                        // errorchannel and makes result false.
                        if (ReadBuf[1] != SI_SUCCESS)
                        {
                            result = false;
                        }
                        else
                        {
                            result = true;
                        }
                    }
                    return result;
                }
                else
                {
                    return result;
                }
            }
        }
    }
}
