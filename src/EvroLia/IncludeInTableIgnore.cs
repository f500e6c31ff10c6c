/*
 * Marker attribute with no data; ToString returns a fixed label.
 */
using System;

namespace EvroLia
{
    public class IncludeInTableIgnore : Attribute
    {
        public override string ToString()
        {
            return "Ignore in table fields";
        }
    }
}
