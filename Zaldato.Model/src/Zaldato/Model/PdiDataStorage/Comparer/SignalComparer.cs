using System.Collections.Generic;
using System.Linq;

using Zaldato.XML.ProcessData;
using Zaldato.Model.PdiDataStorage.Constants;

namespace Zaldato.Model.PdiDataStorage.Comparer
{
    /// <summary>
    /// Treats signals as equal when their property 6100 values match, so sets and LINQ set
    /// operators dedupe by that tag.
    /// </summary>
    public class SignalComparer : IEqualityComparer<Signal>
    {
        public bool Equals(Signal left, Signal right)
        {
            //key for equality is systemTag!!
            Zaldato.XML.ProcessData.Property propL = left.Property.Where(prop => prop.id == (uint)PropertyId.pdiReferenceId).FirstOrDefault();
            Zaldato.XML.ProcessData.Property propR = right.Property.Where(prop => prop.id == (uint)PropertyId.pdiReferenceId).FirstOrDefault();
            // Two signals both lacking property 6100 are compared as signals (by systemTag), as GetHashCode hashes them.
            if(null == propR && null == propL)
                return left.Equals(right);
            if(null != propL && null != propR)
            {
                // Uses == on value, so this is a value comparison only if value is a string or
                // other type with overloaded equality.
                if(propL.value == propR.value)
                    return true;
                else
                    return false;
            }
            return false;
        }

        public int GetHashCode(Signal signal)
        {
            // Must hash the same field Equals compares, or equal signals land in different
            // buckets.
            if(null != signal.Property.Where(prop => prop.id == (uint)PropertyId.pdiReferenceId).FirstOrDefault())
            {
                // must be equal!!
                return signal.Property.Where(prop => prop.id == (uint)PropertyId.pdiReferenceId).FirstOrDefault().value.GetHashCode();
            }
            // if there is no system tag property, do a normal compare.
            return signal.GetHashCode();
        }
    }
}
