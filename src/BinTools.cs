/*
 * Supplies the byte work behind the comparison form: Swap reorders a 1 MiB image by moving each 64
 * KiB block to the offset CalcSwapOffset derives from its address, while CRC32 and Sum reduce a
 * buffer to uppercase hex fingerprints.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace famiROM
{
    public class BinTools
    {
        public static byte[] Swap(byte[] buffer)
        {
            // Exactly 1,048,576 bytes are required, so the sixteen 64 KiB blocks fill swap without
            // gaps or overlap.
            if (buffer is null || buffer.Length != 1024*1024)
            {
                throw new Exception("invalid size for swap");
            }

            var quarterMeg = 65536;
            var swap = new byte[buffer.Length];
            var pos = 0;

            while (pos < buffer.Length)
            {
                var dest = CalcSwapOffset(pos);
                Array.Copy(buffer, pos, swap, dest, quarterMeg);
                Console.WriteLine("copied 0x{0:x5} to 0x{1:x5}", pos, dest);
                pos += quarterMeg;
            }

            return swap;
        }

        static int CalcSwapOffset(int address)
        {
            var bit16 = address & 0x10000;
            var bit17 = address & 0x20000;
            var bit18 = address & 0x40000;
            var bit19 = address & 0x80000;

            // Exchanges bits 16–17 with bits 18–19: 0x10000 goes to 0x40000, 0x80000 goes to
            // 0x20000, and 0x50000 stays put.
            return (bit19 >> 2) | (bit18 >> 2) | (bit17 << 2) | (bit16 << 2);
        }

        public static string CRC32(byte[] buffer)
        {
            var provider = new Crc32();
            var hash = provider.ComputeHash(buffer);

            var sb = new System.Text.StringBuilder();
            for (var i = 0; i < hash.Length; i++)
            {
                sb.Append(string.Format("{0:X2}", hash[i]));
            }

            return sb.ToString();
        }

        public static string Sum(byte[] buffer)
        {
            // Keeps the low 16 bits of the byte total, e.g. bytes 0xFF, 0xFF, 0x03 give "0201".
            int crc = buffer.Sum(n => n) % 0x10000;
            return string.Format("{0:X4}", crc);
        }
    }
}
