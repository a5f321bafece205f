/*
 * Reads the frame lines of a PLIN trace one by one, from the header end that PLinInfo reports up
 * to the file size. Each line becomes a PLinMessage, and the reader counts total and corrupted
 * lines. Nothing is opened until Initialize runs, either through the constructor flag or by
 * setting Active. Initialize reopens the file at StartPosition and resets the counters, and
 * Uninitialize closes it. Progress is tracked as the byte position after the last line read.
 */
namespace Peak.Trace.PLin
{
    using Peak.Extensions;

    using System.IO;

    public class PLinReader
    {

        private bool m_Initialized;

        private long m_currentPosition;
        private long m_ReadLines;
        private long m_CorruptedLines;

        PLinInfo m_Info;
		
        StreamReader m_StrReader;

        public PLinReader(PLinInfo info)
            : this(info, false)
        {
        }

        /// <summary>
        /// Passing false leaves the reader inactive, and ReadNextMessage returns false until Active
        /// is set to true.
        /// </summary>
        public PLinReader(PLinInfo info, bool initialize)
        {
            m_Info = info;

            if (initialize)
            {
                Initialize();
            }
        }

        /// <summary>
        /// Closes the file if the reader wasn't deactivated earlier.
        /// </summary>
        ~PLinReader()
        {
            Uninitialize();
        }


        /// <summary>
        /// Returns false at EndPosition or at the end of the stream. IO errors propagate to the
        /// caller, and any other exception ends reading with false.
        /// </summary>
        bool ReadNext(out string line)
        {
            line = string.Empty;

            try
            {
                if (!m_Initialized)
                {
                    return false;
                }

                if (m_currentPosition == m_Info.EndPosition)
                {
                    return false;
                }

                line = m_StrReader.ReadLine();
                if (line == null)
                {
                    return false;
                }

                m_ReadLines++;
                // Byte offset past the line just read; the end check and PercentDone use it.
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

        void SetStatus(bool value)
        {
            if (value)
            {
                Initialize();
            }
            else
            {
                Uninitialize();
            }
        }

        /// <summary>
        /// Reopening an active reader closes the old stream first. The counters restart at 0, and
        /// the stream is positioned at StartPosition so the header lines are skipped. A failure
        /// such as a missing file leaves the reader inactive.
        /// </summary>
        bool Initialize()
        {
            try
            {
                if (m_Initialized)
                {
                    Uninitialize();
                }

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

        void Uninitialize()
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
            {
            }
        }


        /// <summary>
        /// Only an active reader restarts; an inactive one stays closed.
        /// </summary>
        public void Reset()
        {
            if (m_Initialized)
            {
                Uninitialize();
                Initialize();
            }
        }

        /// <summary>
        /// Returns true for every line read, including lines that failed to parse, so callers must
        /// check msg.Valid, which also feeds CorruptedLines. False means no more lines or an
        /// inactive reader.
        /// </summary>
        public bool ReadNextMessage(out PLinMessage msg)
        {
            string msgStr;

            msg = null;

            if (!m_Initialized || !ReadNext(out msgStr))
            {
                return false;
            }

            msg = new PLinMessage(msgStr);

            if (!msg.Valid)
            {
                m_CorruptedLines++;
            }


            return true;
        }


        #region Properties
        public PLinInfo Trace
        {
            get { return m_Info; }
        }

        public bool Active
        {
            get { return m_Initialized; }
            set { SetStatus(value); }
        }

        public long TotalDataBytes
        {
            get { return m_Info.EndPosition - m_Info.StartPosition; }
        }

        public long ReadLines
        {
            get { return m_ReadLines; }
        }

        public long CorruptedLines
        {
            get { return m_CorruptedLines; }
        }

        /// <summary>
        /// Counts the lines that parsed as valid messages.
        /// </summary>
        public long MessagesRead
        {
            get { return m_ReadLines - m_CorruptedLines; }
        }

        /// <summary>
        /// Gives the bytes read as a percentage of the data area. For example, start 100, end 1100
        /// and position 600 give 50. When there are no data bytes, the division by zero gives NaN
        /// or infinity instead of throwing.
        /// </summary>
        public double PercentDone
        {
            get
            {
                return (m_currentPosition - m_Info.StartPosition) * 100d / TotalDataBytes;
            }
        }
        #endregion
    }
}
