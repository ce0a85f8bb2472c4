/*
 * Holds one measurement decoded either from a binary memory slice or from a CSV row, and offers
 * its temperature, pressure and PID values as numbers or formatted text in either unit.
 * DataStoreBlockHeader reduces a block to its serial number and start time so two blocks can be
 * compared. Config parses and rebuilds a 128-byte configuration block: name in bytes 0–31, a flag
 * byte at 32, the group from byte 33 and GroupID at 68. Assigning Group always recomputes GroupID,
 * and a blank or erased group is resolved from the folder tree on disk.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using log4net;
using LumenWorks.Framework.IO.Csv;
using Utilities;

namespace IAQDevice
{
    /// <summary>
    /// Contains one single measurement from the non-volitile memory.
    /// </summary>
    public class DataStoreRecord
    {
        /// <summary>
        /// The binary constructor takes this from its caller; the CSV constructor overwrites it
        /// with the row's own date and time columns.
        /// </summary>
        public DateTime TimeStamp { get; private set; }

        public Environmental Environment { get; private set; }

        /// <summary>
        /// Set only when the PID word is 0xFFFC or the CSV column reads "Lamp fail"; PIDSignal is
        /// then NaN.
        /// </summary>
        private bool _nolamp;

        private bool _nopower;
        
        #region Properties
        private double Temperature
        {
            get
            {
                return Environment.Temperature;
            }
        }

        public double Humidity
        {
            get
            {
                return Environment.Humidity;
            }
        }

        private double Pressure
        {
            get
            {
                return Environment.Pressure;
            }
        }

        /// <summary>
        /// Unit 1 divides by ten with two decimals, e.g. 1013.2 gives "101.32". Any unit other than
        /// 0 or 1 falls back to the unit 0 format.
        /// </summary>
        public string GetPressure( int units )
        {
            switch (units)
            {
                case 0:
                    return Pressure.ToString("#0.0", CultureInfo.InvariantCulture);
                case 1:
                    return (Pressure / 10.0).ToString("#0.00", CultureInfo.InvariantCulture);
            }
            return (Pressure).ToString("#0.0", CultureInfo.InvariantCulture);
        }

        public double GetPressureValue(int units)
        {
            switch (units)
            {
                case 0:
                    return Pressure;
                case 1:
                    return (Pressure / 10.0);
            }
            return Pressure;
       
        }

        /// <summary>
        /// Only the exact, case-sensitive string "mBar" picks unit 0; every other string is treated
        /// as kPa, and a null string throws NullReferenceException.
        /// </summary>
        public string GetPressure(string units)
        {
            if (units.Equals("mBar"))
                return GetPressure(0) + " mBar";
            else
                return GetPressure(1) + " kPa";
        }

        /// <summary>
        /// Unit 1 is Fahrenheit, e.g. 25.0 gives 9*25/5+32 = 77.0; unknown units return the stored
        /// value.
        /// </summary>
        public double GetTemperatureValue(int units)
        {
            switch (units)
            {
                case 0:
                    return Temperature;
                case 1:
                    return (((9.0 * Temperature) / 5.0) + 32.0);
            }
            return Temperature;
        }

        /// <summary>
        /// The invariant culture keeps '.' as the decimal separator, so values written into
        /// comma-separated files never add stray commas.
        /// </summary>
        public string GetTemperature( int units )
        {
            switch ( units )
            {
                case 0:
                    return Temperature.ToString("#0.0", CultureInfo.InvariantCulture);
                case 1:
                    return (((9.0 * Temperature) / 5.0) + 32.0).ToString("#0.0", CultureInfo.InvariantCulture);
            }
            return Temperature.ToString("#0.0", CultureInfo.InvariantCulture);
        }

        public string GetTemperature(string units)
        {
            if (units.Equals("degC"))
                return GetTemperature(0) + " °C";
            else
                return GetTemperature(1) + " °F";
        }

        /// <summary>
        /// The lamp flag is tested before the battery flag. Both texts match what the CSV
        /// constructor looks for in column 5, so written files read back with the same flags.
        /// </summary>
        public string GetPIDSignal()
        {
            if (_nolamp)
                return "Lamp fail";
            if (_nopower)
                return "Battery low";

            return PIDSignal.ToString("#0.000", CultureInfo.InvariantCulture);
        }

        public double PIDSignal { get; private set; }

        public double Value
        {
            get
            {
                return PIDSignal;
            }
        }

        /// <summary>
        /// False exactly when a lamp or battery sentinel was read, because both set PIDSignal to
        /// NaN.
        /// </summary>
        public bool IsValidSignal
        {
            get
            {
                return !Double.IsNaN(Value);
            }
        }

        /// <summary>
        /// The validity checks use the uncalibrated readings: temperature above -65.0, humidity 0.0
        /// to 100.0 inclusive, pressure 700.0 to 1060.0 inclusive.
        /// </summary>
        public bool IsValidTemperature
        {
            get
            {
                return (Environment.UncalibratedTemperature > -65.0);
            }
        } 

        public bool IsValidHumidity
        {
            get
            {
                return (Environment.UncalibratedHumidity >= 0.0) && (Environment.UncalibratedHumidity <= 100.0);
            }
        }

        public bool IsValidPressure
        {
            get
            {
                return (Environment.UncalibratedPressure >= 700.0) && (Environment.UncalibratedPressure <= 1060.0); 
            }
        }

        #endregion

        /// <summary>
        /// Leaves Environment null and PIDSignal at 0, so members that read Environment need it set
        /// first.
        /// </summary>
        public DataStoreRecord()
        {
            TimeStamp = DateTime.MinValue;
        }

        /// <summary>
        /// Consumes ten bytes from offset: a two-byte PID word, then eight environmental bytes. The
        /// words 0xFFFC and 0xFFFB mark lamp and battery failure; any other word is unpacked into a
        /// value. Array.Copy throws if fewer than ten bytes remain.
        /// </summary>
        public DataStoreRecord(byte[] d, int offset, DateTime time)
        {
            TimeStamp = time;

            ushort val = BitConverter.ToUInt16(d, offset);
            if (val == 0xFFFC)
            {
                PIDSignal = Double.NaN;
                _nolamp = true;
            }
            else if (val == 0xFFFB)
            {
                PIDSignal = Double.NaN;
                _nopower = true;
            }
            else
            {
                PIDSignal = Packing.UnpackValue(val);
            }
            offset += 2;

            byte[] buff = new byte[8];
            Array.Copy(d, offset, buff, 0, 8);
            Environment = new Environmental(buff);
        }

        /// <summary>
        /// Columns 0 and 1 give the timestamp, replacing the time argument; column 5 holds the PID
        /// value or a failure text, and any other non-numeric text makes Double.Parse throw
        /// FormatException.
        /// </summary>
        public DataStoreRecord(CsvReader csv, DateTime time)
        {
            TimeStamp = time;

            string date_str = csv[0];
            string time_str = csv[1];
            TimeStamp = DateTime.Parse(date_str + " " + time_str);

            Environment = new Environmental(csv);

            if ("Lamp fail".Equals(csv[5]))
            {
                PIDSignal = Double.NaN;
                _nolamp = true;
                return;
            }
            if ("Battery low".Equals(csv[5]))
            {
                PIDSignal = Double.NaN;
                _nopower = true;
                return;
            }
            PIDSignal = Double.Parse(csv[5], CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// Description of a single block
    /// </summary>
    public class DataStoreBlockHeader
    {
        public DateTime StartTime { get; set; }

        public string SerialNumber { get; set; }

        public DataStoreBlockHeader(DataStoreBlock block)
        {
            this.SerialNumber = block.SerialNumber;
            StartTime = block.StartTime;
        }

        /// <summary>
        /// Accepts either a header or a whole block and compares only serial number and start time;
        /// any other object type is unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            DataStoreBlockHeader other; 
            if (obj is DataStoreBlockHeader)
            {
                other = (DataStoreBlockHeader)obj;
            }
            else if (obj is DataStoreBlock)
            {
                other = new DataStoreBlockHeader((DataStoreBlock)obj);
            }
            else
            {
                return false;
            }

            return SerialNumber == other.SerialNumber && StartTime == other.StartTime;
        }
    }

    /// <summary>
    /// A configuration block to be downloaded to the cub.
    /// </summary>
    public class Config
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(Config));

        private string _name;
        private string _group;

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                // Capped at 31 characters so that GetBytes can keep byte 31 as a terminating zero.
                // A null value throws.
                if (value.Length > 31)
                {
                    _name = value.Substring(0, 31);
                }
                else
                {
                    _name = value;
                }
            }
        }
        public string Group
        {
            get
            {
                return _group;
            }
            set
            {
                log.Debug("Assigning group " + value);
                // Capped at four characters, and GroupID is recomputed on every assignment.
                if (value.Length > 4)
                {
                    _group = value.Substring(0, 4);
                }
                else
                {
                    _group = value;
                }               
                AssignGroupID();
            }
        }
        public UInt32 GroupID { get; set; }
        public bool IsMaster { get; set; }
        public bool IsStandalone { get; set; }
        public bool IsNewGroup { get; set; }
        public bool clearAll { get; set; }
        public int PressureUnits { get; set; }
        public int TemperatureUnits { get; set; }
        public bool MainsPowered { get; set; }

        public Config()
        {
            Name = "";
        }

        /// <summary>
        /// Packs the group's ASCII bytes, zero-padded to four, into a UInt32 in machine byte order.
        /// For "AB" on a little-endian machine the bytes are 0x41 0x42 0 0, giving 0x4241 = 16961.
        /// </summary>
        private void AssignGroupID()
        {
            byte[] data = Encoding.ASCII.GetBytes(Group);
            byte[] buff = new byte[4];
            
            int length = data.Length;
            if (length > 4) length = 4;
            Array.Copy(data, 0, buff, 0, length);

            // Terminate at 4
            for (; length < 4; length++)
            {
                buff[length] = 0;
            }
            GroupID = BitConverter.ToUInt32(buff, 0);
            log.Debug("GroupID  " + GroupID);
        }

        /// <summary>
        /// Treats each folder under TigerCubsRoot with a name of at most four characters as a
        /// group, and picks the first group that holds a subfolder named exactly by the serial
        /// number. If none matches, the last group used is taken.
        /// </summary>
        private void AssignGroup(string serial_number)
        {
            // Attempt to find the instrument in one of the existing group folders.
            if (System.IO.Directory.Exists(Configuration.Folders.TigerCubsRoot))
            {
                System.IO.DirectoryInfo di = new System.IO.DirectoryInfo(Configuration.Folders.TigerCubsRoot);
                System.IO.DirectoryInfo[] group_dirs = di.GetDirectories();
                foreach (System.IO.DirectoryInfo d in group_dirs)
                {
                    // Is it a group folder ?
                    if (d.Name.Length <= 4)
                    {
                        System.IO.DirectoryInfo[] all_serial_dirs = d.GetDirectories();
                        foreach (System.IO.DirectoryInfo sdi in all_serial_dirs)
                        {
                            if (serial_number.Equals(sdi.Name))
                            {
                                // Got it !
                                Group = d.Name;
                                return;
                            }
                        }
                    }
                }
            }

            // Hit last group used 
            Group = Configuration.Folders.GetLastGroup();
        }

        /// <summary>
        /// Indicates whether the ASCII character is valid for use in a group or name.
        /// </summary>
        /// <returns></returns>
        private bool IsValidCharacter(byte d)
        {
            // A zero byte ends the name scan in the byte-array constructor.
            if (0 == d)
                return false;

            // All characters allowed for now : including spaces
            return true;
        }

        /// <summary>
        /// Byte 0 set to 0xFF means no name; otherwise the name runs until a zero byte or 32 bytes.
        /// Flag byte 32, e.g. 0x45: bit 0 master, bit 1 standalone, bits 2–3 pressure units
        /// ((0x45&gt;&gt;2)&amp;3 = 1), bits 4–5 temperature units (0), bit 6 mains. A flag byte of
        /// 0xFF sets every default.
        /// </summary>
        public Config(byte[] data, string serial_number)
        {
            // Device name
            if (data[0] == 0xFF)
            {
                Name = "";
            }
            else
            {
                int length;
                for (length = 0; length < 32 && IsValidCharacter(data[length]); length++) ;

                Name = Encoding.ASCII.GetString(data, 0, length);
            }
            Name = Name.Trim('\0');
            Name = Name.Trim();

            if (data[32] == 0xFF)
            {
                clearAll = true;
                this.IsMaster = false;
                this.IsStandalone = false;
                this.PressureUnits = 0;
                this.TemperatureUnits = 0;
                this.MainsPowered = false;
            }
            else
            {
                // Unit flags
                PressureUnits = (data[32] >> 2) & 3;
                TemperatureUnits = (data[32] >> 4) & 3;
                if ((data[32] & 1) == 1)
                    IsMaster = true;
                else
                    IsMaster = false;

                if ((data[32] & 2) == 2)
                    IsStandalone = true;
                else
                    IsStandalone = false;

                if ((data[32] & 0x40) == 0x40)
                    MainsPowered = true;
                else
                    MainsPowered = false;
            }

            // Device group
            if (data[33] == 0xFF)
            {
                // An erased group byte makes this a new group taken from disk, and the instrument
                // is never left as master.
                AssignGroup(serial_number);
                this.IsNewGroup = true;
                this.IsMaster = false;
            }
            else
            {
                // Reads bytes 33 to 64, so data must be at least 65 bytes long.
                string group_str = Encoding.ASCII.GetString(data, 33, 32);
                group_str = group_str.Trim('\0');
                group_str = group_str.Trim();
                log.Debug("Read group " + group_str);
                if (String.IsNullOrEmpty(group_str))
                {
                    AssignGroup(serial_number);
                    this.IsNewGroup = true;
                    this.IsMaster = false;
                }
                else
                {
                    if (group_str.Length > 4)
                        group_str = group_str.Substring(0, 4);
                    Group = group_str;
                }
            }
            // Set regardless of which branches ran above.
            clearAll = true;
        }

        /// <summary>
        /// Mirrors the constructor's layout. Unit values are masked to two bits, so a temperature
        /// unit of 5 is stored as 1. The group bytes start at 33 and byte 64 is zeroed. GroupID
        /// fills bytes 68–71, and byte 72 is always 1.
        /// </summary>
        public byte[] GetBytes()
        {
            byte[] buff = new byte[128];
            byte[] data = Encoding.ASCII.GetBytes(Name);
            Array.Copy(data, 0, buff, 0, data.Length);
            buff[31] = 0;
            
            buff[32] = (IsMaster ? (byte)1 : (byte)0);
            buff[32] |= (IsStandalone ? (byte)2 : (byte)0);
            buff[32] |= (MainsPowered ? (byte)0x40 : (byte)0);
            buff[32] |= (byte)((TemperatureUnits << 4) & 48);
            buff[32] |= (byte)((PressureUnits << 2) & 12);
            data = Encoding.ASCII.GetBytes(Group);
            Array.Copy(data, 0, buff, 33, data.Length);
            
            buff[64] = 0;

            Array.Copy(BitConverter.GetBytes(GroupID), 0, buff, 68, 4);

            buff[72] = 1;
         
            return buff;
        }
    }
}
