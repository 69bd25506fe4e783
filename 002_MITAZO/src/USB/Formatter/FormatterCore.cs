/*
 * Computes an 8-bit CRC over a byte array, most significant bit first, with polynomial 0x07 and a
 * zero start value; BlockCRC feeds each byte in order through ByteCRC and carries the running
 * value, so an empty array gives 0.
 */
namespace MITAZO.USB.Formatter
{
    public class FormatterCore
    {
        public static uint BlockCRC(byte[] Block)
        {
            uint CRC = (uint)0x0;
            for (int i = 0; i < Block.Length; i++)
            {
                CRC = ByteCRC(CRC, Block[i]);
            }
            return CRC;
        }
        private static uint ByteCRC(uint CRC, byte Ch)
        {
            uint GenPoly;
            GenPoly = (uint)0x107;  // X^8 + X^2 + X^1 + 1
            CRC = CRC ^ Ch;
            for (uint i = 0; i < 8; i++)
            {
                if ((CRC & 0x80) == 0x80)
                {
                    // XOR with 0x107 also clears the bit shifted into position 8; for example,
                    // 0x80 shifts to 0x100 and then becomes 0x07.
                    CRC = ((CRC << 1) ^ GenPoly);
                }
                else
                {
                    CRC = (CRC << 1);
                }
            }
            CRC = CRC & 0xFF;
            return CRC;
        }   
    }
}
