using System;

namespace Peak.Trace.PelnoNoBinary.Base
{
    /// <summary>
    /// Represents the event record message flags
    /// </summary>
    [Flags]
    public enum MessageFlag : byte
    {
        Standard = 0x00,
        Remote = 0x01,
        Extended = 0x02,
        Error = 0x10,
    }
}
