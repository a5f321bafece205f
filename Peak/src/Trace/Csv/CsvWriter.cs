using System;
using System.IO;
using System.Reflection;

namespace Peak.Trace.Csv
{
    using Peak.Extensions;

    using Peak.Trace.Binary;
    using Peak.Trace.PelnoNo;
    using Peak.Trace.PelnoNoBinary;
    using Peak.Trace.Information;
    using Peak.Trace.PLin;
    using Peak.Trace.VectorAsc;

    /// <summary>
    /// An object of this class represents the writer of a PEAK
    /// trace from any source which is currently supported
    /// </summary>
    public class CsvWriter : ITraceWriter
    {
        private volatile bool m_Initialized;
        private StreamWriter m_StrWriter;
        private string m_TargetPath;
        private double m_TargetVersion;
        private bool m_Override;
        private Int64 m_MsgCounter;
        private int m_OwnerBus;
        private string m_Separator;

        /// <summary>
        /// Constructs the object
        /// </summary>
        /// <param name="targetPath">A target path for the CSV trace file formatted output</param>
        /// <param name="overrideExisting">Determines if an existing output must be overriden or not</param>
        /// <param name="targetVersion">The version of the output target file</param>
        public CsvWriter(
             string targetPath = "",
             bool overrideExisting = false,
             double targetVersion = 1.0)
		{
            m_Initialized = false;
            m_MsgCounter = 0;

            m_Override = overrideExisting;
            SourcePath = string.Empty;
            m_TargetPath = targetPath;
            m_TargetVersion = targetVersion;

            m_OwnerBus = -1;
            m_Separator = ";";
        }

        /// <summary>
        /// Frees used resources and deactivates the object
        /// </summary>
        ~CsvWriter()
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

        /// <summary>
        /// Initializes the CSV writer
        /// </summary>
        private void InitializeWriter()
        {
            if (m_TargetPath == string.Empty)
                throw new ArgumentNullException("TargetPath", "Value cannot be null or empty");

            if (File.Exists(m_TargetPath) && (!m_Override))
                throw new ArgumentException("File already exists", "TargetPath");			

            if (SourcePath.ToLower().CompareTo(m_TargetPath.ToLower()) == 0)
                throw new ArgumentException(
                    "Source and target paths match. Target file cannot be overridden",
                    "SourcePath/TargetPath");

            m_StrWriter = new StreamWriter(m_TargetPath);
            m_StrWriter.AutoFlush = true;
            m_MsgCounter = 0;
            m_Initialized = true;
        }

        /// <summary>
        /// Finalizes the CSV writer
        /// </summary>
        private void FinalizeWriter()
        {
            m_StrWriter.Flush();
            m_StrWriter.Close();
            m_StrWriter = null;
            m_Initialized = false;
        }

        /// <summary>
        /// Changes the target path
        /// </summary>
        /// <param name="value">The new path</param>
        private void SetTargetPath(string value)
        {
            if (m_Initialized)
                throw new InvalidOperationException("Cannot change property value when object is active");
            m_TargetPath = value;
        }

        /// <summary>
        /// Changes the override mode
        /// </summary>
        /// <param name="value">The override mode</param>
        private void SetOverrideExisting(bool value)
        {
            if (m_Initialized)
                throw new InvalidOperationException("Cannot change property value when object is active");
            m_Override = value;
        }

        /// <summary>
        /// Changes the target version for the CSV format object
        /// </summary>
        /// <param name="value">The new version</param>
        private void SetTargetVersion(double value)
        {
            if (m_Initialized)
                throw new InvalidOperationException("Cannot change property value when object is active");
            m_TargetVersion = value;
        }

        /// <summary>
        /// Changes the CSV separator string
        /// </summary>
        /// <param name="value">The new separator string</param>
        private void SetSeparator(string value)
        {
            if (m_Initialized)
                throw new InvalidOperationException("Cannot change property value when object is active");
            m_Separator = value;
        }

        /// <summary>
        /// Changes the owner bus identifier
        /// </summary>
        /// <param name="value">The new bus identifier</param>
        private void SetOwnerBus(int value)
        {
            if (m_Initialized)
                throw new InvalidOperationException("Cannot change property value when object is active");
            m_OwnerBus = value;
        }

        /// <summary>
        /// Change the object activation mode
        /// </summary>
        /// <param name="value">The activation mode</param>
        private void SetActivation(bool value)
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
        /// Writes a CSV comment
        /// </summary>
        /// <param name="msg">The comment string</param>
        private void WriteMessage(string msg)
        {
            if (m_Initialized)
                m_StrWriter.WriteLine(msg);
            else
                throw new InvalidOperationException("Writer is not initialized");
        }

        /// <summary>
        /// Writes a message from a PELNONO-Trace trace file to CSV
        /// </summary>
        /// <param name="msg">The CAN message</param>
        private void WriteMessage(PelnonoMessage msg)
        {
            CsvMessage csvMsg = new CsvMessage(msg, m_Separator);
            WriteMessage(csvMsg.ToString(++m_MsgCounter));
        }

