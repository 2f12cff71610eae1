/*
 * Loads a UNIF cartridge image into memory and exposes its chunks as typed properties, a text
 * report and split PRG/CHR binary files. LoadRom reads the fixed 32-byte header and checks the
 * 'UNIF' signature. It then calls UNIFChunk.Fill repeatedly to read an ID, a little-endian length
 * and a payload, until the stream ends. Every member that reads chunks searches the Chunks list by
 * chunk type, so LoadRom must run first; before that, Chunks is null and those members throw. Both
 * Split overloads write the PRG chunks and the first CHR chunk next to the source file, repeated
 * to fill a requested size.
 */
namespace famiROM
{
  using famiROM.Properties;
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Text;
  using System.IO;
  using System.Security.Cryptography;

  /// <summary>
  /// Universal NES ROM format 
  /// </summary>
  public class UNIF : ROM
  {
    #region enums

    /// <summary>
    /// Values are cast directly from the first byte of the MIRR chunk, so this numbering must match
    /// the stored byte values.
    /// </summary>
    public enum UnifMirroringType
    {
      Horizontal = 0,
      Vertical = 1,
      AllPagesFrom2000 = 2,
      AllPagesFrom2400 = 3,
      FourScreen = 4,
      MapperControlled = 5
    }

    /// <summary>
    /// Cast directly from the first byte of the TVCI chunk, so the numbers must match the stored
    /// values.
    /// </summary>
    public enum TvStandardType
    {
      NTSC = 0,
      PAL = 1,
      Dual = 2
    }

    #endregion enums

    /// <summary>
    /// Number of bytes read before the first chunk. The signature occupies bytes 0-3, Revision
    /// reads bytes 4-7, and chunk parsing starts right after this header.
    /// </summary>
    public const int HEADER_LENGTH = 32;

    /// <summary>
    /// Set false at the start of LoadRom and set true only after every chunk has been read without
    /// error.
    /// </summary>
    private bool _isValid;

    #region properties

    public bool IsNew
    {
      get;
      set;
    }

    /// <summary>
    /// Set by LoadRom to the full path. Both Split overloads write their output into this file's
    /// directory, using its base name.
    /// </summary>
    public override string Filename
    {
      get;
      set;
    }

    public byte[] Header
    {
      get;
      set;
    }

    /// <summary>
    /// Little-endian dword at header offset 4; for example, the bytes 02 00 00 00 give 2.
    /// </summary>
    public int Revision
    {
      get
      {
        return DwordToInt(Header, 4);
      }
    }

    public List<UNIFChunk> Chunks
    {
      get;
      set;
    }

    /// <summary>
    /// These string properties come from GetChunkDataAsString, so they stop at the first NUL and
    /// are null when the chunk is missing.
    /// </summary>
    public string Mapper
    {
      get
      {
        return GetChunkDataAsString(UnifChunkType.MAPR);
      }
    }

    public string Read
    {
      get
      {
        return GetChunkDataAsString(UnifChunkType.READ);
      }
    }

    public string GameName
    {
      get
      {
        return GetChunkDataAsString(UnifChunkType.NAME);
      }
    }

    /// <summary>
    /// Null when TVCI is missing or empty. Otherwise the first byte is cast without a range check,
    /// so a byte of 7 gives an unnamed TvStandardType value.
    /// </summary>
    public TvStandardType? TVStandard
    {
      get
      {
        byte[] flags = GetChunkData(UnifChunkType.TVCI);
        if (flags == null || flags.Length == 0)
          return null;
        return (TvStandardType)flags[0];
      }
    }

    /// <summary>
    /// Gets dumping party info frequently saved as a compressed data block
    /// </summary>
    public object DumperInfo
    {
      get
      {
        // Returns the raw chunk bytes undecoded as an object, or null when there is no DINF chunk.
        byte[] data = GetChunkData(UnifChunkType.DINF);
        if (data != null)
          return data;

        return null;
      }
    }

    /// <summary>
    /// Gets controller flags if present
    /// </summary>
    public byte? ControllerFlags
    {
      get
      {
        // Only the first byte of the CTRL chunk is returned; any further bytes are ignored.
        byte[] flags = GetChunkData(UnifChunkType.CTRL);
        if (flags == null || flags.Length == 0)
          return null;
        return flags[0];
      }
    }

    #region crc properties

