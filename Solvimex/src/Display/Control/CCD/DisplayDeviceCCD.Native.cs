/*
 * Declares managed mirrors of the Win32 display configuration types and uses them to read and set
 * the display arrangement through user32 entry points resolved at run time. The constructor
 * resolves the four entry points, sets isSupported only when all of them exist, chains the
 * connector converters and picks the GPU vendor from the adapter device paths.
 * QueryDisplayConfigAndAllocate refills the shared PathArray and ModeArray buffers and their
 * sizes, and the constructor and CallSetCurrentDisplay walk those buffers by pointer.
 * GetDeviceInfo serves the adapter path, target name and preferred mode lookups.
 */
using System;
using System.Runtime.InteropServices;
using Solvimex.Display.Type;

namespace Solvimex.Display.Control.CCD
{
    #region [Win32 display configuration types]

    /// <summary>
    /// The values follow the Win32 numbering because native fields are read straight into these
    /// enums; renumbering one would misread every such field.
    /// </summary>
    internal enum DISPLAYCONFIG_VIDEO_OUTPUT_TECHNOLOGY : uint
    {
        D3DKMDT_VOT_HD15 = 0,
        D3DKMDT_VOT_SVIDEO = 1,
        D3DKMDT_VOT_COMPOSITE_VIDEO = 2,
        D3DKMDT_VOT_COMPONENT_VIDEO = 3,
        D3DKMDT_VOT_DVI = 4,
        D3DKMDT_VOT_HDMI = 5,
        D3DKMDT_VOT_LVDS = 6,
        D3DKMDT_VOT_D_JPN = 8,
        D3DKMDT_VOT_SDI = 9,
        D3DKMDT_WIN8_VOT_DISPLAYPORT_EXTERNAL = 10,
        D3DKMDT_WIN8_VOT_DISPLAYPORT_EMBEDDED = 11,
        D3DKMDT_WIN81_VOT_UDI_EXTERNAL = 12,
        D3DKMDT_WIN81_VOT_UDI_EMBEDDED = 13,
        D3DKMDT_WIN81M1_VOT_SDTVDONGLE = 14,
        D3DKMDT_VOT_INTERNAL = 0x80000000
    }

    internal enum DISPLAYCONFIG_SCALING : uint
    {
        DISPLAYCONFIG_SCALING_IDENTITY = 1,
        DISPLAYCONFIG_SCALING_CENTERED = 2,
        DISPLAYCONFIG_SCALING_STRETCHED = 3,
        DISPLAYCONFIG_SCALING_ASPECTRATIOCENTEREDMAX = 4,
        DISPLAYCONFIG_SCALING_CUSTOM = 5,
        DISPLAYCONFIG_SCALING_PREFERRED = 128
    }

    internal enum DISPLAYCONFIG_SCANLINE_ORDERING : uint
    {
        DISPLAYCONFIG_SCANLINE_ORDERING_PROGRESSIVE = 1,
        DISPLAYCONFIG_SCANLINE_ORDERING_INTERLACED = 2,
        DISPLAYCONFIG_SCANLINE_ORDERING_INTERLACED_LOWERFIELDFIRST = 3
    }

    internal enum DISPLAYCONFIG_ROTATION : uint
    {
        DISPLAYCONFIG_ROTATION_IDENTITY = 1,
        DISPLAYCONFIG_ROTATION_ROTATE90 = 2,
        DISPLAYCONFIG_ROTATION_ROTATE180 = 3,
        DISPLAYCONFIG_ROTATION_ROTATE270 = 4
    }

    internal enum DISPLAYCONFIG_TOPOLOGY_ID : int
    {
        DISPLAYCONFIG_TOPOLOGY_INTERNAL = 0x1,
        DISPLAYCONFIG_TOPOLOGY_CLONE = 0x2,
        DISPLAYCONFIG_TOPOLOGY_EXTEND = 0x4,
        DISPLAYCONFIG_TOPOLOGY_EXTERNAL = 0x8
    }

    /// <summary>
    /// Tells which view of the union in DISPLAYCONFIG_MODE_INFO holds valid data.
    /// </summary>
    internal enum DISPLAYCONFIG_MODE_INFO_TYPE : uint
    {
        DISPLAYCONFIG_MODE_INFO_TYPE_SOURCE = 1,
        DISPLAYCONFIG_MODE_INFO_TYPE_TARGET = 2
    }

