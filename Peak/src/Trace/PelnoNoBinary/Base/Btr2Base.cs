/*
 * Defines the packed records of the trace file and converts them to and from raw bytes by
 * marshaling through unmanaged memory. A SessionDescriptor chains four 8-byte parts: SessionInfo
 * holds the format version, firmware version, session kind and link sector; SessionDateTime holds
 * the date and time fields; SessionTimestamp holds a 64-bit microsecond count split into two
 * 32-bit halves; SessionLocation holds the start sector. MsgEntry is the 20-byte record for one
 * message. Sector numbers become byte offsets by multiplying with DataSector.Size. Each Parse
 * copies exactly Size bytes from the start of its array, and each TryParse turns any failure into
 * false with a null result.
 */
using System;
using System.Runtime.InteropServices;

namespace Peak.Trace.PelnoNoBinary.Base
{
    #region Session Information

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct SessionInfo
    {
        public static int Size { get; private set; }

        [MarshalAs(UnmanagedType.U1)]
        private byte m_Version;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
        private byte[] m_Data;

        static SessionInfo()
        {
            // Evaluates to 8: one byte plus the seven-byte inline array.
            Size = Marshal.SizeOf(typeof(SessionInfo));
        }

        internal static SessionInfo Parse(byte[] rawMessage)
        {
            // Reads the first Size bytes of rawMessage; Marshal.Copy throws if the array is null
            // or shorter, which TryParse turns into false.
            int length = SessionInfo.Size;
            SessionInfo stuff = new SessionInfo();

            // Allocate unmanaged memory to represent this structure.
            IntPtr buffer = Marshal.AllocHGlobal(length);
            try
            {
                // Copy the bytes into the unmanaged memory.
                Marshal.Copy(rawMessage, 0, buffer, length);

                // Now copy the unmanaged memory into the structure.
                stuff = (SessionInfo)Marshal.PtrToStructure(buffer, stuff.GetType());
            }
            finally
            {
                // Free the unmanaged memory. This marshalling technique can lead to
                // memory leaks if we don't free the memory allocated.
                Marshal.FreeHGlobal(buffer);
            }
            return (stuff);
        }

        internal static bool TryParse(byte[] rawMessage, out SessionInfo? result)
        {
            try
            {
                result = Parse(rawMessage);
                return (true);
            }
            catch (Exception)
            {
                result = null;
                return (false);
            }
        }

        private Version GetFirmwareVersion()
        {
            // A struct created with new has no data array until a setter runs, so each getter
            // returns a default in that case.
            if (m_Data == null)
                return (new Version(0, 0));
            
            // Before version 2 the firmware is always reported as 1.0; for example, version 3 with
            // bytes 2 and 5 gives 2.5.
            return m_Version < 2 ? new Version(1, 0) : new Version(m_Data[0], m_Data[1]);
        }

        private void SetFirmwareVersion(Version value)
        {
            if (m_Data == null) m_Data = new byte[7];
            // Major and Minor are cast to byte, so only their low eight bits are stored; for
            // example, 300 stores 44.
            m_Data[0] = (byte)value.Major;
            m_Data[1] = (byte)value.Minor;
        }

        private SessionKind GetSessionType()
        {
            if (m_Data == null)
                return (SessionKind.Data);

            // Versions before 3 carry no kind byte, so they always read as Data.
            return (m_Version < 3 ? SessionKind.Data : (SessionKind)m_Data[2]);
        }

        private void SetSessionType(SessionKind value)
        {
            if (m_Data == null) m_Data = new byte[7];
            m_Data[2] = (byte)value;
        }

        private UInt32 GetLinkStartSector()
        {
            if (m_Data == null) 
                return (0);

            // BitConverter reads bytes 3 to 6 in the machine's byte order; versions before 3
            // report sector 0.
            return (m_Version < 3 ? 0 : BitConverter.ToUInt32(m_Data, 3));
        }

        private void SetLinkStartSector(UInt32 value)
        {
            if (m_Data == null) m_Data = new byte[7];

            // Stores the sector in bytes 3 to 6 in the same byte order the getter reads back.
            Array.Copy(BitConverter.GetBytes(value), 0, m_Data, 3, 4);
        }

        private UInt32 GetLinkStartPosition()
        {
            if (m_Data == null) 
                return (0);

            // Turns the link sector into a byte offset; for example, sector 2 gives 2 *
            // DataSector.Size.
            return (m_Version < 3 ? 0 : (UInt32)(BitConverter.ToUInt32(m_Data, 3) * DataSector.Size));
        }
        #region Attributes

        public byte TraceVersion
        {
            set { m_Version = value; }
            get { return (m_Version); }
        }

        public Version FirmwareVersion
        {
            set { SetFirmwareVersion(value); }
            get { return GetFirmwareVersion(); }
        }

        public SessionKind Kind
        {
            set { SetSessionType(value); }
            get { return GetSessionType(); }
        }

        public UInt32 LinkPosition
        {
            get { return GetLinkStartPosition(); }
        }

        public UInt32 LinkSector
        {
            set { SetLinkStartSector(value); }
            get { return GetLinkStartSector(); }
        }

        public Boolean ValidLink
        {
            // Needs both the Link kind and a non-zero offset, so versions before 3 never qualify
            // because their kind reads as Data.
            get { return ((Kind == SessionKind.Link) && (LinkPosition != 0)); }
        }
        #endregion Attributes
    }

