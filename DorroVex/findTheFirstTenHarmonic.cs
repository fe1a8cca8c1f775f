/*
 * Returns 1 for any data and frequency, without reading either.
 */
namespace DorroVex
{
    class findTheFirstTenHarmonic
    {
        public static int getIndex(byte[] data, double frequency)
        {

            return 1;

        }
    }
}
