/*
 * Describes one display path as a value type: source and target mode data, the target device name,
 * source and target IDs, connector, rotation, scaling, scan-line order and refresh rate. The
 * effective connector comes from GetOutputConnector, which returns OutputConnectorAlias instead of
 * OutputConnector when IsUseOutputConnectorAlias is set. The comparers and OutputConnectorName use
 * this effective value. Because this is a struct, a path read from a list is a copy, and changes
 * reach the list only when the copy is stored back.
 */
using System;
namespace Solvimex.Display.Type
{
    /// <summary>
    /// 出力コネクタ、ビデオソース、解像度、リフレッシュレートをパックする。
    /// </summary>
    public struct DisplayPathInfo
    {
        /// <summary>
        /// ビデオソースモード情報。
        /// </summary>
        public SourceModeInfo SourceMode;
        /// <summary>
        /// ディスプレイモード情報。
        /// </summary>
        public TargetModeInfo TargetMode;
        /// <summary>
        /// ディスプレイ名。
        /// </summary>
        public TargetDeviceName TargetDevice;
        /// <summary>
        /// 接続状態フラグ。
        /// </summary>
        private bool isTargetAvailable;
        /// <summary>
        /// 接続状態フラグ。
        /// </summary>
        public bool IsTargetAvailable {
            // A plain flag; CalculateTopologyId does not consult it when choosing between Single
            // and Single_External.
            get {
                return this.isTargetAvailable;
            }
            set {
                this.isTargetAvailable = value;
            }
        }
        /// <summary>
        /// 保持している文字列をクリアする。
        /// </summary>
        public void ClearReference() {
            // Sets both strings to empty rather than null. On a copy taken from a list, it changes
            // only that copy.
            this.OutputConnectorDisplayName = String.Empty;
            this.adapterDevicePath = String.Empty;
        }
        /// <summary>
        /// アダプターデバイスのパス。
        /// </summary>
        private String adapterDevicePath;
        /// <summary>
        /// アダプターデバイスのパス。
        /// </summary>
        public String AdapterDevicePath {
            get {
                // A default-initialized path holds null here and reports an empty string, so the
                // comparers treat it as the same adapter as a path set to empty.
                String ret = "";
                if (this.adapterDevicePath != null) {
                    ret = String.Copy(this.adapterDevicePath);
                }
                return ret;
            }
            set {
                // A null value is ignored, leaving the previous path.
                if (value != null) {
                    this.adapterDevicePath = String.Empty;
                    this.adapterDevicePath = String.Copy(value);
                }
            }
        }
        /// <summary>
        /// 出力コネクタの名称を返す。
        /// OutputConnectorDisplayName を返す。
        /// </summary>
        public String OutputConnectorName {
            get {
                String ret;
                // A non-empty display name wins. A null or empty one falls back to the standard
                // string for the effective connector, alias included.
                if (OutputConnectorDisplayName != null && OutputConnectorDisplayName.Length > 0) {
                    // 出力コネクタ名称は、文字列情報があればそれを利用する。
                    ret = OutputConnectorDisplayName;
                } else {
                    // 文字列情報がなければ、定義された文字列を利用する。
                    OutputTechnology tech = this.GetOutputConnector();
                    ret = OutputType.GetOutputTypeString(tech);
                }
                return ret;
            }
        }

        /// <summary>
        /// 出力コネクタを返す。
        /// </summary>
        /// <returns></returns>
        public OutputTechnology GetOutputConnector() {
            OutputTechnology ret;
            // The alias flag only switches which stored connector is reported; OutputConnector
            // keeps its own value either way.
            if (this.IsUseOutputConnectorAlias) {
                ret = this.OutputConnectorAlias;
            } else {
                ret = this.OutputConnector;
            }
            return ret;
        }

