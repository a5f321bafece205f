/*
 * The records of a BTRC trace. Each one lists its fields once, in Pack, after the 4-byte header
 * that Native_Record writes; times are in the file's time unit (BtrcInfo.TimeUnitExponent) and
 * buses are zero-based. Parse fills a record from raw bytes and throws when they end too soon;
 * it does not check the type, which PeakBinaryMessage compares with RecordType.
 */
using System;

namespace Peak.Trace.Binary.Base
{
    #region Text and trace records

    /// <summary>
    /// Text record: a comment or a message that is not a CAN frame.
    /// </summary>
    public sealed class Native_RecordTextMsg : Native_Record
    {
        /// <summary>
        /// Not readonly because Pack hands it to Field by ref, and C# allows a ref to a readonly
        /// field only inside a constructor. The same holds for every record field below.
        /// </summary>
        private string m_Message;

        /// <summary>
        /// Public, so code can build a text record from a string. Parse reaches the same
        /// constructor with String.Empty, and Read then fills the record from the bytes.
        /// </summary>
        public Native_RecordTextMsg(string message)
            : base(RecordType.RECORD_TRC_TXTMESSAGE)
        {
            m_Message = message;
        }

        /// <summary>
        /// The record type in the bytes is not compared here, so a caller that passes another
        /// record's bytes gets a text record filled from them.
        /// </summary>
        public static Native_RecordTextMsg Parse(byte[] bytes)
        {
            return Read(new Native_RecordTextMsg(String.Empty), bytes);
        }

        protected override void Pack()
        {
            // The string is the only field, so the whole body after the header is this text.
            Field(ref m_Message);
        }

        /// <summary> Text of the record. </summary>
        public string Message => m_Message;
    }

    /// <summary>
    /// Counter record: how many records and messages a trace holds.
    /// </summary>
    public sealed class Native_RecordCounter : Native_Record
    {
        /// <summary>
        /// Counts as the file stores them; nothing here checks them against the records the trace
        /// actually holds.
        /// </summary>
        private uint m_TotalRecordsCount;
        private uint m_TotalMessagesCount;

        /// <summary>
        /// Private, so a counter record comes only from Parse and can't be built in code. The
        /// status, error, bus load, bit rate, critical and overrun records follow the same pattern.
        /// </summary>
        private Native_RecordCounter()
            : base(RecordType.RECORD_TRC_COUNTER)
        {
        }

        public static Native_RecordCounter Parse(byte[] bytes)
        {
            return Read(new Native_RecordCounter(), bytes);
        }

        protected override void Pack()
        {
            // Pack order is byte order: the record count comes first, then the message count.
            // Swapping these lines would swap the two values read from existing files.
            Field(ref m_TotalRecordsCount);
            Field(ref m_TotalMessagesCount);
        }

        public uint TotalRecordsCount => m_TotalRecordsCount;
        public uint TotalMessagesCount => m_TotalMessagesCount;
    }

    /// <summary>
    /// Information record, the first record of every BTRC file: layout version, time unit and
    /// start time.
    /// </summary>
    internal sealed class Native_RecordTrcInfo : Native_Record
    {
        private byte m_VersionMajor;
        private byte m_VersionMinor;
        /// <summary>
        /// Holds a signed exponent in an unsigned byte; TimeUnitExponent reads it back through
        /// sbyte.
        /// </summary>
        private byte m_TimeUnitExponent;
        private double m_StartTime;

        /// <param name="version">Layout version, one decimal (e.g. 1.0)</param>
        /// <param name="timeUnitExponent">Decimal exponent of the time unit in seconds (-6: microseconds)</param>
        /// <param name="startTime">Start time in days since 1899-12-30</param>
        public Native_RecordTrcInfo(double version, int timeUnitExponent, double startTime)
            : base(RecordType.RECORD_TRC_INFO)
        {
            // Truncation keeps the integer part, e.g. 1.0 gives 1 and 2.3 gives 2.
            m_VersionMajor = (byte)Math.Truncate(version);
            // Only one decimal survives. It uses rounding rather than truncation because doubles
            // are inexact: 2.3 − 2 is 0.2999999999999998, times 10 is 2.999999999999998, which
            // rounds to 3 but would truncate to 2. Math.Round sends halves to the even neighbour,
            // so 1.25 gives minor 2.
            m_VersionMinor = (byte)Math.Round((version - m_VersionMajor) * 10);
            // The sbyte step keeps the two's-complement bits: -6 becomes sbyte -6, then byte 250
            // (0xFA), and TimeUnitExponent turns 250 back into -6. In an unchecked context, a
            // value outside -128..127 wraps and does not come back unchanged.
            m_TimeUnitExponent = (byte)(sbyte)timeUnitExponent;
            m_StartTime = startTime;
        }

