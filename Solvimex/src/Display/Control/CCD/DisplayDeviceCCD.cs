/*
 * Lists display paths and reads the current display layout through the Windows CCD
 * display-configuration API, then remaps the results into the program's generic display types.
 * QueryDisplayConfigAndAllocate fills the shared unmanaged PathArray and ModeArray buffers and
 * their element counts, and the query methods walk those buffers with pointer arithmetic,
 * converting CCD enums through the private Conv helpers. Both path-listing methods then pass their
 * result through myconConversion to renumber ports to the OSPP enumeration, and the
 * current-display method also uses the cached all-paths listing for that. Disposal frees the two
 * buffers and unloads the CCD module, clearing the function pointers first. Most of the remaining
 * overrides only report NotSupport.
 */
using System;
using HINSTANCE = System.IntPtr;
using HANDLE = System.IntPtr;
using HMODULE = System.IntPtr;
using FARPROC = System.IntPtr;

using Solvimex.Display.Type;
using Solvimex.BIOS;
using System.Collections.Generic;

namespace Solvimex.Display.Control.CCD
{
    internal partial class DisplayDeviceCCD : DisplayDevice
    {
        #region [Class Fields]
        // ***********************************************************************
        // Class Fields
        // ***********************************************************************
        // CCD API modules
        private IntPtr hCcdApi = IntPtr.Zero;

        // arrays for path & mode definition
        private uint PathArraySize = 0;
        /// <summary>
        /// Element count of ModeArray. Each path's sourceInfo.modeInfoIdx and
        /// targetInfo.modeInfoIdx index into that buffer.
        /// </summary>
        private uint ModeArraySize = 0;
        /// <summary>
        /// Unmanaged buffer of DISPLAYCONFIG_PATH_INFO entries, PathArraySize of them. It is
        /// released with malloc_free in CleanupArrays, so whatever allocates it must use the
        /// matching allocator.
        /// </summary>
        private IntPtr PathArray = IntPtr.Zero;
        /// <summary>
        /// Unmanaged buffer of DISPLAYCONFIG_MODE_INFO entries. It is released the same way as
        /// PathArray and reset to IntPtr.Zero afterwards.
        /// </summary>
        private IntPtr ModeArray = IntPtr.Zero;

        /// <summary>
        /// Starts at -1 cast to the enum as an unset marker. CleanupArrays puts it back to the same
        /// value.
        /// </summary>
        private DISPLAYCONFIG_TOPOLOGY_ID TopologyId = (DISPLAYCONFIG_TOPOLOGY_ID)(-1);

        /// <summary>
        /// Starts at GPU_MAX. Only the AMD value changes which comparers are built, and the value
        /// is also handed to myconConversion.Convert for port renumbering.
        /// </summary>
        private GPUType realGPUType = GPUType.GPU_MAX;

        private bool isDPHDMIDock = false;

        /// <summary>
        /// Dereferenced without a null check in both path-listing methods, so it must be assigned
        /// before either of them runs.
        /// </summary>
        private ItemConversion myconConversion;

        #endregion [Class Fields]

        #region [Disposable implement]
        // ***********************************************************************
        // Private methods Implements Disposable
        // ***********************************************************************
        protected override void Dispose(bool disposing)
        {
            // free allocated unmanaged memory
            if (disposing)
            {
                // The finally makes base.Dispose(true) run even if releasing this class's own
                // resources throws.
                try
                {
                    //  When disposing is true, released unmanaged resources should be released too.
                    DisposableFromManaged();
                }
                finally
                {
                    // Passes true on, so the base class also releases its managed resources.
                    base.Dispose(true);
                }
            }
            else
            {
                // This is the finalizer path, so only the unmanaged buffers and the loaded module
                // are released here.
                try
                {
                    DisposableFromUnmanaged();
                }
                finally
                {
                    // Always runs after DisposableFromUnmanaged, even if it throws.
                    base.Dispose(false);
                }
            }
        }
        #endregion [Disposable implement]

        #region [Public methods]

        #region [Implement for DisplayDevice class]

        /// <summary>
        /// Reports NotSupport for every item. The item argument is never read.
        /// </summary>
        protected override DisplayErrorCode CallSetPrimaryResolution(DisplayItem item)
        {
            DisplayErrorCode dec = DisplayErrorCode.NotSupport;

            // FUTURE USE: preserve
            return dec;
        }

