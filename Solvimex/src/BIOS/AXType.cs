/*
 * Get, set, open and close codes for SCI and HCI, each held in bits 8–15.
 */
namespace Solvimex.BIOS
{
    internal enum AXType : uint
    {
        CloseSCI = 0x0000F200,
        SetSCI = 0x0000F400,
        GetSCI = 0x0000F300,
        OpenSCI = 0x0000F100,
        SetHCI = 0x0000FF00,
        GetHCI = 0x0000FE00
    }
}
