using System;

using UInt64 = System.UInt64;
using UInt32 = System.UInt32;
using UInt16 = System.UInt16;
using Byte = System.Byte;

namespace MITAZO.USB
{
    /// <summary>
    /// Status codes in the same 0/1/0xFF scheme as PMBusACKState, kept as a separate class.
    /// </summary>
    public class PMBusState
    {
        /// <summary>
        /// SILICONLABS_FAILD
        /// </summary>
        protected const byte SI_FAILD = 0;
        /// <summary>
        /// SILICONLABS_SUCCESS
        /// </summary>
        protected const byte SI_SUCCESS = 1;
        /// <summary>
        /// CYPRESS_FAILD
        /// </summary>
        protected const byte CY_FAILD = 0;
        /// <summary>
        /// CYPRESS_SUCCESS
        /// </summary>
        protected const byte CY_SUCCESS = 1;
        /// <summary>
        /// CYPRESS_NOTSUPPORTED
        /// </summary>
        protected const byte CY_NOTSUPPORTED = 0xFF;

        public PMBusState() { }
    }
}
