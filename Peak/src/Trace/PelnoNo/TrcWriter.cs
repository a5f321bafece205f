using System;
using System.IO;
using System.Reflection;

using Peak.Trace.Information;
using Peak.Trace.Binary;
using Peak.Trace.PelnoNoBinary;
using Peak.Trace.VectorAsc;

namespace Peak.Trace.PelnoNo
{
    #region TrcWriter

    /// <summary>
    /// Implements a Trace Writer of PELNONO-Trace .trc file format
    /// </summary>
    public class TrcWriter : ITraceWriter
    {
        // Determines if the TRC Writer is initialized and ready to write
        //
        private volatile Boolean m_Initialized = false;
        // The TRC file writer
        //
        private StreamWriter m_Writer;
        // holds the write-to-file path
        //
        private string m_TargetPath;
        // determines if an existing file will be overridden
        //
        private Boolean m_Override = false;
        // hold the number of messages processed
        //
        private Int64 m_MsgCounter = 0;
        // Holds the target file version
        //
        private Double m_TargetVersion;
		// Holds the bus ID the containing one or several ITraceWriter
		//
		private Int32 m_OwnerBus;
        // hold the TRC columns to be written
        //
        private TrcInfo.TraceColumn m_Columns;

        #region ITraceWriter Members

        #region Propierties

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
			set { this.SetActivation( value ); }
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
            set { this.SetTargetPath( value ); }
        }

        /// <summary>
        /// Gets or Sets a value indicating if an existing file can be overridden
        /// </summary>
        public Boolean OverrideExistingFile
        {
            get { return m_Override; }
            set { this.SetOverrideExisting( value ); }
        }


        /// <summary>
        /// Gets or Sets the expected file version of trace data
        /// </summary>
        public Double TargetVersion
        {
            get { return m_TargetVersion; }
            set { this.SetTargetVersion( value ); }
        }

        /// <summary>
        /// Gets the preferred extension from this ITraceWriter
        /// </summary>
        public String TargetExtension
        {
            get { return TrcInfo.Extension; }
        }

        /// <summary>
        /// Gets the tracefile format supported by this writer
        /// </summary>
        public TraceFormat TargetFormat
        {
            get { return TraceFormat.TRC; }
        }

		/// <summary>
		/// Gets or Sets the Id of the TraceConvBus owning this ITraceWriter
		/// </summary>
		public Int32 OwnerBus
		{
			get { return m_OwnerBus; }
			set { this.SetOwnerBus( value ); }
		}

        #endregion

        #region Methods

        /// <summary>
        /// Creates a new instance object of this ITraceWriter, based on the
        /// original instance's configuration data
        /// </summary>
        /// <returns>new intace object</returns>
        public Object CreateNew()
        {
            TrcWriter dest = new TrcWriter();

            dest.m_Initialized = false;
            dest.m_MsgCounter = 0;
            dest.m_Writer = null;

            dest.m_Override = this.m_Override;
            dest.m_TargetPath = this.m_TargetPath;
            dest.m_TargetVersion = this.m_TargetVersion;
			dest.m_OwnerBus = this.m_OwnerBus;

            return dest;
        }

        /// <summary>
        /// Writes a header from the given trace information object
        /// </summary>
        /// <param name="info">Trace Information object</param>
        public void WriteHeader(ITraceInfo info)
        {
            if (!m_Initialized)
                throw new InvalidOperationException("Writer is not initialized");

            if (!info.Valid)
                return;

            if (StartTime == null)
                StartTime = info.StartTime;

            switch (TargetVersion.ToString("F01"))
            {
                case "1.0":
                    this.WriteHeader10(info);
                    break;
                case "1.1":
                    this.WriteHeader11(info);
                    break;
                case "1.2":
                    this.WriteHeader12(info);
                    break;
                case "1.3":
                    this.WriteHeader13(info);
                    break;
				case "2.0":
                    m_Columns = TrcInfo.TraceColumn.d | TrcInfo.TraceColumn.D | TrcInfo.TraceColumn.I |
                                TrcInfo.TraceColumn.l | TrcInfo.TraceColumn.N | TrcInfo.TraceColumn.O |
                                TrcInfo.TraceColumn.T;
					this.WriteHeader20( info );
                    break;
				case "2.1":
                    m_Columns = TrcInfo.TraceColumn.B | TrcInfo.TraceColumn.d | TrcInfo.TraceColumn.D | TrcInfo.TraceColumn.I |
                                TrcInfo.TraceColumn.L | TrcInfo.TraceColumn.N | TrcInfo.TraceColumn.O | TrcInfo.TraceColumn.R |
                                TrcInfo.TraceColumn.T;
					this.WriteHeader21( info );
					break;
			}
        }