        public static Native_RecordTrcInfo Parse(byte[] bytes)
        {
            // The three zeros only make a blank record for Read to fill from the bytes.
            return Read(new Native_RecordTrcInfo(0, 0, 0), bytes);
        }

        protected override void Pack()
        {
            // The layout after the header is major, minor, exponent, start time, in this order;
            // reordering changes how existing files are read.
            Field(ref m_VersionMajor);
            Field(ref m_VersionMinor);
            Field(ref m_TimeUnitExponent);
            Field(ref m_StartTime);
        }

        /// <summary>
        /// Undoes the constructor's split: major 1 and minor 0 give 1.0, major 2 and minor 3 give
        /// 2.3.
        /// </summary>
        public double Version => m_VersionMajor + m_VersionMinor / 10.0;
        /// <summary>
        /// Reinterprets the stored byte as signed: 250 gives -6, 3 gives 3.
        /// </summary>
        public int TimeUnitExponent => (sbyte)m_TimeUnitExponent;
        public double StartTime => m_StartTime;
    }

    #endregion

    #region CAN frame records

    /// <summary> Received CAN data frame. </summary>
    public sealed class Native_RecordCanRxMsg : Native_RecordCanFrame
    {
        /// <summary>
        /// The frame fields are handled by Native_RecordCanFrame; this class only adds its record
        /// type and Parse.
        /// </summary>
        public Native_RecordCanRxMsg(byte[] data, ulong timestamp, byte bus, byte dlc, CAN_MessageFlags flags, uint id)
            : base(RecordType.RECORD_CAN_RX_MSG, data, timestamp, bus, dlc, flags, id)
        {
        }

        public static Native_RecordCanRxMsg Parse(byte[] bytes)
        {
            // The empty array and zeros are placeholders that Read replaces from the bytes.
            return Read(new Native_RecordCanRxMsg(new byte[0], 0, 0, 0, 0, 0), bytes);
        }
    }

    /// <summary> Received CAN remote request. </summary>
    public sealed class Native_RecordCanRxRtrMsg : Native_RecordCanFrame
    {
        /// <summary>
        /// A remote request carries no data bytes, so the constructor supplies the empty array
        /// itself while the caller still passes dlc.
        /// </summary>
        public Native_RecordCanRxRtrMsg(ulong timestamp, byte bus, byte dlc, CAN_MessageFlags flags, uint id)
            : base(RecordType.RECORD_CAN_RX_RTR, new byte[0], timestamp, bus, dlc, flags, id)
        {
        }

        public static Native_RecordCanRxRtrMsg Parse(byte[] bytes)
        {
            return Read(new Native_RecordCanRxRtrMsg(0, 0, 0, 0, 0), bytes);
        }
    }

    /// <summary> Received CAN FD frame. </summary>
    public sealed class Native_RecordCanRxFdMsg : Native_RecordCanFrame
    {
        /// <summary>
        /// Takes the same arguments as Native_RecordCanRxMsg and differs from it only in the record
        /// type passed to the base.
        /// </summary>
        public Native_RecordCanRxFdMsg(byte[] data, ulong timestamp, byte bus, byte dlc, CAN_MessageFlags flags, uint id)
            : base(RecordType.RECORD_CAN_RX_FD, data, timestamp, bus, dlc, flags, id)
        {
        }

        public static Native_RecordCanRxFdMsg Parse(byte[] bytes)
        {
            return Read(new Native_RecordCanRxFdMsg(new byte[0], 0, 0, 0, 0, 0), bytes);
        }
    }

