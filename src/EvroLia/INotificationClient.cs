/*
 * Notification receiver identified by client id, group id and class; handles messages.
 */
using System;

namespace EvroLia
{
    public interface INotificationClient
    {
        Guid NtfctnClientId { get; }
        Guid NtfctnGroupId { get; }
        NotificationClientClass NtfctnClass { get; }
        bool HandleNotification(INotificationMessage message);
    }
}