    #endregion Session Information

    #region Session Date and Time

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct SessionDateTime : IComparable<SessionDateTime>
    {
        public static Int32 Size { get; private set; }

        #region Attributes

        [MarshalAs(UnmanagedType.U1)]
        private byte m_Hundreds;
        [MarshalAs(UnmanagedType.U1)]
        private byte m_Second;
        [MarshalAs(UnmanagedType.U1)]
        private byte m_Minute;
        [MarshalAs(UnmanagedType.U1)]
        private byte m_Hour;

        [MarshalAs(UnmanagedType.U1)]
        private byte m_DayOfWeek;
        [MarshalAs(UnmanagedType.U1)]
        private byte m_DayOfMonth;
        [MarshalAs(UnmanagedType.U1)]
        private byte m_Month;
        [MarshalAs(UnmanagedType.U1)]
        private byte m_Year;

        #endregion Attributes

        #region Initialization / Finalization

        /// <summary>
        /// Static constructor
        /// </summary>
        static SessionDateTime()
        {
            Size = Marshal.SizeOf(typeof(SessionDateTime));
        }

        /// <summary>
        /// Parameter constructor
        /// </summary>
        public SessionDateTime(byte year, byte month, byte day, byte hour, byte minute, byte second, byte hundreds)
        {
            m_Year = (year);
            m_Month = (month);
            m_DayOfMonth = (day);
            try
            {
                // Only fills the day of week. An impossible date such as (23, 2, 30) makes
                // DateTime throw, and 0xFF then marks the value so CompareTo avoids converting it.
                m_DayOfWeek = (byte)((new DateTime(year + 2000, month, day)).DayOfWeek);
            }
            catch
            {
                m_DayOfWeek = 0xFF;
            }

            m_Hour = (hour);
            m_Minute = (minute);
            m_Second = (second);
            m_Hundreds = (hundreds);
        }

        public SessionDateTime(DateTime dateAndTime)
        {
            m_DayOfWeek = (byte)dateAndTime.DayOfWeek;
            m_DayOfMonth = (byte)dateAndTime.Day;
            m_Month = (byte)(dateAndTime.Month);
            // The year must lie between 2000 and 2255 to fit the byte. For example, 2023-04-09
            // 13:05:30.457 stores 23, 4, 9, 13, 5, 30 and 45 hundredths; the last millisecond
            // digit is dropped.
            m_Year = (byte)(dateAndTime.Year - 2000);

            m_Hundreds = (byte)(dateAndTime.Millisecond / 10);
            m_Second = (byte)dateAndTime.Second;
            m_Minute = (byte)dateAndTime.Minute;
            m_Hour = (byte)dateAndTime.Hour;
        }


        #endregion Initialization / Finalization

        #region Functions

        private Int32 GetTimeOfRun()
        {
            // Packs hour, minute, second and hundredths from most to least significant byte, so
            // integer order matches time order; for example, 13:05:30.25 gives 0x0D051E19.
            return ((m_Hour << 24) | (m_Minute << 16) | (m_Second << 8) | (m_Hundreds));
        }

        private Int32 GetDateOfRun()
        {
            // Same packing for the date; for example, year 23, month 4, day 9 gives 0x170409.
            return ((m_Year << 16) | (m_Month << 8) | (m_DayOfMonth));
        }

        #endregion Functions

        #region Parsing

        private static SessionDateTime Parse(Byte[] rawMessage)
        {
            Int32 length = SessionDateTime.Size;
            SessionDateTime stuff = new SessionDateTime();

            // Allocate unmanaged memory to represent this structure.
            IntPtr buffer = Marshal.AllocHGlobal(length);
            try
            {
                // Copy the bytes into the unmanaged memory.
                Marshal.Copy(rawMessage, 0, buffer, length);

                // Now copy the unmanaged memory into the structure.
                stuff = (SessionDateTime)Marshal.PtrToStructure(buffer, stuff.GetType());
            }
            finally
            {
                // Free the unmanaged memory. This marshalling technique can lead to
                // memory leaks if we don't free the memory allocated.
                Marshal.FreeHGlobal(buffer);
            }
            return (stuff);
        }

        private static Boolean TryParse(byte deviceOwner, Byte[] rawMessage, out SessionDateTime? result)
        {
            try
            {
                result = Parse(rawMessage);
                return (true);
            }
            catch (Exception)
            {
                result = null;
                return (false);
            }
        }

        #endregion Parsing

        public static explicit operator DateTime(SessionDateTime routerDateTime)
        {
            try
            {
                // Hundredths become milliseconds times ten, so 45 gives 450 ms.
                return new DateTime(routerDateTime.m_Year + 2000, routerDateTime.m_Month, routerDateTime.m_DayOfMonth, routerDateTime.m_Hour, routerDateTime.m_Minute, routerDateTime.m_Second, routerDateTime.m_Hundreds * 10);
            }
            catch
            {
                // An impossible stored date yields DateTime's default of 0001-01-01 instead of
                // throwing; comparisons and the Double conversion then see that value.
                return default(DateTime);
            }
        }

        public static explicit operator SessionDateTime(DateTime dateTime)
        {
            return new SessionDateTime(dateTime);
        }


        public static explicit operator Double(SessionDateTime routerDateTime)
        {
            // Counts days from 1899-12-30, with the time of day as a fraction, the same origin
            // WriteHeader uses; for example, 2000-01-01 12:00 gives 36526.5.
            DateTime originDate = new DateTime(1899, 12, 30);
            DateTime converted = (DateTime)routerDateTime;
            TimeSpan result = converted - originDate;
            return result.TotalDays;
        }

        #region Interfaces Implementation

        // IComparable
        //
        public Int32 CompareTo(SessionDateTime other)
        {
            // Counter-based
            if (m_DayOfWeek == 0xFF)
                return (CompareAsInteger(other));

            // DateTime-based
            return (CompareAsDateTime(other));
        }

        /// <summary>
        /// Used when this value's own date was valid; if the other side holds an impossible date,
        /// it converts to the default DateTime and sorts first.
        /// </summary>
        private Int32 CompareAsDateTime(SessionDateTime other)
        {
            return (((DateTime)this).CompareTo((DateTime)other));
        }

        /// <summary>
        /// Compares the packed date and then the packed time as integers, so even impossible dates
        /// order field by field; for example, month 13 sorts after month 12.
        /// </summary>
        private Int32 CompareAsInteger(SessionDateTime other)
        {
            Int32 result = DateOfRun.CompareTo(other.DateOfRun);

            if (result == 0)
                result = TimeOfRun.CompareTo(other.TimeOfRun);

            return (result);
        }
        #endregion Interfaces Implementation

        #region Equatable

        public override Boolean Equals(Object obj)
        {
            if (obj == null)
                return (false);

            // Unboxes without a type check, so an argument of another type throws
            // InvalidCastException; values are equal when CompareTo returns 0.
            SessionDateTime eq = (SessionDateTime)obj;

            return (CompareTo(eq) == 0);
        }

        public override int GetHashCode()
        {
            return DateOfRun ^ TimeOfRun;
        }

        public static bool operator ==(SessionDateTime a, SessionDateTime b)
        {
            // If both are null, or both are same instance, return true.
            if (System.Object.ReferenceEquals(a, b))
                return true;

            // If one is null, but not both, return false.
            if (((object)a == null) || ((object)b == null))
                return false;

            // Object.Equals boxes both values and calls the override above, so equality means
            // CompareTo returns 0.
            return Object.Equals(a, b);
        }

        public static bool operator !=(SessionDateTime a, SessionDateTime b)
        {
            return !(a == b);
        }

        #endregion Equatable

        #region Attributes

        public Int32 DateOfRun
        {
            get { return (GetDateOfRun()); }
        }

        public Int32 TimeOfRun
        {
            get { return (GetTimeOfRun()); }
        }

        public Int32 Year
        {
            // Stored as an offset from 2000, so setting 2023 stores 23 and reading adds 2000 back.
            set { m_Year = (byte)(value - 2000); }
            get { return (m_Year + 2000); }
        }

        public Byte Month
        {
            set { m_Month = value; }
            get { return (m_Month); }
        }

        public DayOfWeek DayOfTheWeek
        {
            // Nothing checks the stored value against the date; only 0xFF switches CompareTo to
            // integer comparison.
            set { m_DayOfWeek = (byte)value; }
            get { return ((DayOfWeek)m_DayOfWeek); }
        }

        public Byte Day
        {
            set { m_DayOfMonth = value; }
            get { return (m_DayOfMonth); }
        }

        public Byte Hour
        {
            set { m_Hour = value; }
            get { return (m_Hour); }
        }

        public Byte Minute
        {
            set { m_Minute = value; }
            get { return (m_Minute); }
        }

        public Byte Second
        {
            set { m_Second = value; }
            get { return (m_Second); }
        }

        public Byte Centisecond
        {
            set { m_Hundreds = value; }
            get { return (m_Hundreds); }
        }
        #endregion Attributes
    }
    #endregion Session Date and Time

