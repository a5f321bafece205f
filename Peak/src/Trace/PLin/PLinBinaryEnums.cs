namespace Peak.Trace.PLin
{
    /// <summary>
    /// Represents the checksum of a LIN message.
    /// </summary>
    public enum ChecksumType
    {
        /// <summary> No checksum information </summary>
        Unknown = 0x00,
        /// <summary> Classic checksum </summary>
        CL = 0x01,
        /// <summary> Enhanced checksum </summary>
        EH = 0x02,
        /// <summary> Automatic mode (or checksum type is unknown), only used by master </summary>
        AU = 0x03,
    }

    /// <summary>
    /// Represents the direction type of a LIN message.
    /// </summary>
    public enum DirectionType
    {
        Unknown = 0x00,
        Pub = 0x01,
        Sub = 0x02,
        SubAL = 0x03,
    }
}
