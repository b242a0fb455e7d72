/*
 * Integer point whose X and Y are fixed at construction and only read afterward.
 */
#region Using directives

using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

#endregion

namespace Solvimex.Display.Type
{
    public partial struct PointL
    {
        public PointL(int xx, int yy)
        {
            this.x = xx;
            this.y = yy;
        }

        public int X
        {
            get
            {
                return this.x;
            }
        }

        public int Y
        {
            get
            {
                return this.y;
            }
        }

        /// <summary>
        /// Takes ValueType, so struct arguments arrive boxed; the result is the negation of
        /// op_Equality.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        [SpecialName]
        public static bool op_Inequality(ValueType left, ValueType right)
        {
            return !op_Equality(left, right);
        }

        /// <summary>
        /// Every coordinate gets a leading plus sign, so (3, -4) prints "+3+-4".
        /// </summary>
        public override string ToString()
        {
            return string.Format("+{0}+{1}", this.X, this.Y);
        }

        private readonly int x;

        private readonly int y;
    }
}