    /// <summary> Transmitted CAN data frame. </summary>
    public sealed class Native_RecordCanTxMsg : Native_RecordCanTxFrame
    {
        /// <summary>
        /// Transmit records carry a second time, timestampSent, beside timestamp, and pass both to
        /// Native_RecordCanTxFrame.
        /// </summary>
        public Native_RecordCanTxMsg(byte[] data, ulong timestamp, ulong timestampSent, byte bus, byte dlc, CAN_MessageFlags flags, uint id)
            : base(RecordType.RECORD_CAN_TX_MSG, data, timestamp, timestampSent, bus, dlc, flags, id)
        {
        }

        public static Native_RecordCanTxMsg Parse(byte[] bytes)
        {
            // Seven placeholders match the constructor's seven parameters; Read replaces them from
            // the bytes.
            return Read(new Native_RecordCanTxMsg(new byte[0], 0, 0, 0, 0, 0, 0), bytes);
        }
    }

    /// <summary> Transmitted CAN remote request. </summary>
    public sealed class Native_RecordCanTxRtrMsg : Native_RecordCanTxFrame
    {
        /// <summary>
        /// Like the received remote request, this builds the empty data array itself and keeps the
        /// caller's dlc.
        /// </summary>
        public Native_RecordCanTxRtrMsg(ulong timestamp, ulong timestampSent, byte bus, byte dlc, CAN_MessageFlags flags, uint id)
            : base(RecordType.RECORD_CAN_TX_RTR, new byte[0], timestamp, timestampSent, bus, dlc, flags, id)
        {
        }

        public static Native_RecordCanTxRtrMsg Parse(byte[] bytes)
        {
            return Read(new Native_RecordCanTxRtrMsg(0, 0, 0, 0, 0, 0), bytes);
        }
    }

    /// <summary> Transmitted CAN FD frame. </summary>
    public sealed class Native_RecordCanTxFdMsg : Native_RecordCanTxFrame
    {
        /// <summary>
        /// Differs from Native_RecordCanTxMsg only in the record type passed to the base.
        /// </summary>
        public Native_RecordCanTxFdMsg(byte[] data, ulong timestamp, ulong timestampSent, byte bus, byte dlc, CAN_MessageFlags flags, uint id)
            : base(RecordType.RECORD_CAN_TX_FD, data, timestamp, timestampSent, bus, dlc, flags, id)
        {
        }

        public static Native_RecordCanTxFdMsg Parse(byte[] bytes)
        {
            return Read(new Native_RecordCanTxFdMsg(new byte[0], 0, 0, 0, 0, 0, 0), bytes);
        }
    }

    #endregion

    #region CAN bus records

    /// <summary>
    /// CAN driver status. The status byte holds bit 0 warning, bit 1 passive, bit 2 bus off.
    /// </summary>
    public sealed class Native_RecordCanStatus : Native_Record
    {
        private ulong m_Timestamp;
        private byte m_Bus;
        /// <summary>
        /// The raw status byte is kept whole; the three bool properties each test one bit, and bits
        /// above bit 2 are stored but not exposed.
        /// </summary>
        private byte m_Status;

        private Native_RecordCanStatus()
            : base(RecordType.RECORD_CAN_STATUS)
        {
        }

        public static Native_RecordCanStatus Parse(byte[] bytes)
        {
            return Read(new Native_RecordCanStatus(), bytes);
        }

        protected override void Pack()
        {
            Field(ref m_Timestamp);
            Field(ref m_Bus);
            Field(ref m_Status);
        }

        public ulong Timestamp => m_Timestamp;
        public byte Bus => m_Bus;
        /// <summary>
        /// The bits are independent, so several can be set at once: status 0x05 gives BusWarning
        /// true, BusPassive false and BusOff true.
        /// </summary>
        public bool BusWarning => (m_Status & 0x01) != 0;
        public bool BusPassive => (m_Status & 0x02) != 0;
        public bool BusOff => (m_Status & 0x04) != 0;
    }

