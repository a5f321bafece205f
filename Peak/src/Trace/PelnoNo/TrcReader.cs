using Peak.Extensions;
using System;
using System.IO;

namespace Peak.Trace.PelnoNo
{
    /// <summary>
    /// Defines the object (Data Provieder) that reads TRC files.
    /// </summary>
    public class TrcReader
    {
        #region Protected data members
        private bool m_Initialized;
        private long m_currentPosition;
        private long m_ReadLines;
        private long m_CorruptedLines;
        private TrcInfo m_Info;
        private StreamReader m_StrReader;
        #endregion

        #region Public Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="TrcReader"/> class.
        /// </summary>
        /// <param name="info">A valid instance of <see cref="TrcInfo"/>.</param>
        public TrcReader(TrcInfo info)
            : this(info, false)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TrcReader"/> class.
        /// </summary>
        /// <param name="info">A valid instance of <see cref="TrcInfo"/>.</param>
        /// <param name="initialize">If <value>true</value> automatically initializes the reader.</param>
        public TrcReader(TrcInfo info, bool initialize)
        {
            this.m_Info = info;

            if (initialize)
                this.Initialize();

            TrcInfo.TraceColumn dataOrder = info.Columns;
        }

        ~TrcReader()
        {
            Uninitialize();
        }
        #endregion

        #region Protected Methods
        /// <summary>
        /// Reads the next Line
        /// </summary>
        /// <param name="line">The line string</param>
        /// <returns><value>true</value> if data could be retrieved</returns>
        private bool ReadNext(out string line)
        {
            line = string.Empty;
            try
            {
                if (!m_Initialized)
                    return false;

                if (m_currentPosition == m_Info.EndPosition)
                    return false;

                line = m_StrReader.ReadLine();
                if (line == null)
                    return false;
                this.m_ReadLines++;
                m_currentPosition = m_StrReader.GetCurrentIndex();

                return true;
            }
            catch (IOException)
            {
                throw;
            }
            catch
            {
            }

            return false;
        }

        /// <summary>
        /// Sets the status.
        /// </summary>
        /// <param name="value">If value is <value>true</value> tries to initialize. Otherwise calls the uninitialize method.</param>
        private void SetStatus(bool value)
        {
            if (value)
                this.Initialize();
            else
                this.Uninitialize();
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        /// <returns></returns>
        private bool Initialize()
        {
            try
            {
                if (this.m_Initialized)
                    this.Uninitialize();

                this.m_ReadLines = 0;
                this.m_CorruptedLines = 0;
                
                this.m_StrReader = new StreamReader(File.OpenRead(this.m_Info.Path));

                m_StrReader.SetCurrentIndex(m_Info.StartPosition);
                this.m_Initialized = true;
                m_currentPosition = m_Info.StartPosition;
            }
            catch
            {
                this.m_Initialized = false;
            }

            return this.m_Initialized;
        }

        /// <summary>
        /// Uninitializes this instance.
        /// </summary>
        private void Uninitialize()
        {
            try
            {
                this.m_Initialized = false;

                if (m_StrReader != null)
                {
                    m_StrReader.Close();
                    m_StrReader = null;
                }
            }
            catch
            { }
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Resets this instance.
        /// </summary>
        public void Reset()
        {
            if (this.m_Initialized)
            {
                this.Uninitialize();
                this.Initialize();
            }
        }

        /// <summary>
        /// Reads the next message.
        /// </summary>
        /// <param name="msg">The message.</param>
        /// <returns><c>true</c> if it succeeds, <c>false</c> otherwise.</returns>
        public bool ReadNextMessage(out PelnonoMessage msg)
        {
            msg = null;
            string line;
            if (!this.m_Initialized || !this.ReadNext(out line))
                return false;

            msg = new PelnonoMessage(line, this.m_Info.Version, this.m_Info.Columns);

            if (!msg.Valid)
                this.m_CorruptedLines++;

            return true;
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Gets the information about the TRC file.
        /// </summary>
        public TrcInfo Trace
        {
            get { return m_Info; }
        }

        /// <summary>
        /// Gets or sets if the reader has been initialized.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is active; otherwise, <c>false</c>.
        /// </value>
        public bool Active
        {
            get { return this.m_Initialized; }
            set { this.SetStatus(value); }
        }

        /// <summary>
        /// Gets the total data bytes.
        /// </summary>
        /// <value>
        /// The total data bytes.
        /// </value>
        public long TotalDataBytes
        {
            get
            {
                return m_Info.EndPosition - m_Info.StartPosition;
            }
        }

        /// <summary>
        /// Gets the lines total processed.
        /// </summary>
        public long ReadLines
        {
            get { return this.m_ReadLines; }
        }

        /// <summary>
        /// Gets the corrupted lines total.
        /// </summary>
        public long CorruptedLines
        {
            get { return this.m_CorruptedLines; }
        }

        /// <summary>
        /// Gets the valid messages readen.
        /// </summary>
        public long MessagesRead
        {
            get { return m_ReadLines - m_CorruptedLines; }
        }

        /// <summary>
        /// Gets the percent done.
        /// </summary>
        public double PercentDone
        {
            get { return ((double)(this.m_currentPosition - this.m_Info.StartPosition) * 100) / this.TotalDataBytes; }
        }
        #endregion
    }
}
