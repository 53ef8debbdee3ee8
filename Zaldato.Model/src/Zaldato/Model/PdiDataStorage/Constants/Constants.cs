namespace Zaldato.Model.PdiDataStorage.Constants
{
  using System;
  using System.Diagnostics.CodeAnalysis;

  /// <summary>
  /// Commit flags.
  /// </summary>
  /// <remarks>
  /// Values are from Microsoft STGC (IStorage Commit).
  /// </remarks>
  public enum TagSTGC : uint
  {
    /// <summary>
    /// STGC_DEFAULT.
    /// </summary>
    STGC_DEFAULT = 0,

    /// <summary>
    /// STGC_OVERWRITE.
    /// </summary>
    STGC_OVERWRITE = 1,

    /// <summary>
    /// STGC_ONLYIFCURRENT.
    /// </summary>
    STGC_ONLYIFCURRENT = 2,

    /// <summary>
    /// STGC_DANGEROUSLYCOMMITMERELYTODISKCACHE.
    /// </summary>
    STGC_DANGEROUSLYCOMMITMERELYTODISKCACHE = 4,

    /// <summary>
    /// STGC_CONSOLIDATE.
    /// </summary>
    STGC_CONSOLIDATE = 8
  }

  /// <summary>
  /// Enum for Device Property Ids.
  /// </summary>
  public enum PropertyId : uint
  {
    /// <summary>
    /// The id for the PDI reference associated with that device.
    /// </summary>
    pdiReferenceId = 6100, 

    /// <summary>
    /// The id for the input bit offset.
    /// </summary>
    moduleInBitOffset,
    
    /// <summary>
    /// The id for the output bit offset.
    /// </summary>
    moduleOutBitOffset,
    
    /// <summary>
    /// The id for the signal bit offset.
    /// </summary>
    signalBitOffset
  }
}
