using System.Collections.Generic;
using Solvimex.Display.Control;
using Solvimex.Display.Control.AMD;
using Solvimex.Display.Control.CCD;
using Solvimex.Display.Control.Legacy;
using Solvimex.Display.Control.NVIDIALEGACY;
using Solvimex.Display.Storage;
using Solvimex.Display.Type;

namespace Solvimex.Display
{
    /// <summary>
    /// The program's way into the library. Every operation asks the supported devices in chain
    /// order: NotSupport passes to the next device, RequireNext lets the next one go on with what
    /// was set so far, Success or Fail ends it.
    /// </summary>
    public class DisplayManager
    {
        private delegate DisplayErrorCode DeviceCall(DisplayDevice device);

        private readonly List<DisplayDevice> devices = new List<DisplayDevice>();

        private readonly IDisplayStorage storage = new RegistryDisplayStorage();

        public DisplayManager()
        {
            this.devices.Add(new DisplayDeviceCCD());
            this.devices.Add(new DisplayDeviceAMD());
            this.devices.Add(new DisplayDeviceNVIDIALegacy());
            this.devices.Add(new DisplayDeviceLegacy());
        }

        /// <summary>
        /// Runs call along the chain; a RequireNext that no later device takes up counts as Success.
        /// </summary>
        private DisplayErrorCode Chain(DeviceCall call)
        {
            DisplayErrorCode result = DisplayErrorCode.NotSupport;
            foreach (DisplayDevice device in this.devices)
            {
                if (!device.IsSupported())
                {
                    continue;
                }
                DisplayErrorCode dec = call(device);
                if (dec == DisplayErrorCode.NotSupport)
                {
                    continue;
                }
                result = dec;
                if (dec != DisplayErrorCode.RequireNext)
                {
                    break;
                }
            }
            return result == DisplayErrorCode.RequireNext ? DisplayErrorCode.Success : result;
        }

        /// <summary>
        /// How many displays an extended desktop may use.
        /// </summary>
        public int GetUsableNumOfConnectorsInExtend()
        {
            int count = 0;
            this.Chain(device => device.GetSupportedMultiMonitorsCount(ref count));
            return count;
        }

        /// <summary>
        /// Every connector, in the answering device's indexing order (internal display first).
        /// </summary>
        public DisplayItem GetDisplayAllPathInfos()
        {
            DisplayItem item = new DisplayItem();
            IComparer<DisplayPathInfo> comparer = null;
            this.Chain(device =>
            {
                DisplayErrorCode dec = device.GetAllDisplayPaths(ref item);
                if (dec == DisplayErrorCode.Success)
                {
                    device.GetComparerForIndexing(ref comparer);
                }
                return dec;
            });
            if (comparer != null)
            {
                item.Sort(comparer);
            }
            return item;
        }

        public DisplayItem GetCurrentDisplay()
        {
            DisplayItem item = new DisplayItem();
            DisplayProcFlag flag = DisplayProcFlag.None;
            this.Chain(device => device.GetCurrentDisplay(ref item, ref flag));
            return item;
        }

        /// <summary>
        /// Applies item (a clone in the device's clone order); true when it was applied. When
        /// record is true the applied item is also recorded.
        /// </summary>
        public bool SetDisplayState(DisplayItem item, bool record, DisplaySaveFlag flag)
        {
            DisplayItem target = new DisplayItem(item);
            if (target.TopologyId == Topology.Clone)
            {
                IComparer<DisplayPathInfo> comparer = null;
                this.Chain(device => device.GetComparerForClone(ref comparer));
                if (comparer != null)
                {
                    target.Sort(comparer);
                }
            }
            DisplayProcFlag procFlag = DisplayProcFlag.None;
            if (this.Chain(device => device.CallSetCurrentDisplay(target, ref procFlag)) != DisplayErrorCode.Success)
            {
                return false;
            }
            if (record)
            {
                this.RecordDisplayState(target, flag);
            }
            return true;
        }

        /// <summary>
        /// Records item under the key of its topology; the flag asks the recorded item to carry
        /// its source resolution, the target monitors or the favorite mark.
        /// </summary>
        public bool RecordDisplayState(DisplayItem item, DisplaySaveFlag flag)
        {
            string key;
            switch (item.TopologyId)
            {
                case Topology.Single: key = Signature.DisplayConfigDeviceInternalKey; break;
                case Topology.Single_External: key = Signature.DisplayConfigDeviceExternalKey; break;
                case Topology.Clone: key = Signature.DisplayConfigDeviceCloneKey; break;
                case Topology.Extend: key = Signature.DisplayConfigDeviceExtendKey; break;
                default: return false;
            }
            DisplayItem record = new DisplayItem(item);
            record.Key = key;
            record.IsSourceResolution |= (flag & DisplaySaveFlag.SaveResolution) != 0;
            record.IsTargetMonitor |= (flag & DisplaySaveFlag.IdentifyMonitor) != 0;
            record.IsFavorite |= (flag & DisplaySaveFlag.AddToFavorite) != 0;
            this.storage.SetRoot(Signature.DisplayConfigItemKey);
            return this.storage.WriteItem(key, record);
        }
    }
}
