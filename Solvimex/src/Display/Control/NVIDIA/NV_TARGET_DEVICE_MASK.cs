using System;

namespace Solvimex.Display.Control.NVIDIA
{
    /// <summary>
    /// nVIDIAに登録されている接続機器の一覧に登録されている
    /// 機器と互換性のあるグループ分けタイプを表す
    /// </summary>
    [Flags]
    internal enum NV_TARGET_DEVICE_MASK : int
    {
        /// <summary>
        /// 不明
        /// </summary>
        NONE = 0x00000000,
        /// <summary>
        /// Analog Display Output 0
        /// </summary>
        NV_DEVMASK_CRT0 = 0x00000001,
        /// <summary>
        /// Analog Display Output 1
        /// </summary>
        NV_DEVMASK_CRT1 = 0x00000002,
        /// <summary>
        /// Analog Display Output 2
        /// </summary>
        NV_DEVMASK_CRT2 = 0x00000004,
        /// <summary>
        /// Analog Display Output 3
        /// </summary>
        NV_DEVMASK_CRT3 = 0x00000008,
        /// <summary>
        /// TV Output 0
        /// </summary>
        NV_DEVMASK_TV0 = 0x00000100,
        /// <summary>
        /// TV Output 1
        /// </summary>
        NV_DEVMASK_TV1 = 0x00000200,
        /// <summary>
        /// TV Output 2
        /// </summary>
        NV_DEVMASK_TV2 = 0x00000400,
        /// <summary>
        /// TV Output 3
        /// </summary>
        NV_DEVMASK_TV3 = 0x00000800,
        /// <summary>
        /// DFP 0
        /// </summary>
        NV_DEVMASK_DFP0 = 0x00010000,
        /// <summary>
        /// DFP 1
        /// </summary>
        NV_DEVMASK_DFP1 = 0x00020000,
        /// <summary>
        /// DFP 2
        /// </summary>
        NV_DEVMASK_DFP2 = 0x00040000,
        /// <summary>
        /// DFP 3
        /// </summary>
        NV_DEVMASK_DFP3 = 0x00080000
    }
}
