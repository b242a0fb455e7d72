namespace Solvimex.Display
{
    public enum ColorName : int
    {
        /// <summary>
        /// -1 keeps Unknown outside the channel indices 0 to 3.
        /// </summary>
        Unkown = -1,
        //decimal order reflect the pixel arrangement for MS Windows specification.
        Red = 0,
        Green = 1,
        Blue = 2,
        Alpha = 3
    }
}
