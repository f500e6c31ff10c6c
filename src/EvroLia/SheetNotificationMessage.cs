/*
 * Carries a DrawingNotificationCode for one project with a sheet specification and an untyped
 * payload; the parameterless constructor leaves all properties at their defaults, Code included.
 */
using System;

namespace EvroLia
{
    public class SheetNotificationMessage : INotificationMessage
    {
        public SheetNotificationMessage()
        {
            
        }

        public SheetNotificationMessage(DrawingNotificationCode Code, Guid projId, object SheetSpec)
        {
            // The parameters Code and SheetSpec share the property names, so this. is needed to
            // reach the properties.
            this.Code = Code;
            this.ProjId = projId;
            this.SheetSpec = SheetSpec;
            Data = null;
            RetData = null;
            ReplacingDrawing = false;
        }

        public string CodeStr()
        {
            return Code.ToString();
        }
        public DrawingNotificationCode Code { get; set; }
        public Guid ProjId { get; set; }
        public object SheetSpec { get; set; }
        public bool ReplacingDrawing { get; set; }
        public object Data { get; set; }
        public object RetData { get; set; }
    }
}
