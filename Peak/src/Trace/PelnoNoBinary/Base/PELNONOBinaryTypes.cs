namespace Peak.Trace.PelnoNoBinary.Base
{
    /// <summary>
    /// Represents the different session creators
    /// </summary>
    public enum SessionCreator : byte
    {
        Unknown = 0x00,
        GPRSLink = 0x16,
        PELNONODiag = 0x18,
        RouterPro = 0x19,
        Diag2 = 0x1D,
        RouterFD = 0x28,
        RouterProFD = 0x2A,
        MiniDisplay = 0x2E,
        Software = 0xFF
    }

    /// <summary>
    /// Represents the session kind
    /// </summary>
    public enum SessionKind : byte
    {
        Data = 0x00,
        Link = 0x01,
    }

    /// <summary>
    /// Represents the event Rx interface information.
    /// </summary>
    public enum RxInterface : byte
    {
        Channel0 = 0x00,
        Channel1 = 0x01,
        Channel2 = 0x02,
        Channel3 = 0x03,
        Virtual = 0x04,
        System = 0x0F
    }
}
