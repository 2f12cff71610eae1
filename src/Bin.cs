namespace famiROM
{
    /// <summary>
    /// A binary file loaded into Edit: its name for the list and its bytes.
    /// </summary>
    public class Bin
    {
        public string FileName { get; set; }
        public byte[] Data { get; set; }
    }
}
