using System;

namespace Solvimex.Display
{
    /// <summary>
    /// グラフィック ドライバーのモデルの種類
    /// </summary>
    /// <remarks>
    /// MSDN document.
    /// </remarks>
    [Flags]
    internal enum DriverType : int
    {
        /// <summary>
        /// 不明
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// Windows XP ディスプレイ ドライバー モデル (XPDM)
        /// </summary>
        XPDM = 1,
        /// <summary>
        /// Windows Vista ディスプレイ ドライバー モデル (WDDM) 1.0
        /// </summary>
        WDDM_1_0 = 2,
        /// <summary>
        /// Windows Vista ディスプレイ ドライバー モデル (WDDM) 1.1 プレリリース
        /// </summary>
        WDDM_1_1_PRERELEASE = 4,
        /// <summary>
        /// Windows 7 ディスプレイ ドライバー モデル (WDDM) 1.1
        /// </summary>
        WDDM_1_1 = 8
    }
}
