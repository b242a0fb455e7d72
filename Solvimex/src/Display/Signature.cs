/*
 * Collects string constants: key paths under Software\SOLVIMEX\DisplayConfig, an Order value name,
 * and short names for device kinds. The paths carry no hive, so callers choose where they are
 * opened.
 */
#region Using directives


#endregion

namespace Solvimex.Display
{
    internal class Signature
    {
        public const string DisplayConfigRootKey = "Software\\SOLVIMEX\\DisplayConfig";

        /// <summary>
        /// Cache, Items, AutoSave and Zoom are all subkeys of DisplayConfigRootKey, so deleting the
        /// root key also removes them.
        /// </summary>
        public const string DisplayConfigCacheRootKey = "Software\\SOLVIMEX\\DisplayConfig\\Cache";

        public const string DisplayConfigItemKey = "Software\\SOLVIMEX\\DisplayConfig\\Items";

        public const string DisplayConfigAutoSaveRootKey = "Software\\SOLVIMEX\\DisplayConfig\\AutoSave";

        public const string DisplayConfigZoomRootKey = "Software\\SOLVIMEX\\DisplayConfig\\Zoom";

        /// <summary>
        /// Differs only in letter case from the other roots. Windows registry key names are
        /// case-insensitive, so if this is opened there it lands under the same DisplayConfig key.
        /// </summary>
        public const string DisplayConfigWorkaroundKey = "Software\\Solvimex\\DisplayConfig\\WA";

        public const string DisplayConfigOrderValue = "Order";

        public const string DisplayConfigDeviceInternalKey = "internal";

        public const string DisplayConfigDeviceExtendKey = "extend";

        public const string DisplayConfigDeviceSwitchKey = "switch";

        public const string DisplayConfigDeviceCloneKey = "clone";

        public const string DisplayConfigDeviceExternalKey = "external";

        public const string DisplayConfigDeviceConfKey = "conf";

        public const string DisplayConfigDeviceSaveKey = "save";
    }
}