    /// <summary>
    /// Collects checksum dwords from chunks named PCK0 through PCKF, where the digit comes from
    /// ToString("X"); for example, i=10 gives PCKA. Missing chunks are skipped, so array positions
    /// need not match the digit. Each chunk found must be exactly 4 bytes long, or DwordToInt
    /// throws.
    /// </summary>
    public int[] PCK
    {
      get
      {
        List<int> list = new List<int>();
        for (int i = 0; i <= 0xF; ++i)
        {
          string name = "PCK" + i.ToString("X");
          UnifChunkType ctype = (UnifChunkType)Enum.Parse(typeof(UnifChunkType), name);
          byte[] chunk = GetChunkData(ctype);
          if (chunk != null)
          {
            int crc = ROM.DwordToInt(chunk);
            list.Add(crc);
          }
        }
        return list.ToArray();
      }
    }

    /// <summary>
    /// Uses the same scheme as PCK, for chunks CCK0 through CCKF.
    /// </summary>
    public int[] CCK
    {
      get
      {
        List<int> list = new List<int>();
        for (int i = 0; i <= 0xF; ++i)
        {
          string name = "CCK" + i.ToString("X");
          UnifChunkType ctype = (UnifChunkType)Enum.Parse(typeof(UnifChunkType), name);
          byte[] chunk = GetChunkData(ctype);
          if (chunk != null)
          {
            int crc = ROM.DwordToInt(chunk);
            list.Add(crc);
          }
        }
        return list.ToArray();
      }
    }

    #endregion crc properties

    /// <summary>
    /// Returns chunks PRG0 through PRGF in digit order, taking only the first chunk of each type
    /// that Chunks.Find meets. Absent types leave no gap in the array.
    /// </summary>
    public UNIFChunk[] GetPRG()
    {
      List<UNIFChunk> pkgs = new List<UNIFChunk>();
      for (int i = 0; i <= 0xF; ++i)
      {
        string name = "PRG" + i.ToString("X");
        UnifChunkType ctype = (UnifChunkType)Enum.Parse(typeof(UnifChunkType), name);
        UNIFChunk chunk = Chunks.Find(c => c.ChunkType == ctype);
        if (chunk != null) pkgs.Add(chunk);
      }
      return pkgs.ToArray();
    }

    /// <summary>
    /// Works the same way as GetPRG, for chunks CHR0 through CHRF.
    /// </summary>
    public UNIFChunk[] GetCHR()
    {
      List<UNIFChunk> pkgs = new List<UNIFChunk>();
      for (int i = 0; i <= 0xF; ++i)
      {
        string name = "CHR" + i.ToString("X");
        UnifChunkType ctype = (UnifChunkType)Enum.Parse(typeof(UnifChunkType), name);
        UNIFChunk chunk = Chunks.Find(c => c.ChunkType == ctype);
        if (chunk != null) pkgs.Add(chunk);
      }
      return pkgs.ToArray();
    }

    public bool IsBatteryBackup
    {
      // Only the presence of a BATR chunk counts; its content is never read. IsVramOverride treats
      // VROR the same way.
      get { return GetChunkData(UnifChunkType.BATR) != null; }
    }

    public bool IsVramOverride
    {
      get { return GetChunkData(UnifChunkType.VROR) != null; }
    }

    /// <summary>
    /// Null when MIRR is missing or empty; otherwise the first byte is cast without a range check.
    /// </summary>
    public UnifMirroringType? Mirroring
    {
      get
      {
        byte[] flag = GetChunkData(UnifChunkType.MIRR);
        if (flag == null || flag.Length == 0)
          return null;
        return (UnifMirroringType)flag[0];
      }
    }

    #endregion properties

    #region overrides

    public override ROMFormat Format
    {
      get
      {
        return ROMFormat.UNIF;
      }
    }

    #endregion overrides

    #region methods

    /// <summary>
    /// Loads file contents from a local file path.
    /// </summary>
    /// <param name="romFilePath">path to file</param>
    public override void LoadRom(string romFilePath)
    {

      // Stored before anything is read, so Filename is set even when loading fails.
      this.Filename = Path.GetFullPath(romFilePath);
      this._isValid = false;
      // check UNIF signature
      FileStream fs = new FileStream(romFilePath, FileMode.Open, FileAccess.Read);
      byte[] header;
      try
      {
        header = new byte[UNIF.HEADER_LENGTH];
        // A file shorter than 32 bytes is rejected before any chunk is read.
        if (fs.Read(header, 0, UNIF.HEADER_LENGTH) < UNIF.HEADER_LENGTH)
          throw new ArgumentException("header too short");
        this.Header = header;

        if (!ValidateHeader())
          throw new ArgumentException("invalid rom - UNIF signature not found");

        // The list is replaced rather than appended to, so loading again on the same object
        // discards the earlier chunks.
        this.Chunks = new List<UNIFChunk>();
        // Reading stops exactly at end of file. A chunk whose length runs past the end makes Fill
        // throw, which leaves _isValid false and Chunks holding only the chunks read before it.
        while (fs.Position != fs.Length)
        {
          UNIFChunk chunk = new UNIFChunk();
          chunk.Fill(fs);
          this.Chunks.Add(chunk);
        }

        fs.Flush();
        fs.Close();
        this._isValid = true;
      }
      finally
      {
        // Runs on both success and exception, so the file handle is released even when a chunk is
        // truncated.
        fs.Dispose();
      }
    }

