using System;
using System.Reflection;
using Microsoft.Win32;
using System.Globalization;
using Peak.Trace;
using Peak.Trace.PelnoNo;

namespace Peak.Converter
{
    /// <summary>
    /// Provides access to the user preferences in registry and 
    /// creates/modify the needed values if do not exist.
    /// </summary>
    public class UIPreferences
    {
        #region Instance Values

        private RegistryKey m_prefRegistry;
        private WizardLanguage m_Language;
        private int m_StartStep;
        private bool m_TopMost;
        private bool m_FirstTime;
        private bool m_ShowSplash;
        private bool m_ZipResult;
        private bool m_KeepStepSettings;
        private bool m_AutocheckForUpdates;
        private bool m_UseDateTimeAsNameUI;
        private bool m_OverrideExistingFileUI;
        private bool m_ShutdownWindowsUI;
        private string m_CsvSeparatorUI;
        private TraceFormat m_TargetFormat;
        private double m_TargetVersion;
        private string m_TargetDirectory;
        private string m_TargetFileName;
        private string m_LastUsedSourceDirectory;
        private string m_LastUsedTargetDirectory;
        private string m_CsvSeparatorCMD;
        private bool m_UseDateTimeAsNameCMD;
        private bool m_OverrideExistingFileCMD;
        private bool m_ShutdownWindowsCMD;
        private bool m_EULAAccepted;
        private static readonly string m_RegKey;
        private static readonly WizardLanguage m_DefaultLanguage;
        private static readonly int m_DefaultStartStep;
        private static readonly bool m_DefaultTopMost;
        private static readonly bool m_DefaultShowSplash;
        private static readonly bool m_DefaultZipResult;
        private static readonly bool m_DefaultKeepStepSettings;
        private static readonly bool m_DefaultAutocheckForUpdates;
        private static readonly bool m_DefaultUseDateTimeAsNameUI;
        private static readonly bool m_DefaultOverrideExistingFileUI;
        private static readonly bool m_DefaultShutdownWindowsUI;
        private static readonly string m_DefaultCsvSeparatorUI;
        private static readonly TraceFormat m_DefaultTargetFormat;
        private static readonly double m_DefaultTargetVersion;
        private static readonly string m_DefaultTargetDirectory;
        private static readonly string m_DefaultTargetFileName;
        private static readonly string m_DefaultLastUsedSourceDirectory;
        private static readonly string m_DefaultLastUsedTargetDirectory;
        private static readonly string m_DefaultCsvSeparatorCMD;
        private static readonly bool m_DefaultUseDateTimeAsNameCMD;
        private static readonly bool m_DefaultOverrideExistingFileCMD;
        private static readonly bool m_DefaultShutdownWindowsCMD;
        private static readonly bool m_DefaultEULAAccepted;

        #endregion

