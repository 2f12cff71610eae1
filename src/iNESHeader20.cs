/*
 * Adds the iNES 2.0 fields to the base header by reading and writing bit fields in header8 to
 * header15 and Flags9: twelve-bit mapper and ROM page counts split between a base byte and a
 * nibble, a submapper, four RAM sizes stored as 4-bit indicators, TV-system bits, Vs. PPU and mode
 * nibbles, and two bytes that must be zero. Setters reject out-of-range values, clear only their
 * own bits and OR in the new ones, so fields sharing a byte can be set in any order. The two
 * static lookups convert between an indicator and a byte count.
 */
using System;
using System.Collections.Generic;

namespace famiROM
{
    /*
     * header10 corresponds to iNES 2.0 PRG RAM
     * header11 corresponds to iNES 2.0 CHR RAM
     */
    public class iNESHeader20 : iNESHeader
    {
        // PPU indicator for Vs. Unisystem games
        public enum VsPPUOption
        {
            /// <summary>
            /// Values 0x00–0x0C fit the low nibble of header13; the VsPPU setter rejects 13–15 even
            /// though the nibble could hold them.
            /// </summary>
            RP2C03B = 0x00,
            RP2C03G = 0x01,
            RP2C04_0001 = 0x02,
            RP2C04_0002 = 0x03,
            RP2C04_0003 = 0x04,
            RP2C04_0004 = 0x05,
            RC2C03B = 0x06,
            RC2C03C = 0x07,
            RC2C05_01 = 0x08,
            RC2C05_02 = 0x09,
            RC2C05_03 = 0x0A,
            RC2C05_04 = 0x0B,
            RC2C05_05 = 0x0C
        };

        // Palette indicator for Vs. Unisystem games
        public enum VsModeOption
        {
            /// <summary>
            /// Stored in the high nibble of header13; only 0–3 pass the VsMode setter.
            /// </summary>
            Normal = 0,
            RBIBaseball = 1,
            TKOBoxing = 2,
            SuperXevious = 3
        }

        public enum TvSystemOption
        {
            NTSC = 0x00,
            PAL = 0x01
        }

        public override int Mapper
        {
            get
            {
                // Bits 8–11 of the mapper sit in the low nibble of header8 above the base class's
                // low byte, e.g. a low nibble of 1 and base.Mapper 0x23 give 0x123.
                var lobits = Nibble.lower(header8);
                return (lobits << 8) | base.Mapper;
            }
            set
            {
                if (value > 0x0fff || value < 0x0000)
                {
                    throw new ArgumentOutOfRangeException("Mapper", "value out of range for mapper number: " + value.ToString());
                }

                // The low byte goes to the base class; the range 0–0xFFF fits exactly into those 8
                // bits plus the 4-bit nibble.
                base.Mapper = value & 0xff;
                var hibits = (byte)((value >> 8) & 0xf);
                // Keeps header8's high nibble, where Submapper lives, and replaces only the low
                // nibble.
                header8 = (byte)((header8 & 0xf0) | hibits);
            }
        }

        public int Submapper
        {
            get
            {
                // The upper nibble is shifted down, e.g. header8 0x51 gives submapper 5 while the
                // 1 feeds Mapper.
                var result = (Nibble.upper(header8) >> 4);
                return result;
            }
            set
            {
                if (value > 0x0f || value < 0x00)
                {
                    throw new ArgumentOutOfRangeException("Submapper", "value out of range for submapper number: " + value.ToString());
                }

                var s = (byte)((value & 0xf) << 4);
                // Keeps the mapper's high bits in the low nibble.
                header8 = (byte)((header8 & 0x0f) | s);
            }
        }

        public override int PrgRomPages
        {
            get
            {
                var hibits = Nibble.lower(Flags9) << 8;
                // The low nibble of Flags9 supplies bits 8–11: Flags9 0x21 with a base count of
                // 0x40 reads as 0x140.
                return hibits | base.PrgRomPages;
            }
            set
            {
                if (value > 0x0fff || value < 0x0000)
                {
                    throw new ArgumentOutOfRangeException("PrgRomPages", "value out of range for PRG rom pages: " + value.ToString());
                }

                var lobits = (byte)(value & 0xff);
                var hibits = (byte)((value >> 8) & 0xf);
                var rmask = (byte)0xf0;

                base.PrgRomPages = lobits;
                // e.g. 0x1FF stores 0xFF in the base and 1 in Flags9's low nibble, leaving the CHR
                // high bits above it untouched.
                Flags9 = (byte)((Flags9 & rmask) | hibits);
            }
        }

