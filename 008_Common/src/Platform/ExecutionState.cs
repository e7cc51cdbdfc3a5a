using System;

namespace Common.Platform
{
    /// <summary>
    /// The thread execution state flags that SetThreadExecutionState takes.
    /// </summary>
    [Flags]
    public enum ExecutionState : uint
    {
        /// <summary>
        /// Keeps the system from sleeping.
        /// </summary>
        SystemRequired = 0x00000001,

        /// <summary>
        /// Keeps the display on.
        /// </summary>
        DisplayRequired = 0x00000002,

        /// <summary>
        /// The state stays in force until the next call with Continues.
        /// </summary>
        Continues = 0x80000000
    }
}
