namespace AirConsoleConnect
{
    partial class AirConsoleConnect
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AirConsoleConnect));
            this.label1 = new System.Windows.Forms.Label();
            this.cbAirconsole = new System.Windows.Forms.ComboBox();
            this.bnConnect = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.cbCOMPort = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 26);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(93, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Airconsole Device";
            // 
            // cbAirconsole
            // 
            this.cbAirconsole.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbAirconsole.FormattingEnabled = true;
            this.cbAirconsole.Items.AddRange(new object[] {
            "Automatic"});
            this.cbAirconsole.Location = new System.Drawing.Point(123, 23);
            this.cbAirconsole.Name = "cbAirconsole";
            this.cbAirconsole.Size = new System.Drawing.Size(158, 21);
            this.cbAirconsole.TabIndex = 1;
            // 
            // bnConnect
            // 
            this.bnConnect.Location = new System.Drawing.Point(78, 103);
            this.bnConnect.Name = "bnConnect";
            this.bnConnect.Size = new System.Drawing.Size(153, 23);
            this.bnConnect.TabIndex = 2;
            this.bnConnect.Text = "Connect";
            this.bnConnect.UseVisualStyleBackColor = true;
            this.bnConnect.Click += new System.EventHandler(this.bnConnect_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 61);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(53, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "COM Port";
            // 
            // cbCOMPort
            // 
            this.cbCOMPort.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbCOMPort.FormattingEnabled = true;
            this.cbCOMPort.Location = new System.Drawing.Point(123, 58);
            this.cbCOMPort.Name = "cbCOMPort";
            this.cbCOMPort.Size = new System.Drawing.Size(158, 21);
            this.cbCOMPort.TabIndex = 4;
            // 
            // AirConsoleConnect
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(309, 153);
            this.Controls.Add(this.cbCOMPort);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.bnConnect);
            this.Controls.Add(this.cbAirconsole);
            this.Controls.Add(this.label1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "AirConsoleConnect";
            this.Text = "Airconsole Connect";
            this.Load += new System.EventHandler(this.AirConsoleConnect_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cbAirconsole;
        private System.Windows.Forms.Button bnConnect;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox cbCOMPort;
    }
}
