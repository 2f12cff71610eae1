using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace famiROM.Tests
{
    /// <summary>
    /// One test a job, through the classes as Form1 joins them.
    /// </summary>
    public class JobTests
    {
        [Fact]
        public void Form1_OpensRomAndShowsItsReport()
        {
            var path = Roms.Write("game.nes", Roms.Header(2, 1, 0x01), Roms.Prg32, Roms.Chr8);
            using (var form = new Form1())
            {
                Roms.Call(form, "OpenRom", path);

                var report = Roms.Field<TextBox>(form, "txtReport").Lines;
                Assert.Equal("famiROM - game.nes", form.Text);
                Assert.Equal("game.nes", report[0]);
                Assert.Contains("iNES ver.: 1.0", report);
                Assert.Contains(new InternalHeader(Roms.Prg32).Print().Split('\n')[0].TrimEnd('\r'), report);
                Assert.Contains("raw title: " + new InternalHeader(Roms.Prg32).RawTitle, report);
                Assert.Contains("full (32): " + Roms.PrgSum(Roms.Prg32, 32768), report);
                Assert.Contains("32K: " + Roms.PrgSum(Roms.Prg32, 32768), report);
                Assert.Equal(Eprom.GetList(true).Count, Roms.Field<ComboBox>(form, "cboPrgEprom").Items.Count);
            }
        }

        [Fact]
        public void Form1_SplitsByRepeatsAndToEproms_NoneGoingInAsNull()
        {
            // CHR RAM: no CHR data, so the CHR chip stays "none".
            var path = Roms.Write("game.nes", Roms.Header(1, 0), Roms.Prg16);
            using (var form = new Form1())
            {
                Roms.Call(form, "OpenRom", path);
                Roms.Field<NumericUpDown>(form, "nudPrgRepeat").Value = 2;
                Roms.Click(form, "btnSplit_Click");
                Roms.Field<ComboBox>(form, "cboPrgEprom").SelectedIndex = 4;
                Roms.Click(form, "btnSplitEprom_Click");

                var written = Roms.Written(path);
                Assert.Equal(new[] { "game_prg_27C256_x2.bin", "game_prg_27C512_x4.bin" }, written.Keys.OrderBy(k => k));
                Assert.Equal(Roms.Repeat(Roms.Prg16, 2), written["game_prg_27C256_x2.bin"]);
                Assert.Equal(Roms.Repeat(Roms.Prg16, 4), written["game_prg_27C512_x4.bin"]);
                Assert.Equal("split: files written beside game.nes", Roms.Field<Label>(form, "lblStatus").Text);
            }
        }

        [Fact]
        public void INes10Report_ShowsHeaderBoardAndCrcs()
        {
            // Mapper 4 with battery, 128K PRG and 128K CHR: only TKROM takes a battery there.
            var prg = Roms.Data(131072, 4);
            var chr = Roms.Data(131072, 5);
            var header = Roms.Header(8, 16, 0x42, 0x00);
            var path = Roms.Write("mmc3.nes", header, prg, chr);

            var report = ROMFactory.Create(path).Report().Split(new[] { Environment.NewLine }, StringSplitOptions.None);

            var data = prg.Concat(chr).ToArray();
            Assert.Equal(new[]
            {
                "mmc3.nes",
                "iNES ver.: 1.0",
                " platform: NES",
                "   mapper: 4",
                "mirroring: Horizontal",
                " prg size: 128KB (1mb)",
                " chr size: 128KB (1mb)",
                "  prg ram: 8KB implied",
                "  battery: yes",
                "  trained: no",
                "TV system: NTSC (default)",
                "boards: (TxROM, MMC3, MMC6 [TKROM])",
                "CRC32 ",
                "      prg: " + Roms.Crc(prg),
                "      chr: " + Roms.Crc(chr),
                "     data: " + Roms.Crc(data),
                "     file: " + Roms.Crc(header.Concat(data).ToArray()),
                "",
            }, report);
        }

        [Fact]
        public void INes20Report_ReadsNes20FieldsThroughNibbles()
        {
            // Vs. System, mapper 0x101 (submapper 2), PRG RAM 8K + 32K battery, CHR RAM 8K,
            // PPU 3 and mode 2.
            var path = Roms.Write("vs.nes", Roms.Header(2, 1, 0x12, 0x09, 0x21, 0x00, 0x97, 0x07, 0x00, 0x23), Roms.Prg32, Roms.Chr8);

            var report = ROMFactory.Create(path).Report();

            Assert.Contains("iNES ver.: 2.0", report);
            Assert.Contains("VS. PPU: RP2C04_0002", report);
            Assert.Contains("VS. Mode: TKOBoxing", report);
            Assert.Contains("   mapper: 257", report);
            Assert.Contains(" prg size: 32KB (256kb)", report);
            Assert.Contains("  prg ram: 40KB (8KB wram, 32KB battery save)", report);
            Assert.Contains("  chr ram: 8KB (8KB vram, 0KB battery save)", report);
            Assert.Contains("boards: (version not supported for guessing)", report);
        }

        [Fact]
        public void UnifReport_ListsChunks()
        {
            var path = Roms.Write("game.unf", Roms.Unif(
                Roms.Chunk("MAPR", new byte[] { (byte)'N', (byte)'R', 0 }),
                Roms.Chunk("PRG0", Roms.Prg16), Roms.Chunk("CHR0", Roms.Chr8),
                Roms.Chunk("MIRR", new byte[] { 1 }), Roms.Chunk("BATR", new byte[0]),
                Roms.Chunk("TVCI", new byte[] { 1 }), Roms.Chunk("NAME", new byte[] { (byte)'T', 0 })));

            string report;
            // Another program reading the file leaves it open to readers only.
            using (new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                report = ROMFactory.Create(path).Report();
            }

            Assert.Equal(string.Join(Environment.NewLine,
                "game.unf", "UNIF reversion: 7", "PRG0 size: 16KB (128kb)", "CHR0 size: 8KB (64kb)",
                "VRAM override: False", "mapper: NR", "mirroring: Vertical", "battery: True",
                "TV standard: PAL", "embedded title: T"), report);
        }

        [Theory]
        [InlineData(16, "junk.bin" + "\n" + "unknown rom type")]
        [InlineData(15, "too short to identify")]
        public void UnknownFile_IsRefusedWithItsMessage(int length, string message)
        {
            var path = Roms.Write("junk.bin", new byte[length]);

            var ex = Assert.Throws<Exception>(() => ROMFactory.Create(path));

            Assert.Equal(message.Replace("\n", Environment.NewLine), ex.Message);
        }

        [Fact]
        public void INesSplitByRepeats_WritesExtrasPrgAndChr()
        {
            var trainer = Roms.Data(512, 6);
            var title = Roms.Data(128, 7);
            var path = Roms.Write("game.nes", Roms.Header(1, 1, 0x04), trainer, Roms.Prg16, Roms.Chr8, title);

            // Loaded by its bare name, the files still go beside it.
            Directory.SetCurrentDirectory(Path.GetDirectoryName(path));
            ROMFactory.Create("game.nes").Split(2, 1, true);

            var written = Roms.Written(path);
            Assert.Equal(4, written.Count);
            Assert.Equal(trainer, written["game_ffe.bin"]);
            Assert.Equal(Roms.Repeat(Roms.Prg16, 2), written["game_prg_27C256_x2.bin"]);
            Assert.Equal(Roms.Chr8, written["game_chr_2764.bin"]);
            Assert.Equal(title, written["game_title.bin"]);
        }

        [Fact]
        public void INesSplitToEproms_RepeatsEachToItsChip()
        {
            var path = Roms.Write("game.nes", Roms.Header(2, 1), Roms.Prg32, Roms.Chr8);
            var eproms = Eprom.GetList(true);

            Directory.SetCurrentDirectory(Path.GetDirectoryName(path));
            ROMFactory.Create("game.nes").Split(eproms[4], eproms[2], false);

            var written = Roms.Written(path);
            Assert.Equal(2, written.Count);
            Assert.Equal(Roms.Repeat(Roms.Prg32, 2), written["game_prg_27C512_x2.bin"]);
            Assert.Equal(Roms.Repeat(Roms.Chr8, 2), written["game_chr_27C128_x2.bin"]);
        }

        /// <summary>
        /// PRG1 is empty, so no file is written for it.
        /// </summary>
        static string UnifWithPrgAndChr()
        {
            return Roms.Write("game.unf", Roms.Unif(Roms.Chunk("PRG0", Roms.Prg16), Roms.Chunk("PRG1", new byte[0]), Roms.Chunk("CHR0", Roms.Chr8)));
        }

        [Fact]
        public void UnifSplitByRepeats_WritesPrgAndFirstChr()
        {
            var path = UnifWithPrgAndChr();

            Directory.SetCurrentDirectory(Path.GetDirectoryName(path));
            ROMFactory.Create("game.unf").Split(2, 1, false);

            var written = Roms.Written(path);
            Assert.Equal(2, written.Count);
            Assert.Equal(Roms.Repeat(Roms.Prg16, 2), written["game_PRG0_27C256_x2.bin"]);
            Assert.Equal(Roms.Chr8, written["game_CHR0_2764.bin"]);
        }

        [Fact]
        public void UnifSplitToEproms_RepeatsEachToItsChip()
        {
            var path = UnifWithPrgAndChr();
            var eproms = Eprom.GetList(false);

            Directory.SetCurrentDirectory(Path.GetDirectoryName(path));
            ROMFactory.Create("game.unf").Split(eproms[3], eproms[1], false);

            var written = Roms.Written(path);
            Assert.Equal(2, written.Count);
            Assert.Equal(Roms.Repeat(Roms.Prg16, 2), written["game_PRG0_27C256_x2.bin"]);
            Assert.Equal(Roms.Chr8, written["game_CHR0_2764.bin"]);
        }

        [Fact]
        public void Edit_BuildsRomFromBinsAndSavesIt()
        {
            var path = Path.Combine(Path.GetDirectoryName(Roms.Write("none", new byte[0])), "built.nes");
            using (var edit = new Edit())
            {
                var bins = Roms.Field<TempRomData>(edit, "_workingData");
                bins.prgBin.Add(new Bin { FileName = "a", Data = Roms.Prg16 });
                bins.prgBin.Add(new Bin { FileName = "b", Data = Roms.Prg32 });
                bins.chrBin.Add(new Bin { FileName = "c", Data = Roms.Chr8 });
                Roms.Field<NumericUpDown>(edit, "mapperNud").Value = 3;
                Roms.Field<ComboBox>(edit, "mirroringCombo").SelectedItem = "Vertical";

                Roms.Call(edit, "SaveRom", path);
            }

            Assert.Equal(Roms.Header(3, 1, 0x31).Concat(Roms.Prg16).Concat(Roms.Prg32).Concat(Roms.Chr8), File.ReadAllBytes(path));
        }

        [Fact]
        public void Edit_ManualTabRewritesOpenedRomsHeader()
        {
            var rest = Roms.Prg32.Concat(Roms.Chr8).ToArray();
            // Vs. System: the platform is kept.
            var original = Roms.Write("game.nes", Roms.Header(2, 1, 0x00, 0x01), rest);
            var copy = Path.Combine(Path.GetDirectoryName(original), "copy.nes");
            using (var edit = new Edit())
            {
                edit.OpenRom(ROMFactory.Create(original));
                Roms.Field<TabControl>(edit, "tabControl1").SelectedIndex = 1;
                Roms.Field<NumericUpDown>(edit, "mapperNud").Value = 2;
                Roms.Field<CheckBox>(edit, "batteryCheck").Checked = true;

                Roms.Call(edit, "SaveRom", copy);
            }

            Assert.Equal(Roms.Header(2, 1, 0x22, 0x01).Concat(rest), File.ReadAllBytes(copy));
        }

        [Fact]
        public void BinTools_ReportsComparesAndSwaps()
        {
            var meg = Roms.Data(1024 * 1024, 8);
            using (var form = new frmBinTools())
            {
                Roms.Set(form, "data1", meg);
                Roms.Set(form, "data2", meg.ToArray());

                Assert.Equal(string.Format("len: 1048576{0}crc: {1}{0}sum: {2:X4}{0}", Environment.NewLine, Roms.Crc(meg), meg.Sum(b => b) % 0x10000),
                    Roms.Call(form, "Report", meg));
                Roms.Click(form, "btnCompare_Click");
                Assert.Equal("same", Roms.Field<Label>(form, "label1").Text);

                Roms.Click(form, "btnSwap1A_Click");
                var swapped = Roms.Field<byte[]>(form, "data1");
                Assert.Equal(meg.Skip(0x10000).Take(0x10000), swapped.Skip(0x40000).Take(0x10000));
                Assert.Equal(meg.Skip(0xC0000).Take(0x10000), swapped.Skip(0x30000).Take(0x10000));
                Roms.Click(form, "btnCompare_Click");
                Assert.Equal("different at 0x10000", Roms.Field<Label>(form, "label1").Text);
            }
        }
    }
}
