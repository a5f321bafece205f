using System;
using System.Diagnostics;
using System.IO;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using Peak.Trace;
using Peak.Trace.Csv;
using Peak.Trace.Information;
using Peak.Trace.PelnoNo;
using Peak.Trace.PelnoNoBinary;
using Peak.Trace.PLin;
using Peak.Trace.VectorAsc;
using Peak.Trace.Binary;

namespace Peak.Converter
{
	/// <summary>
	/// Abstract class which represents a record handler
	/// </summary>
	public abstract class BaseConverter
	{
		#region Members

		#region - Control members
		/// <summary>
		/// Represents an elapsed counter for conversions
		/// </summary>
		protected Stopwatch m_ElapsedCounter;
		/// <summary>
		/// Represents the Execution Thread for convert operations
		/// </summary>
		protected Thread m_ConvertThread;
		/// <summary>
		/// Flag for the current convertion
		/// </summary>
		protected volatile bool m_Aborted;
		/// <summary>
		/// "Current Progress for the active convertion
		/// </summary>
		protected volatile float m_Progress;
		/// <summary>
		/// Represents the locker object for Multi-Thread operations
		/// </summary>
		protected readonly object m_Locker;
		#endregion

		#region - Reader/Writer members
		/// <summary>
		/// Destination path for the converted file
		/// </summary>
		protected string m_TargetPath;
		/// <summary>
		/// Names of the all created converted files
		/// </summary>
		protected List<string> m_CreatedFileNames;
		/// <summary>
		/// Flag to use on the efile name for conversion the system date/time for the first message.
		/// &lt;See Cref="StartTime"/&gt;
		/// </summary>
		protected bool m_UseDateTimeInFileName;
		#endregion
		#region - Event members
		protected EventHandler<EventArgs> m_ConversionCanceled;
		protected EventHandler<EventArgs> m_ConversionSucceeded;
		protected EventHandler<ConversionErrorEventArgs> m_ConversionFailed;
		protected EventHandler<ConversionProgressionEventArgs> m_ConversionProgress;
		#endregion

        #region - Object members
		protected object m_Reader;
		
		protected List<ITraceWriter> m_Writers;
		protected ITraceWriter m_CurrentWriter;
        #endregion
        #endregion

        /// <summary>
        /// Set the decimal point depending on the used culture
        /// </summary>
        public static void SetDecimalPoint()
        {
			CultureInfo info = new CultureInfo(Thread.CurrentThread.CurrentCulture.Name);
			info.NumberFormat.NumberDecimalSeparator = ".";
			Thread.CurrentThread.CurrentCulture = info;
        }
        #region ctor/dtor
        /// <summary>
        /// Initializes a new instance of the <see cref="BaseConverter"/> class.
        /// </summary>
        /// <param name="writer">
		/// Writer in charge of writing the trace file
		/// </param>
		protected BaseConverter(ITraceWriter writer)
		{
			m_Writers = new List<ITraceWriter>();
			if (writer != null)
			{
				m_Writers.Add(writer);
			}
			m_CurrentWriter = writer;
			m_Aborted = false;
			m_Locker = new object();
			m_ConvertThread = null;
            m_ElapsedCounter = new Stopwatch();
            m_Progress = 0;
            m_UseDateTimeInFileName = false;
            m_Reader = null;
            m_TargetPath = writer != null ? writer.TargetPath : String.Empty;
            m_CreatedFileNames = new List<string>();
        }

        /// <summary>
		/// Destructor for this class
		/// </summary>
        ~BaseConverter()
        {
			if (this.IsRunning)
			{
				this.Cancel();
			}
			// A writer's file stream may have been finalized first and has then closed the file itself.
			try
			{
				FinalizeWriters();
			}
			catch (ObjectDisposedException)
			{
			}
		}
        #endregion