        public override int ChrRomPages
        {
            get
            {
                var hibits = Nibble.upper(Flags9) << 4;
                // Flags9's high nibble shifted by 4 lands on bits 8–11, e.g. Flags9 0x21 with a
                // base count of 0x40 reads as 0x240.
                return hibits | base.ChrRomPages;
            }
            set
            {
                if (value > 0x0fff || value < 0x0000)
                {
                    throw new ArgumentOutOfRangeException("ChrRomPages", "value out of range for CHR rom pages: " + value.ToString());
                }

                var lobits = (byte)(value & 0xff);
                var hibits = (byte)(value >> 8 & 0xf);
                var rmask = (byte)0x0f;

                base.ChrRomPages = lobits;
                // Shift binds tighter than & and |, so this is (Flags9 & 0x0F) | (hibits << 4),
                // keeping the PRG high bits.
                Flags9 = (byte)(Flags9 & rmask | hibits << 4);
            }
        }

        public int PrgRamWithBatteryByteCount
        {
            get
            {
                // The high nibble of header10 indexes battery-backed PRG RAM; indicator 15 has no
                // table entry, so reading it throws.
                var index = Nibble.upper(header10) >> 4;
                var bytes = LookupRamByteCount(index);

                if (bytes == -1)
                {
                    throw new Exception("invalid ram indicator");
                }

                return bytes;
            }
            set
            {
                var index = LookupRamIndicator(value);

                if (index == -1)
                {
                    throw new ArgumentException("invalid ram byte count");
                }

                header10 = (byte)(Nibble.lower(header10) | index << 4);
                // Recomputed from both battery fields after every change, so it also reads
                // header11 and throws if that nibble is 15.
                IsBatteryBackup = PrgRamWithBatteryByteCount != 0 || VRamWithBatteryByteCount != 0;
            }
        }

        public int PrgRamNoBatteryByteCount
        {
            get
            {
                // The low nibble of header10 holds RAM without battery; this setter leaves
                // IsBatteryBackup alone.
                int index = Nibble.lower(header10);
                var bytes = LookupRamByteCount(index);

                if (bytes == -1)
                {
                    throw new Exception("invalid ram indicator");
                }

                return bytes;
            }
            set
            {
                int index = LookupRamIndicator(value);

                if (index == -1)
                {
                    throw new ArgumentException("invalid ram byte count");
                }

                // Keeps the battery-backed indicator in the high nibble.
                header10 = (byte)(Nibble.upper(header10) | index);
            }
        }

        public int VRamWithBatteryByteCount
        {
            get
            {
                // header11 mirrors header10's layout for video RAM: high nibble battery-backed,
                // low nibble not.
                var index = Nibble.upper(header11) >> 4;
                var bytes = LookupRamByteCount(index);

                if (bytes == -1)
                {
                    throw new Exception("invalid vram indicator");
                }

                return bytes;
            }
            set
            {
                var index = LookupRamIndicator(value);

                if (index == -1)
                {
                    throw new ArgumentException("invalid vram byte count");
                }

                header11 = (byte)(Nibble.lower(header11) | index << 4);
                IsBatteryBackup = PrgRamWithBatteryByteCount != 0 || VRamWithBatteryByteCount != 0;
            }
        }

        public int VRamNoBatteryByteCount
        {
            get
            {
                var index = Nibble.lower(header11);
                var bytes = LookupRamByteCount(index);

                if (bytes == -1)
                {
                    throw new Exception("invalid vram indicator");
                }

                return bytes;
            }
            set
            {
                var index = LookupRamIndicator(value);

                if (index == -1)
                {
                    throw new ArgumentException("invalid vram byte count");
                }

                header11 = (byte)(Nibble.upper(header11) | index);
            }
        }

        public TvSystemOption TvSystem
        {
            get
            {
                return (TvSystemOption)Nibble.bitsat(header12, "00000001");
            }
            set
            {
                var intv = (int)value;
                if (intv > 1 || intv < 0)
                {
                    throw new ArgumentOutOfRangeException("TvSystem", "value out of range for tv system: " + value.ToString());
                }

                var v = Nibble.bitsat(intv, "00000001");
                // Clears bit 0 through the 11111110 pattern and ORs in the new value, leaving
                // DualTvSystemSupport in bit 1 intact.
                header12 = (byte)(Nibble.bitsat(header12, "11111110") | v);
            }
        }

        public bool DualTvSystemSupport
        {
            get
            {
                // Bit 1 of header12, shifted down so a set bit reads as true.
                var bit = Nibble.bitsat(header12, "00000010") >> 1;
                return bit == 1;
            }
            set
            {
                var v = (byte)(value ? 2 : 0);
                header12 = (byte)(Nibble.bitsat(header12, "11111101") | v);
            }
        }

