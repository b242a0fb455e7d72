/*
 * Rectangle kept as four edges plus cached width and height. Each edge setter recomputes the
 * matching size, so the cache stays in step with the edges. Moving one edge leaves the opposite
 * edge in place, so the size changes instead of the rectangle shifting.
 */
#region Using directives

using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

#endregion

namespace Solvimex.Display.Type
{
    public partial struct Rect
    {
        /// <summary>
        /// Right minus Left with no clamping, so a Right below Left gives a negative width; in
        /// checked arithmetic, an out-of-range difference throws OverflowException.
        /// </summary>
        private void calcWidth()
        {
            checked
            {
                this.width = this.right - this.left;
            }
        }

        private void calcHeight()
        {
            checked
            {
                this.height = this.bottom - this.top;
            }
        }

        /// <summary>
        /// Same as Left. Setting X to 30 on Rect(10, 20, 100, 50) keeps Right at 110 and makes
        /// Width 80.
        /// </summary>
        public int X
        {
            get
            {
                return this.left;
            }
            set
            {
                this.left = value;
                this.calcWidth();
            }
        }

        /// <summary>
        /// Integer division truncates: left 0 and width 5 give MidX 2.
        /// </summary>
        public int MidX
        {
            get
            {
                checked
                {
                    return this.left + this.width / 2;
                }
            }
        }

        public int Left
        {
            get
            {
                return this.left;
            }
            set
            {
                this.left = value;
                this.calcWidth();
            }
        }

        public int Right
        {
            get
            {
                return this.right;
            }
            set
            {
                this.right = value;
                this.calcWidth();
            }
        }

        public int Width
        {
            get
            {
                return this.width;
            }
        }

        /// <summary>
        /// Same as Top: setting Y moves only the top edge, so Bottom stays put and Height changes.
        /// </summary>
        public int Y
        {
            get
            {
                return this.top;
            }
            set
            {
                this.top = value;
                this.calcHeight();
            }
        }

        public int MidY
        {
            get
            {
                checked
                {
                    return this.top + this.height / 2;
                }
            }
        }

        public int Top
        {
            get
            {
                return this.top;
            }
            set
            {
                this.top = value;
                this.calcHeight();
            }
        }

        public int Bottom
        {
            get
            {
                return this.bottom;
            }
            set
            {
                this.bottom = value;
                this.calcHeight();
            }
        }

        public int Height
        {
            get
            {
                return this.height;
            }
        }

        /// <summary>
        /// The call to this() zeroes every field first, so all fields are assigned before calcWidth
        /// and calcHeight run on the struct. Width and height become far edges: (10, 20, 100, 50)
        /// yields Right 110 and Bottom 70.
        /// </summary>
        public Rect(int xx, int yy, int width, int height) : this()
        {
            this.left = xx;
            this.top = yy;
            checked
            {
                this.right = this.left + width;
                this.bottom = this.top + height;
                this.calcWidth();
                this.calcHeight();
            }
        }

        /// <summary>
        /// Struct arguments arrive boxed as ValueType; the result negates op_Equality.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        [SpecialName]
        public static bool op_Inequality(ValueType left, ValueType right)
        {
            return !op_Equality(left, right);
        }

        private int left;

        private int right;

        private int top;

        private int bottom;

        private int width;

        private int height;
    }
}
