using System;
using System.Collections.Generic;

namespace famiROM
{
  /// <summary>
  /// This type of ROM is one that contains nothing but ROM and maybe RAM chips.
  /// There is no header data.
  /// </summary>
  public class GenericRom : ROM
  {
    /// <summary>
    /// Both lists start null; nothing in this class fills them.
    /// </summary>
    public List<byte[]> PRGroms { get; set;}
    public List<byte[]> CHRroms { get; set;}

    #region ROM

    /// <summary>
    /// Every ROM member below throws NotImplementedException, so only the two lists are usable on
    /// this type.
    /// </summary>
    public override string Filename
    {
      get { throw new NotImplementedException(); }
      set { throw new NotImplementedException(); }
    }

    public override ROMFormat Format
    {
      get { throw new NotImplementedException(); }
    }

    public override int PRGbyteCount
    {
      get { throw new NotImplementedException(); }
    }

    public override int CHRbyteCount
    {
      get { throw new NotImplementedException(); }
    }

    public override void LoadRom(string rompath)
    {
      throw new NotImplementedException();
    }

    public override string Report()
    {
      throw new NotImplementedException();
    }

    #endregion ROM
  }
}
