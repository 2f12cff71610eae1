/*
 * Describes cartridge board layouts and gives names for iNES mapper numbers. GetAll builds a fresh
 * list on every call. Each PCB in it pairs a mapper number and a board name with the allowed sizes
 * for PRG ROM, PRG RAM, CHR ROM and CHR RAM, plus a battery flag. LookupMapper turns a mapper
 * number into a display name, or null. Several boards share one mapper number, so the number alone
 * does not pick a board; the size arrays are what tell boards of the same mapper apart.
 */
namespace famiROM
{
  using System;
  using System.Collections.Generic;

  /// <summary>
  /// Combines mapper ID with PC board configuration
  /// </summary>
  public class PCB
  {
    /// <summary>
    /// Board name as listed in GetAll. A trailing asterisk keeps a variant apart from an entry with
    /// the same base name, as with UNROM and UNROM*.
    /// </summary>
    public string Board
    {
      get;
      set;
    }

    /// <summary>
    /// Mapper number this board belongs to. It is the same key that LookupMapper accepts.
    /// </summary>
    public int iNESMapper
    {
      get;
      set;
    }

    /// <summary>
    /// Each size array lists the alternative sizes the board accepts, in ascending order in GetAll.
    /// An empty array means the part is absent; for example, SMROM has no CHR ROM and one CHR RAM
    /// size.
    /// </summary>
    public int[] PRGRom
    {
      get;
      set;
    }

    public int[] PRGRam
    {
      get;
      set;
    }

    public int[] CHRRom
    {
      get;
      set;
    }

    public int[] CHRRam
    {
      get;
      set;
    }

    /// <summary>
    /// Set true in GetAll only for boards that also list a PRG RAM size.
    /// </summary>
    public bool AllowsBattery
    {
      get;
      set;
    }

    /// <summary>
    /// Leaves every array null and the mapper number at 0. Code using this constructor must fill
    /// the properties before reading any sizes.
    /// </summary>
    public PCB()
    {
    }

    /// <summary>
    /// Stores the arrays as given without copying them, so the PCB shares each array with the
    /// caller.
    /// </summary>
    public PCB(int inesMapper, string board, int[] prgRom, int[] prgRam, int[] chrRom, int[] chrRam, bool isBattery)
    {
      this.iNESMapper = inesMapper;
      this.Board = board;
      this.PRGRom = prgRom;
      this.PRGRam = prgRam;
      this.CHRRom = chrRom;
      this.CHRRam = chrRam;
      this.AllowsBattery = isBattery;
    }

    public static List<PCB> GetAll()
    {
      List<PCB> pcbs = new List<PCB>();
      // These two arrays are passed to many entries. Changing an element through one PCB changes
      // it for every board that received the same instance.
      int[] empty = new int[0];
      int[] WRAM8 = new int[] { 8 };
      pcbs.Add(new PCB(0, "NROM", new int[] { 16, 32 }, WRAM8, WRAM8, empty, false));
      // Mapper 1 boards differ only in their size lists and battery flag. SAROM, for example,
      // accepts CHR ROM of 16, 32 or 64, has one PRG RAM size and allows a battery.
      pcbs.Add(new PCB(1, "SAROM", new int[] { 64 }, WRAM8, new int[] { 16, 32, 64 }, empty, true));
      pcbs.Add(new PCB(1, "SBROM", new int[] { 64 }, empty, new int[] { 16, 32, 64 }, empty, false));
      pcbs.Add(new PCB(1, "SCROM", new int[] { 64 }, empty, new int[] { 128 }, empty, false));
      pcbs.Add(new PCB(1, "SEROM", new int[] { 32 }, empty, new int[] { 16, 32, 64 }, empty, false));
      pcbs.Add(new PCB(1, "SFROM", new int[] { 128, 256 }, empty, new int[] { 16, 32, 64 }, empty, false));
      pcbs.Add(new PCB(1, "SGROM", new int[] { 128, 256 }, empty, WRAM8, WRAM8, false));
      pcbs.Add(new PCB(1, "SHROM", new int[] { 32 }, empty, new int[] { 128 }, empty, false));
      pcbs.Add(new PCB(1, "SH1ROM", new int[] { 32 }, empty, new int[] { 128 }, empty, false));
      pcbs.Add(new PCB(1, "SIROM", new int[] { 32 }, WRAM8, new int[] { 16, 32, 64 }, empty, true));
      pcbs.Add(new PCB(1, "SJROM", new int[] { 128, 256 }, WRAM8, new int[] { 16, 32, 64 }, empty, true));
      pcbs.Add(new PCB(1, "SKROM", new int[] { 128, 256 }, WRAM8, new int[] { 128 }, empty, true));
      pcbs.Add(new PCB(1, "SLROM", new int[] { 128, 256 }, empty, new int[] { 128 }, empty, false));
      pcbs.Add(new PCB(1, "SMROM", new int[] { 256 }, empty, empty, WRAM8, false));
      pcbs.Add(new PCB(1, "SNROM", new int[] { 128, 256 }, WRAM8, WRAM8, WRAM8, true));
      pcbs.Add(new PCB(1, "SOROM", new int[] { 128, 256 }, new int[] { 16 }, WRAM8, WRAM8, true));
      pcbs.Add(new PCB(1, "SUROM", new int[] { 512 }, WRAM8, WRAM8, WRAM8, true));
      pcbs.Add(new PCB(1, "SXROM", new int[] { 128, 256, 512 }, new int[] { 32 }, WRAM8, WRAM8, true));
      pcbs.Add(new PCB(2, "UNROM", new int[] { 128 }, empty, empty, WRAM8, false));
      pcbs.Add(new PCB(2, "UOROM", new int[] { 256 }, empty, empty, WRAM8, false));
      pcbs.Add(new PCB(2, "UNROM*", new int[] { 256 }, WRAM8, empty, WRAM8, false));
      pcbs.Add(new PCB(3, "CNROM", new int[] { 16, 32 }, empty, new int[] { 32 }, empty, false));
      pcbs.Add(new PCB(3, "CNROM*", new int[] { 16, 32 }, empty, new int[] { 64 }, empty, false));
      pcbs.Add(new PCB(4, "TKROM", new int[] { 128, 256, 512 }, WRAM8, new int[] { 128, 256 }, empty, true));
      pcbs.Add(new PCB(4, "TLROM", new int[] { 128, 256, 512 }, empty, new int[] { 128, 256 }, empty, false));
      pcbs.Add(new PCB(4, "TNROM", new int[] { 128, 256, 512 }, WRAM8, empty, WRAM8, true));
      pcbs.Add(new PCB(4, "TSROM", new int[] { 128, 256, 512 }, WRAM8, new int[] { 128, 256 }, empty, false));
      pcbs.Add(new PCB(5, "EKROM", new int[] { 128, 256, 512, 1024 }, WRAM8, new int[] { 128, 256, 512, 1024 }, empty, true));
      pcbs.Add(new PCB(5, "ELROM", new int[] { 128, 256, 512, 1024 }, empty, new int[] { 128, 256, 512, 1024 }, empty, false));
      pcbs.Add(new PCB(5, "ETROM", new int[] { 128, 256, 512, 1024 }, new int[] { 16 }, new int[] { 128, 256, 512, 1024 }, empty, true));
      pcbs.Add(new PCB(5, "EWROM", new int[] { 128, 256, 512, 1024 }, new int[] { 32 }, new int[] { 128, 256, 512, 1024 }, empty, true));
      pcbs.Add(new PCB(9, "PNROM/PEEOROM", new int[] { 128 }, empty, new int[] { 128 }, empty, false));
      pcbs.Add(new PCB(9, "PNROM*", new int[] { 128 }, WRAM8, new int[] { 128 }, empty, true));
      return pcbs;
    }

