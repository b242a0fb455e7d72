/*
 * Holds one display target mode as a mutable value type: the signal timing (pixel rate, horizontal
 * and vertical sync frequencies, active and total sizes, video standard, scanline ordering), plus
 * per-channel gamma, contrast and brightness settings and an optional gamma table. The constructor
 * fills only the timing part. Every other member starts at its default and is set afterwards
 * through the properties. Each property reads or writes its backing field directly, with no
 * checks, conversion or dependence on any other member. Because it is a struct, each assignment or
 * pass by value copies all of these fields.
 */
using System;
using System.Runtime.InteropServices;

namespace Solvimex.Display.Type
{
    public struct TargetModeInfo
    {
        /// <summary>
        /// No setter in this struct checks ranges or the relation between fields. A negative pixel
        /// rate, or a MinContrast larger than MaxContrast, is stored exactly as given.
        /// </summary>
        private long pixelRate;
        private Rational hsyncFreq;
        private Rational vsyncFreq;
        private Region2D activeSize;
        private Region2D totalSize;
        private uint videoStandard;
        private ScanlineOrdering scanLineOrdering;
        /// <summary>
        /// The color fields are not taken by the constructor, so a mode built with it has zero here
        /// until the properties are set. Within each group the order is red, blue, green.
        /// </summary>
        private int gammaRed;
        private int gammaBlue;
        private int gammaGreen;
        /// <summary>
        /// Nothing in this struct keeps RedContrast, BlueContrast or GreenContrast between
        /// MinContrast and MaxContrast. The same holds for the brightness group.
        /// </summary>
        private int minContrast;
        private int maxContrast;
        private int contrastRed;
        private int contrastBlue;
        private int contrastGreen;
        private int minBrightness;
        private int maxBrightness;
        private int brightnessRed;
        private int brightnessBlue;
        private int brightnessGreen;
        /// <summary>
        /// This is a public field rather than a property. Nothing here ties it to IsUseGammaTable,
        /// so setting either one leaves the other unchanged.
        /// </summary>
        public GammaArray GammaTable;
        /// <summary>
        /// Defaults to false, including after the seven-argument constructor runs.
        /// </summary>
        private bool isUseGammaTable;
        public long PixelRate
        {
            get
            {
                return pixelRate;
            }
            set
            {
                pixelRate = value;
            }
        }
        public Rational hSyncFreq
        {
            get
            {
                return hsyncFreq;
            }
            set
            {
                hsyncFreq = value;
            }
        }
        public Rational vSyncFreq
        {
            get
            {
                return vsyncFreq;
            }
            set
            {
                vsyncFreq = value;
            }
        }
        public Region2D ActiveSize
        {
            get
            {
                return activeSize;
            }
            set
            {
                activeSize = value;
            }
        }
        public Region2D TotalSize
        {
            get
            {
                return totalSize;
            }
            set
            {
                totalSize = value;
            }
        }
        public uint VideoStandard
        {
            get
            {
                return videoStandard;
            }
            set
            {
                videoStandard = value;
            }
        }
        public ScanlineOrdering ScanLineOrdering
        {
            get
            {
                return scanLineOrdering;
            }
            set
            {
                scanLineOrdering = value;
            }
        }
        public int RedGamma
        {
            get
            {
                return gammaRed;
            }
            set
            {
                gammaRed = value;
            }
        }
        public int BlueGamma
        {
            get
            {
                return gammaBlue;
            }
            set
            {
                gammaBlue = value;
            }
        }
        public int GreenGamma
        {
            get
            {
                return gammaGreen;
            }
            set
            {
                gammaGreen = value;
            }
        }
        public int MinContrast
        {
            get
            {
                return minContrast;
            }
            set
            {
                minContrast = value;
            }
        }
        public int MaxContrast
        {
            get
            {
                return maxContrast;
            }
            set
            {
                maxContrast = value;
            }
        }
        public int RedContrast
        {
            get
            {
                return contrastRed;
            }
            set
            {
                contrastRed = value;
            }
        }
        public int BlueContrast
        {
            get
            {
                return contrastBlue;
            }
            set
            {
                contrastBlue = value;
            }
        }
        public int GreenContrast
        {
            get
            {
                return contrastGreen;
            }
            set
            {
                contrastGreen = value;
            }
        }
        public int MinBrightness
        {
            get
            {
                return minBrightness;
            }
            set
            {
                minBrightness = value;
            }
        }
        public int MaxBrightness
        {
            get
            {
                return maxBrightness;
            }
            set
            {
                maxBrightness = value;
            }
        }
        public int RedBrightness
        {
            get
            {
                return brightnessRed;
            }
            set
            {
                brightnessRed = value;
            }
        }
        public int BlueBrightness
        {
            get
            {
                return brightnessBlue;
            }
            set
            {
                brightnessBlue = value;
            }
        }
        public int GreenBrightness
        {
            get
            {
                return brightnessGreen;
            }
            set
            {
                brightnessGreen = value;
            }
        }
        public bool IsUseGammaTable
        {
            // U1 marshals the getter's bool as a single byte when the accessor is called across an
            // interop boundary, rather than as the default four-byte Win32 BOOL.
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return isUseGammaTable;
            }
            // The setter's incoming bool also uses the one-byte U1 form, so both accessors agree
            // on the size.
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                isUseGammaTable = value;
            }
        }
        /// <summary>
        /// Takes only the timing values, in the same order as the fields they fill. Each argument
        /// is stored unchanged.
        /// </summary>
        public TargetModeInfo(long pr, Rational hsync, Rational vsync, Region2D active, Region2D total, uint vs, ScanlineOrdering slo)
            : this()
        {
            this.pixelRate = pr;
            this.hsyncFreq = hsync;
            this.vsyncFreq = vsync;
            this.activeSize = active;
            this.totalSize = total;
            this.videoStandard = vs;
            this.scanLineOrdering = slo;
        }
    }
}