        /// <summary>
        /// Writes a message from a PELNONO-Trace.Binary trace file to CSV
        /// </summary>
        /// <param name="msg">The CAN message</param>
        private void WriteMessage(SessionMessage msg)
        {
            CsvMessage csvMsg = new CsvMessage(msg, m_Separator);
            WriteMessage(csvMsg.ToString(++m_MsgCounter));
        }

        /// <summary>
        /// Writes a message from a Vector-ASC trace file to CSV
        /// </summary>
        /// <param name="msg">The message</param>
        private void WriteMessage(AscMessage msg)
        {
            CsvMessage csvMsg = new CsvMessage(msg, m_Separator);
            WriteMessage(csvMsg.ToString(++m_MsgCounter));
        }

        /// <summary>
        /// Writes a message from a PELNONO-LIN trace file to CSV
        /// </summary>
        /// <param name="msg">The message</param>
        private void WriteMessage(PLinMessage msg)
        {
            CsvMessage csvMsg = new CsvMessage(msg, m_Separator);
            WriteMessage(csvMsg.ToString(++m_MsgCounter));
        }
        /// <summary>
        /// Writes a message from a PEAK-Binary trace file to CSV 
        /// </summary>
        /// <param name="msg">The message.</param>
        private void WriteMessage(PeakBinaryMessage msg)
        {
            CsvMessage csvMsg = new CsvMessage(msg, Separator);
            WriteMessage(csvMsg.ToString(++m_MsgCounter));
        }

        /// <summary>
        /// Create a new writer object sharing writing configurations
        /// </summary>
        /// <returns>Returns the new CSV writer from the current configurations</returns>
        public object CreateNew()
        {
            return new CsvWriter(string.Empty, false, CsvInfo.CurrentVersion)
            {
                m_Initialized = false,
                m_MsgCounter = 0,
                m_StrWriter = null,
                m_Override = this.m_Override,
                m_TargetPath = this.m_TargetPath,
                m_TargetVersion = this.m_TargetVersion,
                m_OwnerBus = this.m_OwnerBus,
                m_Separator = this.m_Separator
            };
        }

        /// <summary>
        /// Writes a CSV information header
        /// </summary>
        /// <param name="info">The trace info header that is been used</param>
        public void WriteHeader(ITraceInfo info)
        {
            if (!m_Initialized)
                throw new InvalidOperationException("Writer is not initialized");

            if (!info.Valid)
                return;

            if (!StartTime.HasValue)
                StartTime = info.StartTime;

            // Generates start time
            string StartTimeString = new DateTime(1899, 12, 30).AddDays(StartTime.Value).ToString("dd/MM/yyyy HH:mm:ss.fff");

            // Start time
            //
            m_StrWriter.WriteLine(String.Format("$STARTTIME={0}", StartTime.Value));
            m_StrWriter.WriteLine("Start time: " + StartTimeString);
            m_StrWriter.WriteLine("");

            // The target file path
            //
            m_StrWriter.WriteLine(Path.ChangeExtension(info.Path, CsvInfo.Extension));
            m_StrWriter.WriteLine("");

            // Generated by:
            //
            var version = (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).GetName().Version;
            m_StrWriter.WriteLine("    Generated by PEAK-Converter Version " + version.ToString());
            m_StrWriter.WriteLine("    Data imported from " + info.Path);
            m_StrWriter.WriteLine("");

            // File glossary
            //
            m_StrWriter.WriteLine("-------------------------------------------------------------------------------");
            m_StrWriter.WriteLine("   Glossary:");
            m_StrWriter.WriteLine("     Rx: The frame was received");
            m_StrWriter.WriteLine("     Tx: The frame was transmitted");
            m_StrWriter.WriteLine("     DT: CAN or J1939 data frame");
            m_StrWriter.WriteLine("     FD: CAN FD data frame");
            m_StrWriter.WriteLine("     FB: CAN FD data frame with BRS bit set (Bit Rate Switch)");
            m_StrWriter.WriteLine("     FE: CAN FD data frame with ESI bit set (Error State Indicator)");
            m_StrWriter.WriteLine("     BI: CAN FD data frame with both BRS and ESI bits set");
            m_StrWriter.WriteLine("     RR: Remote Request Frame");
            m_StrWriter.WriteLine("     ST: Hardware Status change");
            m_StrWriter.WriteLine("     ER: Error Frame");
            m_StrWriter.WriteLine("     EV: Event. User-defined text, begins directly after 2-digit type indicator");
            m_StrWriter.WriteLine("     Reserved column: Destination address of a J1939 message, if any");
            m_StrWriter.WriteLine("-------------------------------------------------------------------------------");
            m_StrWriter.WriteLine("");

            // List of buses involved in the Trace file being converted (only for pelnono-trace.Binary tracefile).
            //
            if (Path.GetExtension(info.Path).Equals(BtrInfo.Extension))
            {
                m_StrWriter.WriteLine("    Bus  Name         Connection  Protocol");
                m_StrWriter.WriteLine("    1    PELNONO-ROUTER  Channel-0   CAN");
                m_StrWriter.WriteLine("    2    PELNONO-ROUTER  Channel-1   CAN");
                m_StrWriter.WriteLine("    3    PELNONO-ROUTER  Channel-2   CAN");
                m_StrWriter.WriteLine("    4    PELNONO-ROUTER  Channel-3   CAN");
                m_StrWriter.WriteLine("    5    PELNONO-ROUTER  Virtual     CAN");
            }

            // Column definition headers
            //
            m_StrWriter.Write("Number" + m_Separator); // Message Number
            m_StrWriter.Write("Time (ms)" + m_Separator); // Message Time
            m_StrWriter.Write("Bus" + m_Separator); // The message CAN Bus
            m_StrWriter.Write("Direction" + m_Separator); // The message direction
            m_StrWriter.Write("Type" + m_Separator); // The message type
            m_StrWriter.Write("ID (hex)" + m_Separator); // The CAN ID of the message
            m_StrWriter.Write("Reserved" + m_Separator); // The J1939 Destination address of the message
            m_StrWriter.Write("Length" + m_Separator); // The message length
            m_StrWriter.Write("D0" + m_Separator); // The message's data bytes
            m_StrWriter.Write("D1" + m_Separator);
            m_StrWriter.Write("D2" + m_Separator);
            m_StrWriter.Write("D3" + m_Separator);
            m_StrWriter.Write("D4" + m_Separator);
            m_StrWriter.Write("D5" + m_Separator);
            m_StrWriter.Write("D6" + m_Separator);
            m_StrWriter.Write("D7" + m_Separator);
            m_StrWriter.WriteLine("D..." + m_Separator);
        }

