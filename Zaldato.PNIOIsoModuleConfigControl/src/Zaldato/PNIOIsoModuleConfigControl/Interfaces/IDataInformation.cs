/*
 * Adds an event raised when the isochronous setting changes to error reporting.
 */
using System;

namespace Zaldato.PNIOIsoModuleConfigControl.Interfaces
{
    public interface IDataInformation : IErrorInformation
    {
        event EventHandler IsochronousChanged;
    }
}