    #region Session Timestamps

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct SessionTimestamp
    {
        public static Int32 Size { get; private set; }

        [MarshalAs(UnmanagedType.U4)]
        private UInt32 m_TimeStamp;
        [MarshalAs(UnmanagedType.U4)]
        private UInt32 m_MarkerCount;

        static SessionTimestamp()
        {
            Size = Marshal.SizeOf(typeof(SessionTimestamp));
        }

        #region Parsing

        internal static SessionTimestamp Parse(byte[] rawMessage)
        {
            int length = SessionTimestamp.Size;
            SessionTimestamp stuff = new SessionTimestamp();

            // Allocate unmanaged memory to represent this structure.
            IntPtr buffer = Marshal.AllocHGlobal(length);
            try
            {
                // Copy the bytes into the unmanaged memory.
                Marshal.Copy(rawMessage, 0, buffer, length);

                // Now copy the unmanaged memory into the structure.
                stuff = (SessionTimestamp)Marshal.PtrToStructure(buffer, stuff.GetType());
            }
            finally
            {
                // Free the unmanaged memory. This marshalling technique can lead to
                // memory leaks if we don't free the memory allocated.
                Marshal.FreeHGlobal(buffer);
            }
            return (stuff);
        }

        internal static bool TryParse(byte deviceOwner, byte[] rawMessage, out SessionTimestamp? result)
        {
            try
            {
                result = Parse(rawMessage);
                return (true);
            }
            catch (Exception)
            {
                result = null;
                return (false);
            }
        }

        #endregion Parsing


        private void SetTimestamp64(UInt64 value)
        {
            // For example, 0x0000000100000010 stores MarkerCount 1 and a low half of 16; each
            // MarkerCount step is 2^32 µs.
            m_MarkerCount = (UInt32)((value & 0xFFFFFFFF00000000) >> 32);
            m_TimeStamp   = (UInt32) (value & 0x00000000FFFFFFFF);
        }

        #region Attributes

        public UInt64 Microsecond64
        {
            set { SetTimestamp64(value); }
            // Rebuilds the 64-bit value, the inverse of SetTimestamp64.
            get { return ((((UInt64)m_MarkerCount) << 32) | m_TimeStamp); }
        }

        public UInt32 Microseconds
        {
            // Setting only the low half leaves MarkerCount unchanged.
            set { m_TimeStamp = value; }
            get { return (m_TimeStamp); }
        }

        public UInt32 MarkerCount
        {
            set { m_MarkerCount = value; }
            get { return (m_MarkerCount); }
        }

        #endregion Attributes
    }
    #endregion Session Timestamps