        /// <summary>
        /// Fills item with one entry per distinct adapter and target-ID pair, for adapters that
        /// have at least one available target, and then renumbers the ports using BIOS hotkey
        /// flags.
        /// </summary>
        protected override DisplayErrorCode CallGetAllDisplayPaths(ref DisplayItem item)
        {
            if (!isSupported)
            {
                return DisplayErrorCode.NotSupport;
            }

            // Becomes Success only after both passes finish. If the query or a pass throws, the
            // exception is swallowed and dec stays Fail. The port conversion below still runs on
            // whatever entries were already added.
            DisplayErrorCode dec = DisplayErrorCode.Fail;

            // Keys are adapters that have at least one available target. Only ContainsKey is used
            // to look them up, because every stored value is true.
            Dictionary<Luid, bool> AdapterPresents = new Dictionary<Luid, bool>();
            // Keys pair an adapter with a target ID. For example, adapter A target 3 and adapter B
            // target 3 are different keys, so both targets are listed.
            Dictionary<KeyValuePair<Luid, UInt32>, bool> TargetIDPresents = new Dictionary<KeyValuePair<Luid, UInt32>, bool>();


            try
            {
                // PathArraySize is unsigned, so "<= 0" only catches zero. An empty listing is
                // treated as failure, the same as a non-zero status from the query.
                if (this.QueryDisplayConfigAndAllocate(DisplayConfigConst.QDC_ALL_PATHS) != 0 || PathArraySize <= 0)
                {
                    throw new Exception("Cannot Query All Paths");
                }

                // flag adapter is present
                for (UInt32 i = 0; i < PathArraySize; i++)
                {
                    unsafe
                    {
                        // First pass: any single available target on an adapter is enough to mark
                        // that whole adapter.
                        if (((DISPLAYCONFIG_PATH_INFO*)this.PathArray + i)->targetInfo.targetAvailable != 0)
                        {
                            // Converts the CCD adapter id into the program's Luid type so it can
                            // serve as a dictionary key.
                            Luid x = (Luid)((DISPLAYCONFIG_PATH_INFO*)this.PathArray + i)->targetInfo.adapterId;
                            if (!AdapterPresents.ContainsKey(x))
                            {
                                AdapterPresents[x] = true;
                            }
                        }
                    }
                }

                // Second pass: report each target ID of an adapter once, and only for adapters
                // marked in the first pass. This lets a target that is not available still be
                // listed when its adapter has some other available output.
                for (UInt32 i = 0; i < PathArraySize; i++)
                {
                    unsafe
                    {
                        Luid x = (Luid)((DISPLAYCONFIG_PATH_INFO*)this.PathArray + i)->targetInfo.adapterId;
                        KeyValuePair<Luid, UInt32> target = new KeyValuePair<Luid, UInt32>(x, ((DISPLAYCONFIG_PATH_INFO*)this.PathArray + i)->targetInfo.id);
                        // AdapterPresents[x] is always true once the key exists, so this test
                        // reduces to the adapter being marked and the pair not having been seen
                        // yet.
                        if (AdapterPresents.ContainsKey(x) &&
                            !TargetIDPresents.ContainsKey(target) && AdapterPresents[x])
                        {
                            DisplayPathInfo dispPathInfo = new DisplayPathInfo();
                            // The adapter device path comes from the adapter id and target id. The
                            // same call is used when matching paths in CallGetPreferredMode.
                            dispPathInfo.AdapterDevicePath = GetAdapterDevicePath(((DISPLAYCONFIG_PATH_INFO*)this.PathArray + i)->targetInfo.adapterId, (UInt32)((DISPLAYCONFIG_PATH_INFO*)this.PathArray + i)->targetInfo.id);
                            dispPathInfo.OutputConnector = this.ConvOutputTechnologyToGeneric(((DISPLAYCONFIG_PATH_INFO*)this.PathArray + i)->targetInfo.outputTechnology);
                            dispPathInfo.TargetID = (UInt32)((DISPLAYCONFIG_PATH_INFO*)this.PathArray + i)->targetInfo.id;
                            // All-paths entries are not tied to a source, so the source ID is set
                            // to all ones instead of being read from sourceInfo.
                            dispPathInfo.SourceID = 0xFFFFFFFF;
                            // The entry is recorded even when its own target is unavailable, which
                            // is what the adapter-level marking allows.
                            dispPathInfo.IsTargetAvailable = (((DISPLAYCONFIG_PATH_INFO*)PathArray + i)->targetInfo.targetAvailable != 0) ? true : false;
                            item.Add(dispPathInfo);
                            // Recording the adapter and target ID stops the same target, which can
                            // appear on several paths, from being added twice.
                            TargetIDPresents.Add(target, true);
                        }
                    }
                }

                // An early-return path never reaches this point, because exceptions are caught
                // above and control falls through to the BIOS step.
                dec = DisplayErrorCode.Success;
            }
            catch (Exception)
            {

            }
            finally
            {
            }

            // Conv GPU specific physical port enumeration to OSPP enumeration
            BIOSHandler bios = new BIOSHandler();
            // Unlike the CCD query above, exceptions in this block are not caught, so they reach
            // the caller. The BIOS handler is still disposed in the finally.
            try
            {
                // Both flags start at zero and keep that value if GetDisplayHotkeyFlag does not
                // write them.
                UInt32 capableFlag = 0;
                UInt32 hotkeyFlag = 0;

                bios.GetDisplayHotkeyFlag(ref capableFlag, ref hotkeyFlag);
                // Renumbers the GPU-specific ports in item in place, using the detected GPU type
                // and the two BIOS flags.
                myconConversion.Convert(realGPUType, ref item, capableFlag, hotkeyFlag);

                return dec;
            }
            finally
            {
                bios.Dispose();
            }
        }

