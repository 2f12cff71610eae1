/*
 * Reads and writes the iNES 1.0 fields kept by the base class in header8, Flags9 and Flags10: a
 * PRG RAM unit count, TV-system bits and two Flags10 flags. Each setter masks out only its own
 * bits before ORing in the new value. Report appends any warning from RunForeignContentCheck,
 * which looks for a signature or nonzero data in header bytes 11–15.
 */
using System;

namespace famiROM
{
    public class iNESHeader10 : iNESHeader
    {
        public int PRGRamUnits
        {
            get
            {
                return header8;
            }
            set
            {
                if (value > byte.MaxValue || value < 0)
                {
                    throw new ArgumentOutOfRangeException("PRGRamUnits", "value out of range for PRG RAM units: " + value.ToString());
                }
                // The range check limits value to 0–255; PrgRamByteCount multiplies this count by
                // 8 KiB, e.g. 2 units give 16384 bytes.
                header8 = (byte)(value & 0x00ff);
            }
        }

        public enum Flags9TvSystemType
        {
            NTSC,
            PAL
        }

        public Flags9TvSystemType Flags9TvSystem
        {
            get
            {
                var b = (byte)0x01;
                int result = Flags9 & b;
                // Only bit 0 is read: 0 gives NTSC, 1 gives PAL, whatever the other bits hold.
                return (Flags9TvSystemType)result;
            }
            set
            {
                var p = (int)value;
                if (p > 1 || p < 0)
                {
                    throw new ArgumentOutOfRangeException("Flags9TvSystem", "value out of range for flags 9 tv system: " + p.ToString());
                }

                int flags3 = 0x01 & p;
                // Clears bit 0 only, keeping bits 1–7 of Flags9, before ORing in the new bit.
                var mask = Convert.ToInt32("11111110", 2);

                var temp = Flags9 & mask;
                Flags9 = (byte)(temp | flags3);
            }
        }

        public enum Flags10TvSystemType
        {
            NTSC = 0x00,
            PAL = 0x02,
            DUAL = 0x01 // either of the above two can be used
        }

        public Flags10TvSystemType Flags10TvSystem
        {
            get
            {
                // dual type has 0x01 set, so it must be checked
                // before masking with 0x03
                if ((Flags10 & 0x01) == 0x01)
                {
                    return Flags10TvSystemType.DUAL;
                }

                // Reached only with bit 0 clear, so the masked result is 0 (NTSC) or 2 (PAL); e.g.
                // Flags10 0x13 is DUAL and 0x12 is PAL.
                var resultmask = (byte)0x03;
                int result = Flags10 & resultmask;
                return (Flags10TvSystemType)result;
            }
            set
            {
                var p = (int)value;
                // Accepts 0–3 although the enum defines only 0–2; a cast 3 sets both low bits and
                // reads back as DUAL.
                if (p > 3 || p < 0)
                {
                    throw new ArgumentOutOfRangeException("Flags10TvSystem", "value out of range for flags 10 tv system: " + p.ToString());
                }

                int flags3 = 0x03 & p;
                var mask = Convert.ToInt32("11111100", 2);

                var temp = Flags10 & mask;
                Flags10 = (byte)(temp | flags3);
            }
        }

        public bool Flags10SRAMat6000notPresent
        {
            get
            {
                // Bit 4 (0x10) of Flags10; the setter clears just that bit with 11101111 and ORs
                // in 0x10 or 0.
                var result = (byte)(0x10 & Flags10) > 0;
                return result;
            }
            set
            {
                var p = value ? (int)0x10 : (int)0x00;
                var mask = Convert.ToInt32("11101111", 2);

                var temp = Flags10 & mask;
                Flags10 = (byte)(temp | p);
            }
        }

        public bool Flags10HasBusConflicts
        {
            get
            {
                // Bit 5 (0x20) of Flags10, updated the same way.
                var result = (byte)(0x20 & Flags10) > 0;
                return result;
            }
            set
            {
                var p = value ? (int)0x20 : (int)0x00;
                var mask = Convert.ToInt32("11011111", 2);

                var temp = Flags10 & mask;
                Flags10 = (byte)(temp | p);
            }
        }

        public override int PrgRamByteCount
        {
            get
            {
                return PRGRamUnits * 8 * 1024;
            }
        }

        public iNESHeader10()
        {
            Version = VERSION10;
        }

        public iNESHeader10(byte[] buffer) : base(buffer) { }

        public override string RunForeignContentCheck()
        {
            // Bytes 7–15 are decoded as ASCII; a match sets HasForeignContent and returns at once,
            // skipping the byte 11–15 dump.
            if (System.Text.Encoding.ASCII.GetString(_rawdata, 7, 9) == "DiskDude!")
            {
                HasForeignContent = true;
                return "DiskDude! found in header";
            }

            var sb = new System.Text.StringBuilder();
            sb.Append("data in bytes 11-15, potential problems ");
            sb.AppendLine();
            for (var i = 11; i <= 15; i++)
            {
                if (_rawdata[i] != 0)
                {
                    // HasForeignContent is only ever set here, never cleared, so a true value left
                    // by an earlier call also makes the method return the dump.
                    HasForeignContent = true;
                }

                sb.Append("0x");
                // "X" adds no padding, so bytes 0, 0, 0, 0, 0x1A print as "0x0 0x0 0x0 0x0 0x1A ".
                sb.Append(_rawdata[i].ToString("X"));
                sb.Append(" ");
            }

            var content = HasForeignContent ? sb.ToString() : null;

            return content;
        }

        public override string Report()
        {
            var sb = new System.Text.StringBuilder();
            sb.Append(base.Report());

            // Running the check here may set HasForeignContent as a side effect of building the
            // report.
            var content = RunForeignContentCheck();
            if (content != null)
            {
                sb.AppendLine("*** warning ***");
                sb.AppendLine(content);
            }

            return sb.ToString();
        }
    }
}
