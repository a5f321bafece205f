/*
 * Parses one text line of a PLIN trace into a LIN frame: timestamp, direction, frame ID, data
 * bytes, checksum, checksum type and optional error flags. The constructor resets every field to
 * its default and then parses. Any parse failure is caught and only clears Valid, so a bad line
 * still yields an object. Data is an eight-byte buffer whose first Length bytes come from the
 * line.
 */
namespace Peak.Trace.PLin
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;

    public class PLinMessage
    {
        #region Definitions
        enum LineInfo
        {
            FrameNumber = 1,
            Timestamp,
            Direction,
            FrameId,
            FrameLength,
            DataBytes,
            Checksum,
            ChecksumType,
            ErrorCode
        }
        #endregion

        #region Members
        byte m_FrameID;
        byte m_Length;

        DirectionType m_Direction;

        byte m_Checksum;
        ChecksumType m_ChecksumType;

        ulong m_TimeOffset;

        ErrorCode m_ErrorCode;

        byte[] m_Data;

        bool m_Valid;

        string m_ParsingText;
        #endregion

        public PLinMessage()
            : this(string.Empty)
        {
        }

        /// <summary>
        /// A null or empty line fails to parse and gives an invalid message with default fields.
        /// </summary>
        public PLinMessage(string message)
        {
            Initialize();
            if (message == null)
            {
                message = string.Empty;
            }
            ParseMessage(message);
        }

        void Initialize()
        {
            // The default frame ID 0xFF marks a message whose ID was never parsed.
            m_FrameID = 0xFF;
            m_Length = 0;

            m_Direction = DirectionType.Unknown;

            m_Checksum = 0x00;

            m_ChecksumType = ChecksumType.Unknown;
            m_TimeOffset = 0;

            m_ErrorCode = ErrorCode.None;
            m_Data = new byte[8];
            m_Valid = false;

            m_ParsingText = string.Empty;
        }

        void ParseMessage(string message)
        {
            try
            {
                List<string> values;

                m_ParsingText = message;

                // Tokens are space-separated. Token 0, the frame number, is not read; 1 is the
                // timestamp, 2 the direction, 3 the hex frame ID and 4 the decimal length. Then
                // come Length hex data bytes, a hex checksum, the checksum type and an optional
                // error token.
                values = new List<string>(message.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries));

                // Every '-' is removed, so the digits on either side join into one unsigned
                // number.
                m_TimeOffset = UInt64.Parse(values[1].Replace("-", string.Empty));
                // Enum names match without regard to case; an unknown name throws and marks the
                // line invalid.
                m_Direction = (DirectionType)Enum.Parse(typeof(DirectionType), values[2], true);
                m_FrameID = Byte.Parse(values[3], NumberStyles.HexNumber);
                m_Length = Byte.Parse(values[4]);
                // A length above 8 runs past m_Data and throws, which marks the line invalid. A
                // "--" data token is stored as 0.
                for (int i = 0; i < m_Length; i++)
                {
                    m_Data[i] = values[5 + i] == "--" ? (byte)0 : Byte.Parse(values[5 + i], NumberStyles.HexNumber);
                }
                // With Length 2, the data bytes are tokens 5 and 6, the checksum is token 7 and
                // the checksum type is token 8.
                m_Checksum = Byte.Parse(values[5 + m_Length], NumberStyles.HexNumber);
                m_ChecksumType = (ChecksumType)Enum.Parse(typeof(ChecksumType), values[6 + m_Length], true);

                // The error token exists only when exactly one token follows the checksum type,
                // for example 10 tokens in all for Length 2. Its '/'-separated names are combined
                // with OR.
                if (values.Count - 1 == 7 + m_Length)
                {
                    values = new List<string>(values[7 + m_Length].Split(new Char[] { '/' }));
                    for (int i = 0; i < values.Count; i++)
                    {
                        m_ErrorCode |= (ErrorCode)Enum.Parse(typeof(ErrorCode), values[i], true);
                    }
                }

                m_Valid = true;
            }
            catch
            {
                m_Valid = false;
            }
        }

        #region Properties
        public bool Valid
        {
            get
            {
                return m_Valid;
            }
        }

        public string ParsingText
        {
            get { return m_ParsingText; }
        }
        
        public byte FrameID
        {
            get
            {
                return m_FrameID;
            }
        }

        public byte Length
        {
            get
            {
                return m_Length;
            }
        }

        public DirectionType Direction
        {
            get
            {
                return m_Direction;
            }
        }

        public byte Checksum
        {
            get
            {
                return m_Checksum;
            }
        }

        public ChecksumType ChecksumType
        {
            get
            {
                return m_ChecksumType;
            }
        }

        public ErrorCode ErrorCode
        {
            get
            {
                return m_ErrorCode;
            }
        }

        public byte[] Data
        {
            get
            {
                // Returns a copy, so callers can't change the stored bytes.
                return (byte[])m_Data.Clone();
            }
        }

        public ulong TimeOffset
        {
            get
            {
                return m_TimeOffset;
            }
        }
        #endregion
    }
}