    /// <summary>
    /// Retrieves the chunk data of the type, null if no chunk of this type
    /// </summary>
    /// <param name="type">chunk type</param>
    /// <returns>unprocessed byte data in chunk</returns>
    public byte[] GetChunkData(UnifChunkType type)
    {
      // Returns the first chunk of the given type in file order; later duplicates are ignored.
      // Data builds a fresh copy on each access.
      UNIFChunk chunk = this.Chunks.Find(c => c.ChunkType == type);
      if (chunk == null) return null;
      return chunk.Data;
    }

    /// <summary>
    /// Read chunk as string, assumes ASCII text was stored
    /// </summary>
    /// <param name="type">chunk type</param>
    /// <returns>null or the ascii string</returns>
    public string GetChunkDataAsString(UnifChunkType type)
    {
      UNIFChunk chunk = this.Chunks.Find(c => c.ChunkType == type);
      // ASCII decoding turns any byte above 127 into '?'.
      string strData = chunk == null ? null : Encoding.ASCII.GetString(chunk.Data);
      if (strData != null)
      {
        // Cuts the text at the first NUL, so a name stored as "ABC" followed by zero padding comes
        // back as "ABC".
        int term = strData.IndexOf('\0');
        if (term != -1)
          strData = strData.Substring(0, term);
      }
      return strData;
    }

    /// <summary>
    /// Checks loaded header to see if 'UNIF' signature is present
    /// </summary>
    /// <returns>flag indicating success</returns>
    public bool ValidateHeader()
    {
      // Requires Header to be set; LoadRom sets it before calling this.
      return ValidateHeader(this.Header);
    }

    public override string Report()
    {
      UNIF rom = this;
      StringBuilder sb = new StringBuilder();
      sb.AppendFormat("{0}", Path.GetFileName(rom.Filename));
      sb.AppendLine();
      // Revision comes from the header, while every line after it is read from the chunks.
      sb.AppendFormat("UNIF reversion: {0}", rom.Revision); sb.AppendLine();
      for (int i = 0; i <= 0xF; ++i)
      {
        string name1 = "PRG" + i.ToString("X");
        UnifChunkType ctype = (UnifChunkType)Enum.Parse(typeof(UnifChunkType), name1);
        byte[] chunk = rom.GetChunkData(ctype);
        if (chunk != null)
        {
          sb.Append(name1);
          // Sizes use integer division: a 32768-byte chunk prints as 32KB (256kb), and a 1500-byte
          // chunk prints as 1KB (11kb).
          sb.AppendFormat(" size: {0}KB ({1}kb)", chunk.Length / 1024, (chunk.Length * 8) / 1024);
          sb.AppendLine();
        }
      }
      for (int i = 0; i <= 0xF; ++i)
      {
        string name2 = "CHR" + i.ToString("X");
        UnifChunkType ctype = (UnifChunkType)Enum.Parse(typeof(UnifChunkType), name2);
        byte[] chunk = rom.GetChunkData(ctype);
        if (chunk != null)
        {
          sb.Append(name2);
          sb.AppendFormat(" size: {0}KB ({1}kb)", chunk.Length / 1024, (chunk.Length * 8) / 1024);
          sb.AppendLine();
        }
      }
      sb.AppendFormat("VRAM override: {0}", rom.IsVramOverride); sb.AppendLine();
      // Mapper, mirroring and the flags always print. A missing mapper or mirroring value is
      // formatted as empty text.
      sb.AppendFormat("mapper: {0}", rom.Mapper); sb.AppendLine();
      sb.AppendFormat("mirroring: {0}", rom.Mirroring); sb.AppendLine();
      sb.AppendFormat("battery: {0}", rom.IsBatteryBackup); sb.AppendLine();

      // The optional fields below are printed only when their chunk is present.
      if (rom.TVStandard.HasValue)
      {
        sb.AppendFormat("TV standard: {0}", rom.TVStandard);
        sb.AppendLine();
      }
      if (rom.ControllerFlags.HasValue)
      {
        sb.AppendFormat("controller flags: {0}", rom.ControllerFlags);
        sb.AppendLine();
      }
      if (rom.Read != null)
      {
        sb.AppendFormat("comments: {0}", rom.Read);
        sb.AppendLine();
      }
      if (rom.DumperInfo != null)
      {
        sb.AppendFormat("dumper info: {0}", rom.DumperInfo);
        sb.AppendLine();
      }
      // The title is appended last, with no trailing newline.
      string gamename = rom.GameName;
      if (gamename != null)
        sb.AppendFormat("embedded title: {0}", gamename);
      return sb.ToString();
    }

