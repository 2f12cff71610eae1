using System;

namespace famiROM
{
    /// <summary>
    /// Bit helpers for the NES 2.0 header fields. upper keeps the high four bits in place, so
    /// callers shift it themselves.
    /// </summary>
    public static class Nibble
    {
        public static int lower(int value)
        {
            return value & 0x0F;
        }

        public static int upper(int value)
        {
            return value & 0xF0;
        }

        /// <summary>
        /// value AND the mask written in binary, e.g. "11111110" clears bit 0.
        /// </summary>
        public static int bitsat(int value, string mask)
        {
            return value & Convert.ToInt32(mask, 2);
        }
    }
}
