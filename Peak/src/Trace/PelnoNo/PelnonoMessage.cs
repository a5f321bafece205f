using System;
using System.Collections.Generic;
using Peak;
using Peak.Trace;

namespace Peak.Trace.PelnoNo
{
	public class PelnonoMessage
	{		
		#region Constructor

		/// <summary>
		/// Private constructor only to initialize default values.
		/// </summary>
		private PelnonoMessage()
		{			
			Initialize();
		}

		/// <summary>
		/// Constructor where the data is taken from a binary trace message.
		/// </summary>
		/// <param name="source">Binary message where the new message is defined.</param>
		public PelnonoMessage(Peak.Trace.Binary.PeakBinaryMessage source)
		{
			Initialize();
			ParseMessage(source);
		}

		/// <summary>
		/// Constructor where the data is taken from a binary session message.
		/// </summary>
		/// <param name="source">Session message where the new message is defined.</param>
		public PelnonoMessage(Peak.Trace.PelnoNoBinary.SessionMessage source)
		{
			Initialize();
			ParseMessage(source);
		}

		/// <summary>
		/// Constructor where the data is taken from an ASC message.
		/// </summary>
		/// <param name="source">ASC message where the new message is defined.</param>
		public PelnonoMessage(Peak.Trace.VectorAsc.AscMessage source)
		{
			Initialize();
			ParseMessage(source);
		}

		/// <summary>
		/// Constructor where the data is parsed from a text line using the related trace file format.
		/// </summary>
		/// <param name="message">Text line where the new message is defined.</param>
		/// <param name="version">Current used TRC file version.</param>
		public PelnonoMessage(string message, double version)
		{
			Initialize();
			if (message == null)
				message = String.Empty;

			ParseMessage(message, version);
		}

		/// <summary>
		/// Constructor where the data is parsed from a text line using the related trace file format.
		/// </summary>
		/// <param name="message">Text line where the new message is defined.</param>
		/// <param name="version">Current used TRC file version.</param>
		/// <param name="columns">Fields parsed.</param>
		public PelnonoMessage(string message, double version, TrcInfo.TraceColumn columns)
		{
			Initialize();
			if (message == null)
				message = String.Empty;

			m_Columns = columns;
			ParseMessage(message, version);
		}
		#endregion

		#region private methods
		/// <summary>
		/// Initialize members
		/// </summary>
		private void Initialize()
		{
			m_ID = uint.MaxValue;
			m_RTR = false;
			m_Extended = false;
			m_FDCapable = false;
			m_Length = 0;
			m_Type = MessageType.Unknown;
			m_Kind = MessageKind.Unknown;
			m_Direction = MessageDirection.None;
			m_Data = new List<byte>();
			m_TimeOffset = 0;
			m_ErrorCode = 0;
			m_OptionalInfo = String.Empty;
			m_ParsingText = String.Empty;
			m_BusIndex = 0x01;
			m_J1939Destination = -1;
			m_Valid = false;
			m_Columns = TrcInfo.TraceColumn.l | TrcInfo.TraceColumn.d | TrcInfo.TraceColumn.I | TrcInfo.TraceColumn.T | TrcInfo.TraceColumn.D | TrcInfo.TraceColumn.N | TrcInfo.TraceColumn.O;
		}

		/// <summary>
		/// Parses the current message from a binary trace message.
		/// </summary>
		/// <param name="source">Binary message where the new message is defined.</param>
		private void ParseMessage(Peak.Trace.Binary.PeakBinaryMessage source)
		{
			m_Data = new List<byte>();
			m_J1939Destination = -1;
			m_BusIndex = (byte)(source.Bus + 1);
			m_ID = source.ID;
			m_Extended = source.Extended;
			m_TimeOffset = source.TimeOffset / 1000.0;
			m_Valid = source.Valid;
			m_Kind = source.Kind;
			m_FDCapable = true;
			m_ErrorCode = source.ErrorCode;
			m_Direction = source.Direction;
			m_Type = source.Type;
			m_RTR = source.RTR;
			m_ParsingText = source.Commentary;

			if (m_Kind == MessageKind.EC)
				m_Data.AddRange(new byte[2]);

			// Loads length
			m_Length = source.Length;

			// Loads data bytes if message is not RTR
			if (!m_RTR)
			{
				for (int i = 0; i < m_Length; i++)
					m_Data.Add(source.Data[i]);
			}
		}

		/// <summary>
		/// Parses the current message from a binary session message.
		/// </summary>
		/// <param name="source">Session message where the new message is defined.</param>
		private void ParseMessage(Peak.Trace.PelnoNoBinary.SessionMessage source)
		{
			m_Data = new List<byte>();
			m_OptionalInfo = String.Empty;
			m_J1939Destination = -1;
			m_BusIndex = (byte)((byte)source.Message.Source + 1);
			m_ID = source.Message.ID;
			m_Extended = (source.Message.Flags & Peak.Trace.PelnoNoBinary.Base.MessageFlag.Extended) == Peak.Trace.PelnoNoBinary.Base.MessageFlag.Extended;
			m_TimeOffset = source.TimeOffset;
			m_Valid = source.Message.Valid;
			m_Direction = MessageDirection.Rx;

			// Loads message type
			if ((source.Message.Flags & Peak.Trace.PelnoNoBinary.Base.MessageFlag.Error) == Peak.Trace.PelnoNoBinary.Base.MessageFlag.Error)
			{
				m_ErrorCode = (ushort)source.Message.ErrorFlags;
				m_Type = MessageType.Error;
				m_Kind = MessageKind.ER;
				m_Length = 4;
			}
			else
			{
				m_ErrorCode = 0;
				m_Length = source.Message.Length;
				m_RTR = (source.Message.Flags & Peak.Trace.PelnoNoBinary.Base.MessageFlag.Remote) == Peak.Trace.PelnoNoBinary.Base.MessageFlag.Remote;
				m_Type = MessageType.Rx;
				m_Kind = m_RTR?MessageKind.RR:MessageKind.DT;
			}

			// Loads data bytes if message is not RTR
			if (!m_RTR)
			{
				for (int i = 0; i < m_Length; i++)
					m_Data.Add(source.Message.Data[i]);
			}
		}


