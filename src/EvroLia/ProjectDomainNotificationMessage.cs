/*
 * Carries a ProjectDomainNotificationCode, the Guid of the project it concerns and an untyped Data
 * payload; RetData starts null so a client answering GetData can set it.
 */
using System;

namespace EvroLia
{
    public class ProjectDomainNotificationMessage : INotificationMessage
    {
        public ProjectDomainNotificationMessage(ProjectDomainNotificationCode code, Guid projId, object data)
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
        public ProjectDomainNotificationCode Code { get; set; }
        public Guid ProjId { get; set; }
        public object Data { get; set; }
        public object RetData { get; set; }
    }
}
