/*
 * Base of the records of a BTRC trace. Every record starts with a 4-byte header: its RecordType
 * (UInt16) and its total size in bytes (UInt16, header included), so a reader can walk the
 * records without knowing their types. The fields follow in the order each record's Pack lists
 * them, little-endian as BinaryWriter writes them; byte arrays carry a one-byte length and
 * strings BinaryWriter's length prefix and UTF-8 bytes. Pack is the one place a record names its
 * fields: Serialize runs it writing, Read runs it reading, so both always agree.
 */
using System;
using System.IO;

namespace Peak.Trace.Binary.Base
{
    /// <summary>
    /// Base of all the native records of a BTRC trace: header and field packing.
    /// </summary>
    public abstract class Native_Record : ISerializable
    {
        #region Members

        /// <summary>
        /// Size of the record header (type and size), in bytes.
        /// </summary>
        internal const int HeaderSize = 4;

        private ushort m_RecordType;
        private ushort m_Size;
        /// <summary>
        /// Set while Pack reads the fields; null while it writes them.
        /// </summary>
        private BinaryReader m_In;
        /// <summary>
        /// Set while Pack writes the fields; null while it reads them.
        /// </summary>
        private BinaryWriter m_Out;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a record of the given type.
        /// </summary>
        /// <param name="recordType">Type written in the record header</param>
        protected Native_Record(RecordType recordType)
        {
            m_RecordType = (ushort)recordType;
        }

        #endregion

        #region Packing

        /// <summary>
        /// Reads or writes the record's fields, in layout order, through the Field methods.
        /// </summary>
        protected abstract void Pack();

        /// <summary>
        /// Fills a record from raw bytes: header first, then the fields Pack lists.
        /// </summary>
        /// <param name="record">Empty record to fill</param>
        /// <param name="bytes">Raw bytes of the record, header included</param>
        /// <returns>The filled record</returns>
        /// <exception cref="EndOfStreamException">The bytes end before the fields do</exception>
        protected static T Read<T>(T record, byte[] bytes) where T : Native_Record
        {
            using (record.m_In = new BinaryReader(new MemoryStream(bytes)))
            {
                record.Field(ref record.m_RecordType);
                record.Field(ref record.m_Size);
                record.Pack();
            }
            record.m_In = null;
            return record;
        }

        /// <summary>
        /// Serializes the record: header with the final size, then the fields Pack lists.
        /// </summary>
        /// <returns>The raw bytes of the record</returns>
        /// <exception cref="OverflowException">The record is longer than a UInt16 can tell</exception>
        public byte[] Serialize()
        {
            MemoryStream stream = new MemoryStream();
            using (m_Out = new BinaryWriter(stream))
            {
                m_Out.Write(m_RecordType);
                m_Out.Write((ushort)0);
                Pack();
                m_Size = checked((ushort)stream.Length);
                m_Out.Seek(2, SeekOrigin.Begin);
                m_Out.Write(m_Size);
            }
            m_Out = null;
            return stream.ToArray();
        }

        /// <summary> Reads or writes one byte field. </summary>
        protected void Field(ref byte value)
        {
            if (m_In != null) value = m_In.ReadByte(); else m_Out.Write(value);
        }

        /// <summary> Reads or writes one ushort field. </summary>
        protected void Field(ref ushort value)
        {
            if (m_In != null) value = m_In.ReadUInt16(); else m_Out.Write(value);
        }

        /// <summary> Reads or writes one uint field. </summary>
        protected void Field(ref uint value)
        {
            if (m_In != null) value = m_In.ReadUInt32(); else m_Out.Write(value);
        }

        /// <summary> Reads or writes one ulong field. </summary>
        protected void Field(ref ulong value)
        {
            if (m_In != null) value = m_In.ReadUInt64(); else m_Out.Write(value);
        }

        /// <summary> Reads or writes one double field. </summary>
        protected void Field(ref double value)
        {
            if (m_In != null) value = m_In.ReadDouble(); else m_Out.Write(value);
        }

        /// <summary> Reads or writes one string field. </summary>
        protected void Field(ref string value)
        {
            if (m_In != null) value = m_In.ReadString(); else m_Out.Write(value);
        }

