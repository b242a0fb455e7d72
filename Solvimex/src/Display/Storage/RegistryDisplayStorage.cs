/*
 * Stores DisplayItem records in HKEY_CURRENT_USER below a root that SetRoot can move. Every later
 * call resolves its key against that root, which is why DisplayManager sets it just before each
 * write. An item's nine bool properties are packed into one DWORD, and its paths go into numbered
 * subkeys Path0, Path1 and so on, in list order. Reading walks those subkeys until the first
 * missing number, so paths come back in the order they were written. The root also holds a
 * Generated DWORD, and any key below it may hold an Order multi-string that ReadKeys and WriteKeys
 * treat as a list of keys.
 */
using System.Collections.Generic;
using Microsoft.Win32;
using Solvimex.Display.Type;

namespace Solvimex.Display.Storage
{
    /// <summary>
    /// IDisplayStorage over HKEY_CURRENT_USER: each item is a key below the root holding its name,
    /// topology, operation mode and flags, with a key PathN for each of its paths.
    /// </summary>
    internal class RegistryDisplayStorage : IDisplayStorage
    {
        private const string GeneratedValue = "Generated";
        private const string NameValue = "Name";
        private const string TopologyValue = "Topology";
        private const string OperationModeValue = "OperationMode";
        private const string FlagsValue = "Flags";
        private const string PathKey = "Path";

        /// <summary>
        /// The default matches the root DisplayManager passes before writing, so a fresh instance
        /// that never calls SetRoot reads the records DisplayManager wrote.
        /// </summary>
        private string root = Signature.DisplayConfigItemKey;

        public void SetRoot(string root)
        {
            this.root = root;
        }

        /// <summary>
        /// The root (key null) or a key below it, writable; create makes it when it is missing,
        /// otherwise a missing key gives null.
        /// </summary>
        private RegistryKey Open(string key, bool create)
        {
            // A null key means the root itself; a key such as "clone" is appended after a
            // backslash, and the name is always relative to HKEY_CURRENT_USER.
            string name = key == null ? this.root : this.root + "\\" + key;
            // OpenSubKey with true opens the key writable; CreateSubKey creates any missing keys
            // on the way and returns the key if it already exists.
            return create ? Registry.CurrentUser.CreateSubKey(name) : Registry.CurrentUser.OpenSubKey(name, true);
        }

        public bool IsGenerated(ref bool b)
        {
            using (RegistryKey rootKey = this.Open(null, false))
            {
                // A missing root, a missing value or a value not stored as a DWORD (which GetValue
                // returns as int) all give false and leave b as it was.
                object value = rootKey == null ? null : rootKey.GetValue(GeneratedValue);
                if (!(value is int))
                {
                    return false;
                }
                // Any nonzero DWORD reads as true, not just 1.
                b = (int)value != 0;
                return true;
            }
        }

        public bool SetGenerated(bool b)
        {
            // Opening with create makes the root when it is missing, so this write does not depend
            // on an earlier call.
            using (RegistryKey rootKey = this.Open(null, true))
            {
                rootKey.SetValue(GeneratedValue, b ? 1 : 0, RegistryValueKind.DWord);
                return true;
            }
        }

        public bool ListupItems(ref List<string> items)
        {
            using (RegistryKey rootKey = this.Open(null, false))
            {
                // Without a root nothing is added; otherwise names are appended to whatever the
                // caller's list already holds.
                if (rootKey == null)
                {
                    return false;
                }
                items.AddRange(rootKey.GetSubKeyNames());
                return true;
            }
        }

        /// <summary>
        /// The item's bool properties as bits, in this order.
        /// </summary>
        private static int GetFlags(DisplayItem item)
        {
            // Bit i belongs to the i-th entry, so IsSourceResolution is 0x001 and IsFavorite is
            // 0x100. For example, IsTargetMonitor plus IsFavorite gives 0x002 | 0x100 = 0x102.
            // SetFlags must use the same order.
            bool[] flags = { item.IsSourceResolution, item.IsTargetMonitor, item.IsShown, item.IsSelectable, item.IsSelected,
                item.IsLargeDesktop, item.IsUseNativeMethod, item.IsSticky, item.IsFavorite };
            int bits = 0;
            for (int i = 0; i < flags.Length; i++)
            {
                bits |= flags[i] ? 1 << i : 0;
            }
            return bits;
        }

        private static void SetFlags(DisplayItem item, int bits)
        {
            // These masks mirror GetFlags' array order; changing only one side would swap
            // properties on records already stored.
            item.IsSourceResolution = (bits & 0x001) != 0;
            item.IsTargetMonitor = (bits & 0x002) != 0;
            item.IsShown = (bits & 0x004) != 0;
            item.IsSelectable = (bits & 0x008) != 0;
            item.IsSelected = (bits & 0x010) != 0;
            item.IsLargeDesktop = (bits & 0x020) != 0;
            item.IsUseNativeMethod = (bits & 0x040) != 0;
            item.IsSticky = (bits & 0x080) != 0;
            item.IsFavorite = (bits & 0x100) != 0;
        }

