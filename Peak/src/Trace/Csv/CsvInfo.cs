using System;
using System.IO;
using System.Text.RegularExpressions;

namespace Peak.Trace.Csv
{
    using Peak.Extensions;

    using Peak.Trace.Information;
    using Peak.Trace.PelnoNo;

    /// <summary>
    /// An object of this class represents the parsed header
    /// of a CSV trace file
    /// </summary>
    public class CsvInfo : ITraceInfo
    {
        private TraceFileInfo m_TraceInfo;
        private string m_Header;
        private double m_Version;
        private double m_StartTime;
        private Int64 m_StartPosition;

        private const double LOWEST_VERSION = 0;
        private const double HIGHEST_VERSION = 1;
        private const string STR_EXTENSION = ".csv";

        private const string STR_RULE_CSV_VERSION = @"\$FILEVERSION\=([0-9]+\.[0-9]+)";
		private const string STR_RULE_CSV_STARTTIME = @"\$STARTTIME\=([0-9]+\.[0-9]+)";
			
		private const string STR_CSV_FORMAT_DESCRIPTION = "Character-separated values";
		private const string STR_CSV_FORMAT_NAME = "CSV-File";

        private static readonly double[] OBJ_SUPPORTED_VERSIONS = { 1.0 };
        private static readonly TraceFormat[] OBJ_ALLOWED_CONVERSIONS = { };

        /// <summary>
        /// Constructs a CSVInfo object
        /// </summary>
        public CsvInfo() :
            this(new TraceFileInfo())
        { }

        /// <summary>
        /// Constructs a CSVInfo object
        /// </summary>
        /// <param name="tracePath">The path to the trace file</param>
        public CsvInfo(string tracePath) :
            this(new TraceFileInfo(tracePath))
        { }

        /// <summary>
        /// Constructs a CSVInfo object
        /// </summary>
        /// <param name="traceInfo">A traces file info object</param>
        public CsvInfo(TraceFileInfo traceInfo)
        {
            // Store the reference
            //
            m_TraceInfo = traceInfo;

            // Check if allocation was successful
            // 
            if (m_TraceInfo == null)
                m_TraceInfo = new TraceFileInfo();

            Initialize();
        }

        /// <summary>
        /// Gets the allowed conversions
        /// </summary>
        /// <returns>Returns an array with the allowed conversions</returns>
        public static TraceFormat[] GetAllowedConvertions()
        {
            return OBJ_ALLOWED_CONVERSIONS;
        }

        /// <summary>
        /// Gets the supported trace versions
        /// </summary>
        /// <returns>Returns an array of PARSED trace versions</returns>
        public static double[] GetSupportedVersions()
        {
            return OBJ_SUPPORTED_VERSIONS;
        }

        /// <summary>
        /// Checks the CSV version
        /// </summary>
        /// <returns>Returns true if the CSV trace is supported</returns>
        private bool CheckVersion()
        {
            return (m_Version >= LowestAllowedVersion) && (m_Version <= HighestAllowedVersion);
        }

