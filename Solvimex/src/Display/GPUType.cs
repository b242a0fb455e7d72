using System;

namespace Solvimex.Display
{
    /// <summary>
    /// サポートしているGPUの種類
    /// </summary>
    /// <remarks>
    /// 実質、Mask値になっており、論理演算が可能
    /// </remarks>
    [Flags]
    public enum GPUType
    {
        /// <summary>
        /// 不明
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// Microsoft provided
        /// </summary>
        Generic = 0x1,
        /// <summary>
        /// Intel provided
        /// </summary>
        Intel = 0x2,
        /// <summary>
        /// nVIDIA provided
        /// </summary>
        nVIDIA = 0x4,
        /// <summary>
        /// AMD(ATi) provided
        /// </summary>
        AMD = 0x8,
        /// <summary>
        /// nVIDIAIFプロバイダレガシー
        /// </summary>
        nVIDIALegacy = 0x10,
        /// <summary>
        /// 未検出（実在のGPUのビットと重ならない）
        /// </summary>
        GPU_MAX = 0x20
    }
}
