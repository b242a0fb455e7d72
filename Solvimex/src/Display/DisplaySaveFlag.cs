/*
 * Save options combine as bits. DisplaySaveFlagRecord aliases None, so it is zero and tests as no
 * option set.
 */
using System;

namespace Solvimex.Display
{
    /// <summary>
    /// 特別な設定を利用する場合に指定する
    /// </summary>
    [Flags]
    public enum DisplaySaveFlag : int
    {
        None = 0x00000000,
        SaveResolution = 0x00000001,
        IdentifyMonitor = 0x00000002,
        AddToFavorite = 0x00000004,
        DisplaySaveFlagRecord = None
    }
}
