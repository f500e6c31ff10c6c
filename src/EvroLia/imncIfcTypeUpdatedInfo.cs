/*
 * Payload for IfcMsrmntNotificationMessage, holding one untyped IfcMsrmnt object.
 */
namespace EvroLia
{
    public class imncIfcTypeUpdatedInfo
    {
        public object IfcMsrmnt { get; set; }
    }
}