        /// <summary>
        /// Lists only the active paths, with their modes and device names, and works out the
        /// overall topology. The result is then renumbered against the cached all-paths listing.
        /// </summary>
        protected override DisplayErrorCode CallGetCurrentDisplay(ref DisplayItem item, ref DisplayProcFlag flag)
        {
            if (!isSupported)
            {
                return DisplayErrorCode.NotSupport;
            }

            // Stays Fail if the query throws. The mapping step further down runs in either case.
            DisplayErrorCode dec = DisplayErrorCode.Fail;
            // Source ID of the first path added to item. Later paths are compared against it to
            // tell clone from extend.
            UInt32 FirstActiveSourceId = 0;
            try
            {
                // Unlike the all-paths query, an empty active listing is not treated as failure
                // here. In that case item ends up with no entries and topology Single.
                if (this.QueryDisplayConfigAndAllocate(DisplayConfigConst.QDC_ONLY_ACTIVE_PATHS) != 0)
                {
                    throw new Exception("Cannot Query Active DisplayItem");
                }

                // Every call starts from Single and is only upgraded as active paths are added.
                item.TopologyId = ConvTopologyToGeneric(DisplayConfigConst.DISPLAYCONFIG_TOPOLOGY_ID_INTERNAL);
                for (UInt32 i = 0; i < PathArraySize; i++)
                {
                    unsafe
                    {
                        // The query asks only for active paths, but each entry's isActive flag is
                        // checked again before use.
                        if (((DISPLAYCONFIG_PATH_INFO*)this.PathArray + i)->flags.isActive != 0)
                        {
                            DisplayPathInfo dispPathInfo = new DisplayPathInfo();
                            UInt32 ModeIndex;
                            dispPathInfo.SourceID = (UInt32)((DISPLAYCONFIG_PATH_INFO*)this.PathArray + i)->sourceInfo.id;
                            dispPathInfo.TargetID = (UInt32)((DISPLAYCONFIG_PATH_INFO*)this.PathArray + i)->targetInfo.id;
                            dispPathInfo.AdapterDevicePath = GetAdapterDevicePath(((DISPLAYCONFIG_PATH_INFO*)this.PathArray + i)->targetInfo.adapterId, (UInt32)((DISPLAYCONFIG_PATH_INFO*)this.PathArray + i)->targetInfo.id);
                            dispPathInfo.OutputConnector = this.ConvOutputTechnologyToGeneric(((DISPLAYCONFIG_PATH_INFO*)this.PathArray + i)->targetInfo.outputTechnology);
                            dispPathInfo.Rotation = this.ConvRotationToGeneric(((DISPLAYCONFIG_PATH_INFO*)this.PathArray + i)->targetInfo.rotation);
                            dispPathInfo.Scaling = this.ConvScalingToGeneric(((DISPLAYCONFIG_PATH_INFO*)this.PathArray + i)->targetInfo.scaling);
                            dispPathInfo.ScanLineOrdering = this.ConvScalingOrderingToGeneric(((DISPLAYCONFIG_PATH_INFO*)this.PathArray + i)->targetInfo.scanLineOrdering);
                            dispPathInfo.RefreshRate = (Rational)((DISPLAYCONFIG_PATH_INFO*)this.PathArray + i)->targetInfo.refreshRate;

                            // get source information from mode array
                            ModeIndex = ((DISPLAYCONFIG_PATH_INFO*)this.PathArray + i)->sourceInfo.modeInfoIdx;
                            // The mode entry is read as a source mode only when its infoType says
                            // so. If the type differs, SourceMode is left as DisplayPathInfo's
                            // default.
                            if (((DISPLAYCONFIG_MODE_INFO*)this.ModeArray + ModeIndex)->infoType ==
                                DisplayConfigConst.DISPLAYCONFIG_MODE_INFO_TYPE_SOURCE)
                            {
                                dispPathInfo.SourceMode = (SourceModeInfo)((DISPLAYCONFIG_MODE_INFO*)this.ModeArray + ModeIndex)->sourceMode;
                            }

                            // get target information from mode array
                            ModeIndex = ((DISPLAYCONFIG_PATH_INFO*)this.PathArray + i)->targetInfo.modeInfoIdx;
                            // The same guard is applied for the target half of the mode union,
                            // before TargetMode is read.
                            if (((DISPLAYCONFIG_MODE_INFO*)this.ModeArray + ModeIndex)->infoType ==
                                DisplayConfigConst.DISPLAYCONFIG_MODE_INFO_TYPE_TARGET)
                            {
                                dispPathInfo.TargetMode = (TargetModeInfo)((DISPLAYCONFIG_MODE_INFO*)this.ModeArray + ModeIndex)->targetMode;
                            }

                            // get target name from CCD api
                            TargetDeviceName targetDeviceName = this.GetDeviceName(((DISPLAYCONFIG_PATH_INFO*)this.PathArray + i)->targetInfo.adapterId, (UInt32)((DISPLAYCONFIG_PATH_INFO*)this.PathArray + i)->targetInfo.id);
                            dispPathInfo.TargetDevice = targetDeviceName;

                            item.Add(dispPathInfo);

                            // Count also includes any entries item held before this call, so these
                            // rules assume item starts out empty.
                            if (item.Count == 1)
                            {
                                FirstActiveSourceId = dispPathInfo.SourceID;
                                // With a single active path, a non-internal connector turns the
                                // topology from Single into Single_External.
                                if (dispPathInfo.OutputConnector != OutputTechnology.INTERNAL)
                                {
                                    item.TopologyId = ConvTopologyToGeneric(DisplayConfigConst.DISPLAYCONFIG_TOPOLOGY_ID_EXTERNAL);
                                }
                            }
                            else
                            {
                                // Once Extend is set it stays. Otherwise each further path first
                                // sets Clone, and then Extend if its source differs from the first
                                // one. For example, active paths with sources 0, 0, 1 give Single,
                                // then Clone, then Extend.
                                if (item.TopologyId != ConvTopologyToGeneric(DisplayConfigConst.DISPLAYCONFIG_TOPOLOGY_ID_EXTEND) &&
                                    item.Count > 1)
                                {
                                    item.TopologyId = ConvTopologyToGeneric(DisplayConfigConst.DISPLAYCONFIG_TOPOLOGY_ID_CLONE);

                                    if (FirstActiveSourceId != dispPathInfo.SourceID)
                                    {
                                        item.TopologyId = ConvTopologyToGeneric(DisplayConfigConst.DISPLAYCONFIG_TOPOLOGY_ID_EXTEND);
                                    }
                                }
                            }
                        }
                    }
                }

                dec = DisplayErrorCode.Success;
                // The flag is set only on success, and marks that resolution and device data were
                // filled.
                flag = DisplayProcFlag.GetResolution | DisplayProcFlag.GetDevice;
            }
            catch (Exception)
            {

            }
            finally
            {
            }

            // Holds the cached all-paths listing for the mapping and is disposed in the finally,
            // even if the mapping throws.
            DisplayItem tmpitem = new DisplayItem();
            try
            {
                // get all display paths from xxMapping API
                DisplayItem all = tmpitem;
                this.GetCachedAllDisplayPaths(ref all);

                // Convert to OSPP enumeration
                this.myconConversion.ConvertByMapping(ref item, tmpitem);

                return dec;
            }
            finally
            {
                tmpitem.Dispose();
            }
        }

