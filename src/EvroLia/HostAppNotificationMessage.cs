/*
 * Wraps a host-application notification code with an untyped payload; CodeStr gives the code's
 * enum name, which the manager compares with its list of disabled messages.
 */
namespace EvroLia
{
    public class HostAppNotificationMessage: INotificationMessage
    {
        public HostAppNotificationMessage(HostAppNotificationCode code, object data)
        {
            Code = code;
            Data = data;
            RetData = null;
        }

        public string CodeStr()
        {
            return Code.ToString();
        }
        public HostAppNotificationCode Code { get; set; }
        public object Data { get; set; }
        public object RetData { get; set; }
    }
}