    #region Session Locations

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct SessionLocation
    {
        public static Int32 Size { get; private set; }

        [MarshalAs(UnmanagedType.U4)]
        private UInt32 m_Sector;
        [MarshalAs(UnmanagedType.U1)]
        private SessionCreator m_Creator;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        private Byte[] m_Dummy;

        static SessionLocation()
        {
            Size = Marshal.SizeOf(typeof(SessionLocation));
        }

        internal SessionLocation(UInt32 sector, SessionCreator creatorID = SessionCreator.Software)
        {
            m_Sector = sector;
            m_Creator = creatorID;
            // Fills the padding with a fresh zeroed array; the parameterless struct constructor
            // leaves it null.
            m_Dummy = new Byte[3];
        }

        #region Parsing        

        public static SessionLocation Parse(byte[] rawMessage)
        {
            int length = SessionLocation.Size;
            SessionLocation stuff = new SessionLocation();

            // Allocate unmanaged memory to represent this structure.
            IntPtr buffer = Marshal.AllocHGlobal(length);
            try
            {
                // Copy the bytes into the unmanaged memory.
                Marshal.Copy(rawMessage, 0, buffer, length);

                // Now copy the unmanaged memory into the structure.
                stuff = (SessionLocation)Marshal.PtrToStructure(buffer, stuff.GetType());
            }
            finally
            {
                // Free the unmanaged memory. This marshalling technique can lead to
                // memory leaks if we don't free the memory allocated.
                Marshal.FreeHGlobal(buffer);
            }
            return (stuff);
        }

        public static bool TryParse(byte deviceOwner, byte[] rawMessage, out SessionLocation? result)
        {
            try
            {
                result = Parse(rawMessage);
                return (true);
            }
            catch (Exception)
            {
                result = null;
                return (false);
            }
        }        

        #endregion Parsing

        #region Attributes

        public UInt32 Sector
        {
            set { m_Sector = value; }
            get { return (m_Sector); }
        }

        public SessionCreator CreatorID
        {
            set { m_Creator = value; }
            get { return (m_Creator); }
        }

        public UInt32 Position
        {
            // Byte offset of the session's first data sector; sector 1 gives DataSector.Size, the
            // offset where the writer starts its message data.
            get { return ((UInt32)(m_Sector * DataSector.Size)); }
        }
        #endregion Attributes
    }