    /// <summary>
    /// Flags and request types passed to the user32 functions; each value is the Win32 constant of
    /// the same name.
    /// </summary>
    internal static class DisplayConfigConst
    {
        public const uint QDC_ALL_PATHS = 0x1;
        public const uint QDC_ONLY_ACTIVE_PATHS = 0x2;

        public const uint DISPLAYCONFIG_TOPOLOGY_ID_INTERNAL = 0x1;
        public const uint DISPLAYCONFIG_TOPOLOGY_ID_CLONE = 0x2;
        public const uint DISPLAYCONFIG_TOPOLOGY_ID_EXTEND = 0x4;
        public const uint DISPLAYCONFIG_TOPOLOGY_ID_EXTERNAL = 0x8;

        public const DISPLAYCONFIG_MODE_INFO_TYPE DISPLAYCONFIG_MODE_INFO_TYPE_SOURCE = DISPLAYCONFIG_MODE_INFO_TYPE.DISPLAYCONFIG_MODE_INFO_TYPE_SOURCE;
        public const DISPLAYCONFIG_MODE_INFO_TYPE DISPLAYCONFIG_MODE_INFO_TYPE_TARGET = DISPLAYCONFIG_MODE_INFO_TYPE.DISPLAYCONFIG_MODE_INFO_TYPE_TARGET;

        public const uint DISPLAYCONFIG_PATH_ACTIVE = 0x1;
        /// <summary>
        /// Stored in a path's modeInfoIdx so that the path refers to no entry of the mode array.
        /// </summary>
        public const uint DISPLAYCONFIG_PATH_MODE_IDX_INVALID = 0xFFFFFFFF;

        public const uint SDC_TOPOLOGY_SUPPLIED = 0x10;
        public const uint SDC_APPLY = 0x80;
        public const uint SDC_ALLOW_PATH_ORDER_CHANGES = 0x2000;

        public const uint DISPLAYCONFIG_DEVICE_INFO_GET_TARGET_NAME = 2;
        public const uint DISPLAYCONFIG_DEVICE_INFO_GET_TARGET_PREFERRED_MODE = 3;
        public const uint DISPLAYCONFIG_DEVICE_INFO_GET_ADAPTER_NAME = 4;

        /// <summary>
        /// QueryDisplayConfig returns this when the counts from GetDisplayConfigBufferSizes no
        /// longer suffice; QueryDisplayConfigAndAllocate retries when it sees it.
        /// </summary>
        public const int ERROR_INSUFFICIENT_BUFFER = 122;
    }

