/*
 * Defines the byte codes PMBus returns from ReadACK and ReadKitVersion: 0 for failure and 1 for
 * success on both adapters, and 0xFF when Cypress does not support the request. Subclasses reach
 * these codes through USBState.
 */
using System;

using UInt64 = System.UInt64;
using UInt32 = System.UInt32;
using UInt16 = System.UInt16;
using Byte = System.Byte;

namespace MITAZO.USB
{
    public class PMBusACKState
    {
        /// <summary>
        /// SILICONLABS_ACK_FAILD
        /// </summary>
        protected const byte SI_ACK_FAILD = 0;
        /// <summary>
        /// SILICONLABS_ACK_SUCCESS
        /// </summary>
        protected const byte SI_ACK_SUCCESS = 1;
        /// <summary>
        /// CYPRESS_ACK_FAILD
        /// </summary>
        protected const byte CY_ACK_FAILD = 0;
        /// <summary>
        /// CYPRESS_ACK_SUCCESS
        /// </summary>
        protected const byte CY_ACK_SUCCESS = 1;
        /// <summary>
        /// CYPRESS_ACK_NOTSUPPORTED
        /// </summary>
        protected const byte CY_ACK_NOTSUPPORTED = 0xFF;

        public PMBusACKState() { }
    }
}