    /// <summary>
    /// Validates buffer, namely that it has the ASCII signature of 'UNIF'
    /// </summary>
    /// <param name="buffer">raw data</param>
    /// <returns>flag indicating success</returns>
    public static bool ValidateHeader(byte[] buffer)
    {
      // Buffers under 4 bytes cannot hold the signature. Bytes after the fourth are ignored, so
      // both ROM.Identify's 16-byte sample and LoadRom's 32-byte header work.
      if (buffer.Length < 4)
        return false;

      byte[] unif = Encoding.ASCII.GetBytes("UNIF");
      for (int i = 0; i < unif.Length; ++i)
        if (buffer[i] != unif[i]) return false;
      return true;
    }

    #endregion methods

    #region nested types

    /// <summary>
    /// Reader class for UNIF Chunk object
    /// </summary>
    public class UNIFChunk
    {
      /// <summary>
      /// String ID of chunk is 4 bytes
      /// </summary>
      public const int CHUNK_ID_SIZE = 4;

      /// <summary>
      /// Length of block is 4 bytes
      /// </summary>
      public const int BLOCK_LENGTH_SIZE = 4;

      /// <summary>
      /// Offset position of chunk id in containing ROM file
      /// </summary>
      public long Offset
      {
        get;
        set;
      }

      /// <summary>
      /// Actual full, raw block contents, starting with the chunk ID
      /// </summary>
      public byte[] Raw
      {
        // Holds the ID, length and payload exactly as read. ChunkType, BlockLength and Data all
        // re-derive their values from it on each access.
        get;
        set;
      }

      /// <summary>
      /// Interprets the chunk name bytes as a chunk type
      /// </summary>
      public UnifChunkType ChunkType
      {
        get
        {
          // Parses the four ID characters as an enum name. Enum.Parse throws ArgumentException for
          // an ID with no matching member, so such a chunk fails when its type is first read, not
          // when it is loaded.
          int offset = 0;
          string name = Encoding.ASCII.GetString(Raw, offset, 4);
          return (UnifChunkType)Enum.Parse(typeof(UnifChunkType), name);
        }
      }

      /// <summary>
      /// Specifies the length of the data
      /// </summary>
      public int BlockLength
      {
        get
        {
          // Reads bytes 4-7 of Raw as little-endian; for example, 00 40 00 00 gives 16384.
          int offset = 4;
          byte[] buffer = new byte[4];
          for (int i = 0; i < buffer.Length; ++i)
            buffer[i] = Raw[offset + i];
          return ROM.DwordToInt(buffer);
        }
      }

      /// <summary>
      /// The actual remaining data, note that it is decided by chunk type what the structure is
      /// </summary>
      public byte[] Data
      {
        get
        {
          // The payload starts after the 8 bytes of ID and length. Each access allocates and
          // copies a new array.
          int offset = 8;
          byte[] data = new Byte[BlockLength];
          for (int i = 0; i < data.Length; ++i)
            data[i] = Raw[offset + i];
          return data;
        }
      }

