using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using log4net;

namespace IAQDevice
{
    /// <summary>
    /// Object holding information about the Network map transferred to the CDCs.
    /// Every time the map is changed, the version number is incremented.
    /// </summary>
    public class NetworkMap
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(NetworkMap));

        public List<NetworkMapEntry> Entries { get; set; }

        /// <summary>
        /// Contructor that creates the object from a 4096 byte block of contiguous data.
        /// </summary>
        /// <param name="data">4096 bytes of data</param>
        public NetworkMap(byte[] data)
        {
            ReadMap(data);
        }

        /// <summary>
        /// Build the network map from a small array of data.
        /// </summary>
        /// <param name="data"></param>
        private void ReadMap(byte[] data)
        {
            Entries = new List<NetworkMapEntry>();
            int offset = 0;
            // Reads at most 100 slots of 36 bytes (3600 bytes), so the tail of the 4096-byte block
            // is never examined.
            for (int n = 0; n < 100 && offset < 4096; n++)
            {
                // A slot whose flags are -1 or -2 throws inside the entry constructor and is
                // skipped, so Entries holds only occupied slots, in slot order.
                ReadMapLine(data, offset);
                offset += 36;
            }

            // For each entry find the parent UId
            for (int n = 0; n < Entries.Count; n++)
            {
                Entries[n].ParentUid = FindUid(Entries[n].Parent);
            }

            DumpMap();
        }

        /// <summary>
        /// Remove an IAQ slave from this map
        /// </summary>
        /// <param name="slave"></param>
        public void RemoveSlave(IAQ slave)
        {
            NetworkMapEntry slave_entry = Entries.FirstOrDefault(f => f.GetUid() == slave.SerialNo);
            if (slave_entry != null)
            {
                Entries.Remove(slave_entry);
                DumpMap();
            }
        }

        /// <summary>
        /// Remove an IAQ slave from this map
        /// </summary>
        /// <param name="slave"></param>
        public void RemoveSlave(NetworkMapEntry slave)
        {
            NetworkMapEntry slave_entry = Entries.FirstOrDefault(f => f.GetUid() == slave.GetUid());
            if (slave_entry != null)
            {
                Entries.Remove(slave_entry);
                DumpMap();
            }
        }

        /// <summary>
        /// Add an IAQ slave to this map
        /// </summary>
        /// <param name="slave"></param>
        public void AddSlave(NetworkMapEntry slave)
        {
            // Adding an entry whose Uid is already present replaces the old one, so a Uid appears
            // at most once and the replacement moves to the end of the list.
            NetworkMapEntry slave_entry = Entries.FirstOrDefault(f => f.GetUid() == slave.GetUid());
            if (slave_entry == null)
            {
                slave.ParentUid = FindUid(slave.Parent);
                Entries.Add(slave);
            }
            else
            {
                Entries.Remove(slave_entry);
                slave.ParentUid = FindUid(slave.Parent);
                Entries.Add(slave);
            }
            DumpMap();
        }

        private void DumpMap()
        {
            log.Debug("Network Map");
            log.Debug("Entry,Uid,ParentUId,Address,Parent Address,Txfer");
            for (int n = 0; n < Entries.Count; n++)
            {
                StringBuilder str = new StringBuilder();
                str.Append(n.ToString());
                str.Append(",");
                str.Append(Entries[n].GetUid());
                str.Append(",");
                str.Append(Entries[n].ParentUid);
                str.Append(",");
                str.Append(Entries[n].Address.ToString());
                str.Append(",");
                str.Append(Entries[n].Parent.ToString());
                str.Append(",");
                str.Append(Entries[n].Txfer.ToString());
                log.Debug(str.ToString());
            }
        }

        /// <summary>
        /// Get a list of all Uids that have a given uid as parent
        /// </summary>
        /// <param name="uid"></param>
        /// <returns></returns>
        public List<NetworkMapEntry> GetChildren(string uid)
        {
            // Matches on the resolved ParentUid string, so entries whose parent was not found
            // (empty string) are children of "".
            return Entries.Where(f => f.ParentUid == uid).ToList();
        }


        /// <summary>
        /// Returns an empty string when no entry has this address; callers store that as an unknown
        /// parent.
        /// </summary>
        private string FindUid(MacAddress address)
        {
            for (int n = 0; n < Entries.Count; n++)
            {
                if (address.Equals(Entries[n].Address))
                {
                    return Entries[n].GetUid();
                }
            }
            return "";
        }

        /// <summary>
        /// Create a map entry from 36 bytes of data.
        /// </summary>
        /// <param name="data"></param>
        private bool ReadMapLine(byte[] data, int offset)
        {
            try
            {
                NetworkMapEntry entry = new NetworkMapEntry(data, offset);
                Entries.Add(entry);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Does the network map contain this CUB ?
        /// </summary>
        /// <param name="cub"></param>
        /// <returns></returns>
        public bool ContainsCub(IAQ cub)
        {
            foreach (NetworkMapEntry e in Entries)
            {
                if (e.GetUid() == cub.SerialNo )
                    return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Information about a CDC in the Network map.
    /// </summary>
    public class NetworkMapEntry
    {
        public byte[] Uid { get; set; }
        public MacAddress Address { get; set; }
        public MacAddress Parent { get; set; }
        public int Flags { get; set; }
        public string ParentUid { get; set; }
        public uint Txfer { get; set; }

        public string GetUid()
        {
            // Uid bytes become uppercase hex after a "Q", e.g. bytes 01 AB give "Q01AB"; this
            // matches the serial numbers used elsewhere.
            return "Q" + BitConverter.ToString(Uid).Replace("-", "");
        }

        public string GetUidOrName()
        {
            string serial_number = GetUid();
            IAQ iaq = IAQs.Get().GetIAQ(serial_number);
            if (iaq != null)
                return iaq.NameOrId;

            return serial_number;
        }

        public NetworkMapEntry(IAQ slave, MacAddress parent)
        {
            // Inverse of GetUid: drops the leading character and parses hex pairs, so "Q01AB"
            // gives bytes 01 AB. An odd trailing digit is ignored.
            string s = slave.SerialNo.Substring(1);
            int n = s.Length / 2;
            Uid = new byte[n];
            for (int i = 0; i < n; i++)
            {
                Uid[i] = Convert.ToByte(s.Substring(i * 2, 2), 16);
            }

            Flags = 1;
            Parent = parent;
            Txfer = 0;
            // The slave's own address is unknown here and left as all zeros.
            Address = new MacAddress();
        }

        /// <summary>
        /// Construct from a block of network map data and offset.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="offset"></param>
        public NetworkMapEntry(byte[] data, int offset)
        {
            Uid = new byte[10];
            Array.Copy(data, offset, Uid, 0, 10);
            Address = new MacAddress(data, offset + 12);
            MiscUtil.Conversion.BigEndianBitConverter bc = new MiscUtil.Conversion.BigEndianBitConverter();
            Flags = bc.ToInt32(data, offset + 20);
            Txfer = bc.ToUInt32(data, offset + 24);
            Parent = new MacAddress(data, offset + 28);

            // Flags of -1 or -2 mark an empty slot; the throw lets ReadMapLine skip it.
            if (Flags == -1 || Flags == -2)
                throw new Exception("No entry");
        }

        /// <summary>
        /// Create from a small subset of data from the instrument
        /// </summary>
        /// <param name="data"></param>
        public NetworkMapEntry(byte[] data)
        {
            Uid = new byte[10];
            Array.Copy(data, 0, Uid, 0, 10);
            Address = new MacAddress(data, 12);
            MiscUtil.Conversion.BigEndianBitConverter bc = new MiscUtil.Conversion.BigEndianBitConverter();
            Flags = bc.ToInt32(data, 20);
            Txfer = bc.ToUInt32(data, 24);
            Parent = new MacAddress(data, 28);
        }
    }

    public class MacAddress
    {
        public uint u32H;
        public uint u32L;

        public MacAddress()
        {
            u32L = 0;
            u32H = 0;
        }

        public MacAddress(byte[] data, int offset)
        {
            // The two halves are read in machine (little-endian) order, unlike the big-endian
            // flags and transfer count beside them.
            u32L = BitConverter.ToUInt32(data, offset);
            u32H = BitConverter.ToUInt32(data, offset + 4);
        }

        public override bool Equals(object obj)
        {
            // Throws if obj is null or not a MacAddress. GetHashCode is not overridden, so hashed
            // collections will not treat equal addresses as equal.
            MacAddress m = (MacAddress)obj;
            return m.u32H == u32H && m.u32L == u32L;
        }

        public override string ToString()
        {
            return u32H.ToString("X8") + ":" + u32L.ToString("X8");
        }


    }

}
