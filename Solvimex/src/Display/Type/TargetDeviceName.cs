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
            bool flag = monfriendname != null;
            if (flag)
            {
                this.monitorFriendlyDeviceName = string.Copy(monfriendname);
            }
            bool flag2 = mondevpath != null;
            if (flag2)
            {
                this.monitorDevicePath = string.Copy(mondevpath);
            }
        }

        public OutputTechnology OutputType
        {
            get
            {
                OutputTechnology result = this.outputType;
                return result;
            }
        }

        public uint EdidManufactureId
        {
            get
            {
                uint result = this.edidManufactureId;
                return result;
            }
        }

        public uint EdidProductCodeId
        {
            get
            {
                uint result = this.edidProductCodeId;
                return result;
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
                bool flag = this.monitorFriendlyDeviceName == null;
                if (flag)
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
                bool flag = this.monitorDevicePath == null;
                if (flag)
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
            int num;
            if (!op_Equality(left, right))
            {
                num = 1;
            }
            else
            {
                num = 0;
            }
            bool result = num != 0;
            return result;
        }

        public override string ToString()
        {
            uint num = this.edidProductCodeId;
            uint num2 = this.edidManufactureId;
            // Both EDID ids are printed in hex, manufacturer first.
            string result = string.Format("{0}:EDID={1}:{2}", Type.OutputType.GetOutputTypeString(this.outputType), num2.ToString("X"), num.ToString("X"));
            return result;
        }

        private readonly OutputTechnology outputType;

        private readonly uint edidManufactureId;

        private readonly uint edidProductCodeId;

        private readonly string monitorFriendlyDeviceName;

        private readonly string monitorDevicePath;
    }
}