		/// <summary>
		/// Parses the current message from an ASC message.
		/// </summary>
		/// <param name="source">ASC message where the new message is defined.</param>
		private void ParseMessage(Peak.Trace.VectorAsc.AscMessage source)
		{
			m_Data = new List<byte>();
			m_OptionalInfo = String.Empty;
			m_J1939Destination = -1;
			m_FDCapable = true;

			m_BusIndex = source.Bus;
			m_ID = source.ID;
			m_Extended = source.Extended;
			m_TimeOffset = source.TimeOffset * 1000;
			m_Valid = source.Valid;
			m_Direction = source.Direction;

			m_Length = source.Length;
			m_Type = source.Type;
			m_RTR = source.RTR;

			if ((source.Type == MessageType.Rx) || (source.Type == MessageType.Tx))
			{
				if ((source.Flags & Peak.Trace.VectorAsc.AscFlags.FDF) == Peak.Trace.VectorAsc.AscFlags.FDF )
				{
					m_Kind = MessageKind.FD;
					if ( ( source.Flags & Peak.Trace.VectorAsc.AscFlags.ESI ) == Peak.Trace.VectorAsc.AscFlags.ESI && 
						( source.Flags & Peak.Trace.VectorAsc.AscFlags.BRS ) == Peak.Trace.VectorAsc.AscFlags.BRS ) {
						m_Kind = MessageKind.BI;
					} else {

						if ((source.Flags & Peak.Trace.VectorAsc.AscFlags.ESI) == Peak.Trace.VectorAsc.AscFlags.ESI)
							m_Kind = MessageKind.FE;
						if ((source.Flags & Peak.Trace.VectorAsc.AscFlags.BRS) == Peak.Trace.VectorAsc.AscFlags.BRS)
							m_Kind = MessageKind.FB;
					}
				}
				else if ((source.Flags & Peak.Trace.VectorAsc.AscFlags.RTR) == Peak.Trace.VectorAsc.AscFlags.RTR)
					m_Kind = MessageKind.RR;
				else
					m_Kind = MessageKind.DT;
			}
			else if (source.Type == MessageType.Error)
			{
				m_Data.AddRange(new byte[4]);
				uint errType = (source.ECC & 0xC0) >> 6;

				switch (errType)
				{
					case 0x00: // bit error
						m_ID = 0x01;
						break;

					case 0x01: // form error
						m_ID = 0x02;
						break;

					case 0x02: // stuff error
						m_ID = 0x04;
						break;

					case 0x03: // other errors
						m_ID = 0x08;
						break;

					default:
						m_ID = 0x00;
						break;
				}

				// Error counter values
				m_Data[1] = (byte)((source.ECC & 0x20)>>5);
				m_Data[2] = m_Data[3] = 0;

				m_Kind = MessageKind.ER;
				m_Direction = MessageDirection.Rx;
				m_Length = 4;
			}
			else
				m_Kind = MessageKind.Unknown;

			// Loads data bytes if message is not RTR
			if (!m_RTR && m_Type!= MessageType.Error)
			{
				for (int i = 0; i < m_Length; i++)
					m_Data.Add(source.Data[i]);
			}
		}

		/// <summary>
		/// Parses the current message from a text line using a specific file format.
		/// </summary>
		/// <param name="message">Text line where the new message is defined.</param>
		/// <param name="version">Message's version identifier.</param>
		private void ParseMessage(string message, double version)
		{
			if (message == String.Empty)
				return;

			m_ParsingText = message;

			switch (version.ToString("F1"))
			{
				case "1.0":
					ParseAsPelnono10(message);
					break;

				case "1.1":
					ParseAsPelnono11(message);
					break;

				case "1.2":
					ParseAsPelnono12(message);
					break;

				case "1.3":
					ParseAsPelnono13(message);
					break;

				case "2.0":
					ParseAsPelnono20(message);
					break;

				case "2.1":
					ParseAsPelnono21(message);
					break;
				default:
					m_Valid = false;
					break;
			}			
		}