        /// <summary>
        /// Packs a byte array of up to 255 bytes behind a one-byte length.
        /// </summary>
        /// <exception cref="EndOfStreamException">The bytes end before the array does</exception>
        protected void Field(ref byte[] value)
        {
            if (m_In != null)
            {
                int length = m_In.ReadByte();
                value = m_In.ReadBytes(length);
                if (value.Length != length)
                    throw new EndOfStreamException("Record data ends before its length");
            }
            else
            {
                m_Out.Write(checked((byte)value.Length));
                m_Out.Write(value);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Type of the record, as its header tells.
        /// </summary>
        public RecordType RecordType => (RecordType)m_RecordType;

        #endregion
    }

    /// <summary>
    /// Base of the CAN frame records: time, bus, DLC, flags, ID and data.
    /// </summary>
    public abstract class Native_RecordCanFrame : Native_Record, ITimestampAdjustable
    {
        #region Members

        private ulong m_Timestamp;
        private byte m_Bus;
        private byte m_DLC;
        private ushort m_Flags;
        private uint m_ID;
        private byte[] m_Data = new byte[0];

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a CAN frame record.
        /// </summary>
        /// <param name="recordType">Type of the record</param>
        /// <param name="data">Data bytes</param>
        /// <param name="timestamp">Time of reception, in the file's time unit</param>
        /// <param name="bus">Zero-based bus index</param>
        /// <param name="dlc">Data length code</param>
        /// <param name="flags">Message flags</param>
        /// <param name="id">CAN identifier</param>
        protected Native_RecordCanFrame(RecordType recordType, byte[] data, ulong timestamp, byte bus, byte dlc, CAN_MessageFlags flags, uint id)
            : base(recordType)
        {
            m_Data = data;
            m_Timestamp = timestamp;
            m_Bus = bus;
            m_DLC = dlc;
            m_Flags = (ushort)flags;
            m_ID = id;
        }

        #endregion

        #region Methods

        protected override void Pack()
        {
            Field(ref m_Timestamp);
            Field(ref m_Bus);
            Field(ref m_DLC);
            Field(ref m_Flags);
            Field(ref m_ID);
            Field(ref m_Data);
        }

        /// <summary>
        /// Subtracts an offset from the record's time stamps.
        /// </summary>
        /// <param name="offset">Value subtracted, in the file's time unit</param>
        public virtual void AdjustTimestamp(ulong offset)
        {
            m_Timestamp -= offset;
        }

        #endregion

        #region Properties

        /// <summary> Time of reception, in the file's time unit. </summary>
        public ulong Timestamp => m_Timestamp;
        /// <summary> Zero-based bus index. </summary>
        public byte Bus => m_Bus;
        /// <summary> Data length code. </summary>
        public byte DLC => m_DLC;
        /// <summary> Message flags. </summary>
        public CAN_MessageFlags Flags => (CAN_MessageFlags)m_Flags;
        /// <summary> CAN identifier. </summary>
        public uint ID => m_ID;
        /// <summary> Data bytes (none for remote requests). </summary>
        public byte[] Data => m_Data;

        #endregion
    }

    /// <summary>
    /// Base of the transmitted CAN frame records, which add the time of sending.
    /// </summary>
    public abstract class Native_RecordCanTxFrame : Native_RecordCanFrame
    {
        private ulong m_TimestampSent;

        /// <summary>
        /// Initializes a transmitted CAN frame record; the other parameters as for <see cref="Native_RecordCanFrame"/>.
        /// </summary>
        /// <param name="timestampSent">Time of sending, in the file's time unit</param>
        protected Native_RecordCanTxFrame(RecordType recordType, byte[] data, ulong timestamp, ulong timestampSent, byte bus, byte dlc, CAN_MessageFlags flags, uint id)
            : base(recordType, data, timestamp, bus, dlc, flags, id)
        {
            m_TimestampSent = timestampSent;
        }

        protected override void Pack()
        {
            base.Pack();
            Field(ref m_TimestampSent);
        }

        public override void AdjustTimestamp(ulong offset)
        {
            base.AdjustTimestamp(offset);
            m_TimestampSent -= offset;
        }

        /// <summary> Time of sending, in the file's time unit. </summary>
        public ulong TimestampSent => m_TimestampSent;
    }
}