    public static string LookupMapper(int inesMapper)
    {
      // The dictionary is rebuilt on every call. Add throws on a repeated key, so each number
      // appears once. Some names, such as NINA-003/NINA-006 under 79 and 113, appear under two
      // numbers, so a name does not map back to a single number.
      Dictionary<int, string> mmap = new Dictionary<int, string>();
      mmap.Add(0, "NROM");
      mmap.Add(1, "SxROM, MMC1");
      mmap.Add(2, "UxROM");
      mmap.Add(3, "CNROM");
      mmap.Add(4, "TxROM, MMC3, MMC6");
      mmap.Add(5, "ExROM, MMC5");
      mmap.Add(7, "AxROM");
      mmap.Add(9, "PxROM, MMC2");
      mmap.Add(10, "FxROM, MMC4");
      mmap.Add(11, "Color Dreams");
      mmap.Add(13, "CPROM");
      mmap.Add(15, "100-in-1 Contra Function 16");
      mmap.Add(16, "Bandai EPROM (24C02)");
      mmap.Add(18, "Jaleco SS8806");
      mmap.Add(19, "Namco 106, Namco 163");
      mmap.Add(21, "VRC4a, VRC4c");
      mmap.Add(22, "VRC2a");
      mmap.Add(23, "VRC2b, VRC4e");
      mmap.Add(24, "VRC6a");
      mmap.Add(25, "VRC4b, VRC4d");
      mmap.Add(26, "VRC6b");
      mmap.Add(34, "BNROM, NINA-101");
      mmap.Add(64, "RAMBO-1");
      mmap.Add(66, "GxROM, MxROM");
      mmap.Add(68, "After Burner");
      mmap.Add(69, "FME-7, Sunsoft 5B");
      mmap.Add(71, "Camerica/Codemasters");
      mmap.Add(73, "VRC3");
      mmap.Add(74, "Pirate MMC3 derivative");
      mmap.Add(75, "VRC1");
      mmap.Add(76, "Namco 109");
      mmap.Add(79, "NINA-003/NINA-006");
      mmap.Add(85, "VRC7");
      mmap.Add(86, "JALECO-JF-13");
      mmap.Add(94, "Senjou no Ookami");
      mmap.Add(105, "NES-EVENT");
      mmap.Add(113, "NINA-003/NINA-006");
      mmap.Add(118, "TxSROM, MMC3");
      mmap.Add(119, "TQROM, MMC3");
      mmap.Add(159, "Bandai EPROM (24C01)");
      mmap.Add(166, "SUBOR");
      mmap.Add(167, "SUBOR");
      mmap.Add(180, "Crazy Climber");
      mmap.Add(185, "CNROM with protection diodes");
      mmap.Add(192, "Pirate MMC3 derivative");
      mmap.Add(206, "DxROM, Namco 118 / MIMIC-1");
      mmap.Add(210, "Namco 106 variant");
      mmap.Add(228, "Action 52");
      mmap.Add(232, "Camerica/Codemasters Quattro");
      // Numbers not listed, such as 6 or any negative value, return null instead of throwing.
      // Callers must check for null before showing the result.
      if (mmap.ContainsKey(inesMapper))
        return mmap[inesMapper];
      return null;
    }
  }
}
