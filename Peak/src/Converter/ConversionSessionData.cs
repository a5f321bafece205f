using System;
using System.IO;

namespace Peak.Converter
{
    /// <summary>
    /// Contains all information needed to convert a selected session.
    /// </summary>
    public class ConversionSessionData
    {
        #region Members

        /// <summary>
        /// Session source path
        /// </summary>
        private Peak.Trace.Information.TraceFileInfo m_Source;

        /// <summary>
        /// Conversin oputput format.
        /// </summary>
        private Peak.Trace.TraceFormat m_TargetFormat;

        /// <summary>
        /// Used when batch conversion must be processed.
        /// </summary>
        private bool m_AutoStart;

        /// <summary>
        /// Whether the target file should be overwrited if already exists when converted.
        /// </summary>
        private bool m_Override;

        /// <summary>
        /// Whether the target file name should cotain date and time.
        /// </summary>
        private bool m_UseDataTime;

        /// <summary>
        /// PELNONO-View session converter main form makes sure that sessions are converted before PC is shut-down by Windows
        /// </summary>
        private bool m_WindowsShutdown;

        /// <summary>
        /// Output file's target version.
        /// </summary>
        private double m_TargetVersion;

        private string m_TargetDirectory;

        /// <summary>
        /// File name for session to be used at time of session convertion
        /// </summary>
        private string m_TargetFileName;

        private string m_TargetExtension;

        /// <summary>
        /// Indexes to be converted when multiple CAN-Bus are present
        /// </summary>
        private int[] m_Indexes;

        #endregion

        #region Methods

        public static bool IsExtensionValid(string file)
        {
            foreach (Peak.Trace.TraceFormat iOutputFormat in Enum.GetValues(typeof(Peak.Trace.TraceFormat)))
                if (Path.GetExtension(file) != string.Empty &&
                    Path.GetExtension(file).Remove(0, 1).ToUpper() == iOutputFormat.ToString())
                    return true;

            return false;
        }

        /// <summary>
        /// Gets the file version from the selected source file.
        /// </summary>
        /// <returns>The file version detected in the source file path.</returns>
        private double GetSourceVersion()
        {
            if (this.m_Source == null)
                return 0;

            switch (this.m_Source.Format)
            {
                case Peak.Trace.TraceFormat.TRC:
                    Peak.Trace.PelnoNo.TrcInfo iTRC = new Peak.Trace.PelnoNo.TrcInfo(this.m_Source);
                    return iTRC.Version;

                case Peak.Trace.TraceFormat.BTR:
                    Peak.Trace.PelnoNoBinary.BtrInfo iBTR = new Peak.Trace.PelnoNoBinary.BtrInfo(this.m_Source);
                    return iBTR.Version;

                case Peak.Trace.TraceFormat.LTRC:
                    Peak.Trace.PLin.PLinInfo iLin = new Peak.Trace.PLin.PLinInfo(this.m_Source);
                    return iLin.Version;

                case Peak.Trace.TraceFormat.ASC:
                    Peak.Trace.VectorAsc.AscInfo iAsc = new Peak.Trace.VectorAsc.AscInfo(this.m_Source);
                    return iAsc.Version;

                case Peak.Trace.TraceFormat.BTRC:
                    Peak.Trace.Binary.BtrcInfo iBtrc = new Peak.Trace.Binary.BtrcInfo(this.m_Source);
                    return iBtrc.Version;

                default:
                    return 0;
            }
        }

        /// <summary>
        /// Gets the file extension from the selected destination file.
        /// </summary>
        /// <returns>The file extension detected in the target file path</returns>
        private string GetExtension()
        {
            switch (m_TargetFormat)
            {
                case Peak.Trace.TraceFormat.CSV:
                    return Peak.Trace.Csv.CsvInfo.Extension;

                case Peak.Trace.TraceFormat.TRC:
                    return Peak.Trace.PelnoNo.TrcInfo.Extension;

                case Peak.Trace.TraceFormat.BTRC:
                    return Peak.Trace.Binary.BtrcInfo.Extension;

                case Peak.Trace.TraceFormat.BTR:
                    return Peak.Trace.PelnoNoBinary.BtrInfo.Extension;

                case Peak.Trace.TraceFormat.LTRC:
                    return Peak.Trace.PLin.PLinInfo.Extension;

                case Peak.Trace.TraceFormat.ASC:
                    return Peak.Trace.VectorAsc.AscInfo.Extension;

                default:
                    return ".xxx";
            }
        }

