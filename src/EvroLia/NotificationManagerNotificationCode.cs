/*
 * Flag codes about clients being added to or removed from the manager.
 */
using System;

namespace EvroLia
{
    [Flags]
    public enum NotificationManagerNotificationCode
    {
        nmncNone = 0x0000,
        nmncClientAdded = 1,
        nmncRemovingClient = 2,
    }
}