        protected override DisplayErrorCode CallGetEDID(DisplayPathInfo path, ref List<byte> edid)
        {
            return DisplayErrorCode.NotSupport;
        }

        /// <summary>
        /// Finds the first queried path whose adapter device path and target ID both match path,
        /// and returns that target's preferred mode. If no path matches or the query fails, it
        /// returns Fail and leaves mode unchanged.
        /// </summary>
        unsafe protected override DisplayErrorCode CallGetPreferredMode(DisplayPathInfo path, ref TargetModeInfo mode)
        {
            if (!isSupported)
            {
                return DisplayErrorCode.NotSupport;
            }

            DisplayErrorCode ret = DisplayErrorCode.Fail;

            try
            {
                // The lookup runs against all paths, not just active ones, so a connected but
                // inactive target can still be matched.
                if (this.QueryDisplayConfigAndAllocate(DisplayConfigConst.QDC_ALL_PATHS) != 0 || PathArraySize <= 0)
                {
                    throw new Exception("Cannot Query All Paths");
                }

                for (UInt32 i = 0; i < PathArraySize; i++)
                {
                    // Builds the adapter device path again for each entry and compares it with
                    // string equality. The target ID is also checked, because several targets can
                    // share one adapter.
                    if (path.AdapterDevicePath == this.GetAdapterDevicePath(((DISPLAYCONFIG_PATH_INFO*)this.PathArray + i)->targetInfo.adapterId, (UInt32)((DISPLAYCONFIG_PATH_INFO*)this.PathArray + i)->targetInfo.id)&&
                        path.TargetID == (UInt32)((DISPLAYCONFIG_PATH_INFO*)this.PathArray + i)->targetInfo.id)
                    {
                        TargetModeInfo prefmode = this.GetPreferredMode(((DISPLAYCONFIG_PATH_INFO*)this.PathArray + i)->targetInfo.adapterId, (UInt32)((DISPLAYCONFIG_PATH_INFO*)this.PathArray + i)->targetInfo.id);

                        mode = prefmode;
                        ret = DisplayErrorCode.Success;

                        // Stops at the first match, so duplicate entries for the same target are
                        // ignored.
                        break;
                    }
                }
            }
            catch (Exception)
            {

            }
            finally
            {
            }

            return ret;

        }

