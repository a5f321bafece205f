namespace Peak.Converter
{
    partial class MainForm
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
            this.pnlSteps = new System.Windows.Forms.Panel();
            this.laStep3 = new System.Windows.Forms.Label();
            this.pnlStep3Status = new System.Windows.Forms.Panel();
            this.laStep2 = new System.Windows.Forms.Label();
            this.pnlStep2Status = new System.Windows.Forms.Panel();
            this.laStep1 = new System.Windows.Forms.Label();
            this.pnlStep1Status = new System.Windows.Forms.Panel();
            this.pnlButtons = new System.Windows.Forms.Panel();
            this.btnOptions = new System.Windows.Forms.Button();
            this.btnBack = new System.Windows.Forms.Button();
            this.btnNext = new System.Windows.Forms.Button();
            this.pnlData = new System.Windows.Forms.Panel();
            this.pnlSource = new System.Windows.Forms.Panel();
            this.gbSessions = new System.Windows.Forms.GroupBox();
            this.cbbSessions = new System.Windows.Forms.ComboBox();
            this.chbAllSessions = new System.Windows.Forms.CheckBox();
            this.gbSource = new System.Windows.Forms.GroupBox();
            this.laSourceVersion = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.laSourceFormat = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.btnBrowseSource = new System.Windows.Forms.Button();
            this.txtSourceFile = new System.Windows.Forms.TextBox();
            this.pnlTarget = new System.Windows.Forms.Panel();
            this.gbOptions = new System.Windows.Forms.GroupBox();
            this.chbShutdownWindows = new System.Windows.Forms.CheckBox();
            this.chbUseDateTimeInFileName = new System.Windows.Forms.CheckBox();
            this.chbOverrideExisting = new System.Windows.Forms.CheckBox();
            this.gbDestination = new System.Windows.Forms.GroupBox();
            this.txtTargetName = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.btnBrowseTarget = new System.Windows.Forms.Button();
            this.txtTargetFolder = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.gbFormat = new System.Windows.Forms.GroupBox();
            this.txtCsvSeparator = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.cbbVersions = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.laFormatDescription = new System.Windows.Forms.Label();
            this.cbbFormats = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.pnlConvert = new System.Windows.Forms.Panel();
            this.lstResults = new System.Windows.Forms.ListBox();
            this.btnNewConversion = new System.Windows.Forms.Button();
            this.btnCancelConversion = new System.Windows.Forms.Button();
            this.btnPause = new System.Windows.Forms.Button();
            this.btnStart = new System.Windows.Forms.Button();
            this.prbProgress = new System.Windows.Forms.ProgressBar();
            this.gbConversion = new System.Windows.Forms.GroupBox();
            this.laConversion = new System.Windows.Forms.Label();
            this.ofdSource = new System.Windows.Forms.OpenFileDialog();
            this.fbdTarget = new System.Windows.Forms.FolderBrowserDialog();
            this.ttSessions = new System.Windows.Forms.ToolTip(this.components);
            this.tmrProgress = new System.Windows.Forms.Timer(this.components);
            this.pnlSteps.SuspendLayout();
            this.pnlButtons.SuspendLayout();
            this.pnlData.SuspendLayout();
            this.pnlSource.SuspendLayout();
            this.gbSessions.SuspendLayout();
            this.gbSource.SuspendLayout();
            this.pnlTarget.SuspendLayout();
            this.gbOptions.SuspendLayout();
            this.gbDestination.SuspendLayout();
            this.gbFormat.SuspendLayout();
            this.pnlConvert.SuspendLayout();
            this.gbConversion.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlSteps
            // 
            this.pnlSteps.Controls.Add(this.laStep3);
            this.pnlSteps.Controls.Add(this.pnlStep3Status);
            this.pnlSteps.Controls.Add(this.laStep2);
            this.pnlSteps.Controls.Add(this.pnlStep2Status);
            this.pnlSteps.Controls.Add(this.laStep1);
            this.pnlSteps.Controls.Add(this.pnlStep1Status);
            this.pnlSteps.Dock = System.Windows.Forms.DockStyle.Left;
            this.pnlSteps.Location = new System.Drawing.Point(0, 0);
            this.pnlSteps.Name = "pnlSteps";
            this.pnlSteps.Size = new System.Drawing.Size(130, 376);
            this.pnlSteps.TabIndex = 1;
            // 
            // laStep3
            // 
            this.laStep3.AutoSize = true;
            this.laStep3.Location = new System.Drawing.Point(36, 85);
            this.laStep3.Name = "laStep3";
            this.laStep3.Size = new System.Drawing.Size(56, 13);
            this.laStep3.TabIndex = 5;
            this.laStep3.Text = "3. Convert";
            // 
            // pnlStep3Status
            // 
            this.pnlStep3Status.Location = new System.Drawing.Point(14, 84);
            this.pnlStep3Status.Name = "pnlStep3Status";
            this.pnlStep3Status.Size = new System.Drawing.Size(14, 14);
            this.pnlStep3Status.TabIndex = 4;
            // 
            // laStep2
            // 
            this.laStep2.AutoSize = true;
            this.laStep2.Location = new System.Drawing.Point(36, 55);
            this.laStep2.Name = "laStep2";
            this.laStep2.Size = new System.Drawing.Size(50, 13);
            this.laStep2.TabIndex = 3;
            this.laStep2.Text = "2. Target";
            // 
            // pnlStep2Status
            // 
            this.pnlStep2Status.Location = new System.Drawing.Point(14, 54);
            this.pnlStep2Status.Name = "pnlStep2Status";
            this.pnlStep2Status.Size = new System.Drawing.Size(14, 14);
            this.pnlStep2Status.TabIndex = 2;
            // 
            // laStep1
            // 
            this.laStep1.AutoSize = true;
            this.laStep1.Location = new System.Drawing.Point(36, 25);
            this.laStep1.Name = "laStep1";
            this.laStep1.Size = new System.Drawing.Size(53, 13);
            this.laStep1.TabIndex = 1;
            this.laStep1.Text = "1. Source";
            // 
            // pnlStep1Status
            // 
            this.pnlStep1Status.Location = new System.Drawing.Point(14, 24);
            this.pnlStep1Status.Name = "pnlStep1Status";
            this.pnlStep1Status.Size = new System.Drawing.Size(14, 14);
            this.pnlStep1Status.TabIndex = 0;
            // 
            // pnlButtons
            // 
            this.pnlButtons.Controls.Add(this.btnOptions);
            this.pnlButtons.Controls.Add(this.btnBack);
            this.pnlButtons.Controls.Add(this.btnNext);
            this.pnlButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlButtons.Location = new System.Drawing.Point(0, 376);
            this.pnlButtons.Name = "pnlButtons";
            this.pnlButtons.Size = new System.Drawing.Size(640, 44);
            this.pnlButtons.TabIndex = 2;
            // 
            // btnOptions
            // 
            this.btnOptions.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnOptions.Location = new System.Drawing.Point(12, 10);
            this.btnOptions.Name = "btnOptions";
            this.btnOptions.Size = new System.Drawing.Size(80, 23);
            this.btnOptions.TabIndex = 2;
            this.btnOptions.Text = "Options...";
            this.btnOptions.UseVisualStyleBackColor = true;
            this.btnOptions.Click += new System.EventHandler(this.btnOptions_Click);
            // 
            // btnBack
            // 
            this.btnBack.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBack.Location = new System.Drawing.Point(472, 10);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new System.Drawing.Size(75, 23);
            this.btnBack.TabIndex = 0;
            this.btnBack.Text = "< Back";
            this.btnBack.UseVisualStyleBackColor = true;
            this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
            // 
            // btnNext
            // 
            this.btnNext.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnNext.Location = new System.Drawing.Point(553, 10);
            this.btnNext.Name = "btnNext";
            this.btnNext.Size = new System.Drawing.Size(75, 23);
            this.btnNext.TabIndex = 1;
            this.btnNext.Text = "Next >";
            this.btnNext.UseVisualStyleBackColor = true;
            this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
            // 
            // pnlData
            // 
            this.pnlData.Controls.Add(this.pnlSource);
            this.pnlData.Controls.Add(this.pnlTarget);
            this.pnlData.Controls.Add(this.pnlConvert);
            this.pnlData.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlData.Location = new System.Drawing.Point(130, 0);
            this.pnlData.Name = "pnlData";
            this.pnlData.Size = new System.Drawing.Size(510, 376);
            this.pnlData.TabIndex = 0;
            // 
            // pnlSource
            // 
            this.pnlSource.Controls.Add(this.gbSessions);
            this.pnlSource.Controls.Add(this.gbSource);
            this.pnlSource.Location = new System.Drawing.Point(0, 0);
            this.pnlSource.Name = "pnlSource";
            this.pnlSource.Size = new System.Drawing.Size(510, 376);
            this.pnlSource.TabIndex = 0;
            // 
            // gbSessions
            // 
            this.gbSessions.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbSessions.Controls.Add(this.cbbSessions);
            this.gbSessions.Controls.Add(this.chbAllSessions);
            this.gbSessions.Location = new System.Drawing.Point(8, 136);
            this.gbSessions.Name = "gbSessions";
            this.gbSessions.Size = new System.Drawing.Size(494, 84);
            this.gbSessions.TabIndex = 1;
            this.gbSessions.TabStop = false;
            this.gbSessions.Text = "Sessions (BTR)";
            // 
            // cbbSessions
            // 
            this.cbbSessions.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbbSessions.FormattingEnabled = true;
            this.cbbSessions.Location = new System.Drawing.Point(12, 50);
            this.cbbSessions.Name = "cbbSessions";
            this.cbbSessions.Size = new System.Drawing.Size(300, 21);
            this.cbbSessions.TabIndex = 1;
            this.cbbSessions.SelectedIndexChanged += new System.EventHandler(this.cbbSessions_SelectedIndexChanged);
            // 
            // chbAllSessions
            // 
            this.chbAllSessions.AutoSize = true;
            this.chbAllSessions.Checked = true;
            this.chbAllSessions.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chbAllSessions.Location = new System.Drawing.Point(12, 24);
            this.chbAllSessions.Name = "chbAllSessions";
            this.chbAllSessions.Size = new System.Drawing.Size(124, 17);
            this.chbAllSessions.TabIndex = 0;
            this.chbAllSessions.Text = "Convert all sessions";
            this.chbAllSessions.UseVisualStyleBackColor = true;
            this.chbAllSessions.CheckedChanged += new System.EventHandler(this.chbAllSessions_CheckedChanged);
            // 
            // gbSource
            // 
            this.gbSource.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbSource.Controls.Add(this.laSourceVersion);
            this.gbSource.Controls.Add(this.label5);
            this.gbSource.Controls.Add(this.laSourceFormat);
            this.gbSource.Controls.Add(this.label4);
            this.gbSource.Controls.Add(this.btnBrowseSource);
            this.gbSource.Controls.Add(this.txtSourceFile);
            this.gbSource.Location = new System.Drawing.Point(8, 8);
            this.gbSource.Name = "gbSource";
            this.gbSource.Size = new System.Drawing.Size(494, 120);
            this.gbSource.TabIndex = 0;
            this.gbSource.TabStop = false;
            this.gbSource.Text = "Source trace file";
            // 
            // laSourceVersion
            // 
            this.laSourceVersion.AutoSize = true;
            this.laSourceVersion.Location = new System.Drawing.Point(70, 86);
            this.laSourceVersion.Name = "laSourceVersion";
            this.laSourceVersion.Size = new System.Drawing.Size(0, 13);
            this.laSourceVersion.TabIndex = 5;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(12, 86);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(45, 13);
            this.label5.TabIndex = 4;
            this.label5.Text = "Version:";
            // 
            // laSourceFormat
            // 
            this.laSourceFormat.AutoSize = true;
            this.laSourceFormat.Location = new System.Drawing.Point(70, 60);
            this.laSourceFormat.Name = "laSourceFormat";
            this.laSourceFormat.Size = new System.Drawing.Size(0, 13);
            this.laSourceFormat.TabIndex = 3;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(12, 60);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(42, 13);
            this.label4.TabIndex = 2;
            this.label4.Text = "Format:";
            // 
            // btnBrowseSource
            // 
            this.btnBrowseSource.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBrowseSource.Location = new System.Drawing.Point(402, 23);
            this.btnBrowseSource.Name = "btnBrowseSource";
            this.btnBrowseSource.Size = new System.Drawing.Size(80, 23);
            this.btnBrowseSource.TabIndex = 1;
            this.btnBrowseSource.Text = "Browse...";
            this.btnBrowseSource.UseVisualStyleBackColor = true;
            this.btnBrowseSource.Click += new System.EventHandler(this.btnBrowseSource_Click);
            // 
            // txtSourceFile
            // 
            this.txtSourceFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtSourceFile.Location = new System.Drawing.Point(12, 25);
            this.txtSourceFile.Name = "txtSourceFile";
            this.txtSourceFile.Size = new System.Drawing.Size(380, 20);
            this.txtSourceFile.TabIndex = 0;
            this.txtSourceFile.TextChanged += new System.EventHandler(this.txtSourceFile_TextChanged);
            // 
            // pnlTarget
            // 
            this.pnlTarget.Controls.Add(this.gbOptions);
            this.pnlTarget.Controls.Add(this.gbDestination);
            this.pnlTarget.Controls.Add(this.gbFormat);
            this.pnlTarget.Location = new System.Drawing.Point(0, 0);
            this.pnlTarget.Name = "pnlTarget";
            this.pnlTarget.Size = new System.Drawing.Size(510, 376);
            this.pnlTarget.TabIndex = 1;
            // 
            // gbOptions
            // 
            this.gbOptions.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbOptions.Controls.Add(this.chbShutdownWindows);
            this.gbOptions.Controls.Add(this.chbUseDateTimeInFileName);
            this.gbOptions.Controls.Add(this.chbOverrideExisting);
            this.gbOptions.Location = new System.Drawing.Point(8, 192);
            this.gbOptions.Name = "gbOptions";
            this.gbOptions.Size = new System.Drawing.Size(494, 96);
            this.gbOptions.TabIndex = 2;
            this.gbOptions.TabStop = false;
            this.gbOptions.Text = "Options";
            // 
            // chbShutdownWindows
            // 
            this.chbShutdownWindows.AutoSize = true;
            this.chbShutdownWindows.Location = new System.Drawing.Point(12, 68);
            this.chbShutdownWindows.Name = "chbShutdownWindows";
            this.chbShutdownWindows.Size = new System.Drawing.Size(259, 17);
            this.chbShutdownWindows.TabIndex = 2;
            this.chbShutdownWindows.Text = "Shutdown Windows after conversion has finished";
            this.chbShutdownWindows.UseVisualStyleBackColor = true;
            // 
            // chbUseDateTimeInFileName
            // 
            this.chbUseDateTimeInFileName.AutoSize = true;
            this.chbUseDateTimeInFileName.Location = new System.Drawing.Point(12, 45);
            this.chbUseDateTimeInFileName.Name = "chbUseDateTimeInFileName";
            this.chbUseDateTimeInFileName.Size = new System.Drawing.Size(320, 17);
            this.chbUseDateTimeInFileName.TabIndex = 1;
            this.chbUseDateTimeInFileName.Text = "Use stored \"record begin data\" within the destination file name";
            this.chbUseDateTimeInFileName.UseVisualStyleBackColor = true;
            // 
            // chbOverrideExisting
            // 
            this.chbOverrideExisting.AutoSize = true;
            this.chbOverrideExisting.Location = new System.Drawing.Point(12, 22);
            this.chbOverrideExisting.Name = "chbOverrideExisting";
            this.chbOverrideExisting.Size = new System.Drawing.Size(178, 17);
            this.chbOverrideExisting.TabIndex = 0;
            this.chbOverrideExisting.Text = "Overwrite destination files if exist";
            this.chbOverrideExisting.UseVisualStyleBackColor = true;
            // 
            // gbDestination
            // 
            this.gbDestination.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbDestination.Controls.Add(this.txtTargetName);
            this.gbDestination.Controls.Add(this.label9);
            this.gbDestination.Controls.Add(this.btnBrowseTarget);
            this.gbDestination.Controls.Add(this.txtTargetFolder);
            this.gbDestination.Controls.Add(this.label8);
            this.gbDestination.Location = new System.Drawing.Point(8, 100);
            this.gbDestination.Name = "gbDestination";
            this.gbDestination.Size = new System.Drawing.Size(494, 84);
            this.gbDestination.TabIndex = 1;
            this.gbDestination.TabStop = false;
            this.gbDestination.Text = "Destination";
            // 
            // txtTargetName
            // 
            this.txtTargetName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtTargetName.Location = new System.Drawing.Point(75, 52);
            this.txtTargetName.Name = "txtTargetName";
            this.txtTargetName.Size = new System.Drawing.Size(317, 20);
            this.txtTargetName.TabIndex = 2;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(12, 55);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(55, 13);
            this.label9.TabIndex = 3;
            this.label9.Text = "File name:";
            // 
            // btnBrowseTarget
            // 
            this.btnBrowseTarget.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBrowseTarget.Location = new System.Drawing.Point(402, 21);
            this.btnBrowseTarget.Name = "btnBrowseTarget";
            this.btnBrowseTarget.Size = new System.Drawing.Size(80, 23);
            this.btnBrowseTarget.TabIndex = 1;
            this.btnBrowseTarget.Text = "Browse...";
            this.btnBrowseTarget.UseVisualStyleBackColor = true;
            this.btnBrowseTarget.Click += new System.EventHandler(this.btnBrowseTarget_Click);
            // 
            // txtTargetFolder
            // 
            this.txtTargetFolder.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtTargetFolder.Location = new System.Drawing.Point(75, 23);
            this.txtTargetFolder.Name = "txtTargetFolder";
            this.txtTargetFolder.Size = new System.Drawing.Size(317, 20);
            this.txtTargetFolder.TabIndex = 0;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(12, 26);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(39, 13);
            this.label8.TabIndex = 4;
            this.label8.Text = "Folder:";
            // 
            // gbFormat
            // 
            this.gbFormat.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbFormat.Controls.Add(this.txtCsvSeparator);
            this.gbFormat.Controls.Add(this.label3);
            this.gbFormat.Controls.Add(this.cbbVersions);
            this.gbFormat.Controls.Add(this.label2);
            this.gbFormat.Controls.Add(this.laFormatDescription);
            this.gbFormat.Controls.Add(this.cbbFormats);
            this.gbFormat.Controls.Add(this.label1);
            this.gbFormat.Location = new System.Drawing.Point(8, 8);
            this.gbFormat.Name = "gbFormat";
            this.gbFormat.Size = new System.Drawing.Size(494, 84);
            this.gbFormat.TabIndex = 0;
            this.gbFormat.TabStop = false;
            this.gbFormat.Text = "Target format";
            // 
            // txtCsvSeparator
            // 
            this.txtCsvSeparator.Location = new System.Drawing.Point(270, 52);
            this.txtCsvSeparator.MaxLength = 1;
            this.txtCsvSeparator.Name = "txtCsvSeparator";
            this.txtCsvSeparator.Size = new System.Drawing.Size(34, 20);
            this.txtCsvSeparator.TabIndex = 2;
            this.txtCsvSeparator.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(184, 55);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(80, 13);
            this.label3.TabIndex = 5;
            this.label3.Text = "CSV Separator:";
            // 
            // cbbVersions
            // 
            this.cbbVersions.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbbVersions.FormattingEnabled = true;
            this.cbbVersions.Location = new System.Drawing.Point(75, 52);
            this.cbbVersions.Name = "cbbVersions";
            this.cbbVersions.Size = new System.Drawing.Size(64, 21);
            this.cbbVersions.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 55);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(45, 13);
            this.label2.TabIndex = 4;
            this.label2.Text = "Version:";
            // 
            // laFormatDescription
            // 
            this.laFormatDescription.AutoSize = true;
            this.laFormatDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.laFormatDescription.Location = new System.Drawing.Point(184, 26);
            this.laFormatDescription.Name = "laFormatDescription";
            this.laFormatDescription.Size = new System.Drawing.Size(0, 13);
            this.laFormatDescription.TabIndex = 3;
            // 
            // cbbFormats
            // 
            this.cbbFormats.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbbFormats.FormattingEnabled = true;
            this.cbbFormats.Location = new System.Drawing.Point(75, 23);
            this.cbbFormats.Name = "cbbFormats";
            this.cbbFormats.Size = new System.Drawing.Size(98, 21);
            this.cbbFormats.TabIndex = 0;
            this.cbbFormats.SelectedIndexChanged += new System.EventHandler(this.cbbFormats_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 26);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(42, 13);
            this.label1.TabIndex = 6;
            this.label1.Text = "Format:";
            // 
            // pnlConvert
            // 
            this.pnlConvert.Controls.Add(this.lstResults);
            this.pnlConvert.Controls.Add(this.btnNewConversion);
            this.pnlConvert.Controls.Add(this.btnCancelConversion);
            this.pnlConvert.Controls.Add(this.btnPause);
            this.pnlConvert.Controls.Add(this.btnStart);
            this.pnlConvert.Controls.Add(this.prbProgress);
            this.pnlConvert.Controls.Add(this.gbConversion);
            this.pnlConvert.Location = new System.Drawing.Point(0, 0);
            this.pnlConvert.Name = "pnlConvert";
            this.pnlConvert.Size = new System.Drawing.Size(510, 376);
            this.pnlConvert.TabIndex = 2;
            // 
            // lstResults
            // 
            this.lstResults.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lstResults.FormattingEnabled = true;
            this.lstResults.HorizontalScrollbar = true;
            this.lstResults.Location = new System.Drawing.Point(8, 190);
            this.lstResults.Name = "lstResults";
            this.lstResults.Size = new System.Drawing.Size(494, 173);
            this.lstResults.TabIndex = 5;
            // 
            // btnNewConversion
            // 
            this.btnNewConversion.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnNewConversion.Location = new System.Drawing.Point(392, 157);
            this.btnNewConversion.Name = "btnNewConversion";
            this.btnNewConversion.Size = new System.Drawing.Size(110, 23);
            this.btnNewConversion.TabIndex = 4;
            this.btnNewConversion.Text = "New conversion";
            this.btnNewConversion.UseVisualStyleBackColor = true;
            this.btnNewConversion.Click += new System.EventHandler(this.btnNewConversion_Click);
            // 
            // btnCancelConversion
            // 
            this.btnCancelConversion.Location = new System.Drawing.Point(170, 157);
            this.btnCancelConversion.Name = "btnCancelConversion";
            this.btnCancelConversion.Size = new System.Drawing.Size(75, 23);
            this.btnCancelConversion.TabIndex = 3;
            this.btnCancelConversion.Text = "Cancel";
            this.btnCancelConversion.UseVisualStyleBackColor = true;
            this.btnCancelConversion.Click += new System.EventHandler(this.btnCancelConversion_Click);
            // 
            // btnPause
            // 
            this.btnPause.Location = new System.Drawing.Point(89, 157);
            this.btnPause.Name = "btnPause";
            this.btnPause.Size = new System.Drawing.Size(75, 23);
            this.btnPause.TabIndex = 2;
            this.btnPause.Text = "Pause";
            this.btnPause.UseVisualStyleBackColor = true;
            this.btnPause.Click += new System.EventHandler(this.btnPause_Click);
            // 
            // btnStart
            // 
            this.btnStart.Location = new System.Drawing.Point(8, 157);
            this.btnStart.Name = "btnStart";
            this.btnStart.Size = new System.Drawing.Size(75, 23);
            this.btnStart.TabIndex = 1;
            this.btnStart.Text = "Start";
            this.btnStart.UseVisualStyleBackColor = true;
            this.btnStart.Click += new System.EventHandler(this.btnStart_Click);
            // 
            // prbProgress
            // 
            this.prbProgress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.prbProgress.Location = new System.Drawing.Point(8, 126);
            this.prbProgress.Name = "prbProgress";
            this.prbProgress.Size = new System.Drawing.Size(494, 23);
            this.prbProgress.TabIndex = 0;
            // 
            // gbConversion
            // 
            this.gbConversion.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbConversion.Controls.Add(this.laConversion);
            this.gbConversion.Location = new System.Drawing.Point(8, 8);
            this.gbConversion.Name = "gbConversion";
            this.gbConversion.Size = new System.Drawing.Size(494, 110);
            this.gbConversion.TabIndex = 6;
            this.gbConversion.TabStop = false;
            this.gbConversion.Text = "Conversion";
            // 
            // laConversion
            // 
            this.laConversion.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.laConversion.AutoEllipsis = true;
            this.laConversion.Location = new System.Drawing.Point(12, 20);
            this.laConversion.Name = "laConversion";
            this.laConversion.Size = new System.Drawing.Size(470, 82);
            this.laConversion.TabIndex = 0;
            // 
            // ofdSource
            // 
            this.ofdSource.Filter = "Trace files (*.trc;*.btr;*.btrc;*.asc;*.ltrc)|*.trc;*.btr;*.btrc;*.asc;*.ltrc|All files (*.*)|*.*";
            this.ofdSource.Title = "Select a trace file to convert...";
            // 
            // fbdTarget
            // 
            this.fbdTarget.Description = "Select a folder for the destination file(s)...";
            // 
            // ttSessions
            // 
            this.ttSessions.ShowAlways = true;
            // 
            // tmrProgress
            // 
            this.tmrProgress.Interval = 200;
            this.tmrProgress.Tick += new System.EventHandler(this.tmrProgress_Tick);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(640, 420);
            this.Controls.Add(this.pnlData);
            this.Controls.Add(this.pnlSteps);
            this.Controls.Add(this.pnlButtons);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "PeakConverter";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.pnlSteps.ResumeLayout(false);
            this.pnlSteps.PerformLayout();
            this.pnlButtons.ResumeLayout(false);
            this.pnlData.ResumeLayout(false);
            this.pnlSource.ResumeLayout(false);
            this.gbSessions.ResumeLayout(false);
            this.gbSessions.PerformLayout();
            this.gbSource.ResumeLayout(false);
            this.gbSource.PerformLayout();
            this.pnlTarget.ResumeLayout(false);
            this.gbOptions.ResumeLayout(false);
            this.gbOptions.PerformLayout();
            this.gbDestination.ResumeLayout(false);
            this.gbDestination.PerformLayout();
            this.gbFormat.ResumeLayout(false);
            this.gbFormat.PerformLayout();
            this.pnlConvert.ResumeLayout(false);
            this.gbConversion.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel pnlSteps;
        private System.Windows.Forms.Label laStep3;
        private System.Windows.Forms.Panel pnlStep3Status;
        private System.Windows.Forms.Label laStep2;
        private System.Windows.Forms.Panel pnlStep2Status;
        private System.Windows.Forms.Label laStep1;
        private System.Windows.Forms.Panel pnlStep1Status;
        private System.Windows.Forms.Panel pnlButtons;
        private System.Windows.Forms.Button btnOptions;
        private System.Windows.Forms.Button btnBack;
        private System.Windows.Forms.Button btnNext;
        private System.Windows.Forms.Panel pnlData;
        private System.Windows.Forms.Panel pnlSource;
        private System.Windows.Forms.GroupBox gbSource;
        private System.Windows.Forms.TextBox txtSourceFile;
        private System.Windows.Forms.Button btnBrowseSource;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label laSourceFormat;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label laSourceVersion;
        private System.Windows.Forms.GroupBox gbSessions;
        private System.Windows.Forms.CheckBox chbAllSessions;
        private System.Windows.Forms.ComboBox cbbSessions;
        private System.Windows.Forms.Panel pnlTarget;
        private System.Windows.Forms.GroupBox gbFormat;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cbbFormats;
        private System.Windows.Forms.Label laFormatDescription;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox cbbVersions;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox txtCsvSeparator;
        private System.Windows.Forms.GroupBox gbDestination;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.TextBox txtTargetFolder;
        private System.Windows.Forms.Button btnBrowseTarget;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.TextBox txtTargetName;
        private System.Windows.Forms.GroupBox gbOptions;
        private System.Windows.Forms.CheckBox chbOverrideExisting;
        private System.Windows.Forms.CheckBox chbUseDateTimeInFileName;
        private System.Windows.Forms.CheckBox chbShutdownWindows;
        private System.Windows.Forms.Panel pnlConvert;
        private System.Windows.Forms.GroupBox gbConversion;
        private System.Windows.Forms.Label laConversion;
        private System.Windows.Forms.ProgressBar prbProgress;
        private System.Windows.Forms.Button btnStart;
        private System.Windows.Forms.Button btnPause;
        private System.Windows.Forms.Button btnCancelConversion;
        private System.Windows.Forms.Button btnNewConversion;
        private System.Windows.Forms.ListBox lstResults;
        private System.Windows.Forms.OpenFileDialog ofdSource;
        private System.Windows.Forms.FolderBrowserDialog fbdTarget;
        private System.Windows.Forms.ToolTip ttSessions;
        private System.Windows.Forms.Timer tmrProgress;
    }
}
