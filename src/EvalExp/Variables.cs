using System;
using System.Collections.Generic;

namespace EvalExp
{
    /// <summary>
    /// Equality is always case-insensitive, but the hash depends on VariablesCaseInsensitive.
    /// </summary>
    internal class ExpVariableEqualityComparer : IEqualityComparer<string>
    {
        public bool Equals(string s1, string s2)
        {
            return s1.Equals(s2, StringComparison.OrdinalIgnoreCase);
        }

        public int GetHashCode(string s)
        {
            // Upper-casing keeps equal names hashing alike; when the flag is false, "A" and "a"
            // compare equal but may hash apart, so lookups may miss.
            return Variables.VariablesCaseInsensitive ? s.ToUpper().GetHashCode() : s.GetHashCode();
        }
    }

    public class Variables : Dictionary<string, object>
    {
        /// <summary>
        /// Static flag read at every hash, so changing it while a dictionary holds keys can make
        /// those keys unreachable.
        /// </summary>
        public static bool VariablesCaseInsensitive = true;

        public Variables() : base(new ExpVariableEqualityComparer())
        {
        }

        /// <summary>
        /// Shallow copy: keys and value references are copied with the same comparer.
        /// </summary>
        public Variables Clone()
        {
            var nv = new Variables();
            foreach (var k in Keys)
                nv.Add(k, this[k]);
            return nv;
        }
    }
}
