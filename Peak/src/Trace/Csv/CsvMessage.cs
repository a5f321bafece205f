using System;
using System.Collections.Generic;
using System.Globalization;

namespace Peak.Trace.Csv
{
    using Peak.Trace.Binary;
    using Peak.Trace.PelnoNo;
    using Peak.Trace.PelnoNoBinary;
    using Peak.Trace.PLin;
    using Peak.Trace.VectorAsc;

    /// <summary>
    /// This class receives and parses a PELNONO message from 
    /// a string which represents a CSV log line.
    /// </summary>
    public class CsvMessage
    {
        private uint m_ID;
        private uint m_Length;
        private byte m_BusIndex;
        private MessageType m_Type;
        private MessageDirection m_Direction;
        private MessageKind m_Kind;
        private byte[] m_DataBytes;
        private double m_TimeOffset;
        private bool m_Valid;
        private bool m_Extended;
        private bool m_RTR;
        private string m_OptionalInfo;
        private short m_J1939Destination;
        private string m_Separator;

        /// <summary>
        /// The CSV message represents the non-trace object version 
        /// of the recorded messages. This non-trace version is used for exchange 
        /// format during both importing and writing TRC files.
        /// </summary>
        public CsvMessage() : this(string.Empty, ";") { }

        /// <summary>
        /// Creates the CSV message from the source PELNONO-Trace message.
        /// </summary>
        /// <param name="source">The PELNONO-Trace message</param>
        /// <param name="separator">The separator for the semi-CSV columns</param>
        public CsvMessage(PelnonoMessage source, string separator = ";")
        {
            Initialize(separator);
            ParseMessage(source);
        }

        /// <summary>
        /// Creates the CSV message from the source PELNONO-Trace.Binary message.
        /// </summary>
        /// <param name="source">The PELNONO-Trace.Binary message</param>
        /// <param name="separator">The separator for the semi-CSV columns</param>
        public CsvMessage(SessionMessage source, string separator = ";")
        {
            Initialize(separator);
            ParseMessage(source);
        }

        /// <summary>
        /// Creates the CSV message from the source PELNONO-LIN message.
        /// </summary>
        /// <param name="source">The source PELNONO-LIN message</param>
        /// <param name="separator">The separator for the semi-CSV columns</param>
        public CsvMessage(PLinMessage source, string separator = ";")
        {
            Initialize(separator);
            ParseMessage(source);
        }

        /// <summary>
        /// Creates the CSV message from the source Vector-ASC message.
        /// </summary>
        /// <param name="source">The source Vector-ASC message</param>
        /// <param name="separator">The separator for the semi-CSV columns</param>
        public CsvMessage(AscMessage source, string separator = ";")
        {
            Initialize(separator);
            ParseMessage(source);
        }

        /// <summary>
        /// Creates the CSV message from the source PBF message.
        /// </summary>
        /// <param name="source">The source PBF message</param>
        /// <param name="separator">The separator for the semi-CSV columns</param>
        public CsvMessage(PeakBinaryMessage source, string separator = ";")
        {
            Initialize(separator);
            ParseMessage(source);
        }

        /// <summary>
        /// Creates the CSV message from the source message line
        /// </summary>
        /// <param name="message">A line from an peak trace file</param>
        /// <param name="separator">The separator for the semi-CSV columns</param>
        public CsvMessage(string message, string separator = ";")
        {
            Initialize(separator);

            if (message == null)
                message = string.Empty;

            ParseMessage(message);
        }

        /// <summary>
        /// Initializes the object values
        /// </summary>
        /// <param name="separator">The separator</param>
        private void Initialize(string separator)
        {
            // Init properties
            m_ID = UInt32.MaxValue;
            m_Length = 0;
            m_Type = MessageType.Unknown;
            m_DataBytes = new byte[0];
            m_TimeOffset = 0;
            m_BusIndex = 0;
            m_Valid = false;
            m_Extended = false;
            m_RTR = false;
            m_OptionalInfo = string.Empty;
            m_J1939Destination = -1;
            m_Separator = separator;
        }

        /// <summary>
        /// Initializes the CSV message parsing a message string
        /// </summary>
        /// <param name="message">A line from an peak trace file</param>
        private void ParseMessage(string message)
        {
            try
            {
                // Split the message line using the separator
                //
                List<string> msgParts = new List<string>(message.Split(new string[] { m_Separator }, StringSplitOptions.RemoveEmptyEntries));

                // Assign values to the properties
                //
                m_TimeOffset = double.Parse(msgParts[1]);                                       // Time offset in milliseconds
                m_BusIndex = byte.Parse(msgParts[2]);                                           // CAN Line ( 1 through 16)
                m_Direction = (MessageDirection)Enum.Parse                                      // Message direction
                    (typeof(MessageDirection), msgParts[3]);
                m_Extended = (msgParts[4].Length > 4);                                          // Extended mode trigger
                m_Valid = uint.TryParse(msgParts[4], NumberStyles.HexNumber, null, out uint id);// CAN message identifier
                if (!m_Valid)                                                                   // Ignore non-valid messages
                    return;
                m_ID = id;
                m_RTR = msgParts[5].Equals("RTR", StringComparison.CurrentCultureIgnoreCase);   // Remote Request message trigger
                m_Length = m_RTR ? (byte)0 : byte.Parse(msgParts[5]);                           // Length of the message
                m_DataBytes = new byte[m_Length];                                               // Data bytes

                // Copy the data bytes from the whole message
                //
                if (!m_RTR)
                {
                    for (int i = 0; i < m_Length; i++)
                        m_DataBytes[i] = byte.Parse(msgParts[6 + i], NumberStyles.HexNumber);

                    // Check of the message contains optional information
                    //
                    if ((6 + m_Length) < msgParts.Count)
                        m_OptionalInfo = msgParts[6 + (int)m_Length];
                }
            }
            catch
            {
                m_Valid = false;
            }
        }

