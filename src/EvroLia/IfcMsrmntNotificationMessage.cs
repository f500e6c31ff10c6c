/*
 * Carries an IfcMsrmntNotificationCode, the Guid of the project it concerns and an
 * imncIfcTypeUpdatedInfo payload; unlike most message types it has no Data property, so clients
 * read the payload from Info.
 */
using System;

namespace EvroLia
{
    public class IfcMsrmntNotificationMessage : INotificationMessage
    {
        public IfcMsrmntNotificationMessage(IfcMsrmntNotificationCode code, Guid projId, imncIfcTypeUpdatedInfo info)
        {
            Code = code;
            ProjId = projId;
            Info = info;
            RetData = null;
        }

        public string CodeStr()
        {
            return Code.ToString();
        }
        public IfcMsrmntNotificationCode Code { get; set; }
        public Guid ProjId { get; set; }
        public object RetData { get; set; }
        public imncIfcTypeUpdatedInfo Info { get; set; }
    }
}
