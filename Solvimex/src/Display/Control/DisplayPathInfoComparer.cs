/*
 * Orders display paths for sorting a DisplayItem's path list. Each comparer returns 0 for two
 * paths whose AdapterDevicePath strings differ, so only paths on the same adapter are put in
 * order. DisplayPathInfoComparer ranks paths by connector priority from OutputOrder, highest
 * first. DisplayPathInfoComparerForClone ranks by SourceID first and then by connector priority.
 * DisplayPathInfoComparerForTargetID ranks by TargetID alone. Any remaining tie is broken by
 * TargetID in the direction chosen at construction, and connector priority is read through
 * GetOutputConnector, so an alias set on a path takes effect.
 */
using System;
using System.Collections.Generic;
using Solvimex.Display.Type;

namespace Solvimex.Display.Control {
  internal class DisplayPathInfoComparer : IComparer<DisplayPathInfo> {
    /// <summary>
    /// These are the results returned when x has the smaller or the larger TargetID. The
    /// constructor sets them to -1 and 1 for ascending order, or swaps them for descending.
    /// </summary>
    private int left = 0;
    private int right = 0;
    public DisplayPathInfoComparer(bool isTargetIdAsc) {
      if (isTargetIdAsc) {
        this.left = -1;
        this.right = 1;
      } else {
        this.left = 1;
        this.right = -1;
      }
    }
    #region IComparer<DisplayPathInfo> メンバ

    /// <summary>
    /// Higher priority sorts first: for DVI (8) against HDMI (7), xOutputOrder is greater, so the
    /// result is -1 and the DVI path comes first. Equal priority falls to TargetID; with ascending
    /// order, TargetIDs 3 and 5 return left, which is -1.
    /// </summary>
    public virtual int Compare(DisplayPathInfo x, DisplayPathInfo y) {
      int ret;
      // This is a string comparison by value. AdapterDevicePath never returns null, so a path
      // holding null and one holding an empty string count as the same adapter.
      if (x.AdapterDevicePath != y.AdapterDevicePath)
      {
        ret = 0;
      }
      else {
        int xOutputOrder = DisplayPathInfoComparer.OutputOrder(x.GetOutputConnector());
        int yOutputOrder = DisplayPathInfoComparer.OutputOrder(y.GetOutputConnector());
        if (xOutputOrder == yOutputOrder) {
          if (x.TargetID < y.TargetID) {
            ret = this.left;
          } else if (x.TargetID > y.TargetID) {
            ret = this.right;
          } else {
            ret = 0;
          }
        } else {
          if (xOutputOrder > yOutputOrder) {
            ret = -1;
          } else {
            ret = 1;
          }
        }
      }
      return ret;
    }

    #endregion

    /// <summary>
    /// 出力コネクタの優先度を返す。値が大きいほど優先度が高い。
    /// </summary>
    /// <param name="v"></param>
    /// <returns></returns>
    public static int OutputOrder(OutputTechnology v) {
      // Any connector value not listed below keeps 0 and ranks below COMPOSITE_VIDEO.
      int result = 0;
      switch (v) {
        case OutputTechnology.INTERNAL:
          result = 12;
          break;
        case OutputTechnology.LVDS:
          result = 11;
          break;
        case OutputTechnology.DISPLAYPORT_EXTERNAL:
          result = 10;
          break;
        case OutputTechnology.DISPLAYPORT_EMBEDDED:
          result = 9;
          break;
        case OutputTechnology.DVI:
          result = 8;
          break;
        case OutputTechnology.HDMI:
          result = 7;
          break;
        case OutputTechnology.HD15:
          result = 6;
          break;
        case OutputTechnology.SDTVDONGLE:
          result = 5;
          break;
        case OutputTechnology.D_JPN:
          result = 4;
          break;
        case OutputTechnology.COMPONENT_VIDEO:
          result = 3;
          break;
        case OutputTechnology.SVIDEO:
          result = 2;
          break;
        case OutputTechnology.COMPOSITE_VIDEO:
          result = 1;
          break;
      }
      return result;
    }

  }

