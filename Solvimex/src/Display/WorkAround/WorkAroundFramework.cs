using Microsoft.Win32;
using Solvimex.Display.Control;

namespace Solvimex.Display.WorkAround
{
    /// <summary>
    /// ワークアラウンドの基底クラス。対象の OS と GPU、そしてこのマシンで有効にされているかを判定する。
    /// </summary>
    internal class WorkAroundFramework
    {
        /// <summary>
        /// 動作中の OS が targetOS に、gputype が targetGPU に含まれ、ワークアラウンド indexwa が
        /// HKLM\Signature.DisplayConfigWorkaroundKey の DWORD 値 "WA_nnnn" で有効 (0 以外) のとき true。
        /// 値が無ければ無効。
        /// </summary>
        internal static bool IsTarget(OSType targetOS, GPUType targetGPU, uint indexwa, GPUType gputype)
        {
            if ((Win32Api.GetOSType() & targetOS) == 0 || (gputype & targetGPU) == 0)
            {
                return false;
            }
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(Signature.DisplayConfigWorkaroundKey))
            {
                object value = key == null ? null : key.GetValue(string.Format("WA_{0:D4}", indexwa));
                return value is int && (int)value != 0;
            }
        }

        internal static bool IsFlagged(uint value, uint flag)
        {
            return (value & flag) == flag;
        }
    }
}
