// Stand-in for MiscUtil.Conversion.BigEndianBitConverter (MiscUtil is not served): the two
// conversions NetworkMapEntry calls, reading most significant byte first.
namespace MiscUtil.Conversion
{
    public class BigEndianBitConverter
    {
        public uint ToUInt32(byte[] value, int startIndex)
        {
            return ((uint)value[startIndex] << 24) | ((uint)value[startIndex + 1] << 16)
                | ((uint)value[startIndex + 2] << 8) | value[startIndex + 3];
        }

        public int ToInt32(byte[] value, int startIndex)
        {
            return unchecked((int)ToUInt32(value, startIndex));
        }
    }
}