        /// <summary>
        /// Gets the CSV file header
        /// </summary>
        /// <returns>The CSV file header</returns>
        private string GetFileHeader(ref Int64 dataStart)
        {
            try
            {
                // Reads all CSV file information header
                //
                string strHeader = string.Empty;

                dataStart = 0;

                using(StreamReader objReader = new StreamReader(m_TraceInfo.Path))
                {
                    string strLine = objReader.ReadLine();

                    while ((strLine != null) &&
                           ((strLine == string.Empty) ||
                           (strLine.IndexOf("Number;Time (ms);Bus;Direction;Type;") == -1)))
                    {
                        strHeader += strLine;
                        dataStart = objReader.GetCurrentIndex();
                        strLine = objReader.ReadLine();
                    }
                }

                return strHeader;
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets the trace version
        /// </summary>
        /// <returns>The trace version</returns>
        private double GetVersion()
        {
            try
            {
                Match objResult = Regex.Match(m_Header, STR_RULE_CSV_VERSION);

                if (objResult.Success)
                    return Convert.ToDouble(objResult.Groups[1].Value);
            }
            catch { }
            return 0;
        }

        /// <summary>
        /// Gets the trace start time
        /// </summary>
        /// <returns>The start time</returns>
        private double GetStartTime()
        {
            try
            {
                Match objResult = Regex.Match(m_Header, STR_RULE_CSV_STARTTIME);

                if (objResult.Success)
                    return Convert.ToDouble(objResult.Groups[1].Value);
            }
            catch { }
            return 0;
        }

        /// <summary>
        /// Initializes the object
        /// </summary>
        private void Initialize()
        {
            // Checks trace format
            //
            if (m_TraceInfo.Format == TraceFormat.CSV)
            {
                // Reads trace file header
                //
                m_Header = GetFileHeader(ref m_StartPosition);
                m_Version = GetVersion();
                m_StartTime = GetStartTime();
            }
        }

        /// <summary>
        /// Loads an trace file
        /// </summary>
        /// <param name="tracePath">The path to the trace file</param>
        /// <returns>Returns true if the trace is supported</returns>
        private bool LoadFile(string tracePath)
        {
            m_TraceInfo.Path = tracePath;

            Initialize();

            return this.Valid;
        }

        /// <summary>
        /// Gets an indicator determining if the parsing was successful
        /// </summary>
        public bool Valid
        {
            get { return ((m_TraceInfo.Format == TraceFormat.CSV) && CheckVersion()); }
        }

        /// <summary>
        /// Gets the PARSED version OR -1 if the version is not supported or valid
        /// </summary>
        public double Version
        {
            get { return m_Version; }
        }

        /// <summary>
        /// Gets the PARSED version string OR string.Empty if the version is not supported or valid
        /// </summary>
        public string VersionString
        {
            get
            {
                if (!Valid)
                    return string.Empty;
                return m_Version.ToString("F1");
            }
        }

        /// <summary>
        /// Gets the lowest supported trace version
        /// </summary>
        public double LowestAllowedVersion
        {
            get { return LOWEST_VERSION; }
        }

        /// <summary>
        /// Gets the highest supported trace version
        /// </summary>
        public double HighestAllowedVersion
        {
            get { return HIGHEST_VERSION; }
        }

        /// <summary>
        /// Gets the transform destinations
        /// </summary>
        /// <returns>Returns an array with the allowed conversions</returns>
        public TraceFormat[] AllowedConvertions
        {
            get { return GetAllowedConvertions(); }
        }

        /// <summary>
        /// Gets the supported trace versions
        /// </summary>
        /// <returns>Returns an array with the supported versions</returns>
        public double[] SupportedVersions
        {
            get { return GetSupportedVersions(); }
        }

        /// <summary>
        /// Gets the start time of the CSV trace
        /// </summary>
        public double StartTime
        {
            get { return Valid ? m_StartTime : 0; }
        }

        /// <summary>
        /// Gets the start position of the data in the CSV trace
        /// </summary>
        public long StartPosition
        {
            get { return m_StartPosition; }
        }

		/// <summary>
        /// Gets the end position of the data in the CSV trace
        /// </summary>
        public long EndPosition
        {
            get { return m_TraceInfo.Size; }
        }

		/// <summary>
		/// Gets or sets the path to the trace file
		/// </summary>
		public string Path
        {
            get { return m_TraceInfo.Path; }
            set { LoadFile(value); }
        }

        /// <summary>
        /// Gets the trace extension of the CSV format
        /// </summary>
        public static string Extension
        {
            get { return CsvInfo.STR_EXTENSION; }
        }

		/// <summary>
        /// Gets the CSV trace-format name
        /// </summary>
        public static string FormatName
        {
            get { return CsvInfo.STR_CSV_FORMAT_NAME; }
        }

		/// <summary>
        /// Gets the CSV trace-format description
        /// </summary>
        public static string FormatDescription
        {
            get { return CsvInfo.STR_CSV_FORMAT_DESCRIPTION; }
        }

        /// <summary>
        /// Gets the newest trace version
        /// </summary>
        public static double CurrentVersion
        {
            get { return HIGHEST_VERSION; }
        }
    }
}