        protected override DisplayErrorCode CallReadI2C(DisplayPathInfo path, UInt32 address, UInt32 subaddress, ref List<byte> buffer)
        {
            return DisplayErrorCode.NotSupport;
        }

        protected override DisplayErrorCode CallWriteI2C(DisplayPathInfo path, UInt32 address, UInt32 subaddress, List<byte> buffer)
        {
            return DisplayErrorCode.NotSupport;
        }

        /// <summary>
        /// Only raises count, never lowers it: 0 or 1 becomes 2, while 3 stays 3. It then returns
        /// RequireNext instead of Success.
        /// </summary>
        protected override DisplayErrorCode CallGetSupportedMultiMonitorsCount(ref int count)
        {
            if (!isSupported)
            {
                return DisplayErrorCode.NotSupport;
            }

            if (count < 2)
            {
                count = 2;
            }
            return DisplayErrorCode.RequireNext;

        }

        protected override DisplayErrorCode CallSetGammaRamp(DisplayPathInfo path)
        {
            return DisplayErrorCode.NotSupport;
        }

        unsafe protected override DisplayErrorCode CallGetGammaRamp(ref DisplayPathInfo path)
        {
            return DisplayErrorCode.NotSupport;
        }

        protected override DisplayErrorCode CallIsNeedNativeAPI(ref bool isenable)
        {
            return DisplayErrorCode.NotSupport;
        }

