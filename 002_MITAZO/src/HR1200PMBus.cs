/*
 * Extends PMBus with HR1200 flash and version operations that run only through the Silicon Labs
 * adapter. Each method locks on the instance, checks the inherited isSiliconLabMCUOpen flag that
 * CheckUSBStatus sets, and forwards to a Siliconlab object held in a static field of this class.
 * That object is distinct from the one PMBus keeps privately, and the inherited CheckUSBStatus
 * probes and opens through PMBus's object, not this one. With Cypress or no adapter open, the bool
 * methods return false and the ref arguments are left as passed.
 */
using MITAZO.USB.MCU;
using MITAZO.USB;

namespace MITAZO
{
    public class HR1200PMBus : PMBus
    {
        private static volatile Siliconlab _Siliconlab;
        private static readonly object obj = new object();
        /// <summary>
        /// Created once per process on first use and shared by all HR1200PMBus instances.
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

        public bool BlockReadFromFlash(int sleeptimeMS, ref byte[] ReadBuf)
        {
            lock (this)
            {
                byte[] buf = new byte[5];
                if (isSiliconLabMCUOpen)
                {
                    return Siliconlab.BlockRead(sleeptimeMS, ref ReadBuf);
                }
                return false;
            }
        }

        public bool BlockWriteToFlash(byte[] bdata)
        {
            lock (this)
            {
                if (isSiliconLabMCUOpen)
                {
                    return Siliconlab.BlockWrite(bdata);
                }
                return false;
            }
        }

        public void ReadMCUAndKitVersion(ref string strmcuinfo, ref string strkitversion)
        {
            lock (this)
            {
                if (isSiliconLabMCUOpen)
                {
                    Siliconlab.ReadMCUAndKitVersion(ref strmcuinfo, ref strkitversion);
                }
            }
        }
        public bool FlashToEEPROM(byte handshake, byte channel, ref byte errorchannel, ref bool result)
        {
            lock (this)
            {
                if (isSiliconLabMCUOpen)
                {
                    return Siliconlab.SendCommadEx(handshake, channel, ref errorchannel, ref result);
                }
                else
                {
                    return false;
                }

            }
        }
    }
}
