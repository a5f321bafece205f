/*
 * Reads the header of a PLIN trace file and exposes its version, its start time and the byte
 * offset where the frame lines begin. Construction wraps a TraceFileInfo. Only when that info's
 * format is LTRC does it gather the leading blank and ';' lines, then pull the version and start
 * time out of that header text with regular expressions. Valid needs both the LTRC format and a
 * version from 1.0 to 1.1. PLinReader uses StartPosition and EndPosition to bound its reading.
 */
namespace Peak.Trace.PLin
{
    using System;
    using System.IO;
    using System.Text.RegularExpressions;
    using System.Diagnostics;

    using Peak.Extensions;
    using Peak.Trace.Information;

    public class PLinInfo : ITraceInfo
    {
        private const double LOWEST_VERSION = 1.0;
        private const double HIGHEST_VERSION = 1.1;

        /// <summary>
        /// Captures the dotted number after $FILEVERSION=, for example "1.1".
        /// </summary>
        const string STR_RULE_TRC_VERSION = @"\$FILEVERSION\=([0-9]+\.[0-9]+)";
        const string STR_RULE_TRC_STARTTIME = @"\$STARTTIME\=([0-9]+\.[0-9]+)";
        /// <summary>
        /// Older header form: group 1 captures the dotted date digits after "Start time: " together
        /// with the clock text that follows, including any am/pm.
        /// </summary>
        const string STR_RULE_TRC_STARTTIME_0 = @"Start time\:\s((([0-9]+\.?)+)\s([0-9\:\sapmAPM]+))";

        const string STR_EXTENSION = ".ltrc";
        const string STR_LIN_FORMAT_DESCRIPTION = "PLIN trace file";
        const string STR_LIN_FORMAT_NAME = "PLIN-Trace";

        /// <summary>
        /// The static getters and the properties return these same array instances on every call.
        /// </summary>
        readonly static TraceFormat[] OBJ_ALLOWED_CONVERSIONS = new TraceFormat[] { TraceFormat.ASC };
        readonly static double[] OBJ_SUPPORTED_VERSIONS = new double[] { LOWEST_VERSION, HIGHEST_VERSION };

        TraceFileInfo m_TraceInfo;

        string m_Header;
        double m_Version;
        double m_StartTime;

        long m_StartPosition;

        public PLinInfo()
            : this(new TraceFileInfo())
        {

        }

        public PLinInfo(string tracePath)
            : this(new TraceFileInfo(tracePath))
        {
        }

        /// <summary>
        /// A null info is replaced by an empty one, so the object stays usable and simply reports
        /// itself invalid.
        /// </summary>
        public PLinInfo(TraceFileInfo traceInfo)
        {
            m_TraceInfo = traceInfo;
            if (m_TraceInfo == null)
            {
                m_TraceInfo = new TraceFileInfo();
            }

            Initialize();
        }

        public static TraceFormat[] GetAllowedConvertions()
        {
            return OBJ_ALLOWED_CONVERSIONS;
        }

        public static double[] GetSupportedVersions()
        {
            return OBJ_SUPPORTED_VERSIONS;
        }


        bool CheckVersion()
        {
            return
                m_Version >= LOWEST_VERSION &&
                m_Version <= HIGHEST_VERSION;
        }

        /// <summary>
        /// Joins the leading empty and ';' lines into one string with no separators between them.
        /// After each of those lines it sets dataStart to the byte position past that line, so it
        /// ends at the first data line. Any failure, such as a missing file, gives an empty header,
        /// and dataStart keeps whatever was last set.
        /// </summary>
        string GetFileHeader(ref long dataStart)
        {
            try
            {
                string header;
                string line;

                header = string.Empty;
                dataStart = 0;

                using (StreamReader reader = new StreamReader(m_TraceInfo.Path))
                {
                    line = reader.ReadLine();

                    while (line != null && (line == string.Empty || line.StartsWith(";")))
                    {
                        header += line;
                        dataStart = reader.GetCurrentIndex();
                        line = reader.ReadLine();
                    }
                }

                return header;
            }
            catch
            {
                return string.Empty;
            }
        }

