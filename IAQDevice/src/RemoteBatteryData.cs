/*
 * Describes one remote unit's battery report, built either from a 14-byte record or from a serial
 * with a presence flag.
 */
using System;

namespace IAQDevice
{
    public class RemoteBatteryData
    {
        public string Uid { get; private set; }

        public double Battery { get; private set; }

        public bool Valid { get; private set; }

        public bool Present { get; private set; }

        public RemoteBatteryData(byte[] d)
        {
            ushort status = BitConverter.ToUInt16(d, 10);
            // Status 0 leaves the record invalid, with Uid null and Battery 0. Status 2 is valid
            // but not present, and any other non-zero value is valid and present.
            if (status != 0)
            {
                Valid = true;
                if (status == 2)
                {
                    Present = false;
                }
                else
                {
                    Present = true;
                }
                byte[] uids = new byte[10];
                Array.Copy(d, uids, 10);
                Uid = "Q" + BitConverter.ToString(uids).Replace("-", "");
                // The battery is decoded even when the unit is not present; raw 2800 gives 3.5.
                Battery = BitConverter.ToInt16(d, 12) * 1.25 / 1000.0;
            }
        }

        /// <summary>
        /// Both serial-based constructors mark the record valid and leave Battery at 0.
        /// </summary>
        public RemoteBatteryData(string uid, bool present)
        {
            Present = present;
            Valid   = true;
            Uid     = uid;
        }

        public RemoteBatteryData(string uid)
        {
            Present = false;
            Valid   = true;
            Uid     = uid;
        }
    }
}