        /// <summary>
        /// The comparer is built with true only when the real GPU type is AMD, and with false for
        /// every other GPU type, including the initial GPU_MAX.
        /// </summary>
        protected override DisplayErrorCode CallGetComparerForIndexing(ref IComparer<DisplayPathInfo> comparer)
        {
            if (!isSupported)
            {
                return DisplayErrorCode.NotSupport;
            }

            if (this.realGPUType == GPUType.AMD)
            {
                comparer = new DisplayPathInfoComparer(true);
            }
            else
            {
                comparer = new DisplayPathInfoComparer(false);
            }

            return DisplayErrorCode.Success;
        }

        /// <summary>
        /// Chooses the clone comparer with the same AMD-only flag as the indexing comparer.
        /// </summary>
        protected override DisplayErrorCode CallGetComparerForClone(ref IComparer<DisplayPathInfo> comparer)
        {
            if (!isSupported)
            {
                return DisplayErrorCode.NotSupport;
            }

            if (this.realGPUType == GPUType.AMD)
            {
                comparer = new DisplayPathInfoComparerForClone(true);
            }
            else
            {
                comparer = new DisplayPathInfoComparerForClone(false);
            }

            return DisplayErrorCode.Success;

        }

        protected override DisplayErrorCode CallGetMonitorPowerState(DisplayPathInfo path, ref PowerState capable, ref PowerState current)
        {
            return DisplayErrorCode.NotSupport;
        }

        protected override DisplayErrorCode CallSetMonitorPowerState(DisplayPathInfo path, PowerState state)
        {
            return DisplayErrorCode.NotSupport;
        }

        protected override DisplayErrorCode CallGetSupportedPowerControlFunction(ref PowerControlFunction support)
        {
            return DisplayErrorCode.NotSupport;
        }

        #endregion [Implement for DisplayDevice class]
        #endregion [Public methods]

        #region [Private method]

        /// <summary>
        /// Frees the buffers before unloading the module. Neither step depends on managed objects,
        /// which is why the finalizer path can use it.
        /// </summary>
        private void DisposableFromUnmanaged()
        {
            // free internal arrays
            CleanupArrays();

            //unload CCD module
            FreeCCDFunctions();
        }

        /// <summary>
        /// The function pointers are cleared before FreeLibrary, so none remains set after the
        /// module is unloaded. Returns true only if FreeLibrary returned non-zero, and false when
        /// no module was loaded.
        /// </summary>
        private bool FreeCCDFunctions()
        {
            // de-allocate module
            // clean function pointers
            fncGetDisplayConfigBufferSizes = IntPtr.Zero;
            // Cleared along with the other CCD entry points.
            fncQueryDisplayConfig = IntPtr.Zero;
            fncSetDisplayConfig = IntPtr.Zero;
            fncDisplayConfigGetDeviceInfo = IntPtr.Zero;
            bool result = false;
            if (this.hCcdApi != IntPtr.Zero)
            {
                // The handle is zeroed whatever FreeLibrary returns, so a later call skips the
                // unload.
                result = Win32Api.FreeLibrary(this.hCcdApi) != 0;
                this.hCcdApi = IntPtr.Zero;
            }
            return result;
        }

        /// <summary>
        /// Resets both counts and the topology marker, and frees each buffer only if it is set.
        /// Because each pointer is zeroed after freeing, a second call frees nothing.
        /// </summary>
        unsafe private void CleanupArrays()
        {

            // Counts are cleared before the buffers are freed, so no loop treats a freed buffer as
            // having entries.
            PathArraySize = 0;
            ModeArraySize = 0;
            TopologyId = (DISPLAYCONFIG_TOPOLOGY_ID)(-1);

            // finalize allocated pointers
            if (this.PathArray != IntPtr.Zero)
            {
                DICOMLibWrapper.MemoryUtility.malloc_free(this.PathArray);
                this.PathArray = IntPtr.Zero;
            }

            // zero (uninitialized) memory free causes memory violation
            if (this.ModeArray != IntPtr.Zero)
            {
                DICOMLibWrapper.MemoryUtility.malloc_free(this.ModeArray);
                this.ModeArray = IntPtr.Zero;
            }
        }

