/*
 * Pair of unsigned coordinates, fixed at construction, with ordering operators. Less-than is
 * derived from op_Equality and op_GreaterThan instead of comparing the coordinates itself.
 */
#region Using directives

using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

#endregion

namespace Solvimex.Display.Type
{
    public partial struct Region2D : IComparable
    {
        public Region2D(uint xx, uint yy)
        {
            this.x = xx;
            this.y = yy;
        }

        public uint X
        {
            get
            {
                return this.x;
            }
        }

        public uint Y
        {
            get
            {
                return this.y;
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        [SpecialName]
        public static bool op_Inequality(ValueType left, ValueType right)
        {
            return !op_Equality(left, right);
        }

        /// <summary>
        /// Equal values give false. Otherwise the result is the opposite of op_GreaterThan, so any
        /// two values that differ and are not greater compare as less.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        [SpecialName]
        public static bool op_LessThan(ValueType left, ValueType right)
        {
            bool result;
            if (op_Equality(left, right))
            {
                result = false;
            }
            else
            {
                result = !op_GreaterThan(left, right);
            }
            return result;
        }

        /// <summary>
        /// Prints "+1920+1080" for (1920, 1080).
        /// </summary>
        public override string ToString()
        {
            return string.Format("+{0}+{1}", this.X, this.Y);
        }

        private readonly uint x;

        private readonly uint y;
    }
}
