/*
 * Copies output-connector alias settings from a full path list onto the matching paths of another
 * item, and drops the conversion delegate when managed resources are released.
 */
using Solvimex.Display.Type;

namespace Solvimex.Display.Control {
  internal partial class ItemConversion {

    /// <summary>
    /// item の各パスに、all の中で同じアダプターとターゲット ID を持つパスの別名を写す。
    /// 現在の表示パスに、全パス一覧でワークアラウンドが付けた名前を持たせる。
    /// </summary>
    internal void ConvertByMapping(ref DisplayItem item, DisplayItem all) {
      for (int i = 0; i < item.Count; i++) {
        DisplayPathInfo path = item[i];
        foreach (DisplayPathInfo reference in all) {
          if (reference.AdapterDevicePath == path.AdapterDevicePath && reference.TargetID == path.TargetID) {
            path.OutputConnectorAlias = reference.OutputConnectorAlias;
            path.IsUseOutputConnectorAlias = reference.IsUseOutputConnectorAlias;
            // The changed path is written back into slot i; only the first match in all is used,
            // and paths without a match keep their values.
            item.SetAt(i, path);
            break;
          }
        }
      }
    }

    private void DisposeManagedResource() {
      this.ConversionDelegate = null;
    }
  }
}
