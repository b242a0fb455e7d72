/*
 * Holds one display arrangement: an editable list of DisplayPathInfo values together with preset
 * key and name strings, a topology, an operation mode and a set of flags. The list members forward
 * to a private List, so callers can add, reorder and sort paths, for instance with the comparers
 * from the Control namespace. After that, CalculateTopologyId derives TopologyId from the
 * resulting paths. Key and Name never return null and ignore null input. Dispose drops the list
 * and the strings, after which the list members fail because the backing list is null.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Solvimex.Display.Type
{
    public class DisplayItem : IList<DisplayPathInfo>, IDisposable {
    /// <summary>
    /// 鍵情報を返す。
    /// </summary>
    private String key {
      get {
        return this.keyvalue;
      }
      set {
        this.keyvalue = value;
      }
    }
        private String keyvalue;
        /// <summary>
        /// 名称情報を返す。
        /// </summary>
        private String name {
            get {
                return this.namevalue;
            }
            set {
                this.namevalue = value;
            }
        }
        private String namevalue;
        /// <summary>
        /// トポロジー情報
        /// トポロジー情報は以下で決定する。
        ///     ・画面がゼロ、または唯一つの画面が内部ディスプレイ=>TopologySingle
        ///     ・唯一つの画面が内部ディスプレイ以外=>TopologySingle_External
        ///     ・複数の画面のSourceIDがすべて0=>TopologyClone
        ///     ・複数の画面でSourceIDが1以上を含む=>TopologyExtend
        /// </summary>
        public Topology TopologyId {
            // Changes only by assignment. It stays Unknown from the default constructor until
            // CalculateTopologyId or a caller sets it, and adding or removing paths does not
            // update it.
            get {
                return this.topologyId;
            }
            set {
                this.topologyId = value;
            }
        }
        private Topology topologyId;
        /// <summary>
        /// モード情報を返す。
        /// </summary>
        public OperationModeFlag OperationMode {
            get {
                return this.operationMode;
            }
            set {
                this.operationMode = value;
            }
        }
        private OperationModeFlag operationMode;
        /// <summary>
        /// 源発生情報。
        /// </summary>
        public String[] Generator {
            get {
                return this.generator;
            }
            set {
                this.generator = value;
            }
        }
        private String[] generator;
        /// <summary>
        /// ソースの解像度か。
        /// </summary>
        public bool IsSourceResolution {
            get {
                return this.isSourceResolution;
            }
            set {
                this.isSourceResolution = value;
            }
        }
        private bool isSourceResolution;
        /// <summary>
        /// ターゲットがモニタか。
        /// </summary>
        public bool IsTargetMonitor {
            get {
                return this.isTargetMonitor;
            }
            set {
                this.isTargetMonitor = value;
            }
        }
        private bool isTargetMonitor;
        /// <summary>
        /// 表示対象か
        /// </summary>
        public bool IsShown {
            get {
                return this.isShown;
            }
            set {
                this.isShown = value;
            }
        }
        private bool isShown;
        /// <summary>
        /// 選択可能か。
        /// </summary>
        public bool IsSelectable {
            get {
                return this.isSelectable;
            }
            set {
                this.isSelectable = value;
            }
        }
        private bool isSelectable;
        /// <summary>
        /// 選択状態か。
        /// </summary>
        public bool IsSelected {
            get {
                return this.isSelected;
            }
            set {
                this.isSelected = value;
            }
        }
        private bool isSelected;
        /// <summary>
        /// 大きいデスクトップか。
        /// </summary>
        public bool IsLargeDesktop {
            get {
                return this.isLargeDesktop;
            }
            set {
                this.isLargeDesktop = value;
            }
        }
        private bool isLargeDesktop;
        /// <summary>
        /// DISPLAY_DEVICE 構造体を使うか。
        /// </summary>
        public bool IsUseNativeMethod {
            get {
                return this.isUseNativeMethod;
            }
            set {
                this.isUseNativeMethod = value;
            }
        }
        private bool isUseNativeMethod;
        /// <summary>
        /// 表示状態が切り替わった際に、この表示モードを選んで良いか。
        /// </summary>
        public bool IsSticky {
            get {
                return this.isSticky;
            }
            set {
                this.isSticky = value;
            }
        }
        private bool isSticky;
        /// <summary>
        /// お気に入りに登録されているか。
        /// </summary>
        public bool IsFavorite {
            get {
                return this.isFavorite;
            }
            set {
                this.isFavorite = value;
            }
        }
        private bool isFavorite;
        /// <summary>
        /// 鍵情報(具象表示ないプリセット情報)。
        /// </summary>
        public String Key {
            // Returns an empty string rather than null. The copy constructor and CopyFrom rely on
            // this when they pass the result to String.Copy.
            get {
                String ret = "";
                if (this.key != null) {
                    ret = String.Copy(this.key);
                }
                return ret;
            }
            set {
                // A null value is ignored and the previous key stays.
                if (value != null) {
                    this.key = String.Copy(value);
                }
            }
        }
        /// <summary>
        /// 名称情報（プリセット名称情報）。
        /// </summary>
        public String Name {
            // Follows the same rules as Key: an empty string for a null name, and a null
            // assignment leaves the name unchanged.
            get {
                String ret = "";
                if (this.name != null) {
                    ret = String.Copy(this.name);
                }
                return ret;
            }
            set {
                if (value != null) {
                    this.name = String.Copy(value);
                }
            }
        }
        /// <summary>
        /// コピーコンストラクタ
        /// </summary>
        /// <param name="item"></param>
        public DisplayItem(DisplayItem item) {
            // item must be non-null. Key and Name are read through the public getters, which never
            // yield null, so String.Copy never receives null here.
            this.key = String.Copy(item.Key);
            this.name = String.Copy(item.Name);
            this.IsSourceResolution = item.IsSourceResolution;
            this.IsTargetMonitor = item.IsTargetMonitor;
            this.TopologyId = item.TopologyId;
            this.IsShown = item.IsShown;
            this.IsSelectable = item.IsSelectable;
            this.IsSelected = item.IsSelected;
            this.IsLargeDesktop = item.IsLargeDesktop;
            this.IsUseNativeMethod = item.IsUseNativeMethod;
            this.IsSticky = item.IsSticky;
            this.IsFavorite = item.IsFavorite;
            // A new list is built from a snapshot array, so adding or removing paths in either
            // item leaves the other alone. Since DisplayPathInfo is a struct, the elements
            // themselves are copied by value.
            this.pathinfos = new List<DisplayPathInfo>(item.ToArray());
            this.OperationMode = item.OperationMode;
        }
        /// <summary>
        /// デフォルトコンストラクタ。
        /// </summary>
        public DisplayItem() {
            // Starts with an empty path list, empty key and name, IsShown true, TopologyId Unknown
            // and OperationMode All; every other flag is false.
            this.pathinfos = new List<DisplayPathInfo>();
            this.key = String.Empty;
            this.name = String.Empty;
            this.Generator = null;
            this.IsSourceResolution = false;
            this.IsTargetMonitor = false;
            this.IsShown = true;
            this.IsSelectable = false;
            this.IsSelected = false;
            this.IsLargeDesktop = false;
            this.IsUseNativeMethod = false;
            this.IsSticky = false;
            this.IsFavorite = false;
            this.TopologyId = Topology.Unknown;
            this.OperationMode = OperationModeFlag.All;
        }

        /// <summary>
        /// 指定したディスプレイアイテムの内容をコピーする。
        /// </summary>
        /// <param name="item"></param>
        public void CopyFrom(DisplayItem item) {
            // Overwrites this item's state with item's. The path list is replaced with a fresh one
            // rather than cleared, so a list passed in earlier through SetAll is left as it was.
            this.key = String.Copy(item.Key);
            this.name = String.Copy(item.Name);
            this.IsSourceResolution = item.IsSourceResolution;
            this.IsTargetMonitor = item.IsTargetMonitor;
            this.TopologyId = item.TopologyId;
            this.IsShown = item.IsShown;
            this.IsSelectable = item.IsSelectable;
            this.IsSelected = item.IsSelected;
            this.IsLargeDesktop = item.IsLargeDesktop;
            this.IsUseNativeMethod = item.IsUseNativeMethod;
            this.IsSticky = item.IsSticky;
            this.IsFavorite = item.IsFavorite;
            this.pathinfos = new List<DisplayPathInfo>(item.ToArray());
            this.OperationMode = item.OperationMode;
        }

        /// <summary>
        /// メンバー変数を開放する。
        /// </summary>
        private void DisposeManagedResource() {
            // Clears and then drops the path list. Because SetAll stores the caller's own list,
            // disposing also empties that caller's list. Afterwards pathinfos is null, so Count,
            // the indexer, enumeration and the other list members throw NullReferenceException,
            // while a second Dispose skips this block.
            this.key = default(String);
            this.name = default(String);
            this.Generator = null;
            if (this.pathinfos != null) {
                this.pathinfos.Clear();
                IDisposable disposable;
                if ((disposable = this.pathinfos as IDisposable) != null) {
                    disposable.Dispose();
                }
                this.pathinfos = null;
            }
        }

        /// <summary>
        /// 表示ターゲット数からTopologyId を計算して、そのプロパティにセットする
        /// </summary>
        public static void CalculateTopologyId(ref DisplayItem item) {
            // 出力ターゲット最大値を数える。
            uint maxsource = 0;
            // Scans for the largest SourceID: with SourceIDs 0 and 0 the maximum stays 0; with 0
            // and 1 it becomes 1.
            foreach (DisplayPathInfo dpi in item) {
                if (dpi.SourceID > maxsource) {
                    maxsource = dpi.SourceID;
                }
            }
            // The topology follows from the path count and that maximum. No paths gives Single.
            // One path gives Single for an INTERNAL or LVDS connector and Single_External
            // otherwise. Two or more paths with a maximum of 0 give Clone, so SourceIDs 0 and 0
            // yield Clone while 0 and 1 yield Extend.
            if (item.Count < 1) {
                // 画面がゼロ => なしとは現実状態ありえない。依って0は内部ディスプレイのみにセットする。
                item.TopologyId = Topology.Single;
            } else if (item.Count <= 1) {
                // 画面が一枚のみ => シングル
                // MacBook にID9023Hが何故か増えるため、DisplayPathInfo[0].IsTargetAvailableで判別中止。
                DisplayPathInfo dpi = item[0];
                // Reads the raw OutputConnector, so an alias set through IsUseOutputConnectorAlias
                // does not affect the topology, unlike the comparers, which use
                // GetOutputConnector.
                OutputTechnology outputTech = dpi.OutputConnector;
                if (outputTech == OutputTechnology.INTERNAL || outputTech == OutputTechnology.LVDS) {
                    // 内部ディスプレイの場合
                    item.TopologyId = Topology.Single;
                } else {
                    // 外部ディスプレイの場合
                    item.TopologyId = Topology.Single_External;
                }
            } else if (item.Count > 1 && maxsource <= 0) {
                // 画面複数でSourceIDが0のみ => 複製
                item.TopologyId = Topology.Clone;
            } else {
                // 画面複数でSourceIDが1以上を含む => 拡張
                item.TopologyId = Topology.Extend ;
            }
        }

        #region IList<...> メンバ
        /// <summary>
        /// インデックスを返す。
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public virtual DisplayPathInfo this[int index] {
            // Returns a copy of the struct, so changing a property on the result does not change
            // the stored path. To change it, assign the modified copy back through this setter or
            // through SetAt.
            get {
                return this.pathinfos[index];
            }
            set {
                this.pathinfos[index] = value;
            }
        }
        /// <summary>
        /// 指定したインデックスのディスプレイパス情報を返す。
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public DisplayPathInfo GetAt(int index) {
            // Same as the indexer getter; an index outside 0 to Count-1 throws
            // ArgumentOutOfRangeException from List.
            return this.pathinfos[index];
        }
        /// <summary>
        /// 指定したインデックスのディスプレイパス情報を更新する。
        /// </summary>
        /// <param name="index">インデックス値。</param>
        /// <param name="path">ディスプレイパス。</param>
        public void SetAt(int index, DisplayPathInfo path) {
            this.pathinfos[index] = path;
        }
        /// <summary>
        /// 指定したリストですべてを更新する。
        /// </summary>
        /// <param name="paths"></param>
        public void SetAll(List<DisplayPathInfo> paths) {
            // Stores the caller's list itself, not a copy, so later changes made through either
            // the caller's reference or this item show up in both. Passing null leaves the item
            // without a list.
            this.pathinfos = paths;
        }
        /// <summary>
        /// 指定したインデックスのディスプレイパス情報を削除する。
        /// </summary>
        /// <param name="index"></param>
        public virtual void RemoveAt(int index) {
            this.pathinfos.RemoveAt(index);
        }

        /// <summary>
        /// 指定したパスが保持するリスト内でのインデックスを返す。
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public virtual int IndexOf(DisplayPathInfo path) {
            return this.pathinfos.IndexOf(path);
        }

        /// <summary>
        /// 指定したインデックスの位置にディスプレイパス情報を挿入する。
        /// </summary>
        /// <param name="index"></param>
        /// <param name="path"></param>
        public virtual void Insert(int index, DisplayPathInfo path) {
            this.pathinfos.Insert(index, path);
        }
        /// <summary>
        /// ディスプレイパス情報を追加する。
        /// </summary>
        /// <param name="path"></param>
        public virtual void Add(DisplayPathInfo path) {
            this.pathinfos.Add(path);
        }

        /// <summary>
        /// ディスプレイパスを入れ替える。
        /// </summary>
        /// <param name="index1"></param>
        /// <param name="index2"></param>
        public virtual void Swap(int index1, int index2) {
            // Both indices must be in range; equal indices leave the list unchanged.
            DisplayPathInfo tmp = this.pathinfos[index2];
            this.pathinfos[index2] = this.pathinfos[index1];
            this.pathinfos[index1] = tmp;
        }
        /// <summary>
        /// 指定したディスプレイパスを削除する。
        /// </summary>
        /// <param name="path"></param>
        public virtual bool Remove(DisplayPathInfo path) {
            // Matches by struct value equality, so the first path equal in every field is removed.
            // Returns false when no path matches.
            return this.pathinfos.Remove(path);
        }
        /// <summary>
        /// パス数を返す。
        /// </summary>
        public virtual int Count {
            get {
                return this.pathinfos.Count;
            }
        }
        /// <summary>
        /// パスをすべてクリアする。
        /// </summary>
        public virtual void Clear() {
            this.pathinfos.Clear();
        }
        public virtual bool IsReadOnly {
            get {
                return false;
            }
        }
        /// <summary>
        /// パスを含んでいるか。
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public virtual bool Contains(DisplayPathInfo path) {
            return this.pathinfos.Contains(path);
        }
        /// <summary>
        /// 指定した配列にパスをコピーする。
        /// </summary>
        /// <param name="arr"></param>
        /// <param name="arrIndex"></param>
        public virtual void CopyTo(DisplayPathInfo[] arr, int arrIndex) {
            this.pathinfos.CopyTo(arr, arrIndex);
        }

        /// <summary>
        /// 指定したコンパレータでソートする。
        /// </summary>
        /// <param name="comparer"></param>
        public virtual void Sort(IComparer<DisplayPathInfo> comparer) {
            // List.Sort is not stable, so paths the comparer rates as equal may change their
            // relative order. This includes paths on different adapters under the comparers in the
            // Control namespace.
            this.pathinfos.Sort(comparer);
        }

        /// <summary>
        /// 既定の比較子でソートする。
        /// </summary>
        public virtual void Sort() {
            this.pathinfos.Sort();
        }
        #endregion

        /// <summary>
        /// トポロジー名称情報
        /// </summary>
        public String TopologyName {
            get {
                // Computed on each read from TopologyId, so it reflects the last value set, not
                // the current paths.
                return OutputType.GetTopologyString(this.TopologyId);
            }
        }

        #region IEnumerable<DisplayPathInfo> メンバ
        public virtual IEnumerator<DisplayPathInfo> GetEnumerator() {
            // Enumerates the backing list directly; adding or removing paths during a foreach
            // throws InvalidOperationException.
            return this.pathinfos.GetEnumerator();
        }
        public virtual IEnumerator IEnumerable_GetEnumerator() {
            return this.GetEnumerator();
        }
        /// <summary>
        /// The non-generic interface routes through the virtual IEnumerable_GetEnumerator, so a
        /// subclass that overrides GetEnumerator changes both kinds of enumeration.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator() {
            return this.IEnumerable_GetEnumerator();
        }
        public DisplayPathInfo[] ToArray() {
            // Returns a snapshot: later changes to the list do not reach the returned array.
            return this.pathinfos.ToArray();
        }
        #endregion

        /// <summary>
        /// ディスプレイパスのリスト。
        /// </summary>
        private List<DisplayPathInfo> pathinfos = null;
        /// <summary>
        /// アンマネージドリソースおよびマネージドリソースの各オブジェクトの参照を破棄する。
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing) {
            // The list and the strings are released only when disposing is true.
            if (disposing)
            {
                // 管理対象リソースを破棄
                this.DisposeManagedResource();
            }
        }

#region Implementation of IDisposable
        /// <summary>
        /// アンマネージドリソースおよびマネージドリソースの各オブジェクトの参照を破棄する。
        /// </summary>
        public void Dispose()
        {
            // このクラスのDisposeを実行
            this.Dispose(true);
            // GCにファイナライザを実行しないように依頼する
            GC.SuppressFinalize(this);
        }
#endregion

    }
}
