using System;
using System.IO;

using Peak.Extensions;
using Peak.Trace.PelnoNo;

namespace Peak.Trace.VectorAsc
{
    public class AscReader
    {
        #region Members

        private bool m_Initialized;
        private long m_currentPosition;
        private long m_ReadLines;
        private long m_CorruptedLines;
        private AscInfo m_Info;
        private StreamReader m_StrReader;

        #endregion

        #region Constructors and Destructor
        public AscReader(AscInfo info) : this(info, false) { }
        public AscReader(AscInfo info, bool initialize)
        {
            m_Info = info;

            if (initialize)
                this.Initialize();
        }
        
        ~AscReader()
        {
            Uninitialize();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Reads the next asc message in the trace file and updates current position.
        /// </summary>
        /// <param name="line">The asc text lines that was read</param>
        /// <returns>Returns True if a line was readed, False if some error ocurred.</returns>
        private bool ReadNext(out string line)
        {
            line = string.Empty;
            try
            {
                if (!m_Initialized)
                    return false;

                // We asume that the last lines of the valid messages contained in an ASC trace file,
                // this could be a range beteween start and end positions
                if (m_currentPosition == m_Info.EndPosition)
                    return false;

                line = m_StrReader.ReadLine();
                if (line == null)
                    return false;
                m_ReadLines++;
                m_currentPosition = m_StrReader.GetCurrentIndex();
                return true;
            }
            catch (IOException)
            {
                throw;
            }
            catch
            { }
            return false;
        }

        /// <summary>
        /// Initializes or terminates the StreamReader object
        /// </summary>
        /// <param name="value">True to initializes, False to terminates</param>
        private void SetStatus(bool value)
        {
            if (value)
                this.Initialize();
            else
                this.Uninitialize();
        }

        /// <summary>
        /// Initializes this instance of the AscReader class.
        /// </summary>
        /// <returns>True if it is initialized, False otherwise</returns>
        private bool Initialize() 
        {
            try
            {
                if (m_Initialized)
                    Uninitialize();

                m_ReadLines = 0;
                m_CorruptedLines = 0;

                m_StrReader = new StreamReader(File.OpenRead(m_Info.Path));
                m_StrReader.SetCurrentIndex(m_Info.StartPosition);
                m_Initialized = true;
                m_currentPosition = m_Info.StartPosition;
            }
            catch
            {
                m_Initialized = false;
            }

            return m_Initialized;
        }

        /// <summary>
        /// Uninitializes the StreamReader.
        /// </summary>
        private void Uninitialize()
        {
            try
            {
                m_Initialized = false;
                if (m_StrReader != null)
                {
                    m_StrReader.Close();
                    m_StrReader = null;
                }
            }
            catch
            {}
        }

        public void Reset()
        {
            if (m_Initialized)
            {
                Uninitialize();
                Initialize();
            }
        }

        public bool ReadNextMessage(out AscMessage msg)
        {
            msg = null;
            string line;

            if (!m_Initialized || !this.ReadNext(out line))
                return false;

            msg = new AscMessage(line, 
                                 m_Info.Version, 
                                 !m_Info.HexadecimalRepresentation, 
                                 m_Info.TimestampFormat);

            if (!msg.Valid)
                m_CorruptedLines++;

            return true;
        }

        #endregion

        #region Properties

        public AscInfo Trace { get { return m_Info; } }

        /// <summary>
        /// Gets/sets the activation state of this AscReader.
        /// </summary>
        public bool Active
        {
            get { return m_Initialized; }
            set { SetStatus(value); }
        }

        public long TotalDataBytes { get { return m_Info.EndPosition - m_Info.StartPosition; } }

        /// <summary>
        /// Gets the total number of lines read from the trace file.
        /// </summary>
        public long ReadLines { get { return m_ReadLines; } }

        public long CorruptedLines { get { return m_CorruptedLines; } }

        public long MessagesRead { get { return m_ReadLines - m_CorruptedLines; } }

        public double PercentDone { get { return (m_currentPosition - m_Info.StartPosition) * 100.0 / TotalDataBytes; } }

        #endregion
    }
}
