#region Using directives

using System;
using System.Threading;

#endregion

namespace Solvimex.BIOS
{
    internal partial class BIOSHandler : TVald
    {
        /// <summary>
        /// Scans the window one byte offset at a time and returns the address of the first match.
        /// It returns 0 if the signature is empty, longer than the window, or not found.
        /// </summary>
        private uint searchString(string signature, uint baseAddress, uint searchLength)
        {
            uint result;
            string text;
            checked
            {
                string text2 = null;
                text = null;
                bool flag = signature.Length <= 0;
                if (flag)
                {
                    result = 0u;
                }
                else
                {
                    // The last offset checked is searchLength - signature length, so a match never
                    // reads past the window. An 8-character signature in a 4096-byte window tries
                    // offsets 0 through 4088.
                    bool flag2 = (long)signature.Length > unchecked((long)searchLength);
                    if (flag2)
                    {
                        result = 0u;
                    }
                    else
                    {
                        text2 = signature.Substring(0, 1);
                        text = signature.Substring(1, signature.Length - 1);
                        result = 0u;
                        uint num = 0u;
                        while (num <= (uint)((long)searchLength - (long)signature.Length))
                        {
                            // The first character is compared on its own so the rest of the
                            // signature is read only where that character matches.
                            bool flag4 = this.memoryValue2String(baseAddress + num, 1) == text2 && this.memoryValue2String(baseAddress + num + 1u, signature.Length - 1) == text;
                            if (flag4)
                            {
                                result = baseAddress + num;
                                break;
                            }
                            num += 1u;
                        }
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Walks the table found by signature in 8-byte entries, starting at offset 8 and stopping
        /// at the word stored at offset 4. It takes the address held by the first entry whose first
        /// two words are 6 and 5, and returns the byte there. A fixed address is used when no entry
        /// matches or the signature is missing.
        /// </summary>
        public byte GetLegacyMachineID1()
        {
            checked
            {
                byte result;
                byte legacyMachineId;
                uint fixedTabBaseAddress = this.getSignatureBaseAddress("$TIT");
                if (fixedTabBaseAddress > 0u)
                {
                    ushort num = this.TableEntryValue(fixedTabBaseAddress + 4u);
                    uint num2 = 0u;
                    uint num3 = 8u;
                    while (num3 < (uint)num)
                    {
                        if ((int)this.TableEntryValue(fixedTabBaseAddress + num3) == 6 && (int)this.TableEntryValue(fixedTabBaseAddress + num3 + 2u) == 5)
                        {
                            num2 = this.Table1EntryValue(fixedTabBaseAddress + num3 + 4u);
                            break;
                        }
                        num3 += 8u;
                    }
                    bool flag = num2 == 0u;
                    if (flag)
                    {
                        num2 = 4294967294u;
                    }
                    legacyMachineId = this.memoryValue2ULong2Byte(num2);
                }
                else
                {
                    fixedTabBaseAddress = this.getSignatureBaseAddress("SCT");
                    bool flag2 = fixedTabBaseAddress > 0u;
                    if (flag2)
                    {
                        legacyMachineId = this.memoryValue2ULong2Byte(fixedTabBaseAddress + 983050u);
                    }
                    else
                    {
                        legacyMachineId = this.memoryValue2ULong2Byte(4294967294u);
                    }
                }
                result = legacyMachineId;
                return result;
            }
        }

        /// <summary>
        /// Uses the same table walk as GetLegacyMachineID1 but reads one byte past the entry's
        /// address. Without that table it falls back to the $BID signature, then SCT, then a fixed
        /// address.
        /// </summary>
        public ushort GetLegacyMachineID2()
        {
            checked
            {
                ushort result;
                ushort legacyMachineId;
                uint fixedTabBaseAddress = this.getSignatureBaseAddress("$TIT");
                if (fixedTabBaseAddress > 0u)
                {
                    ushort num = this.TableEntryValue(fixedTabBaseAddress + 4u);
                    uint num2 = 0u;
                    uint num3 = 8u;
                    while (num3 < (uint)num)
                    {
                        if ((int)this.TableEntryValue(fixedTabBaseAddress + num3) == 6 && (int)this.TableEntryValue(fixedTabBaseAddress + num3 + 2u) == 5)
                        {
                            num2 = this.Table1EntryValue(fixedTabBaseAddress + num3 + 4u) + 1u;
                            break;
                        }
                        num3 += 8u;
                    }
                    bool flag = num2 == 0u;
                    if (flag)
                    {
                        num2 = 4294967290u;
                    }
                    legacyMachineId = this.memoryValue2ULong2Byte(num2);
                }
                else
                {
                    fixedTabBaseAddress = this.getSignatureBaseAddress("$BID");
                    bool flag2 = fixedTabBaseAddress > 0u;
                    if (flag2)
                    {
                        legacyMachineId = this.TableEntryValue(fixedTabBaseAddress + 5u);
                    }
                    else
                    {
                        fixedTabBaseAddress = this.getSignatureBaseAddress("SCT");
                        bool flag3 = fixedTabBaseAddress > 0u;
                        if (flag3)
                        {
                            legacyMachineId = this.TableEntryValue(fixedTabBaseAddress + 983051u);
                        }
                        else
                        {
                            legacyMachineId = this.TableEntryValue(4294967290u);
                        }
                    }
                }
                result = legacyMachineId;
                return result;
            }
        }

        /// <summary>
        /// Builds a score: HCI support adds 7 and each signature found adds 1. Without HCI the
        /// score is 0-2, and with HCI it is 7-9. For example, HCI plus both signatures gives 9.
        /// </summary>
        public string GetMachineTypeName()
        {
            string result;
            int num = 0;
            bool flag = this.IsSupportHCI();
            checked
            {
                if (flag)
                {
                    num += 7;
                }
                bool flag2 = this.searchString("SOLVIMEX", 1040384u, 4096u) != 0u;
                if (flag2)
                {
                    num++;
                }
                bool flag3 = this.getSignatureBaseAddress("$BID") != 0u;
                if (flag3)
                {
                    num++;
                }
                switch (num)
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

        /// <summary>
        /// With $BID present, the 8 characters at offset 12 are returned. Otherwise 6 characters
        /// are read from a fixed address.
        /// </summary>
        public string GetBoolBlockVersion()
        {
            string result;
            checked
            {
                uint num = this.getSignatureBaseAddress("$BID");
                bool flag = num > 0u;
                if (flag)
                {
                    result = this.memoryValue2String(num + 12u, 8);
                }
                else
                {
                    result = this.memoryValue2String(4294950936u, 6);
                }
                return result;
            }
        }

        public string GetSystemBIOSVersion()
        {
            uint baseAddress = 1040392u;
            checked
            {
                return this.memoryValue2String(baseAddress, 7);
            }
        }

        public string GetSystemBIOSDate()
        {
            uint baseAddress = 1048565u;
            checked
            {
                return this.memoryValue2String(baseAddress, 8);
            }
        }

        public string GetECType()
        {
            uint baseAddress = 4294950944u;
            return this.memoryValue2String(baseAddress, 4);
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
                uint num = this.searchString("SOLVIMEX", 786432u, 8192u);
                bool flag = num > 0u;
                if (flag)
                {
                    result = this.memoryValue2String(num + 19u, 6);
                }
                else
                {
                    result = null;
                }
                return result;
            }
        }

        /// <summary>
        /// A low nibble of 1 in EC register 0 selects reading from EC registers. The major part is
        /// printed in hex without padding and the minor in two hex digits, so 1 and 5 give "v1.05".
        /// </summary>
        public string GetECVersion()
        {
            string result;
            checked
            {
                bool flag = ((int)this.ReadECConfig(ECConfigType.EC1_1, 0) & 15) == 1;
                if (flag)
                {
                    result = string.Format("v{0:X}.{1:X2}", this.ReadECConfig(ECConfigType.EC1_1, 193), this.ReadECConfig(ECConfigType.EC1_1, 192));
                }
                else
                {
                    uint num = this.getSignatureBaseAddress("SCT");
                    bool flag2 = num > 0u;
                    if (flag2)
                    {
                        ushort num2 = this.TableEntryValue(num + 983072u);
                        // In the SCT word, the low byte is the major part and the high byte the
                        // minor. For example, 0x0502 gives "v2.05". The function returns null when
                        // neither source is available.
                        result = string.Format("v{0:X}.{1:X2}", (int)(num2 & 255), (num2 & 65280) >> 8);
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
        /// Returns null unless the EC register 0 low nibble is 1. This method has no table
        /// fallback.
        /// </summary>
        public string GetKBCVersion()
        {
            string result;
            checked
            {
                bool flag = ((int)this.ReadECConfig(ECConfigType.EC1_1, 0) & 15) == 1;
                if (flag)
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
                bool flag = ((int)this.ReadECConfig(ECConfigType.EC1_1, 0) & 15) == 1;
                if (flag)
                {
                    result = string.Format("v{0:X}.{1:X2}", this.ReadECConfig(ECConfigType.EC1_1, 197), this.ReadECConfig(ECConfigType.EC1_1, 196));
                }
                else
                {
                    uint num = this.getSignatureBaseAddress("SCT");
                    bool flag2 = num > 0u;
                    if (flag2)
                    {
                        ushort num2 = this.TableEntryValue(num + 983070u);
                        result = string.Format("v{0:X}.{1:X2}", (int)(num2 & 255), (num2 & 65280) >> 8);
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
            byte[,] array = null;
            byte b2 = 0;
            Exception ex = null;
            try
            {
                checked
                {
                    // Bit 7 of register 128 must already be set before any register is written.
                    byte b = this.ReadECConfig(ECConfigType.EC1_1, 128);
                    bool flag = (b & 128) != 128;
                    if (flag)
                    {
                        ex = new Exception(string.Format("Config 80h bit7 is Zero val = {0:X2}h", b));
                        throw ex;
                    }
                    // Register 129 is saved here and written back in finally, whether or not the
                    // transactions succeed.
                    b2 = this.ReadECConfig(ECConfigType.EC1_1, 129);
                    array = new byte[,]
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
                        bool flag2 = !this.WriteECConfig(ECConfigType.EC1_1, array[i, 0], array[i, 1]);
                        if (flag2)
                        {
                            ex = new Exception(string.Format("Write at {0:X2} val = {1:X2}", array[i, 0], array[i, 1]));
                            throw ex;
                        }
                    }
                    bool flag3 = !this.WriteECConfig(ECConfigType.EC1_1, 145, 224);
                    if (flag3)
                    {
                        ex = new Exception(string.Format("Write at {0:X2} val = {1:X2}", 145, 224));
                        throw ex;
                    }
                    bool flag4 = !this.WriteECConfig(ECConfigType.EC1_1, 130, 1);
                    if (flag4)
                    {
                        ex = new Exception(string.Format("Write at {0:X2} val = {1:X2}", 130, 1));
                        throw ex;
                    }
                    b = 0;
                    for (int j = 0; j < 5; j++)
                    {
                        b = this.ReadECConfig(ECConfigType.EC1_1, 128);
                        bool flag5 = (int)b == 128;
                        if (flag5)
                        {
                            break;
                        }
                        Thread.Sleep(10);
                    }
                    bool flag6 = (int)b != 128;
                    if (flag6)
                    {
                        ex = new Exception(string.Format("Error at {0:X2} is not 80h /  val = {1:X2}", 128, b));
                        throw ex;
                    }
                    b = 0;
                    for (int k = 0; k < 20; k++)
                    {
                        b = this.ReadECConfig(ECConfigType.EC1_1, 159);
                        bool flag7 = (int)b == 146;
                        if (flag7)
                        {
                            break;
                        }
                        Thread.Sleep(10);
                    }
                    bool flag8 = (int)b != 146;
                    if (flag8)
                    {
                        ex = new Exception(string.Format("Error at {0:X2} is not 92h /  val = {1:X2}", 159, b));
                        throw ex;
                    }
                    byte b3 = this.ReadECConfig(ECConfigType.EC1_1, 154);
                    bool flag14 = !this.WriteECConfig(ECConfigType.EC1_1, 145, 225);
                    if (flag14)
                    {
                        ex = new Exception(string.Format("Write at {0:X2} val = {1:X2}", 145, 225));
                        throw ex;
                    }
                    bool flag15 = !this.WriteECConfig(ECConfigType.EC1_1, 130, 1);
                    if (flag15)
                    {
                        ex = new Exception(string.Format("Write at {0:X2} val = {1:X2}", 130, 1));
                        throw ex;
                    }
                    b = 0;
                    for (int l = 0; l < 5; l++)
                    {
                        b = this.ReadECConfig(ECConfigType.EC1_1, 128);
                        bool flag9 = (int)b == 128;
                        if (flag9)
                        {
                            break;
                        }
                        Thread.Sleep(10);
                    }
                    bool flag10 = (int)b != 128;
                    if (flag10)
                    {
                        ex = new Exception(string.Format("Error at {0:X2} is not 80h /  val = {1:X2}", 128, b));
                        throw ex;
                    }
                    b = 0;
                    for (int m = 0; m < 20; m++)
                    {
                        b = this.ReadECConfig(ECConfigType.EC1_1, 159);
                        bool flag11 = (int)b == 146;
                        if (flag11)
                        {
                            break;
                        }
                        Thread.Sleep(10);
                    }
                    bool flag12 = (int)b != 146;
                    if (flag12)
                    {
                        ex = new Exception(string.Format("Error at {0:X2} is not 92h /  val = {1:X2}", 159, b));
                        throw ex;
                    }
                    byte b5 = this.ReadECConfig(ECConfigType.EC1_1, 154);
                    result = string.Format("v{0:X}.{1:X2}", b3, b5);
                }
            }
            finally
            {
                bool flag13 = array != null;
                if (flag13)
                {
                    this.WriteECConfig(ECConfigType.EC1_1, 129, b2);
                    array = null;
                }
            }
            return result;
        }

        /// <summary>
        /// The raw byte is cast directly, so values the enum does not name pass through unchanged.
        /// </summary>
        public DockerStatus GetDockerStatus()
        {
            checked
            {
                return (DockerStatus)this.ReadECConfig(ECConfigType.EC1_1, 38);
            }
        }
    }
}
