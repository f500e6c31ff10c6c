/*
 * Describes a measurement notification for one project; the constructor sets only ProjId and
 * RetData, so Code keeps the enum's zero value and the other properties stay empty until assigned.
 */
using System;

namespace EvroLia
{
    public class MeasurementNotificationMessage: INotificationMessage
    {
        public MeasurementNotificationMessage(Guid projId)
        {
            ProjId = projId;
            RetData = null;
        }
        public string CodeStr()
        {
            return Code.ToString();
        }
        public MeasurementNotificationCode Code {get; set;}
        public Guid ProjId { get; set;}
        public Guid MsrmntGID { get; set; }
        public string flags { get; set; }
        public object Msrmnt { get; set; }
        public object RetData { get; set; }
    }
}
