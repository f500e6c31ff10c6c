/*
 * Used by NotificationManager to announce added and removed clients, with the client as Data; the
 * constructor does not assign RetData, which stays null by default.
 */
namespace EvroLia
{
    public class NotificationManagerNotificationMessage: INotificationMessage
    {
        public NotificationManagerNotificationMessage(NotificationManagerNotificationCode code, object data)
        {
            Code = code;
            Data = data;
        }

        public string CodeStr()
        {
            return Code.ToString();
        }
        public NotificationManagerNotificationCode Code {get; set;}
        public object Data { get; set; }
        public object RetData { get; set; }
    }
}
