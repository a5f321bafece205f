/*
 * Streams bus messages into a sector-based binary trace. Setting Active to true validates the
 * paths, creates the target file and skips the first sector. WriteHeader then writes the 16-entry
 * session table at offset 0. Each message is packed as a MsgEntry into an in-memory sector that is
 * written out every 25 records. The session table and the current sector are shared by the header
 * and message paths, since every new sector is stamped with the date and time of session 0.
 * Callers must activate first, write the header, then the messages, and finally set Active to
 * false, which writes the last sector and closes the file.
 */
using System;
using System.IO;
using Peak.Trace.Binary;
using Peak.Trace.Information;
using Peak.Trace.PelnoNo;
using Peak.Trace.PelnoNoBinary.Base;

namespace Peak.Trace.PelnoNoBinary
{
    public class BtrSessionWriter : ITraceWriter
    {
        /// <summary>
        /// Days since 1899-12-30, cached by the first WriteHeader call so later header writes reuse
        /// it unless the two-argument overload replaces it.
        /// </summary>
        private double? StartTime { get; set; }

        #region Attributes

        /// <summary>
        /// Set between a successful InitializeWriter and FinalizeWriter; the property setters
        /// refuse changes while it is true.
        /// </summary>
        private volatile bool m_Initialized;

        private BinaryWriter m_Writer;

        private string m_SourcePath;
        private string m_TargetPath;
        private bool m_Override;
        private double m_TargetVersion;
        private int m_OwnerBus;

        /// <summary>
        /// Written as one block at offset 0; only entry 0 is ever filled, and the rest stay default
        /// with start sector 0.
        /// </summary>
        private SessionDescriptor[] m_SessionTable;

        /// <summary>
        /// Sector being filled in memory; m_CurrentIndex is its next free record slot, 0 to 24.
        /// </summary>
        private DataSector m_CurrentSector;
        private int m_CurrentIndex;

        #endregion Attributes

        #region Initialization / Finalization