        /// <summary>
        /// Overrides TraceInfo object StartTime and writes a header from the given trace 
        /// information object
        /// </summary>
        /// <param name="info">Trace Information object</param>
        /// <param name="startTime">Trace File StartTime in days expresion</param>
        public void WriteHeader(ITraceInfo info, Double startTime)
        {
            StartTime = startTime;
            this.WriteHeader(info);
        }

        /// <summary>
        /// Writes a header following to a selection of columns to be written from 
        /// the given trace information object
        /// </summary>
        /// <param name="info">Trace Information object</param>
        /// <param name="columns">Trace File Columns to be written</param>
        public void WriteHeader(ITraceInfo info, TrcInfo.TraceColumn columns)
        {
            m_Columns = columns;

            this.WriteHeader(info);
        }

		/// <summary>
        /// Writes a comment in trace file
        /// </summary>
        /// <param name="comment">Comment (a leading ";" is added when missing)</param>
        public void WriteComment(String comment)
        {
            if ( !comment.StartsWith(";"))
                comment = comment.Insert(0, ";");

            if (m_Initialized)
                m_Writer.WriteLine(comment);
            else
                throw new InvalidOperationException("Writer is not initialized");
        }

        /// <summary>
        /// Writes a trace message into the file
        /// </summary>
        /// <param name="msg">message to write</param>
        public void WriteMessage(Object msg)
        {
            // Message is Binary
            //
            if (msg is PeakBinaryMessage)
            {
                this.WriteMessage(msg as PeakBinaryMessage);

                return;
            }
            // Message is TRC
            //
            if (msg is PelnonoMessage)
            {
                this.WriteMessage(msg as PelnonoMessage);

                return;
            }
            // Message is PELNONO-View
            //
            if (msg is SessionMessage)
            {
                this.WriteMessage(msg as SessionMessage);

                return;
            }
            // Message is ASC
            //
            if (msg is AscMessage)
            {
                this.WriteMessage(msg as AscMessage);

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

        #endregion

        #region Constructor/Destructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="targetPath">The target file path where to Write to</param>
        /// <param name="overrideExisting">True/False indicating if existing file could be overridden</param>
        /// <param name="targetVersion">Target trace version dataformat</param>
        public TrcWriter(String targetPath = "", Boolean overrideExisting = false,
                         Double targetVersion = 2.1)
        {
            m_Initialized = false;
            m_MsgCounter = 0;

			m_Override = overrideExisting;
			this.SourcePath = String.Empty;
			m_TargetPath = targetPath;
            m_TargetVersion = targetVersion;
			m_OwnerBus = -1;

            m_Columns = TrcInfo.TraceColumn.None;
        }

        /// <summary>
        /// Destructor 
        /// </summary>
        ~TrcWriter()
        {
            // The file stream may have been finalized first and has then closed the file itself.
            try
            {
                this.Active = false;
            }
            catch (ObjectDisposedException)
            {
            }
        }

        #endregion

        #region Privates

        /// <summary>
        /// Provides an ordered list of columns to be written  
        /// into the file
        /// </summary>
        /// <param name="columns">Columns to be writen</param>
        /// <returns>Ordered string</returns>
        private String GetOrderedColumns(TrcInfo.TraceColumn columns)
        {
            String strResult = String.Empty;

            if ((columns & TrcInfo.TraceColumn.N) == TrcInfo.TraceColumn.N)
                strResult += TrcInfo.TraceColumn.N.ToString() + ",";

            if ((columns & TrcInfo.TraceColumn.O) == TrcInfo.TraceColumn.O)
                strResult += TrcInfo.TraceColumn.O.ToString() + ",";

            if ((columns & TrcInfo.TraceColumn.B) == TrcInfo.TraceColumn.B)
                strResult += TrcInfo.TraceColumn.B.ToString() + ",";

            if ((columns & TrcInfo.TraceColumn.T) == TrcInfo.TraceColumn.T)
                strResult += TrcInfo.TraceColumn.T.ToString() + ",";

            if ((columns & TrcInfo.TraceColumn.I) == TrcInfo.TraceColumn.I)
                strResult += TrcInfo.TraceColumn.I.ToString() + ",";

            if ((columns & TrcInfo.TraceColumn.d) == TrcInfo.TraceColumn.d)
                strResult += TrcInfo.TraceColumn.d.ToString() + ",";

            if ((columns & TrcInfo.TraceColumn.R) == TrcInfo.TraceColumn.R)
                strResult += TrcInfo.TraceColumn.R.ToString() + ",";

            if ((columns & TrcInfo.TraceColumn.l) == TrcInfo.TraceColumn.l)
                strResult += TrcInfo.TraceColumn.l.ToString() + ",";

            if ((columns & TrcInfo.TraceColumn.L) == TrcInfo.TraceColumn.L)
                strResult += TrcInfo.TraceColumn.L.ToString() + ",";

            if ((columns & TrcInfo.TraceColumn.D) == TrcInfo.TraceColumn.D)
                strResult += TrcInfo.TraceColumn.D.ToString() + ",";

            return strResult.TrimEnd(',');
        }

        /// <summary>
        /// Gets/ Sets the target file path where to write
        /// </summary>
        /// <param name="value">The target file path where to write to</param>
        private void SetTargetPath(String value)
        {
            if (m_Initialized)
                throw new InvalidOperationException("Cannot change property value when object is active");

            m_TargetPath = value;
        }

        /// <summary>
        /// Gets/ Sets a value indicating if an existing file can be overrided
        /// </summary>
        /// <param name="value">True/False indicating if existing file could be overridden</param>
        private void SetOverrideExisting(Boolean value)
        {
            if (m_Initialized)
                throw new InvalidOperationException("Cannot change property value when object is active");

            m_Override = value;
        }

        /// <summary>
        /// Gets/ Sets the expected file version of trace data
        /// </summary>
        /// <param name="value">Target trace version dataformat</param>
        private void SetTargetVersion(Double value)
        {
            if (m_Initialized)
                throw new InvalidOperationException("Cannot change property value when object is active");

            m_TargetVersion = value;
        }

		/// <summary>
		/// Gets/ Sets the ID of the Bus holding this writer
		/// </summary>
		/// <param name="value">ID of the owner Bus</param>
		private void SetOwnerBus( Int32 value )
		{
			if (m_Initialized)
				throw new InvalidOperationException( "Cannot change property value when object is active" );

			m_OwnerBus = value;
		}

		/// <summary>
		/// Gets/Set the activation state of this TRC Writer
		/// </summary>
		/// <param name="value">T/F activating/deactivating this TRC Writer</param>
		private void SetActivation( Boolean value )
		{
			// Active state must be changes ?
			//
			if (m_Initialized ^ value)
			{
				if (value)
					InitializeWriter();
				else
					FinalizeWriter();
			}
		}

        /// <summary>
        /// Initializes the TRC file writing
        /// </summary>
        private void InitializeWriter()
        {
            // Is missing the target file path ?
            //
            if (m_TargetPath == String.Empty)
                throw new ArgumentNullException("TargetPath", "Value cannot be null or empty");

            // Does the target file exist and override is not set ?
            //            
            if (File.Exists(m_TargetPath) && !m_Override)
                throw new ArgumentException("File already exists", "TargetPath");

            if (this.SourcePath.ToLower().CompareTo(m_TargetPath.ToLower()) == 0)
                throw new ArgumentException("Source and target paths match. Target file cannot be overridden", "SourcePath/TargetPath");

            m_Writer = new StreamWriter(m_TargetPath);
            m_Writer.AutoFlush = true;
            m_MsgCounter = 0;

            m_Initialized = true;
        }

        /// <summary>
        /// Finalizes the TRC file writing
        /// </summary>
        private void FinalizeWriter()
        {
            m_Writer.Flush();
            m_Writer.Close();
            m_Writer = null;

            m_Initialized = false;
        }

        /// <summary>
        /// Writes a message description as text on the writer
        /// </summary>
        /// <param name="msg">String</param>
		private void WriteMessage(String msg)
		{
            // ignore empty messages
            //
            if (msg == String.Empty)
                return;

            // Writer is initialized ?
            //
			if (m_Initialized)
				m_Writer.WriteLine(msg);
			else
				throw new InvalidOperationException("Writer is not initialized");
		}

        /// <summary>
        /// Writes the header of a 1.0 TRC session File file
        /// </summary>
        /// <param name="info">trace information object</param>
        private void WriteHeader10(ITraceInfo info)
        {
			// PELNONO-View v2.1.4.214
			//
            DateTime startTime = new DateTime(1899, 12, 30);
            startTime = startTime.AddDays(StartTime.Value);

            m_Writer.WriteLine(";##########################################################################");
            m_Writer.WriteLine(";   " + TargetPath);
            m_Writer.WriteLine(";");
            m_Writer.WriteLine(";    CAN activities imported from " + info.Path);
            m_Writer.WriteLine(String.Format(";    Start time: {0:dd.MM.yyyy HH:mm:ss}.{1:D3}", startTime, startTime.Millisecond));
            m_Writer.WriteLine(";    PELNONO-Net: N/A");
            m_Writer.WriteLine(";    Generated by PEAK-Converter Version " + (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).GetName().Version.ToString());
            m_Writer.WriteLine(";");
            m_Writer.WriteLine(";    Columns description:");
            m_Writer.WriteLine(";    ~~~~~~~~~~~~~~~~~~~~~");
            m_Writer.WriteLine(";    +-current number in actual sample");
            m_Writer.WriteLine(";    |       +time offset of message (ms)");
            m_Writer.WriteLine(";    |       |         +ID of message (hex)");
            m_Writer.WriteLine(";    |       |         |     +data length code");
            m_Writer.WriteLine(";    |       |         |     |   +data bytes (hex) ...");
            m_Writer.WriteLine(";    |       |         |     |   |");
            m_Writer.WriteLine(";----+-   ---+---  ----+---  +  -+ -- -- ...");
        }

        /// <summary>
        /// Writes the header of a 1.1 TRC session file
        /// </summary>
        /// <param name="info">trace information object</param>
        private void WriteHeader11(ITraceInfo info)
        {
            // PELNONO-View v3.0 (Preview 2)
            // PELNONO-Explorer v4.x
            //
		    DateTime startTime = new DateTime(1899, 12, 30);
            startTime = startTime.AddDays(StartTime.Value);

            m_Writer.WriteLine(";$FILEVERSION=1.1");
            m_Writer.WriteLine(";$STARTTIME=" + StartTime.Value);
            m_Writer.WriteLine(";");
            m_Writer.WriteLine(";   " + TargetPath);
            m_Writer.WriteLine(";");
            m_Writer.WriteLine(String.Format(";   Start time: {0:dd.MM.yyyy HH:mm:ss}.{1:D3}", startTime, startTime.Millisecond));
            m_Writer.WriteLine(";   PELNONO-Net: N/A");
            m_Writer.WriteLine(";   Generated by PEAK-Converter Version " + (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).GetName().Version.ToString());
            m_Writer.WriteLine(";   Data imported from " + info.Path);
            m_Writer.WriteLine(";");
            m_Writer.WriteLine(";   Columns description:");
            m_Writer.WriteLine(";   ~~~~~~~~~~~~~~~~~~~~~");
            m_Writer.WriteLine(";   +-Message Number");
            m_Writer.WriteLine(";   |         +Time Offset (ms)");
            m_Writer.WriteLine(";   |         |        +Type");
            m_Writer.WriteLine(";   |         |        |        +ID (hex)");
            m_Writer.WriteLine(";   |         |        |        |     +Data Length Code");
            m_Writer.WriteLine(";   |         |        |        |     |   +Data Bytes (hex) ...");
            m_Writer.WriteLine(";   |         |        |        |     |   |");
            m_Writer.WriteLine(";---+--   ----+----  --+--  ----+---  +  -+ -- -- -- -- -- -- --");
        }

        /// <summary>
        /// Writes the header of a 1.2 TRC session file
        /// </summary>
        /// <param name="info">trace information object</param>
        private void WriteHeader12(ITraceInfo info)
        {   // PELNONO-View v3.0
            // PELNONO-Explorer v4.x
            //
            Int32 milliseconds;
            Int32 microseconds;
            DateTime dateTime = BaseTraceInfo.ParseStartTime(StartTime.Value, out milliseconds, out microseconds);

            m_Writer.WriteLine(";$FILEVERSION=1.2");
            m_Writer.WriteLine(";$STARTTIME=" + StartTime.Value);
            m_Writer.WriteLine(";");
            m_Writer.WriteLine(";   " + TargetPath);
            m_Writer.WriteLine(";");
            m_Writer.WriteLine(String.Format(";   Start time: {0:dd.MM.yyyy HH:mm:ss}.{1:D3}.{2:D1}", dateTime, milliseconds, microseconds));
            m_Writer.WriteLine(";   PELNONO-Net: N/A");
            m_Writer.WriteLine(";   Generated by PEAK-Converter Version " + (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).GetName().Version.ToString());
            m_Writer.WriteLine(";   Data imported from " + info.Path);
            m_Writer.WriteLine(";");
            m_Writer.WriteLine(";   Columns description:");
            m_Writer.WriteLine(";   ~~~~~~~~~~~~~~~~~~~~~");
            m_Writer.WriteLine(";   +-Message Number");
            m_Writer.WriteLine(";   |         +Time Offset (ms)");
            m_Writer.WriteLine(";   |         |       +Bus");
            m_Writer.WriteLine(";   |         |       |    +Type");
            m_Writer.WriteLine(";   |         |       |    |        +ID (hex)");
            m_Writer.WriteLine(";   |         |       |    |        |     +Data Length Code");
            m_Writer.WriteLine(";   |         |       |    |        |     |   +Data Bytes (hex) ...");
            m_Writer.WriteLine(";   |         |       |    |        |     |   |");
            m_Writer.WriteLine(";---+--   ----+-----  +  --+--  ----+---  +  -+ -- -- -- -- -- -- --");
        }

        /// <summary>
        /// Writes the header of a 1.3 TRC session file
        /// </summary>
        /// <param name="info">trace information object</param>
        private void WriteHeader13(ITraceInfo info)
        {   // PELNONO-View v4.x
            // PELNONO-Explorer v5.x
            //
            Int32 milliseconds;
            Int32 microseconds;
            DateTime dateTime = BaseTraceInfo.ParseStartTime(StartTime.Value, out milliseconds, out microseconds);

            m_Writer.WriteLine(";$FILEVERSION=1.3");
            m_Writer.WriteLine(";$STARTTIME=" + StartTime.Value);

            m_Writer.WriteLine(";   " + TargetPath);
            m_Writer.WriteLine(";");
            m_Writer.WriteLine(String.Format(";   Start time: {0:dd.MM.yyyy HH:mm:ss}.{1:D3}.{2:D1}", dateTime, milliseconds, microseconds));
            m_Writer.WriteLine(";");
            m_Writer.WriteLine(";   Generated by PEAK-Converter Version " + (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).GetName().Version.ToString());
            m_Writer.WriteLine(";   Data imported from " + info.Path);
            m_Writer.WriteLine(";-------------------------------------------------------------------------------");
            if (Path.GetExtension(info.Path).Equals(BtrInfo.Extension))
            {   // BTR/TRC file
                //
                m_Writer.WriteLine(";   Bus  Name         Connection  Protocol");
                m_Writer.WriteLine(";   1    PELNONO-ROUTER  Channel-0   CAN");
                m_Writer.WriteLine(";   2    PELNONO-ROUTER  Channel-1   CAN");
                m_Writer.WriteLine(";   3    PELNONO-ROUTER  Channel-2   CAN");
                m_Writer.WriteLine(";   4    PELNONO-ROUTER  Channel-3   CAN");
                m_Writer.WriteLine(";   5    PELNONO-ROUTER  Virtual     CAN");
            }
            else
            {   // SessionInfo formatted file
                //
                m_Writer.WriteLine(";   Bus  Name  Connection  Protocol");
                m_Writer.WriteLine(";   N/A  N/A   N/A         CAN  ");
            }
            m_Writer.WriteLine(";-------------------------------------------------------------------------------");
            m_Writer.WriteLine(";   Message Number");
            m_Writer.WriteLine(";   |         Time Offset (ms)");
            m_Writer.WriteLine(";   |         |       Bus");
            m_Writer.WriteLine(";   |         |       |    Type");
            m_Writer.WriteLine(";   |         |       |    |       ID (hex)");
            m_Writer.WriteLine(";   |         |       |    |       |    Reserved");
            m_Writer.WriteLine(";   |         |       |    |       |    |   Data Length Code");
            m_Writer.WriteLine(";   |         |       |    |       |    |   |    Data Bytes (hex) ...");
            m_Writer.WriteLine(";   |         |       |    |       |    |   |    |");
            m_Writer.WriteLine(";   |         |       |    |       |    |   |    |");
            m_Writer.WriteLine(";---+-- ------+------ +- --+-- ----+--- +- -+-- -+ -- -- -- -- -- -- --");
        }

        /// <summary>
        /// Writes the header of a 2.0 TRC session file
        /// </summary>
        /// <param name="info">trace information object</param>
        private void WriteHeader20(ITraceInfo info)
        {   // PELNONO-Explorer v5.x
            //
            Int32 milliseconds;
            Int32 microseconds;
            DateTime dateTime = BaseTraceInfo.ParseStartTime(StartTime.Value, out milliseconds, out microseconds);

            m_Writer.WriteLine(";$FILEVERSION=2.0");
            m_Writer.WriteLine(";$STARTTIME=" + StartTime.Value);
            m_Writer.WriteLine(";$COLUMNS=N,O,T,I,d,l,D");
            m_Writer.WriteLine(";");
            m_Writer.WriteLine(";   " + TargetPath);
            m_Writer.WriteLine(String.Format(";   Start time: {0:dd.MM.yyyy HH:mm:ss}.{1:D3}.{2:D3}", dateTime, milliseconds, microseconds));
            m_Writer.WriteLine(";   Generated by PEAK-Converter Version " + (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).GetName().Version.ToString());
            m_Writer.WriteLine(";   Data imported from " + info.Path);
            m_Writer.WriteLine(";-------------------------------------------------------------------------------");
            if (Path.GetExtension(info.Path).Equals(BtrInfo.Extension))
            {   // BTR/TRC file
                //
                m_Writer.WriteLine(";   Bus  Name         Connection  Protocol");
                m_Writer.WriteLine(";   1    PELNONO-ROUTER  Channel-0   CAN");
                m_Writer.WriteLine(";   2    PELNONO-ROUTER  Channel-1   CAN");
                m_Writer.WriteLine(";   3    PELNONO-ROUTER  Channel-2   CAN");
                m_Writer.WriteLine(";   4    PELNONO-ROUTER  Channel-3   CAN");
                m_Writer.WriteLine(";   5    PELNONO-ROUTER  Virtual     CAN");
            }
            else
            {   // SessionInfo formatted file
                //
                m_Writer.WriteLine(";   Connection                 Bit rate");
                m_Writer.WriteLine(";   N/A                        N/A      ");
            }
            m_Writer.WriteLine(";-------------------------------------------------------------------------------");
			m_Writer.WriteLine(";   Message   Time    Type ID     Rx/Tx");
			m_Writer.WriteLine(";   Number    Offset  |    [hex]  |  Data Length");
			m_Writer.WriteLine(";   |         [ms]    |    |      |  |  Data [hex] ...");
			m_Writer.WriteLine(";   |         |       |    |      |  |  | ");
			m_Writer.WriteLine(";---+-- ------+------ +- --+----- +- +- +- -- -- -- -- -- -- --");
		}
		
		/// <summary>
		/// Writes the header of a 2.1 TRC session file
		/// </summary>
		/// <param name="info">trace information object</param>
		private void WriteHeader21( ITraceInfo info )
		{   // PELNONO-Explorer v5.x
			//
			Int32 milliseconds;
			Int32 microseconds;
			DateTime dateTime = BaseTraceInfo.ParseStartTime( StartTime.Value, out milliseconds, out microseconds );
		
			m_Writer.WriteLine( ";$FILEVERSION=2.1" );
			m_Writer.WriteLine( ";$STARTTIME=" + StartTime.Value );
			m_Writer.WriteLine( ";$COLUMNS=N,O,T,B,I,d,R,L,D" );
			m_Writer.WriteLine( ";" );
			m_Writer.WriteLine( ";   " + TargetPath );
			m_Writer.WriteLine( String.Format( ";   Start time: {0:dd.MM.yyyy HH:mm:ss}.{1:D3}.{2:D3}", dateTime, milliseconds, microseconds ) );
			m_Writer.WriteLine( ";   Generated by PEAK-Converter Version " + (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).GetName().Version.ToString() );
			m_Writer.WriteLine( ";   Data imported from " + info.Path );
			m_Writer.WriteLine( ";-------------------------------------------------------------------------------" );
			if ( Path.GetExtension( info.Path ).Equals( BtrInfo.Extension ) )
			{   // BTR/TRC file
				//
				m_Writer.WriteLine( ";   Bus  Name         Connection  Protocol" );
				m_Writer.WriteLine( ";   1    PELNONO-ROUTER  Channel-0   CAN" );
				m_Writer.WriteLine( ";   2    PELNONO-ROUTER  Channel-1   CAN" );
				m_Writer.WriteLine( ";   3    PELNONO-ROUTER  Channel-2   CAN" );
				m_Writer.WriteLine( ";   4    PELNONO-ROUTER  Channel-3   CAN" );
				m_Writer.WriteLine( ";   5    PELNONO-ROUTER  Virtual     CAN" );
			}
			else
			{   // SessionInfo formatted file
				//
				m_Writer.WriteLine( ";   Bus   Name            Connection               Protocol" );
				m_Writer.WriteLine( ";   N/A   N/A             N/A                      N/A      " );
			}
			m_Writer.WriteLine( ";-------------------------------------------------------------------------------" );
			m_Writer.WriteLine( ";   Message   Time    Type    ID     Rx/Tx" );
			m_Writer.WriteLine( ";   Number    Offset  |  Bus  [hex]  |  Reserved" );
			m_Writer.WriteLine( ";   |         [ms]    |  |    |      |  |  Data Length Code" );
			m_Writer.WriteLine( ";   |         |       |  |    |      |  |  |    Data [hex] ..." );
			m_Writer.WriteLine( ";   |         |       |  |    |      |  |  |    | " );
			m_Writer.WriteLine( ";---+-- ------+------ +- +- --+----- +- +- +--- +- -- -- -- -- -- -- --" );
		}
        
        /// <summary>
        /// Writes PELNONO message object as text on the writer
        /// </summary>
        /// <param name="msg">PELNONO message object</param>
		private void WriteMessage(PelnonoMessage msg)
		{
			String sWrite = msg.ToString(TargetVersion, m_MsgCounter + 1, m_Columns);
			
            // ignore empty messages
            //
            if (sWrite == String.Empty)
                return;

            // write message
            // 
			WriteMessage(sWrite);

			m_MsgCounter++;
		}

        /// <summary>
        /// Writes Peak Binary message object as text on the writer
        /// </summary>
        /// <param name="msg">Peak Binary message object</param>
		private void WriteMessage(PeakBinaryMessage msg)
		{
            this.WriteMessage(new PelnonoMessage(msg));
		}

        /// <summary>
        /// Writes PELNONO-View message object as text on the writer
        /// </summary>
        /// <param name="msg">PELNONO-View message object</param>
        private void WriteMessage(SessionMessage msg)
        {
            this.WriteMessage( new PelnonoMessage( msg ) );
        }

        /// <summary>
        /// Writes VectorASC message object as text on the writer
        /// </summary>
        /// <param name="msg">VectorASC message object</param>
        private void WriteMessage(AscMessage msg)
        {
            this.WriteMessage( new PelnonoMessage( msg ) );
        }
        #endregion
    }

    #endregion
}