    #endregion Session Locations   

    #region Sessions Descriptors

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct SessionDescriptor
    {
        public static Int32 Size { get; private set; }

        #region Attributes

        private SessionInfo m_Information;
        private SessionDateTime m_BeginDateTime;
        private SessionTimestamp m_TimeStamp;
        private SessionLocation m_StartLocation;

        #endregion Attributes

        #region Static Constructor

        static SessionDescriptor()
        {
            Size = Marshal.SizeOf(typeof(SessionDescriptor));
        }
        #endregion Static Constructor

        #region Functions

        /// <summary>
        /// Parses a byte sequence into a SessionDescriptor struct
        /// </summary>
        /// <param name="rawMessage"></param>
        /// <returns></returns>
        public static SessionDescriptor Parse(byte[] rawMessage)
        {
            int length = SessionDescriptor.Size;
            SessionDescriptor stuff = new SessionDescriptor();

            // Allocate unmanaged memory to represent this structure.
            IntPtr buffer = Marshal.AllocHGlobal(length);
            try
            {
                // Copy the bytes into the unmanaged memory.
                Marshal.Copy(rawMessage, 0, buffer, length);

                // Now copy the unmanaged memory into the structure.
                stuff = (SessionDescriptor)Marshal.PtrToStructure(buffer, stuff.GetType());
            }
            finally
            {
                // Free the unmanaged memory. This marshalling technique can lead to
                // memory leaks if we don't free the memory allocated.
                Marshal.FreeHGlobal(buffer);
            }
            return (stuff);
        }

        /// <summary>
        /// Tries to parse a byte sequence into a SessionDescriptor struct
        /// </summary>
        /// <param name="rawMessage"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public static bool TryParse(byte[] rawMessage, out SessionDescriptor? result)
        {
            try
            {
                result = Parse(rawMessage);
                return (true);
            }
            catch (Exception)
            {
                result = null;
                return (false);
            }
        }

        /// <summary>
        /// Marshals the whole struct, nested parts included, into a new array of Size bytes;
        /// fDeleteOld is false because the buffer is freshly allocated.
        /// </summary>
        private byte[] GetBytes()
        {
            // The Size of the structure
            int length = SessionDescriptor.Size;

            // The managed array to contain the final data
            byte[] rawStuff = new byte[length];

            // Allocate a new chunk of unmanaged memory.
            IntPtr buffer = Marshal.AllocHGlobal(length);
            try
            {
                // Copy the struct to unmanaged memory.
                Marshal.StructureToPtr(this, buffer, false);

                // Copy from the unmanaged memory to a managed Array.
                Marshal.Copy(buffer, rawStuff, 0, length);
            }
            finally
            {
                // Free the allocated bytes
                Marshal.FreeHGlobal(buffer);
            }

            // Return the final data
            return (rawStuff);
        }
        #endregion Functions

        #region Attributes

        public Boolean Valid
        {
            // Sector 0 is where the table itself is written, so default entries such as the
            // writer's entries 1 to 15 read as not valid.
            get { return (m_StartLocation.Sector != 0); }
        }

        // Session Information
        public SessionInfo Information
        {
            set { m_Information = value; }
            get { return (m_Information); }
        }

        // Start Location
        public SessionLocation StartLocation
        {
            set { m_StartLocation = value; }
            get { return (m_StartLocation); }
        }

        // Datetime
        public SessionDateTime DateAndTime
        {
            set { m_BeginDateTime = value; }
            get { return (m_BeginDateTime); }
        }

        // Start Micro Timestamp
        public SessionTimestamp Timestamp
        {
            set { m_TimeStamp = value; }
            get { return (m_TimeStamp); }
        }

        public Byte[] Bytes 
        { 
            get { return GetBytes(); }
        }
        #endregion Attributes
    }
    #endregion Sessions Descriptors