        #region - Abstract methods, reader and writer control
        /// <summary>
		/// When  overridden, process all needed header information to write in the
		/// destination file
		/// </summary>
		/// <returns>true of the header was written</returns>
		protected virtual bool WriteHeader()
		{
			this.OnConversionFailed(new ConversionErrorEventArgs("WriteHeader not implemented"));
			return false;
		}
		/// <summary>
		/// When overridden, reads incomming data records and writes them to the output
		/// file. Until all records was converted/lost, or the <see cref="M:Peak.Converter.BaseConverter.Cancel"/> method was called
		/// </summary>
		/// <returns>true if the convertion finished without any error</returns>
		public virtual bool Start(object toConvert = null)
        {
			this.OnConversionFailed(new ConversionErrorEventArgs("Start not implemented"));
			return false;
        }
		/// <summary>
		/// Helper method for the <see cref="TargetVersion"/> Property.
		/// All changes are applied to all added writers, except for the file path
		/// </summary>
		/// <param name="value">Number representing the target version</param>
		protected void SetTargetVersion(double value)
		{
			if (!IsRunning)
			{
                foreach (ITraceWriter writer in m_Writers)
                {
                    writer.TargetVersion = value;
                }
            }
		}
		/// <summary>
		/// Helper method for the <see cref="DestinationPath"/> Property
		/// </summary>
		/// <param name="value">String representing the destination file name</param>
		protected void SetTargetPath(string value)
		{
			if (!IsRunning)
			{
				m_TargetPath = value;
			}
        }
		
        /// <summary>
		/// Helper method for the <see cref="OverrideExisting"/> Property.
		/// All changes are applied to all added writers
		/// </summary>
		/// <param name="value">True to allow overriding the destination file, false otherwise</param>
		protected void SetOverrideExisting(bool value)
		{
			if (!IsRunning)
			{
                foreach (ITraceWriter writer in m_Writers)
                {
                    writer.OverrideExistingFile = value;
                }
            }
		}
		
        /// <summary>
		/// Helper method for the <see cref="P:Converter.BaseConverter.SourceReader"/> Property
		/// </summary>
		/// <param name="value">Object specifying the current source reader</param>
		protected void SetObjectToConvert(object value)
		{
			if (!IsRunning)
			{
				m_Reader = value;
			}
        }
		/// <summary>
		/// Helper method for the <see cref="M:Converter.BaseConverter.UseDateTimeInFileName"/> Property.
		/// </summary>
		/// <param name="useDateTime">True to append the first incomming message date/time to the output file name</param>
		protected void SetDateTimeInFileName(bool useDateTime)
        {
			if (!IsRunning)
			{
				m_UseDateTimeInFileName = useDateTime;
			}
		}
		/// <summary>
		/// Check whether a convertion object needs to append a date/time string to the output
		/// file, according to <see cref="UseDateTimeInFileName"/>
		/// </summary>
		protected void CheckForDateTimeOption()
		{
			if (m_UseDateTimeInFileName)
			{
				m_TargetPath = Path.Combine(Path.GetDirectoryName(m_TargetPath), String.Format("{0:yyyyMMddHHmmss}_{1}{2}",
					new DateTime(1899, 12, 30).AddDays(this.StartTime),
					Path.GetFileNameWithoutExtension(m_TargetPath),
					Path.GetExtension(m_TargetPath)));
			}
        }
		/// <summary>
		/// Determines whether exists a writer created for the specified <paramref name="bus">Bus number</paramref>.
		/// </summary>
		/// <param name="bus">Bus number to look in the writers collection.</param>
		/// <returns><c>true</c> if exists a writer for that bus; otherwise, <c>false</c>.</returns>
		protected bool ExistsWriterForBus(int bus)
        {
			lock (m_Locker)
			{
				foreach (ITraceWriter writer in m_Writers)
				{
					if (writer.OwnerBus == bus)
					{
						return true;
					}
				}
				return false;
			}
		}
		/// <summary>
		/// Gets the writer created for the specified bus, or null if it was not created.
		/// </summary>
		/// <param name="bus">Bus number to look for in the writers collection.</param>
		/// <returns>A ITraceWriter for that bus; otherwise, null</returns>
		protected ITraceWriter GetWriterForBus(int bus)
		{
			lock (m_Locker)
			{
				foreach (ITraceWriter writer in m_Writers)
				{
					if (writer.OwnerBus == bus)
					{
						return writer;
					}
				}
				return null;
			}
        }
        #endregion
        
