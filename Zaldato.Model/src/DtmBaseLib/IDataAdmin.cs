/*
 * Declares a COM interface, bound through IUnknown, with three parameterless void calls.
 */
using System;
using System.Runtime.InteropServices;

namespace DtmBaseLib
{
    /// <summary>
    /// Methods bind by vtable slot, so their declared order must match the COM interface's order.
    /// </summary>
    [ComImport, Guid("54ADBCDF-1107-4E86-BAE3-DB183DA9FA5A"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), TypeIdentifier]
    public interface IDataAdmin
    {
        void Commit();
        void Revert();
        void IsValid();
    }
}
