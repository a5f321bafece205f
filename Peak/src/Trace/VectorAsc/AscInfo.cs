using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Globalization;

using Peak.Extensions;
using Peak.Trace.Information;

namespace Peak.Trace.VectorAsc
{
    public class AscInfo : ITraceInfo
    {

        #region Constants

        /// <summary>
        /// Allowed signature for Versions (7.0, 8.0, 9.0, 10.0, 11.0 y 12.0)
        /// </summary>
        private const double LOWEST_VERSION = 7.0;

        private const double HIGHEST_VERSION = 12.0;

        private const string STR_EXTENSION = ".asc";
        private const string STR_ASC_FORMAT_DESCRIPTION = "CANalyzer ASCII logging file";
        private const string STR_ASC_FORMAT_NAME = "CANalyser-ASC";
        private static readonly TraceFormat[] OBJ_ALLOWED_CONVERSIONS = new TraceFormat[] { TraceFormat.TRC, TraceFormat.CSV };
        private static readonly double[] OBJ_SUPPORTED_VERSIONS = new double[] { 0, 7.0, 8.0, 9.0, 10.0, 11.0, 12.0 };

        #endregion

        #region Members

        private TraceFileInfo m_TraceInfo;
        private string m_DateTimeHeader;
        private double m_StartTime;
        private long m_StartPosition;
        private string m_Header;

        #endregion

        #region Constructors

        public AscInfo() : this(string.Empty) { }
        public AscInfo(string tracePath) : this(new TraceFileInfo(tracePath)) { }
        public AscInfo(TraceFileInfo traceInfo)
        {
            m_TraceInfo = traceInfo;
            if (m_TraceInfo == null)
                m_TraceInfo = new TraceFileInfo();

            Initialize();
        }

        #endregion

        #region Extented Methods

        /// <summary>
        /// Gets the list of formats that ASC files can be converted to.
        /// </summary>
        /// <returns>The list of formats that ASC files support to be converted to</returns>
        public static TraceFormat[] GetAllowedConvertions() { return OBJ_ALLOWED_CONVERSIONS; }

        /// <summary>
        /// Gets the list of supported ASC versions.
        /// </summary>
        /// <returns>The list of versions that ASC files support to be converted from</returns>
        public static double[] GetSupportedVersions() { return OBJ_SUPPORTED_VERSIONS; }

        /// <summary>
        /// Checks if is version between the lowest and highest allowed versions
        /// </summary>
        /// <returns>True if is version between the lowest and highest allowed versions, False, otherwise</returns>
        private bool CheckVersion()
        {
            return (this.Version >= LOWEST_VERSION) && (this.Version <= HIGHEST_VERSION);
        }
        
        /// <summary>
        /// Returns the header part of the trace file.
        /// </summary>
        /// <param name="dataStart">Address within the file where header ends.</param>
        /// <returns>The trace header file in text format.</returns>
        private string GetFileHeader(ref long dataStart)
        {
            try
            {
                string header = "";
                List<string> tokens;
                double tempValue;

                dataStart = 0;

                // We also try to find the 'base hex' and 'timestamps absolute/relative' header fields.
                // If the trace is too long this could cause some delay when trying to open it,
                // we limit this to the first ten lines of file.
                //
                int maxLines = 10;

                // Blank lines are skipped; the header ends where the first message
                // or the trigger block starts.
                //
                String line;
                tokens = new List<string>();

                using (StreamReader reader = new StreamReader(m_TraceInfo.Path))
                {
                    while ((line = reader.ReadLine()) != null)
                    {
                        maxLines--;
                        if (line.Trim() != string.Empty)
                        {
                            tokens.AddRange(line.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries));

                            // Checks for a number or for the trigger block info (for the version), that cannot be added to header information
                            if (double.TryParse(tokens[0], out tempValue) || line.ToLower().Contains("begin triggerblock"))
                                return header;

                            header += line + "$";
                            dataStart = reader.GetCurrentIndex();
                            tokens.Clear();
                            if (maxLines == 0)
                                return header;
                        }
                    }
                }
                return header;
            }
            catch
            {
            }

            return "";
        }
        