      /// <summary>
      /// Loads and parses given filestream.
      /// </summary>
      /// <param name="fs">stream</param>
      /// <returns>flag indicating success</returns>
      public bool Fill(FileStream fs)
      {
        // Records where this chunk's ID begins in the file.
        this.Offset = fs.Position;
        int bytes;
        byte[] chunkIdBytes = new byte[4];
        bytes = fs.Read(chunkIdBytes, 0, 4);

        // Zero bytes read means the stream is at its end; the method returns false without setting
        // Raw.
        if (bytes == 0)
          return false;

        if (bytes < 4)
          throw new Exception("not enough bytes");
        byte[] blockSize = new byte[4];
        bytes = fs.Read(blockSize, 0, 4);
        if (bytes < 4)
          throw new Exception("not enough bytes");

        // A length with the high bit set comes back negative from DwordToInt, and the array
        // allocation then throws.
        int blockLength = ROM.DwordToInt(blockSize);
        byte[] payload = new byte[blockLength];
        bytes = fs.Read(payload, 0, blockLength);
        // Any shortfall in the payload is reported as an error rather than retried.
        if (bytes < blockLength)
          throw new Exception("not enough bytes");

        // Reassembles the chunk so that Raw matches the bytes in the file.
        byte[] chunkRaw = new byte[chunkIdBytes.Length + blockSize.Length + payload.Length];
        chunkIdBytes.CopyTo(chunkRaw, 0);
        blockSize.CopyTo(chunkRaw, chunkIdBytes.Length);
        payload.CopyTo(chunkRaw, chunkIdBytes.Length + blockSize.Length);

        this.Raw = chunkRaw;

        return true;
      }
    }

    #endregion nested types

    /// <summary>
    /// Only the first PRG chunk's size counts, and 0 is returned when there is none. Split(Eprom,
    /// Eprom, bool) derives its repeat count from this value.
    /// </summary>
    public override int PRGbyteCount
    {
      get
      {
        UNIFChunk[] prgChunks = this.GetPRG();
        if (prgChunks.Length > 0)
          return prgChunks[0].Data.Length;
        return 0;
      }
    }

    /// <summary>
    /// Only the first CHR chunk's size counts, and 0 is returned when there is none.
    /// </summary>
    public override int CHRbyteCount
    {
      get
      {
        UNIFChunk[] chrChunks = this.GetCHR();
        if (chrChunks.Length > 0)
          return chrChunks[0].Data.Length;
        return 0;
      }
    }

    /// <summary>
    /// Splits PRG and CHR content away from header and any other data
    /// </summary>
    /// <param name="repeatPrg">repeats for PRG output</param>
    /// <param name="repeatChr">repeats for CHR output</param>
    /// <param name="outputExtras">whether to output anything but PRG/CHR</param>
    /// <returns>success flag</returns>
    public override bool Split(int repeatPrg, int repeatChr, bool outputExtras)
    {
      // EPROM entries are used only to add a label when one matches the output size exactly.
      List<Eprom> eproms = Eprom.GetList(false);

      string pth = Path.GetDirectoryName(this.Filename);
      string fName;

      // should be only one PRG chunk... 
      UNIFChunk[] prgChunks = this.GetPRG();
      for (int i = 0; i < prgChunks.Length; ++i)
      {
        // Empty PRG chunks produce no file.
        if (prgChunks[i].Data.Length == 0)
          continue;
        int prgSize = prgChunks[i].Data.Length;
        byte[] prg = prgChunks[i].Data;

        fName = Path.GetFileNameWithoutExtension(this.Filename);
        string prgLabel = "_" + prgChunks[i].ChunkType.ToString();
        // A label is added only when an EPROM matches the repeated size. For example, a 16384-byte
        // PRG0 with repeatPrg 2 matches a 32768-byte EPROM; otherwise the name carries only the
        // chunk type.
        Eprom prgEprom = eproms.Find(e1 => e1.ByteLength == (prgSize * repeatPrg));
        if (prgEprom != null)
          prgLabel += "_" + prgEprom.Label;
        if (repeatPrg > 1) prgLabel += "_x" + repeatPrg; // indicates repeat

        // File.Create overwrites any existing file with the same name; for example,
        // "game_PRG0_label_x2.bin".
        using (FileStream writer = File.Create(pth + "\\" + fName + prgLabel + ".bin"))
        {
          // Writes the chunk repeatPrg times back to back. A repeat count of 0 or less produces an
          // empty file.
          for (int repeat = 0; repeat < repeatPrg; ++repeat)
          {
            writer.Write(prg, 0, prg.Length);
          }
          writer.Flush();
          writer.Close();
        }
      }

      // should be only one CHR chunk, unless it is unregistered/homebrew mapper
      prgChunks = this.GetCHR();
      // Only the first CHR chunk is written, and only when it is not empty.
      if (prgChunks.Length != 0 && prgChunks[0].Data.Length != 0)
      {
        int chrSize = prgChunks[0].Data.Length;

        fName = Path.GetFileNameWithoutExtension(this.Filename);
        byte[] chr = prgChunks[0].Data;
        string chrLabel = "_" + prgChunks[0].ChunkType.ToString();
        Eprom chrEprom = eproms.Find(e1 => e1.ByteLength == (chrSize * repeatChr));
        if (chrEprom != null)
          chrLabel += "_" + chrEprom.Label;
        if (repeatChr > 1) chrLabel += "_x" + repeatChr; // indicates repeat

        using (FileStream writer = File.Create(pth + "\\" + fName + chrLabel + ".bin"))
        {
          for (int repeat = 0; repeat < repeatChr; ++repeat)
          {
            writer.Write(chr, 0, chr.Length);
          }
          writer.Flush();
          writer.Close();
        }
      }
      return true;
    }