		/// <summary>
		/// Parses the current message from a text line using a "1.0" file format.
		/// </summary>
		/// <param name="message">Text line where the new message is defined.</param>
		private void ParseAsPelnono10(string message)
		{
			try
			{
				m_Kind = MessageKind.DT;
				List<String> items = new List<string>(message.Split(new string[]{ " " }, StringSplitOptions.RemoveEmptyEntries));

				// Loads time offset (in milliseconds)
				m_TimeOffset = Double.Parse(items[1]);

				// Loads ID
				m_ID = UInt32.Parse(items[2], System.Globalization.NumberStyles.HexNumber);
				// Determines the message's type based in its CAN-ID value
				m_Extended = items[2].Length > 4;

				// Loads length (data length code)
				m_Length = Math.Min(8, UInt32.Parse(items[3]));

				// Sets default message type
				m_Type = MessageType.Rx;
				m_Direction = MessageDirection.Rx;

				// Test if the message is a Plug&Play message
				if (m_ID == 0xFFFFFFFF)
					m_Type = MessageType.Warng;

				// Determines if the message is a RTR Message
				if (items.Count >= 5)
				{
					// Determines if the message is a Error Call
					if (items[4].Equals("ERROR", StringComparison.CurrentCultureIgnoreCase))
					{
						m_Type = MessageType.Error;
						items.RemoveAt(4);
					}

					m_RTR = items[4].Equals("RTR", StringComparison.CurrentCultureIgnoreCase);
				}
				else
					m_RTR = false;

				if (m_Type == MessageType.Warng)
					m_Kind = MessageKind.ST;
				if (m_Type == MessageType.Error)
					m_Kind = MessageKind.ER;

				// Loads data bytes if message is not RTR
				if (!m_RTR)
				{
					for (int i = 0; i < m_Length; i++)
						m_Data.Add(Byte.Parse(items[4 + i], System.Globalization.NumberStyles.HexNumber));

					// Determines if optional information is available
					if (4 + m_Length < items.Count)
						m_OptionalInfo = items[items.Count-1];
				}
				else
					m_Kind = MessageKind.RR;
			
				ConstructOptionalInfo();

				m_Valid = true;
			}				
			catch
			{
				m_Type = MessageType.Unknown;
				m_Kind = MessageKind.Unknown;
				m_Valid = false;
			}			
		}

		/// <summary>
		/// Constructs optional information to be attached to the current message 
		/// when it is a "Status" one carrying a bus status value.
		/// </summary>
		private void ConstructOptionalInfo()
		{
			// Get information for error registered messages
			//
			if ((m_Type == MessageType.Warng) && (m_OptionalInfo == String.Empty) && (m_Data.Count == 4))
			{
				// Reverse data bytes sequence
				byte[] rvBytes = m_Data.ToArray();
				Array.Reverse(rvBytes);
				uint dataValue = BitConverter.ToUInt32(rvBytes, 0);
				
				// Add bus status value as optional info message
				m_OptionalInfo = ((WarningErrors)dataValue).ToString();
			}
		}

		/// <summary>
		/// Constructs a string from the current message based on the 1.0 file format.
		/// </summary>
		/// <param name="msgIndex">The message index related in the file.</param>
		private string ConvertToPelnono10String(long msgIndex)
		{
			if ((m_Length > 8) || (m_Type == MessageType.Unknown))
				return String.Empty;

			int length;
			string MsgInfo = FormatDataBytes(out length);

			if (m_Type == MessageType.Error)
				MsgInfo = MsgInfo.Insert(0, "ERROR ");

			MsgInfo += ((m_Type == MessageType.Warng) ? " -- -- -- -- " + m_OptionalInfo : "");

			return String.Format("{0,6})   {1,7}  {2,8:X" + (m_Extended?"8":"4") + "}  {3}  {4}",
					msgIndex, (int)m_TimeOffset, m_ID, length, MsgInfo);
		}
		#endregion

		#region 1.1 Methods

		/// <summary>
		/// Parses the current message from a text line using a "1.1" file format.
		/// </summary>
		/// <param name="message">Text line where the new message is defined.</param>
		private void ParseAsPelnono11(string message)
		{
			try
			{
				m_Kind = MessageKind.DT;
				string[] items = message.Split(new string[]{ " " }, StringSplitOptions.RemoveEmptyEntries);

				// Loads time offset (in milliseconds)
				m_TimeOffset = Double.Parse(items[1]);

				// Loads type
				m_Type = (MessageType)Enum.Parse(typeof(MessageType), items[2]);

				// Loads ID
				m_ID = UInt32.Parse(items[3], System.Globalization.NumberStyles.HexNumber);

				// Determines the message's type based in its CAN-ID value
				m_Extended = items[3].Length > 4;

				// Loads length (data length code)
				m_Length = Math.Min(8, UInt32.Parse(items[4]));

				// Determines the direction based in its type
				m_Direction = (m_Type == MessageType.Tx?
					MessageDirection.Tx : MessageDirection.Rx );

				// Determines if it is a WARNING message
				if (m_Type == MessageType.Warng)
					m_Kind = MessageKind.ST;

				// Determines if it is a Error Call
				if (m_Type == MessageType.Error)
				{
					// Determines if error is received or transmitted
					//
					if (m_ID == 0)
						m_Kind = MessageKind.EC;
					else
						m_Kind = MessageKind.ER;
				}

				// Determines if the message is a RTR Message
				m_RTR = (items.Length < 6)? false : items[5].Equals("RTR", StringComparison.CurrentCultureIgnoreCase);

				if (m_RTR)
					m_Kind = MessageKind.RR;

				// Loads data bytes if message is not RTR
				//
				if (!m_RTR)
				{
					for (int i = 0; i < m_Length; i++)
						m_Data.Add(Byte.Parse(items[5 + i], System.Globalization.NumberStyles.HexNumber));

					// Determines if optional information is available
					if (5 + m_Length < items.Length)
						m_OptionalInfo = items[5+(int)m_Length];
				}

				// Gets optional info
				ConstructOptionalInfo();

				// Valided
				m_Valid = true;
			}				
			catch
			{
				// Valided (invalid)
				m_Type = MessageType.Unknown;
				m_Kind = MessageKind.Unknown;
				m_Valid = false;
			}			
		}