        #region Convert expression of DisplayConfig nomenclature into OSPP spec
        //################
        // convert CCD structure to DisplayItem structure
        //################
        private Topology ConvTopologyToGeneric(UInt32 d)
        {
            // Only the four listed CCD topology values are recognised. Any other value, including
            // an unset one, gives Unknown.
            switch (d)
            {
                case DisplayConfigConst.DISPLAYCONFIG_TOPOLOGY_ID_INTERNAL:
                    {
                        return Topology.Single;
                    }
                case DisplayConfigConst.DISPLAYCONFIG_TOPOLOGY_ID_CLONE:
                    {
                        return Topology.Clone;
                    }
                case DisplayConfigConst.DISPLAYCONFIG_TOPOLOGY_ID_EXTEND:
                    {
                        return Topology.Extend;
                    }
                case DisplayConfigConst.DISPLAYCONFIG_TOPOLOGY_ID_EXTERNAL:
                    {
                        return Topology.Single_External;
                    }
                default:
                    {
                        return Topology.Unknown;
                    }
            }
        }

        /// <summary>
        /// Connector types not listed here, including any newer CCD values, map to Unknown.
        /// </summary>
        private OutputTechnology ConvOutputTechnologyToGeneric(DISPLAYCONFIG_VIDEO_OUTPUT_TECHNOLOGY d)
        {
            switch (d)
            {
                case DISPLAYCONFIG_VIDEO_OUTPUT_TECHNOLOGY.D3DKMDT_VOT_HD15:
                    {
                        return OutputTechnology.HD15;
                    }
                case DISPLAYCONFIG_VIDEO_OUTPUT_TECHNOLOGY.D3DKMDT_VOT_SVIDEO:
                    {
                        return OutputTechnology.SVIDEO;
                    }
                case DISPLAYCONFIG_VIDEO_OUTPUT_TECHNOLOGY.D3DKMDT_VOT_COMPOSITE_VIDEO:
                    {
                        return OutputTechnology.COMPOSITE_VIDEO;
                    }
                case DISPLAYCONFIG_VIDEO_OUTPUT_TECHNOLOGY.D3DKMDT_VOT_COMPONENT_VIDEO:
                    {
                        return OutputTechnology.COMPONENT_VIDEO;
                    }
                case DISPLAYCONFIG_VIDEO_OUTPUT_TECHNOLOGY.D3DKMDT_VOT_DVI:
                    {
                        return OutputTechnology.DVI;
                    }
                case DISPLAYCONFIG_VIDEO_OUTPUT_TECHNOLOGY.D3DKMDT_VOT_HDMI:
                    {
                        return OutputTechnology.HDMI;
                    }
                case DISPLAYCONFIG_VIDEO_OUTPUT_TECHNOLOGY.D3DKMDT_VOT_LVDS:
                    {
                        return OutputTechnology.LVDS;
                    }
                case DISPLAYCONFIG_VIDEO_OUTPUT_TECHNOLOGY.D3DKMDT_VOT_D_JPN:
                    {
                        return OutputTechnology.D_JPN;
                    }
                case DISPLAYCONFIG_VIDEO_OUTPUT_TECHNOLOGY.D3DKMDT_VOT_SDI:
                    {
                        return OutputTechnology.SDI;
                    }
                case DISPLAYCONFIG_VIDEO_OUTPUT_TECHNOLOGY.D3DKMDT_WIN8_VOT_DISPLAYPORT_EXTERNAL:
                    {
                        return OutputTechnology.DISPLAYPORT_EXTERNAL;
                    }
                case DISPLAYCONFIG_VIDEO_OUTPUT_TECHNOLOGY.D3DKMDT_WIN8_VOT_DISPLAYPORT_EMBEDDED:
                    {
                        return OutputTechnology.DISPLAYPORT_EMBEDDED;
                    }
                case DISPLAYCONFIG_VIDEO_OUTPUT_TECHNOLOGY.D3DKMDT_WIN81_VOT_UDI_EXTERNAL:
                    {
                        return OutputTechnology.UDI_EXTERNAL;
                    }
                case DISPLAYCONFIG_VIDEO_OUTPUT_TECHNOLOGY.D3DKMDT_WIN81_VOT_UDI_EMBEDDED:
                    {
                        return OutputTechnology.UDI_EMBEDDED;
                    }
                case DISPLAYCONFIG_VIDEO_OUTPUT_TECHNOLOGY.D3DKMDT_WIN81M1_VOT_SDTVDONGLE:
                    {
                        return OutputTechnology.SDTVDONGLE;
                    }
                case DISPLAYCONFIG_VIDEO_OUTPUT_TECHNOLOGY.D3DKMDT_VOT_INTERNAL:
                    {
                        return OutputTechnology.INTERNAL;
                    }
                default:
                    {
                        return OutputTechnology.Unknown;
                    }
            }
        }