        /// <summary>
        /// Initializes the CSV message parsing a PELNONO-Trace message 
        /// </summary>
        /// <param name="source">A line in PELNONO-Trace format</param>
        private void ParseMessage(PelnonoMessage source)
        {
            //Assign values to the properties
            //
            m_Length = (byte)source.Length;
            m_ID = source.ID;
            m_J1939Destination = source.Destination;
            m_Extended = source.Extended;
            m_RTR = source.RTR;
            m_OptionalInfo = source.OptionalInfo;
            m_TimeOffset = source.TimeOffset;
            m_Valid = source.Valid;
            m_BusIndex = source.Bus;
            m_Type = source.Type;
            m_Kind = source.Kind;
            m_Direction = source.Direction;
            m_DataBytes = new byte[m_Length];

            // Copy the data bytes from the whole message
            //
            if (!m_RTR)
                for (int i = 0; i < m_Length; i++)
                    m_DataBytes[i] = source.Data[i + ((m_Kind == MessageKind.EC) ? 2 : 0)];
        }

        /// <summary>
        /// Initializes the CSV message parsing a PELNONO-Trace.Binary message 
        /// </summary>
        /// <param name="source">A line in PELNONO-Trace.Binary format</param>
        private void ParseMessage(SessionMessage source)
        {
            // Assign values to the properties
            //
            m_ID = source.Message.ID;
            m_Extended = (source.Message.Flags & PelnoNoBinary.Base.MessageFlag.Extended) == PelnoNoBinary.Base.MessageFlag.Extended;
            m_OptionalInfo = string.Empty;
            m_TimeOffset = source.TimeOffset;
            m_Valid = source.Message.Valid;
            m_BusIndex = (byte)((byte)source.Message.Source + 1);
            m_Direction = MessageDirection.Rx;

            // Checks the type of the message
            //
            if ((source.Message.Flags & PelnoNoBinary.Base.MessageFlag.Error) == PelnoNoBinary.Base.MessageFlag.Error)
            {
                m_Type = MessageType.Error;
                m_Kind = MessageKind.ER;
                m_Length = 4;
            }
            else
            {
                m_Length = source.Message.Length;
                m_RTR = (source.Message.Flags & PelnoNoBinary.Base.MessageFlag.Remote) == PelnoNoBinary.Base.MessageFlag.Remote;
                m_Type = MessageType.Rx;
                m_Kind = m_RTR ? MessageKind.RR : MessageKind.DT;
            }

            // Copy the data bytes from the whole message
            //
            m_DataBytes = new byte[m_Length];
            for (int i = 0; i < m_Length; i++)
                m_DataBytes[i] = source.Message.Data[i];
        }

        /// <summary>
        /// Initializes the CSV message parsing a PELNONO-Trace.PLin message 
        /// </summary>
        /// <param name="source">A line in PELNONO-Trace.PLin format</param>
        private void ParseMessage(PLinMessage source)
        {
            // Check if received message is valid 
            //
            if (source.Length > 8)
                return;

            // Assign values to the properties
            //
            m_Length = source.Length;
            m_ID = source.FrameID;
            m_Extended = false;
            m_RTR = false;
            m_OptionalInfo = string.Empty;
            m_TimeOffset = source.TimeOffset / 1000.0; // Calulate time in ms;
            m_Valid = source.Valid;
            m_BusIndex = 1;
            m_Type = MessageType.Rx;
            m_Kind = MessageKind.DT;

            // Checks the type of the message
            //
            switch (source.Direction)
            {
                case DirectionType.Pub:
                    m_Direction = MessageDirection.Tx;
                    break;
                
                case DirectionType.Sub:
                case DirectionType.SubAL:
                    m_Direction = MessageDirection.Rx;
                    break;

                default:
                case DirectionType.Unknown:
                    m_Direction = MessageDirection.None;
                    break;
            }
 
            // Copy the data bytes from the whole message
            //
            m_DataBytes = new byte[m_Length];
            for (int i = 0; i < m_Length; i++)
                m_DataBytes[i] = source.Data[i];
        }

