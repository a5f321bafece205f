namespace Peak.Converter
{
    partial class SplashForm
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
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.laName = new System.Windows.Forms.Label();
            this.laVersion = new System.Windows.Forms.Label();
            this.tmrClose = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // laName
            // 
            this.laName.Font = new System.Drawing.Font("Microsoft Sans Serif", 18F, System.Drawing.FontStyle.Bold);
            this.laName.Location = new System.Drawing.Point(12, 20);
            this.laName.Name = "laName";
            this.laName.Size = new System.Drawing.Size(296, 40);
            this.laName.TabIndex = 0;
            this.laName.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // laVersion
            // 
            this.laVersion.Location = new System.Drawing.Point(12, 70);
            this.laVersion.Name = "laVersion";
            this.laVersion.Size = new System.Drawing.Size(296, 20);
            this.laVersion.TabIndex = 1;
            this.laVersion.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // tmrClose
            // 
            this.tmrClose.Enabled = true;
            this.tmrClose.Interval = 2000;
            this.tmrClose.Tick += new System.EventHandler(this.tmrClose_Tick);
            // 
            // SplashForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(320, 110);
            this.Controls.Add(this.laName);
            this.Controls.Add(this.laVersion);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "SplashForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label laName;
        private System.Windows.Forms.Label laVersion;
        private System.Windows.Forms.Timer tmrClose;
    }
}
