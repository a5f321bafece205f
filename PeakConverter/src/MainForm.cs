/*
 * The main window: a wizard of three UISteps chained Prior/Next (1 Source, 2 Target, 3 Convert),
 * each with its status panel on the left and its data panel on the right. Next runs the current
 * step's validator, which marks the step Completed, and moves on when the step CanGoForward; Back
 * moves to the prior step. Entering a step runs its initializer; its refresher updates the step's
 * controls (step 1 when the file name changes, step 2 when the format changes, step 3 on each tick
 * of the progress timer). Step 3 builds a ConversionSessionData, lets ConversionManager create the
 * ConversionWorkers and runs them one after another on a background thread, whose results come
 * back to the window through BeginInvoke.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Peak.Trace;
using Peak.Trace.Information;
using Peak.Trace.PelnoNo;
using Peak.Trace.PelnoNoBinary;
using Peak.Trace.PLin;
using Peak.Trace.VectorAsc;
using Peak.Trace.Binary;
using Peak.Trace.Csv;

namespace Peak.Converter
{
    // ---------------------------------------------------------------------------------------
    //
    /// <summary>
    /// The main window, a step-by-step conversion wizard
    /// </summary>
    /// 
    public partial class MainForm : Form
    {
        #region Members

        // The application preferences
        //
        private UIPreferences m_Preferences;

        // Creates and runs the converters
        //
        private ConversionManager m_Manager;

        // The steps of the wizard and the one shown
        //
        private UIStep m_SourceStep;
        private UIStep m_TargetStep;
        private UIStep m_ConvertStep;
        private UIStep m_CurrentStep;

        // The chosen source file, and whether it can be converted
        //
        private TraceFileInfo m_Source;
        private bool m_SourceConvertible;

        // The source for which step 2 was set up, and whether step 2 takes its values from the
        // preferences the next time it is shown
        //
        private string m_TargetSourcePath;
        private bool m_LoadTargetSettings;

        // The conversion of step 3 and its state
        //
        private ConversionSessionData m_Data;
        private ConversionWorker[] m_Workers;
        private Thread m_ConversionThread;
        private volatile ConversionWorker m_CurrentWorker;
        private volatile int m_Finished;
        private volatile bool m_Paused;
        private volatile bool m_Canceled;
        private bool m_Converting;
        #endregion

        #region Constructors

        // ---------------------------------------------------------------------------------------
        // MainForm
        //
        /// <summary>
        /// Initializes a new instance of the MainForm class
        /// </summary>
        /// <param name="preferences">The application preferences</param>
        /// 
        public MainForm(UIPreferences preferences)
        {
            InitializeComponent();

            m_Preferences = preferences;
            m_Manager = new ConversionManager();
            m_Source = new TraceFileInfo();
            m_LoadTargetSettings = true;
            this.TopMost = m_Preferences.TopMost;

            // The step panels and the conversion panel redraw while converting
            //
            this.pnlSteps.SetDoubleBuffered();
            this.pnlConvert.SetDoubleBuffered();

            // Set up the steps and chain them
            //
            m_SourceStep = new UIStep(1, this.pnlStep1Status, this.pnlSource, validator: ValidateSourceStep, refresher: RefreshSourceStep);
            m_TargetStep = new UIStep(2, this.pnlStep2Status, this.pnlTarget, InitializeTargetStep, ValidateTargetStep, RefreshTargetStep);
            m_ConvertStep = new UIStep(3, this.pnlStep3Status, this.pnlConvert, InitializeConvertStep, refresher: RefreshConvertStep);
            m_SourceStep.NextStep = m_TargetStep;
            m_TargetStep.PriorStep = m_SourceStep;
            m_TargetStep.NextStep = m_ConvertStep;
            m_ConvertStep.PriorStep = m_TargetStep;

            RefreshSourceStep();
            ShowStep(m_SourceStep);
        }
        #endregion

        #region Methods

        // ---------------------------------------------------------------------------------------
        // ShowStep
        //
        /// <summary>
        /// Deactivates the current step, activates the given one and runs its initializer
        /// </summary>
        /// <param name="step">The step to show</param>
        /// 
        private void ShowStep(UIStep step)
        {
            if (m_CurrentStep != null)
                m_CurrentStep.Active = false;
            m_CurrentStep = step;
            m_CurrentStep.Active = true;
            if (m_CurrentStep.InitializationMethod != null)
                m_CurrentStep.InitializationMethod();
            UpdateButtons();
        }

        // ---------------------------------------------------------------------------------------
        // UpdateButtons
        //
        /// <summary>
        /// Enables the buttons of the window regarding the current step and conversion
        /// </summary>
        /// 
        private void UpdateButtons()
        {
            this.btnBack.Enabled = m_CurrentStep.CanGoBack && !m_Converting;
            this.btnNext.Enabled = m_CurrentStep.NextStep != null;
            this.btnOptions.Enabled = !m_Converting;
            this.btnStart.Enabled = !m_Converting && !m_ConvertStep.Completed;
            this.btnPause.Enabled = m_Converting;
            this.btnCancelConversion.Enabled = m_Converting;
            this.btnNewConversion.Enabled = !m_Converting;
        }

        // ---------------------------------------------------------------------------------------
        // GetTraceInfo
        //
        /// <summary>
        /// Reads the information of a trace file regarding its format
        /// </summary>
        /// <param name="source">The trace file</param>
        /// <returns>The information of the file, or null if it is not a readable trace file</returns>
        /// 
        private static ITraceInfo GetTraceInfo(TraceFileInfo source)
        {
            try
            {
                switch (source.Format)
                {
                case TraceFormat.TRC:
                    return new TrcInfo(source);
                case TraceFormat.BTR:
                    return new BtrInfo(source);
                case TraceFormat.BTRC:
                    return new BtrcInfo(source);
                case TraceFormat.ASC:
                    return new AscInfo(source);
                case TraceFormat.LTRC:
                    return new PLinInfo(source);
                default:
                    return null;
                }
            }
            catch (Exception)
            {
                // A damaged file with a trace extension is no readable trace file
                return null;
            }
        }

        // ---------------------------------------------------------------------------------------
        // GetSupportedVersions
        //
        /// <summary>
        /// Gets the versions that can be written in the given target format
        /// </summary>
        /// <param name="traceFormat">The target format</param>
        /// <returns>The supported versions of the format</returns>
        /// 
        private static double[] GetSupportedVersions(TraceFormat traceFormat)
        {
            switch (traceFormat)
            {
            case TraceFormat.TRC:
                return TrcInfo.GetSupportedVersions();
            case TraceFormat.BTR:
                return BtrInfo.GetSupportedVersions();
            case TraceFormat.LTRC:
                return PLinInfo.GetSupportedVersions();
            case TraceFormat.ASC:
                return AscInfo.GetSupportedVersions();
            case TraceFormat.BTRC:
                return BtrcInfo.GetSupportedVersions();
            case TraceFormat.CSV:
                return CsvInfo.GetSupportedVersions();
            default:
                return new double[0];
            }
        }

        // ---------------------------------------------------------------------------------------
        // RefreshSourceStep
        //
        /// <summary>
        /// Step 1 refresher -> Shows format, version and sessions of the file named in the text box
        /// </summary>
        /// <returns>True if the file is a trace file that can be converted</returns>
        /// 
        private bool RefreshSourceStep()
        {
            m_Source = new TraceFileInfo(this.txtSourceFile.Text.Trim());
            ITraceInfo info = GetTraceInfo(m_Source);
            bool valid = (info != null) && info.Valid;

            this.laSourceFormat.Text = m_Source.Valid ? m_Source.FormatDescription : "(no trace file)";
            this.laSourceVersion.Text = valid ? info.VersionString : string.Empty;

            // One item per session of a BTR file
            //
            this.cbbSessions.Items.Clear();
            if (valid && (m_Source.Format == TraceFormat.BTR))
                foreach (BtrSessionEntry session in ((BtrInfo)info).Sessions)
                    this.cbbSessions.Items.Add(new SessionComboBoxItem(session, this.cbbSessions.Items.Count));
            if (this.cbbSessions.Items.Count > 0)
                this.cbbSessions.SelectedIndex = 0;
            else
                this.ttSessions.SetToolTip(this.cbbSessions, string.Empty);
            this.gbSessions.Enabled = this.cbbSessions.Items.Count > 0;
            this.cbbSessions.Enabled = !this.chbAllSessions.Checked;

            m_SourceConvertible = valid && (m_Source.SupportedConversions.Length > 0)
                && ((m_Source.Format != TraceFormat.BTR) || (this.cbbSessions.Items.Count > 0));
            return m_SourceConvertible;
        }

        // ---------------------------------------------------------------------------------------
        // ValidateSourceStep
        //
        /// <summary>
        /// Step 1 validator -> Refuses a file that is not a convertible trace file
        /// </summary>
        /// <returns>True if the step is accomplished</returns>
        /// 
        private bool ValidateSourceStep()
        {
            if (!m_SourceConvertible)
            {
                MessageBox.Show(this, "\"" + this.txtSourceFile.Text + "\" is not a trace file that can be converted.",
                    this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            m_Preferences.LastUsedSourceDirectory = Path.GetDirectoryName(m_Source.Path);
            return true;
        }

        // ---------------------------------------------------------------------------------------
        // InitializeTargetStep
        //
        /// <summary>
        /// Step 2 initializer -> Takes the values from the preferences when needed and sets up the
        /// target formats of the source
        /// </summary>
        /// <returns>True</returns>
        /// 
        private bool InitializeTargetStep()
        {
            if (m_LoadTargetSettings)
            {
                this.chbOverrideExisting.Checked = m_Preferences.OverrideExistingFileUI;
                this.chbUseDateTimeInFileName.Checked = m_Preferences.UseDateTimeAsNameUI;
                this.chbShutdownWindows.Checked = m_Preferences.ShutdownWindowsUI;
                this.txtCsvSeparator.Text = m_Preferences.CsvSeparatorUI;
                this.txtTargetFolder.Text = m_Preferences.LastUsedTargetDirectory;
                m_LoadTargetSettings = false;
            }

            // A new source: its own target formats (keeping the chosen one if possible) and name
            //
            if (m_TargetSourcePath != m_Source.Path)
            {
                object format = this.cbbFormats.SelectedItem;
                this.cbbFormats.Items.Clear();
                foreach (TraceFormat traceFormat in m_Source.SupportedConversions)
                    this.cbbFormats.Items.Add(traceFormat);
                this.cbbFormats.SelectedItem = format;
                if (this.cbbFormats.SelectedIndex < 0)
                    this.cbbFormats.SelectedIndex = 0;
                this.txtTargetName.Text = Path.GetFileNameWithoutExtension(m_Source.Path);
                m_TargetSourcePath = m_Source.Path;
            }
            if (this.txtTargetFolder.Text == string.Empty)
                this.txtTargetFolder.Text = Path.GetDirectoryName(m_Source.Path);
            return true;
        }

        // ---------------------------------------------------------------------------------------
        // RefreshTargetStep
        //
        /// <summary>
        /// Step 2 refresher -> Lists the versions of the chosen format and enables the controls
        /// that belong to it (Vector ASC is always written in its current version)
        /// </summary>
        /// <returns>True if a format is chosen</returns>
        /// 
        private bool RefreshTargetStep()
        {
            this.cbbVersions.Items.Clear();
            if (this.cbbFormats.SelectedItem == null)
                return false;

            TraceFormat format = (TraceFormat)this.cbbFormats.SelectedItem;
            this.cbbVersions.Items.AddRange(GetSupportedVersions(format).Cast<object>().ToArray());
            this.cbbVersions.SelectedItem = ConversionManager.GetCurrentVersion(format);
            this.cbbVersions.Enabled = (format != TraceFormat.ASC) && (format != TraceFormat.CSV);
            this.txtCsvSeparator.Enabled = (format == TraceFormat.CSV);
            this.laFormatDescription.Text = BaseTraceInfo.GetTraceFormatDescription(format);
            return true;
        }

        // ---------------------------------------------------------------------------------------
        // ValidateTargetStep
        //
        /// <summary>
        /// Step 2 validator -> Checks the target and stores the values in the preferences
        /// </summary>
        /// <returns>True if the step is accomplished</returns>
        /// 
        private bool ValidateTargetStep()
        {
            string message = null;
            if (this.cbbFormats.SelectedItem == null)
                message = "Choose a target format.";
            else if (!Directory.Exists(this.txtTargetFolder.Text))
                message = "The target folder \"" + this.txtTargetFolder.Text + "\" does not exist.";
            else if (this.txtTargetName.Text.Trim() == string.Empty)
                message = "Enter a name for the target file.";
            else if (this.txtCsvSeparator.Enabled && (this.txtCsvSeparator.Text == string.Empty))
                message = "Enter a CSV separator.";
            if (message != null)
            {
                MessageBox.Show(this, message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            m_Preferences.OverrideExistingFileUI = this.chbOverrideExisting.Checked;
            m_Preferences.UseDateTimeAsNameUI = this.chbUseDateTimeInFileName.Checked;
            m_Preferences.ShutdownWindowsUI = this.chbShutdownWindows.Checked;
            if (this.txtCsvSeparator.Text != string.Empty)
                m_Preferences.CsvSeparatorUI = this.txtCsvSeparator.Text;
            m_Preferences.LastUsedTargetDirectory = this.txtTargetFolder.Text;
            return true;
        }

        // ---------------------------------------------------------------------------------------
        // InitializeConvertStep
        //
        /// <summary>
        /// Step 3 initializer -> Gathers the conversion data of steps 1 and 2 and shows it
        /// </summary>
        /// <returns>True</returns>
        /// 
        private bool InitializeConvertStep()
        {
            SessionComboBoxItem session = this.cbbSessions.SelectedItem as SessionComboBoxItem;

            m_Data = new ConversionSessionData();
            m_Data.Source = m_Source;
            m_Data.DestinationFormat = (TraceFormat)this.cbbFormats.SelectedItem;
            // The list always holds the version to write; a disabled one shows the current version
            m_Data.TargetedVersion = this.cbbVersions.SelectedItem != null ? (double)this.cbbVersions.SelectedItem : 0;
            m_Data.DestinationDirectory = this.txtTargetFolder.Text;
            m_Data.DestinationFileName = this.txtTargetName.Text.Trim();
            m_Data.CsvSeparator = this.txtCsvSeparator.Text;
            m_Data.OverrideExistingFile = this.chbOverrideExisting.Checked;
            m_Data.UseDateTimeInFileName = this.chbUseDateTimeInFileName.Checked;
            m_Data.WindowsShutdown = this.chbShutdownWindows.Checked;
            m_Data.AllSessions = this.chbAllSessions.Checked || (session == null);
            m_Data.BtrSessionsIndexes = session != null ? new int[] { session.Session.Index } : null;

            this.laConversion.Text = m_Data.ToolTip;
            this.prbProgress.Value = 0;
            this.lstResults.Items.Clear();
            m_ConvertStep.Completed = false;
            return true;
        }

        // ---------------------------------------------------------------------------------------
        // RefreshConvertStep
        //
        /// <summary>
        /// Step 3 refresher -> Shows the progress of the running conversions
        /// </summary>
        /// <returns>True while converting</returns>
        /// 
        private bool RefreshConvertStep()
        {
            ConversionWorker worker = m_CurrentWorker;
            float progress = (m_Finished * 100f + (worker != null ? worker.Progress : 0)) / Math.Max(1, m_Workers.Length);
            this.prbProgress.Value = Math.Max(0, Math.Min(100, (int)progress));
            return m_Converting;
        }

        // ---------------------------------------------------------------------------------------
        // RunConversions
        //
        /// <summary>
        /// Runs the converters one after another (on a background thread) and hands their results
        /// to the window
        /// </summary>
        /// 
        private void RunConversions()
        {
            List<string> results = new List<string>();
            if (m_Workers.Length == 0)
                results.Add("Failed: nothing to convert in this file");

            foreach (ConversionWorker worker in m_Workers)
            {
                while (m_Paused && !m_Canceled)
                    Thread.Sleep(50);
                if (m_Canceled)
                    break;

                m_CurrentWorker = worker;
                string error = m_Manager.Run(worker);
                if (error != string.Empty)
                    results.Add("Failed: " + error);
                else
                {
                    foreach (string file in worker.FilesCreated)
                        results.Add("Created: " + Path.Combine(m_Data.DestinationDirectory, file));
                    if (worker.ShowWarning)
                        results.Add("Warning: " + worker.WarningText);
                }
                m_CurrentWorker = null;
                m_Finished++;
            }
            this.BeginInvoke(new Action<List<string>>(EndConversion), results);
        }

        // ---------------------------------------------------------------------------------------
        // EndConversion
        //
        /// <summary>
        /// Shows the results of the conversions, flashes the window and, when chosen, shuts the
        /// computer down
        /// </summary>
        /// <param name="results">Created files, warnings and failures</param>
        /// 
        private void EndConversion(List<string> results)
        {
            this.tmrProgress.Stop();
            m_Converting = false;
            // A canceled conversion keeps the progress it had
            if (!m_Canceled)
                m_ConvertStep.RefreshMethod();
            this.lstResults.Items.AddRange(results.ToArray());
            this.btnPause.Text = "Pause";
            m_ConvertStep.Completed = true;
            UpdateButtons();

            WindowFlasher.FlashIt(this);
            if (m_Data.WindowsShutdown && !m_Canceled)
                WindowsPower.Shutdown();
        }

        // ---------------------------------------------------------------------------------------
        // CancelConversion
        //
        /// <summary>
        /// Cancels the running conversion and those still to come
        /// </summary>
        /// 
        private void CancelConversion()
        {
            ConversionWorker worker = m_CurrentWorker;
            m_Canceled = true;
            if (worker != null)
            {
                // A paused converter must run again to end
                if (m_Paused && worker.IsRunning)
                    worker.Resume();
                worker.Cancel();
            }
            m_Paused = false;
        }
        #endregion

        #region EventHandler

        // ---------------------------------------------------------------------------------------
        // btnNext_Click
        //
        /// <summary>
        /// Event Handler -> Validates the current step and goes to the next one
        /// </summary>
        /// <param name="sender">This object</param>
        /// <param name="e">Event arguments</param>
        /// 
        private void btnNext_Click(object sender, EventArgs e)
        {
            m_CurrentStep.Completed = (m_CurrentStep.ValidationMethod == null) || m_CurrentStep.ValidationMethod();
            if (m_CurrentStep.CanGoForward)
                ShowStep(m_CurrentStep.NextStep);
        }

        // ---------------------------------------------------------------------------------------
        // btnBack_Click
        //
        /// <summary>
        /// Event Handler -> Goes back to the prior step
        /// </summary>
        /// <param name="sender">This object</param>
        /// <param name="e">Event arguments</param>
        /// 
        private void btnBack_Click(object sender, EventArgs e)
        {
            if (m_CurrentStep.CanGoBack)
                ShowStep(m_CurrentStep.PriorStep);
        }

        // ---------------------------------------------------------------------------------------
        // btnOptions_Click
        //
        /// <summary>
        /// Event Handler -> Opens the options dialog on the application preferences
        /// </summary>
        /// <param name="sender">This object</param>
        /// <param name="e">Event arguments</param>
        /// 
        private void btnOptions_Click(object sender, EventArgs e)
        {
            using (OptionsForm options = new OptionsForm(m_Preferences))
            {
                if (options.ShowDialog(this) == DialogResult.OK)
                    this.TopMost = m_Preferences.TopMost;
            }
        }

        // ---------------------------------------------------------------------------------------
        // txtSourceFile_TextChanged
        //
        /// <summary>
        /// Event Handler -> Shows the information of the newly named source file
        /// </summary>
        /// <param name="sender">This object</param>
        /// <param name="e">Event arguments</param>
        /// 
        private void txtSourceFile_TextChanged(object sender, EventArgs e)
        {
            m_SourceStep.RefreshMethod();
        }

        // ---------------------------------------------------------------------------------------
        // btnBrowseSource_Click
        //
        /// <summary>
        /// Event Handler -> Browses for a source trace file, starting in the last used folder
        /// </summary>
        /// <param name="sender">This object</param>
        /// <param name="e">Event arguments</param>
        /// 
        private void btnBrowseSource_Click(object sender, EventArgs e)
        {
            this.ofdSource.InitialDirectory = m_Preferences.LastUsedSourceDirectory;
            if (this.ofdSource.ShowDialog(this) == DialogResult.OK)
                this.txtSourceFile.Text = this.ofdSource.FileName;
        }

        // ---------------------------------------------------------------------------------------
        // chbAllSessions_CheckedChanged
        //
        /// <summary>
        /// Event Handler -> Enables the session list when one session is to be converted
        /// </summary>
        /// <param name="sender">This object</param>
        /// <param name="e">Event arguments</param>
        /// 
        private void chbAllSessions_CheckedChanged(object sender, EventArgs e)
        {
            this.cbbSessions.Enabled = !this.chbAllSessions.Checked;
        }

        // ---------------------------------------------------------------------------------------
        // cbbSessions_SelectedIndexChanged
        //
        /// <summary>
        /// Event Handler -> Shows the details of the chosen session as the list's tool tip
        /// </summary>
        /// <param name="sender">This object</param>
        /// <param name="e">Event arguments</param>
        /// 
        private void cbbSessions_SelectedIndexChanged(object sender, EventArgs e)
        {
            SessionComboBoxItem session = this.cbbSessions.SelectedItem as SessionComboBoxItem;
            this.ttSessions.SetToolTip(this.cbbSessions, session != null ? session.ToolTip : string.Empty);
        }

        // ---------------------------------------------------------------------------------------
        // cbbFormats_SelectedIndexChanged
        //
        /// <summary>
        /// Event Handler -> Sets the controls of the chosen target format
        /// </summary>
        /// <param name="sender">This object</param>
        /// <param name="e">Event arguments</param>
        /// 
        private void cbbFormats_SelectedIndexChanged(object sender, EventArgs e)
        {
            m_TargetStep.RefreshMethod();
        }

        // ---------------------------------------------------------------------------------------
        // btnBrowseTarget_Click
        //
        /// <summary>
        /// Event Handler -> Browses for the target folder
        /// </summary>
        /// <param name="sender">This object</param>
        /// <param name="e">Event arguments</param>
        /// 
        private void btnBrowseTarget_Click(object sender, EventArgs e)
        {
            this.fbdTarget.SelectedPath = this.txtTargetFolder.Text;
            if (this.fbdTarget.ShowDialog(this) == DialogResult.OK)
                this.txtTargetFolder.Text = this.fbdTarget.SelectedPath;
        }

        // ---------------------------------------------------------------------------------------
        // btnStart_Click
        //
        /// <summary>
        /// Event Handler -> Starts the conversions on a background thread
        /// </summary>
        /// <param name="sender">This object</param>
        /// <param name="e">Event arguments</param>
        /// 
        private void btnStart_Click(object sender, EventArgs e)
        {
            m_Workers = m_Manager.CreateWorkers(m_Data);
            m_CurrentWorker = null;
            m_Finished = 0;
            m_Paused = false;
            m_Canceled = false;
            m_Converting = true;
            this.prbProgress.Value = 0;
            this.lstResults.Items.Clear();
            UpdateButtons();

            this.tmrProgress.Start();
            m_ConversionThread = new Thread(RunConversions);
            m_ConversionThread.IsBackground = true;
            m_ConversionThread.Start();
        }

        // ---------------------------------------------------------------------------------------
        // btnPause_Click
        //
        /// <summary>
        /// Event Handler -> Pauses or resumes the running conversion
        /// </summary>
        /// <param name="sender">This object</param>
        /// <param name="e">Event arguments</param>
        /// 
        private void btnPause_Click(object sender, EventArgs e)
        {
            ConversionWorker worker = m_CurrentWorker;
            m_Paused = !m_Paused;
            if ((worker != null) && worker.IsRunning)
            {
                if (m_Paused)
                    worker.Pause();
                else
                    worker.Resume();
            }
            this.btnPause.Text = m_Paused ? "Resume" : "Pause";
        }

        // ---------------------------------------------------------------------------------------
        // btnCancelConversion_Click
        //
        /// <summary>
        /// Event Handler -> Cancels the running conversion
        /// </summary>
        /// <param name="sender">This object</param>
        /// <param name="e">Event arguments</param>
        /// 
        private void btnCancelConversion_Click(object sender, EventArgs e)
        {
            CancelConversion();
        }

        // ---------------------------------------------------------------------------------------
        // btnNewConversion_Click
        //
        /// <summary>
        /// Event Handler -> Starts a new conversion at step 1; step 2 keeps its values only when
        /// the preferences say so
        /// </summary>
        /// <param name="sender">This object</param>
        /// <param name="e">Event arguments</param>
        /// 
        private void btnNewConversion_Click(object sender, EventArgs e)
        {
            if (!m_Preferences.KeepStepSettings)
            {
                m_LoadTargetSettings = true;
                m_TargetSourcePath = null;
                this.cbbFormats.Items.Clear();
            }
            m_SourceStep.Completed = false;
            m_TargetStep.Completed = false;
            m_ConvertStep.Completed = false;
            ShowStep(m_SourceStep);
        }

        // ---------------------------------------------------------------------------------------
        // tmrProgress_Tick
        //
        /// <summary>
        /// Event Handler -> Refreshes the progress of the conversion
        /// </summary>
        /// <param name="sender">This object</param>
        /// <param name="e">Event arguments</param>
        /// 
        private void tmrProgress_Tick(object sender, EventArgs e)
        {
            m_ConvertStep.RefreshMethod();
        }

        // ---------------------------------------------------------------------------------------
        // MainForm_FormClosing
        //
        /// <summary>
        /// Event Handler -> Cancels a running conversion before the window closes
        /// </summary>
        /// <param name="sender">This object</param>
        /// <param name="e">Event arguments</param>
        /// 
        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (m_Converting)
            {
                CancelConversion();
                m_ConversionThread.Join();
            }
        }
        #endregion
    }
}