        public VsPPUOption VsPPU
        {
            get
            {
                var result = Nibble.lower(header13);
                return (VsPPUOption)result;
            }
            set
            {
                int v = (int)value;
                if (v < 0 || v > 15)
                {
                    throw new ArgumentOutOfRangeException("VsPPU", "value out of range for Vs PPU: " + v.ToString());
                }
                else if (v > 12)
                {
                    // 13–15 fit the nibble but have no enum member, so they are rejected with a
                    // plain Exception rather than the range exception.
                    throw new Exception(String.Format("value {0} not defined for VsPPU", v));
                }
                var lob = Nibble.lower(v);
                header13 = (byte)(Nibble.upper(header13) | lob);
            }
        }

        public VsModeOption VsMode
        {
            get
            {
                var result = Nibble.upper(header13) >> 4;
                // An upper nibble of 4–15 still casts to VsModeOption even though no member names
                // it.
                return (VsModeOption)result;
            }
            set
            {
                int v = (int)value;
                if (v < 0 || v > 15)
                {
                    throw new ArgumentOutOfRangeException("VsMode", "value out of range for Vs Mode: " + v.ToString());
                }
                else if (v > 3)
                {
                    throw new ArgumentException(String.Format("value {0} not defined for VsMode", v));
                }

                var lob = Nibble.lower((int)value);
                // Writes the mode into the high nibble while keeping the PPU value in the low
                // nibble.
                header13 = (byte)(Nibble.lower(header13) | lob << 4);
            }
        }

        public int Byte14
        {
            get
            {
                return header14;
            }
            set
            {
                // Only zero is accepted, though the getter returns whatever the loaded header
                // held.
                if (value != 0) { throw new ArgumentException("invalid value for byte 14"); }
                header14 = (byte)value;
            }
        }

        public int Byte15
        {
            get
            {
                return header15;
            }
            set
            {
                if (value != 0) { throw new ArgumentException("invalid value for byte 15"); }
                header15 = (byte)value;
            }
        }

        public override int PrgRamByteCount
        {
            get
            {
                // Sum of both PRG RAM fields, e.g. header10 0x70 gives 8192 + 0 = 8192 bytes.
                return PrgRamNoBatteryByteCount + PrgRamWithBatteryByteCount;
            }
        }

        public int VRamByteCount
        {
            get
            {
                // Same sum for video RAM, taken from header11.
                return VRamNoBatteryByteCount + VRamWithBatteryByteCount;
            }
        }

        public iNESHeader20()
        {
            Version = VERSION20;
        }

        public iNESHeader20(byte[] buffer) : base(buffer) { }

        public static int LookupRamByteCount(int indicator)
        {
            // Indicator n maps to 64 << n bytes for 1–14 (1 gives 128, 7 gives 8192, 14 gives 1
            // MiB) and 0 maps to none; anything else, including 15, returns -1. The table is
            // rebuilt on every call.
            var dictionary = new Dictionary<int, int>();
            dictionary.Add(0x00, 0x0000);
            dictionary.Add(0x01, 0x0080);
            dictionary.Add(0x02, 0x0100);
            dictionary.Add(0x03, 0x0200);
            dictionary.Add(0x04, 0x0400);
            dictionary.Add(0x05, 0x0800);
            dictionary.Add(0x06, 0x1000);
            dictionary.Add(0x07, 0x2000);
            dictionary.Add(0x08, 0x4000);
            dictionary.Add(0x09, 0x8000);
            dictionary.Add(0x0A, 0x10000);
            dictionary.Add(0x0B, 0x20000);
            dictionary.Add(0x0C, 0x40000);
            dictionary.Add(0x0D, 0x80000);
            dictionary.Add(0x0E, 0x100000);

            if (dictionary.ContainsKey(indicator))
            {
                return dictionary[indicator];
            }

            return -1;
        }

        public static int LookupRamIndicator(int byteCount)
        {
            // Exact inverse of LookupRamByteCount: only 0 and the fourteen powers of two from 128
            // to 1 MiB map to an indicator, so 3000 returns -1 and the property setters throw.
            var dictionary = new Dictionary<int, int>();
            dictionary.Add(0x0000, 0x00);
            dictionary.Add(0x0080, 0x01);
            dictionary.Add(0x0100, 0x02);
            dictionary.Add(0x0200, 0x03);
            dictionary.Add(0x0400, 0x04);
            dictionary.Add(0x0800, 0x05);
            dictionary.Add(0x1000, 0x06);
            dictionary.Add(0x2000, 0x07);
            dictionary.Add(0x4000, 0x08);
            dictionary.Add(0x8000, 0x09);
            dictionary.Add(0x10000, 0x0A);
            dictionary.Add(0x20000, 0x0B);
            dictionary.Add(0x40000, 0x0C);
            dictionary.Add(0x80000, 0x0D);
            dictionary.Add(0x100000, 0x0E);

            if (dictionary.ContainsKey(byteCount))
            {
                return dictionary[byteCount];
            }

            return -1;
        }
    }
}
