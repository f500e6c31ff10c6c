/*
 * Flag codes for host application notifications about opening and closing the main form.
 */
using System;

namespace EvroLia
{
    [Flags]
    public enum HostAppNotificationCode
    {
        hancNone = 0x0000,
        hancOpenMainForm = 1,
        hancCloseMainForm = 2,
    }
}
