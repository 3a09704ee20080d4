/*
 * Fingers as bit flags, one bit each, which can be combined.
 */
using System;

namespace PelraRen.Input
{
    [Flags]
    public enum TouchFingers
    {
        None   = 0,
        First  = 1 << 0,
        Second = 1 << 1,
        Third  = 1 << 2,
        Fourth = 1 << 3,
        Fifth  = 1 << 4,
        /// <summary>
        /// Every bit is set, so this value contains each finger flag.
        /// </summary>
        Any    = ~0
    }
}