		/// <summary>
		/// Constructs a string from the current message based on the 1.1 file format.
		/// </summary>
		/// <param name="msgIndex">The message index related in the file.</param>
		private string ConvertToPelnono11String(long msgIndex)
		{
			if ((m_Length > 8) || (m_Type == MessageType.Unknown))
				return String.Empty;
			
			int length;
			string MsgInfo = FormatDataBytes(out length);

			if ((MsgInfo != String.Empty) && (m_OptionalInfo != String.Empty))
				MsgInfo = MsgInfo + " " + m_OptionalInfo;
		
			return String.Format("{0,6})   {1,9:0.0}  {2,-5}  {3,8:X" + (m_Extended? "8" : "4")+"}  {4,1}  {5}",
				msgIndex, m_TimeOffset, m_Type, m_ID, length, MsgInfo);
		}
		#endregion

		#region 1.2 Methods

		/// <summary>
		/// Parses the current message from a text line using a "1.2" file format.
		/// </summary>
		/// <param name="message">Text line where the new message is defined.</param>
		private void ParseAsPelnono12(string message)
		{
			try
			{
				m_Kind = MessageKind.DT;
				string[] items = message.Split(new string[]{ " " }, StringSplitOptions.RemoveEmptyEntries);

				// Loads time offset (in milliseconds)
				m_TimeOffset = Double.Parse(items[1]);

				// Loads bus index
				m_BusIndex = Byte.Parse(items[2]);

				// Loads type
				m_Type = (MessageType)Enum.Parse(typeof(MessageType), items[3]);

				// Loads ID
				m_ID = UInt32.Parse(items[4], System.Globalization.NumberStyles.HexNumber);

				// Determines the message's type based in its CAN-ID value
				m_Extended = items[4].Length > 4;

				// Loads length (data length code)
				m_Length = Math.Min(8, UInt32.Parse(items[5]));

				// Determines the direction based in its type
				m_Direction = (m_Type == MessageType.Tx?
					MessageDirection.Tx : MessageDirection.Rx );

				// Determines if it is a WARNING message
				if (m_Type == MessageType.Warng)
					m_Kind = MessageKind.ST;

				// Determines if it is a Error Call
				if (m_Type == MessageType.Error)
					m_Kind = MessageKind.ER;

				// Determines if the message is a RTR Message
				m_RTR = (items.Length < 7)? false : items[6].Equals("RTR", StringComparison.CurrentCultureIgnoreCase);
				
				if (m_RTR)
					m_Kind = MessageKind.RR;

				// Loads data bytes if message is not RTR
				//
				if (!m_RTR)
				{
					for (int i = 0; i < m_Length; i++)
						m_Data.Add(Byte.Parse(items[6 + i], System.Globalization.NumberStyles.HexNumber));

					// Determines if optional information is available
					if (6 + m_Length < items.Length)
						m_OptionalInfo = items[6+(int)m_Length];
				}

				// Gets optional info
				ConstructOptionalInfo();
				
				// Valided
				m_Valid = true;
			}				
			catch
			{
				// Valided (invalid)
				m_Type = MessageType.Unknown;
				m_Kind = MessageKind.Unknown;
				m_Valid = false;
			}			
		}

		/// <summary>
		/// Constructs a string from the current message based on the 1.2 file format.
		/// </summary>
		/// <param name="msgIndex">The message index related in the file.</param>
		private string ConvertToPelnono12String(long msgIndex)
		{
			if ((m_Length > 8) || (m_Type == MessageType.Unknown))
				return String.Empty;

			int length;
			string MsgInfo = FormatDataBytes(out length);
						
			MsgInfo += ((m_Type == MessageType.Warng)? "  " + m_OptionalInfo : "");

			return String.Format("{0,6})   {1,10:0.000}  {2,-2} {3,-5}  {4,8:X" + (m_Extended? "8" : "4")+"}  {5,-2} {6}",
				msgIndex, m_TimeOffset, m_BusIndex, m_Type, m_ID, length, MsgInfo);
		}
		#endregion

		#region 1.3 Methods

