using System;
using System.Collections.Generic;

namespace EvalExp
{
    /// <summary>
    /// Equality and hash both follow VariablesCaseInsensitive.
    /// </summary>
    internal class ExpVariableEqualityComparer : IEqualityComparer<string>
    {
        public bool Equals(string s1, string s2)
        {
            return s1.Equals(s2, Variables.VariablesCaseInsensitive ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
        }

        public int GetHashCode(string s)
        {
            // The ordinal case-insensitive hash keeps names that compare equal hashing alike in any culture.
            return Variables.VariablesCaseInsensitive ? StringComparer.OrdinalIgnoreCase.GetHashCode(s) : s.GetHashCode();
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
