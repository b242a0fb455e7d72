namespace Solvimex.Display
{
    /// <summary>
    /// デバイスの画像表示倍率の方式
    /// </summary>
    public enum ScalingType : int
    {
        /// <summary>
        /// 不明
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// 等倍
        /// </summary>
        Identity = 1,
        /// <summary>
        /// 列挙される最大の解像度での中心化
        /// </summary>
        Centered = 2,
        /// <summary>
        /// 解像度に合わせて引き延ばす
        /// </summary>
        Stretched = 3,
        /// <summary>
        /// 縦横比を保ったまま PRIMARY スクリーンの解像度に合わせている
        /// </summary>
        AspectRatioCenterdMax = 4,
        /// <summary>
        /// 任意の倍率
        /// </summary>
        Custom = 5,
        /// <summary>
        /// 表示可能な中央最大
        /// </summary>
        Preferred = 0x80
    }
}
