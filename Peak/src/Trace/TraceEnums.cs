/*
 * Enumerations shared by trace readers, writers and the converter: file formats, message
 * direction, kind and type, and CAN bus status bits.
 */
using System;

namespace Peak.Trace
{
	[Flags]
	public enum Deprecated_TraceFormat : int
	{
		PELNONO = 1,
		PLIN = 8,
	}

	public enum MessageDirection : int
	{
		None = 0,
		Rx = 1,
		Tx = 2,
	}

	public enum MessageKind : int
	{
		DT = 0,
		FD = 1,
		FB = 2,
		FE = 3,
		BI = 4,
		RR = 5,
		ST = 6,
		EC = 7,
		ER = 8,
		EV = 9,
		Unknown = 10,
		BR = 11,
	}

	public enum MessageType : int
	{
		Rx = 0,
		Tx = 1,
		Warng = 2,
		Error = 3,
		Unknown = 4,
	}

	/// <summary>
	/// Supported trace file formats
	/// </summary>
	[Flags]
	public enum TraceFormat : int
	{
		/// <summary>
		/// Each format is a distinct bit, so values combine with bitwise OR; None is zero.
		/// </summary>
		None = 0,
		TRC = 1,
		BTR = 2,
		ASC = 4,
		LTRC = 8,
		CSV = 16,
		BTRC = 32,
	}
}

namespace Peak.Trace.Binary
{
	[Flags]
	public enum CanStatus : int
	{
		OK = 0,
		BusLight = 4,
		BusHeavy = 8,
		/// <summary>
		/// BusWarning shares the value 8 with BusHeavy, so the two are indistinguishable.
		/// </summary>
		BusWarning = 8,
		BusOff = 16,
		BusPassive = 262144,
	}
}
