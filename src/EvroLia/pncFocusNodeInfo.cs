/*
 * Payload of two Guids, FocusToNodeId and WPId, plus untyped Info and UndoInfo objects.
 */
using System;

namespace EvroLia
{
    public class pncFocusNodeInfo
    {
        public Guid FocusToNodeId { get; set; }
        public Guid WPId { get; set; }
        public object Info { get; set; }
        public object UndoInfo { get; set; }
    }
}
