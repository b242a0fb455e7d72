/*
 * Get flags sit in bits 0–1 and set flags in bits 4–5, so any of them may be OR-combined.
 */
using System;

namespace Solvimex.Display
{
    /// <summary>
    /// 特別な設定を利用する場合に指定する
    /// </summary>
    [Flags]
    public enum DisplayProcFlag : int
    {
        None = 0x00000000,
        GetDevice = 0x00000001,
        GetResolution = 0x00000002,
        SetDevice = 0x00000010,
        SetResolution = 0x00000020
    }
}
