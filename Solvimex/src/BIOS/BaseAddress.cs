/*
 * Fixed 32-bit addresses, some just under 4 GB and some under 1 MB, named for machine ID, version,
 * date and EC values.
 */
namespace Solvimex.BIOS
{
    internal enum BaseAddress : uint
    {
        MachineID1 = 0xFFFF_FFFE,
        MachineID2 = 0xFFFF_FFFA,
        BootBlockVersion = 0xFFFF_C018,
        SCTEntry = 0x000FE706,
        ECType = 0xFFFF_C020,
        SystemBlockVersion = 0x000FE008,
        SystemBlockDate = 0x000FFFF5
    }
}
