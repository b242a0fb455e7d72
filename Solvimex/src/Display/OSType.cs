using System;

namespace Solvimex.Display
{
    /// <summary>
    /// 操作を行っているOSがなんであるかを示す
    /// </summary>
    [Flags]
    public enum OSType
    {
        /// <summary>
        /// 不明
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// Windows XPである
        /// </summary>
        XP = 0x1,
        /// <summary>
        /// Windows Vistaである
        /// </summary>
        Vista = 0x2,
        /// <summary>
        /// Windows 7である
        /// </summary>
        Win7 = 0x4
    }
}