        /// <summary>
        /// Scaling values not listed map to Unknown.
        /// </summary>
        private ScalingType ConvScalingToGeneric(DISPLAYCONFIG_SCALING d)
        {
            switch (d)
            {
                case DISPLAYCONFIG_SCALING.DISPLAYCONFIG_SCALING_IDENTITY:
                    {
                        return ScalingType.Identity;
                    }
                case DISPLAYCONFIG_SCALING.DISPLAYCONFIG_SCALING_CENTERED:
                    {
                        return ScalingType.Centered;
                    }
                case DISPLAYCONFIG_SCALING.DISPLAYCONFIG_SCALING_STRETCHED:
                    {
                        return ScalingType.Stretched;
                    }
                case DISPLAYCONFIG_SCALING.DISPLAYCONFIG_SCALING_ASPECTRATIOCENTEREDMAX:
                    {
                        return ScalingType.AspectRatioCenterdMax;
                    }
                case DISPLAYCONFIG_SCALING.DISPLAYCONFIG_SCALING_CUSTOM:
                    {
                        return ScalingType.Custom;
                    }
                case DISPLAYCONFIG_SCALING.DISPLAYCONFIG_SCALING_PREFERRED:
                    {
                        return ScalingType.Preferred;
                    }
                default:
                    {
                        return ScalingType.Unknown;
                    }
            }
        }

        /// <summary>
        /// Plain INTERLACED maps to the upper-field-first value. Lower-field-first has its own CCD
        /// constant.
        /// </summary>
        private ScanlineOrdering ConvScalingOrderingToGeneric(DISPLAYCONFIG_SCANLINE_ORDERING d)
        {
            switch (d)
            {
                case DISPLAYCONFIG_SCANLINE_ORDERING.DISPLAYCONFIG_SCANLINE_ORDERING_PROGRESSIVE:
                    {
                        return ScanlineOrdering.Progressive;
                    }
                case DISPLAYCONFIG_SCANLINE_ORDERING.DISPLAYCONFIG_SCANLINE_ORDERING_INTERLACED:
                    {
                        return ScanlineOrdering.Interlaced_UpperFieldFirst;
                    }
                case DISPLAYCONFIG_SCANLINE_ORDERING.DISPLAYCONFIG_SCANLINE_ORDERING_INTERLACED_LOWERFIELDFIRST:
                    {
                        return ScanlineOrdering.Interlaced_LowerFieldFirst;
                    }
                default:
                    {
                        return ScanlineOrdering.Unknown;
                    }
            }
        }

        /// <summary>
        /// Unlike the other converters, an unrecognised rotation falls back to Rotate0 instead of
        /// an Unknown value.
        /// </summary>
        private Rotation ConvRotationToGeneric(DISPLAYCONFIG_ROTATION d)
        {
            switch (d)
            {
                case DISPLAYCONFIG_ROTATION.DISPLAYCONFIG_ROTATION_IDENTITY:
                    {
                        return Rotation.Rotate0;
                    }
                case DISPLAYCONFIG_ROTATION.DISPLAYCONFIG_ROTATION_ROTATE90:
                    {
                        return Rotation.Rotate90;
                    }
                case DISPLAYCONFIG_ROTATION.DISPLAYCONFIG_ROTATION_ROTATE180:
                    {
                        return Rotation.Rotate180;
                    }
                case DISPLAYCONFIG_ROTATION.DISPLAYCONFIG_ROTATION_ROTATE270:
                    {
                        return Rotation.Rotate270;
                    }
                default:
                    {
                        return Rotation.Rotate0;
                    }
            }
        }

        #endregion Convert expression of DisplayConfig nomenclature into OSPP spec

        #endregion [Private method]
    }
}
