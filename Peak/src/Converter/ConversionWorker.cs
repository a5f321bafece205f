using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Peak.Trace;
using Peak.Trace.Csv;
using Peak.Trace.Information;
using Peak.Trace.PelnoNo;
using Peak.Trace.PelnoNoBinary;
using Peak.Trace.PLin;
using Peak.Trace.VectorAsc;
using Peak.Trace.Binary;
using System.Collections.Generic;

namespace Peak.Converter
{
	/// <summary>
	/// Class for Converting input files of different formats to another format.
	/// </summary>
	/// <remarks>
	/// Supported conversions are:<br/>
	/// <span style="text-decoration:underline"> SOURCE FORMAT -&gt; DESTINATION FORMAT</span>
	/// <list type="bullet">
	/// <item>
	/// TRC(PELNONO) -&gt; BTR(PELNONO)<br/>
	/// TRC(PELNONO) -&gt; CSV<br/>
	/// TRC(PELNONO) -&gt; TRC with correct version for Messages<br/>
	/// TRC(PELNONO) -&gt; BTRC(PELNONO)
	/// </item>
	/// <item>BTR(PELNONO) -&gt; TRC(PELNONO) with correct version<br/>
	/// BTR(PELNONO) -&gt; BTRC(PELNONO)
	/// </item>
	/// <item>LTRC(4ME) -&gt; CSV or BTR or TRC or BTRC with corret version for messages
	/// </item>
	/// <item>
	/// ASC(Vector) -&gt; CSV<br/>
	/// ASC(Vector) -&gt; TRC(PELNONO) with correct version for Messages<br/>
	/// ASC(Vector) -&gt; BTR(PELNONO) with correct version<br/>
	/// ASC(Vector) -&gt; BTRC(PELNONO)
	/// </item>
	/// <item>
	/// BTRC(PELNONO) -&gt; TRC(PELNONO) with correct version for Messages<br/>
	/// BTRC(PELNONO) -&gt; CSV<br/>
	/// BTRC(PELNONO) -&gt; BTR(PELNONO) with correct version
	/// </item>
	/// <item>BTR(4ME) -&gt; CSV or BTR or TRC or BTRC with corret version for messages
	/// </item>
	/// </list>
	/// </remarks>
	public class ConversionWorker : BaseConverter
	{
		#region members
		TraceFileInfo m_Source;
		TraceFormat m_TargetFormat;		
		#endregion
		/// <summary>
		/// Default Constructor
		/// </summary>
		///	<param name="targetFormat">
		/// Format to which the trace file will be converted
		/// </param>		
		/// <param name="source">
		/// Object with information about the input trace file
		/// </param>
		/// <param name="targetPath">
		/// Destination file path for the converted trace file
		/// </param>
		/// <param name="targetVersion">
		/// Specify the version of the final trace file after conversion.
		/// <br/>This parameter represent a numeric value which normally is taken
		/// from the list of values specified in the enumeration <see cref="T:Peak.Trace.PelnoNo.TrcVersion"/>
		/// </param>
		/// <param name="overrideExisting">
		/// Flag to determine if current file should be overrited (if exists)
		/// </param>
		/// <param name="useStartDateTimeInFileName">
		/// Flag to determine if the DateTime for the first message detected should be used
		/// in the destination file name
		/// </param>
		/// <remarks>Additional changes (i.e DestinatioPath) can be applied by setting each one of the
		/// properties exposed by this class</remarks>
		public ConversionWorker(BtrSessionEntry source = null,
								TraceFormat targetFormat = TraceFormat.TRC,
								string targetPath = "",
								double targetVersion = 1.0,
								bool overrideExisting = false,
								bool useStartDateTimeInFileName = false)
			: base(CreateWriter(targetFormat))
		{
			m_Source = new TraceFileInfo(source == null ? String.Empty : source.SourcePath);
			m_TargetFormat = targetFormat;
			m_CreatedFileNames.Clear();
			this.ShowWarning = false;
			this.WarningText = string.Empty;
			this.SourceReader = source;
			this.TargetedVersion = targetVersion;
			if (targetPath != "")
			{
				this.DestinationPath = Path.Combine(Path.GetDirectoryName(targetPath), String.Format("{0}_S{1}{2}",
					Path.GetFileNameWithoutExtension(targetPath),
					source == null ? 0 : source.Index,
					Path.GetExtension(targetPath)));
			}
			this.OverrideExisting = overrideExisting;
			this.UseDateTimeInFileName = useStartDateTimeInFileName;
		}
		/// <summary>
		/// Constructor
		/// </summary>		
		/// <param name="source">
		/// Object with information about the input trace file
		/// </param>
		/// <param name="targetFormat">
		/// Format to which the trace file will be converted
		/// </param>		
		/// <param name="targetPath">
		/// Destination file path for the converted trace file
		/// </param>
		/// <param name="targetVersion">
		/// Specify the version of the final trace file after conversion.
		/// <br/>This parameter represent a numeric value which normally is taken
		/// from the list of values specified in the enumeration <see cref="T:Peak.Trace.PelnoNo.TrcVersion"/>
		/// </param>
		/// <param name="overrideExisting">
		/// Flag to determine if current file should be overrited (if exists)
		/// </param>
		/// <param name="useStartDateTimeInFileName">
		/// Flag to determine if the DateTime for the first message detected should be used
		/// in the destination file name
		/// </param>
		/// <remarks>Additional changes (i.e DestinatioPath) can be applied by setting each one of the
		/// properties exposed by this class</remarks>
		public ConversionWorker(
			TraceFileInfo source = null,
			TraceFormat targetFormat = TraceFormat.TRC,
			string targetPath = "",
			double targetVersion = 1.0,
			bool overrideExisting = false,
			bool useStartDateTimeInFileName = false)
			: base(CreateWriter(targetFormat))
		{
			m_Source = source;
			m_TargetFormat = targetFormat;
			m_CreatedFileNames.Clear();
			this.ShowWarning = false;
			this.WarningText = string.Empty;
			CreateReader();
			this.TargetedVersion = targetVersion;
			this.DestinationPath = targetPath == "" ? source.Path : targetPath;
			this.OverrideExisting = overrideExisting;
			this.UseDateTimeInFileName = useStartDateTimeInFileName;
		}
		/// <summary>
		/// Initialize or Re-Initialize the object with the given parameters
		/// </summary>
		/// <param name="source">
		/// Object with information about the input trace file
		/// </param>
		/// <param name="targetFormat">
		/// Format to which the trace file will be converted
		/// </param>		
		public void Initialize(
			BtrSessionEntry source,
			TraceFormat targetFormat,
			string targetPath = "",
			double targetVersion = 1.0,
			bool overrideExisting = false,
			bool useStartDateTimeInFileName = false)
		{
			// If there is an active convertion, it should be canceled before continue.
			if (this.IsRunning)
			{
				this.Cancel();
			}
			m_Source = new TraceFileInfo(source == null ? String.Empty : source.SourcePath);
			m_TargetFormat = targetFormat;
			m_CreatedFileNames.Clear();
			this.ShowWarning = false;
			this.WarningText = string.Empty;
			this.SourceReader = source;
			//Create the Writer which will be used by this converter and leave only one writer
			this.m_Writers.Clear();
			m_CurrentWriter = CreateWriter(targetFormat);
			if (m_CurrentWriter != null)
			{
				m_Writers.Add(m_CurrentWriter);
			}
			this.TargetedVersion = targetVersion;
			if (targetPath != "")
			{
				this.DestinationPath = Path.Combine(Path.GetDirectoryName(targetPath), String.Format("{0}_S{1}{2}",
					Path.GetFileNameWithoutExtension(targetPath),
					source == null ? 0 : source.Index,
					Path.GetExtension(targetPath)));
			}
			this.OverrideExisting = overrideExisting;
			this.UseDateTimeInFileName = useStartDateTimeInFileName;
		}
		/// <summary>
		/// Initialize or Re-Initialize the object with the given parameters
		/// </summary>
		/// <param name="source">
		/// Object with information about the input trace file
		/// </param>
		/// <param name="targetFormat">
		/// Format to which the trace file will be converted
		/// </param>		
		public void Initialize(
			TraceFileInfo source,
			TraceFormat targetFormat,
			string targetPath = "",
			double targetVersion = 1.0,
			bool overrideExisting = false,
			bool useStartDateTimeInFileName = false)
		{
			// If there is an active convertion, it should be canceled before continue.
			if (this.IsRunning)
			{
				this.Cancel();
			}
            m_Source = source;
			m_TargetFormat = targetFormat;
			m_CreatedFileNames.Clear();
			this.ShowWarning = false;
			this.WarningText = string.Empty;
			this.CreateReader();
			//Create the Writer which will be used by this converter and leave only one writer
			this.m_Writers.Clear();
			m_CurrentWriter = CreateWriter(targetFormat);
			if (m_CurrentWriter != null)
			{
				m_Writers.Add(m_CurrentWriter);
			}
			this.TargetedVersion = targetVersion;
			this.DestinationPath = targetPath == "" ? source.Path : targetPath;
			this.OverrideExisting = overrideExisting;
			this.UseDateTimeInFileName = useStartDateTimeInFileName;
		}
		/// <summary>
		/// Create the convenient reader according to the source file
		/// </summary>
		void CreateReader()
		{
			switch (m_Source.Format)
			{
				case TraceFormat.TRC:
					this.SourceReader = new TrcReader(new TrcInfo(m_Source));
					break;
				case TraceFormat.LTRC:
					this.SourceReader = new PLinReader(new PLinInfo(m_Source));
					break;
                case TraceFormat.ASC:
                    this.SourceReader = new AscReader(new AscInfo(m_Source));
                    break;
				case TraceFormat.BTRC:
					this.SourceReader = new BtrcReader(new BtrcInfo(m_Source));
					break;
				default:
					this.SourceReader = null;
					break;
			}
		}
		/// <summary>
		/// Create a new writer depending of the target format
		/// </summary>
		/// <param name="targetFormat">
		/// Format on which the trace file must be rewritten
		/// </param>
		private static ITraceWriter CreateWriter(TraceFormat targetFormat)
		{
			switch (targetFormat)
			{
				case TraceFormat.CSV:
					return new CsvWriter("", false, 1.0);
				case TraceFormat.TRC:
					return new TrcWriter("", false, 2.1);
				case TraceFormat.ASC:
					return new AscWriter("", false, 7.0);
				case TraceFormat.BTR:
					return new BtrSessionWriter("", false, 3.0);
				case TraceFormat.BTRC:
					return new BtrcWriter("", false, 0.0);
				default:
					return null;
			}
		}
		/// <summary>
		/// Writes the header for the final trace file depending on the source file type
		/// </summary>
		/// <returns>
		/// True if the header information was sucessfully retrieved and written
		/// </returns>
		protected override bool WriteHeader()
		{
			switch (m_Source.Format)
			{
				case TraceFormat.TRC:
					m_CurrentWriter.WriteHeader((SourceReader as TrcReader).Trace);
					break;
				case TraceFormat.BTRC:
					m_CurrentWriter.WriteHeader((SourceReader as BtrcReader).Trace);
					break;
				case TraceFormat.BTR:
					m_CurrentWriter.WriteHeader((SourceReader as BtrSessionEntry).Trace, this.StartTime);
					break;
				case TraceFormat.LTRC:
					m_CurrentWriter.WriteHeader((SourceReader as PLinReader).Trace);
					break;
				case TraceFormat.ASC:
                    m_CurrentWriter.WriteHeader((SourceReader as AscReader).Trace);
					break;
				default:
					return false;
			}

			return true;
		}
        /// <summary>
        /// Convert the input trace file, no matter what is the format,
        /// to another format specified previously.
        /// </summary>
        /// <param name="toConvert">Source reader to extract the messages that will be converted</param>
        /// <returns>
        /// True if the convertion was initialized correctly.
        /// </returns>
        /// <remarks>
        /// All convertion progress and actions are notified through events
        /// </remarks>
        public override bool Start(object toConvert = null)
        {
            
            // Check if there already is an active convertion
            if (this.IsRunning)
            {
                OnConversionFailed(new ConversionErrorEventArgs("The convertion process was already started"));
                return false;

            }
            if (toConvert != null)
            {
                m_Reader = toConvert;
            }            
            if (m_Reader == null)
            {
                OnConversionFailed(new ConversionErrorEventArgs("No object was specified for the convertion - NULL Exception"));
                return false;
            }
            //Restart all convertion parameters
            m_ElapsedCounter.Reset();
            m_Aborted = false;
            m_Progress = 0;
            //Check for a valid convertion (supported source format and supported destination format)         
            if (!this.CheckConvertionValidity())
            {
                OnConversionFailed(new ConversionErrorEventArgs("The specified convertion is invalid or not supported"));
                return false;
            }
            //For efficiency of the Reading/Writing process, the convertion is made in a new thread
            if (m_Reader.GetType() == typeof(BtrSessionEntry))
            {
                m_ConvertThread = new Thread(new ThreadStart(ConvertFromBtr));
            }
            else if (m_Reader.GetType() == typeof(BtrcReader))
            {
                m_ConvertThread = new Thread(new ThreadStart(ConvertFromBtrc));
            }
            else if (m_Reader.GetType() == typeof(TrcReader))
            {
                m_ConvertThread = new Thread(new ThreadStart(ConvertFromPelnono));
            }
            else if (m_Reader.GetType() == typeof(PLinReader))
            {
                m_ConvertThread = new Thread(new ThreadStart(ConvertFromLin));
            }
            else if (m_Reader.GetType() == typeof(AscReader))
            {
                m_ConvertThread = new Thread(new ThreadStart(ConvertFromAsc));
            }
            else
            {
                OnConversionFailed(new ConversionErrorEventArgs("The specified converting object is invalid or not supported"));
                return false;
            }
            //Start the convertion process
            m_ConvertThread.IsBackground = true;
            m_ConvertThread.Start();
            return true;
        }
        /// <summary>
        /// Check if the convertion is valid, this means, if the source format is found and
        /// the destination format is supported for it
        /// </summary>
        /// <returns>
        /// True if the convertion is valid
        /// </returns>
        private bool CheckConvertionValidity()
        {
			foreach (TraceFormat format in m_Source.SupportedConversions)
			{
				if (format == m_CurrentWriter.TargetFormat)
				{
					return true;
				}
			}
			return false;
        }

