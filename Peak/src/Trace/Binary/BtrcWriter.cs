using System;
using System.IO;

using Peak.Trace.Binary.Base;
using Peak.Trace.Information;
using Peak.Trace.PelnoNo;
using Peak.Trace.PelnoNoBinary;

namespace Peak.Trace.Binary
{
    #region BtrcWriter

    /// <summary>
    /// Implements a Trace Writer of the BTRC record file format (layout in BtrcInfo.cs)
    /// </summary>
    public class BtrcWriter : ITraceWriter
    {
        /// <summary>
        /// Decimal exponent of the time unit written: microseconds, as PeakBinaryMessage makes them.
        /// </summary>
        private const int TIME_UNIT_EXPONENT = -6;

        // Determines if the BTRC Writer is initialized and ready to write
        //
        private volatile Boolean m_Initialized = false;
        // The BTRC file writer
        //
        private BinaryWriter m_Writer;
        // holds the write-to-file path
        //
        private string m_TargetPath;
        // determines if an existing file will be overridden
        //
        private Boolean m_Override = false;
        // Holds the target file version
        //
        private Double m_TargetVersion;
        // Holds the bus ID the containing one or several ITraceWriter
        //
        private Int32 m_OwnerBus;

        #region Constructor/Destructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="targetPath">The target file path where to Write to</param>
        /// <param name="overrideExisting">True/False indicating if existing file could be overridden</param>
        /// <param name="targetVersion">Target trace version; only layout <see cref="BtrcInfo.CurrentVersion"/> is written</param>
        public BtrcWriter(String targetPath = "", Boolean overrideExisting = false, Double targetVersion = 1.0)
        {
            m_Initialized = false;
            m_Override = overrideExisting;
            this.SourcePath = String.Empty;
            m_TargetPath = targetPath;
            m_TargetVersion = targetVersion;
            m_OwnerBus = -1;
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~BtrcWriter()
        {
            this.Active = false;
        }

        #endregion

        #region ITraceWriter Members

        #region Methods

        /// <summary>
        /// Creates a new inactive writer with this writer's path, override flag, version and owner bus
        /// </summary>
        public Object CreateNew()
        {
            return new BtrcWriter(m_TargetPath, m_Override, m_TargetVersion) { m_OwnerBus = this.m_OwnerBus };
        }

        /// <summary>
        /// Writes the information record: layout version, time unit and start time
        /// </summary>
        /// <param name="info">Trace Information object</param>
        public void WriteHeader(ITraceInfo info)
        {
            if (StartTime == null)
                StartTime = info.StartTime;

            this.WriteRecord(new Native_RecordTrcInfo(BtrcInfo.CurrentVersion, TIME_UNIT_EXPONENT, StartTime.Value).Serialize());
        }

        /// <summary>
        /// Overrides TraceInfo object StartTime and writes the information record
        /// </summary>
        /// <param name="info">Trace Information object</param>
        /// <param name="startTime">Trace File StartTime in days expresion</param>
        public void WriteHeader(ITraceInfo info, Double startTime)
        {
            StartTime = startTime;
            this.WriteHeader(info);
        }

        /// <summary>
        /// Writes a comment as a text record
        /// </summary>
        public void WriteComment(String comment)
        {
            this.WriteRecord(new Native_RecordTextMsg(comment).Serialize());
        }

        /// <summary>
        /// Writes a trace message into the file
        /// </summary>
        /// <param name="msg">PELNONO message or session message</param>
        public void WriteMessage(Object msg)
        {
            if (msg is PelnonoMessage)
            {
                this.WriteRecord(new PeakBinaryMessage(msg as PelnonoMessage).Serialize());
                return;
            }
            if (msg is SessionMessage)
            {
                this.WriteMessage(new PelnonoMessage(msg as SessionMessage));
                return;
            }

            throw new InvalidCastException("Object cannot be casted to any supported message trace");
        }

        /// <summary>
        /// Flush all buffered data to file
        /// </summary>
        public void Flush()
        {
            m_Writer.Flush();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the start time in days as double expression
        /// </summary>
        private Nullable<Double> StartTime { get; set; }

        /// <summary>
        /// Gets or sets the activation state of the writer
        /// </summary>
        public Boolean Active
        {
            get { return m_Initialized; }
            set { this.SetActivation(value); }
        }

        /// <summary>
        /// Gets or Sets the informational path of data source
        /// </summary>
        public String SourcePath { get; set; }

        /// <summary>
        /// Gets or Sets the target file path where to write to
        /// </summary>
        public String TargetPath
        {
            get { return m_TargetPath; }
            set { this.CheckInactive(); m_TargetPath = value; }
        }

        /// <summary>
        /// Gets or Sets a value indicating if an existing file can be overridden
        /// </summary>
        public Boolean OverrideExistingFile
        {
            get { return m_Override; }
            set { this.CheckInactive(); m_Override = value; }
        }

        /// <summary>
        /// Gets or Sets the expected file version of trace data
        /// </summary>
        public Double TargetVersion
        {
            get { return m_TargetVersion; }
            set { this.CheckInactive(); m_TargetVersion = value; }
        }

        /// <summary>
        /// Gets the preferred extension from this ITraceWriter
        /// </summary>
        public String TargetExtension
        {
            get { return BtrcInfo.Extension; }
        }

        /// <summary>
        /// Gets the tracefile format supported by this writer
        /// </summary>
        public TraceFormat TargetFormat
        {
            get { return TraceFormat.BTRC; }
        }

        /// <summary>
        /// Gets or Sets the Id of the TraceConvBus owning this ITraceWriter
        /// </summary>
        public Int32 OwnerBus
        {
            get { return m_OwnerBus; }
            set { this.CheckInactive(); m_OwnerBus = value; }
        }

        #endregion

        #endregion

        #region Privates

        /// <summary>
        /// Refuses property changes while the writer is active
        /// </summary>
        private void CheckInactive()
        {
            if (m_Initialized)
                throw new InvalidOperationException("Cannot change property value when object is active");
        }

        /// <summary>
        /// Opens or closes the target file when the activation state changes
        /// </summary>
        /// <param name="value">T/F activating/deactivating this BTRC Writer</param>
        private void SetActivation(Boolean value)
        {
            if (m_Initialized ^ value)
            {
                if (value)
                    InitializeWriter();
                else
                    FinalizeWriter();
            }
        }

        /// <summary>
        /// Initializes the BTRC file writing
        /// </summary>
        private void InitializeWriter()
        {
            // Is missing the target file path ?
            //
            if (m_TargetPath == String.Empty)
                throw new ArgumentNullException("Value cannot be null or empty", "TargetPath");

            // Does the target file exist and override is not set ?
            //
            if (File.Exists(m_TargetPath) && !m_Override)
                throw new ArgumentException("File already exists", "TargetPath");

            if (this.SourcePath.ToLower().CompareTo(m_TargetPath.ToLower()) == 0)
                throw new ArgumentException("Source and target paths match. Target file cannot be overridden", "SourcePath/TargetPath");

            m_Writer = new BinaryWriter(File.Create(m_TargetPath));

            m_Initialized = true;
        }

        /// <summary>
        /// Finalizes the BTRC file writing
        /// </summary>
        private void FinalizeWriter()
        {
            m_Writer.Flush();
            m_Writer.Close();
            m_Writer = null;

            m_Initialized = false;
        }

        /// <summary>
        /// Writes a serialized record; first fills the rest of the block with zeros if the record does not fit in it
        /// </summary>
        /// <param name="record">Raw bytes of the record</param>
        private void WriteRecord(byte[] record)
        {
            if (!m_Initialized)
                throw new InvalidOperationException("Writer is not initialized");

            long free = BtrcInfo.BLOCK_SIZE - m_Writer.BaseStream.Position % BtrcInfo.BLOCK_SIZE;
            if (record.Length > free)
                m_Writer.Write(new byte[free]);

            m_Writer.Write(record);
        }

        #endregion
    }

    #endregion
}
