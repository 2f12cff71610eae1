/*
 * Windows Forms editor for iNES ROM headers and data. Opening a file identifies its format and
 * loads it. The file's PRG, CHR and trainer data go into Bin lists in _workingData, and its header
 * fields go into the controls. Saving builds a fresh iNES header from the controls. On the
 * binaries tab, the header is followed by the joined bins. On the manual tab, the header is
 * followed by everything after the first 16 bytes of the opened file. ResetEverything has to run
 * after InitializeComponent, because it fills the combos and spinners. The two size spinners share
 * _dnc and _last state so that their ValueChanged handlers can snap a typed or stepped value and
 * then accept their own write.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;

namespace famiROM
{
    public class Edit : Form
    {
        #region properties

        /// <summary>
        /// The opened ROM, or null for a new file. Save-as takes its folder and name from Filename,
        /// and the manual save copies its FileContent.
        /// </summary>
        iNES _original;
        /// <summary>
        /// Bins that the binaries tab edits and joins on save. The list order is the order the
        /// bytes are written in.
        /// </summary>
        TempRomData _workingData;
        bool _isDirty;

        /// <summary>
        /// Set just before the PRG handler writes a snapped value into its own spinner. The nested
        /// ValueChanged call then accepts that value instead of snapping it again.
        /// </summary>
        bool _dncPrg;
        /// <summary>
        /// Last accepted PRG size in KB. The sign of (new minus last) tells the handler which way
        /// the user moved.
        /// </summary>
        int _lastPrgK;

        /// <summary>
        /// CHR counterpart of _dncPrg.
        /// </summary>
        bool _dncChr;
        /// <summary>
        /// CHR counterpart of _lastPrgK.
        /// </summary>
        int _lastChrK;

        #endregion

        #region controls

        private IContainer components;
        private Label label6;
        private Label label7;
        private CheckBox batteryCheck;
        private Label label11;
        private ComboBox mirroringCombo;
        private Button saveAsButton;
        private Label label12;
        private ComboBox platformCombo;
        private NumericUpDown mapperNud;
        private GroupBox groupBox1;
        private ComboBox flags9TVCombo;
        private Label label13;
        private GroupBox groupBox2;
        private CheckBox flags10busConflictCheckbox;
        private Label label16;
        private CheckBox flags10sramCheckbox;
        private Label label15;
        private ComboBox flags10tvCombo;
        private Label label14;
        private Button newButton;
        private Button openRomButton;
        private Label label3;
        private ComboBox formatCombo;
        private StatusStrip statusStrip1;
        private ToolStripStatusLabel toolStripStatusLabel1;
        private SplitContainer splitContainer1;
        private TabControl tabControl1;
        private TabPage tabPage1;
        private Label label2;
        private Button loadPrgButton;
        private Label label5;
        private Button loadChrButton;
        private Button chrUpButton;
        private GroupBox groupBox3;
        private Label label10;
        private Button select;
        private Label trainerBinLabel;
        private Button chrDownButton;
        private ListBox prgListbox;
        private Button prgUpButton;
        private Button removePrgButton;
        private Button prgDownButton;
        private Button removeChrButton;
        private ListBox chrListbox;
        private TabPage tabPage2;
        private Label label4;
        private NumericUpDown prgSizeNumericUpDown;
        private Label label18;
        private NumericUpDown chrSizeNumericUpDown;
        private Label label19;
        private Label label17;
        private Label label20;
        private CheckBox isTrainedCheckBox;
        private Button removeTrainerButton;
        private CheckBox allowOddSizeCheckBox;
        private NumericUpDown prgRamUnitsNud;
        private Label label8;

        #endregion

        public Edit()
        {
            // Must come first: ResetEverything writes to controls that this call creates.
            InitializeComponent();

            ResetEverything();
        }

        private void Edit_Load(object sender, EventArgs e)
        {
        }

        #region general ui

        private void openRomButton_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog() { Filter = "iNES rom (*.nes)|*.nes" })
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    try
                    {
                        // The file is loaded before anything is reset, so a load that throws
                        // leaves the current form state as it was.
                        ROM rom = GetFile(dialog.FileName);
                        
                        // reset everything
                        ResetEverything();

                        // open rom
                        OpenRom(rom);
                    }
                    catch (Exception ex)
                    {
                        // Shows failures from identify/load, including GetFile's "unknown rom
                        // type" message, which carries the file name.
                        MessageBox.Show(ex.Message);
                    }
                }
            }
        }

        private void newButton_Click(object sender, EventArgs e)
        {
            ResetEverything();

            // Clears all data and controls, then marks the window title as an unsaved new file.
            Text = "Edit - {new file}";
        }

        private void saveAsButton_Click(object sender, EventArgs e)
        {
            using (SaveFileDialog sfd = new SaveFileDialog() { DefaultExt = "nes", Filter = "iNES (.nes)|*.nes" })
            {
                // When a ROM is open, the dialog starts in its folder and suggests "<name> -
                // copy.nes" so the source file isn't overwritten by default.
                if (_original != null)
                {
                    sfd.InitialDirectory = Path.GetDirectoryName(_original.Filename);
                    sfd.FileName = string.Format("{0} - copy.nes", Path.GetFileNameWithoutExtension(_original.Filename));
                }

                if (sfd.ShowDialog() == DialogResult.OK)
                {
                    SaveRom(sfd.FileName);

                    toolStripStatusLabel1.Text = string.Format("saved {0}", sfd.FileName);
                }
            }
        }

        private void tabControl1_Selected(object sender, TabControlEventArgs e)
        {
            // Each tab page's ToolTipText describes its save mode, and that text is shown in the
            // status bar.
            toolStripStatusLabel1.Text = tabControl1.SelectedTab.ToolTipText;
        }

        #endregion

        #region binaries ui

        private void loadPrgButton_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog() { Multiselect = true })
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    // Each selected file is read whole into memory and becomes one Bin named by
                    // its file name. New bins go after the existing ones, in the order the dialog
                    // returns them.
                    foreach (string path in dialog.FileNames)
                    {
                        using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
                        {
                            byte[] data = new byte[fs.Length];
                            fs.Read(data, 0, (int)fs.Length);

                            _workingData.prgBin.Add(new Bin()
                            {
                                FileName = Path.GetFileName(path),
                                Data = data
                            });
                        }
                    }

                    // Rebuilds the listbox from _workingData so the displayed order matches the
                    // join order used on save.
                    LoadPrgBinList();
                }
            }
        }
        /// <summary>
        /// Same as the PRG add handler, but appends to the CHR bin list.
        /// </summary>
        private void loadChrButton_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog() { Multiselect = true })
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    foreach (string path in dialog.FileNames)
                    {
                        using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
                        {
                            byte[] data = new byte[fs.Length];
                            fs.Read(data, 0, (int)fs.Length);

                            _workingData.chrBin.Add(new Bin()
                            {
                                FileName = Path.GetFileName(path),
                                Data = data
                            });
                        }
                    }

                    LoadChrBinList();
                }
            }
        }
        /// <summary>
        /// Swaps the selected PRG bin with the one after it.
        /// </summary>
        private void prgDownButton_Click(object sender, EventArgs e)
        {
            int i = prgListbox.SelectedIndex;

            // Returns with no selection (-1) or when the last item is selected, since there is no
            // next bin to swap with.
            if (i < 0 || i == _workingData.prgBin.Count - 1)
            {
                return;
            }

            Bin temp = _workingData.prgBin[i];
            _workingData.prgBin[i]      = _workingData.prgBin[i + 1];
            _workingData.prgBin[i + 1]  = temp;

            // Rebuilding the list clears the selection, so the moved item is selected again
            // afterwards. Repeated clicks then keep moving the same bin.
            LoadPrgBinList();

            prgListbox.SelectedIndex = i + 1;
        }
        /// <summary>
        /// Swaps the selected PRG bin with the one before it. Nothing happens with no selection or
        /// when the first item is selected.
        /// </summary>
        private void prgUpButton_Click(object sender, EventArgs e)
        {
            int i = prgListbox.SelectedIndex;

            if (i < 0 || i == 0)
            {
                return;
            }

            Bin temp = _workingData.prgBin[i];
            _workingData.prgBin[i]      = _workingData.prgBin[i - 1];
            _workingData.prgBin[i - 1]  = temp;

            LoadPrgBinList();

            prgListbox.SelectedIndex = i - 1;
        }
        /// <summary>
        /// CHR version of the move-down handler, with the same guards and reselection.
        /// </summary>
        private void chrDownButton_Click(object sender, EventArgs e)
        {
            int i = chrListbox.SelectedIndex;

            if (i < 0 || i == _workingData.chrBin.Count - 1)
            {
                return;
            }

            Bin temp = _workingData.chrBin[i];
            _workingData.chrBin[i]      = _workingData.chrBin[i + 1];
            _workingData.chrBin[i + 1]  = temp;

            LoadChrBinList();

            chrListbox.SelectedIndex = i + 1;
        }
        /// <summary>
        /// CHR version of the move-up handler.
        /// </summary>
        private void chrUpButton_Click(object sender, EventArgs e)
        {
            int i = chrListbox.SelectedIndex;

            if (i < 0 || i == 0)
            {
                return;
            }

            Bin temp = _workingData.chrBin[i];
            _workingData.chrBin[i]      = _workingData.chrBin[i - 1];
            _workingData.chrBin[i - 1]  = temp;

            LoadChrBinList();

            chrListbox.SelectedIndex = i - 1;
        }
        /// <summary>
        /// Deletes the selected PRG bin. After the rebuild nothing is selected.
        /// </summary>
        private void removePrgButton_Click(object sender, EventArgs e)
        {
            int i = prgListbox.SelectedIndex;

            if (i < 0)
            {
                return;
            }

            _workingData.prgBin.RemoveAt(i);

            LoadPrgBinList();
        }
        /// <summary>
        /// Deletes the selected CHR bin. After the rebuild nothing is selected.
        /// </summary>
        private void removeChrButton_Click(object sender, EventArgs e)
        {
            int i = chrListbox.SelectedIndex;

            if (i < 0)
            {
                return;
            }

            _workingData.chrBin.RemoveAt(i);

            LoadChrBinList();
        }

        private void removeTrainerButton_Click(object sender, EventArgs e)
        {
            MessageBox.Show("that doesn't work yet!");
        }
        #endregion

        #region manual ui
        private void prgSizeNumericUpDown_ValueChanged(object sender, EventArgs e)
        {
            // The value is read as whole KB, and directLastSize gives the direction of the change.
            int newValue = (int)prgSizeNumericUpDown.Value;
            int directLastSize = newValue - _lastPrgK;

            // lock past a dnc, powers of two are always fine
            if (_dncPrg || Eprom.IsPowerOfTwo((uint)newValue))
            {
                // Accepts the value without snapping when it comes from the handler's own write or
                // when Eprom.IsPowerOfTwo accepts it. Either way it becomes the new reference
                // size.
                _dncPrg = false;
                _lastPrgK = newValue;
                return;
            }

            // With odd sizes allowed, values snap to multiples of the spinner Increment (16). For
            // example, 100 KB gives 100/16 = 6.25, rounded to 6, so 96.
            if (allowOddSizeCheckBox.Checked)
            {
                // snap to the nearest increment
                int step = (int)prgSizeNumericUpDown.Increment;
                int snapped = (int)(Math.Round((decimal)newValue / step, MidpointRounding.AwayFromZero) * step);

                // If snapping lands back on the last size, the value is pushed one step in the
                // direction the user moved. For example, from 96, typing 90 snaps to 96, then
                // drops to 80. This keeps small moves from getting stuck.
                if (snapped == _lastPrgK)
                {
                    if (directLastSize > 0)
                        snapped += step;
                    else if (directLastSize < 0)
                        snapped -= step;
                }

                // set flag to dnc, then trigger changed value again
                if (snapped != newValue)
                {
                    // The flag must be set before the write, because assigning Value raises
                    // ValueChanged again, re-entering this method.
                    _dncPrg = true;
                    prgSizeNumericUpDown.Value = snapped;
                }
            }
            else
            {
                // Without odd sizes, the loop finds the highest set bit of the value that is at
                // most 4096. Moving up then doubles it. Stepping from 64 to 80 gives 64, doubled
                // to 128. Stepping from 128 down to 112 gives 64. The up arrow doubles and the
                // down arrow halves.
                int slotSize = 4096;

                while (slotSize > 0 && (slotSize & newValue) == 0)
                    slotSize >>= 1;

                if (directLastSize > 0)
                    slotSize <<= 1;

                // Caps the doubled result at 4096, the spinner's Maximum.
                slotSize = Math.Min(slotSize, 4096);

                // set flag to dnc, then trigger changed value again
                if (slotSize != newValue)
                {
                    _dncPrg = true;
                    prgSizeNumericUpDown.Value = slotSize;
                }
            }

            // Records the final spinner value, which is the snapped one if a write happened, as
            // the reference for the next change.
            _lastPrgK = (int)prgSizeNumericUpDown.Value;
        }
        private void chrSizeNumericUpDown_ValueChanged(object sender, EventArgs e)
        {
            // Same snapping as the PRG handler, using the CHR Increment of 8 and a 1024 KB ceiling
            // in the power-of-two branch.
            int newValue = (int)chrSizeNumericUpDown.Value;
            int directLastSize = newValue - _lastChrK;

            // lock past a dnc, powers of two are always fine
            if (_dncChr || Eprom.IsPowerOfTwo((uint)newValue))
            {
                _dncChr = false;
                _lastChrK = newValue;
                return;
            }

            if (allowOddSizeCheckBox.Checked)
            {
                // snap to the nearest increment
                int step = (int)chrSizeNumericUpDown.Increment;
                int snapped = (int)(Math.Round((decimal)newValue / step, MidpointRounding.AwayFromZero) * step);

                if (snapped == _lastChrK)
                {
                    if (directLastSize > 0)
                        snapped += step;
                    else if (directLastSize < 0)
                        snapped -= step;
                }

                // set flag to dnc, then trigger changed value again
                if (snapped != newValue)
                {
                    _dncChr = true;
                    chrSizeNumericUpDown.Value = snapped;
                }
            }
            else
            {
                // The search starts at 1024 and the result is capped at 1024. Stepping up from
                // 1024 to 1032 gives 1024, doubled to 2048, then capped back to 1024.
                int slotSize = 1024;

                while (slotSize > 0 && (slotSize & newValue) == 0)
                    slotSize >>= 1;

                if (directLastSize > 0)
                    slotSize <<= 1;

                slotSize = Math.Min(slotSize, 1024);

                // set flag to dnc, then trigger changed value again
                if (slotSize != newValue)
                {
                    _dncChr = true;
                    chrSizeNumericUpDown.Value = slotSize;
                }
            }

            _lastChrK = (int)chrSizeNumericUpDown.Value;
        }
        #endregion
        #region meat

        /// <summary>
        /// reset state of page and ui
        /// </summary>
        private void ResetEverything()
        {
            _original       = null;
            // A new TempRomData drops every bin and the trainer. The controls are then rebound and
            // reset to match.
            _workingData    = new TempRomData();

            toolStripStatusLabel1.Text = string.Empty;

            // bind the listboxes
            BindMappers();
            BindMirroring();
            BindPlatform();
            BindFlags9Tv();
            BindFlags10Tv();

            //reset the form forms
            mapperNud.Value                = 0;
            batteryCheck.Checked           = false;
            prgRamUnitsNud.Value           = 0;

            prgListbox.Items.Clear();
            chrListbox.Items.Clear();
            trainerBinLabel.Text           = string.Empty;

            // These assignments raise the size handlers. Setting _last afterwards makes 64 the
            // reference for the next step.
            prgSizeNumericUpDown.Value  = 64;
            chrSizeNumericUpDown.Value  = 64;
            allowOddSizeCheckBox.Checked= false;
            isTrainedCheckBox.Checked   = false;

            // reset the dnc helper
            _lastPrgK = (int)prgSizeNumericUpDown.Value;
            _lastChrK = (int)chrSizeNumericUpDown.Value;
        }

        /// <summary>
        /// get openfiledialog file as rom
        /// </summary>
        /// <param name="rompath"></param>
        /// <returns></returns>
        private ROM GetFile(string rompath)
        {
            ROM rom = null;

            string name = Path.GetFileName(rompath);

            ROMFormat format = ROM.Identify(rompath);

            // The format comes from ROM.Identify on the path. Only UNIF and iNES are loaded; any
            // other result throws with the file name.
            switch (format)
            {
                case ROMFormat.UNIF:
                    rom = new UNIF();
                    rom.LoadRom(rompath);
                    break;

                case ROMFormat.iNES:
                    rom = new iNES();
                    rom.LoadRom(rompath);
                    break;

                case ROMFormat.unknown:
                default:
                    throw new Exception(name + Environment.NewLine + "unknown rom type");
            }

            return rom;
        }

        /// <summary>
        /// will load a ROM and update all form items with the data
        /// </summary>
        /// <param name="rom"></param>
        public void OpenRom(ROM rom)
        {
            // Only an iNES ROM whose header Version is "1.0" is accepted, since the header is cast
            // to iNESHeader10 below. Anything else only shows a message.
            if (!(rom is iNES) || ((iNES)rom).Header.Version != "1.0")
            {
                // only opening version 1.0
                MessageBox.Show("only iNES 1.0 roms supported for now");
                return;
            }

            // original
            _original           = (iNES)rom;
            iNESHeader10 header = (iNESHeader10)_original.Header;           

            // Fresh lists, so bins added before opening are dropped, and the ROM's data becomes
            // the only initial bin in each list.
            _workingData.prgBin = new List<Bin>();
            _workingData.chrBin = new List<Bin>();


            // prg bin
            if (_original.PRGbyteCount > 0)
            {
                // add an initial bin
                _workingData.prgBin.Add(new Bin()
                {
                    Data        = _original.PRGrom,
                    FileName    = "PRG"
                });

                // Integer division, so for example 24,576 bytes gives 24 KB. Any remainder under 1
                // KB does not show in the spinner.
                int kilobytes = _original.PRGbyteCount / 1024;

                // The ValueChanged handler may snap this value. If the spinner ends up different
                // from the file's size, odd sizes are enabled and the value is set again.
                prgSizeNumericUpDown.Value = kilobytes;

                // odd size
                if (prgSizeNumericUpDown.Value != kilobytes)
                {
                    allowOddSizeCheckBox.Checked    = true;
                    prgSizeNumericUpDown.Value      = kilobytes;
                }

                // Keeps the loaded size as the reference, so the next arrow step is measured from
                // it.
                _lastPrgK = (int)prgSizeNumericUpDown.Value;
            }
            else
            {
                // valid but not used?
                prgSizeNumericUpDown.Value = (_lastPrgK = 0);
            }

            LoadPrgBinList();

            
            // chr bin
            if (_original.CHRbyteCount > 0)
            {
                _workingData.chrBin.Add(new Bin()
                {
                    Data     = _original.CHRrom,
                    FileName = "CHR"
                });

                // CHR size follows the same KB conversion and odd-size retry as PRG.
                int kilobytes = _original.CHRbyteCount / 1024;

                chrSizeNumericUpDown.Value = kilobytes;

                if (chrSizeNumericUpDown.Value != kilobytes)
                {
                    allowOddSizeCheckBox.Checked    = true;
                    chrSizeNumericUpDown.Value      = kilobytes;
                }

                _lastChrK = (int)chrSizeNumericUpDown.Value;
            }
            else
            {
                // valid but not used?
                chrSizeNumericUpDown.Value = (_lastChrK = 0);
            }

            LoadChrBinList();


            // trainer bin
            if (_original.TrainerRom != null)
                _workingData.trainerBin = new Bin() { Data = _original.TrainerRom, FileName = "trainer" };
            // Updates the label only when a trainer exists. Otherwise the label keeps the empty
            // text set by ResetEverything.
            LoadTrainerBin();


            // form settings
            isTrainedCheckBox.Checked = header.IsTrained;

            mapperNud.Value = header.Mapper;
            // Enum name strings match the items that BindMirroring and BindPlatform bind, so
            // SelectedItem finds them.
            mirroringCombo.SelectedItem = header.Mirroring.ToString();
            batteryCheck.Checked = header.IsBatteryBackup;
            platformCombo.SelectedItem = header.Platform.ToString();
            prgRamUnitsNud.Value = header.PRGRamUnits;

            // combos here
            flags9TVCombo.SelectedItem = header.Flags9TvSystem;


            toolStripStatusLabel1.Text = "opened " + _original.Filename;
            Text = "Edit - " + Path.GetFileName(_original.Filename);
        }
        /// <summary>
        /// Shows each PRG bin's FileName in list order. List indexes match prgBin indexes, which
        /// the move and remove handlers rely on.
        /// </summary>
        private void LoadPrgBinList()
        {
            prgListbox.Items.Clear();

            for (int i = 0; i < _workingData.prgBin.Count; i++)
                prgListbox.Items.Add(_workingData.prgBin[i].FileName);
        }
        private void LoadChrBinList()
        {
            chrListbox.Items.Clear();

            for (int i = 0; i < _workingData.chrBin.Count; i++)
                chrListbox.Items.Add(_workingData.chrBin[i].FileName);
        }
        /// <summary>
        /// Sets the label only when a trainer bin exists. It never clears the label.
        /// </summary>
        private void LoadTrainerBin()
        {
            if (_workingData.trainerBin != null)
                trainerBinLabel.Text = _workingData.trainerBin.FileName;
        }

        #region general data binding

        /// <summary>
        /// NOT A VERSION
        /// </summary>
        private void BindMappers()
        {
            // Fills the format combo with the single entry "1.0". SaveRom compares against that
            // string before writing.
            formatCombo.Items.Clear();

            formatCombo.Items.Add("1.0");

            formatCombo.SelectedIndex = 0;
        }

        private void BindMirroring()
        {
            // The DataSource is cleared first so the combo rebinds to the enum names. SaveRom
            // parses SelectedValue back with Enum.Parse.
            mirroringCombo.DataSource = null;

            string[] items = Enum.GetNames(typeof(iNESHeader.MirroringOption));

            mirroringCombo.DataSource = items;
        }

        private void BindPlatform()
        {
            platformCombo.DataSource = null;

            string[] items = Enum.GetNames(typeof(iNESHeader.PlatformOption));

            platformCombo.DataSource = items;
        }

        private void BindFlags9Tv()
        {
            flags9TVCombo.Items.Clear();

            flags9TVCombo.Items.Add(iNESHeader10.Flags9TvSystemType.NTSC);
            flags9TVCombo.Items.Add(iNESHeader10.Flags9TvSystemType.PAL);

            flags9TVCombo.SelectedIndex = 0;
        }

        /// <summary>
        /// Binds the TV system values. The combo sits in the hidden, disabled groupBox2, and
        /// SaveRom doesn't read it.
        /// </summary>
        private void BindFlags10Tv()
        {
            flags10tvCombo.Items.Clear();

            flags10tvCombo.Items.Add(iNESHeader10.Flags10TvSystemType.NTSC);
            flags10tvCombo.Items.Add(iNESHeader10.Flags10TvSystemType.PAL);
            flags10tvCombo.Items.Add(iNESHeader10.Flags10TvSystemType.DUAL);

            flags10tvCombo.SelectedIndex = 0;
        }

        #endregion

        private void SaveRom(string filename)
        {
            // version check
            if ((string)formatCombo.SelectedItem != "1.0")
            {
                MessageBox.Show("iNES version not supported");
                return;
            }

            iNES iNES = new iNES((string)formatCombo.SelectedItem);
            iNESHeader10 header = (iNESHeader10)iNES.Header;

            // update header from form
            header.Mapper = (int)mapperNud.Value;

            // Header fields come from the controls, whichever tab is active. The combo strings are
            // parsed back into their enums.
            header.Mirroring = (iNESHeader.MirroringOption)Enum.Parse(typeof(iNESHeader.MirroringOption), (string)mirroringCombo.SelectedValue);

            header.IsBatteryBackup = batteryCheck.Checked;

            header.Platform = (iNESHeader.PlatformOption)Enum.Parse(typeof(iNESHeader.PlatformOption), (string)platformCombo.SelectedValue);

            header.PRGRamUnits = (int)prgRamUnitsNud.Value;

            header.Flags9TvSystem = (iNESHeader10.Flags9TvSystemType)flags9TVCombo.SelectedItem;


            // use binary tabs or manual?
            if (tabControl1.SelectedIndex == 0)
            {
                #region binaries tab

                #region prgbin

                if (_workingData.prgBin != null)
                {
                    // what is the size?
                    int size = 0;

                    // Total size is the sum of all bins. For example, two 16384-byte bins give
                    // 32768. Each bin is then copied at its running offset, in list order.
                    for (int i = 0; i < _workingData.prgBin.Count; i++)
                        size += _workingData.prgBin[i].Data.Length;


                    // join the stuff
                    byte[] prgData = new byte[size];

                    int pos = 0;
                    for (int i = 0; i < _workingData.prgBin.Count; i++)
                    {
                        _workingData.prgBin[i].Data.CopyTo(prgData, pos);

                        pos += _workingData.prgBin[i].Data.Length;
                    }


                    // write prg
                    iNES.PRGrom = prgData;

                    // yes, redundant
                    header.PRGbyteCount = iNES.PRGrom.Length;
                }

                #endregion

                #region chrbin

                if (_workingData.chrBin != null)
                {
                    // what is the size?
                    int size = 0;

                    for (int i = 0; i < _workingData.chrBin.Count; i++)
                        size += _workingData.chrBin[i].Data.Length;


                    // join the stuff
                    byte[] chrData = new byte[size];

                    int pos = 0;
                    for (int i = 0; i < _workingData.chrBin.Count; i++)
                    {
                        _workingData.chrBin[i].Data.CopyTo(chrData, pos);

                        pos += _workingData.chrBin[i].Data.Length;
                    }


                    // save data
                    iNES.CHRrom = chrData;

                    // The CHR byte count comes from the joined length, the same as PRG.
                    header.CHRbyteCount = iNES.CHRrom.Length;
                }

                #endregion

                #region trainerbin

                if (_workingData.trainerBin != null)
                {
                    // A trainer must be exactly 512 bytes. Any other size throws before the output
                    // file is created.
                    if (_workingData.trainerBin.Data.Length != 512)
                        throw new Exception("invalid trainer size");

                    iNES.TrainerRom = _workingData.trainerBin.Data;

                    header.IsTrained = true;
                }
                else
                {
                    header.IsTrained = false;
                }

                #endregion

                using (FileStream fs = File.Create(filename))
                {
                    // File layout is the first 16 bytes of the header's byte[] conversion, then
                    // the 512-byte trainer when IsTrained is set, then PRG, then CHR.
                    fs.Write((byte[])header, 0, 16);

                    if (header.IsTrained)
                        fs.Write(iNES.TrainerRom, 0, 512);

                    if (iNES.PRGrom != null)
                        fs.Write(iNES.PRGrom, 0, iNES.PRGrom.Length);

                    if (iNES.CHRrom != null)
                        fs.Write(iNES.CHRrom, 0, iNES.CHRrom.Length);

                    fs.Flush();
                    fs.Close();
                }

                #endregion
            }
            else if (tabControl1.SelectedIndex == 1)
            {
                #region manual tab

                // Sizes are KB times 1024. For example, 256 KB gives 262144 bytes in the header.
                int prgKb       = (int)prgSizeNumericUpDown.Value;
                int prgBytes    = prgKb * 1024;
                header.PRGbyteCount = prgBytes;

                int chrKb       = (int)chrSizeNumericUpDown.Value;
                int chrBytes    = chrKb * 1024;
                header.CHRbyteCount = chrBytes;

                #region trainer
                // Only the header flag changes here; no trainer bytes are added or removed.
                header.IsTrained = isTrainedCheckBox.Checked;

                #endregion

                using (FileStream fs = File.Create(filename))
                {
                    // write the new header
                    fs.Write((byte[])header, 0, 16);

                    // write everything else
                    if (_original != null && _original.FileContent != null)
                    {
                        // Everything after the opened file's 16-byte header is copied unchanged,
                        // whatever sizes the new header states. With no file opened, only the
                        // header is written.
                        int rest = _original.FileContent.Length - 16;

                        if (rest > 0)
                            fs.Write(_original.FileContent, 16, rest);
                    }


                    fs.Flush();
                    fs.Close();
                }

                #endregion
            }
            else
            {
                // Thrown when neither tab index 0 nor 1 is selected.
                throw new NotImplementedException("unknown rom build");
            }
        }
        #endregion

        #region designer

        protected override void Dispose(bool disposing)
        {
            // Disposes the designer component container when one exists, then lets the base Form
            // dispose the controls.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates, lays out and wires every control. The spinner limits set here are what the size
        /// handlers snap within: PRG 16–4096 in steps of 16, CHR up to 2040 in steps of 8. The
        /// designer start values are replaced by ResetEverything.
        /// </summary>
        private void InitializeComponent()
        {
            this.label6 = new Label();
            this.label7 = new Label();
            this.batteryCheck = new CheckBox();
            this.label11 = new Label();
            this.mirroringCombo = new ComboBox();
            this.saveAsButton = new Button();
            this.label12 = new Label();
            this.platformCombo = new ComboBox();
            this.mapperNud = new NumericUpDown();
            this.groupBox1 = new GroupBox();
            this.prgRamUnitsNud = new NumericUpDown();
            this.label8 = new Label();
            this.flags9TVCombo = new ComboBox();
            this.label13 = new Label();
            this.groupBox2 = new GroupBox();
            this.flags10busConflictCheckbox = new CheckBox();
            this.label16 = new Label();
            this.flags10sramCheckbox = new CheckBox();
            this.label15 = new Label();
            this.flags10tvCombo = new ComboBox();
            this.label14 = new Label();
            this.newButton = new Button();
            this.openRomButton = new Button();
            this.label3 = new Label();
            this.formatCombo = new ComboBox();
            this.statusStrip1 = new StatusStrip();
            this.toolStripStatusLabel1 = new ToolStripStatusLabel();
            this.splitContainer1 = new SplitContainer();
            this.tabControl1 = new TabControl();
            this.tabPage1 = new TabPage();
            this.label2 = new Label();
            this.loadPrgButton = new Button();
            this.label5 = new Label();
            this.loadChrButton = new Button();
            this.chrUpButton = new Button();
            this.groupBox3 = new GroupBox();
            this.removeTrainerButton = new Button();
            this.label10 = new Label();
            this.select = new Button();
            this.trainerBinLabel = new Label();
            this.chrDownButton = new Button();
            this.prgListbox = new ListBox();
            this.prgUpButton = new Button();
            this.removePrgButton = new Button();
            this.prgDownButton = new Button();
            this.removeChrButton = new Button();
            this.chrListbox = new ListBox();
            this.tabPage2 = new TabPage();
            this.allowOddSizeCheckBox = new CheckBox();
            this.label20 = new Label();
            this.isTrainedCheckBox = new CheckBox();
            this.label18 = new Label();
            this.chrSizeNumericUpDown = new NumericUpDown();
            this.label19 = new Label();
            this.label17 = new Label();
            this.prgSizeNumericUpDown = new NumericUpDown();
            this.label4 = new Label();
            ((ISupportInitialize)(this.mapperNud)).BeginInit();
            this.groupBox1.SuspendLayout();
            ((ISupportInitialize)(this.prgRamUnitsNud)).BeginInit();
            this.groupBox2.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.tabPage2.SuspendLayout();
            ((ISupportInitialize)(this.chrSizeNumericUpDown)).BeginInit();
            ((ISupportInitialize)(this.prgSizeNumericUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new Point(10, 41);
            this.label6.Margin = new Padding(2, 0, 2, 0);
            this.label6.Name = "label6";
            this.label6.Size = new Size(42, 13);
            this.label6.TabIndex = 11;
            this.label6.Text = "mapper";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new Point(10, 95);
            this.label7.Margin = new Padding(2, 0, 2, 0);
            this.label7.Name = "label7";
            this.label7.Size = new Size(39, 13);
            this.label7.TabIndex = 10;
            this.label7.Text = "battery";
            // 
            // batteryCheck
            // 
            this.batteryCheck.AutoSize = true;
            this.batteryCheck.Location = new Point(86, 96);
            this.batteryCheck.Margin = new Padding(2, 3, 2, 3);
            this.batteryCheck.Name = "batteryCheck";
            this.batteryCheck.Size = new Size(15, 14);
            this.batteryCheck.TabIndex = 9;
            this.batteryCheck.UseVisualStyleBackColor = true;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new Point(10, 68);
            this.label11.Margin = new Padding(2, 0, 2, 0);
            this.label11.Name = "label11";
            this.label11.Size = new Size(46, 13);
            this.label11.TabIndex = 7;
            this.label11.Text = "mirroring";
            // 
            // mirroringCombo
            // 
            this.mirroringCombo.DropDownStyle = ComboBoxStyle.DropDownList;
            this.mirroringCombo.FormattingEnabled = true;
            this.mirroringCombo.Location = new Point(86, 65);
            this.mirroringCombo.Margin = new Padding(2, 3, 2, 3);
            this.mirroringCombo.Name = "mirroringCombo";
            this.mirroringCombo.Size = new Size(120, 21);
            this.mirroringCombo.TabIndex = 8;
            // 
            // saveAsButton
            // 
            this.saveAsButton.Location = new Point(235, 12);
            this.saveAsButton.Margin = new Padding(2, 3, 2, 3);
            this.saveAsButton.Name = "saveAsButton";
            this.saveAsButton.Size = new Size(74, 23);
            this.saveAsButton.TabIndex = 2;
            this.saveAsButton.Text = "save as";
            this.saveAsButton.UseVisualStyleBackColor = true;
            this.saveAsButton.Click += new EventHandler(this.saveAsButton_Click);
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new Point(10, 121);
            this.label12.Margin = new Padding(2, 0, 2, 0);
            this.label12.Name = "label12";
            this.label12.Size = new Size(44, 13);
            this.label12.TabIndex = 6;
            this.label12.Text = "platform";
            // 
            // platformCombo
            // 
            this.platformCombo.DropDownStyle = ComboBoxStyle.DropDownList;
            this.platformCombo.FormattingEnabled = true;
            this.platformCombo.Location = new Point(86, 118);
            this.platformCombo.Margin = new Padding(2, 3, 2, 3);
            this.platformCombo.Name = "platformCombo";
            this.platformCombo.Size = new Size(120, 21);
            this.platformCombo.TabIndex = 5;
            // 
            // mapperNud
            // 
            this.mapperNud.Location = new Point(86, 39);
            this.mapperNud.Margin = new Padding(2, 3, 2, 3);
            this.mapperNud.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            this.mapperNud.Name = "mapperNud";
            this.mapperNud.Size = new Size(120, 20);
            this.mapperNud.TabIndex = 4;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.prgRamUnitsNud);
            this.groupBox1.Controls.Add(this.label8);
            this.groupBox1.Controls.Add(this.flags9TVCombo);
            this.groupBox1.Controls.Add(this.label13);
            this.groupBox1.Location = new Point(6, 145);
            this.groupBox1.Margin = new Padding(2, 3, 2, 3);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new Padding(2, 3, 2, 3);
            this.groupBox1.Size = new Size(217, 81);
            this.groupBox1.TabIndex = 3;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "extended flags";
            // 
            // prgRamUnitsNud
            // 
            this.prgRamUnitsNud.Location = new Point(80, 19);
            this.prgRamUnitsNud.Margin = new Padding(2, 3, 2, 3);
            this.prgRamUnitsNud.Name = "prgRamUnitsNud";
            this.prgRamUnitsNud.Size = new Size(120, 20);
            this.prgRamUnitsNud.TabIndex = 0;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new Point(4, 21);
            this.label8.Margin = new Padding(2, 0, 2, 0);
            this.label8.Name = "label8";
            this.label8.Size = new Size(57, 13);
            this.label8.TabIndex = 1;
            this.label8.Text = "wram units";
            // 
            // flags9TVCombo
            // 
            this.flags9TVCombo.DropDownStyle = ComboBoxStyle.DropDownList;
            this.flags9TVCombo.FormattingEnabled = true;
            this.flags9TVCombo.Items.AddRange(new object[] { "0", "1" });
            this.flags9TVCombo.Location = new Point(80, 45);
            this.flags9TVCombo.Margin = new Padding(2, 3, 2, 3);
            this.flags9TVCombo.Name = "flags9TVCombo";
            this.flags9TVCombo.Size = new Size(120, 21);
            this.flags9TVCombo.TabIndex = 2;
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new Point(4, 48);
            this.label13.Margin = new Padding(2, 0, 2, 0);
            this.label13.Name = "label13";
            this.label13.Size = new Size(51, 13);
            this.label13.TabIndex = 3;
            this.label13.Text = "tv system";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.flags10busConflictCheckbox);
            this.groupBox2.Controls.Add(this.label16);
            this.groupBox2.Controls.Add(this.flags10sramCheckbox);
            this.groupBox2.Controls.Add(this.label15);
            this.groupBox2.Controls.Add(this.flags10tvCombo);
            this.groupBox2.Controls.Add(this.label14);
            this.groupBox2.Enabled = false;
            this.groupBox2.Location = new Point(6, 232);
            this.groupBox2.Margin = new Padding(2, 3, 2, 3);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Padding = new Padding(2, 3, 2, 3);
            this.groupBox2.Size = new Size(217, 99);
            this.groupBox2.TabIndex = 2;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "unofficial flags (disabled)";
            this.groupBox2.Visible = false;
            // 
            // flags10busConflictCheckbox
            // 
            this.flags10busConflictCheckbox.AutoSize = true;
            this.flags10busConflictCheckbox.Location = new Point(80, 69);
            this.flags10busConflictCheckbox.Margin = new Padding(2, 3, 2, 3);
            this.flags10busConflictCheckbox.Name = "flags10busConflictCheckbox";
            this.flags10busConflictCheckbox.Size = new Size(15, 14);
            this.flags10busConflictCheckbox.TabIndex = 0;
            this.flags10busConflictCheckbox.UseVisualStyleBackColor = true;
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new Point(10, 70);
            this.label16.Margin = new Padding(2, 0, 2, 0);
            this.label16.Name = "label16";
            this.label16.Size = new Size(66, 13);
            this.label16.TabIndex = 1;
            this.label16.Text = "bus conflicts";
            // 
            // flags10sramCheckbox
            // 
            this.flags10sramCheckbox.AutoSize = true;
            this.flags10sramCheckbox.Location = new Point(80, 49);
            this.flags10sramCheckbox.Margin = new Padding(2, 3, 2, 3);
            this.flags10sramCheckbox.Name = "flags10sramCheckbox";
            this.flags10sramCheckbox.Size = new Size(15, 14);
            this.flags10sramCheckbox.TabIndex = 2;
            this.flags10sramCheckbox.UseVisualStyleBackColor = true;
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new Point(10, 49);
            this.label15.Margin = new Padding(2, 0, 2, 0);
            this.label15.Name = "label15";
            this.label15.Size = new Size(71, 13);
            this.label15.TabIndex = 3;
            this.label15.Text = "sram disabled";
            // 
            // flags10tvCombo
            // 
            this.flags10tvCombo.DropDownStyle = ComboBoxStyle.DropDownList;
            this.flags10tvCombo.FormattingEnabled = true;
            this.flags10tvCombo.Items.AddRange(new object[] { "0", "1" });
            this.flags10tvCombo.Location = new Point(80, 19);
            this.flags10tvCombo.Margin = new Padding(2, 3, 2, 3);
            this.flags10tvCombo.Name = "flags10tvCombo";
            this.flags10tvCombo.Size = new Size(120, 21);
            this.flags10tvCombo.TabIndex = 4;
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new Point(10, 23);
            this.label14.Margin = new Padding(2, 0, 2, 0);
            this.label14.Name = "label14";
            this.label14.Size = new Size(51, 13);
            this.label14.TabIndex = 5;
            this.label14.Text = "tv system";
            // 
            // newButton
            // 
            this.newButton.Location = new Point(0, 11);
            this.newButton.Margin = new Padding(2, 3, 2, 3);
            this.newButton.Name = "newButton";
            this.newButton.Size = new Size(74, 23);
            this.newButton.TabIndex = 0;
            this.newButton.Text = "new";
            this.newButton.UseVisualStyleBackColor = true;
            this.newButton.Click += new EventHandler(this.newButton_Click);
            // 
            // openRomButton
            // 
            this.openRomButton.Location = new Point(80, 11);
            this.openRomButton.Margin = new Padding(2, 3, 2, 3);
            this.openRomButton.Name = "openRomButton";
            this.openRomButton.Size = new Size(74, 23);
            this.openRomButton.TabIndex = 1;
            this.openRomButton.Text = "open";
            this.openRomButton.UseVisualStyleBackColor = true;
            this.openRomButton.Click += new EventHandler(this.openRomButton_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new Point(10, 15);
            this.label3.Margin = new Padding(2, 0, 2, 0);
            this.label3.Name = "label3";
            this.label3.Size = new Size(36, 13);
            this.label3.TabIndex = 0;
            this.label3.Text = "format";
            // 
            // formatCombo
            // 
            this.formatCombo.DropDownStyle = ComboBoxStyle.DropDownList;
            this.formatCombo.FormattingEnabled = true;
            this.formatCombo.Items.AddRange(new object[] { "iNES 1.0" });
            this.formatCombo.Location = new Point(86, 12);
            this.formatCombo.Margin = new Padding(2, 3, 2, 3);
            this.formatCombo.Name = "formatCombo";
            this.formatCombo.Size = new Size(120, 21);
            this.formatCombo.TabIndex = 1;
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new ToolStripItem[] { this.toolStripStatusLabel1 });
            this.statusStrip1.Location = new Point(0, 341);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.RenderMode = ToolStripRenderMode.Professional;
            this.statusStrip1.Size = new Size(554, 22);
            this.statusStrip1.SizingGrip = false;
            this.statusStrip1.TabIndex = 13;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Size = new Size(109, 17);
            this.toolStripStatusLabel1.Text = "toolStripStatusLabel1";
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = DockStyle.Right;
            this.splitContainer1.Location = new Point(241, 0);
            this.splitContainer1.Margin = new Padding(2, 3, 2, 3);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = Orientation.Horizontal;
            this.splitContainer1.Panel1.Controls.Add(this.tabControl1);
            this.splitContainer1.Panel2.Controls.Add(this.newButton);
            this.splitContainer1.Panel2.Controls.Add(this.openRomButton);
            this.splitContainer1.Panel2.Controls.Add(this.saveAsButton);
            this.splitContainer1.Size = new Size(313, 341);
            this.splitContainer1.SplitterDistance = 292;
            this.splitContainer1.TabIndex = 12;
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Dock = DockStyle.Fill;
            this.tabControl1.Location = new Point(0, 0);
            this.tabControl1.Margin = new Padding(2, 3, 2, 3);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new Size(313, 292);
            this.tabControl1.TabIndex = 0;
            this.tabControl1.Selected += new TabControlEventHandler(this.tabControl1_Selected);
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.label2);
            this.tabPage1.Controls.Add(this.loadPrgButton);
            this.tabPage1.Controls.Add(this.label5);
            this.tabPage1.Controls.Add(this.loadChrButton);
            this.tabPage1.Controls.Add(this.chrUpButton);
            this.tabPage1.Controls.Add(this.groupBox3);
            this.tabPage1.Controls.Add(this.chrDownButton);
            this.tabPage1.Controls.Add(this.prgListbox);
            this.tabPage1.Controls.Add(this.prgUpButton);
            this.tabPage1.Controls.Add(this.removePrgButton);
            this.tabPage1.Controls.Add(this.prgDownButton);
            this.tabPage1.Controls.Add(this.removeChrButton);
            this.tabPage1.Controls.Add(this.chrListbox);
            this.tabPage1.Location = new Point(4, 22);
            this.tabPage1.Margin = new Padding(2, 3, 2, 3);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new Padding(2, 3, 2, 3);
            this.tabPage1.Size = new Size(305, 266);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "binaries";
            this.tabPage1.ToolTipText = "provide binaries and generate header values automatically";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(6, 15);
            this.label2.Margin = new Padding(2, 0, 2, 0);
            this.label2.Name = "label2";
            this.label2.Size = new Size(47, 13);
            this.label2.TabIndex = 0;
            this.label2.Text = "PRG bin";
            // 
            // loadPrgButton
            // 
            this.loadPrgButton.Location = new Point(8, 37);
            this.loadPrgButton.Margin = new Padding(2, 3, 2, 3);
            this.loadPrgButton.Name = "loadPrgButton";
            this.loadPrgButton.Size = new Size(60, 23);
            this.loadPrgButton.TabIndex = 1;
            this.loadPrgButton.Text = "add";
            this.loadPrgButton.UseVisualStyleBackColor = true;
            this.loadPrgButton.Click += new EventHandler(this.loadPrgButton_Click);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new Point(167, 15);
            this.label5.Margin = new Padding(2, 0, 2, 0);
            this.label5.Name = "label5";
            this.label5.Size = new Size(47, 13);
            this.label5.TabIndex = 2;
            this.label5.Text = "CHR bin";
            // 
            // loadChrButton
            // 
            this.loadChrButton.Location = new Point(170, 37);
            this.loadChrButton.Margin = new Padding(2, 3, 2, 3);
            this.loadChrButton.Name = "loadChrButton";
            this.loadChrButton.Size = new Size(60, 23);
            this.loadChrButton.TabIndex = 3;
            this.loadChrButton.Text = "add";
            this.loadChrButton.UseVisualStyleBackColor = true;
            this.loadChrButton.Click += new EventHandler(this.loadChrButton_Click);
            // 
            // chrUpButton
            // 
            this.chrUpButton.Font = new Font("Impact", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.chrUpButton.Location = new Point(236, 144);
            this.chrUpButton.Margin = new Padding(2, 3, 2, 3);
            this.chrUpButton.Name = "chrUpButton";
            this.chrUpButton.Size = new Size(40, 23);
            this.chrUpButton.TabIndex = 4;
            this.chrUpButton.Text = "▲";
            this.chrUpButton.UseVisualStyleBackColor = true;
            this.chrUpButton.Click += new EventHandler(this.chrUpButton_Click);
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.removeTrainerButton);
            this.groupBox3.Controls.Add(this.label10);
            this.groupBox3.Controls.Add(this.select);
            this.groupBox3.Controls.Add(this.trainerBinLabel);
            this.groupBox3.Enabled = false;
            this.groupBox3.Location = new Point(8, 180);
            this.groupBox3.Margin = new Padding(2, 3, 2, 3);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Padding = new Padding(2, 3, 2, 3);
            this.groupBox3.Size = new Size(287, 83);
            this.groupBox3.TabIndex = 5;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "trainer/ffe (disabled)";
            // 
            // removeTrainerButton
            // 
            this.removeTrainerButton.Location = new Point(162, 19);
            this.removeTrainerButton.Margin = new Padding(2, 3, 2, 3);
            this.removeTrainerButton.Name = "removeTrainerButton";
            this.removeTrainerButton.Size = new Size(74, 23);
            this.removeTrainerButton.TabIndex = 0;
            this.removeTrainerButton.Text = "remove";
            this.removeTrainerButton.UseVisualStyleBackColor = true;
            this.removeTrainerButton.Click += new EventHandler(this.removeTrainerButton_Click);
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new Point(10, 24);
            this.label10.Margin = new Padding(2, 0, 2, 0);
            this.label10.Name = "label10";
            this.label10.Size = new Size(70, 13);
            this.label10.TabIndex = 1;
            this.label10.Text = "trainer/ffe bin";
            // 
            // select
            // 
            this.select.Location = new Point(84, 19);
            this.select.Margin = new Padding(2, 3, 2, 3);
            this.select.Name = "select";
            this.select.Size = new Size(74, 23);
            this.select.TabIndex = 2;
            this.select.Text = "select";
            this.select.UseVisualStyleBackColor = true;
            // 
            // trainerBinLabel
            // 
            this.trainerBinLabel.AutoSize = true;
            this.trainerBinLabel.Location = new Point(10, 53);
            this.trainerBinLabel.Margin = new Padding(2, 0, 2, 0);
            this.trainerBinLabel.Name = "trainerBinLabel";
            this.trainerBinLabel.Size = new Size(35, 13);
            this.trainerBinLabel.TabIndex = 3;
            this.trainerBinLabel.Text = "label9";
            // 
            // chrDownButton
            // 
            this.chrDownButton.Font = new Font("Impact", 8.25F);
            this.chrDownButton.Location = new Point(192, 144);
            this.chrDownButton.Margin = new Padding(2, 3, 2, 3);
            this.chrDownButton.Name = "chrDownButton";
            this.chrDownButton.Size = new Size(40, 23);
            this.chrDownButton.TabIndex = 6;
            this.chrDownButton.Text = "▼";
            this.chrDownButton.UseVisualStyleBackColor = true;
            this.chrDownButton.Click += new EventHandler(this.chrDownButton_Click);
            // 
            // prgListbox
            // 
            this.prgListbox.FormattingEnabled = true;
            this.prgListbox.Location = new Point(8, 69);
            this.prgListbox.Margin = new Padding(2, 3, 2, 3);
            this.prgListbox.Name = "prgListbox";
            this.prgListbox.Size = new Size(142, 69);
            this.prgListbox.TabIndex = 7;
            // 
            // prgUpButton
            // 
            this.prgUpButton.Font = new Font("Impact", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.prgUpButton.Location = new Point(74, 144);
            this.prgUpButton.Margin = new Padding(2, 3, 2, 3);
            this.prgUpButton.Name = "prgUpButton";
            this.prgUpButton.Size = new Size(40, 23);
            this.prgUpButton.TabIndex = 8;
            this.prgUpButton.Text = "▲";
            this.prgUpButton.UseVisualStyleBackColor = true;
            this.prgUpButton.Click += new EventHandler(this.prgUpButton_Click);
            // 
            // removePrgButton
            // 
            this.removePrgButton.Location = new Point(74, 37);
            this.removePrgButton.Margin = new Padding(2, 3, 2, 3);
            this.removePrgButton.Name = "removePrgButton";
            this.removePrgButton.Size = new Size(60, 23);
            this.removePrgButton.TabIndex = 9;
            this.removePrgButton.Text = "remove";
            this.removePrgButton.UseVisualStyleBackColor = true;
            this.removePrgButton.Click += new EventHandler(this.removePrgButton_Click);
            // 
            // prgDownButton
            // 
            this.prgDownButton.Font = new Font("Impact", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.prgDownButton.Location = new Point(30, 144);
            this.prgDownButton.Margin = new Padding(2, 3, 2, 3);
            this.prgDownButton.Name = "prgDownButton";
            this.prgDownButton.Size = new Size(40, 23);
            this.prgDownButton.TabIndex = 10;
            this.prgDownButton.Text = "▼";
            this.prgDownButton.UseVisualStyleBackColor = true;
            this.prgDownButton.Click += new EventHandler(this.prgDownButton_Click);
            // 
            // removeChrButton
            // 
            this.removeChrButton.Location = new Point(236, 37);
            this.removeChrButton.Margin = new Padding(2, 3, 2, 3);
            this.removeChrButton.Name = "removeChrButton";
            this.removeChrButton.Size = new Size(60, 23);
            this.removeChrButton.TabIndex = 11;
            this.removeChrButton.Text = "remove";
            this.removeChrButton.UseVisualStyleBackColor = true;
            this.removeChrButton.Click += new EventHandler(this.removeChrButton_Click);
            // 
            // chrListbox
            // 
            this.chrListbox.FormattingEnabled = true;
            this.chrListbox.Location = new Point(154, 69);
            this.chrListbox.Margin = new Padding(2, 3, 2, 3);
            this.chrListbox.Name = "chrListbox";
            this.chrListbox.Size = new Size(142, 69);
            this.chrListbox.TabIndex = 12;
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.allowOddSizeCheckBox);
            this.tabPage2.Controls.Add(this.label20);
            this.tabPage2.Controls.Add(this.isTrainedCheckBox);
            this.tabPage2.Controls.Add(this.label18);
            this.tabPage2.Controls.Add(this.chrSizeNumericUpDown);
            this.tabPage2.Controls.Add(this.label19);
            this.tabPage2.Controls.Add(this.label17);
            this.tabPage2.Controls.Add(this.prgSizeNumericUpDown);
            this.tabPage2.Controls.Add(this.label4);
            this.tabPage2.Location = new Point(4, 22);
            this.tabPage2.Margin = new Padding(2, 3, 2, 3);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new Padding(2, 3, 2, 3);
            this.tabPage2.Size = new Size(305, 266);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "manual";
            this.tabPage2.ToolTipText = "leave data as is and overwrite header values";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // allowOddSizeCheckBox
            // 
            this.allowOddSizeCheckBox.AutoSize = true;
            this.allowOddSizeCheckBox.Location = new Point(15, 74);
            this.allowOddSizeCheckBox.Name = "allowOddSizeCheckBox";
            this.allowOddSizeCheckBox.Size = new Size(150, 17);
            this.allowOddSizeCheckBox.TabIndex = 0;
            this.allowOddSizeCheckBox.Text = "allow non power of 2 sizes";
            this.allowOddSizeCheckBox.UseVisualStyleBackColor = true;
            // 
            // label20
            // 
            this.label20.AutoSize = true;
            this.label20.Location = new Point(12, 125);
            this.label20.Margin = new Padding(2, 0, 2, 0);
            this.label20.Name = "label20";
            this.label20.Size = new Size(53, 13);
            this.label20.TabIndex = 1;
            this.label20.Text = "trainer/ffe";
            // 
            // isTrainedCheckBox
            // 
            this.isTrainedCheckBox.AutoSize = true;
            this.isTrainedCheckBox.Location = new Point(69, 124);
            this.isTrainedCheckBox.Margin = new Padding(2, 3, 2, 3);
            this.isTrainedCheckBox.Name = "isTrainedCheckBox";
            this.isTrainedCheckBox.Size = new Size(15, 14);
            this.isTrainedCheckBox.TabIndex = 2;
            this.isTrainedCheckBox.UseVisualStyleBackColor = true;
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.Location = new Point(193, 45);
            this.label18.Margin = new Padding(2, 0, 2, 0);
            this.label18.Name = "label18";
            this.label18.Size = new Size(21, 13);
            this.label18.TabIndex = 3;
            this.label18.Text = "KB";
            // 
            // chrSizeNumericUpDown
            // 
            this.chrSizeNumericUpDown.Increment = new decimal(new int[] { 8, 0, 0, 0 });
            this.chrSizeNumericUpDown.Location = new Point(69, 43);
            this.chrSizeNumericUpDown.Margin = new Padding(2, 3, 2, 3);
            this.chrSizeNumericUpDown.Maximum = new decimal(new int[] { 2040, 0, 0, 0 });
            this.chrSizeNumericUpDown.Name = "chrSizeNumericUpDown";
            this.chrSizeNumericUpDown.Size = new Size(120, 20);
            this.chrSizeNumericUpDown.TabIndex = 4;
            this.chrSizeNumericUpDown.Value = new decimal(new int[] { 128, 0, 0, 0 });
            this.chrSizeNumericUpDown.ValueChanged += new EventHandler(this.chrSizeNumericUpDown_ValueChanged);
            // 
            // label19
            // 
            this.label19.AutoSize = true;
            this.label19.Location = new Point(12, 50);
            this.label19.Margin = new Padding(2, 0, 2, 0);
            this.label19.Name = "label19";
            this.label19.Size = new Size(30, 13);
            this.label19.TabIndex = 5;
            this.label19.Text = "CHR";
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Location = new Point(193, 19);
            this.label17.Margin = new Padding(2, 0, 2, 0);
            this.label17.Name = "label17";
            this.label17.Size = new Size(21, 13);
            this.label17.TabIndex = 6;
            this.label17.Text = "KB";
            // 
            // prgSizeNumericUpDown
            // 
            this.prgSizeNumericUpDown.Increment = new decimal(new int[] { 16, 0, 0, 0 });
            this.prgSizeNumericUpDown.Location = new Point(69, 17);
            this.prgSizeNumericUpDown.Margin = new Padding(2, 3, 2, 3);
            this.prgSizeNumericUpDown.Maximum = new decimal(new int[] { 4096, 0, 0, 0 });
            this.prgSizeNumericUpDown.Minimum = new decimal(new int[] { 16, 0, 0, 0 });
            this.prgSizeNumericUpDown.Name = "prgSizeNumericUpDown";
            this.prgSizeNumericUpDown.Size = new Size(120, 20);
            this.prgSizeNumericUpDown.TabIndex = 7;
            this.prgSizeNumericUpDown.Value = new decimal(new int[] { 256, 0, 0, 0 });
            this.prgSizeNumericUpDown.ValueChanged += new EventHandler(this.prgSizeNumericUpDown_ValueChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new Point(12, 24);
            this.label4.Margin = new Padding(2, 0, 2, 0);
            this.label4.Name = "label4";
            this.label4.Size = new Size(30, 13);
            this.label4.TabIndex = 8;
            this.label4.Text = "PRG";
            // 
            // Edit
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(554, 363);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.formatCombo);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.mapperNud);
            this.Controls.Add(this.platformCombo);
            this.Controls.Add(this.label12);
            this.Controls.Add(this.label11);
            this.Controls.Add(this.mirroringCombo);
            this.Controls.Add(this.batteryCheck);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.statusStrip1);
            this.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = FormBorderStyle.Fixed3D;
            this.Margin = new Padding(2, 3, 2, 3);
            this.Name = "Edit";
            this.Text = "edit";
            this.Load += new EventHandler(this.Edit_Load);
            ((ISupportInitialize)(this.mapperNud)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((ISupportInitialize)(this.prgRamUnitsNud)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.tabPage2.ResumeLayout(false);
            this.tabPage2.PerformLayout();
            ((ISupportInitialize)(this.chrSizeNumericUpDown)).EndInit();
            ((ISupportInitialize)(this.prgSizeNumericUpDown)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
