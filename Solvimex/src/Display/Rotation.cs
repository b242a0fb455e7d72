namespace Solvimex.Display
{
    /// <summary>
    /// デバイスの回転をあらわす
    /// </summary>
    public enum Rotation : int
    {
        /// <summary>
        /// 識別用に反時計回りに最大回転する表示
        /// </summary>
        Idintify = 0,
        /// <summary>
        /// 回転しない液晶モニタの向き
        /// </summary>
        Rotate0 = 1,
        /// <summary>
        /// 時計回りに90度
        /// </summary>
        Rotate90 = 2,
        /// <summary>
        /// 時計回りに180度
        /// </summary>
        Rotate180 = 3,
        /// <summary>
        /// 時計回りに270度
        /// </summary>
        Rotate270 = 4
    }
}