        #region - Initialize/Finalize convertion
        /// <summary>
		/// Initialize the convertion process
		/// </summary>
		/// <param name="startTime">Time since which the converted file should start writing</param>
		/// <param name="tracePath">Full file path of the source trace file</param>
		/// <param name="writeHeader">true for allow the overriden process of header writing</param>
		/// <returns>true if the convertion was correctly initialized</returns>
		protected bool InitializeConvertion(double startTime, string tracePath, bool writeHeader = true)
		{
            //Ensure convertion in invariant culture
			SetDecimalPoint();
			lock (m_Locker)
			{
                //Start the convertion elapsed counter.
				m_ElapsedCounter.Start();
				this.StartTime = startTime;
				this.SourcePath = tracePath;
            }
            //Check if date and time is needed on the output filename.
			CheckForDateTimeOption();
			if (writeHeader)
			{
				//Set the main target file for writing the primary trace information.
				m_CurrentWriter.SourcePath = tracePath;
				m_CurrentWriter.TargetPath = m_TargetPath;
				m_CurrentWriter.Active = true;
				m_CreatedFileNames.Add(Path.GetFileName(m_TargetPath));
				if (!WriteHeader())
				{
					this.OnConversionFailed(new ConversionErrorEventArgs("The specified converting object is invalid or not supported"));
					return false;
				}
			}
			return true;
		}
		/// <summary>
		/// Finalize the convertion process
		/// </summary>
		protected void FinalizeConvertion()
		{
			lock (m_Locker)
			{
                //Stop the convertion elapsed counter
				m_ElapsedCounter.Stop();
            }
			//Finalize all convertion Writers
			FinalizeWriters();
			if (!m_Aborted)
            {
                //If process was not aborted before,
                //check if progress has arrived to the right value.
				if (this.m_Progress != 100)
				{
					m_Progress = 100;
				}
				//Notify that the convertion was succesful
				this.OnConversionSucceeded();
			}
		}
		/// <summary>
		/// Cancels the current convertion process
		/// </summary>
		public void Cancel()
		{
			//Notifies to the Reader or Writer (whichever is the current one)
			//that the convertion should be ended.
			m_Aborted = true;
			if (m_ConvertThread != null)
			{
				m_ConvertThread.Join();
				this.OnConversionCanceled();
				m_ConvertThread = null;
			}
			FinalizeWriters();
		}

		#endregion

		#region - Finalize Reader/Writer process
		/// <summary>
		/// Deactivates all writers and removes them from the writers collection.
		/// </summary>
		protected void FinalizeWriters()
        {
            foreach (ITraceWriter writer in m_Writers)
            {
                // Ensure that writer trace file is correctly closed
                writer.Active = false;
            }
			m_CurrentWriter = null;
            m_Writers.Clear();
        }
		#endregion

		#region - Event handling and raising methods
		/// <summary>
		/// Executes the <see cref="M:BaseConverter.ConversionCanceled"/> event.
		/// </summary>
		protected virtual void OnConversionCanceled()
		{
			if (m_ConversionCanceled != null)
			{
				EventArgs e = new EventArgs();
				m_ConversionCanceled(this, e);
			}
		}

		/// <summary>
		/// Executes the <see cref="M:BaseConverter.ConversionSucceeded"/> event.
		/// </summary>
		protected virtual void OnConversionSucceeded()
        {
            if (m_ConversionSucceeded != null)
            {
                EventArgs e = new EventArgs();
                m_ConversionSucceeded(this, e);
            }
		}
		/// <summary>
		/// Executes the <see cref="M:BaseConverter.ConversionFailed"/> event,
		/// indicating the cause of the failure
		/// </summary>
		/// <param name="e">A ConversionErrorEventArgs that indicates the error cause as text</param>
		protected virtual void OnConversionFailed(ConversionErrorEventArgs e)
        {
            if (m_ConversionFailed != null)
            {
                m_ConversionFailed(this, e);
            }

        }
		/// <summary>
		/// Executes the <see cref="M:BaseConverter.ConversionProgress"/> event,
		/// indicating the current convertion progess
		/// </summary>
		/// <param name="e">A ConversionProgressionEventArgs that contains
		/// the percent of convertion done</param>
		protected virtual void OnConversionProgress(ConversionProgressionEventArgs e)
        {
            if (m_ConversionProgress != null)
            {
                m_ConversionProgress(this, e);
            }
        }
        #endregion
        #region - Events
        /// <summary>
		/// Event raised when the convertion failed
		/// </summary>
		public event EventHandler<ConversionErrorEventArgs> ConversionFailed
		{
			add
			{
				lock (m_Locker)
				{
					m_ConversionFailed += value;
				}
			}
			remove
			{
				lock (m_Locker)
				{
					m_ConversionFailed -= value;
				}
			}
        }
		/// <summary>
		/// Event raised when the convertion finished without cancellation or errors
		/// </summary>
		/// 
		public event EventHandler<EventArgs> ConversionSucceeded
		{
			add
			{
				lock (m_Locker)
				{
					m_ConversionSucceeded += value;
				}
			}
			remove
			{
				lock (m_Locker)
				{
					m_ConversionSucceeded -= value;
				}
			}
        }
		/// <summary>
		/// Event raised when the convertion was cancelled by the user
		/// </summary>
		public event EventHandler<EventArgs> ConversionCanceled
		{
			add
			{
				lock (m_Locker)
				{
					m_ConversionCanceled += value;
				}
			}
			remove
			{
				lock (m_Locker)
				{
					m_ConversionCanceled -= value;
				}
			}
        }
		/// <summary>
		/// Event raised when the convertion progress will be increased
		/// </summary>
		public event EventHandler<ConversionProgressionEventArgs> ConversionProgress
		{
			add
			{
				lock (m_Locker)
				{
					m_ConversionProgress += value;
				}
			}
			remove
			{
				lock (m_Locker)
				{
					m_ConversionProgress -= value;
				}
			}
        }
        #endregion
        #region - Properties

