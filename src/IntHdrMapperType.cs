namespace famiROM
{
  /// <summary>
  /// Mapper types not yet tested or validated
  /// </summary>
  public enum IntHdrMapperType
  {
    /// <summary>
    /// Numbering differs from iNES: CNROM is 1 here but mapper 3 in PCB.
    /// </summary>
    NROM = 0x0,
    CNROM = 0x1,
    UNROM = 0x2,
    GNROM = 0x3,
    MMC = 0x4
  }
}
