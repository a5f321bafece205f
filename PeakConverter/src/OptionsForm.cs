/*
 * Binds one UIPreferences instance to the dialog's controls and writes the edited values back into
 * that same instance when OK is clicked. LoadPreferences pushes each setting into a control, and
 * the control event handlers keep dependent controls consistent: a format change refills the
 * version list and switches the CSV separator and Auto checkbox, and the radio buttons switch the
 * folder label between a path and a placeholder. The order of the assignments in LoadPreferences
 * matters, because setting a control raises its handler, and those handlers read other controls.
 * Close only dismisses the dialog, so the instance keeps its old values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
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
    /// A form to set up and manage the preferences
    /// </summary>
    /// 
    public partial class OptionsForm : Form
    {
        #region Members

        // The application preferences
        //
        private UIPreferences m_Preferences;
        #endregion

        #region Constructors

        // ---------------------------------------------------------------------------------------
        //
        /// <summary>
        /// Initializes a new instance of the OptionsForm class
        /// </summary>
        /// 
        public OptionsForm()
        {
            // Creates the designer controls before anything touches them.
            InitializeComponent();

            // Set up the known trace formats
            //
            foreach (TraceFormat tracefmt in Enum.GetValues(typeof(TraceFormat)))
                if (tracefmt != TraceFormat.None)
                    this.cbbFormats.Items.Add(tracefmt);

            // No preferences are bound here; a later assignment to Preferences is the only way to
            // bind an instance.
            m_Preferences = null;
        }

        // ---------------------------------------------------------------------------------------
        // OptionsForm
        //
        /// <summary>
        /// Initializes a new instance of the OptionsForm class
        /// </summary>
        /// <param name="preferences">The preferences to load</param>
        public OptionsForm(UIPreferences preferences)
            : this()
        {
            // Formats must already be listed, because LoadPreferences selects TargetFormat by
            // item. That selection raises cbbFormats_SelectedIndexChanged, which fills cbbVersions
            // before LoadPreferences picks a stored version.
            LoadPreferences(preferences);
        }
        #endregion

        #region Properties

        // ---------------------------------------------------------------------------------------
        // Preferences
        //
        /// <summary>
        /// Sets or retrives the applicaton Preferences instance
        /// </summary>
        public UIPreferences Preferences
        {
            // Returns the caller's own instance, which btnOK_Click modifies in place.
            get { return m_Preferences; }
            // Assigning rebinds to the new instance and reloads every control from it.
            set { LoadPreferences(value); }
        }
        #endregion

        #region Methods

        // ---------------------------------------------------------------------------------------
        // LoadPreferences
        //
        /// <summary>
        /// Sets the form controls with the values of the given preferences
        /// </summary>
        /// <param name="value">The preferences whose values are to be set</param>
        /// 
        private void LoadPreferences(UIPreferences value)
        {
            // Set a reference to the preferences instance
            //
            m_Preferences = value;

            // Set up the controls
            this.TopMost = 
            chbTopMost.Checked = m_Preferences.TopMost;
            chbSplashIt.Checked = m_Preferences.ShowSplash;
            chbKeepStepSettings.Checked = m_Preferences.KeepStepSettings;
            chbAutoUpdate.Checked = m_Preferences.AutocheckForUpdates;
            // The designer fills this list with plain strings; replacing them with enum values
            // lets the SelectedItem assignment below match, and lets btnOK_Click cast the
            // selection back to WizardLanguage.
            cbbLanguage.Items.Clear();
            foreach (WizardLanguage language in Enum.GetValues(typeof(WizardLanguage)))
                this.cbbLanguage.Items.Add(language);
            cbbLanguage.SelectedItem = m_Preferences.Language;

            // Command.line Options section
            //
            this.chbShutdownWindows.Checked = m_Preferences.ShutdownWindowsCMD;
            this.chbOverrideExisting.Checked = m_Preferences.OverrideExistingFileCMD;
            this.chbUseDateTimeInFileName.Checked = m_Preferences.UseDateTimeAsNameCMD;
            // An empty TargetDirectory means "same as source", and the folder dialog then starts
            // at the process's current directory. This must precede the radio assignments, because
            // their handler copies fbdTarget.SelectedPath into laFolder.
            this.fbdTarget.SelectedPath = m_Preferences.TargetDirectory != string.Empty ? m_Preferences.TargetDirectory : Environment.CurrentDirectory;
            // Changing either radio button raises rdbSameTargetDir_CheckedChanged, which draws
            // laFolder from the final radio state.
            this.rdbCustomTargetDir.Checked = m_Preferences.TargetDirectory != string.Empty;
            this.rdbSameTargetDir.Checked = !this.rdbCustomTargetDir.Checked;
            // A TargetVersion of 0 means automatic. This is set before the format so the format
            // handler sees the right Auto state when enabling cbbVersions.
            this.chbAutoVersion.Checked = (m_Preferences.TargetVersion == 0);
            this.cbbFormats.SelectedItem = m_Preferences.TargetFormat;
            // SetTargetVersions has already selected the format's current version; a stored
            // non-zero version replaces it and must equal one of the listed values.
            if (m_Preferences.TargetVersion != 0)
                this.cbbVersions.SelectedItem = m_Preferences.TargetVersion;
            // Raises txtCsvSeparator_TextChanged, which refreshes the category label. Programmatic
            // text is not limited by MaxLength.
            this.txtCsvSeparator.Text = Preferences.CsvSeparatorCMD;
        }

        // ---------------------------------------------------------------------------------------
        // SetTargetVersions
        //
        /// <summary>
        /// Adjusts the version combobox regarding to the given target format
        /// </summary>
        /// <param name="traceFormat">The given target format</param>
        /// 
        private void SetTargetVersions(TraceFormat traceFormat)
        {
            // Clear old values
            //
            cbbVersions.Items.Clear();

            // Select the newer version of the given format
            //
            switch (traceFormat)
            {
            // Each case lists the versions reported by that format's info class and preselects its
            // CurrentVersion. Cast<object>().ToArray() is needed because AddRange takes object[].
            // A format without a case leaves the list empty, since it was cleared above.
            case TraceFormat.TRC:
                this.cbbVersions.Items.AddRange(TrcInfo.GetSupportedVersions().Cast<object>().ToArray());
                this.cbbVersions.SelectedItem = TrcInfo.CurrentVersion;
                break;

            case TraceFormat.BTR:
                this.cbbVersions.Items.AddRange(BtrInfo.GetSupportedVersions().Cast<object>().ToArray());
                this.cbbVersions.SelectedItem = BtrInfo.CurrentVersion;
                break;

            case TraceFormat.LTRC:
                this.cbbVersions.Items.AddRange(PLinInfo.GetSupportedVersions().Cast<object>().ToArray());
                this.cbbVersions.SelectedItem = PLinInfo.CurrentVersion;
                break;

            // Versions are listed, but the format handler forces Auto on for this format, so
            // btnOK_Click stores 0.
            case TraceFormat.ASC:
                this.cbbVersions.Items.AddRange(AscInfo.GetSupportedVersions().Cast<object>().ToArray());
                this.cbbVersions.SelectedItem = AscInfo.CurrentVersion;
                break;

            case TraceFormat.BTRC:
                this.cbbVersions.Items.AddRange(BtrcInfo.GetSupportedVersions().Cast<object>().ToArray());
                this.cbbVersions.SelectedItem = BtrcInfo.CurrentVersion;
                break;

            // The list is filled, yet cbbVersions stays disabled while the separator box is
            // enabled, which happens only for Csv.
            case TraceFormat.CSV:
                this.cbbVersions.Items.AddRange(CsvInfo.GetSupportedVersions().Cast<object>().ToArray());
                this.cbbVersions.SelectedItem = CsvInfo.CurrentVersion;
                break;
            }
        }
        #endregion

        #region EventHandler

        // ---------------------------------------------------------------------------------------
        // btnOK_Click
        //
        /// <summary>
        /// Event Handler -> Sets the preferences regarding the form controls
        /// </summary>
        /// <param name="sender">This object</param>
        /// <param name="e">Event arguments</param>
        /// 
        private void btnOK_Click(object sender, EventArgs e)
        {
            // Set the preferences values
            //
            m_Preferences.ShowSplash = this.chbSplashIt.Checked;
            // btnOK carries DialogResult.OK, so these writes happen just before the dialog closes.
            // Every value is taken from a control, so nothing is kept from the instance unless its
            // control shows it.
            m_Preferences.TopMost = this.chbTopMost.Checked;
            m_Preferences.KeepStepSettings = this.chbKeepStepSettings.Checked;
            m_Preferences.AutocheckForUpdates = this.chbAutoUpdate.Checked;
            // The unboxing cast needs a selected item, which LoadPreferences supplies from
            // m_Preferences.Language.
            m_Preferences.Language = (WizardLanguage)this.cbbLanguage.SelectedItem;
            m_Preferences.ShutdownWindowsCMD = this.chbShutdownWindows.Checked;
            m_Preferences.OverrideExistingFileCMD = this.chbOverrideExisting.Checked;
            m_Preferences.UseDateTimeAsNameCMD = this.chbUseDateTimeInFileName.Checked;
            // laFolder holds either the path chosen in the browser or the placeholder, but the
            // placeholder is never stored because the radio state decides first. An empty string
            // records "same as source".
            m_Preferences.TargetDirectory = this.rdbCustomTargetDir.Checked ? this.laFolder.Text : string.Empty;
            // Unboxes the enum, so a format must be selected.
            m_Preferences.TargetFormat = (TraceFormat)this.cbbFormats.SelectedItem;
            // Items come from GetSupportedVersions and are unboxed as double; Auto stores 0, the
            // same sentinel LoadPreferences reads.
            m_Preferences.TargetVersion = this.chbAutoVersion.Checked ? 0 : (double)this.cbbVersions.SelectedItem;
            // Typing allows at most one character, and txtCsvSeparator_Leave refills an emptied
            // box before this value is read on a focus change.
            m_Preferences.CsvSeparatorCMD = this.txtCsvSeparator.Text;
        }

        // ---------------------------------------------------------------------------------------
        // txtCsvSeparator_Enter
        //
        /// <summary>
        /// Event Handler -> Stores the actual value of the "csv separator" textbox
        /// </summary>
        /// <param name="sender">This object</param>
        /// <param name="e">Event arguments</param>
        /// 
        private void txtCsvSeparator_Enter(object sender, EventArgs e)
        {
            // Remembers the text on entry so txtCsvSeparator_Leave can restore it if the user
            // leaves the box empty.
            this.txtCsvSeparator.Tag = this.txtCsvSeparator.Text;
        }

        // ---------------------------------------------------------------------------------------
        // txtCsvSeparator_Leave
        //
        /// <summary>
        /// Event Handler -> Resets the actual value of the "csv separator" textbox
        /// </summary>
        /// <param name="sender">This object</param>
        /// <param name="e">Event arguments</param>
        /// 
        private void txtCsvSeparator_Leave(object sender, EventArgs e)
        {
            // Checks if the control is empty and if need, resets its value
            //
            if (this.txtCsvSeparator.Text == string.Empty)
                this.txtCsvSeparator.Text = this.txtCsvSeparator.Tag as string;
        }

        // ---------------------------------------------------------------------------------------
        // txtCsvSeparator_KeyPress
        //
        /// <summary>
        /// Event Handler -> Prevents other characters than punctuation or symbols to be typed in the text box
        /// </summary>
        /// <param name="sender">This object</param>
        /// <param name="e">Event arguments</param>
        /// 
        private void txtCsvSeparator_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Ignore Control characters
            //
            if (Char.IsControl(e.KeyChar)) return;

            // Is the char not a special character? cancel it
            //
            e.Handled = (!Char.IsPunctuation(e.KeyChar) && 
                         !Char.IsSeparator(e.KeyChar) &&
                         !Char.IsSymbol(e.KeyChar));
        }

        // ---------------------------------------------------------------------------------------
        // txtCsvSeparator_TextChanged
        //
        /// <summary>
        /// Event Handler -> Shows the category of the text in the "csv separator" label.
        /// </summary>
        /// <param name="sender">This object</param>
        /// <param name="e">Event arguments</param>
        /// 
        private void txtCsvSeparator_TextChanged(object sender, EventArgs e)
        {
            // Exit if there is no text
            //
            if (this.txtCsvSeparator.TextLength == 0)
            {
                // The box is momentarily empty after the user deletes its character; the label
                // clears until text returns.
                this.laCSVName.Text = string.Empty;
                return;
            }

            string sCategory;
            // Only the first character is classified, because MaxLength limits typed input to one
            // character.
            switch (Char.GetUnicodeCategory(txtCsvSeparator.Text[0]))
            {
            case System.Globalization.UnicodeCategory.ConnectorPunctuation:
                sCategory = "Connector Punctuation";
                break;
            case System.Globalization.UnicodeCategory.DashPunctuation:
                sCategory = "Dash Punctiation";
                break;
            case System.Globalization.UnicodeCategory.OpenPunctuation:
                sCategory = "Open Punctuation";
                break;
            case System.Globalization.UnicodeCategory.ClosePunctuation:
                sCategory = "Close Punctuation";
                break;
            case System.Globalization.UnicodeCategory.OtherPunctuation:
                sCategory = "Other Punctuation";
                break;
            case System.Globalization.UnicodeCategory.OtherSymbol:
                sCategory = "Other Symbol";
                break;
            case System.Globalization.UnicodeCategory.SpaceSeparator:
                sCategory = "Space Separator";
                break;
            case System.Globalization.UnicodeCategory.CurrencySymbol:
                sCategory = "Currency";
                break;
            case System.Globalization.UnicodeCategory.InitialQuotePunctuation:
                sCategory = "Initial Quote";
                break;
            case System.Globalization.UnicodeCategory.FinalQuotePunctuation:
                sCategory = "Final Quote";
                break;
            case System.Globalization.UnicodeCategory.LineSeparator:
                sCategory = "Line Separator";
                break;
            case System.Globalization.UnicodeCategory.ModifierSymbol:
                sCategory = "Modifier Symbol";
                break;
            default:
                // Categories not named above show the enum name as is. For example, '+' is a
                // MathSymbol, so the label reads "MathSymbol" with no space.
                sCategory = Char.GetUnicodeCategory(txtCsvSeparator.Text[0]).ToString();
                break;
            }
            this.laCSVName.Text = sCategory;
        }

        // ---------------------------------------------------------------------------------------
        // rdbSameTargetDir_CheckedChanged
        //
        /// <summary>
        /// Event Handler -> Sets the appearance and text of the destination folder controls
        /// </summary>
        /// <param name="sender">This object</param>
        /// <param name="e">Event arguments</param>
        /// 
        private void rdbSameTargetDir_CheckedChanged(object sender, EventArgs e)
        {
            // Both radio buttons are wired here, so a switch runs this twice. Each run depends
            // only on rdbCustomTargetDir.Checked, so both runs give the same result.
            this.btnBrowseFolder.Enabled = this.rdbCustomTargetDir.Checked;
            // Builds a new Font from the current one with only the style changed, keeping family
            // and size.
            this.laFolder.Font = new Font(this.laFolder.Font, rdbCustomTargetDir.Checked ? FontStyle.Regular : FontStyle.Italic);
            this.laFolder.ForeColor = rdbCustomTargetDir.Checked ? SystemColors.ControlText : SystemColors.GrayText;
            // laFolder is what btnOK_Click saves. Switching back to the custom folder shows
            // fbdTarget.SelectedPath: the loaded target, the current directory, or the last
            // browsed folder.
            this.laFolder.Text = rdbCustomTargetDir.Checked ? this.fbdTarget.SelectedPath : "(Same as Source Folder)";
        }

        // ---------------------------------------------------------------------------------------
        // cbbFormats_SelectedIndexChanged
        //
        /// <summary>
        /// Event Handler -> Sets the possible target versions according to the chosen target format
        /// </summary>
        /// <param name="sender">This object</param>
        /// <param name="e">Event arguments</param>
        /// 
        private void cbbFormats_SelectedIndexChanged(object sender, EventArgs e)
        {
            // All formats except csv need version indication
            //   
            if (this.cbbFormats.SelectedItem != null)
            {
                // Set the possible target versions
                //
                SetTargetVersions((TraceFormat)this.cbbFormats.SelectedItem);

                // Show format description
                //
                this.laFormatDescription.Text = BaseTraceInfo.GetTraceFormatDescription((TraceFormat)this.cbbFormats.SelectedItem);

                // Enable if Csv format
                //
                this.txtCsvSeparator.Enabled = ((TraceFormat)this.cbbFormats.SelectedItem == TraceFormat.CSV);

                // Enable the Version combobox if there is a specific target version
                //
                cbbVersions.Enabled = !chbAutoVersion.Checked && !txtCsvSeparator.Enabled;

                // If the Vector ASC format is selected, 
                // the version is always chosen automatically
                //
                if ((TraceFormat)this.cbbFormats.SelectedItem == TraceFormat.ASC)
                {
                    // Set the autoversion checkbox
                    //
                    chbAutoVersion.Enabled = false;
                    // Tag stores the Auto state from before Vector ASC forced it on. For example,
                    // with PeakTrc and Auto off, choosing VectorAsc stores false and checks Auto;
                    // choosing Csv next restores false.
                    cbbFormats.Tag = chbAutoVersion.Checked;
                    // Checking Auto raises chbAutoVersion_CheckedChanged, which disables
                    // cbbVersions again.
                    if (!chbAutoVersion.Checked)
                        chbAutoVersion.Checked = true;
                }
                else
                {
                    // Set the autoversion checkbox
                    //
                    chbAutoVersion.Enabled = true;
                    // A null Tag means the previous format was not Vector ASC, so the user's own
                    // Auto choice is left alone.
                    if (cbbFormats.Tag != null)
                    {
                        // Restoring Auto raises its handler, which recomputes whether cbbVersions
                        // is enabled for the new format.
                        chbAutoVersion.Checked = (bool)cbbFormats.Tag;
                        // Clearing Tag makes the restore happen only once per visit to Vector ASC.
                        cbbFormats.Tag = null;
                    }
                }
            }
        }

        // ---------------------------------------------------------------------------------------
        // btnBrowseFolder_Click
        //
        /// <summary>
        /// Event Handler -> Brows a directory for output files
        /// </summary>
        /// <param name="sender">This object</param>
        /// <param name="e">Event arguments</param>
        /// 
        private void btnBrowseFolder_Click(object sender, EventArgs e)
        {
            // The label changes only when the user confirms. fbdTarget keeps the chosen path, so
            // toggling the radio buttons later shows it again.
            if (fbdTarget.ShowDialog(this) == DialogResult.OK)
                this.laFolder.Text = fbdTarget.SelectedPath;
        }

        // ---------------------------------------------------------------------------------------
        // chbAutoVersion_CheckedChanged
        //
        /// <summary>
        /// Event Handler -> Enables the version combobox when a specific target version is wanted
        /// </summary>
        /// <param name="sender">This object</param>
        /// <param name="e">Event arguments</param>
        /// 
        private void chbAutoVersion_CheckedChanged(object sender, EventArgs e)
        {
            // The version list is usable only with Auto off and a non-Csv format.
            // txtCsvSeparator.Enabled serves as the Csv flag, set by
            // cbbFormats_SelectedIndexChanged.
            cbbVersions.Enabled = !chbAutoVersion.Checked && !txtCsvSeparator.Enabled;
        }
        #endregion
    }
}
