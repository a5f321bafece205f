/*
 * Converts one traced CAN message between a PELNONO message object and native binary records, in
 * both directions. The PelnonoMessage constructor copies its fields and then builds a matching
 * native record (CAN FD, classic data, RTR or text) and serializes it into the parsing bytes. The
 * binary-record constructor picks a native record type from the RecordType, parses the raw bytes
 * with it and copies the result back into the same fields through one ParseFrom overload per
 * record type. Both paths start from Initialize and share m_NativeRecord, which Serialize and
 * AdjustTimestamp later use. Parse failures are caught and recorded in Valid and Commentary rather
 * than thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Peak.Trace.Binary.Base;
using Peak.Trace.PelnoNo;

namespace Peak.Trace.Binary
{
    /// <summary>
    /// Represents a generic tracing message (<see cref="Peak.Trace.Binary.PeakBinaryMessage"/>)
    /// </summary>
    public class PeakBinaryMessage
    {
        /// <summary>
        /// CAN/LIN message identifier
        /// </summary>
        private uint m_ID;
        /// <summary>
        /// Indicates if the message is a remote transmission request
        /// </summary>
        private bool m_RTR;
        /// <summary>
        /// Indicates if the message is a standard (EXTENDED ID's bit is 0) or extended (EXTENDED ID's bit is 1) frame
        /// </summary>
        private bool m_Extended;
        /// <summary>
        /// Length of the CAN message
        /// </summary>
        private uint m_Length;
        /// <summary>
        /// CAN/LIN message type
        /// </summary>
        private MessageType m_Type;
        /// <summary>
        /// CAN/LIN message kind
        /// </summary>
        private MessageKind m_Kind;
        /// <summary>
        /// CAN/LIN message direction (TX/RX)
        /// </summary>
        private MessageDirection m_Direction;
        /// <summary>
        /// Data of the CAN/LIN message
        /// </summary>
        private List<byte> m_Data;
        /// <summary>
        /// Bus identifier of the CAN/LIN message
        /// </summary>
        private byte m_BusIndex;
        /// <summary>
        /// Relative time, in microseconds, of the CAN/LIN message.
        /// </summary>
        private ulong m_TimeOffset;
        /// <summary>
        /// Time scaling factor to convert from internal time (converted into microseconds) and default time unit (milliseconds).
        /// </summary>
        private decimal m_TimeScaling;
        /// <summary>
        /// Error code.
        /// Used in <see cref="MessageKind.ER"/>.
        /// </summary>
        private uint m_ErrorCode;
        /// <summary>
        /// Record type of the parsed message
        /// </summary>
        private RecordType m_ParsingType;
        /// <summary>
        /// Bytes that should be interpreted as the message which should be parsed in order to convert into JSON format
        /// </summary>
        private byte[] m_ParsingBytes;
        /// <summary>
        /// Commentary. The contents of this member data depends of the message type.
        /// For <see cref="MessageKind.CF"/> contains additional informations.
        /// For <see cref="MessageKind.EV"/> contains AnyBus-CANopen event notification commentary.
        /// For <see cref="MessageKind.ER"/> contains error commentary.
        /// For <see cref="MessageKind.ST"/> contains status commentary.
        /// </summary>
        private string m_Commentary = String.Empty;
        /// <summary>
        /// Indicates if the message is valid (<c>true</c>/<c>false</c>)
        /// </summary>
        private bool m_Valid = false;
        /// <summary>
        /// Native binary record built from or parsed into this message
        /// </summary>
        private Base.ISerializable m_NativeRecord = null;

        /// <summary>
        /// Default constructor (for inherited message)
        /// </summary>
        public PeakBinaryMessage()
        {
            // Leaves the message empty: ID uint.MaxValue, kind Unknown, record type
            // RECORD_TRC_INVALID and no native record, so Serialize returns an empty array and
            // Valid is false.
            this.Initialize();
        }

        /// <summary>
        /// Second constructor (based on a PELNONO message)
        /// </summary>
        /// <param name="msg">PELNONO/LIN message</param>
        public PeakBinaryMessage(PelnonoMessage msg)
        {
            // Initialize runs before ParseMessage, and ParseMessage resets again, so a null msg
            // still leaves every field at its default.
            this.Initialize();
            this.ParseMessage(msg);
        }
        /// <summary>
        /// Parses a valid PELNONO/LIN message reference
        /// </summary>
        /// <param name="msg">PELNONO/LIN message reference</param>
        private void ParseMessage(PelnonoMessage msg)
        {
            // Resets all fields so the method never depends on earlier state, including when msg
            // is null.
            Initialize();
            // Nullity test
            if( msg == null ) return;
            // Writes all available message data
            m_ID = msg.ID;
            m_RTR = msg.RTR;
            m_Extended = msg.Extended;
            m_Length = msg.Length;
            m_Type = msg.Type;
            m_Kind = msg.Kind;
            m_Direction = msg.Direction;
            // PELNONO bus numbers start at 1 while the native records store a 0-based index, so
            // bus 1 becomes index 0. The ParseFrom text overloads print Bus + 1 to undo this. A
            // bus value of 0 gives -1, which Convert.ToByte rejects by throwing.
            m_BusIndex = Convert.ToByte(msg.Bus - 1);
            // Scales the PELNONO time offset by 1000 to get the microsecond value held in
            // m_TimeOffset; for example 12.345 becomes 12345.
            m_TimeOffset = Convert.ToUInt64(msg.TimeOffset * 1000);
            // m_TimeOffset is already in microseconds here, so no further scaling applies, unlike
            // ParseRecord, which derives the factor from an exponent.
            m_TimeScaling = (decimal)1.0;
            m_ErrorCode = msg.ErrorCode;
            m_Commentary = msg.ParsingText;
            CAN_MessageFlags flags;

            // Writes all available message data
            if (!m_RTR)
                for (int i = 0; i < msg.Length; i++)
                    m_Data.Add(msg.Data[i]);

            // Do we have to create native records from the message ?
            //
            if (!msg.Valid || m_Kind == MessageKind.Unknown)
            {
                // An invalid or unknown-kind message keeps only its text in a text record. m_Valid
                // stays false, m_ParsingType stays RECORD_TRC_INVALID and m_ParsingBytes stays
                // empty, yet Serialize still returns the text record's bytes.
                m_NativeRecord = new Native_RecordTextMsg(m_Commentary);
            }
            else
            {
                // Every native CAN record carries either the extended or the standard identifier
                // flag; the FD and RR cases add further bits to this base value.
                flags = (this.Extended) ? CAN_MessageFlags.FLG_CAN_MSG_EXTENDED : CAN_MessageFlags.FLG_CAN_MSG_STD;
                // This is the record type kept by the kinds that end up as text records (EC, ER,
                // EV, ST); the FD, DT and RR cases overwrite it with their own record type.
                m_ParsingType = RecordType.RECORD_TRC_TXTMESSAGE;
                // Set before the switch, so any kind that reaches the switch is valid unless the
                // default case clears it.
                m_Valid = true;
                switch (m_Kind)
                {
                    // The four FD kinds map to flag bits as the reverse of ParseFrom: BI gets BRS
                    // and ESI, FE gets ESI, FB gets BRS, and plain FD gets only FDF.
                    case MessageKind.FD:
                    case MessageKind.FB:
                    case MessageKind.FE:
                    case MessageKind.BI:
                        {
                            flags |= CAN_MessageFlags.FLG_CAN_MSG_FDF;
                            // The kinds are tested in the order BI, FE, FB, and the first match
                            // decides which extra flags are added.
                            if ((m_Kind & MessageKind.BI) == MessageKind.BI)
                                flags |= CAN_MessageFlags.FLG_CAN_MSG_BRS | CAN_MessageFlags.FLG_CAN_MSG_ESI;
                            else
                                if ((m_Kind & MessageKind.FE) == MessageKind.FE)
                                flags |= CAN_MessageFlags.FLG_CAN_MSG_ESI;
                            else 
                                if ((m_Kind & MessageKind.FB) == MessageKind.FB)
                                flags |= CAN_MessageFlags.FLG_CAN_MSG_BRS;

                            // Any direction other than Rx, including None, produces a transmit
                            // record.
                            if (m_Direction == MessageDirection.Rx)
                            {
                                // FD records store a DLC code rather than a byte count.
                                // TrcInfo.GetDLCFromLength converts the length here, and ParseFrom
                                // reverses it with GetLengthFromDLC.
                                m_NativeRecord = new Native_RecordCanRxFdMsg(
                                    m_Data.ToArray(), // Received data array
                                    m_TimeOffset, // Received time
                                    m_BusIndex, // CAN bus
                                    (byte)TrcInfo.GetDLCFromLength((int)m_Length), // DLC
                                    flags, // Message flags
                                    m_ID);
                                m_ParsingType = RecordType.RECORD_CAN_RX_FD;
                            } // if
                            else
                            {
                                // A transmit record has both a received time and a sent time; both
                                // are set to the same offset, and ParseFrom reads TimestampSent
                                // back.
                                m_NativeRecord = new Native_RecordCanTxFdMsg(
                                    m_Data.ToArray(), // Received data array*
                                    m_TimeOffset, // Received time
                                    m_TimeOffset, // Sent time
                                    m_BusIndex, // CAN bus
                                    (byte)TrcInfo.GetDLCFromLength((int)m_Length), // DLC
                                    flags, // Message flags
                                    m_ID);
                                m_ParsingType = RecordType.RECORD_CAN_TX_FD;
                            } // else
                            break;
                        } // case FD, FB, FE, BI

                    // Classic data frames store the byte count directly as the DLC, so no DLC
                    // conversion happens here or in the matching ParseFrom overloads.
                    case MessageKind.DT:
                        {
                            if (m_Direction == MessageDirection.Rx)
                            {
                                // flags holds only the standard or extended bit here; no FD bits
                                // are added for classic frames.
                                m_NativeRecord = new Native_RecordCanRxMsg(
                                    m_Data.ToArray(), // Received data array
                                    m_TimeOffset, // Received time
                                    m_BusIndex, // CAN bus
                                    (byte)m_Length, // DLC
                                    flags, // Message flags
                                    m_ID);
                                m_ParsingType = RecordType.RECORD_CAN_RX_MSG;
                            } // if
                            else
                            {
                                m_NativeRecord = new Native_RecordCanTxMsg(
                                    m_Data.ToArray(), // Received data array
                                    m_TimeOffset, // Received time
                                    m_TimeOffset, // Sent time
                                    m_BusIndex, // CAN bus
                                    (byte)m_Length, // DLC
                                    flags, // Message flags
                                    m_ID);
                                m_ParsingType = RecordType.RECORD_CAN_TX_MSG;
                            } // else
                            break;
                        } // case DT
                        
                    // Remote requests carry no payload. Because m_RTR is set, the data copy above
                    // was skipped, so only the DLC describes the requested length.
                    case MessageKind.RR:
                        {
                            // Marks the frame as a remote request on top of the identifier-width
                            // bit.
                            flags |= CAN_MessageFlags.FLG_CAN_MSG_RTR;
                            if (m_Direction == MessageDirection.Rx)
                            {
                                // The DLC is converted from the length with GetDLCFromLength,
                                // while ParseFrom for RTR records copies record.DLC straight into
                                // m_Length.
                                m_NativeRecord = new Native_RecordCanRxRtrMsg(
                                    m_TimeOffset, // Received time
                                    m_BusIndex, // CAN bus
                                    (byte)TrcInfo.GetDLCFromLength((int)m_Length), // DLC
                                    flags, // Message flags
                                    m_ID);
                                m_ParsingType = RecordType.RECORD_CAN_RX_RTR;
                            } // if
                            else
                            {
                                m_NativeRecord = new Native_RecordCanTxRtrMsg(
                                    m_TimeOffset, // Received time
                                    m_TimeOffset, // Sent time
                                    m_BusIndex, // CAN bus
                                    (byte)TrcInfo.GetDLCFromLength((int)m_Length), // DLC
                                    flags, // Message flags
                                    m_ID);
                                m_ParsingType = RecordType.RECORD_CAN_TX_RTR;
                            } // else
                            break;
                        } // case RR

                    // Reads the first two data bytes as the receive and transmit error counts, so
                    // the message must carry at least two data bytes, or the index throws out of
                    // the constructor.
                    case MessageKind.EC:
                        {   
                            // Error counter (status) notification: [BusId MessageId](m_TimeOffset) EC   RX-Errors: aa - TX-Errors: bb
                            m_NativeRecord = new Native_RecordTextMsg($"Error Counter (EC): RX-Errors: {m_Data[0]} - TX-Errors: {m_Data[1]}");
                            break;
                        } // case EC

                    // Error, event and status kinds become text records: a label naming the kind,
                    // followed by the PELNONO parsing text. m_Valid stays true.
                    case MessageKind.ER:
                        {
                            m_NativeRecord = new Native_RecordTextMsg("TODO 'Error Framer (ER)': " + m_Commentary);
                            break;
                        }
                        
                    case MessageKind.EV:
                        {
                            m_NativeRecord = new Native_RecordTextMsg("TODO 'Event Framer (EV)': " + m_Commentary);
                            break;
                        }

                    case MessageKind.ST:
                        {
                            m_NativeRecord = new Native_RecordTextMsg("TODO 'Status Framer (ST)': " + m_Commentary);
                            break;
                        }

                    // Any other kind is marked invalid, but it still gets a text record so
                    // Serialize produces output.
                    default:
                        {
                            m_Valid = false;
                            m_NativeRecord = new Native_RecordTextMsg("Unknown record ': " + m_Commentary);
                            break;
                        }
                } // switch (m_Kind)
                // Stores the serialized native record as the parsing bytes; the null fallback
                // leaves an empty array.
                m_ParsingBytes = m_NativeRecord?.Serialize() ?? new Byte[0];
            } // else
        }

        /// <summary>
        /// Third constructor (based on a binary record)
        /// </summary>
        /// <param name="recordType">Type of the binary record</param>
        /// <param name="message">Raw bytes of the binary record</param>
        /// <param name="timeUnitExponent">Decimal exponent of the record time unit</param>
        public PeakBinaryMessage(RecordType recordType, byte[] message, int timeUnitExponent)
        {
            // Resets fields first, so the defaults hold for record types the switch in ParseRecord
            // does not handle.
            Initialize();
            // Nullity test
            if (message == null)
                message = new byte[0];
            // A null message becomes an empty array so that m_ParsingBytes is never null and
            // GetParsingBytesString can read its Length.
            this.ParseRecord(recordType, message, timeUnitExponent);
        }
        //---------------------------------------------------
        private void Initialize()
        {
            //Reset
            m_ID = uint.MaxValue;
            m_RTR = false;
            m_Extended = false;
            m_Length = 0;
            m_Type = MessageType.Unknown;
            m_Kind = MessageKind.Unknown;
            m_Direction = MessageDirection.None;
            m_Data = (new List<byte>());
            m_TimeOffset = 0;
            m_ErrorCode = 0;
            //
            m_ParsingBytes = new byte[0];
            // RECORD_TRC_INVALID marks a message that no record has been parsed into; ParseRecord
            // and ParseMessage overwrite it.
            m_ParsingType = RecordType.RECORD_TRC_INVALID;
            m_Commentary = String.Empty;
            // Default bus index 1 stays only when no record or message sets a bus; the text and
            // counter records never set one.
            m_BusIndex = 0x01;
            m_Valid = false;
        }
        //---------------------------------------------------
        private void ParseRecord(Base.RecordType recordType, byte[] message, int timeUnitExponent)
        {

            // Type and raw bytes are stored before parsing, so they keep their values even when
            // the parse fails and the native record is null.
            m_ParsingType = recordType;
            m_ParsingBytes = message;
            // Factor that turns record time units into microseconds: 10 to the power (exponent +
            // 6). An exponent of -6 gives 1, and an exponent of -9 (nanoseconds) gives 0.001, so a
            // timestamp of 2500 becomes 2.5, truncated to 2 µs by the ulong cast in ParseFrom.
            m_TimeScaling = (decimal)Math.Pow(10, (timeUnitExponent + 6));
            try
            {
                // Cleared so that a failed or unhandled parse leaves no native record; Serialize
                // then returns an empty array.
                m_NativeRecord = null;
                switch (recordType)
                {
                    case RecordType.RECORD_CAN_TX_FD:
                        {
                            ParseFrom(Native_RecordCanTxFdMsg.Parse(message));
                            break;
                        } // case RecordType.RECORD_CAN_TX_FD
                    case RecordType.RECORD_CAN_TX_MSG:
                        {
                            ParseFrom(Native_RecordCanTxMsg.Parse(message));
                            break;
                        } // case RecordType.RECORD_CAN_TX_MSG
                    case RecordType.RECORD_CAN_TX_RTR:
                        {
                            ParseFrom(Native_RecordCanTxRtrMsg.Parse(message));
                            break;
                        } // case RecordType.RECORD_CAN_TX_RTR
                    case RecordType.RECORD_CAN_RX_FD:
                        {
                            ParseFrom(Native_RecordCanRxFdMsg.Parse(message));
                            break;
                        } // case RecordType.RECORD_CAN_RX_FD
                    case RecordType.RECORD_CAN_RX_MSG:
                        {
                            ParseFrom(Native_RecordCanRxMsg.Parse(message));
                            break;
                        } // case RecordType.RECORD_CAN_RX_MSG
                    case RecordType.RECORD_CAN_RX_RTR:
                        {
                            ParseFrom(Native_RecordCanRxRtrMsg.Parse(message));
                            break;
                        } // case RecordType.RECORD_CAN_RX_RTR
                    case RecordType.RECORD_CAN_STATUS:
                        {
                            ParseFrom(Native_RecordCanStatus.Parse(message));
                            break;
                        } // case RecordType.RECORD_CAN_STATUS
                    case RecordType.RECORD_CAN_BUSLOAD:
                        {
                            ParseFrom(Native_RecordCanBusLoad.Parse(message));
                            break;
                        } // case RecordType.RECORD_CAN_BUSLOAD

                    case RecordType.RECORD_CAN_ERROR:
                        {
                            ParseFrom(Native_RecordCanError.Parse(message));
                            break;
                        } // case RecordType.RECORD_CAN_ERROR

                    case RecordType.RECORD_CAN_BITRATE:
                        {
                            ParseFrom(Native_RecordCanBitrate.Parse(message));
                            break;
                        } // case RecordType.RECORD_CAN_BITRATE

                    case RecordType.RECORD_CAN_BITRATE_FD:
                        {
                            ParseFrom(Native_RecordCanBitrateFd.Parse(message));
                            break;
                        } // case RecordType.RECORD_CAN_BITRATE_FD

                    case RecordType.RECORD_CAN_CRITICAL:
                        {
                            ParseFrom(Native_RecordCanCritical.Parse(message));
                            break;
                        } // case RecordType.RECORD_CAN_CRITICAL

                    case RecordType.RECORD_CAN_OVERRUN:
                        {
                            ParseFrom(Native_RecordCanOverrun.Parse(message));
                            break;
                        } // case RecordType.RECORD_CAN_OVERRUN

                    case RecordType.RECORD_TRC_TXTMESSAGE:
                        {
                            ParseFrom(Native_RecordTextMsg.Parse(message));
                            break;
                        } // case RecordType.RECORD_TRC_TXTMESSAGE

                    case RecordType.RECORD_TRC_COUNTER:
                        {
                            ParseFrom(Native_RecordCounter.Parse(message));
                            break;
                        } // case RecordType.RECORD_TRC_COUNTER

                    // An invalid record type, or any type not listed in this switch, leaves the
                    // message at its Initialize defaults.
                    case RecordType.RECORD_TRC_INVALID: // Keep at the end of switch statement!!
                        {
                            // No action required
                            break;
                        } // case RecordType.RECORD_TRC_INVALID
                } // switch

            } catch
            {
                // Just wait and hope for more luck with next message.
                //Record not recognized as a serializable C structure
                this.m_NativeRecord = null;
            }
        }
        /// <summary>
        /// Copies the text of a text record into Commentary. The message counts as valid only when
        /// the record reports the text-message type.
        /// </summary>
        private void ParseFrom(Native_RecordTextMsg record)
        {
            try
            {
                // If reading the record throws, the catch below clears both the validity and the
                // text.
                m_Valid = (record.RecordType == RecordType.RECORD_TRC_TXTMESSAGE);
                m_Commentary = record.Message;
                m_NativeRecord = record;

            }
            catch
            {
                m_Valid = false;
                m_Commentary = String.Empty;
            }
        }

        /// <summary>
        /// Fills the fields from a transmit CAN FD record and rebuilds the FD kind from the BRS and
        /// ESI flags.
        /// </summary>
        private void ParseFrom(Native_RecordCanTxFdMsg record)
        {
            try
            {
                // A record whose type field does not match leaves all other fields at their
                // Initialize defaults.
                m_Valid = (record.RecordType == RecordType.RECORD_CAN_TX_FD);
                if (m_Valid)
                {
                    m_Type = MessageType.Unknown;
                    m_Direction = MessageDirection.Tx;
                    // Uses the sent timestamp for a transmitted frame and scales it to
                    // microseconds with m_TimeScaling.
                    m_TimeOffset = (ulong)(record.TimestampSent * m_TimeScaling);
                    m_ID = record.ID;
                    m_BusIndex = record.Bus;
                    m_Extended = ((record.Flags & CAN_MessageFlags.FLG_CAN_MSG_EXTENDED) == CAN_MessageFlags.FLG_CAN_MSG_EXTENDED);
                    // Kind rules: with no flags the kind is FD; BRS alone gives FB; ESI alone
                    // gives FE; BRS together with ESI gives BI. For example, flags BRS|ESI go FD →
                    // FB → BI.
                    m_Kind = MessageKind.FD;
                    if ((record.Flags & CAN_MessageFlags.FLG_CAN_MSG_BRS) == CAN_MessageFlags.FLG_CAN_MSG_BRS)
                        m_Kind = MessageKind.FB;

                    if ((record.Flags & CAN_MessageFlags.FLG_CAN_MSG_ESI) == CAN_MessageFlags.FLG_CAN_MSG_ESI)
                    {
                        if (m_Kind == MessageKind.FB)
                            m_Kind = MessageKind.BI;
                        else
                            m_Kind = MessageKind.FE;
                    }

                    // The FD DLC is a code, not a byte count, so TrcInfo turns it back into a
                    // length.
                    m_Length = (uint)TrcInfo.GetLengthFromDLC(record.DLC);
                    m_Data.AddRange(record.Data);
                    m_NativeRecord = record;
                }
            }
            catch (Exception ex)
            {
                m_Valid = false;
                m_Commentary = $"Parsing exception: {ex.Message}.{Environment.NewLine}Native_RecordCanTxFdMsg raw data: {GetParsingBytesString()}";
            }
        }

        /// <summary>
        /// Fills the fields from a classic transmit data record; the DLC is taken as the byte count
        /// unchanged.
        /// </summary>
        private void ParseFrom(Native_RecordCanTxMsg record)
        {
            try
            {
                m_Valid = (record.RecordType == RecordType.RECORD_CAN_TX_MSG);
                if (m_Valid)
                {
                    m_Type = MessageType.Tx;
                    m_Direction = MessageDirection.Tx;
                    m_TimeOffset = (ulong)(record.TimestampSent * m_TimeScaling);
                    m_ID = record.ID;
                    m_BusIndex = record.Bus;
                    m_Extended = ((record.Flags & CAN_MessageFlags.FLG_CAN_MSG_EXTENDED) == CAN_MessageFlags.FLG_CAN_MSG_EXTENDED);
                    m_Kind = MessageKind.DT;
                    // Matches ParseMessage, which writes m_Length straight into the DLC for DT
                    // frames.
                    m_Length = record.DLC;
                    m_Data.AddRange(record.Data);
                    m_NativeRecord = record;
                }
            }
            catch (Exception ex)
            {
                m_Valid = false;
                m_Commentary = $"Parsing exception: {ex.Message}.{Environment.NewLine}Native_RecordCanTxMsg raw data: {GetParsingBytesString()}";
            }
        }

        /// <summary>
        /// Fills the fields from a transmit remote-request record; m_Data stays empty.
        /// </summary>
        private void ParseFrom(Native_RecordCanTxRtrMsg record)
        {
            try
            {
                m_Valid = (record.RecordType == RecordType.RECORD_CAN_TX_RTR);
                if (m_Valid)
                {
                    m_Type = MessageType.Tx;
                    m_Direction = MessageDirection.Tx;
                    m_TimeOffset = (ulong)(record.TimestampSent * m_TimeScaling);
                    // Remote-request records set m_RTR here, so the RTR property reflects this
                    // parse path.
                    m_RTR = true;
                    m_ID = record.ID;
                    m_BusIndex = record.Bus;
                    m_Extended = ((record.Flags & CAN_MessageFlags.FLG_CAN_MSG_EXTENDED) == CAN_MessageFlags.FLG_CAN_MSG_EXTENDED);
                    m_Kind = MessageKind.RR;
                    m_Length = record.DLC;
                    // No data attached to RTR messages!
                    m_NativeRecord = record;
                }
            }
            catch (Exception ex)
            {
                m_Valid = false;
                m_Commentary = $"Parsing exception: {ex.Message}.{Environment.NewLine}Native_RecordCanTxRtrMsg raw data: {GetParsingBytesString()}";
            }
        }
        /// <summary>
        /// Receive-side counterpart of the transmit FD overload, with the same flag-to-kind rules;
        /// it reads the single Timestamp field because a received record has no sent time.
        /// </summary>
        private void ParseFrom(Native_RecordCanRxFdMsg record)
        {
            try
            {
                m_Valid = (record.RecordType == RecordType.RECORD_CAN_RX_FD);
                if (m_Valid)
                {
                    m_Type = MessageType.Unknown;
                    m_Direction = MessageDirection.Rx;
                    m_ID = record.ID;
                    m_BusIndex = record.Bus;
                    m_Extended = ((record.Flags & CAN_MessageFlags.FLG_CAN_MSG_EXTENDED) == CAN_MessageFlags.FLG_CAN_MSG_EXTENDED);
                    // The receive timestamp is scaled to microseconds like every other parsed
                    // timestamp.
                    m_TimeOffset = (ulong)(record.Timestamp * m_TimeScaling);
                    m_Kind = MessageKind.FD;
                    if ((record.Flags & CAN_MessageFlags.FLG_CAN_MSG_BRS) == CAN_MessageFlags.FLG_CAN_MSG_BRS)
                        m_Kind = MessageKind.FB;

                    if ((record.Flags & CAN_MessageFlags.FLG_CAN_MSG_ESI) == CAN_MessageFlags.FLG_CAN_MSG_ESI)
                    {
                        if (m_Kind == MessageKind.FB)
                            m_Kind = MessageKind.BI;
                        else
                            m_Kind = MessageKind.FE;
                    }

                    m_Length = (uint)TrcInfo.GetLengthFromDLC(record.DLC);
                    m_Data.AddRange(record.Data);
                    m_NativeRecord = record;
                }
            }
            catch (Exception ex)
            {
                m_Valid = false;
                m_Commentary = $"Parsing exception: {ex.Message}.{Environment.NewLine}Native_RecordCanRxFdMsg raw data: {GetParsingBytesString()}";
            }
        }

        /// <summary>
        /// Receive-side counterpart of the classic transmit overload; MessageType is set to Rx
        /// instead of Tx.
        /// </summary>
        private void ParseFrom(Native_RecordCanRxMsg record)
        {
            try
            {
                m_Valid = (record.RecordType == RecordType.RECORD_CAN_RX_MSG);
                if (m_Valid)
                {
                    m_Type = MessageType.Rx;
                    m_Direction = MessageDirection.Rx;
                    m_TimeOffset = (ulong)(record.Timestamp * m_TimeScaling);
                    m_ID = record.ID;
                    m_BusIndex = record.Bus;
                    m_Extended = ((record.Flags & CAN_MessageFlags.FLG_CAN_MSG_EXTENDED) == CAN_MessageFlags.FLG_CAN_MSG_EXTENDED);
                    m_Kind = MessageKind.DT;
                    m_Length = record.DLC;
                    m_Data.AddRange(record.Data);
                    m_NativeRecord = record;
                }
            }
            catch (Exception ex)
            {
                m_Valid = false;
                m_Commentary = $"Parsing exception: {ex.Message}.{Environment.NewLine}Native_RecordCanRxMsg raw data: {GetParsingBytesString()}";
            }
        }

        /// <summary>
        /// Receive-side counterpart of the transmit RTR overload; no payload is copied.
        /// </summary>
        private void ParseFrom(Native_RecordCanRxRtrMsg record)
        {
            try
            {
                m_Valid = (record.RecordType == RecordType.RECORD_CAN_RX_RTR);
                if (m_Valid)
                {
                    m_Type = MessageType.Rx;
                    m_Direction = MessageDirection.Rx;
                    m_TimeOffset = (ulong)(record.Timestamp * m_TimeScaling);
                    m_RTR = true;
                    m_ID = record.ID;
                    m_BusIndex = record.Bus;
                    m_Extended = ((record.Flags & CAN_MessageFlags.FLG_CAN_MSG_EXTENDED) == CAN_MessageFlags.FLG_CAN_MSG_EXTENDED);
                    m_Kind = MessageKind.RR;
                    m_Length = record.DLC;
                    // No data attached to RTR messages!
                    m_NativeRecord = record;
                }
            }
            catch (Exception ex)
            {
                m_Valid = false;
                m_Commentary = $"Parsing exception: {ex.Message}.{Environment.NewLine}Native_RecordCanRxRtrMsg raw data: {GetParsingBytesString()}";
            }
        }

        /// <summary>
        /// Turns a bus status record into an ST message whose four data bytes encode CanStatus
        /// flags.
        /// </summary>
        private void ParseFrom(Native_RecordCanStatus record)
        {
            try
            {
                m_Valid = (record.RecordType == RecordType.RECORD_CAN_STATUS);
                if (m_Valid)
                {
                    // Starts from OK, and each set bus condition ORs its own flag in.
                    CanStatus status = CanStatus.OK;

                    m_Type = MessageType.Warng;
                    m_Direction = MessageDirection.Rx;
                    m_TimeOffset = (ulong)(record.Timestamp * m_TimeScaling);
                    m_Kind = MessageKind.ST;
                    m_ID = uint.MaxValue;
                    m_Extended = true;
                    m_BusIndex = record.Bus;
                    // Matches the four bytes taken from the int status value below.
                    m_Length = 4; // Bytes to represent the status information

                    // Determine the status (bit based)
                    if (record.BusOff)
                        status |= CanStatus.BusOff;
                    // Bus warning is reported under the BusHeavy flag; there is no separate
                    // warning flag.
                    if (record.BusPassive)
                        status |= CanStatus.BusPassive;
                    if (record.BusWarning)
                        status |= CanStatus.BusHeavy;

                    // BitConverter gives the int in machine byte order; reversing it on a
                    // little-endian machine puts the most significant byte first.
                    m_Data.AddRange(BitConverter.GetBytes((int)status).Reverse());
                    m_NativeRecord = record;
                }
            }
            catch (Exception ex)
            {
                m_Valid = false;
                m_Commentary = $"Parsing exception: {ex.Message}.{Environment.NewLine}Native_RecordCanStatus raw data: {GetParsingBytesString()}";
            }
        }
        /// <summary>
        /// The error type picks the layout: a counter-decrement record becomes an EC message with
        /// the two counters, and every other type becomes an ER error frame.
        /// </summary>
        private void ParseFrom(Native_RecordCanError record)
        {
            // Record contents depends on error type
            if (record.ErrorType == CAN_ErrorType.CAN_ERROR_DECREMENT)
                ParseAsErrorCounter(record);
            else
                ParseAsErrorFrame(record);
        }
        /// <summary>
        /// Stores only the receive and transmit error counters, which matches the two bytes the EC
        /// case in ParseMessage reads back.
        /// </summary>
        private void ParseAsErrorCounter(Native_RecordCanError record)
        {
            try
            {
                m_Valid = (record.RecordType == RecordType.RECORD_CAN_ERROR);
                if (m_Valid)
                {
                    m_Type = MessageType.Error;
                    m_Direction = MessageDirection.Rx;
                    m_Kind = MessageKind.EC;
                    m_ID = uint.MaxValue;
                    m_BusIndex = record.Bus;
                    m_TimeOffset = (ulong)(record.Timestamp * m_TimeScaling);
                    // Byte 0 is the receive error count and byte 1 the transmit error count.
                    m_Length = 2; // Bytes to represent the error counter
                    m_Data.AddRange(new byte[2] { record.ReceptionErrorsCount, record.TransmissionErrorsCount });
                    m_NativeRecord = record;
                }
            }
            catch (Exception ex)
            {
                m_Valid = false;
                m_Commentary = $"Parsing exception: {ex.Message}.{Environment.NewLine}Native_RecordCanError raw data (EC): {GetParsingBytesString()}";
            }
        }
        /// <summary>
        /// Builds an ER message whose ID encodes the error type and whose four data bytes hold
        /// direction, error code and both counters.
        /// </summary>
        private void ParseAsErrorFrame(Native_RecordCanError record)
        {
            try
            {
                m_Valid = (record.RecordType == RecordType.RECORD_CAN_ERROR);
                if (m_Valid)
                {
                    m_Type = MessageType.Error;
                    m_Direction = MessageDirection.Rx;
                    m_Kind = MessageKind.ER;
                    // Bit, form, stuff and other errors map to IDs 1, 2, 4 and 8; any other type
                    // maps to 0.
                    m_ID = GetIdFromErrorType(record.ErrorType);
                    m_BusIndex = record.Bus;
                    m_TimeOffset = (ulong)(record.Timestamp * m_TimeScaling);
                    m_Length = 4; // Bytes to represent the error frame
                    // The direction and error code are cast to byte, so only their low eight bits
                    // are kept.
                    m_Data.AddRange(new byte[4] {
                        (byte)record.Direction,
                        (byte)record.ErrorCode,
                        record.ReceptionErrorsCount,
                        record.TransmissionErrorsCount });
                    m_NativeRecord = record;
                }
            }
            catch (Exception ex)
            {
                m_Valid = false;
                m_Commentary = $"Parsing exception: {ex.Message}.{Environment.NewLine}Native_RecordCanError raw data (EF): {GetParsingBytesString()}";
            }
        }

        /// <summary>
        /// Bus-load, bit-rate, critical, overrun and counter records carry no CAN frame, so they
        /// are kept as invalid messages. Their content goes into Commentary, and the native record
        /// is still kept for Serialize.
        /// </summary>
        private void ParseFrom(Native_RecordCanBusLoad record)
        {
            // Record content needs to be reorganized into a new data structure

            m_Valid = false;
            try
            {
                // Scales to microseconds, and the text then shows milliseconds with three
                // decimals: 1234567 µs is shown as 1234.567 (formatted with the current culture's
                // decimal separator).
                ulong timestamp = ((ulong)(record.Timestamp * m_TimeScaling));
                // The bus is shown 1-based while m_BusIndex keeps the 0-based value from the
                // record.
                m_Commentary = $"Bus-Load information ({(timestamp / 1000.0).ToString("F3")}) --> Bus: {record.Bus + 1} - Load: {record.BusLoad} %";
                m_BusIndex = record.Bus;
                m_NativeRecord = record;
            }
            catch (Exception ex)
            {
                m_Commentary = $"Parsing exception: {ex.Message}.{Environment.NewLine}Native_RecordCanBusLoad raw data: {GetParsingBytesString()}";
            }
        }
        /// <summary>
        /// Describes the arbitration bit-rate settings (prescaler, segment lengths, jump width) as
        /// text, one value per field of the record.
        /// </summary>
        private void ParseFrom(Native_RecordCanBitrate record)
        {
            // Record content needs to be reorganized into a new data structure
            m_Valid = false;
            try
            {
                // No timestamp is shown, so m_TimeOffset stays 0.
                m_Commentary = $"Arbitration bit-rate information --> Bus: {record.Bus + 1} - Warning-Limit: {record.WarningLimit} - Frequency: {record.ClockFreqeuncy} - Prescaler: {record.BRP} - TSEG1: {record.TSEG1} - TSEG2: {record.TSEG2} - SWJ: {record.SJW}";
                m_BusIndex = record.Bus;
                m_NativeRecord = record;

            }
            catch (Exception ex)
            {
                m_Commentary = $"Parsing exception: {ex.Message}.{Environment.NewLine}Native_RecordCanBitrate raw data: {GetParsingBytesString()}";
            }
        }
        /// <summary>
        /// Same as the arbitration bit-rate overload, but lists the nominal and the data-phase
        /// timing values separately.
        /// </summary>
        private void ParseFrom(Native_RecordCanBitrateFd record)
        {
            // Record content needs to be reorganized into a new data structure
            m_Valid = false;
            try
            {
                m_Commentary = $"FD bit-rate information --> Bus: {record.Bus + 1} - Warning-Limit: {record.WarningLimit} - Frequency: {record.ClockFreqeuncy} - Nominal-Prescaler: {record.NominalBRP} - Nominal-TSEG1: {record.NominalTSEG1} - Nominal-TSEG2: {record.NominalTSEG2} - Nominal-SWJ: {record.NominalSJW} - Data-Prescaler: {record.DataBRP} - Data-TSEG1: {record.DataTSEG1} - Data-TSEG2: {record.DataTSEG2} - Data-SWJ: {record.DataSJW}";
                m_BusIndex = record.Bus;
                m_NativeRecord = record;
            }
            catch (Exception ex)
            {
                m_Commentary = $"Parsing exception: {ex.Message}.{Environment.NewLine}Native_RecordCanBitrate raw data: {GetParsingBytesString()}";
            }
        }

        /// <summary>
        /// Reports a critical overrun as text with the scaled timestamp and the 1-based bus number.
        /// </summary>
        private void ParseFrom(Native_RecordCanCritical record)
        {
            // Record content needs to be reorganized into a new data structure
            m_Valid = false;
            try
            {
                ulong timestamp = ((ulong)(record.Timestamp * m_TimeScaling));
                m_Commentary = $"Critical overrun notification from FPGA ({(timestamp / 1000.0).ToString("F3")}) --> Bus: {record.Bus + 1}";
                m_BusIndex = record.Bus;
                m_NativeRecord = record;
            }
            catch (Exception ex)
            {
                m_Commentary = $"Parsing exception: {ex.Message}.{Environment.NewLine}Native_RecordCanCritical raw data: {GetParsingBytesString()}";
            }
        }

        /// <summary>
        /// Reports an overrun with its count, using the same timestamp formatting as the bus-load
        /// overload.
        /// </summary>
        private void ParseFrom(Native_RecordCanOverrun record)
        {
            // Record content needs to be reorganized into a new data structure
            m_Valid = false;
            try
            {
                ulong timestamp = ((ulong)(record.Timestamp * m_TimeScaling));
                m_Commentary = $"Overrun notification ({(timestamp / 1000.0).ToString("F3")}) --> Bus: {record.Bus + 1} - Overruns: {record.Overruns}";
                m_BusIndex = record.Bus;
                m_NativeRecord = record;
            }
            catch (Exception ex)
            {
                m_Commentary = $"Parsing exception: {ex.Message}.{Environment.NewLine}Native_RecordCanCritical raw data: {GetParsingBytesString()}";
            }
        }

        /// <summary>
        /// Keeps the total record and message counts as text; no bus is set, so m_BusIndex stays at
        /// its default.
        /// </summary>
        private void ParseFrom(Native_RecordCounter record)
        {
            // Record content needs to be reorganized into a new data structure
            m_Valid = false;
            try
            {
                m_Commentary = $"Records counter --> Total records: {record.TotalRecordsCount} - Total messages: {record.TotalMessagesCount}";
                m_NativeRecord = record;
            }
            catch (Exception ex)
            {
                m_Commentary = $"Parsing exception: {ex.Message}.{Environment.NewLine}Native_RecordCounter raw data: {GetParsingBytesString()}";
            }
        }
        /// <summary>
        /// Returns if the message is valid for an specified target version
        /// </summary>
        /// <param name="targetVersion">Target version to validate model</param>
        /// <returns><c>true</c> if message is valid for the target version, <c>false</c> otherwise</returns>
        public bool ValidateForTargetVersion(double targetVersion)
        {
            // Builds a PelnonoMessage from this object and lets it decide, so the rules for each
            // version live in PelnonoMessage.
            return new PelnonoMessage(this).ValidateForTargetVersion(targetVersion);
        }



        /// <summary>
        /// Returns the bytes of the current native record, or an empty array when parsing failed or
        /// no record was built.
        /// </summary>
        public byte[] Serialize()
        {
            return m_NativeRecord?.Serialize() ?? new byte[0];
        }

        /// <summary>
        /// Shifts the timestamp inside the native record only, so later Serialize output changes
        /// while TimeOffset does not; AdjustTimeOffset handles that field.
        /// </summary>
        public void AdjustTimestamp(UInt64 startTimeInMicroseconds)
        {
            try
            {
                // Only the six CAN frame record types adjust their timestamp; status, error,
                // bit-rate, overrun, text and unlisted types are left unchanged.
                switch (this.ParsingRecordType)
                {
                    case RecordType.RECORD_CAN_TX_FD:
                    case RecordType.RECORD_CAN_TX_MSG:
                    case RecordType.RECORD_CAN_TX_RTR:
                    case RecordType.RECORD_CAN_RX_FD:
                    case RecordType.RECORD_CAN_RX_MSG:
                    case RecordType.RECORD_CAN_RX_RTR:
                        {
                            ((Base.ITimestampAdjustable)m_NativeRecord).AdjustTimestamp(startTimeInMicroseconds);
                            break;
                        }
                    case RecordType.RECORD_CAN_STATUS:
                    case RecordType.RECORD_CAN_BUSLOAD:

                    case RecordType.RECORD_CAN_ERROR:

                    case RecordType.RECORD_CAN_BITRATE:
                    case RecordType.RECORD_CAN_BITRATE_FD:

                    case RecordType.RECORD_CAN_CRITICAL:
                    case RecordType.RECORD_CAN_OVERRUN:

                    case RecordType.RECORD_TRC_TXTMESSAGE:
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                // A null native record or one that does not implement ITimestampAdjustable fails
                // the cast or call and ends up here, wrapped with the record type in the message.
                throw new Exception("Failed to adjust timestamp of parsing record " + this.ParsingRecordType.ToString(), ex);
            }
        }

        /// <summary>
        /// Rebases the microsecond offset on a start time. The caller must pass a startTime no
        /// greater than TimeOffset, because the unsigned subtraction does not stop at zero.
        /// </summary>
        public void AdjustTimeOffset(UInt64 startTime)
        {
            this.m_TimeOffset -= startTime;
        }

        /// <summary>
        /// Relies on the declaration order of RecordType: every value from RECORD_CAN_RX_MSG
        /// through RECORD_CAN_BUSLOAD counts as a CAN record.
        /// </summary>
        public static bool IsCanRecord(RecordType recordType)
        {
            return (recordType >= RecordType.RECORD_CAN_RX_MSG && recordType <= RecordType.RECORD_CAN_BUSLOAD);
        }
        /// <summary>
        /// Encodes each known error type as a single bit so that it can serve as the ER message ID.
        /// </summary>
        public static uint GetIdFromErrorType(CAN_ErrorType error)
        {
            switch (error)
            {
                case CAN_ErrorType.CAN_BIT_ERROR:
                    return 0x01;

                case CAN_ErrorType.CAN_FORM_ERROR:
                    return 0x02;

                case CAN_ErrorType.CAN_STUFF_ERROR:
                    return 0x04;

                case CAN_ErrorType.CAN_OTHER_ERROR:
                    return 0x08;
            } // switch
            // Error types outside the four listed ones get ID 0.
            return 0x00;
        }
        /// <summary>
        /// Formats the parsing bytes as uppercase hex without zero padding, separated by single
        /// spaces. For example, bytes 0x0A, 0xFF, 0x03 give "A FF 3", and no bytes give an empty
        /// string.
        /// </summary>
        private String GetParsingBytesString()
        {
            if (m_ParsingBytes.Length == 0)
            {
                return String.Empty;
            }
            else
            {
                if (m_ParsingBytes.Length == 1)
                {
                    return m_ParsingBytes[0].ToString("X");
                }
                else
                {
                    String strTmp = String.Empty;

                    // Writes every byte but the last with a trailing space, so the result has no
                    // trailing space.
                    for (int i = 0; i < (m_ParsingBytes.Length - 1); i++)
                    {
                        strTmp += String.Format("{0:X} ", m_ParsingBytes[i]);
                    }
                    return strTmp + m_ParsingBytes.Last().ToString("X");
                }
            }

        }
        /// <summary>
        /// Indicates if the message is valid (<c>true</c>/<c>false</c>)
        /// </summary>
        public Boolean Valid => (m_Valid && IsCanRecord(m_ParsingType));
        /// <summary>
        /// External access to read-only <see cref="m_ParsingBytes"/> member data
        /// </summary>
        public byte[] ParsingBytes => m_ParsingBytes;
        /// <summary>
        /// Hex text of the raw bytes, in the same form used in parse-exception commentaries.
        /// </summary>
        public String ParsingBytesString => this.GetParsingBytesString();

        /// <summary>
        /// External access to read-only <see cref="m_ParsingType"/> member data
        /// </summary>
        public Base.RecordType ParsingRecordType => this.m_ParsingType;


        /// <summary>
        /// External access to read-only <see cref="m_ID"/> member data
        /// </summary>
        public UInt32 ID => m_ID;
        /// <summary>
        /// External access to read-only <see cref="m_Length"/> member data
        /// </summary>
        public UInt32 Length => m_Length;
        /// <summary>
        /// External access to read-only <see cref="m_Extended"/> member data
        /// </summary>
        public Boolean Extended => m_Extended;
        /// <summary>
        /// External access to read-only <see cref="m_RTR"/> member data
        /// </summary>
        public Boolean RTR => m_RTR;
        /// <summary>
        /// External access to read-only <see cref="m_Type"/> member data
        /// </summary>
        public MessageType Type => m_Type;
        /// <summary>
        /// External access to read-only <see cref="m_Kind"/> member data
        /// </summary>
        public MessageKind Kind => m_Kind;
        /// <summary>
        /// External access to read-only <see cref="m_Direction"/> member data
        /// </summary>
        public MessageDirection Direction => m_Direction;

        /// <summary>
        /// Same value as ParsingRecordType; both return the record type set by ParseRecord or
        /// ParseMessage.
        /// </summary>
        public Base.RecordType RecordType => this.m_ParsingType;

        /// <summary>
        /// External access to read-only <see cref="m_Commentary"/> member data
        /// </summary>
        public String Commentary => m_Commentary;
        /// <summary>
        /// External access to read-only <see cref="m_Data"/> member data
        /// </summary>
        public Byte[] Data => m_Data.ToArray();
        /// <summary>
        /// External access to read-only <see cref="m_TimeOffset"/> member data
        /// </summary>
        public UInt64 TimeOffset => m_TimeOffset;
        /// <summary>
        /// External access to read-only <see cref="m_BusIndex"/> member data
        /// </summary>
        public Byte Bus => m_BusIndex;
        /// <summary>
        /// External access to read-only <see cref="m_ErrorCode"/> member data
        /// </summary>
        public UInt32 ErrorCode => m_ErrorCode;
    }
}
