/*
 * Holds a two-part identifier, an unsigned high part and a signed low part, which are fixed at
 * construction and exposed read-only. Inequality is the negation of op_Equality, and the text form
 * prints both parts in hex.
 */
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
                return this.highPart;
            }
        }

        public int LowPart
        {
            get
            {
                return this.lowPart;
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        [SpecialName]
        public static bool op_Inequality(ValueType left, ValueType right)
        {
            // The operands are passed as ValueType, so both are boxed, and the result is simply
            // the opposite of whatever op_Equality returns.
            return !op_Equality(left, right);
        }

        /// <summary>
        /// Prints both parts in hex, high part first. A negative low part shows as two's
        /// complement, so -1 prints as "FFFFFFFF".
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0},{1}", this.HighPart.ToString("X"), this.LowPart.ToString("X"));
        }

        private readonly uint highPart;

        private readonly int lowPart;
    }
}
