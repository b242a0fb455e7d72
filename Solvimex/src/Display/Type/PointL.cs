#region Using directives

using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

#endregion

namespace Solvimex.Display.Type
{
    public partial struct PointL
    {
        /// <summary>
        /// Immutable point. Both coordinates are fixed at construction.
        /// </summary>
        public PointL(int xx, int yy)
        {
            this.x = xx;
            this.y = yy;
        }

        public int X
        {
            get
            {
                int result = this.x;
                return result;
            }
        }

        public int Y
        {
            get
            {
                int result = this.y;
                return result;
            }
        }

        /// <summary>
        /// Defined as the negation of op_Equality on ValueType arguments, so it follows whatever
        /// that equality does.
        /// </summary>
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
        /// Each value gets a leading plus sign. For example, (10, -5) prints as "+10+-5".
        /// </summary>
        public override string ToString()
        {
            string result = string.Format("+{0}+{1}", this.X, this.Y);
            return result;
        }

        private readonly int x;

        private readonly int y;
    }
}
