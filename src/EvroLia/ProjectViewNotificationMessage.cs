/*
 * Carries a ProjectViewNotificationCode for one project plus an untyped payload; Notify.SetButtons
 * sends one with pncSetButtons and null data, and RetData starts null for GetData replies.
 */
using System;

namespace EvroLia
{
    public class ProjectViewNotificationMessage : INotificationMessage
    {
        public ProjectViewNotificationMessage(ProjectViewNotificationCode code, Guid projId, object data)
        {
            Code = code;
            ProjId = projId;
            Data = data;
            RetData = null;
        }

        public string CodeStr()
        {
            return Code.ToString();
        }
        public ProjectViewNotificationCode Code { get; set; }
        public Guid ProjId { get; set; }
        public object Data { get; set; }
        public object RetData { get; set; }
    }
}
