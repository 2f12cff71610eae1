/*
 * Describes selectable EPROM chips as a byte capacity plus a display label; GetList builds the
 * fixed catalogue from no chip through 1 MiB, optionally adding a second 1 MiB entry with Swap
 * set, and Label returns the label's first word.
 */
using System.Collections.Generic;

namespace famiROM
{
    public class Eprom
    {
        public int ByteLength { get; set; }

        public string Label
        {
            get
            {
                // Cuts at the first space, so "27C080 (1M) swap" gives "27C080"; text with no
                // space is returned whole, and a null ExtendedLabel throws.
                var index = ExtendedLabel.IndexOf(' ');
                return index < 0 ? ExtendedLabel : ExtendedLabel.Substring(0, index);
            }
        }
        public string ExtendedLabel { get; set; }
        public bool Swap { get; set; } // this applies to the 27C080 1M chip only

        public Eprom()
        {
            Swap = false;
        }

        public static List<Eprom> GetList(bool includeSwap = false)
        {
            var list = new List<Eprom>();
            list.Add(new Eprom { ByteLength = 0, ExtendedLabel = "none" });
            list.Add(new Eprom { ByteLength = 0x2000, ExtendedLabel = "2764 (8K)" });
            list.Add(new Eprom { ByteLength = 0x4000, ExtendedLabel = "27C128 (16K)" });
            list.Add(new Eprom { ByteLength = 0x8000, ExtendedLabel = "27C256 (32K)" });
            list.Add(new Eprom { ByteLength = 0x10000, ExtendedLabel = "27C512 (64K)" });
            list.Add(new Eprom { ByteLength = 0x20000, ExtendedLabel = "27C010 (128K)" });
            list.Add(new Eprom { ByteLength = 0x40000, ExtendedLabel = "27C020 (256K)" });
            list.Add(new Eprom { ByteLength = 0x80000, ExtendedLabel = "27C040 (512K)" });
            list.Add(new Eprom { ByteLength = 0x100000, ExtendedLabel = "27C080 (1M)" });

            if (includeSwap)
            {
                list.Add(new Eprom { ByteLength = 0x100000, ExtendedLabel = "27C080 (1M) swap", Swap = true });
            }

            return list;
        }

        public static bool IsPowerOfTwo(ulong x)
        {
            // Clearing the lowest set bit leaves zero only for powers of two, e.g. 0x8000 & 0x7FFF
            // = 0; x = 0 also returns true.
            return (x & (x - 1)) == 0;
        }
    }
}
