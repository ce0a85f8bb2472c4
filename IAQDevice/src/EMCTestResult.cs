/*
 * Parses an EMC test reply: the leading bytes go through Environmental, followed by a PID ADC
 * count, a validity word and eight fixed 16-bit values.
 */
using System;


namespace IAQDevice
{
    public class EMCTestResult
    {
        public Environmental Environment { get; set; }
        public UInt32 PIDADC { get; set; }
        public UInt16 Validity { get; set; }
        public UInt16[] Fixed { get; set; }

        public EMCTestResult(byte[] data)
        {
            // Environmental reads bytes 0-9 (current included), so the PID value starts at byte
            // 10. The buffer needs at least 32 bytes, since the last fixed value sits at bytes
            // 30-31.
            Environment = new Environmental(data);
            PIDADC = BitConverter.ToUInt32(data, 10);
            Validity = BitConverter.ToUInt16(data, 14);
            Fixed = new UInt16[8];
            for (int i = 0; i < 8; i++)
            {
                Fixed[i] = BitConverter.ToUInt16(data, 16 + i * 2);
            }
        }
    }
}
