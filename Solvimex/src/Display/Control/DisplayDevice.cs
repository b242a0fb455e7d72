/*
 * Defines the abstract base for per-GPU display devices: each public IDisplayDevice member
 * forwards to a virtual CallXxx hook and turns its DisplayErrorCode into the interface's return
 * shape, such as null or a default value on failure. Derived classes override only the hooks they
 * support and set isSupported in their constructors, and every hook left alone reports NotSupport.
 * GetCachedAllDisplayPaths keeps the all-paths result until Dispose releases it. Static helpers
 * turn function pointers into delegates and read identity and preferred timing from a 128-byte
 * EDID base block.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using Solvimex.Display.Type;

/// <summary>
/// Windows のモジュールハンドル (HINSTANCE) の実体。ポインタとしてのみ使う。
/// </summary>
internal struct HINSTANCE__
{
    public int unused;
}

namespace Solvimex.Display.Control
{
    /// <summary>
    /// GPU ごとのディスプレイデバイスの基底クラス。
    /// IDisplayDevice の各メンバーは対応する CallXxx を呼び、その結果を戻り値の型に変える。
    /// 派生クラスが実装しない CallXxx は NotSupport を返し、呼び出し元は次のデバイスへ進む。
    /// </summary>
    internal abstract class DisplayDevice : IDisplayDevice, IDisposable
    {
        /// <summary>
        /// Takes the handle as HINSTANCE__*, the type in which derived classes such as
        /// DisplayDeviceLegacy store their loaded libraries.
        /// </summary>
        [DllImport("kernel32")]
        protected static extern unsafe int FreeLibrary(HINSTANCE__* hModule);

        /// <summary>
        /// Stays false until a derived constructor finds its native entry points; hooks such as
        /// DisplayDeviceLegacy.CallSetCurrentDisplay check it first.
        /// </summary>
        protected bool isSupported = false;

        /// <summary>
        /// The function at fnc (from GetProcAddress) as the delegate T; null when fnc is zero.
        /// </summary>
        internal static T ToDelegate<T>(IntPtr fnc) where T : class
        {
            // The cast goes through object because the constraint is only class, so the compiler
            // cannot convert Delegate to T directly.
            return fnc == IntPtr.Zero ? null : (T)(object)Marshal.GetDelegateForFunctionPointer(fnc, typeof(T));
        }

        /// <summary>
        /// CallGetAllDisplayPaths の結果。最初の GetCachedAllDisplayPaths で作られる。
        /// </summary>
        private DisplayItem cachedAllDisplayPaths;

        /// <summary>
        /// Passes false, so the cached DisplayItem, a managed object, is not touched from the
        /// finalizer thread.
        /// </summary>
        ~DisplayDevice()
        {
            this.Dispose(false);
        }

        #region [IDisplayDevice]

        /// <summary>
        /// U1 marshals the bool as one byte for native callers instead of the default four-byte
        /// BOOL.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsSupported()
        {
            return this.isSupported;
        }

        public DisplayErrorCode SetCurrentDisplay(DisplayItem item)
        {
            // The hook may add bits such as SetResolution to flag, but this public form drops
            // them; CallSetCurrentDisplay is protected internal so code in the assembly can pass
            // its own flag and read them.
            DisplayProcFlag flag = DisplayProcFlag.None;
            return this.CallSetCurrentDisplay(item, ref flag);
        }

        public DisplayErrorCode SetPrimaryResolution(DisplayItem item)
        {
            return this.CallSetPrimaryResolution(item);
        }

        public DisplayItem GetCurrentDisplay()
        {
            DisplayItem item = new DisplayItem();
            DisplayProcFlag flag = DisplayProcFlag.None;
            // Any result other than Success, including NotSupport from an unimplemented hook,
            // gives null rather than a partly filled item; the ref overload returns the code and
            // flag instead.
            return this.GetCurrentDisplay(ref item, ref flag) == DisplayErrorCode.Success ? item : null;
        }

        internal DisplayErrorCode GetCurrentDisplay(ref DisplayItem item, ref DisplayProcFlag flag)
        {
            return this.CallGetCurrentDisplay(ref item, ref flag);
        }

        public DisplayItem GetAllDisplayPaths()
        {
            DisplayItem item = new DisplayItem();
            return this.GetAllDisplayPaths(ref item) == DisplayErrorCode.Success ? item : null;
        }

        internal DisplayErrorCode GetAllDisplayPaths(ref DisplayItem item)
        {
            return this.CallGetAllDisplayPaths(ref item);
        }

        public string[] GetAvailableDisplays(QueryMultiPath queryMultiPath)
        {
            List<string> keys = new List<string>();
            // keys starts empty and the hook appends to it, so success with no displays gives an
            // empty array while failure gives null.
            return this.CallGetAvailableDisplays(queryMultiPath, ref keys) == DisplayErrorCode.Success ? keys.ToArray() : null;
        }

        public byte[] GetEDID(DisplayPathInfo path)
        {
            List<byte> edid = new List<byte>();
            return this.CallGetEDID(path, ref edid) == DisplayErrorCode.Success ? edid.ToArray() : null;
        }

        public byte[] ReadI2C(DisplayPathInfo path, uint address, uint subaddress)
        {
            List<byte> buffer = new List<byte>();
            return this.CallReadI2C(path, address, subaddress, ref buffer) == DisplayErrorCode.Success ? buffer.ToArray() : null;
        }

        public DisplayErrorCode WriteI2C(DisplayPathInfo path, uint address, uint subaddress, byte[] buffer)
        {
            // The array is copied into a new List, so the hook cannot change the caller's buffer;
            // a null buffer makes the List constructor throw before the hook runs.
            return this.CallWriteI2C(path, address, subaddress, new List<byte>(buffer));
        }

        public DisplayErrorCode SetGammaRamp(DisplayPathInfo path)
        {
            return this.CallSetGammaRamp(path);
        }

        public DisplayErrorCode GetGammaRamp(ref DisplayPathInfo path)
        {
            return this.CallGetGammaRamp(ref path);
        }

        public DisplayErrorCode GetMonitorPowerState(DisplayPathInfo path, ref PowerState capable, ref PowerState current)
        {
            return this.CallGetMonitorPowerState(path, ref capable, ref current);
        }

        public DisplayErrorCode SetMonitorPowerState(DisplayPathInfo path, PowerState state)
        {
            return this.CallSetMonitorPowerState(path, state);
        }

        public int GetSupportedMultiMonitorsCount()
        {
            int count = 0;
            // The error code is not checked, so a device whose hook is not implemented reports 0.
            this.GetSupportedMultiMonitorsCount(ref count);
            return count;
        }

        internal DisplayErrorCode GetSupportedMultiMonitorsCount(ref int count)
        {
            return this.CallGetSupportedMultiMonitorsCount(ref count);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsNeedNativeAPI()
        {
            bool isenable = false;
            // NotSupport from the default hook leaves isenable unchanged, so the answer is false.
            this.CallIsNeedNativeAPI(ref isenable);
            return isenable;
        }

        public PowerControlFunction GetSupportedPowerControlFunction()
        {
            PowerControlFunction support = PowerControlFunction.None;
            this.CallGetSupportedPowerControlFunction(ref support);
            return support;
        }

        #endregion [IDisplayDevice]

        internal DisplayErrorCode GetComparerForIndexing(ref IComparer<DisplayPathInfo> comparer)
        {
            return this.CallGetComparerForIndexing(ref comparer);
        }

        internal DisplayErrorCode GetComparerForClone(ref IComparer<DisplayPathInfo> comparer)
        {
            return this.CallGetComparerForClone(ref comparer);
        }

        #region [Hooks]

        /// <summary>
        /// Each default returns NotSupport without touching its ref or List arguments, which is
        /// what makes the wrappers above return null, 0, false or None.
        /// </summary>
        protected internal virtual DisplayErrorCode CallSetCurrentDisplay(DisplayItem item, ref DisplayProcFlag flag) { return DisplayErrorCode.NotSupport; }
        protected virtual DisplayErrorCode CallSetPrimaryResolution(DisplayItem item) { return DisplayErrorCode.NotSupport; }
        protected virtual DisplayErrorCode CallGetCurrentDisplay(ref DisplayItem item, ref DisplayProcFlag flag) { return DisplayErrorCode.NotSupport; }
        protected virtual DisplayErrorCode CallGetAllDisplayPaths(ref DisplayItem item) { return DisplayErrorCode.NotSupport; }
        protected virtual DisplayErrorCode CallGetAvailableDisplays(QueryMultiPath queryMultiPath, ref List<string> keys) { return DisplayErrorCode.NotSupport; }
        protected virtual DisplayErrorCode CallGetEDID(DisplayPathInfo path, ref List<byte> edid) { return DisplayErrorCode.NotSupport; }
        protected virtual DisplayErrorCode CallGetPreferredMode(DisplayPathInfo path, ref TargetModeInfo mode) { return DisplayErrorCode.NotSupport; }
        protected virtual DisplayErrorCode CallReadI2C(DisplayPathInfo path, uint address, uint subaddress, ref List<byte> buffer) { return DisplayErrorCode.NotSupport; }
        protected virtual DisplayErrorCode CallWriteI2C(DisplayPathInfo path, uint address, uint subaddress, List<byte> buffer) { return DisplayErrorCode.NotSupport; }
        protected virtual DisplayErrorCode CallSetGammaRamp(DisplayPathInfo path) { return DisplayErrorCode.NotSupport; }
        protected virtual DisplayErrorCode CallGetGammaRamp(ref DisplayPathInfo path) { return DisplayErrorCode.NotSupport; }
        protected virtual DisplayErrorCode CallGetMonitorPowerState(DisplayPathInfo path, ref PowerState capable, ref PowerState current) { return DisplayErrorCode.NotSupport; }
        protected virtual DisplayErrorCode CallSetMonitorPowerState(DisplayPathInfo path, PowerState state) { return DisplayErrorCode.NotSupport; }
        protected virtual DisplayErrorCode CallGetSupportedMultiMonitorsCount(ref int count) { return DisplayErrorCode.NotSupport; }
        protected virtual DisplayErrorCode CallIsNeedNativeAPI(ref bool isenable) { return DisplayErrorCode.NotSupport; }
        protected virtual DisplayErrorCode CallGetSupportedPowerControlFunction(ref PowerControlFunction support) { return DisplayErrorCode.NotSupport; }
        protected virtual DisplayErrorCode CallGetComparerForIndexing(ref IComparer<DisplayPathInfo> comparer) { return DisplayErrorCode.NotSupport; }
        protected virtual DisplayErrorCode CallGetComparerForClone(ref IComparer<DisplayPathInfo> comparer) { return DisplayErrorCode.NotSupport; }

        #endregion [Hooks]

        /// <summary>
        /// 最初の呼び出しで CallGetAllDisplayPaths を実行して結果を保持し、以後はその写しを item に入れる。
        /// </summary>
        protected DisplayErrorCode GetCachedAllDisplayPaths(ref DisplayItem item)
        {
            // A failed first fetch is not stored, so the next call tries CallGetAllDisplayPaths
            // again; after a success the hook is not called again until Dispose(true) clears the
            // field.
            if (this.cachedAllDisplayPaths == null)
            {
                DisplayItem all = new DisplayItem();
                DisplayErrorCode dec = this.CallGetAllDisplayPaths(ref all);
                if (dec != DisplayErrorCode.Success)
                {
                    return dec;
                }
                this.cachedAllDisplayPaths = all;
            }
            // item is filled from the cached item through CopyFrom; the reference held in the
            // field is never handed to the caller.
            item.CopyFrom(this.cachedAllDisplayPaths);
            return DisplayErrorCode.Success;
        }

        #region [EDID]

        private static readonly byte[] EDIDHeader = { 0x00, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0x00 };

        /// <summary>
        /// 128 バイトの基本ブロックか（長さ、ヘッダ、チェックサム）。
        /// </summary>
        private static bool IsValidEDID(byte[] edid)
        {
            // Arrays shorter than 128 bytes are rejected; longer ones, such as a 256-byte read,
            // pass with only their first 128 bytes checked.
            if (edid == null || edid.Length < 128)
            {
                return false;
            }
            int sum = 0;
            for (int i = 0; i < 128; i++)
            {
                if (i < EDIDHeader.Length && edid[i] != EDIDHeader[i])
                {
                    return false;
                }
                sum += edid[i];
            }
            // The block is valid when its 128 bytes sum to a multiple of 256, e.g. a total of
            // 0x2F00 leaves sum & 0xFF at 0.
            return (sum & 0xFF) == 0;
        }

        /// <summary>
        /// 製造者 ID、製品コード、モニタ名を EDID から取り出す。出力コネクタとデバイスパスは tdn のまま。
        /// </summary>
        internal static bool ParseEDID(byte[] edid, ref TargetDeviceName tdn)
        {
            if (!IsValidEDID(edid))
            {
                return false;
            }
            // Bytes 8 and 9 are read high byte first and bytes 10 and 11 low byte first:
            // edid[8]=0x12, edid[9]=0x34 gives 0x1234, and so does edid[10]=0x34, edid[11]=0x12.
            uint manufactureId = (uint)((edid[8] << 8) | edid[9]);
            uint productCode = (uint)(edid[10] | (edid[11] << 8));
            string name = null;
            // 4 つの記述子のうち、タグ 0xFC がモニタ名 (最大 13 文字、0x0A で終わる)
            for (int d = 54; d < 126; d += 18)
            {
                // Two leading zero bytes mark a display descriptor rather than a timing, whose
                // first two bytes hold a nonzero pixel clock; d takes 54, 72, 90 and 108.
                if (edid[d] == 0 && edid[d + 1] == 0 && edid[d + 3] == 0xFC)
                {
                    // The 13 bytes are cut at the first newline and trailing spaces dropped, e.g.
                    // "ABC123\n" plus padding becomes "ABC123"; without such a descriptor name
                    // stays null.
                    name = Encoding.ASCII.GetString(edid, d + 5, 13).Split('\n')[0].TrimEnd();
                    break;
                }
            }
            // tdn is replaced only after validation succeeds, keeping its OutputType and
            // MonitorDevicePath.
            tdn = new TargetDeviceName(tdn.OutputType, manufactureId, productCode, name, tdn.MonitorDevicePath);
            return true;
        }

        /// <summary>
        /// 最初の詳細タイミング記述子を推奨モードとする。
        /// </summary>
        internal static bool GetPreferedModeFromEDID(byte[] edid, ref TargetModeInfo mode)
        {
            if (!IsValidEDID(edid))
            {
                return false;
            }
            const int d = 54;
            // The first two bytes are a little-endian clock in 10 kHz units, so 14850 becomes
            // 148,500,000 Hz; zero means the slot holds no timing.
            long pixelClock = (edid[d] | (edid[d + 1] << 8)) * 10000L;
            if (pixelClock == 0)
            {
                return false;
            }
            // Each size is 12 bits, a low byte plus a nibble of a shared byte: edid[56]=0x80 with
            // high nibble 7 in edid[58] gives 0x780, which is 1920.
            uint hActive = (uint)(edid[d + 2] | ((edid[d + 4] & 0xF0) << 4));
            uint hBlank = (uint)(edid[d + 3] | ((edid[d + 4] & 0x0F) << 8));
            uint vActive = (uint)(edid[d + 5] | ((edid[d + 7] & 0xF0) << 4));
            uint vBlank = (uint)(edid[d + 6] | ((edid[d + 7] & 0x0F) << 8));
            // With 1920 + 280 and 1080 + 45, the totals are 2200 and 1125, so the rationals below
            // are 148500000/2200 = 67500 and 148500000/2475000 = 60.
            uint hTotal = hActive + hBlank;
            uint vTotal = vActive + vBlank;
            ScanlineOrdering ordering = (edid[d + 17] & 0x80) != 0 ? ScanlineOrdering.Interlaced : ScanlineOrdering.Progressive;
            mode = new TargetModeInfo(pixelClock,
                new Rational((uint)pixelClock, hTotal),
                new Rational((uint)pixelClock, hTotal * vTotal),
                new Region2D(hActive, vActive),
                new Region2D(hTotal, vTotal),
                0u, ordering);
            return true;
        }

        #endregion [EDID]

        #region [Disposable implement]

        public void Dispose()
        {
            this.Dispose(true);
            // Suppressing finalization after cleanup keeps the finalizer from running
            // Dispose(false) later.
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Only an explicit Dispose releases the cache; nulling the field lets a later
            // GetCachedAllDisplayPaths fetch again.
            if (disposing && this.cachedAllDisplayPaths != null)
            {
                this.cachedAllDisplayPaths.Dispose();
                this.cachedAllDisplayPaths = null;
            }
        }

        #endregion [Disposable implement]
    }
}