        public bool ReadItem(string key, ref DisplayItem item)
        {
            using (RegistryKey itemKey = this.Open(key, false))
            {
                if (itemKey == null)
                {
                    return false;
                }
                // Clearing first keeps paths from an earlier read out of a reused item.
                item.Clear();
                item.Key = key;
                item.Name = (string)itemKey.GetValue(NameValue, string.Empty);
                // Missing values fall back to 0. WriteItem stores these as DWORDs, which GetValue
                // returns as int, hence the int casts before the enum casts.
                item.TopologyId = (Topology)(int)itemKey.GetValue(TopologyValue, 0);
                item.OperationMode = (OperationModeFlag)(int)itemKey.GetValue(OperationModeValue, 0);
                SetFlags(item, (int)itemKey.GetValue(FlagsValue, 0));
                // The loop has no upper bound. It stops at the first missing PathN, so Path0,
                // Path1 and Path3 read as two paths.
                for (int i = 0; ; i++)
                {
                    using (RegistryKey pathKey = itemKey.OpenSubKey(PathKey + i))
                    {
                        if (pathKey == null)
                        {
                            return true;
                        }
                        DisplayPathInfo path = new DisplayPathInfo();
                        path.AdapterDevicePath = (string)pathKey.GetValue("AdapterDevicePath", string.Empty);
                        // IDs are stored as signed DWORDs; going through int restores the full
                        // uint range, so -1 reads back as 4294967295.
                        path.SourceID = (uint)(int)pathKey.GetValue("SourceID", 0);
                        path.TargetID = (uint)(int)pathKey.GetValue("TargetID", 0);
                        path.OutputConnector = (OutputTechnology)(int)pathKey.GetValue("OutputConnector", 0);
                        path.OutputConnectorAlias = (OutputTechnology)(int)pathKey.GetValue("OutputConnectorAlias", 0);
                        path.IsUseOutputConnectorAlias = (int)pathKey.GetValue("IsUseOutputConnectorAlias", 0) != 0;
                        path.IsTargetAvailable = (int)pathKey.GetValue("IsTargetAvailable", 0) != 0;
                        item.Add(path);
                    }
                }
            }
        }

        public bool WriteItem(string key, DisplayItem item)
        {
            // Deleting first keeps a record that shrank from three paths to two from leaving a
            // stale Path2 behind, which ReadItem would pick up.
            this.DeleteItem(key);
            using (RegistryKey itemKey = this.Open(key, true))
            {
                itemKey.SetValue(NameValue, item.Name);
                itemKey.SetValue(TopologyValue, (int)item.TopologyId, RegistryValueKind.DWord);
                itemKey.SetValue(OperationModeValue, (int)item.OperationMode, RegistryValueKind.DWord);
                itemKey.SetValue(FlagsValue, GetFlags(item), RegistryValueKind.DWord);
                // Path i goes to subkey "Path" + i, keeping list order for ReadItem.
                for (int i = 0; i < item.Count; i++)
                {
                    using (RegistryKey pathKey = itemKey.CreateSubKey(PathKey + i))
                    {
                        DisplayPathInfo path = item[i];
                        pathKey.SetValue("AdapterDevicePath", path.AdapterDevicePath);
                        // The uint-to-int cast wraps large IDs to negative values, matching the
                        // reverse cast in ReadItem.
                        pathKey.SetValue("SourceID", (int)path.SourceID, RegistryValueKind.DWord);
                        pathKey.SetValue("TargetID", (int)path.TargetID, RegistryValueKind.DWord);
                        pathKey.SetValue("OutputConnector", (int)path.OutputConnector, RegistryValueKind.DWord);
                        pathKey.SetValue("OutputConnectorAlias", (int)path.OutputConnectorAlias, RegistryValueKind.DWord);
                        pathKey.SetValue("IsUseOutputConnectorAlias", path.IsUseOutputConnectorAlias ? 1 : 0, RegistryValueKind.DWord);
                        pathKey.SetValue("IsTargetAvailable", path.IsTargetAvailable ? 1 : 0, RegistryValueKind.DWord);
                    }
                }
            }
            return true;
        }

        public bool DeleteItem(string key)
        {
            // The root is opened with create, and the false argument to DeleteSubKeyTree means a
            // missing item is not an error, so this always reports true.
            using (RegistryKey rootKey = this.Open(null, true))
            {
                rootKey.DeleteSubKeyTree(key, false);
                return true;
            }
        }

        /// <summary>
        /// The keys are the Order value (a multi-string) of the given key below the root.
        /// </summary>
        public bool ReadKeys(string key, ref List<string> orders)
        {
            using (RegistryKey orderKey = this.Open(key, false))
            {
                // The as cast gives null when the value is not a multi-string; a missing key, a
                // missing value or a wrong kind all give false, with orders untouched.
                string[] keys = orderKey == null ? null : orderKey.GetValue(Signature.DisplayConfigOrderValue) as string[];
                if (keys == null)
                {
                    return false;
                }
                // Keys are appended to the caller's list rather than replacing it.
                orders.AddRange(keys);
                return true;
            }
        }

        public bool WriteKeys(string key, List<string> orders)
        {
            using (RegistryKey orderKey = this.Open(key, true))
            {
                // The whole Order value is replaced, and the key below the root is created if
                // missing.
                orderKey.SetValue(Signature.DisplayConfigOrderValue, orders.ToArray(), RegistryValueKind.MultiString);
                return true;
            }
        }

        public bool RenameItem(string key, string name)
        {
            // This opens writable without creating, so a missing item gives false. Only Name
            // changes; the flags and paths stay.
            using (RegistryKey itemKey = this.Open(key, false))
            {
                if (itemKey == null)
                {
                    return false;
                }
                itemKey.SetValue(NameValue, name);
                return true;
            }
        }

        public bool ClearItems()
        {
            using (RegistryKey rootKey = this.Open(null, true))
            {
                // Only the item subkeys go; the root and its own values, such as Generated,
                // remain.
                foreach (string key in rootKey.GetSubKeyNames())
                {
                    rootKey.DeleteSubKeyTree(key, false);
                }
                return true;
            }
        }
    }
}