    /// <summary>
    /// Splits PRG and CHR content away from header and any other data, to EPROM-based locations
    /// </summary>
    /// <param name="prgItem">eprom item for PRG-ROM</param>
    /// <param name="chrItem">eprom item for CHR-ROM</param>
    /// <param name="outputExtras">ignored</param>
    /// <returns>success flag</returns>
    public override bool Split(Eprom prgItem, Eprom chrItem, bool outputExtras = true)
    {
      // The PRG EPROM is always required. The CHR EPROM may be null only when there is no CHR
      // data.
      if (prgItem == null)
        throw new ArgumentNullException("prgItem");
      if (chrItem == null && CHRbyteCount > 0)
        throw new ArgumentNullException("chrItem");
      int prgRepeat = 1, chrRepeat = 1;
      if (PRGbyteCount > 0)
      {
        // For example, 16384 bytes of PRG into a 65536-byte EPROM gives a repeat of 4. A
        // 40960-byte EPROM leaves a remainder and throws, with the message showing the ratio 2.5.
        prgRepeat = prgItem.ByteLength / this.PRGbyteCount;
        if (PRGbyteCount * prgRepeat != prgItem.ByteLength)
          throw new Exception(string.Format("prg size {0}, eprom size {1}, repeat {2}", PRGbyteCount, prgItem.ByteLength, (double)prgItem.ByteLength / PRGbyteCount));
      }

      if (CHRbyteCount > 0)
      {
        chrRepeat = chrItem.ByteLength / CHRbyteCount;
        if (CHRbyteCount * chrRepeat != chrItem.ByteLength)
          throw new Exception(string.Format("chr size {0}, eprom size {1}, repeat {2}", CHRbyteCount, chrItem.ByteLength, (double)chrItem.ByteLength / CHRbyteCount));
      }

      string path = Path.GetDirectoryName(this.Filename);
      string fName;

      // should be only one PRG chunk... 
      UNIFChunk[] prgChunks = this.GetPRG();
      for (int i = 0; i < prgChunks.Length; ++i)
      {
        // Every non-empty PRG chunk is written. RepeatToLength checks each chunk's own length
        // against the EPROM size, so a later chunk of a different size can still throw after
        // earlier files were written.
        if (prgChunks[i].Data.Length != 0)
        {
          byte[] prg = prgChunks[i].Data;
          // Produces names such as "game_PRG0_label_x4.bin" beside the source file.
          string suffix = string.Format("_{0}_{1}", prgChunks[i].ChunkType, prgItem.Label);
          if (prgRepeat > 1) suffix += "_x" + prgRepeat; // repeat indicator

          byte[] prgRepeated = RepeatToLength(prg, prgItem.ByteLength);
          fName = Path.GetFileNameWithoutExtension(this.Filename);
          // WriteAllBytes replaces any existing file with the same name.
          File.WriteAllBytes(path + "\\" + fName + suffix + ".bin", prgRepeated);
        }
      }
      // should be only one CHR chunk, unless it is unregistered/homebrew mapper
      prgChunks = this.GetCHR();
      // Only the first non-empty CHR chunk is written, filled to the CHR EPROM's size.
      if (prgChunks.Length != 0 && prgChunks[0].Data.Length != 0)
      {
        byte[] chr = prgChunks[0].Data;
        string suffix = string.Format("_{0}_{1}", prgChunks[0].ChunkType, chrItem.Label);
        if (chrRepeat > 1) suffix += "_x" + chrRepeat; // repeat indicator

        byte[] chrRepeated = RepeatToLength(chr, chrItem.ByteLength);
        fName = Path.GetFileNameWithoutExtension(this.Filename);
        File.WriteAllBytes(path + "\\" + fName + suffix + ".bin", chrRepeated);
      }
      return true;
    }
  }
}