    /// <summary>
    /// Win32 LUID layout, 8 bytes, with the low 32 bits first.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct LUID
    {
        public uint LowPart;
        public int HighPart;

        public static explicit operator Luid(LUID luid)
        {
            return new Luid((uint)luid.HighPart, (int)luid.LowPart);
        }
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct DISPLAYCONFIG_RATIONAL
    {
        public uint Numerator;
        public uint Denominator;

        public static explicit operator Rational(DISPLAYCONFIG_RATIONAL r)
        {
            return new Rational(r.Numerator, r.Denominator);
        }
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct DISPLAYCONFIG_2DREGION
    {
        public uint cx;
        public uint cy;
    }

    /// <summary>
    /// 48 bytes: pixelRate takes 8, the two rationals 8 each, the two regions 8 each, and the last
    /// two fields 4 each. This sets the size of the mode union below.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct DISPLAYCONFIG_VIDEO_SIGNAL_INFO
    {
        public ulong pixelRate;
        public DISPLAYCONFIG_RATIONAL hSyncFreq;
        public DISPLAYCONFIG_RATIONAL vSyncFreq;
        public DISPLAYCONFIG_2DREGION activeSize;
        public DISPLAYCONFIG_2DREGION totalSize;
        public uint videoStandard;
        public DISPLAYCONFIG_SCANLINE_ORDERING scanLineOrdering;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct DISPLAYCONFIG_TARGET_MODE
    {
        public DISPLAYCONFIG_VIDEO_SIGNAL_INFO targetVideoSignalInfo;

        /// <summary>
        /// The scanline ordering and the generic ScanlineOrdering share their values.
        /// </summary>
        public static explicit operator TargetModeInfo(DISPLAYCONFIG_TARGET_MODE m)
        {
            DISPLAYCONFIG_VIDEO_SIGNAL_INFO s = m.targetVideoSignalInfo;
            // Each native piece is converted by its own explicit operator or copied into a
            // Region2D.
            return new TargetModeInfo((long)s.pixelRate, (Rational)s.hSyncFreq, (Rational)s.vSyncFreq,
                new Region2D(s.activeSize.cx, s.activeSize.cy), new Region2D(s.totalSize.cx, s.totalSize.cy),
                s.videoStandard, (ScanlineOrdering)s.scanLineOrdering);
        }
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct POINTL
    {
        public int x;
        public int y;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct DISPLAYCONFIG_SOURCE_MODE
    {
        public uint width;
        public uint height;
        /// <summary>
        /// DISPLAYCONFIG_PIXELFORMAT: 8, 16, 24 and 32 bpp are 1 to 4, as in ColorFormat.
        /// </summary>
        public uint pixelFormat;
        public POINTL position;

        public static explicit operator SourceModeInfo(DISPLAYCONFIG_SOURCE_MODE m)
        {
            return new SourceModeInfo(m.width, m.height, (ColorFormat)m.pixelFormat, new PointL(m.position.x, m.position.y));
        }
    }

    /// <summary>
    /// Explicit offsets rebuild the Win32 union. Both modes start at byte 16, and the 48-byte
    /// target mode makes the struct 64 bytes, which is the stride used to allocate ModeArray.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    internal struct DISPLAYCONFIG_MODE_INFO
    {
        [FieldOffset(0)] public DISPLAYCONFIG_MODE_INFO_TYPE infoType;
        [FieldOffset(4)] public uint id;
        [FieldOffset(8)] public LUID adapterId;
        /// <summary>
        /// Read targetMode only when infoType is TARGET, and sourceMode only when it is SOURCE; the
        /// other view shows the same bytes reinterpreted.
        /// </summary>
        [FieldOffset(16)] public DISPLAYCONFIG_TARGET_MODE targetMode;
        [FieldOffset(16)] public DISPLAYCONFIG_SOURCE_MODE sourceMode;
    }

    /// <summary>
    /// 20 bytes: the 8-byte LUID, then three uints.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct DISPLAYCONFIG_PATH_SOURCE_INFO
    {
        public LUID adapterId;
        public uint id;
        public uint modeInfoIdx;
        public uint statusFlags;
    }

    /// <summary>
    /// 48 bytes. With the 20-byte source info and the 4-byte flags, a path is 72 bytes, which is
    /// the stride of PathArray.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct DISPLAYCONFIG_PATH_TARGET_INFO
    {
        public LUID adapterId;
        public uint id;
        public uint modeInfoIdx;
        public DISPLAYCONFIG_VIDEO_OUTPUT_TECHNOLOGY outputTechnology;
        public DISPLAYCONFIG_ROTATION rotation;
        public DISPLAYCONFIG_SCALING scaling;
        public DISPLAYCONFIG_RATIONAL refreshRate;
        public DISPLAYCONFIG_SCANLINE_ORDERING scanLineOrdering;
        /// <summary>
        /// A Win32 BOOL, so it is an int to keep its 4 bytes.
        /// </summary>
        public int targetAvailable;
        public uint statusFlags;
    }

    /// <summary>
    /// The path's flags (a UINT32 in Win32); isActive is its DISPLAYCONFIG_PATH_ACTIVE bit.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct DISPLAYCONFIG_PATH_FLAGS
    {
        public uint value;

        public uint isActive
        {
            // Gives 1 for an active path and 0 otherwise; the other bits of value are ignored.
            get { return this.value & DisplayConfigConst.DISPLAYCONFIG_PATH_ACTIVE; }
        }
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct DISPLAYCONFIG_PATH_INFO
    {
        public DISPLAYCONFIG_PATH_SOURCE_INFO sourceInfo;
        public DISPLAYCONFIG_PATH_TARGET_INFO targetInfo;
        public DISPLAYCONFIG_PATH_FLAGS flags;
    }

    /// <summary>
    /// Must be the first field of every packet: GetDeviceInfo writes it at offset 0, with size set
    /// to the whole packet.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct DISPLAYCONFIG_DEVICE_INFO_HEADER
    {
        public uint type;
        public uint size;
        public LUID adapterId;
        public uint id;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal struct DISPLAYCONFIG_ADAPTER_NAME
    {
        public DISPLAYCONFIG_DEVICE_INFO_HEADER header;
        /// <summary>
        /// With CharSet.Unicode this is 128 wide characters stored inline (256 bytes); when read
        /// back, the string ends at the first null.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string adapterDevicePath;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal struct DISPLAYCONFIG_TARGET_DEVICE_NAME
    {
        public DISPLAYCONFIG_DEVICE_INFO_HEADER header;
        public uint flags;
        public DISPLAYCONFIG_VIDEO_OUTPUT_TECHNOLOGY outputTechnology;
        public ushort edidManufactureId;
        public ushort edidProductCodeId;
        public uint connectorInstance;
        /// <summary>
        /// Both names are inline wide-character buffers, of 64 and of 128 characters.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string monitorFriendlyDeviceName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string monitorDevicePath;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct DISPLAYCONFIG_TARGET_PREFERRED_MODE
    {
        public DISPLAYCONFIG_DEVICE_INFO_HEADER header;
        public uint width;
        public uint height;
        public DISPLAYCONFIG_TARGET_MODE targetMode;
    }

    #endregion [Win32 display configuration types]

    internal partial class DisplayDeviceCCD
    {
        // entry points of user32's display configuration API
        private IntPtr fncGetDisplayConfigBufferSizes = IntPtr.Zero;
        /// <summary>
        /// Each pointer stays IntPtr.Zero when its export is missing; a delegate is made from it at
        /// every call.
        /// </summary>
        private IntPtr fncQueryDisplayConfig = IntPtr.Zero;
        private IntPtr fncSetDisplayConfig = IntPtr.Zero;
        private IntPtr fncDisplayConfigGetDeviceInfo = IntPtr.Zero;

        /// <summary>
        /// Winapi picks the platform's default convention, which is stdcall on 32-bit Windows, as
        /// the user32 exports expect.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Winapi)]
        private delegate int GetDisplayConfigBufferSizesProc(uint flags, out uint numPathArrayElements, out uint numModeInfoArrayElements);

        /// <summary>
        /// The arrays are unmanaged buffers filled in place, and the last argument is passed as
        /// IntPtr.Zero here.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Winapi)]
        private delegate int QueryDisplayConfigProc(uint flags, ref uint numPathArrayElements, IntPtr pathArray, ref uint numModeInfoArrayElements, IntPtr modeInfoArray, IntPtr currentTopologyId);

        /// <summary>
        /// The path array is marshalled from a managed array, so its element layout must match the
        /// 72-byte native one.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Winapi)]
        private delegate int SetDisplayConfigProc(uint numPathArrayElements, [In] DISPLAYCONFIG_PATH_INFO[] pathArray, uint numModeInfoArrayElements, IntPtr modeInfoArray, uint flags);

        [UnmanagedFunctionPointer(CallingConvention.Winapi)]
        private delegate int DisplayConfigGetDeviceInfoProc(IntPtr requestPacket);

        public DisplayDeviceCCD()
        {
            // When the library or any of the four exports is missing, isSupported stays false and
            // CallSetCurrentDisplay returns NotSupport.
            this.hCcdApi = Win32Api.LoadLibrary("user32.dll");
            if (this.hCcdApi != IntPtr.Zero)
            {
                this.fncGetDisplayConfigBufferSizes = Win32Api.GetProcAddress(this.hCcdApi, "GetDisplayConfigBufferSizes");
                this.fncQueryDisplayConfig = Win32Api.GetProcAddress(this.hCcdApi, "QueryDisplayConfig");
                this.fncSetDisplayConfig = Win32Api.GetProcAddress(this.hCcdApi, "SetDisplayConfig");
                this.fncDisplayConfigGetDeviceInfo = Win32Api.GetProcAddress(this.hCcdApi, "DisplayConfigGetDeviceInfo");
            }
            this.isSupported = this.fncGetDisplayConfigBufferSizes != IntPtr.Zero && this.fncQueryDisplayConfig != IntPtr.Zero &&
                this.fncSetDisplayConfig != IntPtr.Zero && this.fncDisplayConfigGetDeviceInfo != IntPtr.Zero;

            // one converter per workaround index and GPU
            this.myconConversion = new ItemConversion();
            // Assigning and then adding makes one multicast delegate; the converters run in the
            // order they are added.
            this.myconConversion.ConversionDelegate = WA_0004_Convert_amd_digital_as_dpdvihdmi.Converter;
            this.myconConversion.ConversionDelegate += WA_0004_Convert_intel_digital_as_dpdvihdmi.Converter;
            this.myconConversion.ConversionDelegate += Intel.WA_0006_Misrecognize_dp_as_dvi.Converter;
            this.myconConversion.ConversionDelegate += Intel.WA_0007_Misrecognize_dp_as_hdmi.Converter;
            this.myconConversion.ConversionDelegate += Intel.WA_0008_Convert_intel_digital_as_dpdvi.Converter;

            // GPU detection needs the path list, so it runs only when the query succeeds;
            // otherwise realGPUType keeps its earlier value.
            if (this.isSupported && this.QueryDisplayConfigAndAllocate(DisplayConfigConst.QDC_ALL_PATHS) == 0)
            {
                unsafe
                {
                    // The loop ends once realGPUType leaves GPU_MAX, so the first path whose
                    // adapter path starts with a known vendor prefix decides. Paths with an empty
                    // or unknown device path are passed over.
                    for (uint i = 0; i < this.PathArraySize && this.realGPUType == GPUType.GPU_MAX; i++)
                    {
                        // Pointer arithmetic steps by sizeof(DISPLAYCONFIG_PATH_INFO), the same
                        // 72-byte stride that allocated PathArray.
                        DISPLAYCONFIG_PATH_INFO* path = (DISPLAYCONFIG_PATH_INFO*)this.PathArray + i;
                        string adapter = this.GetAdapterDevicePath(path->targetInfo.adapterId, path->targetInfo.id);
                        // The prefix test works because GetAdapterDevicePath strips the leading
                        // \\?\; a path starting PCI#VEN_10DE, for instance, sets nVIDIA.
                        if (adapter.StartsWith("PCI#VEN_8086"))
                        {
                            this.realGPUType = GPUType.Intel;
                        }
                        else if (adapter.StartsWith("PCI#VEN_10DE"))
                        {
                            this.realGPUType = GPUType.nVIDIA;
                        }
                        else if (adapter.StartsWith("PCI#VEN_1002"))
                        {
                            this.realGPUType = GPUType.AMD;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Frees the old arrays, then queries the buffer sizes and the paths and modes into new
        /// ones. Returns the Win32 error code, 0 on success.
        /// </summary>
        private unsafe int QueryDisplayConfigAndAllocate(uint flags)
        {
            int ret;
            do
            {
                // Runs on every pass, so a retry starts from freed arrays instead of keeping the
                // ones that were too small.
                this.CleanupArrays();
                uint pathCount;
                uint modeCount;
                ret = ToDelegate<GetDisplayConfigBufferSizesProc>(this.fncGetDisplayConfigBufferSizes)(flags, out pathCount, out modeCount);
                // A failure here returns before anything is allocated for this pass.
                if (ret != 0)
                {
                    return ret;
                }
                // Each buffer is its count times the struct size: 3 paths take 3 × 72 = 216 bytes,
                // and 5 modes take 5 × 64 = 320.
                this.PathArray = DICOMLibWrapper.MemoryUtility.malloc((int)pathCount * sizeof(DISPLAYCONFIG_PATH_INFO));
                this.ModeArray = DICOMLibWrapper.MemoryUtility.malloc((int)modeCount * sizeof(DISPLAYCONFIG_MODE_INFO));
                // QueryDisplayConfig writes the counts it actually filled back into pathCount and
                // modeCount, and these can be smaller than the counts allocated.
                ret = ToDelegate<QueryDisplayConfigProc>(this.fncQueryDisplayConfig)(flags, ref pathCount, this.PathArray, ref modeCount, this.ModeArray, IntPtr.Zero);
                if (ret == 0)
                {
                    // The sizes are stored only on success and as the filled counts, so walks over
                    // PathArray cover only filled entries.
                    this.PathArraySize = pathCount;
                    this.ModeArraySize = modeCount;
                }
            }
            // the arrangement changed between the two calls: ask again
            while (ret == DisplayConfigConst.ERROR_INSUFFICIENT_BUFFER);
            return ret;
        }

        /// <summary>
        /// Asks DisplayConfigGetDeviceInfo for the packet T of the given type.
        /// </summary>
        private bool GetDeviceInfo<T>(uint type, LUID adapterId, uint id, out T packet) where T : struct
        {
            // Marshal.SizeOf gives the marshalled size, inline strings included; that is the size
            // the packet header must state.
            int size = Marshal.SizeOf(typeof(T));
            IntPtr buffer = Marshal.AllocHGlobal(size);
            try
            {
                // AllocHGlobal does not clear memory. Copying a zeroed array makes every field
                // after the header start at zero.
                Marshal.Copy(new byte[size], 0, buffer, size);
                DISPLAYCONFIG_DEVICE_INFO_HEADER header = new DISPLAYCONFIG_DEVICE_INFO_HEADER();
                header.type = type;
                header.size = (uint)size;
                header.adapterId = adapterId;
                header.id = id;
                // fDeleteOld is false because the fresh buffer holds no earlier structure to free.
                Marshal.StructureToPtr(header, buffer, false);
                bool ok = ToDelegate<DisplayConfigGetDeviceInfoProc>(this.fncDisplayConfigGetDeviceInfo)(buffer) == 0;
                // On success the whole packet, header included, is read back; on failure the
                // caller gets default(T).
                packet = ok ? (T)Marshal.PtrToStructure(buffer, typeof(T)) : default(T);
                return ok;
            }
            finally
            {
                // Runs even when the call or the read-back throws, so the buffer is freed on every
                // path out.
                Marshal.FreeHGlobal(buffer);
            }
        }

        /// <summary>
        /// The adapter's device path without the leading \\?\, e.g. "PCI#VEN_8086&amp;DEV_0166...".
        /// </summary>
        private string GetAdapterDevicePath(LUID adapterId, uint targetId)
        {
            DISPLAYCONFIG_ADAPTER_NAME name;
            if (!this.GetDeviceInfo(DisplayConfigConst.DISPLAYCONFIG_DEVICE_INFO_GET_ADAPTER_NAME, adapterId, targetId, out name) || name.adapterDevicePath == null)
            {
                // An empty result fails every vendor prefix test and matches only items whose
                // AdapterDevicePath is also empty.
                return string.Empty;
            }
            // The literal is the four characters \\?\, so \\?\PCI#VEN_1002&DEV... becomes
            // PCI#VEN_1002&DEV...
            return name.adapterDevicePath.StartsWith("\\\\?\\") ? name.adapterDevicePath.Substring(4) : name.adapterDevicePath;
        }

        private TargetDeviceName GetDeviceName(LUID adapterId, uint targetId)
        {
            DISPLAYCONFIG_TARGET_DEVICE_NAME name;
            if (!this.GetDeviceInfo(DisplayConfigConst.DISPLAYCONFIG_DEVICE_INFO_GET_TARGET_NAME, adapterId, targetId, out name))
            {
                // A failed query gives a default name instead of an error.
                return new TargetDeviceName();
            }
            // The output technology is mapped to the generic type; the EDID ids and both strings
            // are copied as read.
            return new TargetDeviceName(this.ConvOutputTechnologyToGeneric(name.outputTechnology), name.edidManufactureId, name.edidProductCodeId,
                name.monitorFriendlyDeviceName, name.monitorDevicePath);
        }

        private TargetModeInfo GetPreferredMode(LUID adapterId, uint targetId)
        {
            DISPLAYCONFIG_TARGET_PREFERRED_MODE mode;
            if (!this.GetDeviceInfo(DisplayConfigConst.DISPLAYCONFIG_DEVICE_INFO_GET_TARGET_PREFERRED_MODE, adapterId, targetId, out mode))
            {
                return new TargetModeInfo();
            }
            // The header and the width and height are dropped, and only the target mode is
            // converted.
            return (TargetModeInfo)mode.targetMode;
        }

        /// <summary>
        /// Disposes the converter chain and clears the field, so a repeated call skips that step,
        /// then releases the unmanaged side.
        /// </summary>
        private void DisposableFromManaged()
        {
            if (this.myconConversion != null)
            {
                this.myconConversion.Dispose();
                this.myconConversion = null;
            }
            this.DisposableFromUnmanaged();
        }

        /// <summary>
        /// Applies the item's paths (adapter found by its device path, source and target ids) with
        /// the topology supplied and the modes left to the system.
        /// </summary>
        protected internal override DisplayErrorCode CallSetCurrentDisplay(DisplayItem item, ref DisplayProcFlag flag)
        {
            if (!this.isSupported)
            {
                return DisplayErrorCode.NotSupport;
            }
            // Every path, active or not, is queried, so a target that is not showing now can still
            // be found and switched on.
            if (item.Count < 1 || this.QueryDisplayConfigAndAllocate(DisplayConfigConst.QDC_ALL_PATHS) != 0)
            {
                return DisplayErrorCode.Fail;
            }
            DISPLAYCONFIG_PATH_INFO[] paths = new DISPLAYCONFIG_PATH_INFO[item.Count];
            for (int k = 0; k < item.Count; k++)
            {
                bool found = false;
                unsafe
                {
                    // The first match wins. The device path is asked for only when the target id
                    // already matches, because && stops at the first false test.
                    for (uint i = 0; i < this.PathArraySize && !found; i++)
                    {
                        DISPLAYCONFIG_PATH_INFO* path = (DISPLAYCONFIG_PATH_INFO*)this.PathArray + i;
                        if (path->targetInfo.id == item[k].TargetID &&
                            this.GetAdapterDevicePath(path->targetInfo.adapterId, path->targetInfo.id) == item[k].AdapterDevicePath)
                        {
                            // The native path is copied whole, keeping its target settings such as
                            // output technology, rotation and scaling; only the fields set below
                            // change.
                            paths[k] = *path;
                            found = true;
                        }
                    }
                }
                if (!found)
                {
                    // One missing target fails the whole call before SetDisplayConfig runs, so
                    // nothing is applied.
                    return DisplayErrorCode.Fail;
                }
                // The source is put on the target's adapter. Two item paths with the same SourceID
                // share one source, which makes them a clone.
                paths[k].sourceInfo.adapterId = paths[k].targetInfo.adapterId;
                paths[k].sourceInfo.id = item[k].SourceID;
                // Both indexes point at no mode, which matches the empty mode array passed below,
                // so the system chooses the modes.
                paths[k].sourceInfo.modeInfoIdx = DisplayConfigConst.DISPLAYCONFIG_PATH_MODE_IDX_INVALID;
                paths[k].targetInfo.modeInfoIdx = DisplayConfigConst.DISPLAYCONFIG_PATH_MODE_IDX_INVALID;
                paths[k].flags.value = DisplayConfigConst.DISPLAYCONFIG_PATH_ACTIVE;
            }
            // The paths go in the item's order. SDC_ALLOW_PATH_ORDER_CHANGES lets the system
            // reorder them, and SDC_TOPOLOGY_SUPPLIED takes them with no mode array.
            int ret = ToDelegate<SetDisplayConfigProc>(this.fncSetDisplayConfig)((uint)paths.Length, paths, 0u, IntPtr.Zero,
                DisplayConfigConst.SDC_APPLY | DisplayConfigConst.SDC_TOPOLOGY_SUPPLIED | DisplayConfigConst.SDC_ALLOW_PATH_ORDER_CHANGES);
            if (ret != 0)
            {
                return DisplayErrorCode.Fail;
            }
            // Only SetDevice is raised; this method sets no resolution.
            flag |= DisplayProcFlag.SetDevice;
            return DisplayErrorCode.Success;
        }
    }
}
