/*
 * Byte-backed channel kinds numbered 0 to 7, with Normal as zero.
 */
namespace Dm48.Bean
{
    public enum Channel_Type : byte
    {
        Normal = 0,
        BUS = 1,
        FX = 2,
        MTX = 3,
        MAIN = 4,
        TBOSC = 5,        
        OTG = 6,
        BT = 7,
    }
}
