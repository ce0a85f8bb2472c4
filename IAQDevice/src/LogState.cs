/*
 * Converts a 24-byte logging-state record to and from fields. The byte constructor decodes
 * counters and a flags word, splitting it into a 12-bit interval and an inverted burn-in bit. It
 * also decodes three times stored as seconds since 1 Jan 2010. GetBytes writes the same layout
 * back, clearing DataTxferDone first.
 */
using System;
using System.Text;

namespace IAQDevice
{
    public class LogState
    {
        public UInt16 Valid { get; set; }
        public UInt16 State { get; set; }
        public UInt16 Counter { get; set; }
        /// <summary>
        /// BurnInHours.  The top bit here is the non-zero burn flag
        /// </summary>
        public UInt16 Interval { get; set; }
        /// <summary>
        /// Flag HW that a transfer is done simultaneously with test
        /// </summary>
        public UInt16 DataTxferDone { get; set; }
        /// <summary>
        /// Flag to indicate burn-in is to be recorded.
        /// Unused if HW is complete cycle
        /// </summary>
        public bool DoBurnIn { get; set; }
        /// <summary>
        /// start date/time of transfer
        /// </summary>
        public DateTime TransmissionStart { get; set; }
        public DateTime TransmissionEnd { get; set; }
        /// <summary>
        /// time between transmissions
        /// </summary>
        public DateTime TransmissionInterval { get; set; }
        /// <summary>
        /// duration of transmission in seconds
        /// </summary>
        public UInt16 TransmissionOnTime { get; set; }

        public LogState()
        {
            // Only the on time gets a default here, 300 seconds; the times keep DateTime.MinValue.
            TransmissionOnTime = 300;
        }

        private DateTime ConvertTime(byte[] d, int offset)
        {
            uint sec = BitConverter.ToUInt32(d, offset);
            // The all-ones value is not converted and gives the current time instead.
            if (sec == 0xffffffff) return DateTime.Now;
            DateTime firstDay = new DateTime(2010, 1, 1, 0, 0, 0);
            // One second is 10,000,000 ticks, so sec 86400 gives 2 Jan 2010 00:00.
            TimeSpan span = new TimeSpan((long)sec * 10000000);
            return firstDay.Add(span);
        }

        private DateTime ConvertOffsetTime(byte[] d, int offset)
        {
            uint sec = BitConverter.ToUInt32(d, offset);
            // Here the all-ones value gives 12:00 on 1 Jan 2010, which is 43200 seconds after the
            // base, so the interval reads as 12 hours.
            if (sec == 0xffffffff) return new DateTime(2010, 1, 1, 12, 0, 0);
            DateTime firstDay = new DateTime(2010, 1, 1, 0, 0, 0);
            TimeSpan span = new TimeSpan((long)sec * 10000000);
            return firstDay.Add(span);
        }
        public uint UnConvertTime(DateTime dt)
        {
            DateTime firstDay = new DateTime(2010, 1, 1, 0, 0, 0);
            TimeSpan span = dt - firstDay;
            // The cast drops fractions of a second, and the DateTime's Kind is not taken into
            // account.
            return (uint)span.TotalSeconds;
        }

        public LogState(byte[] d)
        {
            Valid = BitConverter.ToUInt16(d, 0);
            State = BitConverter.ToUInt16(d, 2);
            Counter = BitConverter.ToUInt16(d, 4);
            UInt16 flags = BitConverter.ToUInt16(d, 6);
            // Bits 0-11 become Interval, bits 12-14 are dropped, and a set top bit means no
            // burn-in. For example, flags 0x8018 gives Interval 24 and DoBurnIn false.
            Interval = (UInt16) (flags & 0xfff);
            DoBurnIn = (flags & 0x8000) == 0;
            DataTxferDone = BitConverter.ToUInt16(d, 8);
            TransmissionStart = ConvertTime(d, 10);
            TransmissionEnd = ConvertTime(d, 14);
            TransmissionInterval = ConvertOffsetTime(d, 18);
            TransmissionOnTime = BitConverter.ToUInt16(d, 22);
       }

        public byte[] GetBytes()
        {
            byte [] data = new byte[24];
            // This changes the object as well, so the property reads 0 afterwards and bytes 8-9
            // are always written as 0.
            DataTxferDone = 0;
            Array.Copy(BitConverter.GetBytes(Valid), 0, data, 0, 2);
            Array.Copy(BitConverter.GetBytes(State), 0, data, 2, 2);
            Array.Copy(BitConverter.GetBytes(Counter), 0, data, 4, 2);
            UInt16 flags = Interval;
            // Inverts DoBurnIn back into the top bit, matching the decoding in the byte
            // constructor.
            if (!DoBurnIn) flags |= 0x8000; 
            Array.Copy(BitConverter.GetBytes(flags), 0, data, 6, 2);
            Array.Copy(BitConverter.GetBytes(DataTxferDone), 0, data, 8, 2);
            // A time that was decoded from the all-ones value is written back as real seconds, not
            // as all-ones.
            Array.Copy(BitConverter.GetBytes(UnConvertTime(TransmissionStart)), 0, data, 10, 4);
            Array.Copy(BitConverter.GetBytes(UnConvertTime(TransmissionEnd)), 0, data, 14, 4);
            Array.Copy(BitConverter.GetBytes(UnConvertTime(TransmissionInterval)), 0, data, 18, 4);
            Array.Copy(BitConverter.GetBytes(TransmissionOnTime), 0, data, 22, 2);
            return data;
        }
    }
}
