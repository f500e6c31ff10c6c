/*
 * Flag codes for library notifications: clearing tables and getting the library.
 */
using System;

namespace EvroLia
{
    [Flags]
    public enum LibraryNotificationCode
    {
        lncNone = 0x0000,
        lncClearTables = 1,
        lncGetLib = 2,
    }
}
