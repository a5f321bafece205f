using System;

namespace Peak.Trace.PelnoNoBinary.Base
{
    /// <summary>
    /// Represents the session or file error informations
    /// </summary>
    [Flags]
    public enum ErrorFlag : ushort
    {
        None = 0x0000,
        RxQueueOverrun = 0x0001,
        Overrun = 0x0008,
    }
}
