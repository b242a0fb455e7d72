/*
 * Describes a display target: its output technology, the EDID manufacturer and product ids, and an
 * optional friendly name and device path. Every field is set once in the constructor and read
 * through getters, which turn a missing string into an empty one so callers never get null.
 * ToString uses only the technology and the two ids and leaves both strings out.
 */
#region Using directives

using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

#endregion

namespace Solvimex.Display.Type
{
    public partial struct TargetDeviceName
    {
        /// <summary>
        /// Null names are stored as null. Non-null names are copied in.
        /// </summary>
        public TargetDeviceName(OutputTechnology outputtype, uint edidmanid, uint edidproid, string monfriendname, string mondevpath) : this()
        {
            this.outputType = outputtype;
            this.edidManufactureId = edidmanid;
            this.edidProductCodeId = edidproid;
            // The this() initializer leaves both string fields null, so skipping a null argument
            // keeps the field null, and the getters later read it as empty.
            if (monfriendname != null)
            {
                this.monitorFriendlyDeviceName = string.Copy(monfriendname);
            }
            if (mondevpath != null)
            {
                this.monitorDevicePath = string.Copy(mondevpath);
            }
        }

        public OutputTechnology OutputType
        {
            get
            {
                return this.outputType;
            }
        }

        public uint EdidManufactureId
        {
            get
            {
                return this.edidManufactureId;
            }
        }

        public uint EdidProductCodeId
        {
            get
            {
                return this.edidProductCodeId;
            }
        }

        /// <summary>
        /// A null name reads as "". Otherwise the caller gets a copy.
        /// </summary>
        public string MonitorFriendlyDeviceName
        {
            get
            {
                string result;
                // The empty-string substitution means a caller cannot tell a name that was never
                // given from one passed in as an empty string.
                if (this.monitorFriendlyDeviceName == null)
                {
                    result = "";
                }
                else
                {
                    result = string.Copy(this.monitorFriendlyDeviceName);
                }
                return result;
            }
        }

        public string MonitorDevicePath
        {
            get
            {
                string result;
                // The device path follows the same null-to-empty rule as the friendly name, so
                // this property also never returns null.
                if (this.monitorDevicePath == null)
                {
                    result = "";
                }
                else
                {
                    result = string.Copy(this.monitorDevicePath);
                }
                return result;
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        [SpecialName]
        public static bool op_Inequality(ValueType left, ValueType right)
        {
            // Both operands are boxed as ValueType, and the result is the opposite of op_Equality.
            return !op_Equality(left, right);
        }

        public override string ToString()
        {
            // Both EDID ids are printed in hex, manufacturer first.
            return string.Format("{0}:EDID={1}:{2}", Type.OutputType.GetOutputTypeString(this.outputType), this.edidManufactureId.ToString("X"), this.edidProductCodeId.ToString("X"));
        }

        private readonly OutputTechnology outputType;

        private readonly uint edidManufactureId;

        private readonly uint edidProductCodeId;

        private readonly string monitorFriendlyDeviceName;

        private readonly string monitorDevicePath;
    }
}
