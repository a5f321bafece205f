/*
 * Converts single bus trace records between ASC trace text lines and one in-memory message. Each
 * constructor calls Initialize and then one ParseMessage overload. The object overloads copy id,
 * length, time, bus, type, direction and data from a recorded frame. The text overload sorts a
 * line by keyword into non-message events, error frames, or message lines, and parses message
 * lines with a tokenizer chosen by format version. Every path writes the same private fields,
 * which the read-only properties expose and ToString turns back into a classic or CAN FD ASC line.
 * Relative timestamps become absolute only if the caller chains AdjustTime over the lines in
 * order.
 */
using Peak.Trace.Binary;
using Peak.Trace.PelnoNo;
using Peak.Trace.PelnoNoBinary;
using Peak.Trace.PelnoNoBinary.Base;
using Peak.Trace.PLin;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Peak.Trace.VectorAsc
{
    /// <summary>
    /// Holds one trace event; after construction it is read-only from outside, except for
    /// AdjustTime, which rewrites the timestamp.
    /// </summary>
    public class AscMessage
    {
        #region Member declarations

        /// <summary>
        /// uint.MaxValue marks that no numeric identifier was obtained, as for error frames or
        /// lines whose id token is a symbol rather than a number.
        /// </summary>
        private uint m_ID;
        /// <summary>
        /// Byte count that every data loop and formatter indexes by, so m_DataBytes must hold at
        /// least this many entries before ToString is called.
        /// </summary>
        private byte m_Length;
        /// <summary>
        /// Channel number as written to ASC; conversions from recorded frames add one to, or map
        /// zero to one, so the output channel starts at 1.
        /// </summary>
        private byte m_BusIndex;
        private MessageType m_Type;
        private MessageDirection m_Direction;
        private List<byte> m_DataBytes;
        private double m_TimeOffset;
        private bool m_Valid;
        private bool m_Extended;
        /// <summary>
        /// The raw line being parsed; for PeakBinaryMessage sources it instead receives the source
        /// commentary.
        /// </summary>
        private string m_ParsingText;
        private string m_OptionalInfo;
        private double m_ParsingVersion;
        private BusKind m_BusKind;
        private EventKind m_Kind;
        private AscFlags m_Flags;
        /// <summary>
        /// Selects hexadecimal or decimal NumberStyles for ids and data bytes in the text parsers;
        /// the 8.x length token is read as hex regardless.
        /// </summary>
        private bool m_HexRepresentation;
        private AscTimestampFormat m_TimeFormat;
        /// <summary>
        /// Set while an id token failed to parse as a number; cleared again if an "ID" token later
        /// in the line supplies a numeric id, and on any parse exception.
        /// </summary>
        private bool m_NoIDsButSymbols;
        /// <summary>
        /// Error code capture register value taken from error frame lines; zero for every other
        /// event.
        /// </summary>
        private uint m_ECC;
        /// <summary>
        /// Decides the output layout in ConvertToAscString; it is set only by the constructors that
        /// take isCanFdChannel and does not affect parsing.
        /// </summary>
        private bool m_FormatAsCanFD;

        #endregion

        #region Constructors

        public AscMessage()
        {
            Initialize();
        }

        /// <summary>
        /// The channel flag is stored before parsing, but it only changes which formatter ToString
        /// uses later.
        /// </summary>
        public AscMessage(PelnonoMessage source, bool isCanFdChannel = false)
        {
            Initialize();

            m_FormatAsCanFD = isCanFdChannel;

            ParseMessage(source);
        }

        public AscMessage(SessionMessage source)
        {
            Initialize();

            ParseMessage(source);
        }

        public AscMessage(PLinMessage source)
        {
            Initialize();
            ParseMessage(source);
        }

        /// <summary>
        /// Same sequence as the PelnonoMessage constructor, but the timestamp scale and bus
        /// numbering differ inside the matching ParseMessage.
        /// </summary>
        public AscMessage(PeakBinaryMessage source, bool isCanFdChannel = false)
        {
            Initialize();
            m_FormatAsCanFD = isCanFdChannel;

            ParseMessage(source);
        }

        /// <summary>
        /// Both options must be stored before ParseMessage runs, because the parsers read
        /// m_HexRepresentation; a null line becomes empty, and ParseMessage returns at once on
        /// empty text, so such an object stays invalid.
        /// </summary>
        public AscMessage(string message, double version, bool decimalRepresentation = false, AscTimestampFormat timeFormat = AscTimestampFormat.Absolute)
        {
            Initialize();

            m_HexRepresentation = !decimalRepresentation;
            m_TimeFormat = timeFormat;

            if (message == null)
                message = string.Empty;

            ParseMessage(message, version);
        }
        #endregion

        #region Private member functions

        /// <summary>
        /// For relative timestamps the stored offset is added to the running time and becomes the
        /// new running time. Example: lastTime 1.5 and offset 0.25 give 1.75 both here and in
        /// lastTime. Absolute timestamps leave both untouched and return false, so callers must
        /// feed lines in file order.
        /// </summary>
        public bool AdjustTime(ref double lastTime)
        {
            if (TimeFormat == AscTimestampFormat.Relative)
            {
                m_TimeOffset += lastTime;
                lastTime = m_TimeOffset;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Every constructor runs this first, so any path that returns early leaves an invalid
        /// message with id uint.MaxValue, hex parsing and absolute time.
        /// </summary>
        private void Initialize()
        {
            m_ID = uint.MaxValue;
            m_Length = 0;
            m_DataBytes = new List<byte>();
            m_TimeOffset = 0;
            m_BusIndex = 0;
            m_Valid = false;
            m_Extended = false;
            m_ParsingText = string.Empty;
            m_OptionalInfo = string.Empty;
            m_ParsingVersion = 0;
            m_FormatAsCanFD = false;
            m_Type = MessageType.Unknown;
            m_BusKind = BusKind.None;
            m_Kind = EventKind.None;
            m_Flags = AscFlags.None;
            m_HexRepresentation = true;
            m_TimeFormat = AscTimestampFormat.Absolute;
            m_NoIDsButSymbols = false;
            m_ECC = 0;
        }

        /// <summary>
        /// The checks are independent, and several add FDF together with BRS or ESI. For example,
        /// kind FB yields FDF|BRS and BI yields all three. Kind RR adds RTR. Kind BR assigns
        /// ReservedDATA instead of OR-ing it, which discards earlier bits. Both callers pass
        /// initializeFlags true, so flags never carry over from an earlier state.
        /// </summary>
        private void SetFlags(MessageKind kind, bool initializeFlags = false)
        {
            if (initializeFlags)
                m_Flags = AscFlags.None;

            //FD
            if (kind == MessageKind.FD)
                m_Flags |= AscFlags.FDF;
            //ESI
            if (kind == MessageKind.FE)
                m_Flags |= AscFlags.FDF | AscFlags.ESI;
            //BRS
            if (kind == MessageKind.FB)
                m_Flags |= AscFlags.FDF | AscFlags.BRS;

            if (kind == MessageKind.BI)
                m_Flags |= AscFlags.FDF | AscFlags.BRS | AscFlags.ESI;

            if (kind == MessageKind.RR)
                m_Flags |= AscFlags.RTR;
            if (kind == MessageKind.BR)
                m_Flags = AscFlags.ReservedDATA;
        }

        /// <summary>
        /// Helper for converting the PELNONO-Trace file to ASC
        /// </summary>
        /// <param name="source"></param>
        private void ParseMessage(PelnonoMessage source)
        {
           
            m_DataBytes = new List<byte>();

            SetFlags(source.Kind, initializeFlags: true);

            // Depends on SetFlags having run just before; any kind that set FDF makes the bus CAN
            // FD, and all others are classic.
            m_BusKind = ((m_Flags & AscFlags.FDF) == AscFlags.FDF) ? BusKind.CanFD : BusKind.ClassicCan;

            m_Length = (byte)source.Length;
            m_ID = source.ID;
            // The source time is scaled by 1/1000 for the six-decimal ASC timestamp, e.g. 1500
            // becomes 1.5.
            m_TimeOffset = source.TimeOffset / 1000.0;
            m_Valid = source.Valid;
            // Bus 0 is mapped to 1 and other values are kept, so this source never yields channel
            // 0.
            m_BusIndex = source.Bus == 0 ? (byte)1 : source.Bus;
            m_Type = source.Type;
            m_Direction = source.Direction;
            m_Extended = source.Extended;

            // A valid frame of unknown type gets its type from the direction: Rx stays Rx, and
            // anything else becomes Tx.
            if (m_Type == MessageType.Unknown && source.Valid)
                m_Type = (m_Direction == MessageDirection.Rx) ? MessageType.Rx : MessageType.Tx;

            // Remote frames keep their length but copy no payload, which matches FormatDataBytes
            // printing only "r <length>" for them.
            if(!source.RTR)
            {
                for (int i = 0; i < m_Length; i++)
                    m_DataBytes.Add(source.Data[i]);
            }

            m_OptionalInfo = source.OptionalInfo;
        }

        /// <summary>
        /// Helper for converting the PELNONO-Trace file to ASC
        /// </summary>
        /// <param name="source">A source-object for converting to ASC-file</param>
        private void ParseMessage(SessionMessage source)
        {
            m_DataBytes = new List<byte>();

            m_BusKind = BusKind.ClassicCan;
            m_Kind = EventKind.Message;
            m_Flags = AscFlags.None;

            // The remote kind set here is replaced by MessageExtended a few lines below when the
            // extended flag is also present, so order decides the final kind.
            if ((source.Message.Flags & MessageFlag.Remote) == MessageFlag.Remote)
            {
                m_Flags |= AscFlags.RTR;
                m_Kind = EventKind.RemoteFrame;
            }
            m_ID = source.Message.ID;
            m_Extended = (source.Message.Flags & MessageFlag.Extended) == MessageFlag.Extended;
            if (m_Extended)
                m_Kind = EventKind.MessageExtended;

            m_TimeOffset = source.TimeOffset / 1000.0;
            m_Valid = source.Message.Valid;
            // The source channel index is shifted by one so the first channel is written as 1.
            m_BusIndex = (byte)((byte)source.Message.Source + 1);
            m_Direction = MessageDirection.Rx;

            // Error frames are given a fixed length of 4, and the first four source data bytes are
            // copied; unlike the other sources, remote frames here still copy data.
            if((source.Message.Flags & MessageFlag.Error) == MessageFlag.Error)
            {
                m_Type = MessageType.Error;
                m_Length = 4;
            }
            else            {
                m_Length = source.Message.Length;
                m_Type = MessageType.Rx;
            }

            for (int i = 0; i < m_Length; i++)
                m_DataBytes.Add(source.Message.Data[i]);
        }

        /// <summary>
        /// Helper for converting the PELNONO-Trace file to ASC
        /// </summary>
        /// <param name="source">A source-object for converting to ASC-file</param>
        private void ParseMessage(PLinMessage source)
        {
            // Frames longer than 8 bytes are ignored entirely, leaving the Initialize defaults and
            // an invalid message.
            if (source.Length > 8)
                return;

            m_DataBytes = new List<byte>(8);
            m_BusKind = BusKind.ClassicCan;

            m_Length = source.Length;
            m_ID = source.FrameID;
            m_Extended = false;
            // This source time is divided by one million rather than one thousand before being
            // stored.
            m_TimeOffset = source.TimeOffset / 1000000.0;
            m_Valid = source.Valid;
            m_BusIndex = 1;
            m_Type = MessageType.Rx;

            // Publisher frames are written as Tx, both subscriber variants as Rx, and anything
            // else has no direction.
            switch (source.Direction)
            {
                case DirectionType.Pub:
                    m_Direction = MessageDirection.Tx;
                    break;
                case DirectionType.Sub:
                case DirectionType.SubAL:
                    m_Direction = MessageDirection.Rx;
                    break;
                case DirectionType.Unknown:
                default:
                    m_Direction = MessageDirection.None;
                    break;
            }

            // The whole source data array is appended, whatever Length says; output formatting
            // reads only the first m_Length bytes.
            m_DataBytes.AddRange(source.Data);
        }

        /// <summary>
        /// Helper for converting the PELNONO-Trace file to ASC
        /// </summary>
        /// <param name="source">A source-object for converting to ASC-file</param>
        private void ParseMessage(PeakBinaryMessage source)
        {
            m_DataBytes = new List<byte>();

            SetFlags(source.Kind, initializeFlags: true);

            m_BusKind = ((m_Flags & AscFlags.FDF) == AscFlags.FDF) ? BusKind.CanFD : BusKind.ClassicCan;

            m_Length = (byte)source.Length;
            m_ID = source.ID;
            m_TimeOffset = source.TimeOffset / 1000000.0;
            m_Valid = source.Valid;
            // The zero-based source bus becomes one-based, e.g. bus 0 is written as channel 1.
            m_BusIndex = (byte)(source.Bus + 1);
            m_Type = source.Type;
            m_Direction = source.Direction;
            m_Extended = source.Extended;

            // For kind EC two zero bytes are placed ahead of any payload, so
            // GetErrorCodeCaptureRegister can read indexes 0 and 1.
            if (source.Kind == MessageKind.EC)
                m_DataBytes.AddRange(new byte[] { 0, 0 });

            if (m_Type == MessageType.Unknown && source.Valid)
                m_Type = (m_Direction == MessageDirection.Rx) ? MessageType.Rx : MessageType.Tx;

            if(!source.RTR)
            {
                for (int i = 0; i < m_Length; i++)
                    m_DataBytes.Add(source.Data[i]);
            }

            m_ParsingText = source.Commentary;
        }

        /// <summary>
        /// Classification order matters: unsupported events first, then other events, then error
        /// frames, and only then message parsing. A line claimed by an earlier step is never
        /// tokenized. Message lines choose a parser by the integer part of the version, e.g. 7.5
        /// gives 7 and 8.5 gives 8. Version 0 is handled as 7.x, 8 through 12 go to the newest
        /// parser, and anything else marks the line invalid.
        /// </summary>
        private void ParseMessage(string message, double version)
        {
            if (message == string.Empty)
                return;
            m_ParsingText = message;
            m_ParsingVersion = version;
            m_Kind = IdentifyUnsuportedEventFrames();
            if (m_Kind != EventKind.None)
                return;
            m_Kind = IdentifyOtherEvents();
            if (m_Kind != EventKind.None)
                return;
            if (ProcessedAsErrorFrame())
                return;
            else
                switch ((int)Math.Floor(version))
                {
                    case 0:
                    case 7:
                        ParseAsAsc7x();
                        break;
                    case 8:
                    case 9:
                    case 10:
                    case 11:
                    case 12:
                        ParseAsAscNewest();
                        break;
                    default:
                        m_Valid = false;
                        break;
                }
        }

        /// <summary>
        /// Tries to parse the line as an error frame (versions above 7.2 only)
        /// </summary>
        /// <returns></returns>
        private bool ProcessedAsErrorFrame()
        {
            // Only versions above 7.2 are tried, and only for lines that contain "errorframe" in
            // any case. The ECC form is tried first, then the FLAGS form, and the first form that
            // succeeds wins.
            if (m_ParsingVersion <= 7.2)
                return false;
            if (!m_ParsingText.ToLower().Contains("errorframe"))
                return false;
            if (ParseAsErrorFrame75Ecc())
                return true;
            else
            if (ParseAsErrorFrame75Flag())
                return true;
            else
            if (ParseAsErrorFrameFD())
                return true;
            else
                return false;
        }

        /// <summary>
        /// Parses a Second Generation Error Frame
        /// </summary>
        /// <returns></returns>
        private bool ParseAsErrorFrame75Ecc()
        {
            // Lines mentioning CANFD are refused. The line is split on spaces and tabs, and token
            // 0 becomes the time and token 1 the bus. These are written even when the method then
            // returns false. A match needs exactly five tokens, with "ECC" inside token 3, and
            // token 4 is read as a base-2 number. Example: "2.5 1 ErrorFrame ECC: 10000110" gives
            // an ECC of 134. Any parse exception is swallowed and reported as false.
            List<string> values;
            string lineToParse = m_ParsingText.ToUpper();
            try
            {
                if (lineToParse.Contains("CANFD"))
                    return false;

                // Generation 2 Error Frame [error codes capture registers]
                // ERRORFRAME AN B ECC: 00 00 10000110
                if (lineToParse.Contains("ECC"))
                {
                    values = new List<string>(lineToParse.Split(new string[] { " ", "\t" }, StringSplitOptions.RemoveEmptyEntries));

                    m_TimeOffset = double.Parse(values[0]);
                    m_BusIndex = byte.Parse(values[1]);
                    m_ID = uint.MaxValue;
                    m_Flags = AscFlags.None;
                    if (values.Count == 5 && values[3].Contains("ECC"))
                    {
                        m_ECC = Convert.ToUInt32(values[4], 2);
                        m_Valid = true;
                        m_Type = MessageType.Error;
                        m_Direction = MessageDirection.Rx;
                        m_Kind = EventKind.ErrorFrame;
                        return true;
                    }
                }
            }
            catch { }
            return false;
        }

        /// <summary>
        /// Parses a First Generation Error Frame
        /// </summary>
        /// <returns></returns>
        private bool ParseAsErrorFrame75Flag()
        {
            // The line is upper-cased first, so named values are looked up under the keys FLAGS
            // and CODE. Time and bus are written before the FLAGS test even if the line is
            // rejected later. Bit 0 of FLAGS must be set. CODE is read as hex after a "0X" prefix
            // and as decimal otherwise, e.g. "CODE=0x1A" and "CODE=26" both give 26. A missing key
            // throws KeyNotFoundException, which the catch turns into false.
            Dictionary<string, string> keyValues;
            string lineToParse = m_ParsingText.ToUpper();
            try
            {
                if (lineToParse.Contains("CANFD"))
                    return false;

                // Generation 1 Error Frame
                if (lineToParse.Contains("FLAGS"))
                {
                    keyValues = CommaSeparatedString.GetNamedValuesRegex<string>(lineToParse, "=");

                    m_TimeOffset = double.Parse(CommaSeparatedString.GetValues(lineToParse, " ")[0]);
                    m_BusIndex = byte.Parse(CommaSeparatedString.GetValues(lineToParse, " ")[1]);
                    m_ID = uint.MaxValue;
                    m_Flags = AscFlags.None;
                    //Flags - bit 0: 1 (error frame recognized)
                    //0 (error frame not recognized)
                    if ((byte.Parse(keyValues["FLAGS"]) & 1) == 1)
                    {
                        // Code value in decimal or hexadecimal
                        if (keyValues["CODE"].Contains("0X"))
                            m_ECC = Convert.ToUInt32(keyValues["CODE"].Remove(0, 2), 16);
                        else
                            m_ECC = Convert.ToUInt32(keyValues["CODE"], 10);

                        m_Valid = true;
                        m_Type = MessageType.Error;
                        m_Direction = MessageDirection.Rx;
                        m_Kind = EventKind.ErrorFrame;
                        return true;
                    }
                }
            }
            catch { }
            return false;
        }

        private bool ParseAsErrorFrameFD()
        {
            return false;
        }

        /// <summary>
        /// Matching is case-insensitive and the first match wins. The leading and trailing spaces
        /// in " can " and " canfd " require those words to stand alone. Because this runs before
        /// ProcessedAsErrorFrame, a CAN FD error frame line returns here as ErrorFrameFD, and none
        /// of its fields are parsed.
        /// </summary>
        private EventKind IdentifyOtherEvents()
        {
            string compareText = m_ParsingText.ToLower();
            if (compareText.Contains("statistic:"))
                return EventKind.BusStatistic;
            if (compareText.Contains(" can ") && compareText.Contains("status:"))
                return EventKind.StatusError;
            if (compareText.Contains("overloadframe"))
                return EventKind.OverloadFrame;
            return compareText.Contains(" canfd ") && compareText.Contains("errorframe") ? EventKind.ErrorFrameFD : EventKind.None;
        }

        /// <summary>
        /// Lower-cased substring tests, tried in order, with the first hit deciding the kind. Any
        /// line containing one of these markers, even inside a message line, is classified as that
        /// event and left unparsed with Valid false. Because "sv:" is tested before "::", a line
        /// containing "sv::" is reported as a system variable.
        /// </summary>
        private EventKind IdentifyUnsuportedEventFrames()
        {
            string compareText = m_ParsingText.ToLower();
            if (compareText.Contains("log trigger event"))
                return EventKind.LogTrigger;
            if (compareText.Contains("triggerevent"))
                return EventKind.TriggerCondition;
            if (compareText.Contains("log direct start"))
                return EventKind.LogDirectStart;
            if (compareText.Contains("log direct stop"))
                return EventKind.LogDirectStop;
            if (compareText.Contains("begin triggerblock"))
                return EventKind.BeginTriggerBlock;
            if (compareText.Contains("end triggerblock"))
                return EventKind.EndTriggerBlock;
            if (compareText.Contains(":="))
                return EventKind.EnvironmentVariable;
            if (compareText.Contains("sv:"))
                return EventKind.SystemVariable;
            if (compareText.Contains("::"))
                return EventKind.MacroSignal;
            if (compareText.Contains("gps device") || compareText.Contains("gps-device"))
                return EventKind.GPS;
            if (compareText.Contains("comment:"))
                return EventKind.Comment;
            if (compareText.Contains("gmgroup") || compareText.Contains("gmmarker") || compareText.Contains("gmdescription"))
                return EventKind.GlobalMarker;
            return compareText.Contains("tfs:") ? EventKind.TestStructure : EventKind.None;
        }

        /// <summary>
        /// Expected tokens: time, bus, id with an optional "x" suffix for extended ids, Rx or Tx,
        /// then "r" for remote or a data marker, the length and that many data bytes. Example in
        /// hex mode: "0.5 1 1A3x Rx d 2 0A FF" gives id 419, extended, and two bytes. An id that
        /// does not parse yields uint.MaxValue and an invalid message. Enum.Parse throws on a
        /// direction token that is not a MessageType name, which lands in the catch.
        /// </summary>
        private void ParseAsAsc7x()
        {
            List<string> vTokens;
            uint parsedId;
            string parseText = m_ParsingText;
            try
            {
                vTokens = new List<string>(parseText.Split(new string[]{" ", "\t"}, StringSplitOptions.RemoveEmptyEntries));

                m_TimeOffset = double.Parse(vTokens[0]);
                m_BusIndex = byte.Parse(vTokens[1]);
                m_Extended = vTokens[2].IndexOf('x') != -1;
                m_Kind = m_Extended ? EventKind.MessageExtended : EventKind.Message;
                vTokens[2] = vTokens[2].Replace("x", "").Replace("x", "");
                m_ID = uint.TryParse(vTokens[2], m_HexRepresentation ? NumberStyles.HexNumber : NumberStyles.Integer, null, out parsedId) ? parsedId : uint.MaxValue;
                m_NoIDsButSymbols = m_ID == uint.MaxValue;
                m_Type = (MessageType)Enum.Parse(typeof(MessageType), vTokens[3]);
                m_Direction = m_Type == MessageType.Tx ? MessageDirection.Tx : MessageDirection.Rx;
                m_Valid = !m_NoIDsButSymbols;
                // Remote lines leave the length at 0. From version 7.5 on they may carry "ID =
                // <value>" later in the line, and the value two tokens after "ID" replaces a
                // symbolic id.
                if (vTokens[4] == "r")
                {
                    m_Flags |= AscFlags.RTR;
                    if (m_ParsingVersion >= 7.5)
                        for (int i = 5; i < vTokens.Count; i++)
                        {
                            if (vTokens[i] == "ID")
                            {
                                m_NoIDsButSymbols = false;
                                m_Extended = vTokens[i + 2].IndexOf('x') != -1;
                                m_Kind = m_Extended ? EventKind.MessageExtended : EventKind.Message;
                                vTokens[i + 2] = vTokens[i + 2].Replace("x", "").Replace("X", "");
                                m_ID = uint.TryParse(vTokens[i + 2], m_HexRepresentation ? NumberStyles.HexNumber : NumberStyles.Integer, null, out parsedId) ? parsedId : uint.MaxValue;
                                m_Valid = m_ID != uint.MaxValue;
                                break;
                            }
                        }
                }
                else
                {
                    m_Length = byte.Parse(vTokens[5], m_HexRepresentation ? NumberStyles.HexNumber : NumberStyles.Integer);
                    for (int j = 0; j < m_Length; j++)
                        m_DataBytes.Add(byte.Parse(vTokens[6 + j], m_HexRepresentation ? NumberStyles.HexNumber : NumberStyles.Integer));
                }
            }
            catch
            {
                m_Valid = false;
                m_NoIDsButSymbols = false;
            }
        }

        /// <summary>
        /// Only classic CAN frames of up to 8 bytes are written; anything else yields an empty
        /// string. The time is right-aligned in 11 characters with six decimals, the bus is
        /// left-aligned in 2, and the id is uppercase hex with "x" for extended ids, padded to 15.
        /// Error frames print the capture register bits, and warnings print a status line.
        /// </summary>
        private string ConvertToAsc70String()
        {
            if (m_Length > 8 || m_BusKind != BusKind.ClassicCan)
                return string.Empty;
            if (RTR)
                return string.Format("{0,11:0.000000} {1,-2} {2,-15} {3}   {4}", m_TimeOffset, m_BusIndex, m_ID.ToString("X") + (m_Extended ? "x" : ""), m_Type == MessageType.Tx ? "Tx" : "Rx", FormatDataBytes());
            switch (m_Type)
            {
                case MessageType.Rx:
                case MessageType.Tx:
                    return string.Format("{0,11:0.000000} {1,-2} {2,-15} {4}   {3}", m_TimeOffset, m_BusIndex, m_ID.ToString("X") + (m_Extended ? "x" : ""), FormatDataBytes(), m_Type == MessageType.Tx ? "Tx" : "Rx");
                case MessageType.Error:
                    return string.Format("{0,11:0.000000} {1,-2} ErrorFrame ECC: " + GetErrorCodeCaptureRegister(), m_TimeOffset, m_BusIndex);
                case MessageType.Warng:
                    return string.Format("{0,11:0.000000} CAN {1,-2} Status:{2}", m_TimeOffset, m_BusIndex, GetStatusText());
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// The first tokens are the same as in the 7.x layout, but the optional "ID" token is
        /// searched from index 6 for every frame, not only remote ones. Its value is parsed as
        /// decimal, matching ConvertToAsc81String, which writes the decimal id, e.g. "ID = 419x"
        /// for extended 0x1A3. The length token is always hex.
        /// </summary>
        private void ParseAsAsc81()
        {
            List<string> vTokens;
            uint parsedId;
            string parseText = m_ParsingText;
            try
            {
                vTokens = new List<string>(parseText.Split(new string[]{" ", "\t"}, StringSplitOptions.RemoveEmptyEntries));

                m_TimeOffset = double.Parse(vTokens[0]);
                m_BusIndex = byte.Parse(vTokens[1]);
                m_Extended = vTokens[2].IndexOf('x') != -1;
                m_Kind = m_Extended ? EventKind.MessageExtended : EventKind.Message;
                vTokens[2] = vTokens[2].Replace("x", "").Replace("x", "");
                m_ID = uint.TryParse(vTokens[2], m_HexRepresentation ? NumberStyles.HexNumber : NumberStyles.Integer, null, out parsedId) ? parsedId : uint.MaxValue;
                m_NoIDsButSymbols = m_ID == uint.MaxValue;
                m_Type = (MessageType)Enum.Parse(typeof(MessageType), vTokens[3]);
                m_Direction = m_Type == MessageType.Tx ? MessageDirection.Tx : MessageDirection.Rx;
                m_Valid = !m_NoIDsButSymbols;
                for (int n = 6; n < vTokens.Count; n++)
                {
                    if (vTokens[n] == "ID")
                    {
                        m_NoIDsButSymbols = false;
                        m_Extended = vTokens[n + 2].IndexOf('x') != -1;
                        m_Kind = m_Extended ? EventKind.MessageExtended : EventKind.Message;
                        vTokens[n + 2] = vTokens[n + 2].Replace("x", "").Replace("X", "");
                        m_ID = uint.TryParse(vTokens[n + 2], out parsedId) ? parsedId : uint.MaxValue;
                        m_Valid = m_ID != uint.MaxValue;
                        break;
                    }
                }
                if (vTokens[4] == "r")
                {
                    m_Flags |= AscFlags.RTR;
                    // Remote frames carry a length token only from version 8.5 on; earlier
                    // versions get length 0 and no data.
                    m_Length = m_ParsingVersion >= 8.5 ? byte.Parse(vTokens[5], NumberStyles.HexNumber) : (byte)0;
                }
                else
                {
                    m_Length = byte.Parse(vTokens[5], NumberStyles.HexNumber);
                    for (int i = 0; i < m_Length; i++)
                        m_DataBytes.Add(byte.Parse(vTokens[6 + i], m_HexRepresentation ? NumberStyles.HexNumber : NumberStyles.Integer));
                }
            }
            catch
            {
                m_Valid = false;
                m_NoIDsButSymbols = false;
            }
        }

        /// <summary>
        /// Tokens are consumed from the front, so index 0 is always the next field. After the time
        /// come "CANFD", the bus, Rx or Tx, and the hex id, then an optional symbolic name,
        /// detected as a token that is not an integer. Three fields are then skipped, followed by
        /// the decimal length and the data. The flags sit two tokens after the data, are read as
        /// hex and keep only the low 20 bits. Example with length 2: data at 0 and 1 and flags at
        /// 4. The line is valid only if exactly seven tokens remain at the end, the count
        /// ConvertToAsc81FDString writes after the data.
        /// </summary>
        private void ParseAsAsc81FD()
        {
            List<string> vTokens;
            string parseText = m_ParsingText;
            m_Valid = false;
            m_NoIDsButSymbols = false;
            try
            {
                vTokens = new List<string>(parseText.Split(new string[]{" ", "\t"}, StringSplitOptions.RemoveEmptyEntries));

                m_TimeOffset = double.Parse(vTokens[0]);
                vTokens.RemoveAt(0);
                if (vTokens[0] != "CANFD")
                    return;
                vTokens.RemoveAt(0);
                m_BusKind = BusKind.CanFD;
                m_BusIndex = byte.Parse(vTokens[0]);
                vTokens.RemoveAt(0);
                m_Type = (MessageType)Enum.Parse(typeof(MessageType), vTokens[0]);
                m_Direction = m_Type == MessageType.Tx ? MessageDirection.Tx : MessageDirection.Rx;
                vTokens.RemoveAt(0);
                m_Extended = vTokens[0].IndexOf('x') != -1;
                m_Kind = m_Extended ? EventKind.MessageExtended : EventKind.Message;
                m_ID = uint.Parse(vTokens[0].Replace("x", ""), NumberStyles.HexNumber);
                vTokens.RemoveAt(0);

                if (!int.TryParse(vTokens[0], out _))
                {
                    m_OptionalInfo = vTokens[0];
                    vTokens.RemoveAt(0);
                }

                vTokens.RemoveRange(0, 3);
                m_Length = byte.Parse(vTokens[0]);
                vTokens.RemoveAt(0);
                m_Flags = (AscFlags)(uint)(int.Parse(vTokens[m_Length + 2], NumberStyles.HexNumber) & 0xFFFFF);
                vTokens.RemoveAt(m_Length + 2);
                if (m_Length > 0)
                {
                    for (int j = 0; j < m_Length; j++)
                        m_DataBytes.Add(byte.Parse(vTokens[j], m_HexRepresentation ? NumberStyles.HexNumber : NumberStyles.Integer));
                }
                vTokens.RemoveRange(0, m_Length);
                m_Valid = vTokens.Count == 7;
            }
            catch
            {
                m_Valid = false;
                m_NoIDsButSymbols = false;
            }
        }
        /// <summary>
        /// Same columns as the 7.0 layout, plus the suffix "Length = 0 BitCount = 0 ID =
        /// &lt;decimal id&gt;", with "x" for extended ids, which ParseAsAsc81 reads back through
        /// its "ID" search.
        /// </summary>
        private string ConvertToAsc81String()
        {
            if (m_Length > 8 || m_BusKind != BusKind.ClassicCan)
                return string.Empty;
            if (RTR)
                return string.Format("{0,11:0.000000} {1,-2} {2,-15} {3}   {4} Length = {5} BitCount = {6} ID = {7}", m_TimeOffset, m_BusIndex, m_ID.ToString("X") + (m_Extended ? "x" : ""), m_Type == MessageType.Tx ? "Tx" : "Rx", FormatDataBytes(), 0, 0, m_ID.ToString() + (m_Extended ? "x" : ""));
            switch (m_Type)
            {
                case MessageType.Rx:
                case MessageType.Tx:
                    return string.Format("{0,11:0.000000} {1,-2} {2,-15} {4}   {3} Length = {5} BitCount = {6} ID = {7}", m_TimeOffset, m_BusIndex, m_ID.ToString("X") + (m_Extended ? "x" : ""), FormatDataBytes(), m_Type == MessageType.Tx ? "Tx" : "Rx", 0, 0, m_ID.ToString() + (m_Extended ? "x" : ""));
                case MessageType.Error:
                    return string.Format("{0,11:0.000000} {1,-2} ErrorFrame ECC: " + GetErrorCodeCaptureRegister(), m_TimeOffset, m_BusIndex);
                case MessageType.Warng:
                    return string.Format("{0,11:0.000000} CAN {1,-2} Status:{2}", m_TimeOffset, m_BusIndex, GetStatusText());
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// CAN FD column layout: the BRS and ESI flags printed as 1 or 0, then the DLC derived from
        /// the length, the length, the data, two zero columns, the flags in hex and five zero
        /// columns. Remote frames omit the length and data columns. Error and status lines use the
        /// same text as the classic formatter, and other types give an empty string.
        /// </summary>
        private string ConvertToAsc81FDString()
        {
            string dataBytes;
            if (RTR)
            {
                return string.Format("{0,11:0.000000} CANFD {1,3} {2} {3, 11} {4, 32} {5} {6} {7} {8,2} {9,8} {10,4} {11,8} {12,8} {13,8} {14,8} {15,8} {16,8}", m_TimeOffset, m_BusIndex, m_Type == MessageType.Tx ? "Tx" : "Rx", m_ID.ToString("X") + (m_Extended ? "x" : " "), "", (m_Flags & AscFlags.BRS) == AscFlags.BRS ? 1 : 0, (m_Flags & AscFlags.ESI) == AscFlags.ESI ? 1 : 0, TrcInfo.GetDLCFromLength(m_Length), 0, 0, 0, (uint)m_Flags, 0, 0, 0, 0, 0);
            }
            switch (m_Type)
            {
                case MessageType.Rx:
                case MessageType.Tx:
                    dataBytes = FormatDataBytesFD();
                    return string.Format("{0,11:0.000000} CANFD {1,3} {2} {3,11} {4,32} {5} {6} {7} {8,2} {9} {10,8} {11,4} {12,8:X} {13,8} {14,8} {15,8} {16,8} {17,8}", m_TimeOffset, m_BusIndex, m_Type == MessageType.Tx ? "Tx" : "Rx", m_ID.ToString("X") + (m_Extended ? "x" : " "), "", (m_Flags & AscFlags.BRS) == AscFlags.BRS ? 1 : 0, (m_Flags & AscFlags.ESI) == AscFlags.ESI ? 1 : 0, TrcInfo.GetDLCFromLength(m_Length), m_Length, dataBytes, 0, 0, (uint)m_Flags, 0, 0, 0, 0, 0);

                case MessageType.Error:
                    return string.Format("{0,11:0.000000} {1,-2} ErrorFrame ECC: " + GetErrorCodeCaptureRegister(), m_TimeOffset, m_BusIndex);

                case MessageType.Warng:
                    return string.Format("{0,11:0.000000} CAN {1,-2} Status:{2}", m_TimeOffset, m_BusIndex, GetStatusText());
            }
            return string.Empty;
        }

        /// <summary>
        /// The case-sensitive " CANFD " test, with spaces around the word, sends FD lines to the FD
        /// tokenizer and all others to the classic 8.x tokenizer.
        /// </summary>
        private void ParseAsAscNewest()
        {
            if (m_ParsingText.Contains(" CANFD "))
                ParseAsAsc81FD();
            else
                ParseAsAsc81();
        }

        /// <summary>
        /// The layout depends only on the constructor flag, not on m_BusKind. Text-parsed messages
        /// keep the flag false, so a parsed CAN FD line produces an empty string from the classic
        /// formatter.
        /// </summary>
        private string ConvertToAscString()
        {
            return m_FormatAsCanFD ? ConvertToAsc81FDString() : ConvertToAsc70String();
        }

        /// <summary>
        /// Remote frames give "r &lt;length&gt;". Otherwise the result is "d &lt;length&gt; "
        /// followed by the bytes separated by single spaces, with no trailing space after the last
        /// one. A zero length leaves just "d 0 ".
        /// </summary>
        private string FormatDataBytes()
        {
            if (RTR)
                return string.Format("r {0}", m_Length);
            string res = string.Format("d {0} ", Length);
            if (m_Length > 0)
            {
                if (m_Length > 1)
                {
                    for (int i = 0; i < m_Length - 1; i++)
                        res = res + m_DataBytes[i].ToHexString() + " ";
                }
                res += m_DataBytes[m_Length - 1].ToHexString();
            }
            return res;
        }

        /// <summary>
        /// The FD layout has no "d" prefix; remote frames give "&lt;length&gt; 0" and zero-length
        /// frames give an empty string.
        /// </summary>
        private string FormatDataBytesFD()
        {
            if (RTR)
                return string.Format("{0} 0", m_Length);
            string res = "";
            if (m_Length > 0)
            {
                if (m_Length > 1)
                {
                    for (int i = 0; i < m_Length - 1; i++)
                        res = res + m_DataBytes[i].ToHexString() + " ";
                }
                res += m_DataBytes[m_Length - 1].ToHexString();
            }
            return res;
        }

        /// <summary>
        /// With no optional info the status text is empty; otherwise a fixed suffix is appended to
        /// it.
        /// </summary>
        private string GetStatusText()
        {
            return m_OptionalInfo == string.Empty ? string.Empty : m_OptionalInfo + " (Example Devices)";
        }

        #endregion

        public override string ToString()
        {
            return ConvertToAscString();
        }

        /// <summary>
        /// Builds an 8-bit value from data byte 1 OR data byte 0 shifted left by 5, truncated to a
        /// byte. Ids 2, 4 and 8 then set the top bits to 0x40, 0x80 and 0xC0, while other ids add
        /// nothing. The bits are printed most significant first. Example: data [1, 3] with id 2
        /// gives 0x23, then 0x63, written "01100011". At least two data bytes are required or the
        /// indexing throws.
        /// </summary>
        private string GetErrorCodeCaptureRegister()
        {
            char[] bits = new char[8];
            byte result = 0;
            result = m_DataBytes[1];
            result |= (byte)(m_DataBytes[0] << 5);
            switch (m_ID)
            {
                case 2: result |= 0x40; break;
                case 4: result |= 0x80; break;
                case 8: result |= 0xC0; break;
                // This is the same case for "invalid" and "can bus" errors. Don't know the exactly behavior.
                // The PELNONO between the source asc - trc and back to asc will give a different result
                case 1: break;
                case 3: break;
            }
            for (int i = 0; i < 8; i++)
                bits[7 - i] = ((result & (1 << i)) != 0) ? '1' : '0';

            return new string(bits);
        }

        #region Properties

        public bool Valid
        {
            get { return m_Valid; }
        }

        public string ParsingText
        {
            get { return m_ParsingText; }
        }

        public double ParsingVersion
        {
            get { return m_ParsingVersion; }
        }

        public uint ID
        {
            get { return m_ID; }
        }

        public bool Extended
        {
            get { return m_Extended; }
        }

        public bool RTR
        {
            // Derived from the flags, so the RTR bit set by SetFlags or by the text parsers is the
            // single source of truth.
            get { return ((m_Flags & AscFlags.RTR) == AscFlags.RTR); }
        }

        public uint Length
        {
            get { return m_Length; }
        }

        public MessageDirection Direction
        {
            get { return m_Direction; }
        }

        public MessageType Type
        {
            get { return m_Type; }
        }

        /// <summary>
        /// CAN message flags combination
        /// </summary>
        public AscFlags Flags
        {
            get { return m_Flags; }
        }

        public BusKind ChannelKind
        {
            get { return m_BusKind; }
        }

        public uint ECC
        {
            get { return m_ECC; }
        }

        /// <summary>
        /// ToArray returns a new array on each call, so changing it does not affect the message.
        /// </summary>
        public byte[] Data
        {
            get { return m_DataBytes.ToArray(); }
        }

        public AscTimestampFormat TimeFormat
        {
            get { return m_TimeFormat; }
        }

        /// <summary>
        /// BTR if the message as read from PELNONOView/PELNONO-Explorer
        /// Offset if the message as read from a .trc file
        /// </summary>
        public double TimeOffset
        {
            // Seconds after the source scaling; for relative-format lines this is the delta until
            // AdjustTime has been applied.
            get { return m_TimeOffset; }
        }

        /// <summary>
        /// Bus on which the message was Transmitted / Received
        /// </summary>
        public byte Bus
        {
            // Written as the channel column; the recorded-frame sources make it start at 1, while
            // text lines keep the parsed channel number.
            get { return m_BusIndex; }
        }

        #endregion
    }
}
