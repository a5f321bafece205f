using System;
using System.IO;
using System.Globalization;

using Peak.Trace.Binary;
using Peak.Trace.Information;
using Peak.Trace.PelnoNo;
using Peak.Trace.PelnoNoBinary;
using Peak.Trace.PLin;

namespace Peak.Trace.VectorAsc
{
    public class AscWriter : ITraceWriter
    {
        #region Members
        
        private volatile bool m_Initialized;
        private StreamWriter m_Writer;
        private string m_TargetPath;
        private bool m_Override;
        private double m_TargetVersion;
        private int m_OwnerBus;

        #endregion

        #region Constructor and destructor

        /// <summary>
        /// Initializes a new instance of the <see cref="Peak.Trace.VectorAsc.AscWriter"/> class.
        /// </summary>
        /// <param name="targetPath">The target path for the target file.</param>
        /// <param name="overrideExisting">
        /// If true, any existing file in the target path will be overrided;
        /// false, otherwise.
        /// </param>
        /// <param name="targetVersion">The target version of the new file being created.</param>
        public AscWriter(string targetPath = "", bool overrideExisting = false, double targetVersion = 7.0)
        {
            m_Initialized = false;
            m_Override = overrideExisting;
            m_TargetPath = targetPath;
            m_TargetVersion = targetVersion;
            m_Writer = null;
            m_OwnerBus = -1;
            this.CanFdChannel = false;
            this.SourcePath = string.Empty;
        }