        double GetVersion()
        {
            try
            {
                Match match;
                if ((match = Regex.Match(m_Header, STR_RULE_TRC_VERSION)).Success)
                {
                    // A missing tag or a failed parse both give 0, which CheckVersion rejects.
                    return Convert.ToDouble(match.Groups[1].Value);
                }
            }
            catch { }

            return 0;
        }

        /// <summary>
        /// Prefers the numeric $STARTTIME value. Otherwise it parses the older "Start time:" text
        /// and turns it into days since the OLE Automation date base, so both forms share one unit,
        /// and a time of noon adds 0.5 to the day count.
        /// </summary>
        double GetStartTime()
        {
            try
            {
                Match match;
                if ((match = Regex.Match(m_Header, STR_RULE_TRC_STARTTIME)).Success)
                {
                    return Convert.ToDouble(match.Groups[1].Value);
                }
                else if ((match = Regex.Match(m_Header, STR_RULE_TRC_STARTTIME_0)).Success)
                {
                    return (DateTime.Parse(match.Groups[1].Value) - new DateTime(1899,12,30)).TotalDays;
                }
            }
            catch { }

            return 0;
        }

        /// <summary>
        /// Files of any other format get zeroed fields, including StartPosition 0, and are never
        /// opened.
        /// </summary>
        void Initialize()
        {
            if (m_TraceInfo.Format == TraceFormat.LTRC)
            {
                m_Header = GetFileHeader(ref m_StartPosition);

                m_Version = GetVersion();
                m_StartTime = GetStartTime();
            }
            else
            {
                m_Header = string.Empty;
                m_Version = 0;
                m_StartTime = 0;
                m_StartPosition = 0;
            }
        }

        /// <summary>
        /// Updates the file info first, because Initialize reads the header through its Path and
        /// checks its Format.
        /// </summary>
        bool LoadFile(string tracePath)
        {
            m_TraceInfo.Path = tracePath;
            Initialize();
            return Valid;
        }


        #region Properties
        public bool Valid
        {
            get
            {
                // An LTRC extension alone is not enough: the header must also give a version
                // within range.
                return m_TraceInfo.Format == TraceFormat.LTRC && CheckVersion();
            }
        }

        public double Version
        {
            get
            {
                return m_Version;
            }
        }

        public string VersionString
        {
            get
            {
                // Uses one decimal place, so 1.1 gives "1.1"; the string is empty while the file
                // is invalid.
                return this.Valid ? m_Version.ToString("F1") : string.Empty;
            }
        }

        public double StartTime
        {
            get
            {
                return this.Valid ? m_StartTime : 0.0;
            }
        }

        /// <summary>
        /// Byte offset of the first line after the header. It is 0 for a non-LTRC file and for a
        /// header that couldn't be read at all.
        /// </summary>
        public long StartPosition
        {
            get
            {
                return m_StartPosition;
            }
        }

        /// <summary>
        /// File size in bytes, taken when the path was loaded.
        /// </summary>
        public long EndPosition
        {
            get
            {
                return m_TraceInfo.Size;
            }
        }

        public double LowestAllowedVersion
        {
            get
            {
                return LOWEST_VERSION;
            }
        }

        public double HighestAllowedVersion
        {
            get
            {
                return HIGHEST_VERSION;
            }
        }

        public string Path
        {
            get
            {
                return m_TraceInfo.Path;
            }
            set
            {
                LoadFile(value);
            }
        }

        public TraceFormat[] AllowedConvertions
        {
            get { return GetAllowedConvertions(); }
        }

        public double[] SupportedVersions
        {
            get { return GetSupportedVersions(); }
        }
        
        
        public static string Extension
        {
            get { return STR_EXTENSION; }
        }

        public static string FormatName
        {
            get { return STR_LIN_FORMAT_NAME; }
        }

        public static string FormatDescription
        {
            get { return STR_LIN_FORMAT_DESCRIPTION; }
        }

        public static double CurrentVersion
        {
            get { return HIGHEST_VERSION; }
        }
        #endregion
    }
}
