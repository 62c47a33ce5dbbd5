namespace ToMapEditor.Forms
{
    partial class ToMapColorPicker
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TrackBar RedSelect;
        private System.Windows.Forms.TextBox RedTextBox;
        private System.Windows.Forms.TrackBar GreenSelect;
        private System.Windows.Forms.TrackBar AlphaSelect;
        private System.Windows.Forms.TrackBar BlueSelect;
        private System.Windows.Forms.TextBox GreenTextBox;
        private System.Windows.Forms.TextBox BlueTextBox;
        private System.Windows.Forms.TextBox AlphaTextBox;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Button Cancel;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel ColorViewer;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Panel memo0;
        private System.Windows.Forms.Panel panel5;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.Panel memo2;
        private System.Windows.Forms.Panel memo3;
        private System.Windows.Forms.Panel memo4;
        private System.Windows.Forms.Panel memo1;
        private System.Windows.Forms.Panel memo6;
        private System.Windows.Forms.Panel memo5;
        private System.Windows.Forms.Button okAndSave;
        private System.Windows.Forms.Panel panel6;
        private System.Windows.Forms.Panel panel7;
        private System.Windows.Forms.Panel panel9;
        private System.Windows.Forms.TrackBar trackBar2;
        private System.Windows.Forms.ToolTip toolTip1;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ToMapColorPicker));
            this.RedSelect = new System.Windows.Forms.TrackBar();
            this.RedTextBox = new System.Windows.Forms.TextBox();
            this.GreenSelect = new System.Windows.Forms.TrackBar();
            this.AlphaSelect = new System.Windows.Forms.TrackBar();
            this.BlueSelect = new System.Windows.Forms.TrackBar();
            this.GreenTextBox = new System.Windows.Forms.TextBox();
            this.BlueTextBox = new System.Windows.Forms.TextBox();
            this.AlphaTextBox = new System.Windows.Forms.TextBox();
            this.okButton = new System.Windows.Forms.Button();
            this.Cancel = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.ColorViewer = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.memo0 = new System.Windows.Forms.Panel();
            this.panel5 = new System.Windows.Forms.Panel();
            this.panel4 = new System.Windows.Forms.Panel();
            this.memo6 = new System.Windows.Forms.Panel();
            this.memo5 = new System.Windows.Forms.Panel();
            this.memo4 = new System.Windows.Forms.Panel();
            this.memo2 = new System.Windows.Forms.Panel();
            this.memo3 = new System.Windows.Forms.Panel();
            this.memo1 = new System.Windows.Forms.Panel();
            this.okAndSave = new System.Windows.Forms.Button();
            this.panel6 = new System.Windows.Forms.Panel();
            this.panel7 = new System.Windows.Forms.Panel();
            this.panel9 = new System.Windows.Forms.Panel();
            this.trackBar2 = new System.Windows.Forms.TrackBar();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.RedSelect)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.GreenSelect)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.AlphaSelect)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.BlueSelect)).BeginInit();
            this.panel1.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.memo0.SuspendLayout();
            this.panel4.SuspendLayout();
            this.panel6.SuspendLayout();
            this.panel7.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar2)).BeginInit();
            this.SuspendLayout();
            // 
            // RedSelect
            // 
            this.RedSelect.Location = new System.Drawing.Point(3, 13);
            this.RedSelect.Maximum = 255;
            this.RedSelect.Name = "RedSelect";
            this.RedSelect.Size = new System.Drawing.Size(217, 45);
            this.RedSelect.TabIndex = 0;
            this.RedSelect.TickFrequency = 5;
            this.RedSelect.Value = 255;
            this.RedSelect.Scroll += new System.EventHandler(this.RedSelect_Scroll);
            // 
            // RedTextBox
            // 
            this.RedTextBox.Location = new System.Drawing.Point(236, 19);
            this.RedTextBox.Name = "RedTextBox";
            this.RedTextBox.Size = new System.Drawing.Size(43, 20);
            this.RedTextBox.TabIndex = 1;
            this.RedTextBox.Text = "255";
            this.RedTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.RedTextBox.TextChanged += new System.EventHandler(this.RedTextBox_TextChanged);
            this.RedTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.RedTextBox_Validating);
            // 
            // GreenSelect
            // 
            this.GreenSelect.Location = new System.Drawing.Point(6, 14);
            this.GreenSelect.Maximum = 255;
            this.GreenSelect.Name = "GreenSelect";
            this.GreenSelect.Size = new System.Drawing.Size(217, 45);
            this.GreenSelect.TabIndex = 2;
            this.GreenSelect.TickFrequency = 5;
            this.GreenSelect.Value = 255;
            this.GreenSelect.Scroll += new System.EventHandler(this.GreenSelect_Scroll);
            // 
            // AlphaSelect
            // 
            this.AlphaSelect.Location = new System.Drawing.Point(7, 12);
            this.AlphaSelect.Maximum = 255;
            this.AlphaSelect.Name = "AlphaSelect";
            this.AlphaSelect.Size = new System.Drawing.Size(217, 45);
            this.AlphaSelect.TabIndex = 5;
            this.AlphaSelect.TickFrequency = 5;
            this.AlphaSelect.Value = 255;
            this.AlphaSelect.Scroll += new System.EventHandler(this.AlphaSelect_Scroll);
            // 
            // BlueSelect
            // 
            this.BlueSelect.Location = new System.Drawing.Point(7, 13);
            this.BlueSelect.Maximum = 255;
            this.BlueSelect.Name = "BlueSelect";
            this.BlueSelect.Size = new System.Drawing.Size(217, 45);
            this.BlueSelect.TabIndex = 4;
            this.BlueSelect.TickFrequency = 5;
            this.BlueSelect.Value = 255;
            this.BlueSelect.Scroll += new System.EventHandler(this.BlueSelect_Scroll);
            // 
            // GreenTextBox
            // 
            this.GreenTextBox.Location = new System.Drawing.Point(236, 19);
            this.GreenTextBox.Name = "GreenTextBox";
            this.GreenTextBox.Size = new System.Drawing.Size(43, 20);
            this.GreenTextBox.TabIndex = 6;
            this.GreenTextBox.Text = "255";
            this.GreenTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.GreenTextBox.TextChanged += new System.EventHandler(this.GreenTextBox_TextChanged);
            this.GreenTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.GreenTextBox_Validating);
            // 
            // BlueTextBox
            // 
            this.BlueTextBox.Location = new System.Drawing.Point(237, 19);
            this.BlueTextBox.Name = "BlueTextBox";
            this.BlueTextBox.Size = new System.Drawing.Size(43, 20);
            this.BlueTextBox.TabIndex = 7;
            this.BlueTextBox.Text = "255";
            this.BlueTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.BlueTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.BlueTextBox_Validating);
            // 
            // AlphaTextBox
            // 
            this.AlphaTextBox.Location = new System.Drawing.Point(239, 19);
            this.AlphaTextBox.Name = "AlphaTextBox";
            this.AlphaTextBox.Size = new System.Drawing.Size(43, 20);
            this.AlphaTextBox.TabIndex = 8;
            this.AlphaTextBox.Text = "255";
            this.AlphaTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.AlphaTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.AlphaTextBox_Validating);
            // 
            // okButton
            // 
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.Location = new System.Drawing.Point(10, 4);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(68, 22);
            this.okButton.TabIndex = 9;
            this.okButton.Text = " Ok";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // Cancel
            // 
            this.Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Cancel.Location = new System.Drawing.Point(7, 217);
            this.Cancel.Name = "Cancel";
            this.Cancel.Size = new System.Drawing.Size(71, 45);
            this.Cancel.TabIndex = 10;
            this.Cancel.Text = "cancel";
            this.Cancel.UseVisualStyleBackColor = true;
            this.Cancel.Click += new System.EventHandler(this.Cancel_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.groupBox3);
            this.panel1.Controls.Add(this.groupBox4);
            this.panel1.Controls.Add(this.groupBox2);
            this.panel1.Controls.Add(this.groupBox1);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Location = new System.Drawing.Point(336, 12);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(291, 283);
            this.panel1.TabIndex = 11;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.GreenSelect);
            this.groupBox3.Controls.Add(this.GreenTextBox);
            this.groupBox3.Location = new System.Drawing.Point(3, 73);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(285, 62);
            this.groupBox3.TabIndex = 18;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Green";
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.RedSelect);
            this.groupBox4.Controls.Add(this.RedTextBox);
            this.groupBox4.Location = new System.Drawing.Point(3, 3);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(285, 64);
            this.groupBox4.TabIndex = 15;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Red";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.BlueSelect);
            this.groupBox2.Controls.Add(this.BlueTextBox);
            this.groupBox2.Location = new System.Drawing.Point(2, 141);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(286, 64);
            this.groupBox2.TabIndex = 15;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Blue";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.AlphaTextBox);
            this.groupBox1.Controls.Add(this.AlphaSelect);
            this.groupBox1.Location = new System.Drawing.Point(3, 211);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(285, 63);
            this.groupBox1.TabIndex = 17;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Alpha";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(227, 119);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(0, 13);
            this.label2.TabIndex = 15;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(227, 26);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(0, 13);
            this.label1.TabIndex = 14;
            // 
            // ColorViewer
            // 
            this.ColorViewer.BackColor = System.Drawing.Color.White;
            this.ColorViewer.Location = new System.Drawing.Point(0, 0);
            this.ColorViewer.Name = "ColorViewer";
            this.ColorViewer.Size = new System.Drawing.Size(68, 156);
            this.ColorViewer.TabIndex = 12;
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.panel2.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panel2.BackgroundImage")));
            this.panel2.Controls.Add(this.ColorViewer);
            this.panel2.Location = new System.Drawing.Point(10, 55);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(68, 156);
            this.panel2.TabIndex = 13;
            // 
            // panel3
            // 
            this.panel3.BackColor = System.Drawing.Color.White;
            this.panel3.Location = new System.Drawing.Point(7, 6);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(162, 250);
            this.panel3.TabIndex = 12;
            this.panel3.Paint += new System.Windows.Forms.PaintEventHandler(this.panel3_Paint);
            this.panel3.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panel3_MouseClick);
            this.panel3.MouseClick += new System.Windows.Forms.MouseEventHandler(this.panel3_MouseClick);
            // 
            // memo0
            // 
            this.memo0.BackColor = System.Drawing.Color.White;
            this.memo0.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.memo0.Controls.Add(this.panel5);
            this.memo0.Location = new System.Drawing.Point(3, 2);
            this.memo0.Name = "memo0";
            this.memo0.Size = new System.Drawing.Size(17, 16);
            this.memo0.TabIndex = 14;
            this.toolTip1.SetToolTip(this.memo0, "Left Clic = get\r\nRight Clic = set");
            this.memo0.MouseClick += new System.Windows.Forms.MouseEventHandler(this.memo0_MouseClick);
            // 
            // panel5
            // 
            this.panel5.BackColor = System.Drawing.Color.White;
            this.panel5.Location = new System.Drawing.Point(23, 0);
            this.panel5.Name = "panel5";
            this.panel5.Size = new System.Drawing.Size(17, 16);
            this.panel5.TabIndex = 15;
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.memo6);
            this.panel4.Controls.Add(this.memo5);
            this.panel4.Controls.Add(this.memo4);
            this.panel4.Controls.Add(this.memo2);
            this.panel4.Controls.Add(this.memo3);
            this.panel4.Controls.Add(this.memo1);
            this.panel4.Controls.Add(this.memo0);
            this.panel4.Location = new System.Drawing.Point(7, 259);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(162, 21);
            this.panel4.TabIndex = 15;
            // 
            // memo6
            // 
            this.memo6.BackColor = System.Drawing.Color.Black;
            this.memo6.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.memo6.Location = new System.Drawing.Point(141, 2);
            this.memo6.Name = "memo6";
            this.memo6.Size = new System.Drawing.Size(17, 16);
            this.memo6.TabIndex = 20;
            this.toolTip1.SetToolTip(this.memo6, "Left Clic = get\r\nRight Clic = set");
            this.memo6.MouseClick += new System.Windows.Forms.MouseEventHandler(this.memo6_MouseClick);
            // 
            // memo5
            // 
            this.memo5.BackColor = System.Drawing.Color.MidnightBlue;
            this.memo5.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.memo5.Location = new System.Drawing.Point(118, 2);
            this.memo5.Name = "memo5";
            this.memo5.Size = new System.Drawing.Size(17, 16);
            this.memo5.TabIndex = 19;
            this.toolTip1.SetToolTip(this.memo5, "Left Clic = get\r\nRight Clic = set");
            this.memo5.MouseClick += new System.Windows.Forms.MouseEventHandler(this.memo5_MouseClick);
            // 
            // memo4
            // 
            this.memo4.BackColor = System.Drawing.Color.Cyan;
            this.memo4.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.memo4.Location = new System.Drawing.Point(95, 2);
            this.memo4.Name = "memo4";
            this.memo4.Size = new System.Drawing.Size(17, 16);
            this.memo4.TabIndex = 18;
            this.toolTip1.SetToolTip(this.memo4, "Left Clic = get\r\nRight Clic = set");
            this.memo4.Paint += new System.Windows.Forms.PaintEventHandler(this.memo4_Paint);
            this.memo4.MouseClick += new System.Windows.Forms.MouseEventHandler(this.memo4_MouseClick);
            // 
            // memo2
            // 
            this.memo2.BackColor = System.Drawing.Color.Orange;
            this.memo2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.memo2.Location = new System.Drawing.Point(49, 2);
            this.memo2.Name = "memo2";
            this.memo2.Size = new System.Drawing.Size(17, 16);
            this.memo2.TabIndex = 16;
            this.toolTip1.SetToolTip(this.memo2, "Left Clic = get\r\nRight Clic = set");
            this.memo2.MouseClick += new System.Windows.Forms.MouseEventHandler(this.memo2_MouseClick);
            // 
            // memo3
            // 
            this.memo3.BackColor = System.Drawing.Color.Chartreuse;
            this.memo3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.memo3.Location = new System.Drawing.Point(72, 2);
            this.memo3.Name = "memo3";
            this.memo3.Size = new System.Drawing.Size(17, 16);
            this.memo3.TabIndex = 17;
            this.toolTip1.SetToolTip(this.memo3, "Left Clic = get\r\nRight Clic = set");
            this.memo3.Paint += new System.Windows.Forms.PaintEventHandler(this.memo3_Paint);
            this.memo3.MouseClick += new System.Windows.Forms.MouseEventHandler(this.memo3_MouseClick);
            // 
            // memo1
            // 
            this.memo1.BackColor = System.Drawing.Color.Red;
            this.memo1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.memo1.Location = new System.Drawing.Point(26, 2);
            this.memo1.Name = "memo1";
            this.memo1.Size = new System.Drawing.Size(17, 16);
            this.memo1.TabIndex = 15;
            this.toolTip1.SetToolTip(this.memo1, "Left Clic = get\r\nRight Clic = set");
            this.memo1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.memo1_MouseClick);
            // 
            // okAndSave
            // 
            this.okAndSave.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okAndSave.Location = new System.Drawing.Point(10, 29);
            this.okAndSave.Name = "okAndSave";
            this.okAndSave.Size = new System.Drawing.Size(68, 23);
            this.okAndSave.TabIndex = 16;
            this.okAndSave.Text = "save";
            this.toolTip1.SetToolTip(this.okAndSave, "save the speed Selectors");
            this.okAndSave.UseVisualStyleBackColor = true;
            this.okAndSave.Click += new System.EventHandler(this.okAndSave_Click);
            // 
            // panel6
            // 
            this.panel6.Controls.Add(this.okAndSave);
            this.panel6.Controls.Add(this.panel2);
            this.panel6.Controls.Add(this.Cancel);
            this.panel6.Controls.Add(this.okButton);
            this.panel6.Location = new System.Drawing.Point(12, 12);
            this.panel6.Name = "panel6";
            this.panel6.Size = new System.Drawing.Size(94, 283);
            this.panel6.TabIndex = 17;
            // 
            // panel7
            // 
            this.panel7.Controls.Add(this.panel9);
            this.panel7.Controls.Add(this.trackBar2);
            this.panel7.Controls.Add(this.panel3);
            this.panel7.Controls.Add(this.panel4);
            this.panel7.Location = new System.Drawing.Point(112, 12);
            this.panel7.Name = "panel7";
            this.panel7.Size = new System.Drawing.Size(218, 283);
            this.panel7.TabIndex = 18;
            // 
            // panel9
            // 
            this.panel9.Location = new System.Drawing.Point(191, 9);
            this.panel9.Name = "panel9";
            this.panel9.Size = new System.Drawing.Size(15, 247);
            this.panel9.TabIndex = 17;
            this.panel9.Paint += new System.Windows.Forms.PaintEventHandler(this.panel9_Paint);
            // 
            // trackBar2
            // 
            this.trackBar2.Cursor = System.Windows.Forms.Cursors.Default;
            this.trackBar2.Location = new System.Drawing.Point(171, 6);
            this.trackBar2.Maximum = 200;
            this.trackBar2.Name = "trackBar2";
            this.trackBar2.Orientation = System.Windows.Forms.Orientation.Vertical;
            this.trackBar2.Size = new System.Drawing.Size(45, 250);
            this.trackBar2.TabIndex = 17;
            this.trackBar2.TickFrequency = 5;
            this.trackBar2.Value = 200;
            this.trackBar2.Scroll += new System.EventHandler(this.trackBar2_Scroll);
            // 
            // ToMapColorPicker
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.Cancel;
            this.ClientSize = new System.Drawing.Size(634, 307);
            this.Controls.Add(this.panel7);
            this.Controls.Add(this.panel6);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(720, 331);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(640, 331);
            this.Name = "ToMapColorPicker";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "                       ";
            this.Load += new System.EventHandler(this.ToMapColorPicker_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ToMapColorPicker_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.RedSelect)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.GreenSelect)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.AlphaSelect)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.BlueSelect)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.memo0.ResumeLayout(false);
            this.panel4.ResumeLayout(false);
            this.panel6.ResumeLayout(false);
            this.panel7.ResumeLayout(false);
            this.panel7.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar2)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
