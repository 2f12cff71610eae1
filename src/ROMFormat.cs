namespace famiROM
{
  /// <summary>
  /// unknown is 0, the default, so an unset value reads as unknown.
  /// </summary>
  public enum ROMFormat
  {
    /// <summary>
    /// The file format was not detected
    /// </summary>
    unknown = 0,
    /// <summary>
    /// https://wiki.nesdev.com/w/index.php/INES
    /// </summary>
    iNES = 1,
    /// <summary>
    /// Universal NES Image Format, chunk-based
    /// </summary>
    UNIF = 2

  }
}
