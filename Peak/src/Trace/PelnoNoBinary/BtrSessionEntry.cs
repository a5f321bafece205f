/*
 * One session of a sector-based binary trace. The session's data sectors start at the start
 * sector of its descriptor and run while each sector carries the session's stamp, up to the next
 * session's start sector or the end of the file. A recorder that wrapped round leaves sectors of
 * two rounds in that run: the sectors from the first change of DataSector.RoundCount onwards are
 * the oldest, so reading starts there and wraps back to the start sector.
 */
using System;
using System.IO;
using Peak.Trace.PelnoNoBinary.Base;

namespace Peak.Trace.PelnoNoBinary
{
    public class BtrSessionEntry
    {
        #region Attributes

        private BtrInfo m_Trace;
        private int m_Index;
        private SessionDescriptor m_Description;

        /// <summary>
        /// Sectors of the run that carry the session's stamp; they lie from the descriptor's start
        /// sector on, and m_Start is the first of them in reading order.
        /// </summary>
        private UInt32 m_SectorsCount;
        private SessionLocation m_Start;
        private SessionLocation m_End;
        private bool m_IsCircular;

        #endregion Attributes

        #region Initialization / Finalization

        /// <summary>
        /// Parameter constructor
        /// </summary>
        /// <param name="trace">Information of the file that holds the session</param>
        /// <param name="index">Place of the session in the session table</param>
        /// <param name="description">Entry of the session table</param>
        /// <param name="reader">Reader over the file, used to find the session's sectors</param>
        /// <param name="limitSector">First sector that no longer belongs to the session's area</param>
        internal BtrSessionEntry(BtrInfo trace, int index, SessionDescriptor description, BinaryReader reader, UInt32 limitSector)
        {
            m_Trace = trace;
            m_Index = index;
            m_Description = description;
            FindSectors(reader, limitSector);
        }

        private void FindSectors(BinaryReader reader, UInt32 limitSector)
        {
            UInt32 first = m_Description.StartLocation.Sector;
            UInt32 sector = first;
            UInt32 oldest = first;
            byte round = 0;
            DataSector data;

            reader.BaseStream.Seek((long)first * DataSector.Size, SeekOrigin.Begin);
            while (sector < limitSector)
            {
                data = DataSector.Parse(reader.ReadBytes(DataSector.Size));
                if (!data.IsValid(m_Description.DateAndTime.TimeOfRun))
                    break;

                // The first change of round marks the oldest sector still in the file.
                if (sector == first)
                    round = data.RoundCount;
                else if ((oldest == first) && (data.RoundCount != round))
                    oldest = sector;
                sector++;
            }

            m_SectorsCount = sector - first;
            m_IsCircular = (oldest != first);
            m_Start = new SessionLocation(oldest, m_Description.StartLocation.CreatorID);
            m_End = new SessionLocation(m_IsCircular ? oldest - 1 : Math.Max(first, sector - 1), m_Description.StartLocation.CreatorID);
        }

        #endregion Initialization / Finalization

        #region Properties

        public string SourcePath
        {
            get { return m_Trace.Path; }
        }

        public int Index
        {
            get { return m_Index; }
        }

        public BtrInfo Trace
        {
            get { return m_Trace; }
        }

        public SessionDescriptor Description
        {
            get { return m_Description; }
        }

        public UInt32 SectorsCount
        {
            get { return m_SectorsCount; }
        }

        public SessionLocation Start
        {
            get { return m_Start; }
        }

        public SessionLocation End
        {
            get { return m_End; }
        }

        public bool IsCircular
        {
            get { return m_IsCircular; }
        }

        #endregion Properties
    }
}
