/*
 * Payload grouping an untyped measurement, a Guid FocusToNodeId and untyped UndoInfo.
 */
using System;

namespace EvroLia
{
    public class pdncMeasurementUpdateInfo
    {
        public object Msrmnt { get; set; }
        public Guid FocusToNodeId { get; set; }
        public object UndoInfo { get; set; }
    }
}
