/*
 * Registry and dispatcher for notification clients. Clients are added and removed singly or by
 * class and id. Messages are sent with an optional addToQueue flag or queried for data, and
 * begin/end calls mark notification blocks.
 */
using System;

namespace EvroLia
{
    public interface INotificationManager
    {
        void AddNotificationClient(INotificationClient client);
        void RemoveNotificationClient(INotificationClient client);
        void RemoveClassNotifications(NotificationClientClass clientClass, Guid id);
        bool SendNotification(INotificationMessage message);
        bool SendNotification(INotificationMessage message, bool addToQueue);
        object GetData(INotificationMessage message);
        void BeginNtfctnsBlock();
        void EndNtfctnsBlock();
        bool IsNtfctnDone(string code);
    }
}
