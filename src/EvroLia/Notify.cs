/*
 * SetButtons sends a set-buttons request for one project to the clients as a sheet, a project-view
 * and an application message, in that order, each sent at once with its return value ignored.
 */
using System;

namespace EvroLia
{
    public static class Notify
    {
        public static void SetButtons(Guid projId)
        {
            Notifications.NotificationsManager.SendNotification(new SheetNotificationMessage(DrawingNotificationCode.dncSetButtons, projId, null));
            Notifications.NotificationsManager.SendNotification(new ProjectViewNotificationMessage(ProjectViewNotificationCode.pncSetButtons, projId, null));
            Notifications.NotificationsManager.SendNotification(new ApplicationNotificationMessage(ApplicationNotificationCode.ancSetButtons, null));
        }
    }
}
