/*
 * Holds the per-instance open flags for the Cypress and Silicon Labs adapters, all false on
 * construction, and passes the ACK codes on to PMBus.
 */
using System;

using UInt64 = System.UInt64;
using UInt32 = System.UInt32; 
using UInt16 = System.UInt16; 
using Byte = System.Byte;

namespace MITAZO.USB
{
    public class USBState : PMBusACKState
    {
        public USBState()

        {
            isCypressMCUOpen = false;
            isSiliconLabMCUOpen = false;
            isSiliconLabMCUClose = false;
        }
        protected bool isCypressMCUOpen { get; set; }
        protected bool isSiliconLabMCUOpen { get; set; }
        protected bool isSiliconLabMCUClose { get; set; }
    }
}
