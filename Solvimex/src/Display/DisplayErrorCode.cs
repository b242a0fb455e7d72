namespace Solvimex.Display
{
    /// <summary>
    /// 内部公開用のエラーコード
    /// </summary>
    public enum DisplayErrorCode : int
    {
        /// <summary>
        /// 正常動作
        /// </summary>
        Success = 0,
        /// <summary>
        /// エラーが処理中に発生
        /// </summary>
        Fail = 0x1,
        /// <summary>
        /// サポートしていない
        /// </summary>
        NotSupport = 0x2,
        /// <summary>
        /// 処理は完了したが呼び出し元で次の処理を必要とする
        /// </summary>
        RequireNext = 0x3
    }
}