        ~AscWriter()
        {
            // The file stream may have been finalized first and has then closed the file itself.
            try
            {
                Active = false;
            }
            catch (ObjectDisposedException)
            {
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Initializes the output or destination object (where the converted file will be written).
        /// </summary>
        private void InitializeWriter()
        {
            if (m_TargetPath == string.Empty)
                throw new ArgumentNullException("TargetPath", "Value cannot be null or empty");

            if (File.Exists(m_TargetPath) && !m_Override)
                throw new ArgumentException("File already exists", "TargetPath");

            if (this.SourcePath.ToLower().CompareTo(m_TargetPath.ToLower()) == 0)
                throw new ArgumentException("Source and target paths match. Target file cannot be overridden", "SourcePath/TargetPath");

            m_Writer = new StreamWriter(m_TargetPath);
            m_Writer.AutoFlush = true;
            m_Initialized = true;
        }

        /// <summary>
        /// Finilizes this writer
        /// </summary>
        private void FinalizeWriter()
        {
            m_Writer.Flush();
            m_Writer.Close();
            m_Writer = null;
            m_Initialized = false;
        }

        /// <summary>
        /// Sets the target path.
        /// </summary>
        /// <param name="value">Target path value</param>
        private void SetTargetPath(string value)
        {
            if (this.m_Initialized)
                throw new InvalidOperationException("Cannot change property value when object is active");

            this.m_TargetPath = value;
        }

        /// <summary>
        /// Sets the value that indicates if any existing file will be overwrited.
        /// </summary>
        /// <param name="value">Value if any existing file will be overwrited</param>
        private void SetOverrideExisting(bool value)
        {
            if (this.m_Initialized)
                throw new InvalidOperationException("Cannot change property value when object is active");

            this.m_Override = value;
        }

        /// <summary>
        /// Sets the target version.
        /// </summary>
        /// <param name="value">Target version value</param>
        private void SetTargetVersion(double value)
        {
            if (this.m_Initialized)
                throw new InvalidOperationException("Cannot change property value when object is active");

            m_TargetVersion = value;
        }

        private void SetActivation(bool value)
        {
            if (m_Initialized ^ value)
            {
                if (value)
                    this.InitializeWriter();
                else
                    this.FinalizeWriter();
            }
        }

        private void SetOwnerBus(int value)
        {
            if (this.m_Initialized)
                throw new InvalidOperationException("Cannot change property value when object is active");

            this.m_OwnerBus = value;
        } 

        /// <summary>
        /// Writes the designated message to a file.
        /// </summary>
        /// <param name="msg">Message to be written</param>
        private void WriteMessage(String msg)
        {
            if (m_Initialized)
            {
                if (msg != string.Empty)
                    m_Writer.WriteLine(msg);
            }
            else
                throw new InvalidOperationException("Writer is not initialized");
        }

        /// <summary>
        /// Writes the designated message to a file.
        /// </summary>
        /// <param name="msg">Message to be written</param>
        public void WriteMessage(PelnonoMessage msg)
        {
            this.WriteMessage(new AscMessage(msg, this.CanFdChannel).ToString());
        }

        /// <summary>
        /// Writes the designated message to a file.
        /// </summary>
        /// <param name="msg">Message to be written</param>
        public void WriteMessage(SessionMessage msg)
        {
            this.WriteMessage(new AscMessage(msg).ToString());
        }

        /// <summary>
        /// Writes the designated message to a file.
        /// </summary>
        /// <param name="msg">Message to be written</param>
        public void WriteMessage(PLinMessage msg)
        {
            WriteMessage(new AscMessage(msg).ToString());
        }

        /// <summary>
        /// Writes the designated message to a file.
        /// </summary>
        /// <param name="msg">Messages to be written</param>
        public void WriteMessage(PeakBinaryMessage msg)
        {
            this.WriteMessage(new AscMessage(msg, this.CanFdChannel).ToString());
        }
        #endregion

        #region ITraceWriter Members

        /// <summary>
        /// Creates a new object that is a copy of the current instance of 
        /// AscWriter class as a new instance of ITraceWriter
        /// </summary>
        /// <returns>A new object that is a copy of this instance</returns>
        public object CreateNew()
        {
            AscWriter copy = new AscWriter();

            copy.m_Initialized = false;
            copy.m_Writer = null;
            copy.m_Override = this.m_Override;
            copy.m_TargetPath = this.m_TargetPath;
            copy.m_TargetVersion = this.m_TargetVersion;
            copy.m_OwnerBus = this.m_OwnerBus;

            return copy;
        }

        /// <summary>
        /// Writes the designated header to a file.
        /// </summary>
        /// <param name="info">Information about source trace file.</param>
        public void WriteHeader(ITraceInfo info)
        {
            TraceFileInfo sourceInfo = new TraceFileInfo(info.Path);

            if (!info.Valid)
                return;

            if (!m_Initialized)
                throw new InvalidOperationException("Writer is not initialized");

            if (this.StartTime == null)
                this.StartTime = info.StartTime;

            // Source trace timestamps are in absolute format
            DateTime dtBase = new DateTime(1899, 12, 30);
            dtBase = dtBase.AddDays(this.StartTime.Value);

            CultureInfo ciEnglish = new CultureInfo("en-US");

            this.CanFdChannel = sourceInfo.Format == TraceFormat.TRC && info.Version >= 2.0 || 
                                sourceInfo.Format == TraceFormat.BTRC;

            this.m_Writer.WriteLine(string.Format(ciEnglish, "date {0:ddd MMM dd " + CultureInfo.CurrentCulture.DateTimeFormat.LongTimePattern + " yyyy}", dtBase));
            this.m_Writer.WriteLine("base hex  timestamps absolute"); // Strandard Options
            this.m_Writer.WriteLine("no internal events logged");
            if (this.CanFdChannel)
                this.m_Writer.WriteLine("// version 8.1.0");
            else
                this.m_Writer.WriteLine("// version 7.0.0");
        }

        /// <summary>
        /// Writes the designated header to a file.
        /// </summary>
        /// <param name="info">Information about source trace file.</param>
        /// <param name="startTime">
        /// Tracing start time, as timestamp in days since 1899-december-30.<para>
        /// Because this value can be calculated once the file's header is written,
        /// this should be the tracing-start-time that usually is on the file name.</para>
        /// </param>
        public void WriteHeader(ITraceInfo info, double startTime)
        {
            this.StartTime = startTime;
            this.WriteHeader(info);
        }
        
        /// <summary>
        /// Writes the designated comment to a file.
        /// </summary>
        /// <param name="comment">Text to be written.</param>
        public void WriteComment(string comment)
        {
            if (!comment.StartsWith("// "))
                comment = comment.Insert(0, "// ");

            if (m_Initialized)
                m_Writer.WriteLine(comment);
            else
                throw new InvalidOperationException("Writer is not initialized");
        }

        /// <summary>
        /// Writes the designated message to a file.
        /// </summary>
        /// <param name="msg">Message to be written</param>
        public void WriteMessage(object msg)
        {
            if (msg is PelnonoMessage)
                WriteMessage(msg as PelnonoMessage);
            else
                if (msg is SessionMessage)
                    WriteMessage(msg as SessionMessage);
                else
                    if (msg is PLinMessage)
                        WriteMessage(msg as PLinMessage);
                    else
                        if (msg is PeakBinaryMessage)
                            WriteMessage(msg as PeakBinaryMessage);
                        else
                            throw new InvalidCastException("Object cannot be casted to any supported message trace");
        }

        /// <summary>
        /// Writes all buffered data to the underlying file.
        /// </summary>
        public void Flush()
        {
            m_Writer.Flush();
        }

        #endregion

        #region Properties

        private double? StartTime { get; set; }

        /// <summary>
        /// Gets/sets the activation state of the writer
        /// </summary>
        public bool Active
        {
            get { return m_Initialized; }
            set { this.SetActivation(value); }
        }

        /// <summary>
        /// Gets or sets the path where the target file will be created.
        /// </summary>
        public string TargetPath
        {
            set { this.SetTargetPath(value); }
            get { return m_TargetPath; }
        }

        public double TargetVersion
        {
            set { this.SetTargetVersion(value); }
            get { return m_TargetVersion; }
        }

        /// <summary>
        /// Gets the typical file extension on which this trace will be created.
        /// </summary>
        public string TargetExtension { get { return AscInfo.Extension; } }

        /// <summary>
        /// Gets the type of trace format on which this trace will be created.
        /// </summary>
        public TraceFormat TargetFormat { get { return TraceFormat.ASC; } }

        public bool OverrideExistingFile
        {
            get { return m_Override; }
            set { this.SetOverrideExisting(value); }
        }

        public int OwnerBus
        {
            get { return m_OwnerBus; }
            set { this.SetOwnerBus(value); }
        }

        public bool CanFdChannel { get; private set; }

        public string SourcePath { get; set; }
        #endregion
    }
}
