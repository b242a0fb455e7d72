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
        /// Width must always equal right - left. Every setter of a horizontal edge calls this, and
        /// checked arithmetic throws OverflowException on overflow.
        /// </summary>
        private void calcWidth()
        {
            checked
            {
                this.width = this.right - this.left;
            }
        }

        /// <summary>
        /// Height must always equal bottom - top, kept current by every vertical edge setter.
        /// </summary>
        private void calcHeight()
        {
            checked
            {
                this.height = this.bottom - this.top;
            }
        }

        public int X
        {
            get
            {
                int result = this.left;
                return result;
            }
            // Setting X moves only the left edge, so the size changes rather than the rectangle
            // moving. For example, (0,0,100,50) with X = 10 gets width 90.
            set
            {
                this.left = value;
                this.calcWidth();
            }
        }

        public int MidX
        {
            get
            {
                int result;
                checked
                {
                    // Integer division truncates. Left 0 with width 5 gives MidX 2.
                    int num = this.left + this.width / 2;
                    result = num;
                }
                return result;
            }
        }

        public int Left
        {
            get
            {
                int result = this.left;
                return result;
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
                int result = this.right;
                return result;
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
                int result = this.width;
                return result;
            }
        }

        public int Y
        {
            get
            {
                int result = this.top;
                return result;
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
                int result;
                checked
                {
                    int num = this.top + this.height / 2;
                    result = num;
                }
                return result;
            }
        }

        public int Top
        {
            get
            {
                int result = this.top;
                return result;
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
                int result = this.bottom;
                return result;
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
                int result = this.height;
                return result;
            }
        }

        /// <summary>
        /// The right and bottom edges come from the given size, and then the cached size is
        /// recomputed from the edges. For example, (10,20,100,50) gives right 110 and bottom 70.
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

        private int left;

        private int right;

        private int top;

        private int bottom;

        private int width;

        private int height;
    }
}
