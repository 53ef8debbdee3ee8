/*
 * Converts any value to a member of enum T through its string form.
 */
using System;
using Zaldato.TopologyEditor.Interface;

namespace Zaldato.TopologyEditor.PNIO.UI
{
    public class TopoEditHelper
    {
        public static T ConvertEnum<T>(object o)
        {
            // Parse here is case-sensitive, and a null o throws before any parsing.
            return (T)Enum.Parse(typeof(T), o.ToString());
        }
    }
}
