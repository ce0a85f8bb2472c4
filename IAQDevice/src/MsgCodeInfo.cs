/*
 * Decodes the device's code-info reply: a version, then, when the reply is long enough, a 10-byte
 * unique id turned into a "Q" serial and a radio version.
 */
using System;

namespace IAQDevice
{
    public class MsgCodeInfo
    {
        public int Version { get; set; }
        public string SerialNumber { get; set; }
        public int RadioVersion { get; set; }

        public MsgCodeInfo(byte[] data)
        {
            Version = BitConverter.ToUInt16(data, 0);
            if (data.Length >= 12)
            {
                byte[] uids = new byte[10];
                Array.Copy(data, 2, uids, 0, uids.Length);
                // Uppercase hex without dashes, for example bytes 0A 1B ... giving "Q0A1B...".
                // That makes 21 characters.
                SerialNumber = "Q" + BitConverter.ToString(uids).Replace("-", "");
            }
            // Byte 12 is skipped. Shorter replies leave RadioVersion at 0, and replies under 12
            // bytes also leave SerialNumber null.
            if (data.Length >= 15)
            {
                RadioVersion = BitConverter.ToUInt16(data, 13);
            }
        }
    }
}
