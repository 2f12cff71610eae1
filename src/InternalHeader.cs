/*
 * Decodes a 32-byte block copied from the end of a PRG image: a 16-byte title area, big-endian PRG
 * and CHR checksums, a packed size byte, mapper, maker and a header checksum byte. Properties read
 * straight from that private copy. The Calculate methods recompute checksums to compare with the
 * stored ones, and Report and Print render the block as text.
 */
using System;
using System.Linq;
using System.Text;

namespace famiROM
{
	public class InternalHeader
	{
		public const int HEADER_SIZE = 32;

		private byte[] _data;

		public string RawTitle
		{
			get
			{
				var sb = new StringBuilder();
				for (int i = 0; i < 0x10; i++)
				{
					byte b = _data[i];
					char c = '.';
					if (IsPrintable(b))
					{
						c = (char)b;
					}
					sb.Append(c);
				}
				return sb.ToString();
			}
		}

		public string IndicatedTitle
		{
			get
			{
				if (RealTitleLength < 0 || RealTitleLength > 0x10)
				{
					return string.Empty;
				}

				var sb = new StringBuilder();
				// The title is right-aligned. A length byte of 4 makes RealTitleLength 5 and start
				// 11, so bytes 11 to 15 are returned; lengths over 16 give an empty string.
				int start = 0x10 - RealTitleLength;
				for (int i = start; i < 0x10; i++)
				{
					byte b = _data[i];
					char c = '.';
					if (IsPrintable(b))
					{
						c = (char)b;
					}
					sb.Append(c);
				}
				return sb.ToString();
			}
		}

		public int PRGChecksumProper
		{
			get
			{
				// High byte first: stored bytes 0x12, 0x34 give 0x1234, while the ByteSwapped twin
				// gives 0x3412.
				return _data[0x10] * 256 + _data[0x11];
			}
		}

		public int PRGChecksumByteSwapped
		{
			get
			{
				return _data[0x11] * 256 + _data[0x10];
			}
		}

		public int CHRChecksumProper
		{
			get
			{
				return _data[0x12] * 256 + _data[0x13];
			}
		}

		public int CHRChecksumByteSwapped
		{
			get
			{
				return _data[0x13] * 256 + _data[0x12];
			}
		}

		public int UnknownUnusedCartSize
		{
			get
			{
				return _data[0x14];
			}
		}

		public int PrgSize
		{
			get
			{
				// Bits 4 to 6 of byte 0x14, while ChrSize takes the low nibble, so 0x53 gives 5
				// and 3.
				return (7 & (_data[0x14] >> 4));
			}
		}

		public int ChrSize
		{
			get
			{
				return _data[0x14] & 0xF;
			}
		}

		public int Mapper
		{
			get
			{
				return _data[0x15];
			}
		}

		public int Unknown2
		{
			get
			{
				return _data[0x16];
			}
		}

		public int TitleLength
		{
			get
			{
				return _data[0x17];
			}
		}

		public int RealTitleLength
		{
			get
			{
				return TitleLength + 1;
			}
		}

		public int Maker
		{
			get
			{
				return _data[0x18];
			}
		}

		public int HeaderChecksum
		{
			get
			{
				return _data[0x19];
			}
		}

		public InternalHeader()
		{
			_data = new byte[HEADER_SIZE];
		}

		public InternalHeader(byte[] buffer)
		{
			_data = new byte[HEADER_SIZE];
			// Keeps the last 32 bytes of buffer, which must hold at least that many.
			Array.Copy(buffer, buffer.Length - HEADER_SIZE, _data, 0, HEADER_SIZE);
		}

		public byte CalculateHeaderChecksum()
		{
			byte checksum = 0;
			// Byte arithmetic wraps, and the negation below makes sum plus result 0 mod 256. A sum
			// of 0x30 gives 0xD0, and a sum of 0 gives 0x00.
			for (int i = 0x12; i <= 0x18; i++)
			{
				checksum += _data[i];
			}

			checksum = (byte)(0x100 - checksum);

			return checksum;
		}