        #region Constructor
        /// <summary>
        /// Static constructor (Per type)
        /// </summary>
        static UIPreferences()
        {
            m_RegKey = @"Software\SolteBex\PEAK-Converter\" + Assembly.GetExecutingAssembly().GetName().Version.ToString(2);
            m_DefaultLanguage = WizardLanguage.English;
            m_DefaultStartStep = 1;
            m_DefaultTopMost = false;
            m_DefaultShowSplash = true;
            m_DefaultZipResult = false;
            m_DefaultKeepStepSettings = false;
            m_DefaultAutocheckForUpdates = false;
            m_DefaultUseDateTimeAsNameUI = false;
            m_DefaultOverrideExistingFileUI = false;
            m_DefaultShutdownWindowsUI = false;
            m_DefaultCsvSeparatorUI = ";";
            m_DefaultTargetFormat = TraceFormat.TRC;
            m_DefaultTargetVersion = TrcInfo.CurrentVersion;
            m_DefaultTargetDirectory = String.Empty;
            m_DefaultTargetFileName = String.Empty;
            m_DefaultLastUsedSourceDirectory = String.Empty;
            m_DefaultLastUsedTargetDirectory = String.Empty;
            m_DefaultCsvSeparatorCMD = ";";
            m_DefaultUseDateTimeAsNameCMD = false;
            m_DefaultOverrideExistingFileCMD = false;
            m_DefaultShutdownWindowsCMD = false;
            m_DefaultEULAAccepted = false;
        }
        /// <summary>
        /// Initializes a new instance of the UIPrefernces class 
        /// checking the registry on its needed values.
        /// </summary>
        public UIPreferences()
        {
            this.Initialize();
        }
        /// <summary>
        /// Initialize this instance. Reads the current UserInterface
        /// settings from registry and store the values in this instance.
        /// Default values are loaded on execptions.
        /// </summary>
        private void Initialize()
        {
            // Reads the current UserInterface settings from registry and store the values in this instance.
            // Default values are loaded on execptions.
            //
            this.CheckRegistry();
            try
            {
                this.m_prefRegistry = Registry.CurrentUser.CreateSubKey(m_RegKey);

                this.m_Language = (WizardLanguage)Enum.Parse(typeof(WizardLanguage), (string)this.m_prefRegistry.GetValue("Language"));
                this.m_StartStep = Convert.ToInt32(this.m_prefRegistry.GetValue("StartStep"));
                this.m_TopMost = Boolean.Parse((string)this.m_prefRegistry.GetValue("TopMost"));
                this.m_ShowSplash = Boolean.Parse((string)this.m_prefRegistry.GetValue("ShowSplash"));
                this.m_ZipResult = Boolean.Parse((string)this.m_prefRegistry.GetValue("ZipResult"));
                this.m_KeepStepSettings = Boolean.Parse((string)this.m_prefRegistry.GetValue("KeepStepSettings"));
                this.m_AutocheckForUpdates = Boolean.Parse((string)this.m_prefRegistry.GetValue("AutocheckForUpdates"));
                this.m_UseDateTimeAsNameUI = Boolean.Parse((string)this.m_prefRegistry.GetValue("UseDateTimeAsNameUI"));
                this.m_OverrideExistingFileUI = Boolean.Parse((string)this.m_prefRegistry.GetValue("OverrideExistingFileUI"));
                this.m_ShutdownWindowsUI = Boolean.Parse((string)this.m_prefRegistry.GetValue("ShutdownWindowsUI"));
                this.m_CsvSeparatorUI = (string)this.m_prefRegistry.GetValue("CsvSeparatorUI");
                this.m_TargetFormat = (TraceFormat)Enum.Parse(typeof(TraceFormat), (string)this.m_prefRegistry.GetValue("TargetFormat"));
                this.m_TargetVersion = Double.Parse((string)this.m_prefRegistry.GetValue("TargetVersion"), CultureInfo.InvariantCulture);
                this.m_TargetDirectory = (string)this.m_prefRegistry.GetValue("TargetDirectory");
                this.m_TargetFileName = (string)this.m_prefRegistry.GetValue("TargetFileName");
                this.m_LastUsedSourceDirectory = (string)this.m_prefRegistry.GetValue("LastUsedSourceDirectory");
                this.m_LastUsedTargetDirectory = (string)this.m_prefRegistry.GetValue("LastUsedTargetDirectory");
                this.m_CsvSeparatorCMD = (string)this.m_prefRegistry.GetValue("CsvSeparatorCMD");
                this.m_UseDateTimeAsNameCMD = Boolean.Parse((string)this.m_prefRegistry.GetValue("UseDateTimeAsNameCMD"));
                this.m_OverrideExistingFileCMD = Boolean.Parse((string)this.m_prefRegistry.GetValue("OverrideExistingFileCMD"));
                this.m_ShutdownWindowsCMD = Boolean.Parse((string)this.m_prefRegistry.GetValue("ShutdownWindowsCMD"));
                this.m_EULAAccepted = Boolean.Parse((string)this.m_prefRegistry.GetValue("EULAAccepted"));
                this.m_prefRegistry.Close();
            }
            catch
            {
                if (this.m_prefRegistry != null)
                {
                    this.m_prefRegistry.Close();
                }
                this.m_Language = UIPreferences.m_DefaultLanguage;
                this.m_StartStep = UIPreferences.m_DefaultStartStep;
                this.m_TopMost = UIPreferences.m_DefaultTopMost;
                this.m_ShowSplash = UIPreferences.m_DefaultShowSplash;
                this.m_ZipResult = UIPreferences.m_DefaultZipResult;
                this.m_KeepStepSettings = m_DefaultKeepStepSettings;
                this.m_AutocheckForUpdates = m_DefaultAutocheckForUpdates;
                this.m_UseDateTimeAsNameUI = m_DefaultUseDateTimeAsNameUI;
                this.m_OverrideExistingFileUI = m_DefaultOverrideExistingFileUI;
                this.m_ShutdownWindowsUI = m_DefaultShutdownWindowsUI;
                this.m_CsvSeparatorUI = m_DefaultCsvSeparatorUI;
                this.m_TargetFormat = m_DefaultTargetFormat;
                this.m_TargetVersion = m_DefaultTargetVersion;
                this.m_TargetDirectory = m_DefaultTargetDirectory;
                this.m_TargetFileName = m_DefaultTargetFileName;
                this.m_LastUsedSourceDirectory = m_DefaultLastUsedSourceDirectory;
                this.m_LastUsedTargetDirectory = m_DefaultLastUsedTargetDirectory;
                this.m_CsvSeparatorCMD = m_DefaultCsvSeparatorCMD;
                this.m_UseDateTimeAsNameCMD = m_DefaultUseDateTimeAsNameCMD;
                this.m_OverrideExistingFileCMD = m_DefaultOverrideExistingFileCMD;
                this.m_ShutdownWindowsCMD = m_DefaultShutdownWindowsCMD;
                this.m_EULAAccepted = m_DefaultEULAAccepted;
            }
        }
        /// <summary>
        /// Check the registry on the neede valus for the UserInterface settings.
        /// If the values are missing or not applicable. They will recreated with 
        /// the default values.
        /// </summary>
        private void CheckRegistry()
        {
            this.m_prefRegistry = Registry.CurrentUser.OpenSubKey(m_RegKey, true);
            this.m_FirstTime = m_prefRegistry == null;

            if (this.m_FirstTime)
            {
                this.m_prefRegistry = Registry.CurrentUser.CreateSubKey(m_RegKey);
            }

            var storedValue = this.m_prefRegistry.GetValue("Language");
            if ((storedValue == null) || ((string)storedValue == String.Empty))
            {
                this.m_prefRegistry.SetValue("Language", m_DefaultLanguage.ToString(), RegistryValueKind.String);
            }
            if ((storedValue = this.m_prefRegistry.GetValue("StartStep")) == null)
            {
                this.m_prefRegistry.SetValue("StartStep", m_DefaultStartStep, RegistryValueKind.DWord);
            }
            if ((storedValue = this.m_prefRegistry.GetValue("TopMost")) == null || ((string)storedValue == String.Empty))
            {
                this.m_prefRegistry.SetValue("TopMost", m_DefaultTopMost.ToString(), RegistryValueKind.String);
            }
            if ((storedValue = this.m_prefRegistry.GetValue("ShowSplash")) == null || ((string)storedValue == String.Empty))
            {
                this.m_prefRegistry.SetValue("ShowSplash", m_DefaultShowSplash.ToString(), RegistryValueKind.String);
            }
            if ((storedValue = this.m_prefRegistry.GetValue("ZipResult")) == null || ((string)storedValue == String.Empty))
            {
                this.m_prefRegistry.SetValue("ZipResult", m_DefaultZipResult.ToString(), RegistryValueKind.String);
            }
            if ((storedValue = this.m_prefRegistry.GetValue("KeepStepSettings")) == null || ((string)storedValue == String.Empty))
            {
                this.m_prefRegistry.SetValue("KeepStepSettings", m_DefaultKeepStepSettings.ToString(), RegistryValueKind.String);
            }
            if ((storedValue = this.m_prefRegistry.GetValue("AutocheckForUpdates")) == null || ((string)storedValue == String.Empty))
            {
                this.m_prefRegistry.SetValue("AutocheckForUpdates", m_DefaultAutocheckForUpdates.ToString(), RegistryValueKind.String);
            }
            if ((storedValue = this.m_prefRegistry.GetValue("UseDateTimeAsNameUI")) == null || ((string)storedValue == String.Empty))
            {
                this.m_prefRegistry.SetValue("UseDateTimeAsNameUI", m_DefaultUseDateTimeAsNameUI.ToString(), RegistryValueKind.String);
            }
            if ((storedValue = this.m_prefRegistry.GetValue("OverrideExistingFileUI")) == null || ((string)storedValue == String.Empty))
            {
                this.m_prefRegistry.SetValue("OverrideExistingFileUI", m_DefaultOverrideExistingFileUI.ToString(), RegistryValueKind.String);
            }
            if ((storedValue = this.m_prefRegistry.GetValue("ShutdownWindowsUI")) == null || ((string)storedValue == String.Empty))
            {
                this.m_prefRegistry.SetValue("ShutdownWindowsUI", m_DefaultShutdownWindowsUI.ToString(), RegistryValueKind.String);
            }
            if ((storedValue = this.m_prefRegistry.GetValue("CsvSeparatorUI")) == null || ((string)storedValue == String.Empty))
            {
                this.m_prefRegistry.SetValue("CsvSeparatorUI", m_DefaultCsvSeparatorUI, RegistryValueKind.String);
            }
            if ((storedValue = this.m_prefRegistry.GetValue("TargetFormat")) == null || ((string)storedValue == String.Empty))
            {
                this.m_prefRegistry.SetValue("TargetFormat", m_DefaultTargetFormat.ToString(), RegistryValueKind.String);
            }
            if ((storedValue = this.m_prefRegistry.GetValue("TargetVersion")) == null || ((string)storedValue == String.Empty))
            {
                this.m_prefRegistry.SetValue("TargetVersion", m_DefaultTargetVersion.ToString(CultureInfo.InvariantCulture), RegistryValueKind.String);
            }
            if ((storedValue = this.m_prefRegistry.GetValue("TargetDirectory")) == null || ((string)storedValue == String.Empty))
            {
                this.m_prefRegistry.SetValue("TargetDirectory", m_DefaultTargetDirectory, RegistryValueKind.String);
            }
            if ((storedValue = this.m_prefRegistry.GetValue("TargetFileName")) == null || ((string)storedValue == String.Empty))
            {
                this.m_prefRegistry.SetValue("TargetFileName", m_DefaultTargetFileName, RegistryValueKind.String);
            }
            if ((storedValue = this.m_prefRegistry.GetValue("LastUsedSourceDirectory")) == null || ((string)storedValue == String.Empty))
            {
                this.m_prefRegistry.SetValue("LastUsedSourceDirectory", m_DefaultLastUsedSourceDirectory, RegistryValueKind.String);
            }
            if ((storedValue = this.m_prefRegistry.GetValue("LastUsedTargetDirectory")) == null || ((string)storedValue == String.Empty))
            {
                this.m_prefRegistry.SetValue("LastUsedTargetDirectory", m_DefaultLastUsedTargetDirectory, RegistryValueKind.String);
            }
            if ((storedValue = this.m_prefRegistry.GetValue("CsvSeparatorCMD")) == null || ((string)storedValue == String.Empty))
            {
                this.m_prefRegistry.SetValue("CsvSeparatorCMD", m_DefaultCsvSeparatorCMD, RegistryValueKind.String);
            }
            if ((storedValue = this.m_prefRegistry.GetValue("UseDateTimeAsNameCMD")) == null || ((string)storedValue == String.Empty))
            {
                this.m_prefRegistry.SetValue("UseDateTimeAsNameCMD", m_DefaultUseDateTimeAsNameCMD.ToString(), RegistryValueKind.String);
            }
            if ((storedValue = this.m_prefRegistry.GetValue("OverrideExistingFileCMD")) == null || ((string)storedValue == String.Empty))
            {
                this.m_prefRegistry.SetValue("OverrideExistingFileCMD", m_DefaultOverrideExistingFileCMD.ToString(), RegistryValueKind.String);
            }
            if ((storedValue = this.m_prefRegistry.GetValue("ShutdownWindowsCMD")) == null || ((string)storedValue == String.Empty))
            {
                this.m_prefRegistry.SetValue("ShutdownWindowsCMD", m_DefaultShutdownWindowsCMD.ToString(), RegistryValueKind.String);
            }
            if ((storedValue = this.m_prefRegistry.GetValue("EULAAccepted")) == null || ((string)storedValue == String.Empty))
            {
                this.m_prefRegistry.SetValue("EULAAccepted", m_DefaultEULAAccepted.ToString(), RegistryValueKind.String);
            }
            this.m_prefRegistry.Close();
        }
        private CultureInfo GetCultureFormLanguage()
        {
            switch (this.m_Language)
            {
                case WizardLanguage.English:
                    return CultureInfo.GetCultureInfo("en");
                case WizardLanguage.German:
                    return CultureInfo.GetCultureInfo("de");
                case WizardLanguage.Spanish:
                    return CultureInfo.GetCultureInfo("es");
                default:
                    return CultureInfo.GetCultureInfo(String.Empty);
            }
        }
        private void StoreValue(object value, string ValueName, RegistryValueKind valueKind)
        {
            try
            {
                this.m_prefRegistry = Registry.CurrentUser.CreateSubKey(m_RegKey);
                this.m_prefRegistry.SetValue(ValueName, valueKind == RegistryValueKind.String ? value.ToString() : value, valueKind);
            }
            finally
            {
                if (this.m_prefRegistry != null)
                {
                    this.m_prefRegistry.Close();
                }
            }
        }
        #endregion Instance Methods

