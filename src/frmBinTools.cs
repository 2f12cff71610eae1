/*
 * Offers a two-slot window for inspecting binary images: each open button reads a chosen file into
 * its slot and shows length, CRC and sum from BinTools, compare reports the first differing
 * offset, and each swap (A) button replaces its slot with the BinTools.Swap result and refreshes
 * the report. The slots data1 and data2 are shared by all handlers, and opening file 2 while file
 * 1 is loaded also reports the two files joined end to end.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Text;

namespace famiROM
{
    public class frmBinTools : Form
    {
        byte[] data1;
        byte[] data2;

        IContainer components;
        Button btnOpen1;
        Button btnOpen2;
        RichTextBox rtfFile1;
        RichTextBox rtfFile2;
        Button btnCompare;
        Button btnSwap1A;
        Button btnSwap1B;
        Button btnSwap2B;
        Button btnSwap2A;
        Label label1;
        Label label2;
        Label label3;

        public frmBinTools()
        {
            InitializeComponent();
        }

        void btnOpen1_Click(object sender, EventArgs e)
        {
            // Cancelling the dialog stores null in the slot, discarding any earlier file, and
            // Report then yields null.
            data1 = GetFile(label2);
            rtfFile1.Text = Report(data1);
        }

        void btnOpen2_Click(object sender, EventArgs e)
        {
            data2 = GetFile(label3);
            rtfFile2.Text = Report(data2);

            if (data1 != null && data2 != null)
            {
                // File 1's bytes come first; the combined report only appears when file 2 is
                // opened, not when file 1 is reopened afterwards.
                var combined = data1.ToList().Concat(data2).ToArray();
                rtfFile2.Text += "/*** combined ***/\n" + Report(combined);
            }
        }

        void btnCompare_Click(object sender, EventArgs e)
        {
            label1.Text = CompareBuffer(data1, data2);
        }

        string CompareBuffer(byte[] buffer1, byte[] buffer2)
        {
            if (buffer1 is null)
            {
                return "file 1 null";
            }

            if (buffer2 is null)
            {
                return "file 2 null";
            }

            if (buffer1.Length != buffer2.Length)
            {
                return "different lengths";
            }

            // Stops at the first mismatch, e.g. buffers first differing at index 255 give
            // "different at 0xFF"; a length mismatch is reported before any byte is read.
            for (var i = 0; i < buffer1.Length; i++)
            {
                if (buffer1[i] != buffer2[i])
                {
                    return string.Format("different at 0x{0:X}", i);
                }
            }

            return "same";
        }

        void btnSwap1A_Click(object sender, EventArgs e)
        {
            // BinTools.Swap throws for a null slot or any size other than 1 MiB; on success the
            // slot holds a new array.
            data1 = BinTools.Swap(data1);
            rtfFile1.Text = Report(data1);
        }

        void btnSwap1B_Click(object sender, EventArgs e)
        {
        }

        void btnSwap2A_Click(object sender, EventArgs e)
        {
            data2 = BinTools.Swap(data2);
            rtfFile2.Text = Report(data2);
        }

        void btnSwap2B_Click(object sender, EventArgs e)
        {
        }

        byte[] GetFile(Label label)
        {
            using (var dialog = new OpenFileDialog())
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    label.Text = Path.GetFileName(dialog.FileName);
                    return File.ReadAllBytes(dialog.FileName);
                }
            }

            return null;
        }

        string Report(byte[] buffer)
        {
            if (buffer is null)
            {
                return null;
            }

            var sb = new StringBuilder();
            sb.AppendLine(string.Format("len: {0}", buffer.Length));
            sb.AppendLine(string.Format("crc: {0}", BinTools.CRC32(buffer)));
            sb.AppendLine(string.Format("sum: {0}", BinTools.Sum(buffer)));
            return sb.ToString();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// label2 and label3 receive the opened file names and label1 the compare result.
        /// </summary>
        void InitializeComponent()
        {
            btnOpen1 = new Button();
            btnOpen2 = new Button();
            rtfFile1 = new RichTextBox();
            rtfFile2 = new RichTextBox();
            btnCompare = new Button();
            btnSwap1A = new Button();
            btnSwap1B = new Button();
            btnSwap2B = new Button();
            btnSwap2A = new Button();
            label1 = new Label();
            label2 = new Label();
            label3 = new Label();
            SuspendLayout();

            btnOpen1.Location = new Point(12, 12);
            btnOpen1.Name = "btnOpen1";
            btnOpen1.Size = new Size(94, 23);
            btnOpen1.TabIndex = 0;
            btnOpen1.Text = "open file 1";
            btnOpen1.UseVisualStyleBackColor = true;
            btnOpen1.Click += new EventHandler(btnOpen1_Click);

            btnOpen2.Location = new Point(202, 12);
            btnOpen2.Name = "btnOpen2";
            btnOpen2.Size = new Size(94, 23);
            btnOpen2.TabIndex = 1;
            btnOpen2.Text = "open file 2";
            btnOpen2.UseVisualStyleBackColor = true;
            btnOpen2.Click += new EventHandler(btnOpen2_Click);

            rtfFile1.Location = new Point(12, 61);
            rtfFile1.Name = "rtfFile1";
            rtfFile1.Size = new Size(163, 196);
            rtfFile1.TabIndex = 2;
            rtfFile1.Text = "";

            rtfFile2.Location = new Point(202, 61);
            rtfFile2.Name = "rtfFile2";
            rtfFile2.Size = new Size(163, 196);
            rtfFile2.TabIndex = 3;
            rtfFile2.Text = "";

            btnCompare.Location = new Point(12, 331);
            btnCompare.Name = "btnCompare";
            btnCompare.Size = new Size(94, 23);
            btnCompare.TabIndex = 4;
            btnCompare.Text = "compare";
            btnCompare.UseVisualStyleBackColor = true;
            btnCompare.Click += new EventHandler(btnCompare_Click);

            btnSwap1A.Location = new Point(12, 273);
            btnSwap1A.Name = "btnSwap1A";
            btnSwap1A.Size = new Size(94, 23);
            btnSwap1A.TabIndex = 5;
            btnSwap1A.Text = "swap 1 (A)";
            btnSwap1A.UseVisualStyleBackColor = true;
            btnSwap1A.Click += new EventHandler(btnSwap1A_Click);

            btnSwap1B.Location = new Point(12, 302);
            btnSwap1B.Name = "btnSwap1B";
            btnSwap1B.Size = new Size(94, 23);
            btnSwap1B.TabIndex = 6;
            btnSwap1B.Text = "swap 1 (B)";
            btnSwap1B.UseVisualStyleBackColor = true;
            btnSwap1B.Click += new EventHandler(btnSwap1B_Click);

            btnSwap2B.Location = new Point(202, 302);
            btnSwap2B.Name = "btnSwap2B";
            btnSwap2B.Size = new Size(94, 23);
            btnSwap2B.TabIndex = 8;
            btnSwap2B.Text = "swap 2 (B)";
            btnSwap2B.UseVisualStyleBackColor = true;
            btnSwap2B.Click += new EventHandler(btnSwap2B_Click);

            btnSwap2A.Location = new Point(202, 273);
            btnSwap2A.Name = "btnSwap2A";
            btnSwap2A.Size = new Size(94, 23);
            btnSwap2A.TabIndex = 7;
            btnSwap2A.Text = "swap 2 (A)";
            btnSwap2A.UseVisualStyleBackColor = true;
            btnSwap2A.Click += new EventHandler(btnSwap2A_Click);

            label1.AutoSize = true;
            label1.Location = new Point(208, 337);
            label1.Name = "label1";
            label1.Size = new Size(46, 17);
            label1.TabIndex = 9;
            label1.Text = "label1";

            label2.AutoSize = true;
            label2.Location = new Point(12, 38);
            label2.Name = "label2";
            label2.Size = new Size(46, 17);
            label2.TabIndex = 10;
            label2.Text = "label2";

            label3.AutoSize = true;
            label3.Location = new Point(199, 41);
            label3.Name = "label3";
            label3.Size = new Size(46, 17);
            label3.TabIndex = 11;
            label3.Text = "label3";

            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(444, 376);
            Controls.Add(label3);
            Controls.Add(label2);
            Controls.Add(label1);
            Controls.Add(btnSwap2B);
            Controls.Add(btnSwap2A);
            Controls.Add(btnSwap1B);
            Controls.Add(btnSwap1A);
            Controls.Add(btnCompare);
            Controls.Add(rtfFile2);
            Controls.Add(rtfFile1);
            Controls.Add(btnOpen2);
            Controls.Add(btnOpen1);
            Name = "frmBinTools";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "BinTools";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
