using System;
using System.IO;

using Peak.Trace.Binary.Base;

namespace Peak.Trace.Binary
{
    /// <summary>
    /// Defines the object (Data Provider) that reads BTRC files, record by record (layout in BtrcInfo.cs).
    /// </summary>
    public class BtrcReader
    {
        #region Members
        private bool m_Initialized;
        private BtrcInfo m_Info;
        private BinaryReader m_Reader;
        /// <summary>
        /// Position of the next record to read
        /// </summary>
        private long m_CurrentPosition;
        /// <summary>
        /// Position of the last record read
        /// </summary>
        private long m_RecordPosition;
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="BtrcReader"/> class.
        /// </summary>
        /// <param name="info">A valid instance of <see cref="BtrcInfo"/>.</param>
        public BtrcReader(BtrcInfo info)
        {
            m_Info = info;
        }

        ~BtrcReader()
        {
            Uninitialize();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Gets the end of the block that holds a position.
        /// </summary>
        private long GetBlockEnd(long position)
        {
            return Math.Min((position / BtrcInfo.BLOCK_SIZE + 1) * BtrcInfo.BLOCK_SIZE, m_Info.EndPosition);
        }

        private void SetStatus(bool value)
        {
            if (value)
                this.Initialize();
            else
                this.Uninitialize();
        }

        private bool Initialize()
        {
            try
            {
                if (m_Initialized)
                    Uninitialize();

                m_Reader = new BinaryReader(File.OpenRead(m_Info.Path));
                m_CurrentPosition = m_Info.StartPosition;
                m_RecordPosition = m_CurrentPosition;
                m_Initialized = true;
            }
            catch
            {
                m_Initialized = false;
            }
            return m_Initialized;
        }

        private void Uninitialize()
        {
            try
            {
                m_Initialized = false;
                if (m_Reader != null)
                {
                    m_Reader.Close();
                    m_Reader = null;
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Reads the next record as a message. Records that are not CAN frames come back as
        /// messages that are not Valid; the zero fill at a block end and a header whose size does
        /// not fit its block are passed over to the next block.
        /// </summary>
        /// <param name="msg">The message of the record read.</param>
        /// <returns><c>true</c> if a record was read, <c>false</c> at the end of the file.</returns>
        public bool ReadNextMessage(out PeakBinaryMessage msg)
        {
            msg = null;
            while (m_Initialized && m_CurrentPosition < m_Info.EndPosition)
            {
                long blockEnd = GetBlockEnd(m_CurrentPosition);
                int size = 0;
                if (blockEnd - m_CurrentPosition >= Native_Record.HeaderSize)
                {
                    m_Reader.BaseStream.Position = m_CurrentPosition + 2;
                    size = m_Reader.ReadUInt16();
                }
                if (size < Native_Record.HeaderSize || m_CurrentPosition + size > blockEnd)
                {
                    m_CurrentPosition = blockEnd;
                    continue;
                }

                m_Reader.BaseStream.Position = m_CurrentPosition;
                byte[] record = m_Reader.ReadBytes(size);
                m_RecordPosition = m_CurrentPosition;
                m_CurrentPosition += size;

                msg = new PeakBinaryMessage((RecordType)BitConverter.ToUInt16(record, 0), record, m_Info.TimeUnitExponent);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Moves past the rest of the block that the last record read came from.
        /// </summary>
        /// <param name="errorMessage">What was skipped.</param>
        public void SkipCurrentBlock(out string errorMessage)
        {
            long blockEnd = GetBlockEnd(m_RecordPosition);

            errorMessage = String.Format("Record at offset {0} failed; {1} bytes skipped from offset {2} to the block end at offset {3}",
                m_RecordPosition, blockEnd - m_CurrentPosition, m_CurrentPosition, blockEnd);
            m_CurrentPosition = blockEnd;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the information about the BTRC file.
        /// </summary>
        public BtrcInfo Trace
        {
            get { return m_Info; }
        }

        /// <summary>
        /// Gets or sets if the reader has been initialized (file open).
        /// </summary>
        public bool Active
        {
            get { return m_Initialized; }
            set { this.SetStatus(value); }
        }

        /// <summary>
        /// Gets the percent done.
        /// </summary>
        public double PercentDone
        {
            get { return ((double)m_CurrentPosition * 100) / m_Info.EndPosition; }
        }
        #endregion
    }
}
