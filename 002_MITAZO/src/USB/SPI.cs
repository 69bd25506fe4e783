/*
 * Declares an empty SPI class that has only a default constructor.
 */
namespace MITAZO.USB
{
    public class SPI
    {
        public SPI() { }
    }
}