		/// <summary>
		/// Deactivates the current reader according to the source format.
		/// </summary>
		protected void FinalizeReader()
		{
			switch (m_Source.Format)
			{
				case TraceFormat.TRC:
					(m_Reader as TrcReader).Active = false;
					break;
				case TraceFormat.LTRC:
					(m_Reader as PLinReader).Active = false;
					break;
				case TraceFormat.ASC:
					(m_Reader as AscReader).Active = false;
					break;
				case TraceFormat.BTRC:
					(m_Reader as BtrcReader).Active = false;
					break;
            }
		}
		private bool CheckCurrentWriter(int busNumber)
		{
			if (ExistsWriterForBus(busNumber))
			{
				m_CurrentWriter = GetWriterForBus(busNumber);
			}
			else
			{
				try
				{
					m_CurrentWriter = (ITraceWriter)m_CurrentWriter.CreateNew();
					m_CurrentWriter.OwnerBus = busNumber;
					m_CurrentWriter.TargetPath = Path.Combine(Path.GetDirectoryName(m_TargetPath), String.Format("{0}_BUS{1}{2}",
						Path.GetFileNameWithoutExtension(m_TargetPath),
						busNumber, Path.GetExtension(m_TargetPath)));
					m_Writers.Add(m_CurrentWriter);
					m_CurrentWriter.Active = true;
					m_CreatedFileNames.Add(Path.GetFileName(m_CurrentWriter.TargetPath));
					WriteHeader();
				}
				catch
				{
					m_CurrentWriter = null;
					throw;
				}
			}
			return m_CurrentWriter != null && m_CurrentWriter.Active;
		}
		#region - Source files methods

