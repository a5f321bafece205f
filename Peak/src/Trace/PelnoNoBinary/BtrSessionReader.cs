/*
 * Reads the messages of one session sector by sector, in the order its entry found: from the
 * entry's Start sector to the end of the session's run of sectors, then, for a session that
 * wrapped round, from the descriptor's start sector on, until SectorsCount sectors are read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Peak.Trace.PelnoNoBinary.Base;

namespace Peak.Trace.PelnoNoBinary
{
    public class BtrSessionReader
    {
        #region Attributes

        private bool m_Initialized;
        private BtrSessionEntry m_Entry;
        private BinaryReader m_Reader;

        /// <summary>
        /// Number of the session's sectors read so far, 0 to SectorsCount.
        /// </summary>
        private UInt32 m_SectorsRead;

        #endregion Attributes

        #region Initialization / Finalization

        /// <summary>
        /// Parameter constructor
        /// </summary>
        /// <param name="entry">Session to read</param>
        /// <param name="initialize">Opens the file at once</param>
        public BtrSessionReader(BtrSessionEntry entry, bool initialize)
        {
            m_Entry = entry;
            m_Initialized = false;

            if (initialize)
                Initialize();
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~BtrSessionReader()
        {
            Uninitialize();
        }

        private void Initialize()
        {
            m_Reader = new BinaryReader(File.Open(m_Entry.SourcePath, FileMode.Open, FileAccess.Read, FileShare.Read));
            m_SectorsRead = 0;
            m_Initialized = true;
        }

        private void Uninitialize()
        {
            m_Initialized = false;
            if (m_Reader != null)
            {
                m_Reader.Close();
                m_Reader = null;
            }
        }

        private void SetActivation(bool value)
        {
            if (m_Initialized ^ value)
            {
                if (value) Initialize();
                else Uninitialize();
            }
        }

        #endregion Initialization / Finalization

        #region Data Reading Interface

        /// <summary>
        /// Reads the session's next sector.
        /// </summary>
        /// <param name="messages">The sector's valid messages; empty once the session has ended</param>
        /// <returns>True if a sector was read</returns>
        public bool ReadNextSector(out SessionMessage[] messages)
        {
            List<SessionMessage> result = new List<SessionMessage>();
            UInt32 first = m_Entry.Description.StartLocation.Sector;
            UInt32 sector;
            DataSector data;

            messages = result.ToArray();
            if (!m_Initialized || (m_SectorsRead >= m_Entry.SectorsCount))
                return false;

            // The run holds SectorsCount sectors from the start sector; counting from Start and
            // wrapping inside the run gives the oldest-first order of a circular session.
            sector = first + ((m_Entry.Start.Sector - first + m_SectorsRead) % m_Entry.SectorsCount);
            m_Reader.BaseStream.Seek((long)sector * DataSector.Size, SeekOrigin.Begin);
            data = DataSector.Parse(m_Reader.ReadBytes(DataSector.Size));
            m_SectorsRead++;

            for (int i = 0; i < DataSector.MESSAGES_BLOCK_COUNT; i++)
                if (data[i].Valid)
                    result.Add(new SessionMessage(data[i]));

            messages = result.ToArray();
            return true;
        }

        #endregion Data Reading Interface

        #region Properties

        public bool Active
        {
            set { SetActivation(value); }
            get { return m_Initialized; }
        }

        /// <summary>
        /// Share of the session's sectors read, 0 to 100.
        /// </summary>
        public double PercentDone
        {
            get { return (m_SectorsRead * 100d) / m_Entry.SectorsCount; }
        }

        #endregion Properties
    }
}