        #region Properites (Instance)
        /// <summary>
        /// Gets or sets the language to use in this instance and stores it in registry.
        /// <para> The changes will be active the next time the application is opened. </para>
        /// </summary>
        public WizardLanguage Language
        {
            get { return m_Language; }
            set { this.StoreValue(m_Language = value, "Language", RegistryValueKind.String); }
        }
        public CultureInfo Culture
        {
            get { return this.GetCultureFormLanguage(); }
        }
        /// <summary>
        /// Gets or sets the first step to show after the splash screen on startup of this instance
        /// and stores it in registry.
        /// <para> The changes will be active the next time the application is opened. </para>
        /// </summary>
        public int StartStep
        {
            get { return m_StartStep; }
            set { this.StoreValue(m_StartStep = value, "StartStep", RegistryValueKind.DWord); }
        }
        /// <summary>
        /// Gets or sets the value determining if the wizard window should be a top most window
        /// and stores it in registry.
        /// <para> The changes will be active the next time the application is opened. </para>
        /// </summary>
        public bool TopMost
        {
            get { return m_TopMost; }
            set { this.StoreValue(m_TopMost = value, "TopMost", RegistryValueKind.String); }
        }
        /// <summary>
        /// Gets or sets the value determining if the splash screen at wizard startup should appear
        /// and stores it in registry.
        /// <para> The changes will be active the next time the application is opened. </para>
        /// </summary>
        public bool ShowSplash
        {
            get { return m_ShowSplash; }
            set { this.StoreValue(m_ShowSplash = value, "ShowSplash", RegistryValueKind.String); }
        }
        /// <summary>
        /// Gets or sets the value determining if the resulting file should wrappet into a zip archive
        /// and stores it in registry.
        /// <para> The changes will be active the next time the application is opened. </para>
        /// </summary>
        public bool ZipResult
        {
            get { return m_ZipResult; }
            set { this.StoreValue(m_ZipResult = value, "ZipResult", RegistryValueKind.String); }
        }
        /// <summary>
        /// Gets or sets the value determining if the saved preferences of the last used file should be
        /// automatically set if a new file is loaded.
        /// and stores it in registry.
        /// <para> The changes will be active the next time the application is opened. </para>
        /// </summary>
        public bool KeepStepSettings
        {
            get { return m_KeepStepSettings; }
            set { this.StoreValue(m_KeepStepSettings = value, "KeepStepSettings", RegistryValueKind.String); }
        }
        /// <summary>
        /// Gets or sets the value determining if an automatic updatecheck is setup. 
        /// </summary>
        public bool AutocheckForUpdates
        {
            get { return m_AutocheckForUpdates; }
            set {this.StoreValue(m_AutocheckForUpdates = value, "AutocheckForUpdates", RegistryValueKind.String); }
        }
        /// <summary>
        /// Gets or sets the value determining if for the UI, existing output file is allowed to override
        /// </summary>
        public bool OverrideExistingFileUI
        {
            get { return m_OverrideExistingFileUI; }
            set { this.StoreValue(m_OverrideExistingFileUI = value, "OverrideExistingFileUI", RegistryValueKind.String); }
        }
        /// <summary>
        /// Gets or sets the value determining if for the UI, the converter should create the default file name
        /// with system date and time
        /// </summary>
        public bool UseDateTimeAsNameUI
        {
            get { return m_UseDateTimeAsNameUI; }
            set { this.StoreValue(m_UseDateTimeAsNameUI = value, "UseDateTimeAsNameUI", RegistryValueKind.String); }
        }
        /// <summary>
        /// Gets or sets the value determining if system should be turned off after conversion is done
        /// </summary>
        public bool ShutdownWindowsUI
        {
            get { return m_ShutdownWindowsUI; }
            set { this.StoreValue(m_ShutdownWindowsUI = value, "ShutdownWindowsUI", RegistryValueKind.String); }
        }
		/// <summary>
        /// Gets or sets the value determining which csv info separator shoud be used if UI is used
        /// </summary>
        public string CsvSeparatorUI
        {
            get { return m_CsvSeparatorUI; }
            set { this.StoreValue(m_CsvSeparatorUI = value, "CsvSeparatorUI", RegistryValueKind.String); }
        }
        /// <summary>
        /// Gets a value indicating, if the current is the first run of this instance
        /// (because this method creates all missing registry values).
        /// </summary>
        public bool FirstTimeRunning
        {
            get { return m_FirstTime; }
        }
        /// <summary>
        /// Gets or sets the value determining the optional conversion target format.
        /// </summary>
        public TraceFormat TargetFormat
        {
            get { return m_TargetFormat; }
            set { this.StoreValue(m_TargetFormat = value, "TargetFormat", RegistryValueKind.String); }
        }
        /// <summary>
        /// Gets or sets the value determining the optional target format version.
        /// </summary>
        public double TargetVersion
        {
            get { return m_TargetVersion; }
            set { this.StoreValue((m_TargetVersion = value).ToString(CultureInfo.InvariantCulture), "TargetVersion", RegistryValueKind.String); }
        }
        /// <summary>
        /// Gets or sets the value determining the best practice for the user (for use with dialog boxes 
        /// and general file operations).
        /// </summary>
        public string TargetDirectory
        {
            get { return m_TargetDirectory; }
            set { this.StoreValue(m_TargetDirectory = value, "TargetDirectory", RegistryValueKind.String); }
        }
        /// <summary>
        /// Gets or sets the value determining the best practice for the user output PELNONO trace file name
        /// (for use with general file operations).
        /// </summary>
        public string TargetFileName
        {
            get { return m_TargetFileName; }
            set { this.StoreValue(m_TargetFileName = value, "TargetFileName", RegistryValueKind.String); }
        }
        /// <summary>
        /// For GUI: Gets or sets the value determining last used input directory if user another source directory is given.
        /// (for use with general file operations).
        /// </summary>
        public string LastUsedSourceDirectory
        {
            get { return m_LastUsedSourceDirectory; }
            set { this.StoreValue(m_LastUsedSourceDirectory = value, "LastUsedSourceDirectory", RegistryValueKind.String); }
        }
        /// <summary>
        /// For GUI: Gets or sets the value determining last used target directory if user another target directory is given.
        /// (for use with general file operations).
        /// </summary>
        public string LastUsedTargetDirectory
        {
            get { return m_LastUsedTargetDirectory; }
            set { this.StoreValue(m_LastUsedTargetDirectory = value, "LastUsedTargetDirectory", RegistryValueKind.String); }
        }
        /// <summary>
        /// For CMD: Gets or sets the value determining which csv info separator shoud be used if CMD is used
        /// </summary>
        public string CsvSeparatorCMD
        {
            get { return m_CsvSeparatorCMD; }
            set { this.StoreValue(m_CsvSeparatorCMD = value, "CsvSeparatorCMD", RegistryValueKind.String); }
        }
        /// <summary>
        /// For CMD: Gets or sets the value determining if existing output file is allowed to override
        /// </summary>
        public bool OverrideExistingFileCMD
        {
            get { return m_OverrideExistingFileCMD; }
            set { this.StoreValue(m_OverrideExistingFileCMD = value, "OverrideExistingFileCMD", RegistryValueKind.String); }
        }
        /// <summary>
        /// For CMD: Gets or sets the value determining if converter should create default file name with
        /// system date and time (e.g. 2017-01-01_12-01-59.trc)
        /// </summary>
        public bool UseDateTimeAsNameCMD
        {
            get { return m_UseDateTimeAsNameCMD; }
            set { this.StoreValue(m_UseDateTimeAsNameCMD = value, "UseDateTimeAsNameCMD", RegistryValueKind.String); }
        }
        /// <summary>
        /// Gets or sets the value determining if system should be turned off after conversion is done
        /// </summary>
        public bool ShutdownWindowsCMD
        {
            get { return m_ShutdownWindowsCMD; }
            set { this.StoreValue(m_ShutdownWindowsCMD = value, "ShutdownWindowsCMD", RegistryValueKind.String); }
        }
        /// <summary>
        /// Gets or sets the value determining if EULA was accepted.
        /// </summary>
        public bool AcceptedEULAVersion
        {
            get { return m_EULAAccepted; }
            set { this.StoreValue(m_EULAAccepted = value, "EULAAccepted", RegistryValueKind.String); }
        }
        #endregion Instance Properites