		/// <summary>
		/// Secondary thread to read and convert BTRC.
		/// </summary>
		private void ConvertFromBtrc()
		{
			try
			{
				BtrcReader reader = m_Reader as BtrcReader;
				PeakBinaryMessage message = null;
                bool fileForEachBus = (m_TargetFormat == TraceFormat.TRC
                                        && (m_CurrentWriter.TargetVersion <= 1.1 || m_CurrentWriter.TargetVersion == 2.0));
                //Initialize the convertion/reader process
                if (!InitializeConvertion(reader.Trace.StartTime, reader.Trace.Path, !fileForEachBus))
                {
                    return;
                }
				reader.Active = true;
				long step = 0;
				while (reader.ReadNextMessage(out message) && !m_Aborted)
				{
					if (fileForEachBus)
                    {
						CheckCurrentWriter(message.Bus + 1);
					}
					if (message.Valid)
					{
						try
						{
							if (m_CurrentWriter.TargetFormat != TraceFormat.TRC
								|| message.ValidateForTargetVersion(m_CurrentWriter.TargetVersion))
							{
								m_CurrentWriter.WriteMessage(message);
							}
							if (message.Commentary != string.Empty)
							{
								m_CurrentWriter.WriteComment(message.Commentary);
							}			
						}
						catch
						{
							//Try to skip current proccessing block
							string errorMessage;
							reader.SkipCurrentBlock(out errorMessage);
							m_CurrentWriter.WriteComment("-->INTEGRITY PROBLEM. Raw data: " + message.ParsingBytesString);
							m_CurrentWriter.WriteComment("-->Block skipped | " + errorMessage);
						}
					}
					m_Progress = (float)reader.PercentDone;
					step++;
					if (step % 10 == 0)
					{
						Thread.Sleep(0);
					}
				}
                this.FinalizeConvertion();
			}
            catch (Exception ex)
            {
                lock (m_Locker)
                {
                    m_ElapsedCounter.Stop();
                }
                this.FinalizeWriters();
                OnConversionFailed(new ConversionErrorEventArgs(ex.Message));
            }
			this.FinalizeReader();
			this.FinalizeWriters();
		}
		/// <summary>
		/// Secondary thread to read and convert BTR.
		/// </summary>
		private void ConvertFromBtr()
		{
			BtrSessionReader reader = null;
			try
			{
				SessionMessage[] messages;
				BtrSessionEntry entry = m_Reader as BtrSessionEntry;
                bool fileForEachBus = (m_TargetFormat == TraceFormat.TRC
                                        && (m_CurrentWriter.TargetVersion <= 1.1 || m_CurrentWriter.TargetVersion == 2.0));
				//Initialize the convertion/reader process
                if (!InitializeConvertion((double)entry.Description.DateAndTime, entry.SourcePath, !fileForEachBus))
                {
                    return;
                }

                reader = new BtrSessionReader(entry, true);
                while (reader.ReadNextSector(out messages) && !m_Aborted)
                {
					//Create a trace for every Bus number, if is needed.
					foreach (SessionMessage message in messages)
					{
						if (fileForEachBus)
						{
							CheckCurrentWriter((byte)((byte)message.Message.Source + 1));
						}
						m_CurrentWriter.WriteMessage(message);
						m_Progress = (float)reader.PercentDone;
					}
                    Thread.Sleep(0);
                }
                reader.Active = false;
                this.FinalizeConvertion();
            }
            catch (Exception ex)
            {
                lock (m_Locker)
                {
                    m_ElapsedCounter.Stop();
                }
                if (reader != null)
                {
                    reader.Active = false;
                }
                this.FinalizeWriters();
                OnConversionFailed(new ConversionErrorEventArgs(ex.Message));
            }
			this.FinalizeReader();
			this.FinalizeWriters();
		}
        /// <summary>
        /// Secondary thread to read and convert ASC.
        /// </summary>
        private void ConvertFromAsc()
        {
			AscReader reader;
			AscMessage message = null;
			bool fileForEachBus;
			double previousTime = 0;
			List<byte> invalidBuses = new List<byte>();
            try
            {
				fileForEachBus = m_TargetFormat == TraceFormat.TRC
					&& (m_CurrentWriter.TargetVersion <= 1.1 || m_CurrentWriter.TargetVersion == 2.0);
				reader = m_Reader as AscReader;
				//Initialize the convertion process
                if (!InitializeConvertion(reader.Trace.StartTime, reader.Trace.Path, !fileForEachBus))
                {
                    return;
                }
				reader.Active = true;
                while (reader.ReadNextMessage(out message) && !m_Aborted)
                {
					//Add invalid bus numbers
					if (message.Bus > 0x10
						&& !invalidBuses.Contains(message.Bus)
						&& !fileForEachBus
						&& m_TargetFormat == TraceFormat.TRC)
					{
						invalidBuses.Add(message.Bus);
					}
					//Create a trace for every Bus number, if is needed.
					if (fileForEachBus && message.Bus > 0)
					{
						CheckCurrentWriter(message.Bus);
					}
                    if (message.Valid)
                    {
						message.AdjustTime(ref previousTime);
						m_CurrentWriter.WriteMessage(message);
					}
                    else if (m_CurrentWriter.Active)
                    {
                        m_CurrentWriter.WriteComment(message.ParsingText);
                    }
					m_Progress = (float)reader.PercentDone;
					Thread.Sleep(0);
                }
				//Raise a warn if invalid bus numbers were included.
				if (invalidBuses.Count > 0)
				{
					this.ShowWarning = true;
					this.WarningText = "The Converted file '" 
							+ Path.GetFileName(m_CurrentWriter.TargetPath) + "' contents at least one invalid BUS number:"; 
					foreach(byte bus in invalidBuses)
					{
						this.WarningText += String.Format(" {0}", bus);
					}
					this.WarningText += ".\nOnly PELNONO trace files with bus numbers from 1 to 16 are supported";
				}
                this.FinalizeConvertion();
            }
            catch (Exception ex)
            {
                lock (m_Locker)
                {
                    m_ElapsedCounter.Stop();
                }
                this.FinalizeWriters();
                OnConversionFailed(new ConversionErrorEventArgs(ex.Message));
            }
			this.FinalizeReader();
			this.FinalizeWriters();
        }
		/// <summary>
		/// Secondary thread to read and convert PELNONO.
		/// </summary>
		private void ConvertFromPelnono()
		{
			TrcReader reader;
			PelnonoMessage message = null;
			bool fileForEachBus;
			List<byte> invalidBuses = new List<byte>();
            try
            {
				fileForEachBus = m_TargetFormat == TraceFormat.TRC
					&& (m_CurrentWriter.TargetVersion <= 1.1 || m_CurrentWriter.TargetVersion == 2.0);
				reader = m_Reader as TrcReader;
                //Initialize the convertion process
                if (!InitializeConvertion(reader.Trace.StartTime, reader.Trace.Path, !fileForEachBus))
                {
                    return;
                }
				reader.Active = true;
                while (reader.ReadNextMessage(out message) && !m_Aborted)
                {
					//Add invalid bus numbers
					if (message.Bus > 0x10
						&& !invalidBuses.Contains(message.Bus)
						&& !fileForEachBus
						&& m_TargetFormat == TraceFormat.TRC)
					{
						invalidBuses.Add(message.Bus);
					}
					//Create a trace for every Bus number, if is needed.
					if (fileForEachBus)
					{
						CheckCurrentWriter(message.Bus);
					}
					//Write the message if the conversion format is CSV and the message passes 
					//the validness criteria for the source type and version
					//If the conversion is made to a TRC, then the format and version of the
					//trace file is taken into account.
					if (m_CurrentWriter.TargetFormat == TraceFormat.TRC
						? message.ValidateForTargetVersion(m_CurrentWriter.TargetVersion)
						: message.Valid)
					{
						m_CurrentWriter.WriteMessage(message);
					}
					else if (message.ParsingText.Trim() != string.Empty)
					{
						m_CurrentWriter.WriteComment(message.ParsingText);
					}
					m_Progress = (float)reader.PercentDone;
					Thread.Sleep(0);
				}
				//Raise a warn if invalid bus numbers were included.
				if (invalidBuses.Count > 0)
				{
					this.ShowWarning = true;
					this.WarningText = "The Converted file '" 
							+ Path.GetFileName(m_CurrentWriter.TargetPath) + "' contents at least one invalid BUS number:"; 
					foreach(byte bus in invalidBuses)
					{
						this.WarningText += String.Format(" {0}", bus);
					}
					this.WarningText += ".\nOnly PELNONO trace files with bus numbers from 1 to 16 are supported";
				}
				this.FinalizeConvertion();
            }
            catch (Exception ex)
            {
                lock (m_Locker)
                {
                    m_ElapsedCounter.Stop();
                }
                this.FinalizeWriters();
                OnConversionFailed(new ConversionErrorEventArgs(ex.Message));
            }
			this.FinalizeReader();
			this.FinalizeWriters();
		}
		/// <summary>
		/// Secondary thread to read and convert LIN.
		/// </summary>
		private void ConvertFromLin()
		{
			PLinReader reader;
			PLinMessage message = null;
			try
			{
				reader = m_Reader as PLinReader;
                //Initialize the convertion process
                if (!InitializeConvertion(reader.Trace.StartTime, reader.Trace.Path))
                {
                    return;
                }
				reader.Active = true;
                while (reader.ReadNextMessage(out message) && !m_Aborted)
                {
					if (message.Valid)
					{
						m_CurrentWriter.WriteMessage(message);
					}
					else
					{
						m_CurrentWriter.WriteComment(message.ParsingText);
					}
					m_Progress = (float)reader.PercentDone;
					Thread.Sleep(0);
				}
                this.FinalizeConvertion();
            }
            catch (Exception ex)
            {
                lock (m_Locker)
                {
                    m_ElapsedCounter.Stop();
                }
                this.FinalizeWriters();
                OnConversionFailed(new ConversionErrorEventArgs(ex.Message));
            }
			this.FinalizeReader();
			this.FinalizeWriters();
		}
		#endregion
        /// <summary>
        /// Pauses the current convertion process
        /// </summary>
        public void Pause()
        {
            if (m_ConvertThread != null)
            {
                m_ConvertThread.Suspend();
            }
        }
        /// <summary>
        /// Resumes the current convertion process
        /// </summary>
        public void Resume()
        {
            if (m_ConvertThread != null)
            {
                m_ConvertThread.Resume();
            }
        }
		#region - Properties

		/// <summary>
		/// Gets a new copy of the File information object associated to the current reader
		/// </summary>
		public TraceFileInfo SourceFile
		{
			get
			{
				return new TraceFileInfo(m_Source.Path);
			}
		}
		/// <summary>
		/// Gets or sets an arbitrary object associated to the current converter
		/// </summary>
		public Object Tag { get; set; }
		/// <summary>
		/// Gets if a warning must be shown (after any error that makes the application to stop normally)
		/// </summary>
		public bool ShowWarning { get; private set; }
		/// <summary>
		/// Gets the message to warn about any problem that does not makes the application to crash, but, 
		/// needs advertise
		/// </summary>
		public string WarningText { get; private set; }
		#endregion
	}
}