  /// <summary>
  /// 拡張表示(Extend Mode)の場合に、SourceIDが小さい方が先に表示されるようにソートを行う。
  /// 複製表示(Clone mode)の場合、出力コネクタの優先度が大きいものが先に表示されるようにソートを行う。
  /// </summary>
  internal class DisplayPathInfoComparerForClone : IComparer<DisplayPathInfo> {
    private int left = 0;
    private int right = 0;

    public DisplayPathInfoComparerForClone(bool isTargetIdAsc) {
      if (isTargetIdAsc) {
        this.left = -1;
        this.right = 1;
      } else {
        this.left = 1;
        this.right = -1;
      }
    }

    #region IComparer<DisplayPathInfo> メンバ

    /// <summary>
    /// 拡張表示(Extend Mode)の場合に、SourceIDが小さい方が先に表示されるようにソートを行う。
    /// 複製表示(Clone mode)の場合、出力コネクタの優先度が大きいものが先に表示されるようにソートを行う。
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <returns></returns>
    public virtual int Compare(DisplayPathInfo x, DisplayPathInfo y) {
      int ret;
      if (x.AdapterDevicePath != y.AdapterDevicePath)
      {
        ret = 0;
      }
      else {
        // Within one adapter, ascending SourceID comes first whatever the mode named above. When
        // SourceIDs are equal, as for all paths in a topology that CalculateTopologyId classes as
        // Clone, connector priority and then TargetID decide.
        int xSourceId = (int)x.SourceID;
        int ySourceId = (int)y.SourceID;
        if (xSourceId > ySourceId) {
          ret = 1;
        } else if (xSourceId < ySourceId) {
          ret = -1;
        } else {
          int xOutputOrder = DisplayPathInfoComparer.OutputOrder(x.GetOutputConnector());
          int yOutputOrder = DisplayPathInfoComparer.OutputOrder(y.GetOutputConnector());
          if (xOutputOrder == yOutputOrder) {
            if (x.TargetID < y.TargetID) {
              ret = this.left;
            } else if (x.TargetID > y.TargetID) {
              ret = this.right;
            } else {
              ret = 0;
            }
          } else {
            // A path on an INTERNAL connector goes first whenever the priorities differ; all other
            // pairs use OutputOrder, higher first.
            if (x.GetOutputConnector() == OutputTechnology.INTERNAL) {
              ret = -1;
            } else if (y.GetOutputConnector() == OutputTechnology.INTERNAL) {
              ret = 1;
            } else if (xOutputOrder > yOutputOrder) {
              ret = -1;
            } else {
              ret = 1;
            }
          }
        }
      }
      return ret;
    }

    #endregion
  }

  /// <summary>
  /// Solvimex.Display.Type.DisplayPathInfo.TargetID でソートするためのクラス。
  /// </summary>
  internal class DisplayPathInfoComparerForTargetID : IComparer<DisplayPathInfo> {
    private int left = 0;
    private int right = 0;

    public DisplayPathInfoComparerForTargetID(bool isTargetIdAsc) {
      if (isTargetIdAsc) {
        this.left = -1;
        this.right = 1;
      } else {
        this.left = 1;
        this.right = -1;
      }
    }

    #region IComparer<DisplayPathInfo> メンバ

    /// <summary>
    /// Within one adapter the order rests on TargetID alone, so paths with the same TargetID return
    /// 0 whatever their connector or source.
    /// </summary>
    public virtual int Compare(DisplayPathInfo x, DisplayPathInfo y) {
      int ret;
      if (x.AdapterDevicePath != y.AdapterDevicePath)
      {
        ret = 0;
      }
      else {
        if (x.TargetID < y.TargetID) {
          ret = this.left;
        } else if (x.TargetID > y.TargetID) {
          ret = this.right;
        } else {
          ret = 0;
        }
      }
      return ret;
    }

    #endregion
  }
}
