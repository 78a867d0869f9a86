using System;
using System.Windows.Forms;

namespace ObroVik.Installer.WiXDesigner
{
  #region Animation style

  /// <summary>
  /// MSDN reference: http://msdn2.microsoft.com/en-us/library/bb760834.aspx
  /// </summary>
  [Flags]
  internal enum BP_ANIMATIONSTYLE : int
  {
    /// <summary>
    /// Values run 0 to 3 in declared order despite the Flags attribute. Don't reorder the members
    /// or combine them as bits.
    /// </summary>
    BPAS_NONE,
    BPAS_LINEAR,
    BPAS_CUBIC,
    BPAS_SINE
  };

  #endregion

  #region Animation params

  /// <summary>
  /// MSDN reference: http://msdn2.microsoft.com/en-us/library/bb760828.aspx
  /// </summary>
  internal struct BP_ANIMATIONPARAMS
  {
    /// <summary>
    /// Four 4-byte fields in declared order give a 16-byte layout. cbSize is meant to carry that
    /// size.
    /// </summary>
    public Int32 cbSize;
    public Int32 dwFlags;
    public BP_ANIMATIONSTYLE style;
    public Int32 dwDuration;
  }

  #endregion

  #region Buffer format

  /// <summary>
  /// MSDN reference: http://msdn2.microsoft.com/en-us/library/bb760842.aspx
  /// </summary>
  internal enum BP_BUFFERFORMAT : int
  {
    /// <summary>
    /// Implicit values 0 to 3 follow declared order, so new members go last.
    /// </summary>
    BPBF_COMPATIBLEBITMAP,    // Compatible bitmap
    BPBF_DIB,                 // Device-independent bitmap
    BPBF_TOPDOWNDIB,          // Top-down device-independent bitmap
    BPBF_TOPDOWNMONODIB       // Top-down monochrome device-independent bitmap
  };
  #endregion
}