    /// <summary>
    /// CAN error frame, or error counter change when ErrorType is CAN_ERROR_DECREMENT.
    /// </summary>
    public sealed class Native_RecordCanError : Native_Record
    {
        private ulong m_Timestamp;
        private byte m_Bus;
        private byte m_Direction;
        /// <summary>
        /// Direction, type and code each take one byte here and are cast to their enums only by the
        /// properties.
        /// </summary>
        private byte m_ErrorType;
        private byte m_ErrorCode;
        private byte m_ReceptionErrorsCount;
        private byte m_TransmissionErrorsCount;

        private Native_RecordCanError()
            : base(RecordType.RECORD_CAN_ERROR)
        {
        }

        public static Native_RecordCanError Parse(byte[] bytes)
        {
            return Read(new Native_RecordCanError(), bytes);
        }

        protected override void Pack()
        {
            // Pack order: timestamp, bus, direction, error type, error code, then the reception
            // and transmission counters.
            Field(ref m_Timestamp);
            Field(ref m_Bus);
            Field(ref m_Direction);
            Field(ref m_ErrorType);
            Field(ref m_ErrorCode);
            Field(ref m_ReceptionErrorsCount);
            Field(ref m_TransmissionErrorsCount);
        }

        public ulong Timestamp => m_Timestamp;
        public byte Bus => m_Bus;
        /// <summary>
        /// The byte is cast without checking, so a value with no matching enum member still comes
        /// back as an unnamed enum value.
        /// </summary>
        public CAN_ErrorDirection Direction => (CAN_ErrorDirection)m_Direction;
        public CAN_ErrorType ErrorType => (CAN_ErrorType)m_ErrorType;
        public CAN_ErrorCode ErrorCode => (CAN_ErrorCode)m_ErrorCode;
        public byte ReceptionErrorsCount => m_ReceptionErrorsCount;
        public byte TransmissionErrorsCount => m_TransmissionErrorsCount;
    }

    /// <summary> Measured CAN bus load, in percent. </summary>
    public sealed class Native_RecordCanBusLoad : Native_Record
    {
        private ulong m_Timestamp;
        private byte m_Bus;
        /// <summary>
        /// The byte passes through as stored; nothing here keeps it within 0..100.
        /// </summary>
        private byte m_BusLoad;

        private Native_RecordCanBusLoad()
            : base(RecordType.RECORD_CAN_BUSLOAD)
        {
        }

        public static Native_RecordCanBusLoad Parse(byte[] bytes)
        {
            return Read(new Native_RecordCanBusLoad(), bytes);
        }

        protected override void Pack()
        {
            Field(ref m_Timestamp);
            Field(ref m_Bus);
            Field(ref m_BusLoad);
        }

        public ulong Timestamp => m_Timestamp;
        public byte Bus => m_Bus;
        public byte BusLoad => m_BusLoad;
    }

    /// <summary> CAN bit rate (arbitration phase). </summary>
    public sealed class Native_RecordCanBitrate : Native_Record
    {
        private byte m_Bus;
        private byte m_WarningLimit;
        /// <summary>
        /// Read as a 32-bit unsigned value and cast to ClockFrequency by ClockFreqeuncy; like the
        /// error enums, an unlisted value comes back unnamed.
        /// </summary>
        private uint m_ClockFrequency;
        private ushort m_BRP;
        private ushort m_TSEG1;
        private ushort m_TSEG2;
        private ushort m_SJW;

        private Native_RecordCanBitrate()
            : base(RecordType.RECORD_CAN_BITRATE)
        {
        }

        public static Native_RecordCanBitrate Parse(byte[] bytes)
        {
            return Read(new Native_RecordCanBitrate(), bytes);
        }

        protected override void Pack()
        {
            // The timing parameters are returned raw; no bit rate is computed from them here.
            Field(ref m_Bus);
            Field(ref m_WarningLimit);
            Field(ref m_ClockFrequency);
            Field(ref m_BRP);
            Field(ref m_TSEG1);
            Field(ref m_TSEG2);
            Field(ref m_SJW);
        }

        public byte Bus => m_Bus;
        public byte WarningLimit => m_WarningLimit;
        public ClockFrequency ClockFreqeuncy => (ClockFrequency)m_ClockFrequency;
        public ushort BRP => m_BRP;
        public ushort TSEG1 => m_TSEG1;
        public ushort TSEG2 => m_TSEG2;
        public ushort SJW => m_SJW;
    }

