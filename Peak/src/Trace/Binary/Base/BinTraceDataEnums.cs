using System;

namespace Peak.Trace.Binary.Base
{
    /// <summary>
    /// Represents the Tracer record types.
    /// </summary>
    public enum RecordType : ushort
    {
        /// <summary> Empty structure. </summary>
        RECORD_TRC_INVALID          = 0x0000,
        /// <summary> Received CAN standard, remote or extended frame. </summary>
        RECORD_CAN_RX_MSG           = 0x0001,
        /// <summary> Received CAN standard or extended remote request. </summary>
        RECORD_CAN_RX_RTR           = 0x0002,
        /// <summary> Received CAN FD standard or extended frame. </summary>
        RECORD_CAN_RX_FD            = 0x0003,
        /// <summary> Transmitted CAN standard, remote or extended frame. </summary>
        RECORD_CAN_TX_MSG           = 0x0004,
        /// <summary> Transmitted CAN standard or extended remote request. </summary>
        RECORD_CAN_TX_RTR           = 0x0005,
        /// <summary> Transmitted CAN FD standard or extended frame. </summary>
        RECORD_CAN_TX_FD            = 0x0006,
        /// <summary> Occurred CAN error frame. </summary>
        RECORD_CAN_ERROR            = 0x0007,
        /// <summary> CAN driver status. </summary>
        RECORD_CAN_STATUS           = 0x0008,
        /// <summary> Measured CAN busload. </summary>
        RECORD_CAN_BUSLOAD          = 0x0009,
        /// <summary> Measured CAN bitrate. </summary>
        RECORD_CAN_BITRATE          = 0x000a,
        /// <summary> Measured CAN bitrate including data phase. </summary>
        RECORD_CAN_BITRATE_FD       = 0x000b,
        /// <summary> PELNONOTrace file receiving messages overrun. </summary>
        RECORD_CAN_OVERRUN          = 0x0010,
        /// <summary> PELNONOTrace file critical section. </summary>
        RECORD_CAN_CRITICAL         = 0x0011,
        /// <summary> Tracer version information . </summary>
        RECORD_TRC_INFO             = 0x8000,
        /// <summary> Tracer counter structure. </summary>
        RECORD_TRC_COUNTER          = 0x8001,
        /// <summary> Tracer text message. </summary>
        RECORD_TRC_TXTMESSAGE       = 0x8002,
        /// <summary> Tracer time calibration. </summary>
        RECORD_TIME_CALIBRATION     = 0x8003,
    }

    /// <summary>
    /// Represents the CAN FD message flags.
    /// </summary>
    [Flags]
    public enum CAN_MessageFlags : ushort
    {
        FLG_CAN_MSG_STD             = 0x00,
        FLG_CAN_MSG_RTR             = 0x01,
        FLG_CAN_MSG_EXTENDED        = 0x02,
        FLG_CAN_MSG_SELF_RCV        = 0x04,
        FLG_CAN_MSG_SINGLE_SHOT     = 0x08,
        FLG_CAN_MSG_FDF             = 0x10,
        FLG_CAN_MSG_BRS             = 0x20,
        FLG_CAN_MSG_ESI             = 0x40,
    }

    /// <summary>
    /// Represents the CAN error direction types.
    /// </summary>
    public enum CAN_ErrorDirection : byte
    {
        TransmissionError   = 0x00,
        ReceptionError      = 0x01,
    }

    /// <summary>
    /// Represents the CAN error types.
    /// </summary>
    public enum CAN_ErrorType : byte
    {
        CAN_BIT_ERROR       = 0x00,
        CAN_FORM_ERROR      = 0x01,
        CAN_STUFF_ERROR     = 0x02,
        CAN_OTHER_ERROR     = 0x03,
        CAN_ERROR_DECREMENT = 0x04,
    }

    /// <summary>
    /// Represents the CAN error codes.
    /// </summary>
    public enum CAN_ErrorCode : byte
    {
        CAN_ERR_CODE_OK     = 0x00,
        CAN_ERR_CODE_ID28   = 0x02,
        CAN_ERR_CODE_SOF    = 0x03,
        CAN_ERR_CODE_SRTR   = 0x04,
        CAN_ERR_CODE_IDE    = 0x05,
        CAN_ERR_CODE_ID20   = 0x06,
        CAN_ERR_CODE_ID17   = 0x07,
        CAN_ERR_CODE_CRC    = 0x08,
        CAN_ERR_CODE_RES0   = 0x09,
        CAN_ERR_CODE_DATA   = 0x0A,
        CAN_ERR_CODE_DLC    = 0x0B,
        CAN_ERR_CODE_RTR    = 0x0C,
        CAN_ERR_CODE_RES1   = 0x0D,
        CAN_ERR_CODE_ID4    = 0x0E,
        CAN_ERR_CODE_ID12   = 0x0F,
        
        CAN_ERR_CODE_ACTV   = 0x11,
        CAN_ERR_CODE_INTM   = 0x12,
        CAN_ERR_CODE_TOLDCM = 0x13,
        CAN_ERR_CODE_PASSV  = 0x16,

        CAN_ERR_CODE_ERRDLM = 0x17,
        CAN_ERR_CODE_CRCDLM = 0x18,
        CAN_ERR_CODE_ACKSLT = 0x19,
        CAN_ERR_CODE_EOF    = 0x1A,
        CAN_ERR_CODE_ACKDLM = 0x1B,

        CAN_ERR_CODE_OVLRT  = 0x1C,
    }

    /// <summary>
    /// Represents clock frequencies used in PELNONO topics.
    /// </summary>
    public enum ClockFrequency : uint
    {
        Mhz_20 = 20_000_000,
        Mhz_24 = 24_000_000,
        Mhz_30 = 30_000_000,
        Mhz_40 = 40_000_000,
        Mhz_60 = 60_000_000,
        Mhz_80 = 80_000_000,
    }
}