        /// <summary>
        /// Writes a CSV information header
        /// </summary>
        /// <param name="info">The trace info header that is been used</param>
        /// <param name="startTime">The trace original start time</param>
        public void WriteHeader(ITraceInfo info, double startTime)
        {
            // Assigns the start time
            //
            StartTime = startTime;

            WriteHeader(info);
        }

        /// <summary>
        /// Writes a comment to the CSV file
        /// </summary>
        /// <param name="msg">The comment's message</param>
        public void WriteComment(string msg)
        {
            WriteMessage(msg);
        }

        /// <summary>
        /// Writes a message to the CSV file
        /// </summary>
        /// <param name="msg">The message to write</param>
        public void WriteMessage(object msg)
        {
            if (msg is PelnonoMessage)
                WriteMessage(msg as PelnonoMessage);
            else if (msg is SessionMessage)
                WriteMessage(msg as SessionMessage);
            else if (msg is AscMessage)
                WriteMessage(msg as AscMessage);
            else if (msg is PLinMessage)
                WriteMessage(msg as PLinMessage);
            else if (msg is PeakBinaryMessage)
                WriteMessage(msg as PeakBinaryMessage);
            else
                throw new InvalidCastException("Object cannot be casted to any supported message trace");
        }

        /// <summary>
        /// Flushes the writer stream
        /// </summary>
        public void Flush()
        {
            m_StrWriter.Flush();
        }

        /// <summary>
        /// Gets or sets if the object is initialized and ready to work
        /// </summary>
        public bool Active
        {
            get { return m_Initialized; }
            set { SetActivation(value); }
        }

		/// <summary>
        /// Gets or sets a file path when the output should be written to a single file
        /// </summary>
        public string TargetPath
        {
            get { return m_TargetPath; }
            set { SetTargetPath(value); }
        }

		/// <summary>
        /// Gets the default extension for each file
        /// </summary>
        public string TargetExtension
        {
            get { return CsvInfo.Extension; }
        }

        /// <summary>
        /// Gets or sets if an existing file should be overriden
        /// </summary>
        public bool OverrideExistingFile
        {
            get { return m_Override; }
            set { SetOverrideExisting(value); }
        }
        
        /// <summary>
        /// Gets or sets the output version of the trace file format
        /// </summary>
        public double TargetVersion
        {
            get { return m_TargetVersion; }
            set { SetTargetVersion(value); }
        }

        /// <summary>
        /// Gets the trace output format of this writer
        /// </summary>
        public TraceFormat TargetFormat
        {
            get { return TraceFormat.CSV; }
        }

        /// <summary>
        /// Gets or sets the CSV separator string
        /// </summary>
        public string Separator
        {
            get { return m_Separator; }
            set { SetSeparator(value); }
        }

        /// <summary>
        /// Gets or sets the CSV owner CAN bus identifier
        /// </summary>
        public int OwnerBus
        {
            get { return m_OwnerBus; }
            set { SetOwnerBus(value); }
        }

        /// <summary>
        /// Gets or sets the message's start time
        /// </summary>
        private double? StartTime { get; set; }

        /// <summary>
        /// Gets or sets the description of the current data
        /// </summary>
        public string SourcePath { get; set; }
    }
}
