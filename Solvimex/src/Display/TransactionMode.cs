namespace Solvimex.Display
{
    /// <summary>
    /// WinAPI の Transaction ノード内で、どのような状態かを表現する
    /// </summary>
    /// <remarks>
    /// MSDN document.
    /// </remarks>
    public enum TransactionMode : int
    {
        /// <summary>
        /// ロールバックできるように、ノード内で記録動作を開始する
        /// </summary>
        Start = 0x00,
        /// <summary>
        /// 記録を完了し、削除を進めるのに順次契約範囲を完了する
        /// </summary>
        Stop = 0x01
    }
}