        /// <summary>
        /// Parameter constructor
        /// </summary>
        /// <param name="targetPath">Path to the converted trace file</param>
        /// <param name="overrideExisting">Allows an existing target file to be overridden</param>
        public BtrSessionWriter(string targetPath = "", bool overrideExisting = false, double targetVersion = 3)
        {
            m_OwnerBus = -1;
            m_Initialized = false;
            m_Override = overrideExisting;
            m_SourcePath = "";
            m_TargetPath = targetPath;
            m_TargetVersion = targetVersion;

            m_SessionTable = new SessionDescriptor[16];
            m_CurrentSector = new DataSector();
            m_CurrentSector.InitializeForWrite();
            m_CurrentIndex = 0;
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~BtrSessionWriter()
        {
            // Goes through SetActivation, so the file is only written and closed here if the
            // writer is still active.
            Active = false;
        }

        private void InitializeWriter()
        {
            if (m_TargetPath == string.Empty)
                throw new ArgumentNullException("TargetPath", "Value cannot be null or empty");

            // File.Create below truncates an existing file, so an existing file is replaced only
            // when m_Override is set.
            if (File.Exists(m_TargetPath) && !m_Override)
                throw new ArgumentException("File already exists", "TargetPath");

            // The case-insensitive match keeps the writer from truncating the file being
            // converted.
            if (m_SourcePath.ToLower().CompareTo(m_TargetPath.ToLower()) == 0)
                throw new ArgumentException("Source and target paths match. Target file cannot be overridden", "SourcePath/TargetPath");

            m_Writer = new BinaryWriter(File.Create(m_TargetPath));
            // Skips sector 0 so message sectors start at sector 1, the StartLocation that
            // WriteHeader records; the session table is written into the skipped area later.
            m_Writer.Seek(DataSector.Size, SeekOrigin.Begin);
            PrepareAllocationTable();

            m_Initialized = true;
        }

        private void PrepareAllocationTable()
        {
            m_SessionTable = new SessionDescriptor[16];
        }

        private void FinalizeWriter()
        {
            // Writes the current sector whatever its fill, even with no record added since the
            // last flush, so records buffered after the last full sector reach the file.
            FlushSector();
            m_Writer.Flush();
            m_Writer.Close();
            m_Writer = null;

            m_Initialized = false;
        }

        public object CreateNew()
        {
            // The copy keeps the target path, override flag and version, starts inactive, and
            // takes neither SourcePath, OwnerBus nor a cached StartTime.
            return (new BtrSessionWriter()
            {
                m_Initialized = false,
                m_Writer = null,
                m_Override = this.m_Override,
                m_TargetPath = this.m_TargetPath,
                m_TargetVersion = this.m_TargetVersion
            });
        }

        #endregion Initialization / Finalization

        #region Set/Get property values

        private void SetTargetPath(string value)
        {
            if (m_Initialized)
                throw new InvalidOperationException("Cannot change property value when object is active");

            m_TargetPath = value;
        }

        private void SetOverrideExisting(bool value)
        {
            if (m_Initialized)
                throw new InvalidOperationException("Cannot change property value when object is active");

            m_Override = value;
        }

        private void SetTargetVersion(double value)
        {
            if (m_Initialized)
                throw new InvalidOperationException("Cannot change property value when object is active");

            m_TargetVersion = value;
        }

        private void SetActivation(bool value)
        {
            // XOR makes assigning the current state again a no-op; only a change opens or closes
            // the file.
            if (m_Initialized ^ value)
            {
                if (value) InitializeWriter();
                else FinalizeWriter();
            }
        }

        private void SetOwnerBus(int value)
        {
            if (m_Initialized)
                throw new InvalidOperationException("Cannot change property value when object is active");

            m_OwnerBus = value;
        }

        #endregion Set/Get property values

        #region Data Writting Interface

        private void FlushSector()
        {
            m_CurrentIndex = 0;
            // The sector is written as raw bytes, then reset and stamped with session 0's date and
            // time so every data sector carries it.
            m_Writer.Write(m_CurrentSector.Bytes);
            m_CurrentSector.InitializeForWrite();
            m_CurrentSector.DateTimeOfRun = m_SessionTable[0].DateAndTime;
        }

        private void WriteMessage(MsgEntry msg)
        {
            m_CurrentSector[m_CurrentIndex++] = msg;

            // The 25th record fills slots 0 to 24 and triggers the flush, so the index is back to
            // 0 whenever this method returns.
            if (m_CurrentIndex == DataSector.MESSAGES_BLOCK_COUNT)
                FlushSector();
        }

        private void WriteMessage(PelnonoMessage msg)
        {
            // Messages longer than eight bytes or of unknown type are dropped without error,
            // because a MsgEntry holds at most eight data bytes.
            if ((msg.Length > 8) || (msg.Type == MessageType.Unknown))
                return;

            WriteMessage(new MsgEntry(msg));
        }

        #endregion Data Writting Interface

        #region ITraceWriter

        public void WriteHeader(Information.ITraceInfo info)
        {
            if (StartTime == null)
                StartTime = info.StartTime;

            DateTime sessionStart = new DateTime(1899, 12, 30);
            // StartTime counts days from 1899-12-30; for example, 1.5 gives 1899-12-31 12:00.
            sessionStart = sessionStart.AddDays((double)StartTime);

            TimeSpan sinceYearOne = TimeSpan.FromTicks(sessionStart.Ticks);
            // Ticks are 100 ns units from 0001-01-01, so this is that instant in microseconds
            // since year 1; SessionTimestamp splits the 64-bit value into two halves.
            ulong offsetIn_uS = Convert.ToUInt64(sinceYearOne.TotalMilliseconds * 1000);

            SessionDescriptor header = new SessionDescriptor();
            // Each setter creates the seven-byte data array if it is missing; new Version() stores
            // firmware 0.0.
            header.Information = new SessionInfo()
            {
                TraceVersion = Convert.ToByte(m_TargetVersion),
                Kind = SessionKind.Data,
                FirmwareVersion = new Version(),
                LinkSector = 0,
            };

            header.DateAndTime = new SessionDateTime(sessionStart);

            header.Timestamp = new SessionTimestamp()
            {
                Microsecond64 = offsetIn_uS,
            };
            // Sector 1 matches the seek past sector 0 in InitializeWriter.
            header.StartLocation = new SessionLocation()
            {
                Sector = 1
            };

            m_SessionTable[0] = header;
            // Needs Active to be true, since m_Writer is null otherwise. Each descriptor marshals
            // to 32 bytes, so the 16 entries take 512 bytes, and the stream is left right after
            // them, where the next sector write lands.
            m_Writer.Seek(0, SeekOrigin.Begin);
            foreach (SessionDescriptor descriptor in m_SessionTable)
                m_Writer.Write(descriptor.Bytes);

            // The first sector, created in the constructor, gets the same stamp that FlushSector
            // gives every later one.
            m_CurrentSector.DateTimeOfRun = header.DateAndTime;
        }

        public void WriteHeader(Information.ITraceInfo info, double startTime)
        {
            StartTime = startTime;
            WriteHeader(info);
        }

        /// <summary>
        /// Comments are discarded; nothing is written.
        /// </summary>
        public void WriteComment(string msg)
        {
        }

        public void WriteMessage(object msg)
        {
            if (msg is PelnonoMessage)
            {
                WriteMessage(msg as PelnonoMessage);
                return;
            }
            if (msg is PeakBinaryMessage)
            {
                WriteMessage(new PelnonoMessage(msg as PeakBinaryMessage));
                return;
            }

            // Anything that is not a PelnonoMessage or PeakBinaryMessage, null included, ends here.
            throw (new InvalidCastException("Object cannot be casted to any supported message trace"));
        }

        public void Flush()
        {
            // Only the stream is flushed; records in the partly filled sector stay in memory until
            // it fills or the writer is deactivated.
            m_Writer.Flush();
        }

        #endregion ITraceWriter

        #region Properties

        public bool Active
        {
            set { SetActivation(value); }
            get { return m_Initialized; }
        }

        public string TargetPath
        {
            set { SetTargetPath(value); }
            get { return m_TargetPath; }
        }
        public string TargetExtension
        {
            get { return BtrInfo.Extension; }
        }

        public double TargetVersion
        {
            set { SetTargetVersion(value); }
            get { return m_TargetVersion; }
        }
        public TraceFormat TargetFormat
        {
            get { return TraceFormat.BTR; }
        }

        public bool OverrideExistingFile
        {
            set { SetOverrideExisting(value); }
            get { return (m_Override); }
        }

        public int OwnerBus
        {
            set { SetOwnerBus(value); }
            get { return (m_OwnerBus); }
        }

        public string SourcePath
        {
            get { return m_SourcePath; }
            set { m_SourcePath = value; }
        }
        #endregion Properties
    }
}
