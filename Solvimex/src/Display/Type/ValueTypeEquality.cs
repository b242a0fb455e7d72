/*
 * Gives a set of interop structs an op_Equality over ValueType that hands both operands to the
 * static object.Equals. Region2D also gets an ordering, X first and then Y, through
 * op_GreaterThan, and CompareTo builds on both. The MarshalAs attribute marshals the bool result
 * as a single byte.
 */
#region Using directives

using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

#endregion

namespace Solvimex.Display.Type
{
    // op_Inequality の相手方: 各フィールドが等しいとき等しい
    public partial struct Luid
    {
        [return: MarshalAs(UnmanagedType.U1)]
        [SpecialName]
        public static bool op_Equality(ValueType left, ValueType right) { return Equals(left, right); }
    }

    public partial struct PointL
    {
        [return: MarshalAs(UnmanagedType.U1)]
        [SpecialName]
        public static bool op_Equality(ValueType left, ValueType right) { return Equals(left, right); }
    }

    public partial struct Rational
    {
        [return: MarshalAs(UnmanagedType.U1)]
        [SpecialName]
        public static bool op_Equality(ValueType left, ValueType right) { return Equals(left, right); }
    }

    public partial struct Rect
    {
        [return: MarshalAs(UnmanagedType.U1)]
        [SpecialName]
        public static bool op_Equality(ValueType left, ValueType right) { return Equals(left, right); }
    }

    public partial struct SourceModeInfo
    {
        [return: MarshalAs(UnmanagedType.U1)]
        [SpecialName]
        public static bool op_Equality(ValueType left, ValueType right) { return Equals(left, right); }
    }

    public partial struct TargetDeviceName
    {
        [return: MarshalAs(UnmanagedType.U1)]
        [SpecialName]
        public static bool op_Equality(ValueType left, ValueType right) { return Equals(left, right); }
    }

    /// <summary>
    /// X を先に、等しければ Y で比べる。
    /// </summary>
    public partial struct Region2D
    {
        [return: MarshalAs(UnmanagedType.U1)]
        [SpecialName]
        public static bool op_Equality(ValueType left, ValueType right) { return Equals(left, right); }

        [return: MarshalAs(UnmanagedType.U1)]
        [SpecialName]
        public static bool op_GreaterThan(ValueType left, ValueType right)
        {
            Region2D l = (Region2D)left;
            Region2D r = (Region2D)right;
            // For example, (2,5) against (2,3) is greater because the Xs tie and 5 > 3, while
            // (1,9) against (2,0) is not, because X decides first.
            return l.X > r.X || (l.X == r.X && l.Y > r.Y);
        }

        public int CompareTo(object obj)
        {
            // obj must be a boxed Region2D. Equality is tested first, so -1 means strictly less,
            // never equal.
            if (op_Equality(this, (ValueType)obj))
            {
                return 0;
            }
            return op_GreaterThan(this, (ValueType)obj) ? 1 : -1;
        }
    }
}
