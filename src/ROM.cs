namespace famiROM
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.IO;

  /// <summary>
  /// Abstract class for common ROM functions.
  /// </summary>
  public abstract class ROM
  {
    /// <summary>
    /// 4 for the ID ('NES' 1Ah), and 12 extra
    /// </summary>
    public static readonly int MinIdentLength = 16;

    /// <summary>
    /// Flags when a new file has been loaded.
    /// </summary>
    public delegate void LoadedDelegate(ROM rom);

    /// <summary>
    /// Flags when a new file has been loaded
    /// </summary>
    public event LoadedDelegate Loaded;

    /// <summary>
    /// Raw byte data for the file
    /// </summary>
    public byte[] FileContent
    {
      get;
      set;
    }

    /// <summary>
    /// Gets actual full path to this ROM file
    /// </summary>
    public abstract string Filename
    {
      get;
      set;
    }

    /// <summary>
    /// Gets ROM format
    /// </summary>
    public abstract ROMFormat Format
    {
      get;
    }

    /// <summary>
    /// Gets PRG byte count of the ROM
    /// </summary>
    public abstract int PRGbyteCount
    {
      get;
    }

    /// <summary>
    /// Gets CHR byte count of the ROM
    /// </summary>
    public abstract int CHRbyteCount
    {
      get;
    }

    /// <summary>
    /// Loads file contents from a local file path.
    /// </summary>
    /// <param name="rompath">path to file</param>
    public abstract void LoadRom(string rompath);

    /// <summary>
    /// Builds a text summary of the ROM
    /// </summary>
    /// <returns>report text</returns>
    public abstract string Report();

    public InternalHeader Internal
    {
      get;
      set;
    }

    /// <summary>
    /// Splits PRG and CHR content away from header and any other data
    /// </summary>
    /// <param name="prgRepeat">repeats for PRG output</param>
    /// <param name="chrRepeat">repeats for CHR output</param>
    /// <param name="outputExtras">whether to output anything but PRG/CHR</param>
    /// <returns>success flag</returns>
    public virtual bool Split(int prgRepeat, int chrRepeat, bool outputExtras)
    {
      // The base versions always throw, so each concrete format must override the Split overloads
      // it supports.
      throw new NotImplementedException("Split() must be overridden");
    }
    /// <summary>
    /// Splits PRG and CHR content away from header and any other data, to EPROM-based locations
    /// </summary>
    /// <param name="prgItem">eprom item for PRG-ROM</param>
    /// <param name="chrItem">eprom item for CHR-ROM</param>
    /// <param name="outputExtras">whether to output anything but PRG/CHR</param>
    /// <returns>success flag</returns>
    public virtual bool Split(Eprom prgItem, Eprom chrItem, bool outputExtras = true)
    {
      throw new NotImplementedException("Split() must be overridden");
    }

    /// <summary>
    /// Identifies type of ROM from file
    /// </summary>
    /// <param name="filename">path to file</param>
    /// <returns>enumerated ROM type</returns>
    public static ROMFormat Identify(string filename)
    {
      byte[] b;
      int bytes;
      // FileMode.Open throws if the file is missing. Only the first MinIdentLength bytes are read;
      // the rest of the file is not examined here.
      using (FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read))
      {
        b = new byte[MinIdentLength];
        bytes = fs.Read(b, 0, b.Length);
        fs.Close();
      }
      
      // A file shorter than 16 bytes throws instead of reporting unknown.
      if (bytes < MinIdentLength)
        throw new Exception("too short to identify");
      else return Identify(b);
    }

    /// <summary>
    /// Identifies type of ROM from byte array
    /// </summary>
    /// <param name="buffer">raw bytes</param>
    /// <returns>enumerated ROM type</returns>
    public static ROMFormat Identify(byte[] buffer)
    {
      if (buffer.Length < MinIdentLength)
        throw new Exception("too short to identify");
      else
      {
        // The first check that accepts the buffer wins. Dictionary does not promise insertion
        // order, so a buffer both checks accept may be reported as either format.
        Dictionary<ROMFormat, Func<byte[], bool>> list = new Dictionary<ROMFormat, Func<byte[], bool>>();
        list.Add(ROMFormat.iNES, iNES.Validate);
        list.Add(ROMFormat.UNIF, UNIF.ValidateHeader);
        foreach (var item in list)
          if (item.Value.Invoke(buffer)) 
            return item.Key;
        return ROMFormat.unknown;
      }
    }

    /// <summary>
    /// Reads 32-bit data type from bytes
    /// </summary>
    /// <param name="dword">4 bytes</param>
    /// <returns>signed integer</returns>
    public static int DwordToInt(byte[] dword)
    {
      // Only an array of exactly four bytes is accepted; use the offset overload for longer
      // buffers.
      if (dword.Length != 4)
        throw new ArgumentException("wrong length for dword: " + dword.Length);
      return DwordToInt(dword, 0);
    }

    /// <summary>
    /// Reads 32-bit data type from byte stream
    /// </summary>
    /// <param name="buffer">byte array</param>
    /// <param name="offset">array offset</param>
    /// <returns>signed integer</returns>
    public static int DwordToInt(byte[] buffer, int offset)
    {
      // little endian
      // 80 0F 00 00 = 3968
      int num = 0;
      if (offset + 4 > buffer.Length) 
        throw new ArgumentException(string.Format("not enough bytes in buffer: offset {0} buffer length {1}", offset, buffer.Length));
      // Walks from the last byte down, so buffer[offset] ends up least significant. Example: 00 40
      // 00 00 gives 0x4000 = 16384. Arithmetic is unchecked, so a top byte of 0x80 or more wraps
      // to a negative result.
      for (int i = offset + 4  - 1; i >= offset; i--)
      {
        num *= 256;
        num += buffer[i];
      }
      return num;
    }


    /// <summary>
    /// Repeat the provided byte array to fill a buffer of length
    /// </summary>
    /// <param name="buffer">content to repeat</param>
    /// <param name="length">total length to fill</param>
    /// <returns>new byte array of filled length</returns>
    public static byte[] RepeatToLength(byte[] buffer, int length)
    {
      int repeat;
      return RepeatToLength(buffer, length, out repeat);
    }

    /// <summary>
    /// Repeat the provided byte array to fill a buffer of length
    /// </summary>
    /// <param name="buffer">content to repeat</param>
    /// <param name="length">total length to fill</param>
    /// <param name="repeat">num of times repeated to reach length</param>
    /// <returns>new byte array of filled length</returns>
    public static byte[] RepeatToLength(byte[] buffer, int length, out int repeat)
    {
      // An empty buffer gets past this check and throws DivideByZeroException at the division
      // below.
      if (buffer.Length > length)
        throw new ArgumentException("buffer is longer than length");

      // length must be an exact multiple of the buffer size. 16384 into 65536 gives repeat 4,
      // while 24576 into 65536 throws.
      repeat = length / buffer.Length;
      if (repeat * buffer.Length != length)
        throw new ArgumentException(string.Format("length does not divide evenly:\nbuffer size {0}, length {1}, repeat {2}", buffer.Length, length, repeat));

      byte[] fullsize = new byte[length];
      for (int i=0; i < repeat; ++i)
      {
        Array.Copy(buffer, 0, fullsize, i * buffer.Length, buffer.Length);
      }
      return fullsize;
    }

    /// <summary>
    /// Break down a buffer evenly by a given length, making a list of byte arrays. 
    /// Last byte array will not be full size unless it divides evenly.
    /// </summary>
    /// <param name="buffer">content to break-down</param>
    /// <param name="length">subdivision length</param>
    /// <returns>list of subdivided byte arrays</returns>
    public static List<byte[]> DivideToLength(byte[] buffer, int length)
    {
      // A buffer equal to length yields one piece. Example: 40 bytes at length 16 gives pieces of
      // 16, 16 and 8.
      if (buffer.Length < length)
        throw new ArgumentException("buffer is shorter than length");
      List<byte[]> list = new List<byte[]>();
      for (int i=0; i*length < buffer.Length; ++i)
      {
        int start = i * length;
        int size = buffer.Length - start;
        if (size > length) size = length;
        byte[] b = new byte[size];
        Array.Copy(buffer, start, b, 0, b.Length);
        list.Add(b);
      }
      return list;
    }
  }
}
