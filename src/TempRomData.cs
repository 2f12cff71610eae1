using System.Collections.Generic;

namespace famiROM
{
    /// <summary>
    /// The bins Edit joins into a new ROM, in list order.
    /// </summary>
    public class TempRomData
    {
        public List<Bin> prgBin = new List<Bin>();
        public List<Bin> chrBin = new List<Bin>();
        public Bin trainerBin;
    }
}
