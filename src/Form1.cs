using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace famiROM
{
    /// <summary>
    /// Main window: opens a ROM, shows its report, splits it and starts the other tools.
    /// </summary>
    public class Form1 : Form
    {
        ROM rom;

        Button btnOpen;
        Button btnEdit;
        Button btnBinTools;
        TextBox txtReport;
        Label lblPrgRepeat;
        NumericUpDown nudPrgRepeat;
        Label lblChrRepeat;
        NumericUpDown nudChrRepeat;
        CheckBox chkExtras;
        Button btnSplit;
        Label lblPrgEprom;
        ComboBox cboPrgEprom;
        Label lblChrEprom;
        ComboBox cboChrEprom;
        Button btnSplitEprom;
        Label lblStatus;

        public Form1()
        {
            InitializeComponent();
        }

        void btnOpen_Click(object sender, EventArgs e)
        {
            using (var dialog = new OpenFileDialog { Filter = "NES rom (*.nes, *.unf, *.unif)|*.nes;*.unf;*.unif" })
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    OpenRom(dialog.FileName);
                }
            }
        }

        /// <summary>
        /// The report and the EPROM lists change only when the whole file loads and reports.
        /// </summary>
        void OpenRom(string path)
        {
            try
            {
                var opened = ROMFactory.Create(path);
                var report = new StringBuilder(opened.Report());
                if (opened.Internal != null)
                {
                    report.AppendLine();
                    report.AppendLine(opened.Internal.Print());
                    report.Append(opened.Internal.Report());
                    report.Append(opened.Internal.PrgChecksumReport(((iNES)opened).PRGrom));
                }

                rom = opened;
                // Some reports break lines with "\n" alone, which a Windows text box does not show.
                txtReport.Lines = report.ToString().Replace("\r", string.Empty).Split('\n');
                Text = "famiROM - " + Path.GetFileName(path);
                lblStatus.Text = string.Empty;

                // The 1M swap entry is listed only for iNES, whose Split handles Swap.
                foreach (var combo in new[] { cboPrgEprom, cboChrEprom })
                {
                    combo.Items.Clear();
                    combo.Items.AddRange(Eprom.GetList(rom is iNES).ToArray());
                    combo.SelectedIndex = 0;
                }
                btnSplit.Enabled = btnSplitEprom.Enabled = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        void btnSplit_Click(object sender, EventArgs e)
        {
            Split(() => rom.Split((int)nudPrgRepeat.Value, (int)nudChrRepeat.Value, chkExtras.Checked));
        }

        void btnSplitEprom_Click(object sender, EventArgs e)
        {
            Split(() => rom.Split(ChosenEprom(cboPrgEprom), ChosenEprom(cboChrEprom), chkExtras.Checked));
        }

        /// <summary>
        /// The "none" entry (ByteLength 0) goes in as null, which Split takes for a ROM without
        /// that data.
        /// </summary>
        static Eprom ChosenEprom(ComboBox combo)
        {
            var eprom = (Eprom)combo.SelectedItem;
            return eprom == null || eprom.ByteLength == 0 ? null : eprom;
        }

        void Split(Func<bool> split)
        {
            try
            {
                split();
                lblStatus.Text = "split: files written beside " + Path.GetFileName(rom.Filename);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        void btnEdit_Click(object sender, EventArgs e)
        {
            var edit = new Edit();
            if (rom != null)
            {
                edit.OpenRom(rom);
            }
            edit.Show();
        }

        void btnBinTools_Click(object sender, EventArgs e)
        {
            new frmBinTools().Show();
        }

        void InitializeComponent()
        {
            btnOpen = new Button();
            btnEdit = new Button();
            btnBinTools = new Button();
            txtReport = new TextBox();
            lblPrgRepeat = new Label();
            nudPrgRepeat = new NumericUpDown();
            lblChrRepeat = new Label();
            nudChrRepeat = new NumericUpDown();
            chkExtras = new CheckBox();
            btnSplit = new Button();
            lblPrgEprom = new Label();
            cboPrgEprom = new ComboBox();
            lblChrEprom = new Label();
            cboChrEprom = new ComboBox();
            btnSplitEprom = new Button();
            lblStatus = new Label();
            ((ISupportInitialize)nudPrgRepeat).BeginInit();
            ((ISupportInitialize)nudChrRepeat).BeginInit();
            SuspendLayout();

            btnOpen.Location = new Point(12, 12);
            btnOpen.Name = "btnOpen";
            btnOpen.Size = new Size(94, 23);
            btnOpen.TabIndex = 0;
            btnOpen.Text = "open";
            btnOpen.UseVisualStyleBackColor = true;
            btnOpen.Click += new EventHandler(btnOpen_Click);

            btnEdit.Location = new Point(112, 12);
            btnEdit.Name = "btnEdit";
            btnEdit.Size = new Size(94, 23);
            btnEdit.TabIndex = 1;
            btnEdit.Text = "edit";
            btnEdit.UseVisualStyleBackColor = true;
            btnEdit.Click += new EventHandler(btnEdit_Click);

            btnBinTools.Location = new Point(212, 12);
            btnBinTools.Name = "btnBinTools";
            btnBinTools.Size = new Size(94, 23);
            btnBinTools.TabIndex = 2;
            btnBinTools.Text = "bin tools";
            btnBinTools.UseVisualStyleBackColor = true;
            btnBinTools.Click += new EventHandler(btnBinTools_Click);

            txtReport.Font = new Font(FontFamily.GenericMonospace, 9f);
            txtReport.Location = new Point(12, 41);
            txtReport.Multiline = true;
            txtReport.Name = "txtReport";
            txtReport.ReadOnly = true;
            txtReport.ScrollBars = ScrollBars.Both;
            txtReport.Size = new Size(536, 300);
            txtReport.TabIndex = 3;
            txtReport.WordWrap = false;

            lblPrgRepeat.AutoSize = true;
            lblPrgRepeat.Location = new Point(12, 353);
            lblPrgRepeat.Name = "lblPrgRepeat";
            lblPrgRepeat.TabIndex = 4;
            lblPrgRepeat.Text = "PRG x";

            nudPrgRepeat.Location = new Point(60, 350);
            nudPrgRepeat.Minimum = 1;
            nudPrgRepeat.Name = "nudPrgRepeat";
            nudPrgRepeat.Size = new Size(50, 20);
            nudPrgRepeat.TabIndex = 5;
            nudPrgRepeat.Value = 1;

            lblChrRepeat.AutoSize = true;
            lblChrRepeat.Location = new Point(120, 353);
            lblChrRepeat.Name = "lblChrRepeat";
            lblChrRepeat.TabIndex = 6;
            lblChrRepeat.Text = "CHR x";

            nudChrRepeat.Location = new Point(168, 350);
            nudChrRepeat.Minimum = 1;
            nudChrRepeat.Name = "nudChrRepeat";
            nudChrRepeat.Size = new Size(50, 20);
            nudChrRepeat.TabIndex = 7;
            nudChrRepeat.Value = 1;

            chkExtras.AutoSize = true;
            chkExtras.Location = new Point(230, 351);
            chkExtras.Name = "chkExtras";
            chkExtras.TabIndex = 8;
            chkExtras.Text = "extras";
            chkExtras.UseVisualStyleBackColor = true;

            btnSplit.Enabled = false;
            btnSplit.Location = new Point(420, 349);
            btnSplit.Name = "btnSplit";
            btnSplit.Size = new Size(128, 23);
            btnSplit.TabIndex = 9;
            btnSplit.Text = "split";
            btnSplit.UseVisualStyleBackColor = true;
            btnSplit.Click += new EventHandler(btnSplit_Click);

            lblPrgEprom.AutoSize = true;
            lblPrgEprom.Location = new Point(12, 383);
            lblPrgEprom.Name = "lblPrgEprom";
            lblPrgEprom.TabIndex = 10;
            lblPrgEprom.Text = "PRG";

            cboPrgEprom.DisplayMember = "ExtendedLabel";
            cboPrgEprom.DropDownStyle = ComboBoxStyle.DropDownList;
            cboPrgEprom.Location = new Point(60, 380);
            cboPrgEprom.Name = "cboPrgEprom";
            cboPrgEprom.Size = new Size(140, 21);
            cboPrgEprom.TabIndex = 11;

            lblChrEprom.AutoSize = true;
            lblChrEprom.Location = new Point(220, 383);
            lblChrEprom.Name = "lblChrEprom";
            lblChrEprom.TabIndex = 12;
            lblChrEprom.Text = "CHR";

            cboChrEprom.DisplayMember = "ExtendedLabel";
            cboChrEprom.DropDownStyle = ComboBoxStyle.DropDownList;
            cboChrEprom.Location = new Point(260, 380);
            cboChrEprom.Name = "cboChrEprom";
            cboChrEprom.Size = new Size(140, 21);
            cboChrEprom.TabIndex = 13;

            btnSplitEprom.Enabled = false;
            btnSplitEprom.Location = new Point(420, 379);
            btnSplitEprom.Name = "btnSplitEprom";
            btnSplitEprom.Size = new Size(128, 23);
            btnSplitEprom.TabIndex = 14;
            btnSplitEprom.Text = "split to EPROMs";
            btnSplitEprom.UseVisualStyleBackColor = true;
            btnSplitEprom.Click += new EventHandler(btnSplitEprom_Click);

            lblStatus.AutoSize = true;
            lblStatus.Location = new Point(12, 415);
            lblStatus.Name = "lblStatus";
            lblStatus.TabIndex = 15;

            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(560, 440);
            Controls.Add(lblStatus);
            Controls.Add(btnSplitEprom);
            Controls.Add(cboChrEprom);
            Controls.Add(lblChrEprom);
            Controls.Add(cboPrgEprom);
            Controls.Add(lblPrgEprom);
            Controls.Add(btnSplit);
            Controls.Add(chkExtras);
            Controls.Add(nudChrRepeat);
            Controls.Add(lblChrRepeat);
            Controls.Add(nudPrgRepeat);
            Controls.Add(lblPrgRepeat);
            Controls.Add(txtReport);
            Controls.Add(btnBinTools);
            Controls.Add(btnEdit);
            Controls.Add(btnOpen);
            Name = "Form1";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "famiROM";
            ((ISupportInitialize)nudPrgRepeat).EndInit();
            ((ISupportInitialize)nudChrRepeat).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
