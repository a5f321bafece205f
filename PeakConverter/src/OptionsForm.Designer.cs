namespace Peak.Converter
{
    partial class OptionsForm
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
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.chbAutoUpdate = new System.Windows.Forms.CheckBox();
            this.chbKeepStepSettings = new System.Windows.Forms.CheckBox();
            this.chbTopMost = new System.Windows.Forms.CheckBox();
            this.label14 = new System.Windows.Forms.Label();
            this.cbbLanguage = new System.Windows.Forms.ComboBox();
            this.chbSplashIt = new System.Windows.Forms.CheckBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.chbAutoVersion = new System.Windows.Forms.CheckBox();
            this.cbbVersions = new System.Windows.Forms.ComboBox();
            this.laCSVName = new System.Windows.Forms.Label();
            this.txtCsvSeparator = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.laFormatDescription = new System.Windows.Forms.Label();
            this.cbbFormats = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.btnBrowseFolder = new System.Windows.Forms.Button();
            this.laFolder = new System.Windows.Forms.Label();
            this.rdbCustomTargetDir = new System.Windows.Forms.RadioButton();
            this.rdbSameTargetDir = new System.Windows.Forms.RadioButton();
            this.chbUseDateTimeInFileName = new System.Windows.Forms.CheckBox();
            this.chbOverrideExisting = new System.Windows.Forms.CheckBox();
            this.chbShutdownWindows = new System.Windows.Forms.CheckBox();
            this.fbdTarget = new System.Windows.Forms.FolderBrowserDialog();
            this.groupBox3.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox5.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox3
            // 
            this.groupBox3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox3.Controls.Add(this.chbAutoUpdate);
            this.groupBox3.Controls.Add(this.chbKeepStepSettings);
            this.groupBox3.Controls.Add(this.chbTopMost);
            this.groupBox3.Controls.Add(this.label14);
            this.groupBox3.Controls.Add(this.cbbLanguage);
            this.groupBox3.Controls.Add(this.chbSplashIt);
            this.groupBox3.Location = new System.Drawing.Point(7, 12);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(449, 115);
            this.groupBox3.TabIndex = 0;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Interface";
            // 
            // chbAutoUpdate
            // 
            this.chbAutoUpdate.AutoSize = true;
            this.chbAutoUpdate.Location = new System.Drawing.Point(15, 88);
            this.chbAutoUpdate.Name = "chbAutoUpdate";
            this.chbAutoUpdate.Size = new System.Drawing.Size(319, 17);
            this.chbAutoUpdate.TabIndex = 6;
            this.chbAutoUpdate.Text = "Automatically search for new versions when the program starts";
            this.chbAutoUpdate.UseVisualStyleBackColor = true;
            // 
            // chbKeepStepSettings
            // 
            this.chbKeepStepSettings.AutoSize = true;
            this.chbKeepStepSettings.Location = new System.Drawing.Point(15, 65);
            this.chbKeepStepSettings.Name = "chbKeepStepSettings";
            this.chbKeepStepSettings.Size = new System.Drawing.Size(246, 17);
            this.chbKeepStepSettings.TabIndex = 5;
            this.chbKeepStepSettings.Text = "Keep step settings for subsequent conversions";
            this.chbKeepStepSettings.UseVisualStyleBackColor = true;
            // 
            // chbTopMost
            // 
            this.chbTopMost.AutoSize = true;
            this.chbTopMost.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.chbTopMost.Location = new System.Drawing.Point(15, 19);
            this.chbTopMost.Name = "chbTopMost";
            this.chbTopMost.Size = new System.Drawing.Size(124, 17);
            this.chbTopMost.TabIndex = 0;
            this.chbTopMost.Text = "Top-most application";
            this.chbTopMost.UseVisualStyleBackColor = true;
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label14.Location = new System.Drawing.Point(281, 20);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(58, 13);
            this.label14.TabIndex = 4;
            this.label14.Text = "Language:";
            this.label14.Visible = false;
            // 
            // cbbLanguage
            // 
            this.cbbLanguage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbbLanguage.FormattingEnabled = true;
            this.cbbLanguage.Items.AddRange(new object[] {
            "English",
            "Spanish",
            "German"});
            this.cbbLanguage.Location = new System.Drawing.Point(349, 17);
            this.cbbLanguage.Name = "cbbLanguage";
            this.cbbLanguage.Size = new System.Drawing.Size(88, 21);
            this.cbbLanguage.TabIndex = 2;
            this.cbbLanguage.Visible = false;
            // 
            // chbSplashIt
            // 
            this.chbSplashIt.AutoSize = true;
            this.chbSplashIt.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.chbSplashIt.Location = new System.Drawing.Point(15, 42);
            this.chbSplashIt.Name = "chbSplashIt";
            this.chbSplashIt.Size = new System.Drawing.Size(127, 17);
            this.chbSplashIt.TabIndex = 1;
            this.chbSplashIt.Text = "Show Splash window";
            this.chbSplashIt.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(380, 434);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Close";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(299, 434);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.groupBox1.Controls.Add(this.groupBox5);
            this.groupBox1.Controls.Add(this.groupBox4);
            this.groupBox1.Controls.Add(this.chbUseDateTimeInFileName);
            this.groupBox1.Controls.Add(this.chbOverrideExisting);
            this.groupBox1.Controls.Add(this.chbShutdownWindows);
            this.groupBox1.Location = new System.Drawing.Point(7, 133);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(449, 288);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Command-line defaults";
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this.chbAutoVersion);
            this.groupBox5.Controls.Add(this.cbbVersions);
            this.groupBox5.Controls.Add(this.laCSVName);
            this.groupBox5.Controls.Add(this.txtCsvSeparator);
            this.groupBox5.Controls.Add(this.label3);
            this.groupBox5.Controls.Add(this.laFormatDescription);
            this.groupBox5.Controls.Add(this.cbbFormats);
            this.groupBox5.Controls.Add(this.label2);
            this.groupBox5.Controls.Add(this.label1);
            this.groupBox5.Location = new System.Drawing.Point(6, 197);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Size = new System.Drawing.Size(437, 82);
            this.groupBox5.TabIndex = 4;
            this.groupBox5.TabStop = false;
            this.groupBox5.Text = "Target Conversion ";
            // 
            // chbAutoVersion
            // 
            this.chbAutoVersion.AutoSize = true;
            this.chbAutoVersion.Location = new System.Drawing.Point(130, 56);
            this.chbAutoVersion.Name = "chbAutoVersion";
            this.chbAutoVersion.Size = new System.Drawing.Size(48, 17);
            this.chbAutoVersion.TabIndex = 2;
            this.chbAutoVersion.Text = "Auto";
            this.chbAutoVersion.UseVisualStyleBackColor = true;
            this.chbAutoVersion.CheckedChanged += new System.EventHandler(this.chbAutoVersion_CheckedChanged);
            // 
            // cbbVersions
            // 
            this.cbbVersions.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbbVersions.FormattingEnabled = true;
            this.cbbVersions.Location = new System.Drawing.Point(55, 54);
            this.cbbVersions.Name = "cbbVersions";
            this.cbbVersions.Size = new System.Drawing.Size(64, 21);
            this.cbbVersions.TabIndex = 1;
            // 
            // laCSVName
            // 
            this.laCSVName.AutoSize = true;
            this.laCSVName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.laCSVName.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.laCSVName.Location = new System.Drawing.Point(310, 57);
            this.laCSVName.Name = "laCSVName";
            this.laCSVName.Size = new System.Drawing.Size(93, 13);
            this.laCSVName.TabIndex = 25;
            this.laCSVName.Text = "Other Punctuation";
            // 
            // txtCsvSeparator
            // 
            this.txtCsvSeparator.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtCsvSeparator.Location = new System.Drawing.Point(270, 53);
            this.txtCsvSeparator.MaxLength = 1;
            this.txtCsvSeparator.Name = "txtCsvSeparator";
            this.txtCsvSeparator.Size = new System.Drawing.Size(34, 20);
            this.txtCsvSeparator.TabIndex = 3;
            this.txtCsvSeparator.Text = ";";
            this.txtCsvSeparator.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.txtCsvSeparator.TextChanged += new System.EventHandler(this.txtCsvSeparator_TextChanged);
            this.txtCsvSeparator.Enter += new System.EventHandler(this.txtCsvSeparator_Enter);
            this.txtCsvSeparator.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtCsvSeparator_KeyPress);
            this.txtCsvSeparator.Leave += new System.EventHandler(this.txtCsvSeparator_Leave);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(184, 57);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(80, 13);
            this.label3.TabIndex = 17;
            this.label3.Text = "CSV Separator:";
            // 
            // laFormatDescription
            // 
            this.laFormatDescription.AutoSize = true;
            this.laFormatDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.laFormatDescription.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.laFormatDescription.Location = new System.Drawing.Point(184, 27);
            this.laFormatDescription.Name = "laFormatDescription";
            this.laFormatDescription.Size = new System.Drawing.Size(0, 13);
            this.laFormatDescription.TabIndex = 15;
            // 
            // cbbFormats
            // 
            this.cbbFormats.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbbFormats.FormattingEnabled = true;
            this.cbbFormats.Location = new System.Drawing.Point(55, 24);
            this.cbbFormats.Name = "cbbFormats";
            this.cbbFormats.Size = new System.Drawing.Size(118, 21);
            this.cbbFormats.TabIndex = 0;
            this.cbbFormats.SelectedIndexChanged += new System.EventHandler(this.cbbFormats_SelectedIndexChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(6, 57);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(45, 13);
            this.label2.TabIndex = 1;
            this.label2.Text = "Version:";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(7, 27);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(42, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Format:";
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.btnBrowseFolder);
            this.groupBox4.Controls.Add(this.laFolder);
            this.groupBox4.Controls.Add(this.rdbCustomTargetDir);
            this.groupBox4.Controls.Add(this.rdbSameTargetDir);
            this.groupBox4.Location = new System.Drawing.Point(6, 104);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(437, 87);
            this.groupBox4.TabIndex = 3;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Destination folder";
            // 
            // btnBrowseFolder
            // 
            this.btnBrowseFolder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBrowseFolder.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnBrowseFolder.FlatAppearance.BorderSize = 0;
            this.btnBrowseFolder.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnBrowseFolder.Image = global::Peak.Converter.Properties.Resources.folder_find;
            this.btnBrowseFolder.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnBrowseFolder.Location = new System.Drawing.Point(384, 32);
            this.btnBrowseFolder.Name = "btnBrowseFolder";
            this.btnBrowseFolder.Size = new System.Drawing.Size(47, 46);
            this.btnBrowseFolder.TabIndex = 2;
            this.btnBrowseFolder.UseVisualStyleBackColor = true;
            this.btnBrowseFolder.Click += new System.EventHandler(this.btnBrowseFolder_Click);
            // 
            // laFolder
            // 
            this.laFolder.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.laFolder.AutoEllipsis = true;
            this.laFolder.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.laFolder.ForeColor = System.Drawing.SystemColors.GrayText;
            this.laFolder.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.laFolder.Location = new System.Drawing.Point(10, 45);
            this.laFolder.Name = "laFolder";
            this.laFolder.Size = new System.Drawing.Size(368, 21);
            this.laFolder.TabIndex = 25;
            this.laFolder.Text = "(Same as Source Folder)";
            this.laFolder.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // rdbCustomTargetDir
            // 
            this.rdbCustomTargetDir.AutoSize = true;
            this.rdbCustomTargetDir.Location = new System.Drawing.Point(155, 25);
            this.rdbCustomTargetDir.Name = "rdbCustomTargetDir";
            this.rdbCustomTargetDir.Size = new System.Drawing.Size(92, 17);
            this.rdbCustomTargetDir.TabIndex = 1;
            this.rdbCustomTargetDir.TabStop = true;
            this.rdbCustomTargetDir.Text = "Specific folder";
            this.rdbCustomTargetDir.UseVisualStyleBackColor = true;
            this.rdbCustomTargetDir.CheckedChanged += new System.EventHandler(this.rdbSameTargetDir_CheckedChanged);
            // 
            // rdbSameTargetDir
            // 
            this.rdbSameTargetDir.AutoSize = true;
            this.rdbSameTargetDir.Location = new System.Drawing.Point(10, 25);
            this.rdbSameTargetDir.Name = "rdbSameTargetDir";
            this.rdbSameTargetDir.Size = new System.Drawing.Size(130, 17);
            this.rdbSameTargetDir.TabIndex = 0;
            this.rdbSameTargetDir.TabStop = true;
            this.rdbSameTargetDir.Text = "Same as source folder";
            this.rdbSameTargetDir.UseVisualStyleBackColor = true;
            this.rdbSameTargetDir.CheckedChanged += new System.EventHandler(this.rdbSameTargetDir_CheckedChanged);
            // 
            // chbUseDateTimeInFileName
            // 
            this.chbUseDateTimeInFileName.AutoSize = true;
            this.chbUseDateTimeInFileName.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.chbUseDateTimeInFileName.Location = new System.Drawing.Point(15, 71);
            this.chbUseDateTimeInFileName.Name = "chbUseDateTimeInFileName";
            this.chbUseDateTimeInFileName.Size = new System.Drawing.Size(320, 17);
            this.chbUseDateTimeInFileName.TabIndex = 2;
            this.chbUseDateTimeInFileName.Text = "Use stored \"record begin data\" within the destination file name";
            this.chbUseDateTimeInFileName.UseVisualStyleBackColor = true;
            // 
            // chbOverrideExisting
            // 
            this.chbOverrideExisting.AutoSize = true;
            this.chbOverrideExisting.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.chbOverrideExisting.Location = new System.Drawing.Point(15, 48);
            this.chbOverrideExisting.Name = "chbOverrideExisting";
            this.chbOverrideExisting.Size = new System.Drawing.Size(178, 17);
            this.chbOverrideExisting.TabIndex = 1;
            this.chbOverrideExisting.Text = "Overwrite destination files if exist";
            this.chbOverrideExisting.UseVisualStyleBackColor = true;
            // 
            // chbShutdownWindows
            // 
            this.chbShutdownWindows.AutoSize = true;
            this.chbShutdownWindows.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.chbShutdownWindows.Location = new System.Drawing.Point(15, 25);
            this.chbShutdownWindows.Name = "chbShutdownWindows";
            this.chbShutdownWindows.Size = new System.Drawing.Size(259, 17);
            this.chbShutdownWindows.TabIndex = 0;
            this.chbShutdownWindows.Text = "Shutdown Windows after conversion has finished";
            this.chbShutdownWindows.UseVisualStyleBackColor = true;
            // 
            // fbdTarget
            // 
            this.fbdTarget.Description = "Select a folder for the destination file(s)...";
            // 
            // OptionsForm
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(465, 469);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.groupBox3);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "OptionsForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = " General Options";
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.CheckBox chbTopMost;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.ComboBox cbbLanguage;
        private System.Windows.Forms.CheckBox chbSplashIt;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.CheckBox chbUseDateTimeInFileName;
        private System.Windows.Forms.CheckBox chbOverrideExisting;
        private System.Windows.Forms.CheckBox chbShutdownWindows;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.RadioButton rdbCustomTargetDir;
        private System.Windows.Forms.RadioButton rdbSameTargetDir;
        private System.Windows.Forms.Button btnBrowseFolder;
        private System.Windows.Forms.Label laFolder;
        private System.Windows.Forms.GroupBox groupBox5;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.FolderBrowserDialog fbdTarget;
        private System.Windows.Forms.ComboBox cbbFormats;
        private System.Windows.Forms.Label laFormatDescription;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox txtCsvSeparator;
        private System.Windows.Forms.Label laCSVName;
        private System.Windows.Forms.ComboBox cbbVersions;
        private System.Windows.Forms.CheckBox chbAutoVersion;
        private System.Windows.Forms.CheckBox chbKeepStepSettings;
        private System.Windows.Forms.CheckBox chbAutoUpdate;
    }
}
