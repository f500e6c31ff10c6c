/*
 * Carries a SheetOperationNotificationCode for one project, with the payload in Obj rather than
 * Data; the constructor does not set PropertyName, which stays null until assigned.
 */
using System;

namespace EvroLia
{
    public class SheetOperationNotificationMessage: INotificationMessage
    {
        public SheetOperationNotificationMessage(SheetOperationNotificationCode code, Guid projId, object data)
        {
            ProjId = projId;
            Code = code;
            Obj = data;
            RetData=null;
        }

        public string CodeStr()
        {
            return Code.ToString();
        }
        public SheetOperationNotificationCode Code { get; set; }
        public Guid ProjId {get; set; }
        public object RetData { get; set; }
        public object Obj { get; set; }
        public string PropertyName { get; set; }
    }
}
