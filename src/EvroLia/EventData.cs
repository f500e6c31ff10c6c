/*
 * Plain holder for an event's integer type, message and details text.
 */
using System;
using ILStandardLIB;

namespace EvroLia
{
    public class EventData
    {
        public int Type { get; set; }
        public String Message { get; set; }
        public String Details { get; set; }

        public EventData()
        {
        }
    }
}
