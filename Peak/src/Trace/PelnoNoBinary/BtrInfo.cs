/*
 * Describes a sector-based binary trace: sector 0 holds the 16-entry session table, and each
 * valid entry (start sector not 0) is one session. A session's area runs from its start sector to
 * the next session's start sector or the end of the file; the version and start time of the file
 * are those of its first session.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Peak.Trace.Information;
using Peak.Trace.PelnoNoBinary.Base;

namespace Peak.Trace.PelnoNoBinary
{
    public class BtrInfo : ITraceInfo
    {
        #region Attributes

        private const double LOWEST_VERSION = 1.0;
        private const double HIGHEST_VERSION = 3.0;
        private const int SESSIONS_COUNT = 16;

        private const string STR_EXTENSION = ".btr";
        private const string STR_BTR_FORMAT_DESCRIPTION = "PELNONO binary session trace file";
        private const string STR_BTR_FORMAT_NAME = "PELNONO-Trace.Binary";

        private static readonly double[] OBJ_SUPPORTED_VERSIONS = { 1.0, 2.0, 3.0 };
        private static readonly TraceFormat[] OBJ_ALLOWED_CONVERSIONS = { TraceFormat.TRC, TraceFormat.CSV, TraceFormat.ASC, TraceFormat.BTRC };

        private TraceFileInfo m_TraceInfo;
        private BtrSessionEntry[] m_Sessions;

        #endregion Attributes

        #region Initialization / Finalization

        /// <summary>
        /// Parameter constructor
        /// </summary>
        /// <param name="traceInfo">A trace file info object</param>
        public BtrInfo(TraceFileInfo traceInfo)
        {
            m_TraceInfo = traceInfo;
            m_Sessions = new BtrSessionEntry[0];

            // A file too short for its session table reads as a file without sessions.
            try
            {
                if (m_TraceInfo.Format == TraceFormat.BTR)
                    m_Sessions = ReadSessions();
            }
            catch
            {
                m_Sessions = new BtrSessionEntry[0];
            }
        }

        /// <summary>
        /// Reads the session table and builds an entry for each valid descriptor.
        /// </summary>
        private BtrSessionEntry[] ReadSessions()
        {
            List<BtrSessionEntry> result = new List<BtrSessionEntry>();
            SessionDescriptor[] table = new SessionDescriptor[SESSIONS_COUNT];
            UInt32 fileSectors = (UInt32)(m_TraceInfo.Size / DataSector.Size);
            UInt32 limit;

            using (BinaryReader reader = new BinaryReader(File.Open(m_TraceInfo.Path, FileMode.Open, FileAccess.Read, FileShare.Read)))
            {
                for (int i = 0; i < SESSIONS_COUNT; i++)
                    table[i] = SessionDescriptor.Parse(reader.ReadBytes(SessionDescriptor.Size));

                for (int i = 0; i < SESSIONS_COUNT; i++)
                {
                    if (!table[i].Valid)
                        continue;

                    // The area ends where the nearest session after this one starts.
                    limit = fileSectors;
                    foreach (SessionDescriptor other in table)
                        if (other.Valid && (other.StartLocation.Sector > table[i].StartLocation.Sector) && (other.StartLocation.Sector < limit))
                            limit = other.StartLocation.Sector;

                    result.Add(new BtrSessionEntry(this, i, table[i], reader, limit));
                }
            }

            return result.ToArray();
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
        /// <returns>Returns an array of the supported versions</returns>
        public static double[] GetSupportedVersions()
        {
            return OBJ_SUPPORTED_VERSIONS;
        }

        private bool CheckVersion()
        {
            return (Version >= LOWEST_VERSION) && (Version <= HIGHEST_VERSION);
        }

        #endregion Initialization / Finalization

        #region Properties

        /// <summary>
        /// Gets the sessions of the file, in the order of the session table
        /// </summary>
        public BtrSessionEntry[] Sessions
        {
            get { return m_Sessions; }
        }

        public bool Valid
        {
            get { return (m_TraceInfo.Format == TraceFormat.BTR) && CheckVersion(); }
        }

        /// <summary>
        /// Gets the trace version of the first session, or 0 if the file has no session
        /// </summary>
        public double Version
        {
            get { return m_Sessions.Length == 0 ? 0 : m_Sessions[0].Description.Information.TraceVersion; }
        }

        public string VersionString
        {
            get { return Valid ? Version.ToString("F1") : string.Empty; }
        }

        public double LowestAllowedVersion
        {
            get { return LOWEST_VERSION; }
        }

        public double HighestAllowedVersion
        {
            get { return HIGHEST_VERSION; }
        }

        /// <summary>
        /// Gets the start of the first session in days since 1899-12-30
        /// </summary>
        public double StartTime
        {
            get { return Valid ? (double)m_Sessions[0].Description.DateAndTime : 0; }
        }

        public string Path
        {
            get { return m_TraceInfo.Path; }
        }

        /// <summary>
        /// Gets the position of the first session's first data sector
        /// </summary>
        public long StartPosition
        {
            get { return m_Sessions.Length == 0 ? 0 : m_Sessions[0].Description.StartLocation.Position; }
        }

        public long EndPosition
        {
            get { return m_TraceInfo.Size; }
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
            get { return STR_BTR_FORMAT_NAME; }
        }

        public static string FormatDescription
        {
            get { return STR_BTR_FORMAT_DESCRIPTION; }
        }

        public static double CurrentVersion
        {
            get { return HIGHEST_VERSION; }
        }

        #endregion Properties
    }
}
