namespace Solvimex.Display
{
    /// <summary>
    /// ハードウェアから出力される走査線の書き方を表現する
    /// </summary>
    public enum ScanlineOrdering : int
    {
        /// <summary>
        /// 走査線方式がProgressive
        /// </summary>
        Progressive = 1,
        /// <summary>
        /// 走査線方式がInterlaced
        /// </summary>
        Interlaced_UpperFieldFirst = 2,
        /// <summary>
        /// 走査線方式がInterlaced
        /// </summary>
        Interlaced = 2,
        /// <summary>
        /// 走査線方法がInterlaced_LowerFieldFirst
        /// </summary>
        Interlaced_LowerFieldFirst = 3,
        /// <summary>
        /// 走査線方法がUnknown
        /// </summary>
        Unknown = 0
    }
}
