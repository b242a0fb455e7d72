/*
 * Mutable description of a source mode: size, pixel format, position and a grid point, each with a
 * plain get/set. Its text forms pass the pixel format to OutputType.GetColorString to get a
 * readable name.
 */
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
        /// Leaves the grid at (0, 0), the same as passing new PointL(0, 0) to the five-argument
        /// constructor.
        /// </summary>
        public SourceModeInfo(uint w, uint h, ColorFormat c, PointL p)
        {
            this.width = w;
            this.height = h;
            this.pixelFormat = c;
            this.position = p;
            this.grid = new PointL(0, 0);
        }

        public uint Width
        {
            get
            {
                return this.width;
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
                return this.height;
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
                return this.pixelFormat;
            }
            set
            {
                this.pixelFormat = value;
            }
        }

        /// <summary>
        /// PointL has no setters, so moving the source means assigning a whole new PointL here.
        /// Because this is a struct, setting a property on a copy, such as one returned by another
        /// property, leaves the original unchanged.
        /// </summary>
        public PointL Position
        {
            get
            {
                return this.position;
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
                return this.grid;
            }
            set
            {
                this.grid = value;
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

        public string ColorName
        {
            get
            {
                return OutputType.GetColorString(this.PixelFormat);
            }
        }

        /// <summary>
        /// Joins the size and color name with "x" and appends the position text. A 1920 by 1080
        /// mode at (0, 0) gives "(1920x1080x", then the color name, then "+0+0)".
        /// </summary>
        public override string ToString()
        {
            checked
            {
                return string.Format("({0}x{1}x{2}{3})", new object[]
                {
                    this.Width,
                    this.Height,
                    OutputType.GetColorString(this.PixelFormat),
                    this.Position.ToString()
                });
            }
        }

        private uint width;

        private uint height;

        private ColorFormat pixelFormat;

        private PointL position;

        private PointL grid;
    }
}
