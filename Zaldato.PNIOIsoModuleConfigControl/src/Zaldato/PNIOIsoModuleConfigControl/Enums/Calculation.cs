/*
 * Two exclusive ways a value can be determined, displayed through a localizing type converter.
 * Automatic is 0, so it is the default.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using Zaldato.GatewayDtm.ConfigurationControl.Metadata;

namespace Zaldato.PNIOIsoModuleConfigControl.Enums
{
    /// <summary>
    /// The members are exclusive choices, so the Flags warning is suppressed rather than the
    /// attribute added.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1027:MarkEnumsWithFlags", Justification = "Will not be used as Flags")]
    [TypeConverter(typeof(LocalizedEnumConverter))]
    public enum Calculation
    {
        Automatic = 0,
        Manuel = 1
    }

}
