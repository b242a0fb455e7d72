/*
 * EC configuration selectors: EC1_1 is zero, and the others are 0x20, 0x30 and 0x40.
 */
namespace Solvimex.BIOS
{
    internal enum ECConfigType : uint
    {
        EC1_1 = 0x00000000,
        EC1_2 = 0x00000020,
        EC2_1 = 0x00000030,
        EC2_2 = 0x00000040
    }
}
