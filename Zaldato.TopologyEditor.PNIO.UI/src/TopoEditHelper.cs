using System;
using Zaldato.TopologyEditor.Interface;

namespace Zaldato.TopologyEditor.PNIO.UI
{
    public class TopoEditHelper
    {
        public static T ConverEnum<T>(object o)
        {
            // Throws if o is null or its text names no member of T.
            T type = (T)Enum.Parse(typeof(T), o.ToString());
            return type;
        }
    }
}