        #region - Conversion parameters
        protected double StartTime { get; set; }
        protected string SourcePath { get; set; }    
		/// <summary>
		/// Gets Source Reader object
		/// </summary>
		public object SourceReader
		{
			get
			{
				return m_Reader;
			}
            set
            {
                this.SetObjectToConvert(value);
            }
		}
		/// <summary>
		/// Number representing the elapsed time for conversions
		/// </summary>
		/// <returns>
		/// The elapsed time in milliseconds
		/// </returns>
		public long EllapsedTime
		{
			get
			{
				lock (this.m_Locker)
				{
					return m_ElapsedCounter.ElapsedMilliseconds;
				}
			}
        }
		/// <summary>
		/// Gets a number between zero and one hundred that represents the completed percentage in the current convertion process.
		/// </summary>
		public float Progress
		{
			get
			{
				return this.m_Progress;
			}
        }
        /// <summary>
		/// Gets a value indicating whether a convertion is currently in progress
		/// </summary>
		public bool IsRunning
		{
            get
            {
                if (m_ConvertThread == null)
                {
                    return false;
                }
                else
                {
                    return m_ConvertThread.IsAlive;
                }
            }
        }
		/// <summary>
		/// Gets or sets a value indicating whether the destination file may be overridden the current
		/// destination file if it exists, or give error otherwise
		/// </summary>
		/// <value>True if the destination file can be overridden; false otherwise</value>
		public bool OverrideExisting
		{
			get
			{
				return this.m_CurrentWriter.OverrideExistingFile;
			}
			set
			{
				SetOverrideExisting(value);
			}
        }
		/// <summary>
		/// Gets or sets the destination for the converted file
		/// </summary>
		public string DestinationPath
		{
			get
			{
                return this.m_TargetPath;
			}
			set
			{
				SetTargetPath(value);
			}
		}
        /// <summary>
		/// All the files created by this converter
		/// </summary>
		/// <value>
		/// The an string with all files created, or null if no files was created
		/// </value>
		public string[] FilesCreated
		{
			get
			{
				return this.m_CreatedFileNames.ToArray();
			}
		}
		/// <summary>
		/// Gets or sets a value indicating the targeted file version
		/// </summary>
		/// <value>
		/// The position representing the target version
		/// </value>
		public double TargetedVersion
		{
			get
			{
				return m_CurrentWriter.TargetVersion;
			}
			set
			{
				SetTargetVersion(value);
			}
		}
		/// <summary>
		/// Gets or sets a value indicating whether conversion will include a date/time in the output file name.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if is using date time; otherwise, <c>false</c>.
		/// </value>
		public bool UseDateTimeInFileName
		{
			get
			{
				return this.m_UseDateTimeInFileName;
			}
			set
			{
				this.SetDateTimeInFileName(value);
			}
        }
        #endregion

        /// <summary>
		/// Gets the Writer in charge of converting the current trace file
		/// </summary>
		public ITraceWriter CurrentWriter
		{
			get
			{
				return m_CurrentWriter;
			}
		}
        #endregion
	}
}
