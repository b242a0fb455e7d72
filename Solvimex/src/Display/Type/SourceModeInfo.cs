#region Using directives

using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

#endregion

namespace Solvimex.Display.Type
{
    public partial struct SourceModeInfo
    {
        public SourceModeInfo(uint w, uint h, ColorFormat c, PointL p, PointL g)
        {
            this.width = w;
            this.height = h;
            this.pixelFormat = c;
            this.position = p;
            this.grid = g;
        }

        /// <summary>
        /// When no grid is given, it defaults to (0,0).
        /// </summary>
        public SourceModeInfo(uint w, uint h, ColorFormat c, PointL p)
        {
            this.width = w;
            this.height = h;
            this.pixelFormat = c;
            this.position = p;
            PointL p2 = new PointL(0, 0);
            this.grid = p2;
        }

        /// <summary>
        /// This is a mutable struct, so setting a property on a copy, such as one returned from
        /// another property, leaves the original unchanged.
        /// </summary>
        public uint Width
        {
            get
            {
                uint result = this.width;
                return result;
            }
            set
            {
                this.width = value;
            }
        }

        public uint Height
        {
            get
            {
                uint result = this.height;
                return result;
            }
            set
            {
                this.height = value;
            }
        }

        public ColorFormat PixelFormat
        {
            get
            {
                ColorFormat result = this.pixelFormat;
                return result;
            }
            set
            {
                this.pixelFormat = value;
            }
        }

        public PointL Position
        {
            get
            {
                PointL result = this.position;
                return result;
            }
            set
            {
                this.position = value;
            }
        }

        public PointL Grid
        {
            get
            {
                PointL result = this.grid;
                return result;
            }
            set
            {
                this.grid = value;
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

        public string ColorName
        {
            get
            {
                string colorString = OutputType.GetColorString(this.PixelFormat);
                return colorString;
            }
        }

        /// <summary>
        /// The grid is left out of the text. A 1920 by 1080 mode at the origin prints as
        /// "(1920x1080x" followed by the color name and "+0+0)".
        /// </summary>
        public override string ToString()
        {
            checked
            {
                string result = string.Format("({0}x{1}x{2}{3})", new object[]
                {
                    this.Width,
                    this.Height,
                    OutputType.GetColorString(this.PixelFormat),
                    this.Position.ToString()
                });
                return result;
            }
        }

        private uint width;

        private uint height;

        private ColorFormat pixelFormat;

        private PointL position;

        private PointL grid;
    }
}
