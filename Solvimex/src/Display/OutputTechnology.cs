namespace Solvimex.Display
{
    /// <summary>
    /// 出力方式を表す。NVIDIAはAnalog専用なのでAnalog以外Unknownであるため、
    /// AMD/IntelはリジスタからBIOSが展開できないためWindowsAPIから取得するが、
    /// 1～3およびdigitalに関してはAnalogを返すだけで識別不能なため。
    /// 
    /// Glossary
    /// ・TMDS - Transition Minimized Differential Signaling
    /// ・LVDS - Low Voltage Differential Signaling
    /// ・FPD-LINK, FLAT PANEL Display Interface Link
    /// </summary>
    public enum OutputTechnology : int
    {
        /// <summary>
        /// 不明
        /// </summary>
        Unknown = -1,
        /// <summary>
        /// HD15コネクタ
        /// </summary>
        HD15 = 0,
        /// <summary>
        /// Sコネクタ
        /// </summary>
        SVIDEO = 1,
        /// <summary>
        /// コンポジットコネクタ
        /// </summary>
        COMPOSITE_VIDEO = 2,
        /// <summary>
        /// コンポーネント
        /// </summary>
        COMPONENT_VIDEO = 3,
        /// <summary>
        /// TMDS
        /// </summary>
        DVI = 4,
        /// <summary>
        /// HDMI
        /// </summary>
        HDMI = 5,
        /// <summary>
        /// FPD-LINK
        /// </summary>
        LVDS = 6,
        /// <summary>
        /// 不明
        /// </summary>
        D_JPN = 8,
        /// <summary>
        /// 不明
        /// </summary>
        SDI = 9,
        /// <summary>
        /// DisplayPort
        /// </summary>
        DISPLAYPORT_EXTERNAL = 10,
        /// <summary>
        /// Internal Display Port（AMD)
        /// </summary>
        DISPLAYPORT_EMBEDDED = 11,
        /// <summary>
        /// UDI External（Intel)
        /// </summary>
        UDI_EXTERNAL = 12,
        /// <summary>
        /// UDI Internal（Intel)
        /// </summary>
        UDI_EMBEDDED = 13,
        /// <summary>
        /// デジタルビデオサポートドングル(TV)
        /// </summary>
        SDTVDONGLE = 14,
        /// <summary>
        /// Internal Panel
        /// </summary>
        INTERNAL = unchecked((int)0x80000000)
    }
}
