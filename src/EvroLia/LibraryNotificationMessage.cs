/*
 * Wraps a library notification code and an untyped payload; RetData starts null and is where a
 * client answering GetData stores its result, which ends the search.
 */
namespace EvroLia
{
    public class LibraryNotificationMessage : INotificationMessage
    {
        public LibraryNotificationMessage(LibraryNotificationCode code, object data)
        {
            Code = code;
            Data = data;
            RetData = null;
        }

        public string CodeStr()
        {
            return Code.ToString();
        }
        public LibraryNotificationCode Code {get; set;}
        public object Data { get; set; }
        public object RetData { get; set; }
    }
}