        /// <summary>
        /// 出力コネクタ。
        /// </summary>
        private OutputTechnology outputConnector;
        /// <summary>
        /// 出力コネクタ。
        /// </summary>
        public OutputTechnology OutputConnector {
            get {
                return this.outputConnector;
            }
            set {
                this.outputConnector = value;
            }
        }
        /// <summary>
        /// エイリアス。
        /// </summary>
        private OutputTechnology outputConnectorAlias;
        /// <summary>
        /// エイリアス。
        /// </summary>
        public OutputTechnology OutputConnectorAlias {
            get {
                return this.outputConnectorAlias;
            }
            set {
                this.outputConnectorAlias = value;
            }
        }
        /// <summary>
        /// エイリアス利用フラグ。
        /// </summary>
        private bool isUseOutputConnectorAlias;
        /// <summary>
        /// エイリアス利用フラグ。
        /// </summary>
        public bool IsUseOutputConnectorAlias {
            get {
                return this.isUseOutputConnectorAlias;
            }
            set {
                this.isUseOutputConnectorAlias = value;
            }
        }
        /// <summary>
        /// 出力コネクタ名称。
        /// </summary>
        private String outputConnectorName;
        /// <summary>
        /// 出力コネクタ名称。
        /// </summary>
        public String OutputConnectorDisplayName {
            get {
                return this.outputConnectorName;
            }
            set {
                this.outputConnectorName = value;
            }
        }
        /// <summary>
        /// 描画回転方向。
        /// </summary>
        private Rotation renderingRotation;
        /// <summary>
        /// 描画回転方向。
        /// </summary>
        public Rotation Rotation {
            get {
                return this.renderingRotation;
            }
            set {
                this.renderingRotation = value;
            }
        }
        /// <summary>
        /// 拡大方法。
        /// </summary>
        private ScalingType scaling;
        /// <summary>
        /// 拡大方法。
        /// </summary>
        public ScalingType Scaling {
            get {
                return this.scaling;
            }
            set {
                this.scaling = value;
            }
        }
        /// <summary>
        /// スキャンラインの描画方法。
        /// </summary>
        private ScanlineOrdering scanLineOrdering;
        /// <summary>
        /// スキャンラインの描画方法。
        /// </summary>
        public ScanlineOrdering ScanLineOrdering {
            get {
                return this.scanLineOrdering;
            }
            set {
                this.scanLineOrdering = value;
            }
        }
        /// <summary>
        /// リフレッシュレート。
        /// </summary>
        private Rational refreshRate;
        /// <summary>
        /// リフレッシュレート。
        /// </summary>
        public Rational RefreshRate {
            get {
                return this.refreshRate;
            }
            set {
                this.refreshRate = value;
            }
        }
        /// <summary>
        /// ビデオソース。
        /// </summary>
        private uint sourceID;
        /// <summary>
        /// ビデオソース。
        /// </summary>
        public uint SourceID {
            // Paths sharing one SourceID show the same source. CalculateTopologyId classes two or
            // more paths as Clone when all their SourceIDs are 0, and as Extend when any is
            // nonzero.
            get {
                return this.sourceID;
            }
            set {
                this.sourceID = value;
            }
        }
        /// <summary>
        /// 出力コネクタ。
        /// </summary>
        private uint targetID;
        /// <summary>
        /// 出力コネクタ。
        /// </summary>
        public uint TargetID {
            // Breaks ties in every comparer, in the direction set when that comparer is
            // constructed.
            get {
                return this.targetID;
            }
            set {
                this.targetID = value;
            }
        }

        /// <summary>
        /// 現状確認用の文字列を返す。
        /// </summary>
        /// <returns></returns>
        public override String ToString() {
            // Prints TargetID in hexadecimal and uses the raw OutputConnector, not the alias.
            // SourceID 1 and TargetID 255 give " s=1 t=FF / " followed by the connector and
            // rotation strings.
            return String.Format(" s={0} t={1:X} / {2} {3}", this.SourceID, this.TargetID, OutputType.GetOutputTypeString(this.OutputConnector), OutputType.GetRotationString(this.Rotation));
        }
    }
}