        #region Properites (Static)
        /// <summary>
        /// Gets the default language of the Wizard window.
        /// </summary>
        public static WizardLanguage DefaultLanguage
        {
            get { return m_DefaultLanguage; }
        }
        /// <summary>
        /// Gets the default first Wizard step to show on startup
        /// (after the splash screen)
        /// </summary>
        public static int DefaultStartStep
        {
            get { return UIPreferences.m_DefaultStartStep; }
        }
        /// <summary>
        /// Gets the default value determining if the Wizard window should be a top most window.
        /// </summary>
        public static bool DefaultTopMost
        {
            get { return UIPreferences.m_DefaultTopMost; }
        }
        /// <summary>
        /// Gets the default value determining if the splash screen should be shown
        /// when the Wizard window is created on startup.
        /// </summary>
        public static bool DefaultShowSplash
        {
            get { return UIPreferences.m_DefaultShowSplash; }
        }
        /// <summary>
        /// Gets the default value determining if the result files of conversion 
        /// should be zipped into a ZIP archive.
        /// </summary>
        public static bool DefaultZipResult
        {
            get { return UIPreferences.m_DefaultZipResult; }
        }
        /// <summary>
        /// Gets the default value determining if the saved aview and convert trace file settings 
        /// of the last trace conversion should be used. 
        /// </summary>
        public static bool DefaultKeepStepSettings
        {
            get { return m_DefaultKeepStepSettings; }
        }
        /// <summary>
        /// Gets the default automatic updateheck setup value  
        /// </summary>
        public static bool DefaultAutocheckForUpdates
        {
            get { return m_DefaultAutocheckForUpdates; }
        }
        /// <summary>
        /// Gets the default value determining if for the UI, existing output file is allowed to override 
        /// </summary>
        public static bool DefaultOverrideExistingFileUI
        {
            get { return m_DefaultOverrideExistingFileUI; }
        }
        /// <summary>
        /// Gets the default value determining if converter should create default file name with
        /// system date and time (e.g. 2017-01-01_12-01-59.trc)
        /// </summary>
        public static bool DefaultUseDateTimeAsNameUI
        {
            get { return m_DefaultUseDateTimeAsNameUI; }
        }
        /// <summary>
        /// Gets the default value determining if system should be turned off after conversion is done
        /// </summary>
        public static bool DefaultShutdownWindowsUI
        {
            get { return m_DefaultShutdownWindowsUI; }
        }
		/// <summary>
        /// Gets the default value determining which csv information separator should be used if UI is used
        /// </summary>
        public static string DefaultCsvSeparatorUI
        {
            get { return m_DefaultCsvSeparatorUI; }
        }
        /// <summary>
        /// Gets the default value determining the target format of conversion.
        /// </summary>
        public static TraceFormat DefaultTargetFormat
        {
            get { return UIPreferences.m_DefaultTargetFormat; }
        }
        /// <summary>
        /// Gets the default value determining the target format version of conversion. 
        /// </summary>
        public static double DefaultTargetVersion
        {
            get { return UIPreferences.m_DefaultTargetVersion; }
        }
        /// <summary>
        /// Gets the default value determining the best practice for the user (for use with dialog boxes 
        /// and general file operations).
        /// </summary>
        public static string DefaultTargetDirectory
        {
            get { return UIPreferences.m_DefaultTargetDirectory; }
        }
        /// <summary>
        /// Gets the default value determining the best practice for the user output Peak trace file name
        /// (for use with general file operations).
        /// </summary>
        public static string DefaultTargetFileName
        {
            get { return UIPreferences.m_DefaultTargetFileName; }
        }
        /// <summary>
        /// Gets the default value determining the last used input directory for GUI
        /// </summary>
        public static string DefaultLastUsedSourceDirectory
        {
            get { return UIPreferences.m_DefaultLastUsedSourceDirectory; }
        }
        /// <summary>
        /// Gets the default value determining the last used destination directory for GUI
        /// </summary>
        public static string DefaultLastUsedTargetDirectory
        {
            get { return UIPreferences.m_DefaultLastUsedTargetDirectory; }
        }
		/// <summary>
        /// Gets the default value determining which csv info separator shoud be used if CMD is used
        /// </summary>
        public static string DefaultCsvSeparatorCMD
        {
            get { return m_DefaultCsvSeparatorCMD; }
        }
        /// <summary>
        /// Gets the default value determining if existing output file is allowed to override 
        /// </summary>
        public static bool DefaultOverrideExistingFileCMD
        {
            get { return m_DefaultOverrideExistingFileCMD; }
        }
        /// <summary>
        /// Gets the default value determining if converter should create default file name with
        /// system date and time (e.g. 2017-01-01_12-01-59.trc)
        /// </summary>
        public static bool DefaultUseDateTimeAsNameCMD
        {
            get { return m_DefaultUseDateTimeAsNameCMD; }
        }
        /// <summary>
        /// Gets the default value determining if system should be turned off after conversion is done
        /// </summary>
        public static bool DefaultShutdownWindowsCMD
        {
            get { return m_DefaultShutdownWindowsCMD; }
        }
        /// <summary>
        /// Gets the default value determining if EULA was accepted.
        /// </summary>
        public static bool DefaultAcceptedEULAVersion
        {
            get { return m_DefaultEULAAccepted; }
        }
        #endregion
    }
}
