namespace famiROM 
{
  using System;
  using System.IO;

  /// <summary>
  /// Simple class for generating a ROM of the appropriate type from a file.
  /// </summary>
  public class ROMFactory
  {
    /// <summary>
    /// Generic Create() for parameterless constructors
    /// </summary>
    /// <typeparam name="T">any type</typeparam>
    /// <returns>an instance of the type</returns>
    public static T Create<T>() where T : new()
    {
      return new T();
    }

    /// <summary>
    /// Attempts to load a ROM file, returning an object of the file's native type.
    /// </summary>
    /// <param name="rompath">path to file</param>
    /// <returns>native ROM object</returns>
    public static ROM Create(string rompath) 
    {
      byte[] rom_data = File.ReadAllBytes(rompath);
      // Identify reopens the file by path and decides the format from its first 16 bytes alone.
      ROMFormat fmt = ROM.Identify(rompath);

      ROM rom;
      switch (fmt)
      {
        case ROMFormat.iNES:
          rom = new iNES();
          rom.LoadRom(rompath);
          break;
        case ROMFormat.UNIF:
          rom = new UNIF();
          rom.LoadRom(rompath);
          break;
        case ROMFormat.unknown:
        default:
          // The message puts the file name on its own line above the reason.
          throw new Exception(Path.GetFileName(rompath) + Environment.NewLine + "unknown rom type");
      }
      return rom;
    }
  }
}
