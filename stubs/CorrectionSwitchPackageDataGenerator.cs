// Stand-in for the card protocol library (Nova.Equipment.Protocol.TGProtocol), which can't be had
// here: the correction switch byte.
namespace Nova.Equipment.Protocol.TGProtocol
{
    public static class CorrectionSwitchPackageDataGenerator
    {
        /// <summary>
        /// Returns the original switch byte with each non-null flag setting or clearing its own bit:
        /// temperature bit 0 (0x51 is on, 0x50 off), correction bit 1, brightness bit 2, low
        /// luminance bit 3. A null flag's bit, and every other bit, stays as it was.
        /// </summary>
        public static byte GetByte(byte original, bool? isEnableCorrection, bool? isBright, bool? isLowlum, bool? isTemperaturEnable)
        {
            byte result = SetBit(original, 0, isTemperaturEnable);
            result = SetBit(result, 1, isEnableCorrection);
            result = SetBit(result, 2, isBright);
            return SetBit(result, 3, isLowlum);
        }

        private static byte SetBit(byte value, int bit, bool? flag)
        {
            if (!flag.HasValue)
            {
                return value;
            }
            return flag.Value ? (byte)(value | (1 << bit)) : (byte)(value & ~(1 << bit));
        }
    }
}
