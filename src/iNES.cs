/*
 * Loads an iNES file, slices it into trainer, PRG, CHR, hint and title sections, and writes those
 * sections back out as separate chip images. LoadRom must run first: it sets Filename, Header and
 * the byte arrays that Report, GuessBoard and both Split overloads read. It ends by decoding an
 * InternalHeader from the tail of the PRG data. Report combines the header's own report with a
 * board guess from the PCB list and CRC32 values of each part. The Split overloads name output
 * files after the source file and write them beside it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

using BA = System.Collections.BitArray;


namespace famiROM
{
	public class iNES : ROM
	{
		public const int HEADER_LENGTH = 16;
		public const int TRAINER_LENGTH = 512;
		public const int PC10HINT_LENGTH = 8192; // 2KiB repeated 4 times
		public const int TITLE_LENGTH = 128;
		public static readonly byte[] IDENTIFIER = new byte[] { 0x4E, 0x45, 0x53, 0x1a };//NES + msdos eof

		private string _crc;
		private string _dataCrc;

		/// <summary>
		/// A value of -1 marks a section as absent; LoadRom turns each non-negative start into a
		/// copied array.
		/// </summary>
		private long _trainerStart = -1;
		private long _prgStart = -1;
		private long _chrStart = -1;
		private long _pc10HintStart = -1;
		private long _titleStart = -1;

		public override string Filename { get; set; }
		public bool IsNew { get; set; }


		public iNESHeader Header { get; set; }

		public byte[] PRGrom { get; set; }
		public byte[] CHRrom { get; set; }
		public byte[] TrainerRom { get; set; }
		public byte[] PC10hintRom { get; set; }

		public byte[] EmbeddedTitleData { get; set; }

		public override ROMFormat Format
		{
			get { return ROMFormat.iNES; }
		}

		public override int PRGbyteCount
		{
			get { return Header.PRGbyteCount; }
		}

		public override int CHRbyteCount
		{
			get { return Header.CHRbyteCount; }
		}

		public string EmbeddedTitle
		{
			get
			{
				string encoded = null;
				if (EmbeddedTitleData != null && EmbeddedTitleData.Length > 0)
				{
					// Always decodes exactly TITLE_LENGTH bytes and drops trailing NUL padding;
					// null means no title was found.
					encoded = Encoding.ASCII.GetString(EmbeddedTitleData, 0, iNES.TITLE_LENGTH);
				}
				if (encoded != null)
				{
					return encoded.TrimEnd('\0');
				}
				return null;
			}
		}

		public iNES()
		{
			IsNew = true;
			Header = new iNESHeader();
		}

		/// <summary>
		/// Only "1.0" and "2.0" are accepted; any other string, including null, throws.
		/// </summary>
		public iNES(String version)
		{
			IsNew = true;
			if (version == "1.0")
			{
				Header = new iNESHeader10();
			}
			else if (version == "2.0")
			{
				Header = new iNESHeader20();
			}
			else
			{
				throw new ArgumentException("unknown iNES version specified", "version");
			}
		}

		public override void LoadRom(string rompath)
		{
			Filename = Path.GetFullPath(rompath);
			IsNew = false;
			// Clears the optional sections so that loading a second file into the same object
			// keeps no leftovers from the first; the PRG and CHR starts are always reassigned
			// below.
			_trainerStart = _pc10HintStart = _titleStart = -1;
			TrainerRom = PC10hintRom = EmbeddedTitleData = null;

			Byte[] buffer = File.ReadAllBytes(rompath);
			FileContent = buffer;
			if (buffer.Length < HEADER_LENGTH)
			{
				throw new ArgumentException("file too short.");
			}

			if (!Validate(buffer))
			{
				throw new ArgumentException("invalid header - no iNES signature");
			}

			// The file CRC covers every byte. The data CRC skips the 16-byte header, which the
			// length check above guarantees exists.
			_crc = Crc32.ToString(buffer);
			_dataCrc = CalcDataCrc(buffer);

			this.Header = iNESHeader.Load(buffer);

			// Walks the layout in order: header, optional trainer, PRG, CHR, and a hint block for
			// PlayChoice headers. Example: 32768 PRG and 8192 CHR bytes with no trainer put index
			// at 40976.
			long index = HEADER_LENGTH;
			if (this.Header.IsTrained)
			{
				_trainerStart = index;
				index += TRAINER_LENGTH;
			}

			_prgStart = index;
			index += this.Header.PRGbyteCount;

			_chrStart = index;
			index += this.Header.CHRbyteCount;

			if (this.Header.Platform == iNESHeader.PlatformOption.Playchoice10)
			{
				_pc10HintStart = index;
				index += PC10HINT_LENGTH;
			}

			if (index > buffer.Length)
			{
				throw new Exception(String.Format("Bad header - rom is short {0} bytes. \r\nSpecified bytes:\r\n    PRG: {1}\r\n    CHR: {2}", index - buffer.Length, PRGbyteCount, CHRbyteCount));
			}

			//EmbeddedTitle
			if (buffer.Length > index && buffer.Length == index + TITLE_LENGTH)
			{
				_titleStart = index;
				index += TITLE_LENGTH;
			}

			if (buffer.Length > index && buffer.Length == index + PC10HINT_LENGTH)
			{
				_pc10HintStart = index;
				index += PC10HINT_LENGTH;
			}

			//we've accounted for the possibility of extra bytes after the header
			//so don't let it slide - deal with this now and be clear to the user
			//in case the iNES parsing was wrong.
			if (buffer.Length > index)
			{
				//this happens for Clu Clu Land, Ice Climber, probably others
				throw new Exception(String.Format("Bad header - rom is oversized {0} bytes. \r\nSpecified bytes:\r\n    PRG: {1}\r\n    CHR: {2}", buffer.Length - index, PRGbyteCount, CHRbyteCount));
			}

			// Each located section is copied into a new array, separate from buffer.
			if (_trainerStart != -1)
			{
				this.TrainerRom = new Byte[TRAINER_LENGTH];
				for (int i = 0; i < TRAINER_LENGTH; ++i)
				{
					this.TrainerRom[i] = buffer[i + _trainerStart];
				}
			}

			if (_prgStart != -1)
			{
				this.PRGrom = new Byte[this.Header.PRGbyteCount];
				for (int i = 0; i < this.PRGrom.Length; ++i)
				{
					this.PRGrom[i] = buffer[i + _prgStart];
				}
			}

			if (_chrStart != -1)
			{
				this.CHRrom = new Byte[this.Header.CHRbyteCount];
				for (int i = 0; i < this.CHRrom.Length; ++i)
				{
					this.CHRrom[i] = buffer[i + _chrStart];
				}
			}

			if (_pc10HintStart != -1)
			{
				this.PC10hintRom = new Byte[PC10HINT_LENGTH];
				for (int i = 0; i < PC10HINT_LENGTH; ++i)
				{
					this.PC10hintRom[i] = buffer[i + _pc10HintStart];
				}
			}

			if (_titleStart != -1)
			{
				this.EmbeddedTitleData = new Byte[TITLE_LENGTH];
				for (int i = 0; i < TITLE_LENGTH; ++i)
				{
					this.EmbeddedTitleData[i] = buffer[i + _titleStart];
				}
			}

			// The internal header is read from the last 32 bytes of PRG, so a PRG shorter than 32
			// bytes makes this throw.
			Internal = new InternalHeader(PRGrom);
		}

		private string CalcDataCrc(byte[] buffer)
		{
			//load buffer but exclude first N bytes of the header
			byte[] data = new byte[buffer.Length - iNES.HEADER_LENGTH];
			Array.Copy(buffer, iNES.HEADER_LENGTH, data, 0, data.Length);
			return Crc32.ToString(data);
		}

		public override string Report()
		{
			iNES ppuRom = this;
			StringBuilder sb = new StringBuilder();

			sb.AppendFormat("{0}", System.IO.Path.GetFileName(ppuRom.Filename));
			sb.AppendLine();

			sb.Append(ppuRom.Header.Report());

			string board = ppuRom.GuessBoard();
			if (!string.IsNullOrEmpty(board))
			{
				sb.AppendFormat("boards: ({0})", board);
				sb.AppendLine();
			}

			string title = ppuRom.EmbeddedTitle;
			if (title != null)
			{
				sb.AppendFormat("embedded title:\n{0}", title);
				sb.AppendLine();
			}

			sb.AppendLine("CRC32 ");

			// Labels are right-aligned to 11 characters so the CRC values line up in one column.
			int pad = 11;

			sb.Append("prg: ".PadLeft(pad));
			sb.Append(Crc32.ToString(ppuRom.PRGrom));
			sb.AppendLine();

			// The CHR CRC is left out when there are no CHR bytes.
			if (CHRbyteCount > 0)
			{
				sb.Append("chr: ".PadLeft(pad));
				sb.Append(Crc32.ToString(ppuRom.CHRrom));
				sb.AppendLine();
			}

			sb.Append("data: ".PadLeft(pad));
			sb.AppendLine(ppuRom._dataCrc);

			sb.Append("file: ".PadLeft(pad));
			sb.Append(ppuRom._crc);
			sb.AppendLine();

			return sb.ToString();
		}

		public string GuessBoard()
		{
			//try to guess: 
			//mapper
			//prg size
			//chr size
			//ram
			//battery?

			if (Header.Version != "1.0")
			{
				return "version not supported for guessing";
			}

			string mapper = PCB.LookupMapper(Header.Mapper);

			List<PCB> boards = PCB.GetAll();
			int find_mapper = Header.Mapper;
			// Sizes are compared in whole KiB, truncated, so a 40960-byte PRG becomes 40.
			int prgRomKB = Header.PRGbyteCount / 1024;
			int chrRomKB = Header.CHRbyteCount / 1024;
			bool isChrRam = CHRbyteCount == 0;
			bool isSram = Header.IsBatteryBackup;

			int prgRamKB = ((iNESHeader10)Header).PrgRamByteCount / 1024;
			// A battery with no stated PRG RAM is treated as 8 KiB, so boards without enough PRG
			// RAM are still filtered out.
			if (prgRamKB == 0 && isSram)
			{
				prgRamKB = 8;
			}

			List<PCB> subset = boards.FindAll(a =>
			{
				if (a.iNESMapper != find_mapper)
				{
					return false; //wrong mapper. eliminated for sure
				}

				if (isSram && !a.AllowsBattery)
				{
					return false; //battery not allowed. eliminated for sure
				}

				// A board fits when its largest listed PRG ROM size reaches the image's size, so a
				// 512 KiB board also matches a 128 KiB image; boards with no PRG ROM options drop
				// out.
				if (!(a.PRGRom.Length > 0 && a.PRGRom.Max() >= prgRomKB))
				{
					return false;
				}

				// No CHR bytes means CHR RAM is needed, so only boards listing a CHR RAM option
				// pass; otherwise the largest CHR ROM size must cover the image.
				if (isChrRam)
				{
					if (a.CHRRam.Length == 0)
					{
						return false;
					}
				}
				else
				{
					if (!((a.CHRRom.Length > 0 && a.CHRRom.Max() >= chrRomKB)))
					{
						return false;
					}
				}

				if (prgRamKB > 0)
				{
					if (!(a.PRGRam.Length > 0 && a.PRGRam.Max() >= prgRamKB))
					{
						return false;
					}
				}

				return true;
			});

			StringBuilder sb = new StringBuilder();
			sb.Append(mapper);

			if (subset.Count > 0)
			{
				sb.Append(" [");
				for (int i = 0; i < subset.Count; i++)
				{
					sb.Append(subset[i].Board);
					sb.Append(", ");
				}
				// Drops the trailing separator, giving the mapper text followed by, for example,
				// [A, B].
				sb.Remove(sb.Length - 2, 2);
				sb.Append("]");
			}

			return sb.ToString();
		}

		/// <summary>
		/// Writes each part with repeat counts applied; PRGrom and CHRrom must both be non-null,
		/// which LoadRom ensures, or it throws. Files go beside the source as baseName plus a
		/// suffix and .bin, joined with a backslash.
		/// </summary>
		public override bool Split(Int32 repeatPrg, Int32 repeatChr, Boolean outputExtras)
		{

			if (PRGrom == null)
			{
				throw new ArgumentException("prg position not set");
			}

			if (CHRrom == null)
			{
				throw new ArgumentException("chr position not set");
			}

			string baseName = Path.GetFileNameWithoutExtension(Filename);
			string targetDir = Path.GetDirectoryName(Filename);

			List<Eprom> maybes = Eprom.GetList(true);
			if (outputExtras)
			{

				if (TrainerRom != null)
				{
					string ext = "_ffe";
					using (FileStream ofs = File.Create(targetDir + @"\" + baseName + ext + ".bin"))
					{
						ofs.Write(TrainerRom, 0, TrainerRom.Length);
						ofs.Flush();
						ofs.Close();
					}
				}
			}

			if (this.Header.PrgRomPages > 0)
			{
				string ext = "_prg";

				// The suffix names a chip whose size equals the repeated PRG size; failing that,
				// it gives the size in kilobits, so 32768 bytes written once becomes _256kb.
				Eprom tone = maybes.Find(e1 => e1.ByteLength == Header.PRGbyteCount * repeatPrg);
				if (tone != null)
				{
					ext += "_" + tone.Label;
				}
				else
				{
					ext += "_" + (PRGrom.Length * 8 * repeatPrg / 1024).ToString() + "kb";
				}
				if (repeatPrg > 1)
				{
					ext += "_x" + repeatPrg.ToString();
				}

				using (FileStream ofs = File.Create(targetDir + @"\" + baseName + ext + ".bin"))
				{
					// The same stream receives the PRG repeatPrg times back to back.
					for (int i = 0; i < repeatPrg; i++)
					{
						ofs.Write(this.PRGrom, 0, this.PRGrom.Length);
					}
					ofs.Flush();
					ofs.Close();
				}
			}

			if (Header.ChrRomPages > 0)
			{
				string ext = "_chr";

				// Same naming rule as PRG, using the CHR size and repeatChr.
				Eprom tone = maybes.Find(e1 => e1.ByteLength == Header.CHRbyteCount * repeatChr);
				if (tone != null)
				{
					ext += "_" + tone.Label;
				}
				else
				{
					ext += "_" + (CHRrom.Length * 8 * repeatChr / 1024).ToString() + "kb";
				}
				if (repeatChr > 1)
				{
					ext += "_x" + repeatChr.ToString();
				}

				using (FileStream ofs = File.Create(targetDir + @"\" + baseName + ext + ".bin"))
				{
					for (int i = 0; i < repeatChr; i++)
					{
						ofs.Write(this.CHRrom, 0, this.CHRrom.Length);
					}
					ofs.Flush();
					ofs.Close();
				}
			}

			// Hint and title files follow the PRG and CHR files, again only when outputExtras is
			// set.
			if (outputExtras)
			{

				if (PC10hintRom != null)
				{
					string ext = "_pc10hint";
					using (FileStream ofs = File.Create(targetDir + @"\" + baseName + ext + ".bin"))
					{
						ofs.Write(PC10hintRom, 0, PC10hintRom.Length);
						ofs.Flush();
						ofs.Close();
					}
				}
			}

			if (outputExtras)
			{
				if (EmbeddedTitleData != null)
				{
					string ext = "_title";
					using (FileStream ofs = File.Create(targetDir + @"\" + baseName + ext + ".bin"))
					{
						ofs.Write(EmbeddedTitleData, 0, EmbeddedTitleData.Length);
						ofs.Flush();
						ofs.Close();
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Fits each part to a chosen chip: a part smaller than the chip is repeated to fill it,
		/// and a larger one is cut into chip-sized pieces. chrItem may be null only when there are
		/// no CHR bytes.
		/// </summary>
		public override bool Split(Eprom prgItem, Eprom chrItem, bool outputExtras = true)
		{

			if (PRGrom == null)
			{
				throw new ArgumentException("prg position not set");
			}

			if (CHRrom == null)
			{
				throw new ArgumentException("chr position not set");
			}

			if (prgItem == null)
			{
				throw new ArgumentException("prgItem");
			}

			if (chrItem == null && CHRbyteCount > 0)
			{
				throw new ArgumentException("chrItem");
			}

			string baseName = Path.GetFileNameWithoutExtension(Filename);
			string targetDir = Path.GetDirectoryName(Filename);

			if (outputExtras)
			{

				if (TrainerRom != null)
				{
					string ext = "_ffe";
					File.WriteAllBytes(targetDir + @"\" + baseName + ext + ".bin", TrainerRom);
				}
			}

			if (this.Header.PrgRomPages > 0)
			{
				string ext = "_prg_" + prgItem.Label;
				if (prgItem.ByteLength >= PRGbyteCount)
				{
					int repeats = prgItem.ByteLength / PRGbyteCount;
					byte[] prgBytes = RepeatToLength(this.PRGrom, prgItem.ByteLength, out repeats);
					if (repeats > 1)
					{
						ext += "_x" + repeats.ToString();
					}

					// Swapped output gets an _s suffix so it can be told apart from the plain
					// image.
					if (prgItem.Swap)
					{
						prgBytes = BinTools.Swap(prgBytes);
						ext += "_s";
					}

					File.WriteAllBytes(targetDir + @"\" + baseName + ext + ".bin", prgBytes);
				}
				else //2 prg
				{
					if (PRGbyteCount > prgItem.ByteLength)
					{
						// Example: a 131072-byte PRG with a 65536-byte chip yields two files,
						// _prg_<label>_1_of_2 and _2_of_2. A short last piece is repeated to chip
						// size and tagged _xN.
						List<byte[]> parts = DivideToLength(this.PRGrom, prgItem.ByteLength);
						for (int i = 0; i < parts.Count; i++)
						{
							string newext = string.Format("{0}_{1}_of_{2}", ext, i + 1, parts.Count);

							byte[] prgBytes = parts[i];
							if (prgBytes.Length < prgItem.ByteLength)
							{
								int repeats;
								prgBytes = RepeatToLength(prgBytes, prgItem.ByteLength, out repeats);
								newext += "_x" + repeats.ToString();
							}

							if (prgItem.Swap)
							{
								prgBytes = BinTools.Swap(prgBytes);
								newext += "_s";
							}

							File.WriteAllBytes(targetDir + @"\" + baseName + newext + ".bin", prgBytes);
						}
					}
				}
			}

			if (Header.ChrRomPages > 0)
			{
				string ext = "_chr_" + chrItem.Label;

				if (chrItem.ByteLength >= CHRbyteCount)
				{
					int repeats = chrItem.ByteLength / CHRbyteCount;
					byte[] chrBytes = RepeatToLength(this.CHRrom, chrItem.ByteLength, out repeats);
					if (repeats > 1)
					{
						ext += "_x" + repeats.ToString();
					}

					if (chrItem.Swap)
					{
						chrBytes = BinTools.Swap(chrBytes);
						ext += "_s";
					}

					File.WriteAllBytes(targetDir + @"\" + baseName + ext + ".bin", chrBytes);
				}
				else
				{
					if (CHRbyteCount > chrItem.ByteLength)
					{
						List<byte[]> parts = DivideToLength(this.CHRrom, chrItem.ByteLength);
						for (int i = 0; i < parts.Count; i++)
						{
							string newext = string.Format("{0}_{1}_of_{2}", ext, i + 1, parts.Count);

							byte[] chrBytes = parts[i];
							if (chrBytes.Length < chrItem.ByteLength)
							{
								int repeats;
								chrBytes = RepeatToLength(chrBytes, chrItem.ByteLength, out repeats);
								newext += "_x" + repeats.ToString();
							}

							if (chrItem.Swap)
							{
								chrBytes = BinTools.Swap(chrBytes);
								newext += "_s";
							}

							File.WriteAllBytes(targetDir + @"\" + baseName + newext + ".bin", chrBytes);
						}
					}
					else
					{
						throw new Exception("eh?");
					}
				}
			}

			// Extras use fixed suffixes and are written only when LoadRom found their sections.
			if (outputExtras)
			{

				if (PC10hintRom != null)
				{
					File.WriteAllBytes(targetDir + @"\" + baseName + "_pc10hint" + ".bin", PC10hintRom);
				}
			}

			if (outputExtras)
			{
				if (EmbeddedTitleData != null)
				{
					File.WriteAllBytes(targetDir + @"\" + baseName + "_title" + ".bin", EmbeddedTitleData);
				}
			}

			return true;
		}

		/// <summary>
		/// Static and stateless, so it is usable before any LoadRom; it checks only the leading
		/// IDENTIFIER bytes.
		/// </summary>
		public static bool Validate(byte[] buffer)
		{
			if (buffer.Length < IDENTIFIER.Length)
			{
				return false;
			}

			for (int i = 0; i < IDENTIFIER.Length; i++)
			{
				if (buffer[i] != IDENTIFIER[i])
				{
					return false;
				}
			}

			return true;
		}

	}
}