		/// <summary>
		/// Parses the current message from a text line using a "1.3" file format.
		/// </summary>
		/// <param name="message">Text line where the new message is defined.</param>
		private void ParseAsPelnono13(string message)
		{		
			try
			{
				m_Kind = MessageKind.DT;
				string[] items = message.Split(new string[]{ " " }, StringSplitOptions.RemoveEmptyEntries);

				// Loads time offset (in milliseconds)
				m_TimeOffset = Double.Parse(items[1]);

				// Loads bus index
				m_BusIndex = Byte.Parse(items[2]);

				// Loads type
				m_Type = (MessageType)Enum.Parse(typeof(MessageType), items[3]);

				// Loads ID
				m_ID = UInt32.Parse(items[4], System.Globalization.NumberStyles.HexNumber);
				m_Extended = items[4].Length > 4;

				// Loads J1939 destination
				m_J1939Destination = (items[5]=="-")? (short)-1 : Int16.Parse(items[5], System.Globalization.NumberStyles.HexNumber);

				// Loads length (data length code)
				m_Length = Math.Min(8, UInt32.Parse(items[6]));

				// Determines the direction based in its type
				m_Direction = (m_Type == MessageType.Tx?
					MessageDirection.Tx : MessageDirection.Rx );

				// Determines if it is a WARNING message
				if (m_Type == MessageType.Warng)
					m_Kind = MessageKind.ST;

				// Determines if it is a Error Call
				if (m_Type == MessageType.Error)
				{
					if (m_ID == 0x00)
						m_Kind = MessageKind.EC;
					else
						m_Kind = MessageKind.ER;
				}

				// Determines if the message is a RTR Message
				if (items.Length >= 8)
					m_RTR = items[7].Equals("RTR", StringComparison.CurrentCultureIgnoreCase);
				else
					m_RTR = false;
				
				if (m_RTR)
					m_Kind = MessageKind.RR;

				// Loads data bytes if message is not RTR
				//
				if (!m_RTR)
				{
					for (int i = 0; i < m_Length; i++)
						m_Data.Add(Byte.Parse(items[7 + i], System.Globalization.NumberStyles.HexNumber));

					// Determines if optional information is available
					if (7 + m_Length < items.Length)
						m_OptionalInfo = items[7+(int)m_Length];
				}

				// Gets optional info
				ConstructOptionalInfo();
				
				// Valided
				m_Valid = true;
			}				
			catch
			{
				// Valided
				m_Type = MessageType.Unknown;
				m_Kind = MessageKind.Unknown;
				m_Valid = false;
			}			
		}
		
		/// <summary>
		/// Constructs a string from the current message based on the 1.3 file format.
		/// </summary>
		/// <param name="msgIndex">The message index related in the file.</param>
		private string ConvertToPelnono13String(long msgIndex)
		{	
			if ((m_Length > 8) || (m_Type == MessageType.Unknown))
				return String.Empty;

			int length;
			string MsgInfo = FormatDataBytes(out length);

			if ((MsgInfo != String.Empty) && (m_OptionalInfo != String.Empty))
				MsgInfo = MsgInfo + " " + m_OptionalInfo;

			string destination = (m_J1939Destination == -1) ?
				"-" : Convert.ToByte((byte)m_J1939Destination).ToHexString();

			return String.Format("{0,6}) {1,13:0.000} {2,-2} {3,-5} {4,8:X" + (m_Extended? "8" : "4")+"} {5,-2} {6,-4} {7}",
				msgIndex, m_TimeOffset, m_BusIndex, m_Type, m_ID, destination, length, MsgInfo);
		}	
		#endregion

		#region 2.0 Methods

		/// <summary>
		/// Parses the current message from a text line using a "2.0" file format.
		/// </summary>
		/// <param name="message">Text line where the new message is defined.</param>
		private void ParseAsPelnono20(string message)
		{
			try
			{
				// Reset values
				m_ID = uint.MaxValue;
				m_BusIndex = 1;
				m_Extended = false;
				m_J1939Destination = -1;
				m_OptionalInfo = String.Empty;

				string[] items = message.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
				int index = 0;

				// Gets the time offset value 
				if ((m_Columns & TrcInfo.TraceColumn.N) == TrcInfo.TraceColumn.N) index++;
				m_TimeOffset = Double.Parse(items[index]);
				index++;

				// Gets the message kind
				m_Kind = (MessageKind)Enum.Parse(typeof(MessageKind), items[index]);
				m_RTR = m_Kind == MessageKind.RR;
				index++;

				// Get Id and Length values based on the message kind
				//
				switch (m_Kind)
				{
					case MessageKind.ST:
					case MessageKind.ER:
						m_Length = 4;
						break;
					case MessageKind.EC:
						m_ID = 0;
						m_Data.AddRange(new byte[2]);
						m_Length = 2;
						break;
					default:
						m_ID = UInt32.Parse(items[index], System.Globalization.NumberStyles.HexNumber);
						m_Extended = items[index].Length > 4;
						m_Length = 0;
						index++;
						break;
				}

				// Gets the direction
				m_Direction = (MessageDirection)Enum.Parse(
					typeof(MessageDirection),
					items[index]);
				index++;

				// Gets the length, if to be, and retrieve its data, if to be 
				//
				if ((int)m_Kind <= (int)MessageKind.RR)
				{
					// Gets the length
					//
					if ((m_Columns & TrcInfo.TraceColumn.l) == TrcInfo.TraceColumn.l)
						m_Length = UInt32.Parse(items[index]);
					else
						m_Length = (uint)TrcInfo.GetLengthFromDLC(int.Parse(items[index]));
					index++;
				}

				// Checks if the message contains data
				// 
				if (!m_RTR)
				{
					if (m_Kind == MessageKind.ER)
					{
						m_ID = Byte.Parse(items[index++], System.Globalization.NumberStyles.HexNumber);
					}
					// Gets the message data
					for (int i = 0; i < m_Length; i++)
						m_Data.Add(Byte.Parse(items[index + i], System.Globalization.NumberStyles.HexNumber));
				}

				// Gets the type of peak-trace message
				switch (m_Kind)
				{
					case MessageKind.ST:
						m_Type = MessageType.Warng;
						break;
					case MessageKind.EC:
					case MessageKind.ER:
						m_Type = MessageType.Error;
						break;
					case MessageKind.DT:
					case MessageKind.RR:
						m_Type = (m_Direction == MessageDirection.Rx) ? MessageType.Rx : MessageType.Tx;
						break;
					default:
						m_Type = MessageType.Unknown;
						break;
				}

				// Gets optional info
				ConstructOptionalInfo();

				// Validate
				m_FDCapable = true;
				m_Valid = true;
			}
			catch
			{
				m_Type = MessageType.Unknown;
				m_Kind = MessageKind.Unknown;
				m_Valid = false;
			}
		}

