using Peak.Trace.Binary.Base;
using Peak.Trace.Information;

namespace Peak.Trace.Binary
{
    /// <summary>
    /// Represents transport protocol options for binary trace files.
    /// </summary>
    public enum TransportProtocol
    {
        Default,
        CAN,
        LIN,
    }
}
