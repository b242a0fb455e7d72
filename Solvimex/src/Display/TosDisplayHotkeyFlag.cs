using System;

namespace Solvimex.Display
{
    /// <summary>
    /// 新世代BIOSで利用可能なHotkeyFlag定義
    /// </summary>
    [Flags]
    public enum TosDisplayHotkeyFlag : int
    {
        /// <summary>
        /// Hotkeyを取り込まない
        /// </summary>
        Hotkey_Disabled = 0x01,
        /// <summary>
        /// Hotkeyを取り込む
        /// </summary>
        Hotkey_Enabled = 0x00,
        /// <summary>
        /// ユーザーの映像表示機能を処理する(Alt+E)
        /// </summary>
        MV_Enabled = 0x02,
        /// <summary>
        /// 10がCP処理(CCC)を処理(NIDIA/ATi)
        /// </summary>
        CP_Enabled = 0x04,
        /// <summary>
        /// ミラーモードでのユーザー設定の信号が入力されている(DVI)(Alt+F)
        /// </summary>
        DVI_Connected = 0x08,
        /// <summary>
        /// ミラーモードでのユーザー設定の信号が入力されている(HDMI)
        /// </summary>
        HDMI_Connected = 0x10,
        /// <summary>
        /// ミラーモードでのユーザー設定の信号が入力されている(DP)
        /// </summary>
        DP_Connected = 0x20,
        /// <summary>
        /// ミラーモードでのユーザー設定の信号が入力されている(HDMI2)
        /// </summary>
        HDMI2_Connected = 0x40,
        /// <summary>
        /// ミラーモードでのユーザー設定の信号が入力されている(DP2)
        /// </summary>
        DP2_Connected = 0x80,
        /// <summary>
        /// CPU Graphic Diveceを0 - 1 に変更する
        /// </summary>
        SecondLCD_Support = 0x1000,
        /// <summary>
        /// 外部ディスプレイが有効の場合（LCD)。有効でない場合は 0 (Reference BIOS)
        /// </summary>
        SecondLCD_MM_Select = 0x2000
    }
}
