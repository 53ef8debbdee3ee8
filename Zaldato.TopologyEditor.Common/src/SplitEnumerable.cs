/*
 * Yields each member of enum T whose numeric value shares a bit with the given ushort, in
 * Enum.GetValues order.
 */
using System;
using System.Collections.Generic;

namespace Zaldato.TopologyEditor.Common
{
    public static class SplitEnumerable
    {
        public static IEnumerable<T> SplitUshort<T>(ushort value)
        {
            foreach (T enumValue in Enum.GetValues(typeof(T)))
            {
                int numValue = (int)(object)enumValue;
                // With value 5, members 1 and 4 match, and a zero member never does.
                if ((numValue & value) != 0)
                {
                    yield return enumValue;
                }
            }
        }
    }
}
