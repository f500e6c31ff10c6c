/*
 * Flag codes; imncIfcTypeUpdated is the only nonzero member.
 */
using System;

namespace EvroLia
{
    [Flags]
    public enum IfcMsrmntNotificationCode
    {
        imncNone = 0x0000,
        imncIfcTypeUpdated = 1,
    }
}