		public int CalculatePrgChecksum(Byte[] prgData)
		{
			int sum = 0;
			int n = 0;
			int byte_count = prgData.Length;
			for (int i = n; i < byte_count; i++)
			{
				sum += prgData[i];
			}
			// Removes the bytes at length-16 and length-15, which are offsets 0x10 and 0x11 of the
			// trailing header, so the stored PRG checksum is left out of its own sum.
			sum -= prgData[byte_count - 16];
			sum -= prgData[byte_count - 15];
			sum = sum % 65536;
			return sum;
		}

		public string PrgChecksumReport(Byte[] prgData)
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendFormat("full ({1}): {0:X4}\n", CalculatePrgChecksum(prgData), prgData.Length / 1024);

			byte[] buf = new byte[32768];

			//32K, left out for a PRG with no last 32K
			if (prgData.Length >= buf.Length)
			{
				// Uses the trailing 32 KiB, so the same header bytes are still the ones excluded.
				Array.Copy(prgData, prgData.Length - buf.Length, buf, 0, buf.Length);
				sb.AppendFormat("32K: {0:X4}\n", CalculatePrgChecksum(buf));
			}

			//last 16
			buf = new byte[16384];
			// Taken unconditionally, so prgData needs at least 16384 bytes.
			Array.Copy(prgData, prgData.Length -buf.Length, buf, 0, buf.Length);
			sb.AppendFormat("last 16: {0:X4}\n", CalculatePrgChecksum(buf));

			return sb.ToString();
		}

		public string Print()
		{
			StringBuilder sb = new StringBuilder();

			StringBuilder hex = new StringBuilder();
			StringBuilder chars = new StringBuilder();
			for (int i = 0; i < _data.Length; i++)
			{
				// Splits the dump into two rows of 16, each hex column followed by its printable
				// characters.
				if (i == 0x10)
				{
					sb.Append(hex);
					sb.Append(' ');
					sb.Append(chars);
					sb.AppendLine();

					hex = new StringBuilder();
					chars = new StringBuilder();
				}
				byte b = this._data[i];
				char c = '.';
				if (IsPrintable(b))
				{
					c = (char)b;
				}
				hex.Append(b.ToString("X2"));
				hex.Append(' ');
				chars.Append(c);
			}
			sb.Append(hex);
			sb.Append(' ');
			sb.Append(chars);
			return sb.ToString();
		}

		public string Report()
		{
			StringBuilder sb = new StringBuilder();

			sb.AppendFormat("raw title: {0}", RawTitle);
			sb.AppendLine();
			sb.AppendFormat("title: {0}", IndicatedTitle);
			sb.AppendLine();
			sb.AppendFormat("prg chksum: {0:X4}", PRGChecksumProper);
			sb.AppendLine();
			sb.AppendFormat("chr chksum: {0:X4}", CHRChecksumProper);
			sb.AppendLine();
			sb.AppendFormat("prg: {0:x2}", PrgSize);
			sb.AppendLine();
			sb.AppendFormat("chr: {0:x2}", ChrSize);
			sb.AppendLine();
			sb.AppendFormat("mapper: {0}", Mapper);
			sb.AppendLine();
			sb.AppendFormat("maker: {0}", Maker);
			sb.AppendLine();
			sb.AppendFormat("header checksum: {0:X2}", HeaderChecksum);
			sb.AppendLine();
			sb.AppendFormat("calc header checksum: {0:X2}", CalculateHeaderChecksum());
			sb.AppendLine();

			return sb.ToString();
		}

		private bool IsPrintable(byte b)
		{
			//printable ascii
			if (b < 0x20)
			{
				return false;
			}
			if (b > 0x7E)
			{
				return false;
			}

			return true;
		}
	}
}
