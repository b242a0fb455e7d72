#region Using directives

using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

#endregion

namespace Solvimex.Display.Type
{
    public partial struct Luid
    {
        public Luid(uint h, int l)
        {
            this.highPart = h;
            this.lowPart = l;
        }

        public uint HighPart
        {
            get
            {
                uint result = this.highPart;
                return result;
            }
        }

        public int LowPart
        {
            get
            {
                int result = this.lowPart;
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

        /// <summary>
        /// Prints both parts in hex, high part first. A negative low part shows as two's
        /// complement, so -1 prints as "FFFFFFFF".
        /// </summary>
        public override string ToString()
        {
            int num = this.LowPart;
            uint num2 = this.HighPart;
            string result = string.Format("{0},{1}", num2.ToString("X"), num.ToString("X"));
            return result;
        }

        private readonly uint highPart;

        private readonly int lowPart;
    }
}
