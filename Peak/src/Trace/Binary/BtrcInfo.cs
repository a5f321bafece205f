/*
 * Layout of a BTRC file (ours, version 1.0): a row of records (Base/NativeRecord.cs), each
 * starting with its RecordType and size. The first record is a RECORD_TRC_INFO record holding
 * the layout version, the decimal exponent of the time unit in seconds (-6: microseconds) and
 * the start time in days since 1899-12-30; the record times are offsets from that start. The
 * file is cut into blocks of BLOCK_SIZE bytes counted from offset 0: no record crosses a block
 * end, and the writer fills the end of a block that the next record does not fit in with zeros
 * (a header of size 0). A reader that meets a header it cannot walk goes on at the next block.
 */
using System;
using System.IO;

using Peak.Trace.Binary.Base;
using Peak.Trace.Information;

namespace Peak.Trace.Binary
{
    /// <summary>
    /// Gets all information about a file of type BTRC.
    /// </summary>
    public class BtrcInfo : ITraceInfo
    {
        #region Constants

        /// <summary>
        /// Minimum version allowed
        /// </summary>
        private const double LOWEST_VERSION = 1.0;
        /// <summary>
        /// Maximum version allowed
        /// </summary>
        private const double HIGHEST_VERSION = 1.0;
        /// <summary>
        /// Size of the blocks a BTRC file is cut into, in bytes. Larger than any record.
        /// </summary>
        internal const int BLOCK_SIZE = 0x10000;
        /// <summary>
        /// String that defines the trace-file extension
        /// </summary>
        private const string STR_EXTENSION = ".btrc";
        /// <summary>
        /// String that defines the description of the format
        /// </summary>
        private const string STR_BTRC_FORMAT_DESCRIPTION = "PELNONO binary record trace file";
        /// <summary>
        /// String that defines the format name
        /// </summary>
        private const string STR_BTRC_FORMAT_NAME = "PELNONO-RecordTrace";

        private static readonly TraceFormat[] OBJ_ALLOWED_CONVERSIONS = new TraceFormat[] { TraceFormat.TRC, TraceFormat.CSV, TraceFormat.ASC, TraceFormat.BTR };
        private static readonly double[] OBJ_SUPPORTED_VERSIONS = new double[] { LOWEST_VERSION };

        #endregion

        #region Members

        private TraceFileInfo m_TraceInfo;
        private double m_Version;
        private int m_TimeUnitExponent;
        private double m_StartTime;
        private long m_StartPosition;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="BtrcInfo"/> class.
        /// </summary>
        /// <param name="traceInfo">The <see cref="TraceFileInfo"/> object that contains the information about the file</param>
        public BtrcInfo(TraceFileInfo traceInfo)
        {
            m_TraceInfo = traceInfo;
            if (m_TraceInfo == null)
                m_TraceInfo = new TraceFileInfo();

            this.Initialize();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Gets the allowed conversions.
        /// </summary>
        public static TraceFormat[] GetAllowedConvertions()
        {
            return OBJ_ALLOWED_CONVERSIONS;
        }

        /// <summary>
        /// Gets the supported versions.
        /// </summary>
        public static double[] GetSupportedVersions()
        {
            return OBJ_SUPPORTED_VERSIONS;
        }

        /// <summary>
        /// Reads the information record at the start of the file; leaves version 0 when there is none.
        /// </summary>
        private void Initialize()
        {
            if (m_TraceInfo.Format != TraceFormat.BTRC)
                return;
            try
            {
                byte[] bytes;
                using (BinaryReader reader = new BinaryReader(File.OpenRead(m_TraceInfo.Path)))
                    bytes = reader.ReadBytes(BLOCK_SIZE);

                Native_RecordTrcInfo header = Native_RecordTrcInfo.Parse(bytes);
                if (header.RecordType != RecordType.RECORD_TRC_INFO)
                    return;

                m_Version = header.Version;
                m_TimeUnitExponent = header.TimeUnitExponent;
                m_StartTime = header.StartTime;
                m_StartPosition = BitConverter.ToUInt16(bytes, 2);
            }
            catch
            {
                m_Version = 0;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets if the trace file is valid: a BTRC file that starts with an information record of a supported version.
        /// </summary>
        public bool Valid
        {
            get { return (m_TraceInfo.Format == TraceFormat.BTRC) && (m_Version >= LOWEST_VERSION) && (m_Version <= HIGHEST_VERSION); }
        }

        /// <summary>
        /// Returns the layout version of the trace file.
        /// </summary>
        public double Version
        {
            get { return m_Version; }
        }

        public string VersionString
        {
            get { return this.Valid ? m_Version.ToString("F1") : string.Empty; }
        }

        /// <summary>
        /// Gets the start time in days since 1899-12-30 (0 if the file is not valid).
        /// </summary>
        public double StartTime
        {
            get { return this.Valid ? m_StartTime : 0; }
        }

        /// <summary>
        /// Gets the decimal exponent of the record time unit in seconds (-6: microseconds), as
        /// <see cref="PeakBinaryMessage(RecordType, byte[], int)"/> takes it.
        /// </summary>
        public int TimeUnitExponent
        {
            get { return m_TimeUnitExponent; }
        }

        /// <summary>
        /// Returns the position of the first record after the information record.
        /// </summary>
        public long StartPosition
        {
            get { return m_StartPosition; }
        }

        public long EndPosition
        {
            get { return m_TraceInfo.Size; }
        }

        public string Path
        {
            get { return m_TraceInfo.Path; }
        }

        public double LowestAllowedVersion
        {
            get { return LOWEST_VERSION; }
        }

        public double HighestAllowedVersion
        {
            get { return HIGHEST_VERSION; }
        }

        public TraceFormat[] AllowedConvertions
        {
            get { return BtrcInfo.GetAllowedConvertions(); }
        }

        public double[] SupportedVersions
        {
            get { return BtrcInfo.GetSupportedVersions(); }
        }

        public static string Extension
        {
            get { return STR_EXTENSION; }
        }

        public static string FormatName
        {
            get { return STR_BTRC_FORMAT_NAME; }
        }

        public static string FormatDescription
        {
            get { return STR_BTRC_FORMAT_DESCRIPTION; }
        }

        /// <summary>
        /// Gets the current version, the one <see cref="BtrcWriter"/> writes.
        /// </summary>
        public static double CurrentVersion
        {
            get { return HIGHEST_VERSION; }
        }

        #endregion
    }
}