        /// <summary>
        /// Gets an string representation of this class data
        /// </summary>
        /// <returns>An string representation of this class data</returns>
        private string GetSessionDetailString()
        {
            string result = "Source Path: " + this.m_Source.Path;
            result += Environment.NewLine;

            result += "Source Format: " + this.m_Source.FormatDescription;
            result += Environment.NewLine;

            result += "Source Version: " + this.SourceVersion.ToString();
            result += Environment.NewLine;

            if (m_TargetDirectory.EndsWith("\\"))
                result += "Target Path: " + m_TargetDirectory + m_TargetFileName + m_TargetExtension;
            else
                result += "Target Path: " + m_TargetDirectory + "\\" + m_TargetFileName + m_TargetExtension;

            result += Environment.NewLine;

            result += "Target Format: " + this.GetFormatDescription();
            result += Environment.NewLine;

            result += "Target Version: " + this.m_TargetVersion.ToString();
            result += Environment.NewLine;

            return result;
        }

        /// <summary>
        /// Gets the description of the selected target format.
        /// </summary>
        /// <returns>The description of the target format, or an empty string if unknown</returns>
        private string GetFormatDescription()
        {
            switch (m_TargetFormat)
            {
                case Peak.Trace.TraceFormat.TRC:
                    return Peak.Trace.PelnoNo.TrcInfo.FormatDescription;

                case Peak.Trace.TraceFormat.BTR:
                    return Peak.Trace.PelnoNoBinary.BtrInfo.FormatDescription;

                case Peak.Trace.TraceFormat.BTRC:
                    return Peak.Trace.Binary.BtrcInfo.FormatDescription;

                case Peak.Trace.TraceFormat.ASC:
                    return Peak.Trace.VectorAsc.AscInfo.FormatDescription;

                case Peak.Trace.TraceFormat.LTRC:
                    return Peak.Trace.PLin.PLinInfo.FormatDescription;

                case Peak.Trace.TraceFormat.CSV:
                    return Peak.Trace.Csv.CsvInfo.FormatDescription;

                default:
                    return "";
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the source file for this conversion.
        /// </summary>
        public Peak.Trace.Information.TraceFileInfo Source { get { return m_Source; } set { m_Source = value; } }

        /// <summary>
        /// Gets or sets the information of whether the conversion of this file will be made automatically.
        /// </summary>
        public bool AutomaticStart { get { return m_AutoStart; } set { m_AutoStart = value; } }

        /// <summary>
        /// Gets or sets the information of whether the conversion will overwrite an existing target file
        /// </summary>
        public bool OverrideExistingFile { get { return m_Override; } set { m_Override = value; } }

        /// <summary>
        /// Gets or sets the information of whether the target file path should be 
        /// generated with files date and time information
        /// </summary>
        public bool UseDateTimeInFileName { get { return m_UseDataTime; } set { m_UseDataTime = value; } }

        public bool WindowsShutdown { get { return m_WindowsShutdown; } set { m_WindowsShutdown = value; } }

        /// <summary>
        /// Gets the source format version
        /// </summary>
        public double SourceVersion { get { return GetSourceVersion(); } }

        /// <summary>
        /// Gets or sets the target format version
        /// </summary>
        public double TargetedVersion { get { return m_TargetVersion; } set { m_TargetVersion = value; } }

        /// <summary>
        /// Gets or sets the target trace file format
        /// </summary>
        public Peak.Trace.TraceFormat DestinationFormat { get { return m_TargetFormat; } set { m_TargetFormat = value; m_TargetExtension = GetExtension(); } }

        public string DestinationPath
        {
            get
            {
                if (m_TargetDirectory.EndsWith("\\"))
                    return m_TargetDirectory + m_TargetFileName + m_TargetExtension;
                else
                    return m_TargetDirectory + "\\" + m_TargetFileName + m_TargetExtension;
            }

            set
            {
                m_TargetDirectory = Path.GetDirectoryName(value);
                m_TargetFileName = Path.GetFileNameWithoutExtension(value);
            }
        }

        public string DestinationDirectory { get { return m_TargetDirectory; } set { m_TargetDirectory = value; } }

        public string DestinationFileName { get { return m_TargetFileName + m_TargetExtension; } set { m_TargetFileName = IsExtensionValid(value) ? Path.GetFileNameWithoutExtension(value) : Path.GetFileName(value); } }

        public string DestinationFileNameWithoutExtension { get { return m_TargetFileName; } set { m_TargetFileName = Path.GetFileNameWithoutExtension(value); } }

        /// <summary>
        /// Gets or sets the indexes to be converted when multiple CAN-Bus are present
        /// </summary>
        public int[] BtrSessionsIndexes { get { return m_Indexes; } set { m_Indexes = value; } }

        public bool AllSessions { get; set; }

        /// <summary>
        /// Gets the detailed information string of this information
        /// </summary>
        public string ToolTip { get { return this.GetSessionDetailString(); } }

        /// <summary>
        /// Gets/sets the separator used in a CSV converted trace file
        /// </summary>
        public string CsvSeparator { get; set; }

        public bool UsePrefixInFileName { get; set; }

        public string PrefixForFileName { get; set; }

        public bool UseOriginalFileName { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="Peak.Converter.ConversionSessionData"/> class.
        /// </summary>
        public ConversionSessionData() { }

        #endregion
    }
}
