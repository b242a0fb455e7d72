/*
 * Groups three 16-bit arrays, one each for red, green and blue.
 */
using System;

namespace Solvimex.Display.Type
{
    public struct GammaArray
    {
        public UInt16[] Red;
        public UInt16[] Green;
        public UInt16[] Blue;
    }
}