    /// <summary> CAN FD bit rate (nominal and data phase). </summary>
    public sealed class Native_RecordCanBitrateFd : Native_Record
    {
        /// <summary>
        /// Shares its first three fields, in the same order, with Native_RecordCanBitrate, then
        /// holds two timing sets.
        /// </summary>
        private byte m_Bus;
        private byte m_WarningLimit;
        private uint m_ClockFrequency;
        private ushort m_NominalBRP;
        private ushort m_NominalTSEG1;
        private ushort m_NominalTSEG2;
        private ushort m_NominalSJW;
        private ushort m_DataBRP;
        private ushort m_DataTSEG1;
        private ushort m_DataTSEG2;
        private ushort m_DataSJW;

        private Native_RecordCanBitrateFd()
            : base(RecordType.RECORD_CAN_BITRATE_FD)
        {
        }

        public static Native_RecordCanBitrateFd Parse(byte[] bytes)
        {
            return Read(new Native_RecordCanBitrateFd(), bytes);
        }

        protected override void Pack()
        {
            // The four nominal values come before the four data-phase values. Mixing the order
            // would read data-phase timing as nominal timing from existing files.
            Field(ref m_Bus);
            Field(ref m_WarningLimit);
            Field(ref m_ClockFrequency);
            Field(ref m_NominalBRP);
            Field(ref m_NominalTSEG1);
            Field(ref m_NominalTSEG2);
            Field(ref m_NominalSJW);
            Field(ref m_DataBRP);
            Field(ref m_DataTSEG1);
            Field(ref m_DataTSEG2);
            Field(ref m_DataSJW);
        }

        public byte Bus => m_Bus;
        public byte WarningLimit => m_WarningLimit;
        public ClockFrequency ClockFreqeuncy => (ClockFrequency)m_ClockFrequency;
        public ushort NominalBRP => m_NominalBRP;
        public ushort NominalTSEG1 => m_NominalTSEG1;
        public ushort NominalTSEG2 => m_NominalTSEG2;
        public ushort NominalSJW => m_NominalSJW;
        public ushort DataBRP => m_DataBRP;
        public ushort DataTSEG1 => m_DataTSEG1;
        public ushort DataTSEG2 => m_DataTSEG2;
        public ushort DataSJW => m_DataSJW;
    }

    /// <summary> Critical section notification of the recording hardware. </summary>
    public sealed class Native_RecordCanCritical : Native_Record
    {
        /// <summary>
        /// Holds only a time and a bus; the record type itself is the notification.
        /// </summary>
        private ulong m_Timestamp;
        private byte m_Bus;

        private Native_RecordCanCritical()
            : base(RecordType.RECORD_CAN_CRITICAL)
        {
        }

        public static Native_RecordCanCritical Parse(byte[] bytes)
        {
            return Read(new Native_RecordCanCritical(), bytes);
        }

        protected override void Pack()
        {
            Field(ref m_Timestamp);
            Field(ref m_Bus);
        }

        public ulong Timestamp => m_Timestamp;
        public byte Bus => m_Bus;
    }

    /// <summary> Receive overrun notification: how many messages were lost. </summary>
    public sealed class Native_RecordCanOverrun : Native_Record
    {
        private ulong m_Timestamp;
        private byte m_Bus;
        /// <summary>
        /// A 32-bit count, so one record can report up to 4294967295 lost messages.
        /// </summary>
        private uint m_Overruns;

        private Native_RecordCanOverrun()
            : base(RecordType.RECORD_CAN_OVERRUN)
        {
        }

        public static Native_RecordCanOverrun Parse(byte[] bytes)
        {
            return Read(new Native_RecordCanOverrun(), bytes);
        }

        protected override void Pack()
        {
            // Pack order: timestamp, bus, then the overrun count.
            Field(ref m_Timestamp);
            Field(ref m_Bus);
            Field(ref m_Overruns);
        }

        public ulong Timestamp => m_Timestamp;
        public byte Bus => m_Bus;
        public uint Overruns => m_Overruns;
    }

    #endregion
}
