/*
 * Wraps the 16-byte iNES header and exposes its fields as typed properties that read and write
 * bits in one internal array. The parameterless constructor builds a zeroed header stamped with
 * iNES.IDENTIFIER, and the buffer constructor copies the first 16 bytes of existing data. Load
 * uses a temporary base instance to read the version bits in byte 7, then returns an iNESHeader10
 * or iNESHeader20 built from the same buffer. Report reads the properties and, for version- or
 * platform-specific lines, casts this to one of those subclasses. The implicit byte[] conversion
 * returns the internal array itself, so writes to it change the header.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace famiROM {

	/// <summary>
	/// Base class for the iNES file header. 
	/// </summary>
	public class iNESHeader {


		/// <summary>
		/// Horizontal and Vertical equal bit 0 of byte 6, and FourScreen equals bit 3's value (8),
		/// so the Mirroring setter can OR any member straight into Flags6.
		/// </summary>
		public enum MirroringOption {
			Horizontal = 0,
			Vertical = 1,
			FourScreen = 8
		}

		/// <summary>
		/// Values match bits 0 and 1 of byte 7, which is how Platform stores them.
		/// </summary>
		public enum PlatformOption {
			NES = 0,
			VsUnisystem = 1,
			Playchoice10 = 2
		}


		#region constants

		public const string VERSION10 = "1.0";
		public const string VERSION20 = "2.0";

		#endregion




		#region properties




		#region properties: header registers 6 through 15

		/// <summary>
		/// Header bytes: index 4 holds PRG pages, 5 holds CHR pages, 6 and 7 hold the flag bits.
		/// Every property below reads or writes this array directly.
		/// </summary>
		protected byte[] _rawdata;

		protected byte Flags6 { get { return _rawdata[6]; } set { _rawdata[6] = value; } }

		protected byte Flags7 { get { return _rawdata[7]; } set { _rawdata[7] = value; } }

		protected byte header8 { get { return _rawdata[8]; } set { _rawdata[8] = value; } }

		protected byte Flags9 { get { return _rawdata[9]; } set { _rawdata[9] = value; } }

		protected byte Flags10 { get { return _rawdata[10]; } set { _rawdata[10] = value; } }

		protected byte header10 { get { return _rawdata[10]; } set { _rawdata[10] = value; } }

		protected byte header11 { get { return _rawdata[11]; } set { _rawdata[11] = value; } }

		protected byte header12 { get { return _rawdata[12]; } set { _rawdata[12] = value; } }

		protected byte header13 { get { return _rawdata[13]; } set { _rawdata[13] = value; } }

		protected byte header14 { get { return _rawdata[14]; } set { _rawdata[14] = value; } }

		protected byte header15 { get { return _rawdata[15]; } set { _rawdata[15] = value; } }
		
		#endregion





		#region rom sizes, in 16kb program/8kb character page units

		/// <summary>
		/// Count of 16 KB PRG units kept in byte 4, so the setter only accepts 0 to 255.
		/// </summary>
		public virtual int PrgRomPages {
			get { return _rawdata[4]; } // default value of 0 (b/c byte default) -> prg with data set to array in paramless ctor
			set {
				if (value > 0x00ff || value < 0) {
					throw new ArgumentOutOfRangeException("PrgRomPages", "value out of range for PRG rom pages: " + value.ToString());
				}
				_rawdata[4] = (byte)value;
			}
		}

		public virtual int ChrRomPages {
			get { return _rawdata[5]; } // default value of 0 (b/c byte default)
			set {
				if (value > 0x00ff || value < 0) {
					throw new ArgumentOutOfRangeException("ChrRomPages", "value out of range for CHR rom pages: " + value.ToString());
				}
				_rawdata[5] = (byte)value;
			}
		}
		#endregion

		#region indicators in header registers 6 and 7
		//	header 6:

		public MirroringOption Mirroring {
			// Bit 3 takes priority over bit 0, so Flags6 0x09 reads as FourScreen and 0x01 as
			// Vertical.
			get {
				if ((Flags6 & (byte)0x08) == 0x08) {
					// Flags 6 bit 3 set high indicates four screen mode
					return MirroringOption.FourScreen;
				} else {
					return (MirroringOption)(Flags6 & 0x01);
				}
			}
			set {
				// The mask clears bits 0 and 3 before the new value is ORed in. For example,
				// setting Vertical on Flags6 0x08 gives 0x01.
				byte clr = (byte)(Convert.ToInt32("11110110", 2));
				Flags6 = (byte)((Flags6 & clr) | (byte)value);
			}
		}

		#region: mapper number

		public virtual int Mapper {
			// & binds tighter than |, so this is (Flags6 >> 4) | (Flags7 & 0xF0). The upper nibble
			// of byte 6 gives the mapper's low nibble and the upper nibble of byte 7 gives its
			// high nibble.
			get { return (Flags6 >> 4) | Flags7 & 0xF0; }
			set {
				if (value > 0xFF || value < 0) {
					throw new ArgumentOutOfRangeException("Mapper", "value out of range for mapper number: " + value.ToString());
				}
				byte lower = Convert.ToByte("00001111", 2);	// all but leftmost 4 bits
				byte upper = Convert.ToByte("11110000", 2);	// all but rightmost 4 bits
				byte clr = lower;
				// The value is split into nibbles. For 0x42, tmp is 0x02 and is shifted into
				// Flags6 bits 4 to 7, tmp2 is 0x40 and is stored in Flags7 bits 4 to 7, and both
				// bytes keep their own lower nibble.
				byte tmp = (byte)(value & lower);	// move mapper to lower
				byte tmp2 = (byte)(value & upper);	// move mapper to upper

				// lower:
				clr = (byte)(Flags6 & lower);
				Flags6 = (byte)(clr | (tmp << 4));
				// upper:
				clr = (byte)(Flags7 & lower);
				Flags7 = (byte)(clr | tmp2);
			}
		}
		#endregion
		#region: battery backup indicator

		/// <summary>
		/// Sets or gets a value indicating whether PRG RAM memory is battery backed.  True indicates battery-backed.
		/// </summary>
		public bool IsBatteryBackup {
			get { return ((Flags6 & (byte)0x02) == 0x02); }
			set {
				byte batteryBit = (value) ? (byte)0x02 : (byte)0x00;	// Flags 6 bit 1
				// Clears only bit 1 before the battery bit is ORed back in.
				byte clr = 253; // byte('11111101')
				Flags6 = (byte)((Flags6 & clr) | batteryBit);
			}
		}
		#endregion
		#region: trainer presence

		// Flags 6 bit bit 2
		public bool IsTrained {
			get { return ((Flags6 & (byte)0x04) == 0x04); }
			set {
				byte trainBit = (value) ? (byte)0x04 : (byte)0x00;
				// Clears only bit 2, leaving the other Flags6 bits alone.
				byte clr = Convert.ToByte("11111011", 2);
				Flags6 = (byte)((Flags6 & clr) | trainBit);
			}
		}
		#endregion


		/// <summary>
		/// Plaform.
		/// </summary>
		public PlatformOption Platform {
			get {
				// Bits 0 and 1 can hold 3, which has no named member, so it comes back as an
				// unnamed PlatformOption value.
				byte tmp = 3; // Flags 7, bit 0 & 1
				return (PlatformOption)(Flags7 & tmp);
			}
			set {
				int tmp = (int)value;
				if (tmp > 0x03 || tmp < 0) {
					throw new ArgumentOutOfRangeException("Platform", "value out of range for platform indicator: " + value.ToString());
				}

				byte clr = Convert.ToByte("11111100", 2);
				Flags7 = (byte)((Flags7 & clr) | (byte)tmp);
			}
		}


		/// <summary>
		/// VersionNumber.
		/// </summary>
		public string Version {
			get {
				// flags 7 bits 2 & 3
				byte tmp = (byte)(Convert.ToByte("00001100", 2));
				// Bits 2 and 3 shifted down: 0 means 1.0 and 2 (Flags7 0x08) means 2.0. A value of
				// 1 or 3 returns "invalid", and Load rejects it.
				switch ((Flags7 & tmp) >> 2) {
					case 0:
						return VERSION10;
					case 2:
						return VERSION20;
					default:
						return "invalid";
				}
			}
			set {
				// Maps each accepted version string to its 2-bit field. The field is shifted left
				// by 2 after bits 2 and 3 are cleared, so "2.0" sets 0x08 in Flags7.
				Dictionary<string, byte> map = new Dictionary<string, byte>() { 
					{ VERSION10, (byte)0x00 },
					{ VERSION20, (byte)0x2 }
				};

				if (!map.ContainsKey(value)) {
					throw new ArgumentException("invalid iNES version");
				}

				byte tmp = map[value];	// flags 7
				byte clr = Convert.ToByte("11110011", 2);
				Flags7 = (byte)((Flags7 & clr) | (tmp << 2));
			}
		}
		#endregion





		#region properties: convenience - to answer questions in name appropriate for iNES spec wiki page

		public int PRGbyteCount {
			// Two pages give 32768 bytes. The setter checks the multiple first, so a negative
			// multiple such as -16384 passes that test and is then rejected by the range check,
			// whose upper bound is 255 × 16384.
			get { return (PrgRomPages * 16 * 1024); }
			set {
				if (value % (16 * 1024) != 0) {
					throw new ArgumentException("invalid PRG byte count: " + value.ToString());
				}
				else if (value < 0 || value > (0xFF * 16 * 1024)) {
					throw new ArgumentOutOfRangeException("PRGbyteCount", "value out of range for PRG byte count: " + value.ToString());
				}
				PrgRomPages = value / (16 * 1024);
			}
		}

		public int CHRbyteCount {
			// One 8 KB CHR page gives 8192 bytes. The setter follows the same checks as
			// PRGbyteCount.
			get { return (ChrRomPages * 8 * 1024); }
			set {
				if (value % (8 * 1024) != 0) {
					throw new ArgumentException("invalid CHR byte count: " + value.ToString());
				}
				else if (value < 0 || value > (0xFF * 8 * 1024)) {
					throw new ArgumentOutOfRangeException("CHRbyteCount", "value out of range for CHR byte count: " + value.ToString());
				}
				ChrRomPages = value / (8 * 1024);
			}
		}

		/// <summary>
		/// Throws NotImplementedException here, and Report reads it in both its 1.0 and 2.0
		/// branches.
		/// </summary>
		public virtual int PrgRamByteCount {
			get {
				throw new NotImplementedException();
			}
		}

		#endregion





		#region tooling for dealing with roms made before iNES v2.0 with extra header content

		/// <summary>
		/// Gets or sets a bool indicating whether the header has an extra 128 bytes of message (pre-iNES 2.0)
		/// </summary>
		public virtual bool HasForeignContent { get; set; }

		#endregion
		#endregion





		#region constructors

		/// <summary>
		/// Set to true by the parameterless constructor and false when the header is built from a
		/// buffer.
		/// </summary>
		private bool _isNew = true;

		/// <summary>
		/// Initializes a new instance of the <see cref="famiROM.iNESHeader"/> class.
		/// </summary>
		public iNESHeader() {
			_isNew = true;

			HasForeignContent = false;
			_rawdata = new byte[16];
			for (int i = 0; i < _rawdata.Length; i++) {
				_rawdata[i] = (byte)0x00;
			}
			// Writes the identifier at index 0. Every other byte stays zero, which reads as
			// version 1.0, mapper 0, horizontal mirroring and zero ROM pages.
			iNES.IDENTIFIER.CopyTo(_rawdata, 0);
		}


		public iNESHeader(byte[] buffer) {
			_isNew = false;
			HasForeignContent = false;

			// Copies only indices 0 to 15 into a new array, so the buffer needs at least 16
			// elements, and later changes to the buffer do not affect this header.
			_rawdata = new byte[16];
			for (int i  = 0; i < 16; i++) {
				_rawdata[i] = buffer[i];
			}
		}
		#endregion





		#region virtual/implemented methods

		/// <summary>
		/// The base returns null.
		/// </summary>
		public virtual string RunForeignContentCheck() { return null; }


		/// <summary>
		/// Reports the header contents.
		/// </summary>
		/// <returns>>a string with information about the header of this nes file</returns>
		public virtual string Report() {
			// 1024 serves both to turn bytes into KB and to turn kilobits into megabits, and
			// decimal keeps fractional results.
			decimal division = 1024;
			iNESHeaderReport report = new iNESHeaderReport();

			StringBuilder builder = new StringBuilder();
			builder.Append("iNES ver.: ");
			builder.Append(this.Version);
			builder.AppendLine();

			report.Version = this.Version;

			builder.AppendFormat(" platform: {0}", Platform);
			report.Platform = Platform.ToString();
			builder.AppendLine();

			// The VS PPU and mode lines appear only for a 2.0 header on VsUnisystem, read through
			// an iNESHeader20 cast.
			if (Platform == PlatformOption.VsUnisystem && Version == VERSION20) {
				builder.AppendFormat("VS. PPU: {0}", ((iNESHeader20)this).VsPPU);
				builder.AppendLine();

				builder.AppendFormat("VS. Mode: {0}", ((iNESHeader20)this).VsMode);
				builder.AppendLine();
			}

			builder.AppendFormat("   mapper: {0}", Mapper);
			builder.AppendLine();
			builder.AppendFormat("mirroring: {0}", Mirroring);
			builder.AppendLine();

			// prg info
			decimal prgKB = PRGbyteCount / division;
			// Multiplying by 8 turns KB into kilobits. For example, 256 KB of PRG gives 2048 kb,
			// which reaches 1024 and is shown as 2 mb.
			decimal prgKb = prgKB * 8;
			// chr info
			decimal chrKB = CHRbyteCount / division;
			decimal chrKb = chrKB * 8;

			string prgM = "k";	// KiloBits
			string chrM = "k";
			if (prgKb >= division) {
				prgKb /= division;
				prgM = "m";	// MegaBits
			}
			if (chrKb >= division) {
				chrKb /= division;
				chrM = "m";
			}

			builder.AppendLine(string.Format(" prg size: {0}KB ({1}{2}b)", prgKB, prgKb, prgM));
			builder.AppendLine(string.Format(" chr size: {0}KB ({1}{2}b)", chrKB, chrKb, chrM));

			if (Version == VERSION10) {
				builder.Append("  prg ram: ");
				// A positive RAM count is printed with its unit count. Otherwise a set battery bit
				// implies 8 KB, and with neither the line says not specified.
				if (PrgRamByteCount > 0) {
					builder.AppendFormat("{0}KB ({1} units specified)", PrgRamByteCount / 1024, ((iNESHeader10)this).PRGRamUnits);
				}
				else if (IsBatteryBackup) {
					// when there is an ambiguity between whether a unit indicated volatile wram or battery
					// backed wram, ambiguation is resolved in favor of volatile - but battery must flush out
					// to at least one wram page.
					// ** iNESV2 refines this so that the unit being battery-backed is explicit.
					builder.Append("8KB implied");
				}
				else {
					builder.Append("not specified");
				}
				builder.AppendLine();
			}
			else if (Version == VERSION20) {
				// For 2.0 the PRG RAM and CHR RAM totals are each split into volatile and
				// battery-backed parts, all converted to KB by integer division.
				builder.AppendFormat("  prg ram: {0}KB ", PrgRamByteCount / 1024);
				builder.AppendFormat("({0}KB wram, {1}KB battery save)", ((iNESHeader20)this).PrgRamNoBatteryByteCount / 1024, ((iNESHeader20)this).PrgRamWithBatteryByteCount / 1024);
				builder.AppendLine();
				builder.AppendFormat("  chr ram: {0}KB ", ((iNESHeader20)this).VRamByteCount / 1024);
				builder.AppendFormat("({0}KB vram, {1}KB battery save)", ((iNESHeader20)this).VRamNoBatteryByteCount / 1024, ((iNESHeader20)this).VRamWithBatteryByteCount / 1024);
				builder.AppendLine();
			}
			else {
				builder.Append("unknown iNES version - can't determine ram");
				builder.AppendLine();
			}

			builder.AppendFormat("  battery: {0}", (IsBatteryBackup) ? "yes" : "no");
			builder.AppendLine();

			builder.AppendFormat("  trained: {0}", (IsTrained) ? "yes" : "no");
			builder.AppendLine();

			if (Version == VERSION10) {
				// The TV system is printed only for 1.0 headers, with NTSC marked as the default.
				builder.AppendFormat("TV system: {0}", ((iNESHeader10)this).Flags9TvSystem);
				if (((iNESHeader10)this).Flags9TvSystem == iNESHeader10.Flags9TvSystemType.NTSC) {
					builder.Append(" (default)");
				}
				builder.AppendLine();
			}

			return builder.ToString();
		}
		#endregion




		#region static and conversions

		/// <summary>
		/// A throwaway base header decodes the version bits. A version field of 1 or 3 reads as
		/// "invalid" and raises ArgumentException.
		/// </summary>
		internal static iNESHeader Load(byte[] buffer) {
			iNESHeader header = new iNESHeader(buffer);
			if (header.Version == VERSION10) {
				return new iNESHeader10(buffer);
			}
			else if (header.Version == VERSION20) {
				return new iNESHeader20(buffer);
			}
			else {
				throw new ArgumentException("invalid header bytes");
			}
		}

		/// <summary>
		/// Returns the live internal array, not a copy.
		/// </summary>
		public static implicit operator byte[](iNESHeader header) {
			return header._rawdata;
		}
		#endregion

	}
}
