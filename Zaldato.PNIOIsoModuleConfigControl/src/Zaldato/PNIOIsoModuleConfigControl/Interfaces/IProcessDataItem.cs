/*
 * Read-only view of one process data entry: its display and tag strings, and a flag marking it as
 * required.
 */
using System;

namespace Zaldato.PNIOIsoModuleConfigControl.Interfaces
{
    public interface IProcessDataItem
    {
        string ImagePath { get; }

        string SystemTag { get; }

        string Tag { get; }

        string Type { get; }

        bool Required { get; }
    }
}