        /// <summary>
        /// Initializes the CSV message parsing a Vector-ASC message 
        /// </summary>
        /// <param name="source">A line in Vector-ASC format</param>
        private void ParseMessage(AscMessage source)
        {
            // Assign values to the properties
            //
            m_BusIndex = source.Bus;
            m_ID = source.ID;
            m_Extended = source.Extended;
            m_RTR = source.RTR;
            m_OptionalInfo = string.Empty;
            m_TimeOffset = source.TimeOffset * 1000; // To ms
            m_Valid = source.Valid;
            m_Direction = source.Direction;
            m_Length = source.Length;
            m_Type = source.Type;

            // Checks the kind of the message
            //
            m_Kind = m_RTR ? MessageKind.RR :
                ((m_Type == MessageType.Error) ? MessageKind.ER : MessageKind.DT);

            // Copy the data bytes from the whole message
            //
            m_DataBytes = new byte[m_Length];
            if (!m_RTR)
                for (int i = 0; i < m_Length; i++)
                    m_DataBytes[i] = source.Data[i];
        }

        /// <summary>
        /// Initializes the CSV message parsing a PBF message 
        /// </summary>
        /// <param name="source">A message in PBF format</param>
        private void ParseMessage(PeakBinaryMessage source)
        {
            // Assign values to the properties
            //
            m_Length = (byte)source.Length;
            m_ID = source.ID;
            m_J1939Destination = -1;
            m_Extended = source.Extended;
            m_RTR = source.RTR;
            m_OptionalInfo = source.Commentary;                 // Comment for messages
            m_TimeOffset = source.TimeOffset / 1000.0;          // To turn from us to ms
            m_Valid = source.Valid;
            m_BusIndex = (byte)(source.Bus + 1);
            m_Type = source.Type;
            m_Kind = source.Kind;
            m_Direction = source.Direction;
            m_DataBytes = new byte[m_Length];

            // Copy the data bytes from the whole message
            //
            if (!m_RTR)
                for (int i = 0; i < m_Length; i++)
                    m_DataBytes[i] = source.Data[i];
        }

        /// <summary>
        /// Formats the CSV message's data bytes
        /// </summary>
        /// <returns>Returns the formatted string</returns>
        private string FormatDataBytes()
        {
            // Checks RTR Messages
            //
            if (m_RTR)
                return string.Empty;

            // Formats the data bytes for the CSV object
            //
            string result = "";
            if (m_Length > 0)
            {

                if (m_Length > 1)
                    for (uint i = 0; i < m_Length - 1; i++)
                        result += m_DataBytes[i].ToHexString() + m_Separator;
                result += m_DataBytes[m_Length - 1].ToHexString();
            }

            return result;
        }
 
        /// <summary>
        /// Returns a formatted string with the CSV message's data
        /// </summary>
        /// <param name="msgIndex">The case independent message number</param>
        /// <returns>Returns the string represenation</returns>
        public string ToString(Int64 msgIndex)
        {
            string strData = FormatDataBytes();
            string dstJ1939 = (m_J1939Destination == -1) ? "-" : ((byte)m_J1939Destination).ToHexString();

            return string.Format(
                "{1}{0}{2:0.000}{0}{3}{0}{4}{0}{5}{0}{6:X" + (m_Extended ? "8" : "4") + "}{0}{7}{0}{8}{0}{9}",
                m_Separator,
                msgIndex,
                m_TimeOffset,
                m_BusIndex,
                m_Direction,
                m_Kind,
                m_ID,
                dstJ1939,
                m_Length,
                strData);
        }

        /// <summary>
        /// Gets if the contained CAN message is valid
        /// </summary>
        public bool Valid
        {
            get { return m_Valid; }
        }

        /// <summary>
        /// Gets the CAN message identifier
        /// </summary>
        public uint ID
        {
            get { return m_ID; }
        }

        /// <summary>
        /// Gets the extended mode trigger
        /// </summary>
        public bool Extended
        {
            get { return m_Extended; }
        }
        
        /// <summary>
        /// Gets the remote request indicator
        /// </summary>
        public bool RTR
        {
            get { return m_RTR; }
        }

        /// <summary>
        /// Gets the length of the CAN message
        /// </summary>
        public uint Length
        {
            get { return m_Length; }
        }

        /// <summary>
        /// Gets the message direction
        /// </summary>
        public MessageDirection Direction
        {
            get { return m_Direction; }
        }

        /// <summary>
        /// Gets the message type
        /// </summary>
        public MessageType Type
        {
            get { return m_Type; }
        }

        /// <summary>
        /// Gets the bytes of data
        /// </summary>
        public byte[] Data
        {
            get { return (byte[])m_DataBytes.Clone(); }
        }

        /// <summary>
        /// Gets the time offset in milliseconds
        /// </summary>
        public double TimeOffset
        {
            get { return m_TimeOffset; }
        }

        /// <summary>
        /// Gets the CAN Bus which recorded the message
        /// </summary>
        public byte Bus
        {
            get { return m_BusIndex; }
        }

        /// <summary>
        /// Gets or sets the CSV separator
        /// </summary>
        public string Separator
        {
            get { return m_Separator; }
            set { m_Separator = value; }
        }
    }
}
