using System;

namespace Peak.Trace.VectorAsc
{
    #region ASC enums
    /// <summary>
    /// Represents the different date/time formats of an ASC file.
    /// </summary>
    public enum AscTimestampFormat
    {
        /// <summary> Absolute date string </summary>
        Absolute,

        /// <summary> Absolute days with relative timestamps </summary>
        Relative,
    }

    /// <summary>
    /// Represents the different types of CAN communication in an ASC file.
    /// </summary>
    public enum BusKind
    {
        /// <summary> Invalid Channel </summary>
        None,

        /// <summary> Classic CAN frame </summary>
        ClassicCan,

        /// <summary> CAN FD frame, just used for ASC files. </summary>
        CanFD,
    }

    /// <summary>
    /// Represents the different event kinds in an ASC file.
    /// </summary>
    public enum EventKind
    {
        None,
        Message,
        MessageExtended,
        RemoteFrame,
        ErrorFrame,
        BusStatistic,
        StatusError,
        OverloadFrame,
        MessageFD,
        ExtendedMessageFD,
        ErrorFrameFD,
        LogTrigger,
        TriggerCondition,
        LogDirectStart,
        LogDirectStop,
        BeginTriggerBlock,
        EndTriggerBlock,
        EnvironmentVariable,
        SystemVariable,
        MacroSignal,
        GPS,
        Comment,
        GlobalMarker,
        TestStructure,
    }
    #endregion ASC enums

    #region ErrorFrame enums
    /// <summary>
    /// Represents the different flags that can be added to a CAN error frame.
    /// </summary>
    [Flags]
    public enum ErrorFrameFlags : byte
    {
        SJA1000ECC      = 0x01,
        VectorErrorCode = 0x02,
        VectorErrorPosition = 0x04,
        VectorFrameLength = 0x08,
    }
    #endregion ErrorFrame enums

    #region Message enums
    /// <summary> 
    /// Represents the different flags that can be added to a CAN message. 
    /// </summary> 
    [Flags]
    public enum AscFlags : uint
    {
        None = 0x00000000,
        NERR = 0x00000004,
        WakeUp = 0x00000008,
        RTR = 0x00000010,
        TxAcknowledge = 0x00000040,
        TxRequest = 0x00000080,
        SRR = 0x00000200,
        R0 = 0x00000400,
        R1 = 0x00000800,
        FDF = 0x00001000,
        BRS = 0x00002000,
        ESI = 0x00004000,
        BurstPackage = 0x00020000,
        SingleShotFailed = 0x00040000,
        SingleShotFailReason = 0x00080000,
        ReservedDATA = 0x00200000,
    }
    #endregion Message enums
}