        /// <summary>
        /// Returns the line in the header of a trace file with info about date and time when trace was saved.
        /// </summary>
        /// <returns>The date and time information when a trace was saved.</returns>
        private string GetFileDateTimeHeader()
        {
            try
            {
                // Date format: ddd mm dd HH:MM:SS.xxx tt yyyy (according to culture settings)
                Regex r = new Regex(@"(\w+)\s+(\w+)\s+([0-9]+)\s([0-9\:\sapmAPM]+(?:.\d{3})?)\s(am\s|pm\s)?([0-9]+)");
                Match m;

                string[] lines = m_Header.Split(new char[] { '$' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (String line in lines)
                {
                    m = r.Match(line);
                    if (m.Success)
                    {
                        // Apply a replacement if more 2 o + spaces are in the date/time string
                        return new Regex("[ ]{2,}", RegexOptions.None).Replace(m.Value, " ");
                    }
                }
            }
            catch
            {
            }

            return "";
        }
        
        /// <summary>
        /// Gets the double representation of the file start time.
        /// </summary>
        /// <returns>The double representation of the file start time.</returns>
        private double GetStartTime()
        {
            DateTime dtDate;
            string[] iFormatsDatePatterns = new string[] {
                                                            "ddd MMM d hh:mm:ss.fff tt yyyy",
                                                            "ddd MMM d HH:mm:ss.fff yyyy",
                                                            "ddd MMM d HH:mm:ss yyyy",
                                                            "ddd MMM d hh:mm:ss tt yyyy"
                                                         };

            try
            {
                if (m_DateTimeHeader != string.Empty)
                {
                    // Based on the file header information, the time is calculated.
                    //
                    foreach (CultureInfo iCulture in CultureInfo.GetCultures(CultureTypes.SpecificCultures))
                        foreach (string pattern in iFormatsDatePatterns)
                            if (DateTime.TryParseExact(m_DateTimeHeader, pattern, iCulture, DateTimeStyles.None, out dtDate))
                            {
                                return (dtDate - new DateTime(1899, 12, 30)).TotalDays;
                            }
                }
            }
            catch
            {
            }

            return  0;
        }

        /// <summary>
        /// Gets the Hex representation format and the Timestamp format from the file header.
        /// </summary>
        private void FindCodingFormats()
        {
            // Default is hexadecimal, 'dec' items are possible too.
            //
            this.HexadecimalRepresentation = true;

            // Default is absolute, 'relative' is possible too.
            TimestampFormat = AscTimestampFormat.Absolute;

            try
            {
                string[] strHeader = m_Header.Split(new char[] { '$' });

                foreach (string header in strHeader)
                {
                    string[] sections = header.Split(new char[] { ' ' });

                    for (int j = 0; j < sections.Length; j++)
                    {
                        if (sections[j].ToLower() == "base")
                            HexadecimalRepresentation = sections[j + 1].ToLower() == "hex";

                        if (sections[j].ToLower() == "timestamps")
                        {
                            if(sections[j + 1].ToLower() == "absolute")
                                TimestampFormat = AscTimestampFormat.Absolute;
                            else
                                TimestampFormat = AscTimestampFormat.Relative;
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns the version number of a trace file.
        /// </summary>
        /// <returns>The version number of a trace file.</returns>
        private double GetVersion()
        {
            // Version format: xx.xx.xxxx
            Regex r = new Regex(@"(\/{2})(\W+version\W+)((\d+\.)?(\d+))");
            Match m;

            try
            {
                string[] lines = m_Header.Split(new char[] { '$' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (String line in lines)
                {
                    m = r.Match(line);
                    if (m.Success)
                        // The third group holds the version number that follows "version"
                        return Convert.ToDouble(m.Groups[3].Value);
                }
            }
            catch
            {
            }

            return 0;
        }

        /// <summary>
        /// Initialize the fileds of this instance.
        /// </summary>
        private void Initialize()
        {
            if (m_TraceInfo.Format == TraceFormat.ASC)
            {
                m_Header = GetFileHeader(ref m_StartPosition);
                m_DateTimeHeader = GetFileDateTimeHeader();
                m_StartTime = GetStartTime();
                FindCodingFormats();
                Version = GetVersion();
            }
        }

        /// <summary>
        /// Loads the specified asc trace file.
        /// </summary>
        /// <param name="tracePath">A string representing the path to a trace file</param>
        /// <returns>True if the selected file is a valid Asc trace</returns>
        private bool LoadFile(string tracePath)
        {
            m_TraceInfo.Path = tracePath;
            this.Initialize();
            return this.Valid;
        }

        #endregion

        #region Properties

        public bool Valid { get { return m_TraceInfo.Format == TraceFormat.ASC; } }

        public double Version { get; private set; }

        public string VersionString
        {
            get
            {
                if (!Valid) return string.Empty;
                return Version.ToString("F1");
            }
        }

        public long StartPosition { get { return m_StartPosition; } }

        public long EndPosition { get { return m_TraceInfo.Size; } }

        public double LowestAllowedVersion { get { return LOWEST_VERSION; } }

        public double HighestAllowedVersion { get { return HIGHEST_VERSION; } }

        public double StartTime
        {
            get
            {
                if (!Valid) return 0.0;
                return m_StartTime;
            }
        }

        public bool HexadecimalRepresentation { get; private set; }

        public AscTimestampFormat TimestampFormat { get; private set; }

        /// <summary>
        /// Gets or sets the path associated to this trace file.
        /// </summary>
        public string Path
        {
            get { return m_TraceInfo.Path; }
            set { this.LoadFile(value); }
        }

        public TraceFormat[] AllowedConvertions { get { return GetAllowedConvertions(); } }

        public double[] SupportedVersions { get { return GetSupportedVersions(); } }

        public static string Extension { get { return STR_EXTENSION; } }

        public static string FormatDescription { get { return STR_ASC_FORMAT_DESCRIPTION; } }

        public static string FormatName { get { return STR_ASC_FORMAT_NAME; } }

        public static double CurrentVersion { get { return HIGHEST_VERSION; } }
        #endregion
    }
}