		/// <summary>
		/// Constructs a string from the current message based on the 2.0 file format.
		/// </summary>
		/// <param name="msgIndex">The message index related in the file.</param>
		private string ConvertToPelnono20String(long msgIndex)
		{
			if (!m_FDCapable && m_Type == MessageType.Unknown)
				return String.Empty;

			if (m_Kind == MessageKind.Unknown)
				return String.Empty;

			if ((m_Length > 8) && (m_Kind == MessageKind.DT))
				return String.Empty;

			string stdString;
			string MsgInfo;

			int length;
			MsgInfo = FormatDataBytes(out length, " ", 2.0);

			if ((m_Columns & TrcInfo.TraceColumn.N) == TrcInfo.TraceColumn.N)
			{
				stdString = "{0,7} {1,13:0.000} {2} " +
					(((int)m_Kind <= (int)MessageKind.RR) ?
						"{3,8:X" + (m_Extended? "8" : "4") + "} {4,2} {5,-2} {6}" :
						"         {4,2} {5,-2} {6}");

				return String.Format(stdString,
					msgIndex, m_TimeOffset, m_Kind, m_ID, m_Direction, ((int)m_Kind > (int)MessageKind.RR)?
					String.Empty : (((m_Columns & TrcInfo.TraceColumn.L) == TrcInfo.TraceColumn.L)? TrcInfo.GetDLCFromLength(length) : length).ToString(), MsgInfo);
			}
			else
			{
				stdString = "{0,13:0.000} {1} " +
					(((int)m_Kind <= (int)MessageKind.RR) ?
						"{2,8:X" + (m_Extended ? "8" : "4") + "} {3,2} {4,-2} {5}" :
						"         {3,2} {4,-2} {5}");

				return String.Format(stdString,
					m_TimeOffset, m_Kind, m_ID, m_Direction, ((int)m_Kind > (int)MessageKind.RR) ?
					String.Empty : (((m_Columns & TrcInfo.TraceColumn.L) == TrcInfo.TraceColumn.L) ? TrcInfo.GetDLCFromLength(length) : length).ToString(), MsgInfo);
			}
		}
		#endregion

		#region 2.1 Methods

		private void ParseAsPelnono21(string message)
		{
			try
			{
				// Reset values
				m_ID = uint.MaxValue;
				m_BusIndex = 1;
				m_Extended = false;
				m_J1939Destination = -1;
				m_OptionalInfo = String.Empty;

				string[] items = message.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
				int index = 0;

				// Gets the time offset value 
				if ((m_Columns & TrcInfo.TraceColumn.N) == TrcInfo.TraceColumn.N) index++;
				m_TimeOffset = Double.Parse(items[index]);
				index++;

				// Gets the message kind
				m_Kind = (MessageKind)Enum.Parse(typeof(MessageKind), items[index]);
				m_RTR = m_Kind == MessageKind.RR;
				index++;

				// Gets the bus number, if to be, and retrieve it
				if ((m_Columns & TrcInfo.TraceColumn.B) == TrcInfo.TraceColumn.B)
				{
					if (!byte.TryParse(items[index], out m_BusIndex))
						m_BusIndex = 255;
					index++;
				}
				else
				{
					m_BusIndex = 0;
				}

				if (m_Kind != MessageKind.EV)
				{

					// Get Id and Length values based on the message kind
					//
					switch (m_Kind)
					{
						case MessageKind.ST:
						case MessageKind.EC:
						case MessageKind.ER:
							m_Length = 4;
							m_ID = uint.MaxValue;
							if (m_Kind == MessageKind.EC)
							{
								m_ID = 0;
								m_Data.AddRange(new byte[2]);
								m_Length = 2;
							}
							m_Direction = MessageDirection.Rx;
							index = index + ((m_Columns & TrcInfo.TraceColumn.R) == TrcInfo.TraceColumn.R ? 4 : 3);
							if (m_Kind == MessageKind.ER)
							{
								m_ID = Byte.Parse(items[index++], System.Globalization.NumberStyles.HexNumber);
							}
							// Gets the message data
							for (int i = 0; i < m_Length; i++)
								m_Data.Add(Byte.Parse(items[index + i], System.Globalization.NumberStyles.HexNumber));
							break;
						default:
							m_ID = UInt32.Parse(items[index], System.Globalization.NumberStyles.HexNumber);
							m_Extended = items[index].Length > 4;
							index++;

							// Gets the direction
							m_Direction = (MessageDirection)Enum.Parse(
								typeof(MessageDirection),
								items[index]);
							index++;

							// Gets the J1939 destination, if to be, and retrieve it
							m_J1939Destination = -1;
							if ((m_Columns & TrcInfo.TraceColumn.R) == TrcInfo.TraceColumn.R)
							{
								if (!short.TryParse(items[index], System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out m_J1939Destination))
									m_J1939Destination = -1;
								index++;
							}

							// Gets the data length and, later, its data, if to be 
							//
							if ((m_Columns & TrcInfo.TraceColumn.l) == TrcInfo.TraceColumn.l)
								m_Length = UInt32.Parse(items[index]);
							else
								m_Length = (uint)TrcInfo.GetLengthFromDLC(int.Parse(items[index]));
							index++;

							// Checks if the message contains data
							// 
							if (!m_RTR)
							{
								// Gets the message data
								for (int i = 0; i < m_Length; i++)
									m_Data.Add(Byte.Parse(items[index + i], System.Globalization.NumberStyles.HexNumber));
							}
							break;
					}
					m_OptionalInfo = "";
				}
				else
				{
					// Sets coment
					m_OptionalInfo = string.Join(" ", new System.Collections.ArrayList(items).GetRange(index, items.Length - index).ToArray());
				}

				// Gets the type of peak-trace message
				switch (m_Kind)
				{
					case MessageKind.ST:
						m_Type = MessageType.Warng;
						break;
					case MessageKind.EC:
					case MessageKind.ER:
						m_Type = MessageType.Error;
						break;
					case MessageKind.DT:
					case MessageKind.RR:
						m_Type = (m_Direction == MessageDirection.Rx) ? MessageType.Rx : MessageType.Tx;
						break;
					default:
						m_Type = MessageType.Unknown;
						break;
				}


				// Gets optional info
				ConstructOptionalInfo();

				// Validate
				m_FDCapable = true;
				m_Valid = true;
			}
			catch
			{
				m_Type = MessageType.Unknown;
				m_Kind = MessageKind.Unknown;
				m_Valid = false;
			}
		}

