namespace Solvimex.BIOS
{
    /// <summary>
    /// データの格納先がECであり実質ECのアドレスそのものである
    /// </summary>
    internal enum ECAddress : byte
    {
        /// <summary>
        /// LCDの状態。0はDocker 有, 1がDocker 無
        /// </summary>
        DOCKER = 0x26
    }
}
