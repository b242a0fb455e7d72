using System;

namespace Solvimex.Display
{
    /// <summary>
    /// ディスプレイの表示方式を表現する
    /// </summary>
    public enum Topology : int
    {
        /// <summary>
        /// 表示方式が不明
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// 外部ディスプレイのみに表示する
        /// </summary>
        Single_External = 2,
        /// <summary>
        /// 単独表示
        /// </summary>
        Single = 1,
        /// <summary>
        /// 複製
        /// </summary>
        Clone = 3,
        /// <summary>
        /// 拡張表示
        /// </summary>
        Extend = 4,
        /// <summary>
        /// 画面回転
        /// </summary>
        Swap12 = 5,
        /// <summary>
        /// 並列表示
        /// </summary>
        Twin = 6,
        /// <summary>
        /// ズーム倍率
        /// </summary>
        Zoom = 7,
        /// <summary>
        /// シーン構成
        /// </summary>
        Configuration = 8,
        /// <summary>
        /// クイックお気に入り登録
        /// </summary>
        AddFavorite = 9,
        /// <summary>
        /// 表示切替ダイアログが使う名前
        /// </summary>
        TOPOLOGY_EXTERNAL = Single_External,
        TOPOLOGY_CLONE = Clone,
        TOPOLOGY_EXTEND = Extend,
        /// <summary>
        /// 表示方式を切り替える（引数無し）
        /// </summary>
        Toggle = 10
    }
}
