namespace DrateLin.Forms
{
    partial class Launcher
    {
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.Button save1Remove;
        private System.Windows.Forms.Button save1Play;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Button save2Remove;
        private System.Windows.Forms.Button save2Play;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Button save3Remove;
        private System.Windows.Forms.Button save3Play;
        private System.Windows.Forms.TextBox save1Lvl;
        private System.Windows.Forms.TextBox save2Lvl;
        private System.Windows.Forms.TextBox textBox3;
        private System.Windows.Forms.TextBox save3Lvl;
        private System.Windows.Forms.TextBox textBox5;
        private System.Windows.Forms.Label lblsave1;

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.lblsave1 = new System.Windows.Forms.Label();
            this.save1Lvl = new System.Windows.Forms.TextBox();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.save1Remove = new System.Windows.Forms.Button();
            this.save1Play = new System.Windows.Forms.Button();
            this.panel2 = new System.Windows.Forms.Panel();
            this.save2Lvl = new System.Windows.Forms.TextBox();
            this.textBox3 = new System.Windows.Forms.TextBox();
            this.save2Remove = new System.Windows.Forms.Button();
            this.save2Play = new System.Windows.Forms.Button();
            this.panel3 = new System.Windows.Forms.Panel();
            this.save3Lvl = new System.Windows.Forms.TextBox();
            this.save3Remove = new System.Windows.Forms.Button();
            this.textBox5 = new System.Windows.Forms.TextBox();
            this.save3Play = new System.Windows.Forms.Button();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.lblsave1);
            this.panel1.Controls.Add(this.save1Lvl);
            this.panel1.Controls.Add(this.textBox1);
            this.panel1.Controls.Add(this.save1Remove);
            this.panel1.Controls.Add(this.save1Play);
            this.panel1.Location = new System.Drawing.Point(12, 12);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(221, 243);
            this.panel1.TabIndex = 0;
            // 
            // lblsave1
            // 
            this.lblsave1.AutoSize = true;
            this.lblsave1.Location = new System.Drawing.Point(93, 78);
            this.lblsave1.Name = "lblsave1";
            this.lblsave1.Size = new System.Drawing.Size(35, 13);
            this.lblsave1.TabIndex = 8;
            this.lblsave1.Text = "label1";
            // 
            // save1Lvl
            // 
            this.save1Lvl.Enabled = false;
            this.save1Lvl.Location = new System.Drawing.Point(96, 94);
            this.save1Lvl.Name = "save1Lvl";
            this.save1Lvl.ReadOnly = true;
            this.save1Lvl.Size = new System.Drawing.Size(61, 20);
            this.save1Lvl.TabIndex = 7;
            // 
            // textBox1
            // 
            this.textBox1.Location = new System.Drawing.Point(6, 94);
            this.textBox1.Name = "textBox1";
            this.textBox1.ReadOnly = true;
            this.textBox1.Size = new System.Drawing.Size(84, 20);
            this.textBox1.TabIndex = 6;
            this.textBox1.Text = "Currentlevel";
            // 
            // save1Remove
            // 
            this.save1Remove.Location = new System.Drawing.Point(186, 212);
            this.save1Remove.Name = "save1Remove";
            this.save1Remove.Size = new System.Drawing.Size(32, 30);
            this.save1Remove.TabIndex = 5;
            this.save1Remove.Text = "button6";
            this.save1Remove.UseVisualStyleBackColor = true;
            this.save1Remove.Click += new System.EventHandler(this.save1Remove_Click);
            // 
            // save1Play
            // 
            this.save1Play.Location = new System.Drawing.Point(6, 150);
            this.save1Play.Name = "save1Play";
            this.save1Play.Size = new System.Drawing.Size(215, 56);
            this.save1Play.TabIndex = 0;
            this.save1Play.Text = "button1";
            this.save1Play.UseVisualStyleBackColor = true;
            this.save1Play.Click += new System.EventHandler(this.save1Play_Click);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.save2Lvl);
            this.panel2.Controls.Add(this.textBox3);
            this.panel2.Controls.Add(this.save2Remove);
            this.panel2.Controls.Add(this.save2Play);
            this.panel2.Location = new System.Drawing.Point(239, 12);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(221, 243);
            this.panel2.TabIndex = 1;
            // 
            // save2Lvl
            // 
            this.save2Lvl.Location = new System.Drawing.Point(93, 94);
            this.save2Lvl.Name = "save2Lvl";
            this.save2Lvl.ReadOnly = true;
            this.save2Lvl.Size = new System.Drawing.Size(61, 20);
            this.save2Lvl.TabIndex = 9;
            // 
            // textBox3
            // 
            this.textBox3.Location = new System.Drawing.Point(3, 94);
            this.textBox3.Name = "textBox3";
            this.textBox3.ReadOnly = true;
            this.textBox3.Size = new System.Drawing.Size(84, 20);
            this.textBox3.TabIndex = 8;
            this.textBox3.Text = "Currentlevel";
            // 
            // save2Remove
            // 
            this.save2Remove.Location = new System.Drawing.Point(186, 212);
            this.save2Remove.Name = "save2Remove";
            this.save2Remove.Size = new System.Drawing.Size(32, 30);
            this.save2Remove.TabIndex = 4;
            this.save2Remove.Text = "button5";
            this.save2Remove.UseVisualStyleBackColor = true;
            this.save2Remove.Click += new System.EventHandler(this.save2Remove_Click);
            // 
            // save2Play
            // 
            this.save2Play.Location = new System.Drawing.Point(3, 150);
            this.save2Play.Name = "save2Play";
            this.save2Play.Size = new System.Drawing.Size(215, 56);
            this.save2Play.TabIndex = 1;
            this.save2Play.Text = "button2";
            this.save2Play.UseVisualStyleBackColor = true;
            this.save2Play.Click += new System.EventHandler(this.save2Play_Click);
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.save3Lvl);
            this.panel3.Controls.Add(this.save3Remove);
            this.panel3.Controls.Add(this.textBox5);
            this.panel3.Controls.Add(this.save3Play);
            this.panel3.Location = new System.Drawing.Point(466, 12);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(221, 243);
            this.panel3.TabIndex = 1;
            // 
            // save3Lvl
            // 
            this.save3Lvl.Location = new System.Drawing.Point(93, 94);
            this.save3Lvl.Name = "save3Lvl";
            this.save3Lvl.ReadOnly = true;
            this.save3Lvl.Size = new System.Drawing.Size(61, 20);
            this.save3Lvl.TabIndex = 11;
            // 
            // save3Remove
            // 
            this.save3Remove.Location = new System.Drawing.Point(185, 212);
            this.save3Remove.Name = "save3Remove";
            this.save3Remove.Size = new System.Drawing.Size(32, 30);
            this.save3Remove.TabIndex = 3;
            this.save3Remove.Text = "button4";
            this.save3Remove.UseVisualStyleBackColor = true;
            this.save3Remove.Click += new System.EventHandler(this.save3Remove_Click);
            // 
            // textBox5
            // 
            this.textBox5.Location = new System.Drawing.Point(3, 94);
            this.textBox5.Name = "textBox5";
            this.textBox5.ReadOnly = true;
            this.textBox5.Size = new System.Drawing.Size(84, 20);
            this.textBox5.TabIndex = 10;
            this.textBox5.Text = "Currentlevel";
            // 
            // save3Play
            // 
            this.save3Play.Location = new System.Drawing.Point(3, 150);
            this.save3Play.Name = "save3Play";
            this.save3Play.Size = new System.Drawing.Size(215, 56);
            this.save3Play.TabIndex = 2;
            this.save3Play.Text = "button3";
            this.save3Play.UseVisualStyleBackColor = true;
            this.save3Play.Click += new System.EventHandler(this.save3Play_Click);
            // 
            // Launcher
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(691, 263);
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Name = "Launcher";
            this.Text = "Launcher";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Launcher_FormClosed);
            this.Load += new System.EventHandler(this.Launcher_Load);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
