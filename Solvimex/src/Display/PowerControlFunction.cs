using System;

namespace Solvimex.Display
{
    /// <summary>
    /// デバイスのパワーコントロールの機能があるか
    /// </summary>
    [Flags]
    public enum PowerControlFunction : int
    {
        /// <summary>
        /// サポートしない
        /// </summary>
        None = 0,
        /// <summary>
        /// モニタの機能 D0 - D3 をサポート
        /// </summary>
        MonitorPower = 1,
        /// <summary>
        /// FBC 機能
        /// </summary>
        FBC = 2
    }
}
