using System;

namespace Peak.Trace.PLin
{
    /// <summary>
    /// Represents the different errors that can occur with a LIN message.
    /// </summary>
    [Flags]
    public enum ErrorCode
    {
        None = 0x00000000,
        CK = 0x00000001,
        GS = 0x00000002,
        P0 = 0x00000004,
        P1 = 0x00000008,
        IS = 0x00000010,
        SR = 0x00000020,
        SD = 0x00000040,
        TO = 0x00000080,
        VS = 0x00000100,
    }
}