		/// <summary>
		/// Constructs a string from the current message based on the 2.1 file format.
		/// </summary>
		/// <param name="msgIndex">The message index related in the file.</param>
		private string ConvertToPelnono21String(long msgIndex)
		{
			if (!m_FDCapable && m_Type == MessageType.Unknown)
				return String.Empty;

			if (m_Kind == MessageKind.Unknown)
				return String.Empty;

			int length;
			string MsgInfo = FormatDataBytes(out length, " ", 2.1);
			string destination = (m_J1939Destination == -1) ?
				"-" : Convert.ToByte((byte)m_J1939Destination).ToHexString();

			string msgPartInit;
			if ((m_Columns & TrcInfo.TraceColumn.N) == TrcInfo.TraceColumn.N)
				msgPartInit = string.Format("{0,7} {1,13:0.000} {2} ", msgIndex, m_TimeOffset, m_Kind);
			else
				msgPartInit = string.Format("{0,13:0.000} {1} ", m_TimeOffset, m_Kind);
			if ((m_Columns & TrcInfo.TraceColumn.B) == TrcInfo.TraceColumn.B)
				msgPartInit += string.Format("{0,-2} ", m_BusIndex == 255 ? "-" : m_BusIndex.ToString());

			if (m_Kind == MessageKind.EV)
				return msgPartInit + m_OptionalInfo;

			if ((m_Columns & TrcInfo.TraceColumn.I) == TrcInfo.TraceColumn.I)
			{
				if ((int)m_Kind >= (int)MessageKind.ST && (int)m_Kind <= (int)MessageKind.ER)
					msgPartInit += string.Format("{0,8} ", "-");
				else
					msgPartInit += string.Format("{0,8:X" + (m_Extended ? "8" : "4") + "} ", m_ID);
			}

			if ((m_Columns & TrcInfo.TraceColumn.d) == TrcInfo.TraceColumn.d)
				msgPartInit += string.Format("{0,2} ", m_Direction);
			if ((m_Columns & TrcInfo.TraceColumn.R) == TrcInfo.TraceColumn.R)
				msgPartInit += string.Format("{0,-2} ", destination);
			if ((m_Columns & TrcInfo.TraceColumn.L) == TrcInfo.TraceColumn.L)
				return msgPartInit + string.Format("{0,-4} ", TrcInfo.GetDLCFromLength(length)) + MsgInfo;
			else
				return msgPartInit + string.Format("{0, -4} ", length) + MsgInfo;

		}

		#endregion

		#region Properties

		private string FormatDataBytes(out int length, string separator=" ", double version=0.0)
		{
			length = (int)m_Length;
			if (m_RTR)
				return (version >= 2.0) ? String.Empty : "RTR";

			string MsgInfo = "";			
			List<byte> msgData = new List<byte>(m_Data);

			// Adjust the data bytes for version >= 2.0 for error msgs
			if (version >= 2.0)
			{
				// Insert ID for Rx/Tx error msgs
				if ( m_Kind == MessageKind.ER )
					msgData.Insert(0, (byte)m_ID);

				// Remove Rx error counter value
				if (m_Kind == MessageKind.EC)
						msgData.RemoveRange(0, 2);
			}

			if (m_Length > 0)
			{
				if (m_Length > 1)
				{
					for (int i = 0; i < msgData.Count - 1; i++)
						MsgInfo += msgData[i].ToHexString() + separator;
				}
				MsgInfo += msgData[msgData.Count - 1].ToHexString();
				length = msgData.Count;
			}
			return MsgInfo;
		}

		/// <summary>
		/// Gets a string representing this instance for a specific file format version.
		/// </summary>
		/// <param name="version">Version specification. The string representation is related with this version.</param>
		/// <returns>A string containing this instance representation.</returns>
		/// <param name="msgIndex">The message index in the file.</param>
		public string ToString(double version, long msgIndex, TrcInfo.TraceColumn columns = TrcInfo.TraceColumn.None)
		{
			// Verifies if the message is not valid
			//
			if (!m_Valid)
				return String.Empty;

			// If columns is different than None, then they are specified
			if (columns != TrcInfo.TraceColumn.None)
				m_Columns = columns;

			// Returns this message using the specified destination format.
			switch (version)
			{
				case 1.0:
					return ConvertToPelnono10String(msgIndex);
				case 1.1:
					return ConvertToPelnono11String(msgIndex);
				case 1.2:
					return ConvertToPelnono12String(msgIndex);
				case 1.3:
					return ConvertToPelnono13String(msgIndex);
				case 2.0:
					return ConvertToPelnono20String(msgIndex);
				case 2.1:
					return ConvertToPelnono21String(msgIndex);
			}
			return String.Empty;
		}

