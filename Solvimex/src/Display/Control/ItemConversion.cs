/*
 * Lets a caller plug in a preprocessing step that is applied to a DisplayItem before it is handed
 * to the HotSwitch API. Convert forwards its arguments unchanged to whatever handler is stored in
 * ConversionDelegate.
 */
using System;
using Solvimex.Display.Type;
namespace Solvimex.Display.Control {
  /// <summary>
  /// メンバー変数 DisplayItem を処理する。
  /// このクラスを継承して、継承クラスをメンバー変数 DisplayItem にセットする。
  /// </summary>
  internal partial class ItemConversion : IDisposable {

    /// <summary>
    /// ConversionDelegate must be assigned first; if it is null, this call throws
    /// NullReferenceException.
    /// </summary>
    public void Convert(GPUType gputype, ref DisplayItem item, uint capableflag, uint hotkeyflag) {
      this.ConversionDelegate(gputype, ref item, capableflag, hotkeyflag);
    }

    public delegate void ConversionDelegateHandler(GPUType gputype, ref DisplayItem item, uint capableflag, uint hotkeyflag);

    /// <summary>
    /// HotSwitch API への引き渡し用データに前処理をするデリゲート。
    /// </summary>
    public ItemConversion.ConversionDelegateHandler ConversionDelegate;

    /// <summary>
    /// The body is empty, so it can be assigned to ConversionDelegate as a handler that leaves the
    /// item unchanged.
    /// </summary>
    public static void PreConverter(GPUType gputype, ref DisplayItem item, uint capableflag, uint hotkeyflag) {
    }

    /// <summary>
    /// アンマネージドリソースおよびマネージドリソースの各オブジェクトの参照を破棄するために呼び出される。
    /// </summary>
    /// <param name="disposing"></param>
    protected virtual void Dispose(bool disposing) {
      // Managed references are released only on an explicit Dispose call, not from a finalizer
      // path.
      if (disposing) {
        this.DisposeManagedResource();
      }
    }
    #region Implementation of IDisposable
    public void Dispose() {
      // このクラスのDisposeを実行
      this.Dispose(true);
      // GCにファイナライザを実行しないように依頼する
      GC.SuppressFinalize(this);
    }
    #endregion

  }
}
