/*
 * Layout settings: stacking direction, horizontal and inner alignment, child sizing, compact or
 * grid type, and column or row constraints for each type.
 */
using System;

namespace EasyLayout
{
  [Flags]
  public enum Stackings
  {
    Horizontal = 0,
    Vertical
  }

  [Flags]
  public enum HorizontalAligns
  {
    Left = 0,
    Center,
    Right
  }

  [Flags]
  public enum InnerAligns
  {
    Top = 0,
    Middle,
    Bottom
  }
  
  [Flags]
  public enum ChildrenSize
  {
    DoNothing = 0,
    SetPreferred = 0x0001,
    SetMaxFromPreferred = 0x0002,
    /// <summary>
    /// FitContainer equals 3, the same bits as SetPreferred combined with SetMaxFromPreferred, so
    /// HasFlag(FitContainer) is true only when both of those bits are set.
    /// </summary>
    FitContainer = 0x0003,
    ShrinkOnOverflow = 0x0004,
  }
  
  [Flags]
  public enum LayoutTypes
  {
    Compact = 0,
    Grid,
  }  
  
  public enum CompactConstraints
  {
    Flexible = 0,
    MaxColumnCount,
    MaxRowCount,
  }
  
  public enum GridConstraints
  {
    Flexible = 0,
    FixedColumnCount,
    FixedRowCount,
  }
}