		/// <summary>
		/// Validates this message for a specific file format version.
		/// </summary>
		/// <param name="version">Version specification.</param>
		/// <returns>'True' is this message can be written using the specified file format version.</returns>
		public bool ValidateForTargetVersion(double version)
		{
			return m_Valid && (ToString(version, 0, TrcInfo.TraceColumn.None) != String.Empty);
		}

		/// <summary>
		/// Gets the validation flag for this message.
		/// </summary>
		public bool Valid
		{
			get { return m_Valid; }
		}

		/// <summary>
		/// Gets the source text from which this message was parsed.
		/// </summary>
		public string ParsingText
		{
			get { return m_ParsingText; }
		}

		/// <summary>
		/// Gets the message's CAN-ID.
		/// </summary>
		public uint ID
		{
			get { return m_ID; }
		}

		/// <summary>
		/// Gets the message's data length.
		/// </summary>
		public uint Length
		{
			get { return m_Length; }
		}

		/// <summary>
		/// Gets the message extended CAN flag.
		/// </summary>
		public bool Extended
		{
			get { return m_Extended; }
		}

		/// <summary>
		/// Gets the message RTR flag.
		/// </summary>
		public bool RTR
		{
			get { return m_RTR; }
		}

		/// <summary>
		/// Gets the message's type.
		/// </summary>
		public MessageType Type
		{
			get { return m_Type; }
		}

		/// <summary>
		/// Gets the message's kind.
		/// </summary>
		public MessageKind Kind
		{
			get { return m_Kind; }
		}

		/// <summary>
		/// Gets the message's direction.
		/// </summary>
		public MessageDirection Direction
		{
			get { return m_Direction; }
		}

		/// <summary>
		/// Gets an array of bytes with the datagram's data.
		/// </summary>
		public byte[] Data
		{
			get { return m_Data.ToArray(); }
		}

		/// <summary>
		/// Gets a related time offset value for this PELNONO-Trace Message.
		/// </summary>
		public double TimeOffset
		{
			get { return m_TimeOffset; }
		}

		/// <summary>
		/// Gets a bus index related to this message.
		/// </summary>
		public byte Bus
		{
			get { return m_BusIndex; }
		}

		/// <summary>
		/// Gets an error code generated by this message.
		/// </summary>
		public uint ErrorCode
		{
			get { return m_ErrorCode; }
		}

		/// <summary>
		/// Gets a the optional information of the message, if it is available.
		/// </summary>
		public string OptionalInfo
		{
			get { return m_OptionalInfo; }
		}

		/// <summary>
		/// Gets a the J1939 destination value of the message, or if not available -1.
		/// </summary>
		public short Destination
		{
			get { return m_J1939Destination; }
		}
		#endregion

		#region Members
		/// <summary>
		/// Rrespresents the message's CAN-ID.
		/// </summary>
		private uint m_ID;

		/// <summary>
		/// Rrespresents the message's data length.
		/// </summary>
		private uint m_Length;

		/// <summary>
		/// Rrespresents true, for CAN messages with Extended Frame format, or false with Standar.
		/// </summary>
		private bool m_Extended;

		/// <summary>
		/// Rrespresents true, for CAN messages with an RTR frame.
		/// </summary>
		private bool m_RTR;

		/// <summary>
		/// Represents true, if it's a CAN-FD message
		/// </summary>
		private bool m_FDCapable;

		/// <summary>
		/// Rrespresents the message's type.
		/// </summary>
		private MessageType m_Type;

		/// <summary>
		/// Rrespresents the message's kind.
		/// </summary>
		private MessageKind m_Kind;

		/// <summary>
		/// Rrespresents the message's direction.
		/// </summary>
		private MessageDirection m_Direction;

		/// <summary>
		/// Represents the list of data bytes of the message.
		/// </summary>
		private List<byte> m_Data;

		/// <summary>
		/// Represents the time offset in milliseconds.
		/// </summary>
		private double m_TimeOffset;

		/// <summary>
		/// Represents the error code generated en the message
		/// </summary>
		private uint m_ErrorCode;

		/// <summary>
		/// Represents the optional information registered for the message.
		/// If this property is String.Empty, the message don't have
		/// optional information.
		/// </summary>
		private string m_OptionalInfo;

		/// <summary>
		/// Represents the bus index.
		/// </summary>
		private byte m_BusIndex;

		/// <summary>
		/// Gets a the J1939 destination value of the message, or if not available -1.
		/// </summary>
		private short m_J1939Destination;

		/// <summary>
		/// Represents the source text from which this message was parsed.
		/// </summary>
		private string m_ParsingText;

		/// <summary>
		/// Represents if the message was correctly parsed or not.
		/// </summary>
		private bool m_Valid;

		/// <summary>
		/// Represents the list of visible columns for the message.
		/// </summary>
		private TrcInfo.TraceColumn m_Columns;
		#endregion
		
	}
}