    #region Data Messages

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct MsgEntry
    {
        #region Attributes

        public static Int32 Size { get; private set; }

        [MarshalAs(UnmanagedType.U4)]
        private UInt32 m_Id;
        [MarshalAs(UnmanagedType.U1)]
        private MessageFlag m_Flags;
        /// <summary>
        /// The low nibble is the data length (0 to 15) and the high nibble the receiving interface.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        private byte m_LengthAndInterface;
        [MarshalAs(UnmanagedType.U2)]
        private ErrorFlag m_ErrorFlags;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        private Byte[] m_Data;
        [MarshalAs(UnmanagedType.U4)]
        private UInt32 m_TimeStamp;

        #endregion Attributes

        static MsgEntry()
        {
            Size = Marshal.SizeOf(typeof(MsgEntry));
        }

        public MsgEntry(PelnoNo.PelnonoMessage msg)
        {
            m_Id = msg.ID;

            // Refresh MessageType bitmask
            m_Flags = MessageFlag.Standard;
            // ORing Standard in the false case changes nothing because it is already set; an
            // extended remote frame ends up as Standard, Remote and Extended.
            m_Flags |= msg.RTR       ? MessageFlag.Remote : MessageFlag.Standard;
            m_Flags |= msg.Extended  ? MessageFlag.Extended : MessageFlag.Standard;
            m_Flags |= (msg.Type == MessageType.Error)  ? MessageFlag.Error : MessageFlag.Standard;

            m_LengthAndInterface = 0;
            m_LengthAndInterface |= (byte)(msg.Length & 0x0F);
            // Buses count from 1 but the nibble from 0, so the bus must be 1 to 16; for example,
            // length 8 on bus 2 gives 0x18.
            m_LengthAndInterface |= (byte)((msg.Bus - 1)  << 4);

            m_ErrorFlags = ErrorFlag.None;

            // Refresh Data bytes to 8
            m_Data = new byte[8];
            // Array.CopyTo throws if msg.Data has more than eight elements; shorter data leaves
            // the remaining bytes zero.
            msg.Data.CopyTo(m_Data, 0);

            // Scales TimeOffset by 1000 and rounds; Convert.ToUInt32 throws OverflowException for
            // results below zero or above UInt32.MaxValue.
            m_TimeStamp = Convert.ToUInt32(msg.TimeOffset * 1000);
        }

        #region Parsing

        public static MsgEntry Parse(byte[] rawMessage)
        {
            // Same marshaling as the session parts, reading the first 20 bytes of the array.
            int length = MsgEntry.Size;
            MsgEntry stuff = new MsgEntry();

            // Allocate unmanaged memory to represent this structure.
            IntPtr buffer = Marshal.AllocHGlobal(length);
            try
            {
                // Copy the bytes into the unmanaged memory.
                Marshal.Copy(rawMessage, 0, buffer, length);

                // Now copy the unmanaged memory into the structure.
                stuff = (MsgEntry)Marshal.PtrToStructure(buffer, stuff.GetType());
            }
            finally
            {
                // Free the unmanaged memory. This marshalling technique can lead to
                // memory leaks if we don't free the memory allocated.
                Marshal.FreeHGlobal(buffer);
            }
            return (stuff);
        }

        public static Boolean TryParse(byte deviceOwner, byte[] rawMessage, out MsgEntry? result)
        {
            try
            {
                result = Parse(rawMessage);
                return (true);
            }
            catch (Exception)
            {
                result = null;
                return (false);
            }
        }

        /// <summary>
        /// Produces the 20-byte image that is written into a sector.
        /// </summary>
        private byte[] GetBytes()
        {
            // The Size of the structure
            int length = MsgEntry.Size;

            // The managed array to contain the final data
            byte[] rawStuff = new byte[length];

            // Allocate a new chunk of unmanaged memory.
            IntPtr buffer = Marshal.AllocHGlobal(length);
            try
            {
                // Copy the struct to unmanaged memory.
                Marshal.StructureToPtr(this, buffer, false);

                // Copy from the unmanaged memory to a managed Array.
                Marshal.Copy(buffer, rawStuff, 0, length);
            }
            finally
            {
                // Free the allocated bytes
                Marshal.FreeHGlobal(buffer);
            }

            // Return the final data
            return (rawStuff);
        }
        #endregion Parsing

        #region Functions

        public Boolean Valid
        {
            // True when the ID fits in 29 bits; for example, 0x1FFFFFFF passes and 0x20000000
            // fails.
            get { return (m_Id <= 0x1FFFFFFF); }
        }

        private Byte GetLength()
        {
            return (Convert.ToByte(m_LengthAndInterface & 15));
        }

        private RxInterface GetInterface()
        {
            // The high nibble gives 0 to 15, so a message recorded from bus 2 reads back as
            // interface 1.
            return (RxInterface)(m_LengthAndInterface >> 4);
        }

        private void SetLength(byte value)
        {
            // Clears the old length and keeps the interface; the value must stay within 0 to 15,
            // or its upper bits land in the interface nibble.
            m_LengthAndInterface &= 0xF0;
            m_LengthAndInterface |= value;
        }

        private void SetInterface(RxInterface value)
        {
            m_LengthAndInterface &= 0x0F;
            // The shift yields an int, so Convert.ToByte throws OverflowException for interfaces
            // above 15; for example, 3 stores 0x30.
            m_LengthAndInterface |= Convert.ToByte((Byte)value << 4);
        }

        private void SetData(byte[] value)
        {
            // Arrays longer than eight bytes are cut to the first eight; shorter ones overwrite
            // only the leading bytes and keep the rest.
            if (value == null)
                throw (new NullReferenceException());

            if (value.Length > 8)
                Array.Copy(value, 0, m_Data, 0, 8);
            else
                value.CopyTo(m_Data, 0);
        }

        #endregion Functions

        #region Attributes

        public UInt32 ID
        {
            set { m_Id = value;}
            get { return (m_Id); }
        }

        public MessageFlag Flags 
        {
            set { m_Flags = value; }
            get { return (m_Flags); } 
        }

        public Byte Length 
        {
            set { SetLength(value); }
            get { return (GetLength());} 
        }

        public RxInterface Source
        {
            set { SetInterface(value); }
            get { return GetInterface(); }
        }

        public ErrorFlag ErrorFlags
        {
            set { m_ErrorFlags = value; }
            get { return (m_ErrorFlags); }
        }

        public Byte[] Data
        {
            set { SetData(value); }
            // Returns a copy, so changing it does not alter the record; changes go through the
            // setter.
            get { return ((byte[])m_Data.Clone()); }
        }

        public UInt32 Timestamp
        {
            set { m_TimeStamp = value; }
            get { return (m_TimeStamp); }
        }

        public Byte[] Bytes
        {
            get { return GetBytes(); }
        }
        #endregion Attributes
    }

    #endregion Data Messages
}
