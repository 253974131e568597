/*
 * Lists the high/low pass filter choices: a bypass, then low- and high-pass variants at 6, 12, 24
 * and 36 dB slopes.
 */
namespace FFT
{
    public enum HLPassType
    {
        /// <summary>
        /// Numbering starts at 10 and each later member counts up by one, so LP6dB is 11 and
        /// CHVHP36dB is 36.
        /// </summary>
        HLBYPASS = 0xA,
        LP6dB,
        HP6dB,
        BWLP12dB,
        BESLP12dB,
        LKLP12dB,
        CHVLP12dB,
        BWHP12dB,
        BESHP12dB,
        LKHP12dB,
        CHVHP12dB,
        BWLP24dB,
        BESLP24dB,
        LKLP24dB,
        CHVLP24dB,
        BWHP24dB,
        BESHP24dB,
        LKHP24dB,
        CHVHP24dB,
        BWLP36dB,
        BESLP36dB,
        LKLP36dB,
        CHVLP36dB,
        BWHP36dB,
        BESHP36dB,
        LKHP36dB,
        CHVHP36dB
    };
}
