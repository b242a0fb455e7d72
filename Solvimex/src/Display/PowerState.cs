using System;

namespace Solvimex.Display
{
    /// <summary>
    /// デバイスの電力状態を表す
    /// </summary>
    [Flags]
    public enum PowerState : int
    {
        /// <summary>
        /// 通常
        /// </summary>
        ON = 0,
        /// <summary>
        /// D0
        /// </summary>
        D0 = 0x00000000,
        /// <summary>
        /// スタンバイ
        /// </summary>
        D1 = 0x00000001,
        /// <summary>
        /// スリープ
        /// </summary>
        D2 = 0x00000002,
        /// <summary>
        /// シャットオフ
        /// </summary>
        D3 = 0x00000004,
        /// <summary>
        /// シャットオフ
        /// </summary>
        OFF = 0x00000004
    }
}
