/*
 * Exposes current error text and an error flag, and one event announcing changes to them.
 */
using System;

namespace Zaldato.PNIOIsoModuleConfigControl.Interfaces
{
    public interface IErrorInformation
    {
        event EventHandler ErrorChanged;
        string GetError { get; }
        bool HasErrors { get; }
    }
}
