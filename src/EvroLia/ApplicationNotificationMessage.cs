/*
 * Carries an application-level notification code and an untyped payload through the notification
 * manager; RetData starts null so that a client answering GetData can fill it.
 */
namespace EvroLia
{
    public class ApplicationNotificationMessage: INotificationMessage
    {
        public ApplicationNotificationMessage(ApplicationNotificationCode code, object data)
        {
            Code = code;
            Data = data;
            RetData = null;
        }

        public string CodeStr()
        {
            return Code.ToString();
        }
        public ApplicationNotificationCode Code {get; set;}
        public object Data { get; set; }
        public object RetData { get; set; }
    }
}
