/*
 * Pixel formats whose values equal bytes per pixel, so 32 bpp gives 4 and Unknown gives 0.
 */
namespace Solvimex.Display
{
    public enum ColorFormat : int
    {
        _32bpp = 4,
        _24bpp = 3,
        _16bpp = 2,
        _8bpp = 1,
        Unknown = 0
    }
}
