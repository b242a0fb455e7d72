/*
 * Reads firmware, embedded-controller and docking identification for one machine. Table-based
 * getters locate a signed table with getSignatureBaseAddress and read at fixed offsets from its
 * base. When the signature is absent they fall back to another table or to a fixed BaseAddress
 * entry, and searchString scans linearly when only a marker string is known. The controller
 * version getters pick their source from the low four bits of register 0: a value of 1 means live
 * registers are read; otherwise an SCT table word or null is returned.
 */
#region Using directives

using System;
using System.Threading;

#endregion

namespace Solvimex.BIOS
{
    internal partial class BIOSHandler : TVald
    {
        /// <summary>
        /// Returns the address of the first position in the window starting at baseAddress where
        /// the whole signature fits and matches, or 0 when none does.
        /// </summary>
        private uint searchString(string signature, uint baseAddress, uint searchLength)
        {
            uint result;
            checked
            {
                // An empty signature, or one longer than the window, returns 0 without reading
                // memory.
                if (signature.Length <= 0)
                {
                    result = 0u;
                }
                else
                {
                    if (signature.Length > searchLength)
                    {
                        result = 0u;
                    }
                    else
                    {
                        string first = signature.Substring(0, 1);
                        string rest = signature.Substring(1, signature.Length - 1);
                        result = 0u;
                        uint offset = 0u;
                        // The length check above keeps this difference non-negative. The last
                        // offset tried leaves room for the full signature: a 4096-byte window and
                        // an 8-character signature check offsets 0 through 4088.
                        while (offset <= (uint)((long)searchLength - (long)signature.Length))
                        {
                            // Matching the first character alone lets && skip the longer read
                            // wherever that character differs. In the checked block, an address
                            // sum past uint.MaxValue throws OverflowException instead of wrapping.
                            if (this.memoryValue2String(baseAddress + offset, 1) == first && this.memoryValue2String(baseAddress + offset + 1u, signature.Length - 1) == rest)
                            {
                                result = baseAddress + offset;
                                break;
                            }
                            offset += 1u;
                        }
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// With a $TIT table, the word at base + 4 bounds a walk over 8-byte entries starting at
        /// base + 8. The first entry whose first word is 6 and second word is 5 supplies the
        /// address stored at its offset 4. Without $TIT, the value is read from SCT base + 983050,
        /// or from the fixed MachineID1 address when SCT is also absent.
        /// </summary>
        public byte GetLegacyMachineID1()
        {
            checked
            {
                byte legacyMachineId;
                uint fixedTabBaseAddress = this.getSignatureBaseAddress("$TIT");
                if (fixedTabBaseAddress > 0u)
                {
                    ushort tableLength = this.TableEntryValue(fixedTabBaseAddress + 4u);
                    uint machineIdAddress = 0u;
                    uint entry = 8u;
                    // A table length of 32 checks the entries at offsets 8, 16 and 24; an entry
                    // starting at the length itself is not read.
                    while (entry < tableLength)
                    {
                        if (this.TableEntryValue(fixedTabBaseAddress + entry) == 6 && this.TableEntryValue(fixedTabBaseAddress + entry + 2u) == 5)
                        {
                            machineIdAddress = this.Table1EntryValue(fixedTabBaseAddress + entry + 4u);
                            break;
                        }
                        entry += 8u;
                    }
                    // No matching entry, or an entry that stores address 0, falls back to the
                    // fixed MachineID1 address.
                    if (machineIdAddress == 0u)
                    {
                        machineIdAddress = (uint)BaseAddress.MachineID1;
                    }
                    legacyMachineId = this.memoryValue2ULong2Byte(machineIdAddress);
                }
                else
                {
                    fixedTabBaseAddress = this.getSignatureBaseAddress("SCT");
                    if (fixedTabBaseAddress > 0u)
                    {
                        legacyMachineId = this.memoryValue2ULong2Byte(fixedTabBaseAddress + 983050u);
                    }
                    else
                    {
                        legacyMachineId = this.memoryValue2ULong2Byte((uint)BaseAddress.MachineID1);
                    }
                }
                return legacyMachineId;
            }
        }

        /// <summary>
        /// Follows GetLegacyMachineID1 but reads one address further: the $TIT entry's address plus
        /// 1, or SCT base + 983051 instead of + 983050. When $TIT is absent, a $BID table is tried
        /// before SCT, with its value at base + 5.
        /// </summary>
        public ushort GetLegacyMachineID2()
        {
            checked
            {
                ushort legacyMachineId;
                uint fixedTabBaseAddress = this.getSignatureBaseAddress("$TIT");
                if (fixedTabBaseAddress > 0u)
                {
                    ushort tableLength = this.TableEntryValue(fixedTabBaseAddress + 4u);
                    uint machineIdAddress = 0u;
                    uint entry = 8u;
                    while (entry < tableLength)
                    {
                        if (this.TableEntryValue(fixedTabBaseAddress + entry) == 6 && this.TableEntryValue(fixedTabBaseAddress + entry + 2u) == 5)
                        {
                            // The 1 is added before the zero test below, so a matching entry never
                            // falls back to MachineID2, even when its stored address is 0.
                            machineIdAddress = this.Table1EntryValue(fixedTabBaseAddress + entry + 4u) + 1u;
                            break;
                        }
                        entry += 8u;
                    }
                    if (machineIdAddress == 0u)
                    {
                        machineIdAddress = (uint)BaseAddress.MachineID2;
                    }
                    legacyMachineId = this.memoryValue2ULong2Byte(machineIdAddress);
                }
                else
                {
                    fixedTabBaseAddress = this.getSignatureBaseAddress("$BID");
                    if (fixedTabBaseAddress > 0u)
                    {
                        legacyMachineId = this.TableEntryValue(fixedTabBaseAddress + 5u);
                    }
                    else
                    {
                        fixedTabBaseAddress = this.getSignatureBaseAddress("SCT");
                        if (fixedTabBaseAddress > 0u)
                        {
                            legacyMachineId = this.TableEntryValue(fixedTabBaseAddress + 983051u);
                        }
                        else
                        {
                            legacyMachineId = this.TableEntryValue((uint)BaseAddress.MachineID2);
                        }
                    }
                }
                return legacyMachineId;
            }
        }

        /// <summary>
        /// Scores three probes: HCI support adds 7, the SOLVIMEX string within 4096 bytes from
        /// 1040384 adds 1, and a $BID table adds 1.
        /// </summary>
        public string GetMachineTypeName()
        {
            string result;
            int score = 0;
            checked
            {
                if (this.IsSupportHCI())
                {
                    score += 7;
                }
                if (this.searchString("SOLVIMEX", 1040384u, 4096u) != 0u)
                {
                    score++;
                }
                if (this.getSignatureBaseAddress("$BID") != 0u)
                {
                    score++;
                }
                // Possible totals are 0 (nothing found), 1 or 2 (markers without HCI), 7 (HCI
                // alone), 8 (HCI with one marker) and 9 (all three). For example, HCI plus $BID
                // without the string scores 8.
                switch (score)
                {
                    case 0:
                        result = "Non-Solvimex Bios";
                        break;
                    case 1:
                    case 2:
                    case 3:
                    case 4:
                    case 5:
                    case 6:
                        result = "SOLVIMEX Bios(Not support HCI)";
                        break;
                    case 7:
                        result = "Non-Solvimex Bios(Support HCI)";
                        break;
                    case 8:
                        result = "Solvimex Bios(without HCI 0069H function)";
                        break;
                    case 9:
                        result = "Solvimex Bios(with HCI 0069H function)";
                        break;
                    default:
                        result = "Other undefined Machine";
                        break;
                }
                return result;
            }
        }

        public string GetBootBlockVersion()
        {
            string result;
            checked
            {
                // With a $BID table, 8 characters are read 12 bytes past its base; otherwise 6
                // characters are read from the fixed BootBlockVersion address.
                uint bidAddress = this.getSignatureBaseAddress("$BID");
                if (bidAddress > 0u)
                {
                    result = this.memoryValue2String(bidAddress + 12u, 8);
                }
                else
                {
                    result = this.memoryValue2String((uint)BaseAddress.BootBlockVersion, 6);
                }
                return result;
            }
        }

        public string GetSystemBIOSVersion()
        {
            checked
            {
                return this.memoryValue2String((uint)BaseAddress.SystemBlockVersion, 7);
            }
        }

        public string GetSystemBIOSDate()
        {
            checked
            {
                return this.memoryValue2String((uint)BaseAddress.SystemBlockDate, 8);
            }
        }

        public string GetECType()
        {
            return this.memoryValue2String((uint)BaseAddress.ECType, 4);
        }

        public byte GetECRegister00()
        {
            checked
            {
                return this.ReadECConfig(ECConfigType.EC1_1, 0);
            }
        }

        public string GetVBIOSVersion()
        {
            string result;
            checked
            {
                // Scans 8192 bytes from 786432 for SOLVIMEX and reads 6 characters starting 19
                // bytes after the match. Returns null when the marker is not found.
                uint signatureAddress = this.searchString("SOLVIMEX", 786432u, 8192u);
                if (signatureAddress > 0u)
                {
                    result = this.memoryValue2String(signatureAddress + 19u, 6);
                }
                else
                {
                    result = null;
                }
                return result;
            }
        }

        public string GetECVersion()
        {
            string result;
            checked
            {
                // A register 0 value of 33 has low bits 1, so the live path is taken. Both parts
                // are formatted in hex, so registers 193 = 1 and 192 = 5 give "v1.05".
                if ((this.ReadECConfig(ECConfigType.EC1_1, 0) & 15) == 1)
                {
                    result = string.Format("v{0:X}.{1:X2}", this.ReadECConfig(ECConfigType.EC1_1, 193), this.ReadECConfig(ECConfigType.EC1_1, 192));
                }
                else
                {
                    uint sctAddress = this.getSignatureBaseAddress("SCT");
                    if (sctAddress > 0u)
                    {
                        ushort version = this.TableEntryValue(sctAddress + 983072u);
                        // In the SCT word, the low byte is the major part and the high byte the
                        // minor part. A word of 2561 gives major 1 and minor 10, printed "v1.0A".
                        result = string.Format("v{0:X}.{1:X2}", version & 255, (version & 65280) >> 8);
                    }
                    else
                    {
                        result = null;
                    }
                }
                return result;
            }
        }

        public string GetKBCVersion()
        {
            string result;
            checked
            {
                // Only the live-register path exists here: registers 206 (major) and 205 (minor)
                // are read when the low bits are 1; otherwise the result is null.
                if ((this.ReadECConfig(ECConfigType.EC1_1, 0) & 15) == 1)
                {
                    result = string.Format("v{0:X}.{1:X2}", this.ReadECConfig(ECConfigType.EC1_1, 206), this.ReadECConfig(ECConfigType.EC1_1, 205));
                }
                else
                {
                    result = null;
                }
                return result;
            }
        }

        public string GetPSCVersion()
        {
            string result;
            checked
            {
                // Uses the same source choice as GetECVersion, with registers 197 and 196, or the
                // SCT word at base + 983070, whose low byte is the major part.
                if ((this.ReadECConfig(ECConfigType.EC1_1, 0) & 15) == 1)
                {
                    result = string.Format("v{0:X}.{1:X2}", this.ReadECConfig(ECConfigType.EC1_1, 197), this.ReadECConfig(ECConfigType.EC1_1, 196));
                }
                else
                {
                    uint sctAddress = this.getSignatureBaseAddress("SCT");
                    if (sctAddress > 0u)
                    {
                        ushort version = this.TableEntryValue(sctAddress + 983070u);
                        result = string.Format("v{0:X}.{1:X2}", version & 255, (version & 65280) >> 8);
                    }
                    else
                    {
                        result = null;
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Runs two controller transactions, one after writing 224 and one after writing 225 to
        /// register 145. Each transaction starts by writing 1 to register 130. It then waits up to
        /// 5 x 10 ms for register 128 to read exactly 128, then up to 20 x 10 ms for register 159
        /// to read 146, and finally takes a byte from register 154. The first byte is the major
        /// part and the second the minor. Any write failure or timeout throws; register 129 is
        /// restored either way.
        /// </summary>
        public string GetPSCVersionByI2C()
        {
            string result;
            byte[,] setupWrites = null;
            byte savedRegister129 = 0;
            try
            {
                checked
                {
                    // Bit 7 of register 128 must be set before anything is written. If it is not,
                    // this throws while setupWrites is still null, so finally leaves register 129
                    // untouched.
                    byte value = this.ReadECConfig(ECConfigType.EC1_1, 128);
                    if ((value & 128) != 128)
                    {
                        throw new Exception(string.Format("Config 80h bit7 is Zero val = {0:X2}h", value));
                    }
                    // Register 129 is saved here and written back in finally, whether or not the
                    // transactions succeed.
                    savedRegister129 = this.ReadECConfig(ECConfigType.EC1_1, 129);
                    // Each row is a (register, value) pair written in order: 129 gets 0, 131 gets
                    // 40 and 144 gets 1. Once this array is assigned, finally will write register
                    // 129 back.
                    setupWrites = new byte[,]
                    {
                        {
                            129,
                            0
                        },
                        {
                            131,
                            40
                        },
                        {
                            144,
                            1
                        }
                    };
                    for (int i = 0; i < 3; i++)
                    {
                        if (!this.WriteECConfig(ECConfigType.EC1_1, setupWrites[i, 0], setupWrites[i, 1]))
                        {
                            throw new Exception(string.Format("Write at {0:X2} val = {1:X2}", setupWrites[i, 0], setupWrites[i, 1]));
                        }
                    }
                    // Writing 224 selects the byte for the first transaction; the second
                    // transaction repeats the same steps with 225.
                    if (!this.WriteECConfig(ECConfigType.EC1_1, 145, 224))
                    {
                        throw new Exception(string.Format("Write at {0:X2} val = {1:X2}", 145, 224));
                    }
                    if (!this.WriteECConfig(ECConfigType.EC1_1, 130, 1))
                    {
                        throw new Exception(string.Format("Write at {0:X2} val = {1:X2}", 130, 1));
                    }
                    value = 0;
                    // Each miss sleeps 10 ms, including the last, so a timeout costs about 50 ms
                    // before the throw.
                    for (int j = 0; j < 5; j++)
                    {
                        value = this.ReadECConfig(ECConfigType.EC1_1, 128);
                        if (value == 128)
                        {
                            break;
                        }
                        Thread.Sleep(10);
                    }
                    if (value != 128)
                    {
                        throw new Exception(string.Format("Error at {0:X2} is not 80h /  val = {1:X2}", 128, value));
                    }
                    value = 0;
                    for (int k = 0; k < 20; k++)
                    {
                        value = this.ReadECConfig(ECConfigType.EC1_1, 159);
                        if (value == 146)
                        {
                            break;
                        }
                        Thread.Sleep(10);
                    }
                    if (value != 146)
                    {
                        throw new Exception(string.Format("Error at {0:X2} is not 92h /  val = {1:X2}", 159, value));
                    }
                    // Read before the second transaction, which reuses register 154 for the minor
                    // part.
                    byte major = this.ReadECConfig(ECConfigType.EC1_1, 154);
                    if (!this.WriteECConfig(ECConfigType.EC1_1, 145, 225))
                    {
                        throw new Exception(string.Format("Write at {0:X2} val = {1:X2}", 145, 225));
                    }
                    if (!this.WriteECConfig(ECConfigType.EC1_1, 130, 1))
                    {
                        throw new Exception(string.Format("Write at {0:X2} val = {1:X2}", 130, 1));
                    }
                    value = 0;
                    for (int l = 0; l < 5; l++)
                    {
                        value = this.ReadECConfig(ECConfigType.EC1_1, 128);
                        if (value == 128)
                        {
                            break;
                        }
                        Thread.Sleep(10);
                    }
                    if (value != 128)
                    {
                        throw new Exception(string.Format("Error at {0:X2} is not 80h /  val = {1:X2}", 128, value));
                    }
                    value = 0;
                    for (int m = 0; m < 20; m++)
                    {
                        value = this.ReadECConfig(ECConfigType.EC1_1, 159);
                        if (value == 146)
                        {
                            break;
                        }
                        Thread.Sleep(10);
                    }
                    if (value != 146)
                    {
                        throw new Exception(string.Format("Error at {0:X2} is not 92h /  val = {1:X2}", 159, value));
                    }
                    byte minor = this.ReadECConfig(ECConfigType.EC1_1, 154);
                    // The minor part is padded to two hex digits: 2 and 7 give "v2.07", and 1 and
                    // 26 give "v1.1A".
                    result = string.Format("v{0:X}.{1:X2}", major, minor);
                }
            }
            finally
            {
                // Runs on success and on any exception thrown after setupWrites is assigned; the
                // bool returned by the restoring write is not checked.
                if (setupWrites != null)
                {
                    this.WriteECConfig(ECConfigType.EC1_1, 129, savedRegister129);
                    setupWrites = null;
                }
            }
            return result;
        }

        public DockerStatus GetDockerStatus()
        {
            checked
            {
                // A C# enum cast does not validate, so a byte matching no DockerStatus member
                // comes back as that raw number. In checked context, an ECAddress.DOCKER value
                // above 255 throws on the byte cast.
                return (DockerStatus)this.ReadECConfig(ECConfigType.EC1_1, (byte)ECAddress.DOCKER);
            }
        }
    }
}
