/*
 * Defines CAN error states as bit flags, so one status value can hold several states at once.
 */
using System;

namespace Peak.Trace.PelnoNo
{
    /// <summary>
    /// Represents CAN error states
    /// </summary>
    [Flags]
    public enum WarningErrors : int
    {
        BUSLIGHT = 0x00000004,
        BUSHEAVY = 0x00000008,
        /// <summary>
        /// Shares bit 0x08 with BUSHEAVY, so a value with that bit set matches both names.
        /// </summary>
        BUSWARNING = 0x00000008,
        BUSOFF = 0x00000010,
        BUSPASSIVE = 0x00040000,
    }
}
