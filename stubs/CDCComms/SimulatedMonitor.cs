// Stand-in for the docked monitors (with the USB dock driver in this folder): one simulated
// monitor, kept in a file named by its serial in the dock folder. It answers every command the
// program sends from its own memory (flash, store sectors, log state, clock), logs one record per
// interval while logging, and as a radio master keeps the network map of its group and collects
// the records of the group's logging monitors in radio range (files in dock/radio/).
//
// File layout (little-endian): 0..63 state, 64.. 64 KB flash, then 512 store sectors of 512 bytes.
// State: 0 "IAQM", 4 uid (10), 14 firmware version word, 16 radio version word, 18 required PC
// version (major, minor), 20 store sectors used (u32), 24 log state (24 bytes, as LogState reads
// it; interval in seconds), 48 clock offset from this computer's clock (s), 52 start of the
// logging run (s since 2010), 56 time of the last store clear (s since 2010), 60 flags.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace CDCComms
{
    internal class SimulatedMonitor
    {
        const int StateSize = 64, FlashSize = 0x10000, SectorSize = 512, Sectors = 512;
        const int StoreAt = StateSize + FlashSize, FileSize = StoreAt + SectorSize * Sectors;
        const int S_UID = 4, S_FW = 14, S_RADIO = 16, S_PC = 18, S_USED = 20, S_LOG = 24, S_OFFSET = 48, S_RUN = 52, S_CLEARED = 56, S_FLAGS = 60;
        const byte F_PID = 1, F_LAMP = 2, F_GAIN = 4, F_HIGHCHARGE = 8, F_CALMODE = 16, F_RADIOOFF = 32;
        const int CalAt = 0x1800, ConfigAt = 0x1900, MapAt = 0x8000, MapEntries = 100, EntrySize = 36;
        const byte ERR_INVALIDLENGTH = 1, ERR_MEMFAIL = 10, ERR_BADCSUM = 12, ERR_BADLOGCONTROL = 16, ERR_PIDLAMPFAIL = 17;
        const uint CAL_LAMP_STRIKE_FAIL = 0xFFFFFFFE, CAL_IN_BURN_CYCLE = 0xFFFFFFFD;
        static readonly DateTime Epoch = new DateTime(2010, 1, 1);
        static readonly Regex SerialName = new Regex("^Q[0-9A-Fa-f]{20}$");

        readonly string _path;
        readonly byte[] _m;
        bool _dirty;
        DateTime _lastTick = DateTime.MinValue;
        byte[] _batteryQuery;
        DateTime _radioUpgradeStart = DateTime.MinValue;
        int _lastFlashRead;
        byte[] _map;

        /// <summary>The serial-named files in a folder (the docked monitors, or those in radio range).</summary>
        internal static List<string> MonitorFiles(string folder)
        {
            List<string> files = new List<string>();
            if (Directory.Exists(folder))
            {
                foreach (string f in Directory.GetFiles(folder))
                {
                    if (SerialName.IsMatch(Path.GetFileName(f)))
                        files.Add(f);
                }
            }
            files.Sort(StringComparer.Ordinal);
            return files;
        }

        static byte[] Uid(string path)
        {
            string s = Path.GetFileName(path).Substring(1);
            byte[] uid = new byte[10];
            for (int i = 0; i < 10; i++)
                uid[i] = Convert.ToByte(s.Substring(i * 2, 2), 16);
            return uid;
        }

        /// <summary>Opens a docked monitor's file; a file that is not yet a monitor is initialised.</summary>
        internal SimulatedMonitor(string path)
        {
            _path = path;
            byte[] uid = Uid(path);
            byte[] m = File.ReadAllBytes(path);
            if (m.Length == FileSize && Encoding.ASCII.GetString(m, 0, 4) == "IAQM" && Same(m, S_UID, uid, 0, 10))
            {
                _m = m;
                return;
            }
            // A new monitor: everything erased but its identity and bookkeeping.
            _m = new byte[FileSize];
            Fill(_m, 0, FileSize, 0xFF);
            Encoding.ASCII.GetBytes("IAQM").CopyTo(_m, 0);
            uid.CopyTo(_m, S_UID);
            Put16(S_FW, 0x0203);
            Put16(S_RADIO, 0x0105);
            _m[S_PC] = 1; _m[S_PC + 1] = 0;
            Put32(S_USED, 0);
            Put16(S_LOG, 1);
            Put16(S_LOG + 2, 0);
            Put16(S_LOG + 4, 0);
            Put16(S_LOG + 6, 0x8000 | 60);
            Put16(S_LOG + 8, 0);
            Put32(S_OFFSET, 0);
            Put32(S_CLEARED, 0);
            _m[S_FLAGS] = F_PID | F_LAMP;
            _dirty = true;
            Save();
        }

        internal bool Docked { get { return File.Exists(_path); } }

        /// <summary>Writes the memory back to the monitor's file, unless it has left the dock folder.</summary>
        internal void Save()
        {
            if (!_dirty) return;
            try
            {
                using (FileStream fs = new FileStream(_path, FileMode.Open, FileAccess.Write))
                    fs.Write(_m, 0, _m.Length);
                _dirty = false;
            }
            catch (IOException) { }
        }

        #region memory helpers
        static void Fill(byte[] b, int at, int n, byte v) { for (int i = 0; i < n; i++) b[at + i] = v; }
        static bool Same(byte[] a, int ai, byte[] b, int bi, int n) { for (int i = 0; i < n; i++) if (a[ai + i] != b[bi + i]) return false; return true; }
        void Put16(int at, int v) { BitConverter.GetBytes((ushort)v).CopyTo(_m, at); _dirty = true; }
        void Put32(int at, long v) { BitConverter.GetBytes((uint)v).CopyTo(_m, at); _dirty = true; }
        void Put(int at, byte[] d, int from, int n) { Array.Copy(d, from, _m, at, n); _dirty = true; }
        byte[] Get(int at, int n) { byte[] d = new byte[n]; Array.Copy(_m, at, d, 0, n); return d; }
        static byte[] Get(byte[] src, int at, int n) { byte[] d = new byte[n]; Array.Copy(src, at, d, 0, n); return d; }
        uint Used { get { return BitConverter.ToUInt32(_m, S_USED); } }
        byte Flags { get { return _m[S_FLAGS]; } set { _m[S_FLAGS] = value; _dirty = true; } }
        bool Flag(byte f) { return (Flags & f) == f; }
        void SetFlag(byte f, bool on) { Flags = (byte)(on ? Flags | f : Flags & ~f); }
        static long HostNow() { return (long)(DateTime.Now - Epoch).TotalSeconds; }
        long DeviceNow() { return HostNow() + BitConverter.ToInt32(_m, S_OFFSET); }
        #endregion

        #region sensors
        /// <summary>The monitor's surroundings at a time (seconds since 2010 on its clock).</summary>
        struct Reading
        {
            public double Temperature, Humidity, Pressure, Battery, Ppm;
        }

        static Reading Sense(byte[] uid, long t)
        {
            double phase = uid[9] / 256.0;
            Reading r;
            r.Temperature = 21 + 1.5 * Math.Sin(2 * Math.PI * (t / 3600.0 + phase));
            r.Humidity = 45 + 5 * Math.Sin(2 * Math.PI * (t / 5400.0 + phase));
            r.Pressure = 1013 + 3 * Math.Sin(2 * Math.PI * t / 86400.0);
            r.Battery = 4.05;
            r.Ppm = 0.5 + 0.4 * Math.Sin(2 * Math.PI * (t / 600.0 + phase));
            return r;
        }

        /// <summary>Temperature, humidity, pressure and battery in the counts Environmental decodes.</summary>
        static byte[] Environment8(Reading r)
        {
            byte[] d = new byte[8];
            BitConverter.GetBytes((short)Math.Round((r.Temperature + 66) * 256)).CopyTo(d, 0);
            BitConverter.GetBytes((short)Math.Round(r.Humidity * 0x3fff / 100)).CopyTo(d, 2);
            BitConverter.GetBytes((ushort)Math.Round((r.Pressure - 700) * 13107 / 360 + 1638)).CopyTo(d, 4);
            BitConverter.GetBytes((short)Math.Round(r.Battery * 1000 / 1.25)).CopyTo(d, 6);
            return d;
        }

        /// <summary>The 16-bit reduced-precision form of a reading: decimal exponent in bits 15-14,
        /// mantissa in bits 13-0 (value = m / 10^(3 - e)); erased 0xFFFF is no value.</summary>
        static ushort Pack(double value)
        {
            if (Double.IsNaN(value)) return 0xFFFF;
            if (value <= 0) return 0;
            for (int e = 0; e < 4; e++)
            {
                double m = Math.Round(value * Math.Pow(10, 3 - e));
                if (m <= 0x3FFF) return (ushort)Math.Min((e << 14) | (int)m, 0xFFFA);
            }
            return 0xFFFA;
        }

        double ChargeCurrent { get { return Flag(F_HIGHCHARGE) ? 500 : 100; } }
        uint PidCounts(double ppm) { return (uint)(20000 + ppm * (Flag(F_GAIN) ? 4000 : 400)); }

        byte[] EnvironmentReply(Reading r)
        {
            byte[] d = new byte[10];
            Environment8(r).CopyTo(d, 0);
            BitConverter.GetBytes((ushort)Math.Round(ChargeCurrent * 4096 / 880)).CopyTo(d, 8);
            return d;
        }
        #endregion

        #region commands
        static DeviceMessage Reply(DeviceMessage m, byte[] data)
        {
            return new DeviceMessage { Command = (byte)(m.Command | 0x80), Data = data ?? new byte[0] };
        }

        static DeviceMessage Error(byte code)
        {
            return new DeviceMessage { Command = 0x80, Data = new byte[] { code } };
        }

        /// <summary>Answers one command from the monitor's state; null leaves it unanswered.</summary>
        internal DeviceMessage Handle(DeviceMessage m)
        {
            byte[] d = m.Data ?? new byte[0];
            int[] need = { 0x04, 2, 0x05, 34, 0x07, 2, 0x08, 6, 0x09, 38, 0x0A, 6, 0x0D, 24, 0x0E, 1, 0x10, 3, 0x11, 4,
                           0x12, 4, 0x13, 7, 0x15, 1, 0x1B, 2, 0x20, 4, 0x22, 1, 0x23, 2, 0x25, 10, 0x2D, 1 };
            for (int i = 0; i < need.Length; i += 2)
                if (m.Command == need[i] && d.Length < need[i + 1]) return Error(ERR_INVALIDLENGTH);
            DeviceMessage r = Answer(m, d);
            Save();
            return r;
        }

        DeviceMessage Answer(DeviceMessage m, byte[] d)
        {
            switch (m.Command)
            {
                case 0x01: // environmental
                    return Reply(m, EnvironmentReply(Sense(Get(S_UID, 10), DeviceNow())));
                case 0x02: // PID signal
                    if (!Flag(F_PID | F_LAMP)) return Error(ERR_PIDLAMPFAIL);
                    return Reply(m, BitConverter.GetBytes(PidCounts(Sense(Get(S_UID, 10), DeviceNow()).Ppm)));
                case 0x2A: // lamp ADC
                    return Reply(m, BitConverter.GetBytes((short)(Flag(F_LAMP) ? 2730 : 0)));
                case 0x06: // code info: version word, uid, 0, radio version word
                    {
                        byte[] r = new byte[15];
                        Array.Copy(_m, S_FW, r, 0, 2);
                        Array.Copy(_m, S_UID, r, 2, 10);
                        Array.Copy(_m, S_RADIO, r, 13, 2);
                        return Reply(m, r);
                    }
                case 0x04: // erase the 256-byte flash page holding the address
                    Fill(_m, StateSize + (BitConverter.ToUInt16(d, 0) & 0xFF00), 256, 0xFF);
                    _dirty = true;
                    return Reply(m, null);
                case 0x05: // write flash
                    {
                        int a = BitConverter.ToUInt16(d, 0);
                        if (a + 32 > FlashSize) return Error(ERR_MEMFAIL);
                        Put(StateSize + a, d, 2, 32);
                        return Reply(m, null);
                    }
                case 0x07: // read flash
                    {
                        int a = BitConverter.ToUInt16(d, 0);
                        if (a + 32 > FlashSize) return Error(ERR_MEMFAIL);
                        return Reply(m, Get(StateSize + a, 32));
                    }
                case 0x08: // read store memory: sector, offset
                case 0x09: // write store memory
                    {
                        long a = (long)BitConverter.ToUInt32(d, 0) * SectorSize + BitConverter.ToUInt16(d, 4);
                        if (a + 32 > SectorSize * Sectors) return Error(ERR_MEMFAIL);
                        if (m.Command == 0x08) return Reply(m, Get(StoreAt + (int)a, 32));
                        Put(StoreAt + (int)a, d, 6, 32);
                        return Reply(m, null);
                    }
                case 0x0A: // erase store memory: address, length
                    {
                        long a = BitConverter.ToUInt32(d, 0);
                        int n = BitConverter.ToUInt16(d, 4);
                        if (a + n > SectorSize * Sectors) return Error(ERR_MEMFAIL);
                        Fill(_m, StoreAt + (int)a, n, 0xFF);
                        _dirty = true;
                        return Reply(m, null);
                    }
                case 0x11: // flush: memory writes land at once here
                    if (BitConverter.ToUInt32(d, 0) >= Sectors) return Error(ERR_MEMFAIL);
                    return Reply(m, null);
                case 0x0B: // store info: sectors used, sectors in all
                    {
                        byte[] r = new byte[8];
                        BitConverter.GetBytes(Used).CopyTo(r, 0);
                        BitConverter.GetBytes((uint)Sectors).CopyTo(r, 4);
                        return Reply(m, r);
                    }
                case 0x0C: // read log state
                    CatchUp();
                    return Reply(m, Get(S_LOG, 24));
                case 0x0D: // write log state: the device keeps validity, state and counter
                    Put(S_LOG + 6, d, 6, 18);
                    return Reply(m, null);
                case 0x0E: // log control
                    if (d[0] > 1) return Error(ERR_BADLOGCONTROL);
                    Logging(d[0] == 1);
                    return Reply(m, null);
                case 0x22: // UI mode: 3 logs, 0 stops
                    if (d[0] == 3) Logging(true);
                    else if (d[0] == 0) Logging(false);
                    return Reply(m, null);
                case 0x0F: // clear store
                    CatchUp();
                    Fill(_m, StoreAt, SectorSize * Sectors, 0xFF);
                    Put32(S_USED, 0);
                    Put32(S_CLEARED, HostNow());
                    return Reply(m, null);
                case 0x10: // PID control: on, lamp, high gain
                    SetFlag(F_PID, d[0] == 1);
                    SetFlag(F_LAMP, d[1] == 1);
                    SetFlag(F_GAIN, d[2] == 1);
                    return Reply(m, null);
                case 0x13: // set clock: year (high byte first), month, day, hour, minute, second
                    {
                        DateTime t;
                        try
                        {
                            t = new DateTime((d[0] << 8) | d[1], d[2], d[3], d[4], d[5], d[6]);
                        }
                        catch (ArgumentException)
                        {
                            return Error(ERR_INVALIDLENGTH);
                        }
                        CatchUp();
                        Put32(S_OFFSET, (long)(t - Epoch).TotalSeconds - HostNow());
                        return Reply(m, BitConverter.GetBytes((uint)DeviceNow()));
                    }
                case 0x14: // get clock
                    return Reply(m, BitConverter.GetBytes((uint)DeviceNow()));
                case 0x15: // charge control
                    SetFlag(F_HIGHCHARGE, d[0] == 1);
                    return Reply(m, null);
                case 0x16: // charge state: docked, so charging
                    {
                        byte[] r = new byte[5];
                        r[0] = (byte)(Flag(F_HIGHCHARGE) ? 2 : 1);
                        Array.Copy(Environment8(Sense(Get(S_UID, 10), DeviceNow())), 6, r, 1, 2);
                        BitConverter.GetBytes((ushort)Math.Round(ChargeCurrent * 4096 / 880)).CopyTo(r, 3);
                        return Reply(m, r);
                    }
                case 0x2F: // PID cycle: state, counter, cycle time, lamp time, preburn, burn-in
                    {
                        byte[] r = new byte[10];
                        int state = !Flag(F_PID) ? 0 : Flag(F_LAMP) ? 8 : 9;
                        BitConverter.GetBytes((ushort)state).CopyTo(r, 0);
                        BitConverter.GetBytes((ushort)(DeviceNow() % 60)).CopyTo(r, 2);
                        r[4] = 60;
                        r[5] = 20;
                        return Reply(m, r);
                    }
                case 0x2D: // calibration mode
                    SetFlag(F_CALMODE, d[0] == 1);
                    return Reply(m, null);
                case 0x2E: // calibration data: the raw PID count, or the state that keeps it back
                    if (!Flag(F_CALMODE)) return Reply(m, BitConverter.GetBytes(CAL_IN_BURN_CYCLE));
                    if (!Flag(F_LAMP)) return Reply(m, BitConverter.GetBytes(CAL_LAMP_STRIKE_FAIL));
                    return Reply(m, BitConverter.GetBytes(PidCounts(Sense(Get(S_UID, 10), DeviceNow()).Ppm)));
                case 0x23: // EMC test: environment, PID count, validity, fixed pattern; radio on
                    {
                        byte[] r = new byte[32];
                        Reading s = Sense(Get(S_UID, 10), DeviceNow());
                        EnvironmentReply(s).CopyTo(r, 0);
                        BitConverter.GetBytes(PidCounts(s.Ppm)).CopyTo(r, 10);
                        BitConverter.GetBytes((ushort)(Flag(F_PID | F_LAMP) ? 3 : 1)).CopyTo(r, 14);
                        ushort[] pattern = { 0x0000, 0xFFFF, 0x5555, 0xAAAA, 0x00FF, 0xFF00, 0x0F0F, 0xF0F0 };
                        for (int i = 0; i < 8; i++)
                            BitConverter.GetBytes(pattern[i]).CopyTo(r, 16 + i * 2);
                        SetFlag(F_RADIOOFF, false);
                        return Reply(m, r);
                    }
                case 0x24: // kill radio
                    SetFlag(F_RADIOOFF, true);
                    return Reply(m, null);
                case 0x1B: // reset radio
                    SetFlag(F_RADIOOFF, false);
                    return Reply(m, null);
                case 0x12: // upgrade: sum of store 0..0x7000, sum of flash 0x8000..0x9000
                    if (BitConverter.ToUInt16(d, 0) != Sum(StoreAt, 0x7000) || BitConverter.ToUInt16(d, 2) != Sum(StateSize + 0x8000, 0x1000))
                        return Error(ERR_BADCSUM);
                    Upgraded();
                    return Reply(m, null);
                case 0x20: // radio upgrade: sums of store 0..0x10000 and 0x10000..0x40000
                    if (BitConverter.ToUInt16(d, 0) != Sum(StoreAt, 0x10000) || BitConverter.ToUInt16(d, 2) != Sum(StoreAt + 0x10000, 0x30000))
                        return Error(ERR_BADCSUM);
                    Upgraded();
                    _radioUpgradeStart = DateTime.Now;
                    _lastFlashRead = 0;
                    return Reply(m, null);
                case 0x1D: // last flash sector the radio read in its upgrade
                    return Reply(m, BitConverter.GetBytes(_lastFlashRead));
                case 0x29: // the lowest PC program version this monitor works with
                    return Reply(m, Encoding.ASCII.GetBytes(_m[S_PC] + "." + _m[S_PC + 1]));
                case 0x25: // ask a monitor in radio range for its battery
                    _batteryQuery = Get(d, 0, 10);
                    return Reply(m, null);
                case 0x26: // its answer: uid, status (0 none, 1 present, 2 absent), battery
                    {
                        byte[] r = new byte[14];
                        if (_batteryQuery != null)
                        {
                            _batteryQuery.CopyTo(r, 0);
                            bool present = false;
                            foreach (Logger l in RadioRange())
                                present |= Same(l.Uid, 0, _batteryQuery, 0, 10);
                            BitConverter.GetBytes((ushort)(present ? 1 : 2)).CopyTo(r, 10);
                            if (present) Array.Copy(Environment8(Sense(_batteryQuery, DeviceNow())), 6, r, 12, 2);
                            _batteryQuery = null;
                        }
                        return Reply(m, r);
                    }
            }
            return null;
        }

        ushort Sum(int at, int n)
        {
            ushort sum = 0;
            for (int i = 0; i < n; i++) sum += _m[at + i];
            return sum;
        }

        /// <summary>The new code was staged in the store, so the log it held is gone.</summary>
        void Upgraded()
        {
            Put16(S_LOG + 2, 0);
            Put32(S_USED, 0);
            _map = null; // restarted: the network map is built again
        }
        #endregion

        #region logging
        /// <summary>What a monitor logs: itself, or for a master one of its group in radio range.</summary>
        class Logger
        {
            public byte[] Uid, Config, Cal;
            public int Interval, Offset;
            public bool IsLogging, RadioOff;
            public long RunStart;
            public uint GroupId;
        }

        static Logger ReadLogger(byte[] state, byte[] config, byte[] cal)
        {
            Logger l = new Logger();
            l.Uid = Get(state, S_UID, 10);
            ushort st = BitConverter.ToUInt16(state, S_LOG + 2);
            l.IsLogging = st != 0 && st != 30;
            l.Interval = BitConverter.ToUInt16(state, S_LOG + 6) & 0xFFF;
            if (l.Interval == 0 || l.Interval == 0xFFF) l.Interval = 60;
            l.Offset = BitConverter.ToInt32(state, S_OFFSET);
            l.RunStart = BitConverter.ToUInt32(state, S_RUN);
            l.RadioOff = (state[S_FLAGS] & F_RADIOOFF) != 0;
            l.Config = config;
            l.Cal = cal;
            l.GroupId = config[32] == 0xFF ? 0xFFFFFFFF : BitConverter.ToUInt32(config, 68);
            return l;
        }

        Logger Self { get { return ReadLogger(Get(0, StateSize), Get(StateSize + ConfigAt, 128), Get(StateSize + CalAt, 128)); } }

        bool IsMaster { get { byte f = _m[StateSize + ConfigAt + 32]; return f != 0xFF && (f & 1) == 1; } }

        /// <summary>The monitors of this master's group in radio range (files in dock/radio/).</summary>
        List<Logger> RadioRange()
        {
            List<Logger> list = new List<Logger>();
            Logger self = Self;
            if (!IsMaster || self.RadioOff) return list;
            foreach (string f in MonitorFiles(Path.Combine(Path.GetDirectoryName(_path), "radio")))
            {
                try
                {
                    byte[] state = new byte[StateSize], config = new byte[128], cal = new byte[128];
                    using (FileStream fs = new FileStream(f, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        if (fs.Length != FileSize) continue;
                        fs.Read(state, 0, StateSize);
                        fs.Seek(StateSize + CalAt, SeekOrigin.Begin);
                        fs.Read(cal, 0, 128);
                        fs.Seek(StateSize + ConfigAt, SeekOrigin.Begin);
                        fs.Read(config, 0, 128);
                    }
                    Logger l = ReadLogger(state, config, cal);
                    if (l.GroupId == self.GroupId && !l.RadioOff)
                        list.Add(l);
                }
                catch (IOException) { }
            }
            return list;
        }

        void Logging(bool on)
        {
            CatchUp();
            ushort st = BitConverter.ToUInt16(_m, S_LOG + 2);
            bool logging = st != 0 && st != 30;
            if (on && !logging)
            {
                Put16(S_LOG + 2, 1);
                Put16(S_LOG + 4, 0);
                Put32(S_RUN, DeviceNow());
            }
            else if (!on)
            {
                Put16(S_LOG + 2, 0);
            }
        }

        /// <summary>While logging, appends every record due by now: its own, and for a master those
        /// of the logging monitors of its group in radio range.</summary>
        void CatchUp()
        {
            Logger self = Self;
            if (!self.IsLogging) return;
            long cleared = BitConverter.ToUInt32(_m, S_CLEARED);
            Put16(S_LOG + 4, (int)Append(self, cleared));
            foreach (Logger l in RadioRange())
                if (l.IsLogging) Append(l, Math.Max(cleared, self.RunStart - self.Offset));
        }

        static int RecordAt(ushort marker, int i) { return (marker == 0xFFFD ? 20 : 280) + 10 * i; }
        static int Capacity(ushort marker) { return marker == 0xFFFD ? 49 : 23; }

        /// <summary>Writes a logger's records due by now (none before from, this computer's time in
        /// seconds since 2010) into the store in the sectors DataStoreBlock reads: a header (start,
        /// or restart part-way through a run) with config and calibration, then continuations.</summary>
        long Append(Logger l, long from)
        {
            long due = (HostNow() + l.Offset - l.RunStart) / l.Interval;
            int sector = -1, count = 0;
            ushort marker = 0;
            long next = 0;
            for (int s = (int)Used - 1; s >= 0 && sector < 0; s--)
            {
                int at = StoreAt + s * SectorSize;
                ushort mk = BitConverter.ToUInt16(_m, at);
                if ((mk == 0xFFFE || mk == 0xFFFD || mk == 0xFFFC) && Same(_m, at + 10, l.Uid, 0, 10))
                {
                    long ts = BitConverter.ToUInt32(_m, at + 2);
                    if (ts < l.RunStart) break;
                    sector = s;
                    marker = mk;
                    while (count < Capacity(mk) && BitConverter.ToUInt16(_m, at + RecordAt(mk, count)) != 0xFFFF) count++;
                    next = (ts - l.RunStart) / l.Interval + count;
                }
            }
            if (sector < 0)
            {
                long since = from + l.Offset - l.RunStart;
                if (since > 0) next = (since + l.Interval - 1) / l.Interval;
            }
            for (long k = next; k < due; k++)
            {
                long t = l.RunStart + k * l.Interval;
                if (sector < 0 || count == Capacity(marker))
                {
                    if (Used >= Sectors) break;
                    marker = sector >= 0 ? (ushort)0xFFFD : k == 0 ? (ushort)0xFFFE : (ushort)0xFFFC;
                    sector = (int)Used;
                    Put32(S_USED, Used + 1);
                    int at = StoreAt + sector * SectorSize;
                    Fill(_m, at, SectorSize, 0xFF);
                    Put16(at, marker);
                    Put32(at + 2, t);
                    Put16(at + 6, l.Interval);
                    Put16(at + 8, sector + 1);
                    Put(at + 10, l.Uid, 0, 10);
                    if (marker != 0xFFFD)
                    {
                        Put(at + 20, l.Config, 0, 128);
                        Put(at + 148, l.Cal, 0, 128);
                        Put32(at + 276, Sum(at + 20, 256));
                    }
                    count = 0;
                }
                Reading r = Sense(l.Uid, t);
                int rec = StoreAt + sector * SectorSize + RecordAt(marker, count);
                Put16(rec, Pack(r.Ppm));
                Put(rec + 2, Environment8(r), 0, 8);
                count++;
            }
            return Math.Max(due, 0);
        }
        #endregion

        #region network
        static byte[] Mac(byte[] uid) { return Get(uid, 2, 8); }

        /// <summary>Keeps a master's network map at flash 0x8000 (itself, then its group in radio
        /// range); true when it changed. It is written when the network changes, not over the
        /// upgrader the program stages in the same flash.</summary>
        bool UpdateMap()
        {
            if (!IsMaster) return false;
            byte[] map = new byte[MapEntries * EntrySize];
            Fill(map, 0, map.Length, 0xFF);
            Logger self = Self;
            List<Logger> entries = RadioRange();
            entries.Insert(0, self);
            for (int i = 0; i < entries.Count && i < MapEntries; i++)
            {
                int at = i * EntrySize;
                entries[i].Uid.CopyTo(map, at);
                map[at + 10] = 0; map[at + 11] = 0;
                Mac(entries[i].Uid).CopyTo(map, at + 12);
                byte[] flags = BitConverter.GetBytes(1), txfer = BitConverter.GetBytes(0);
                Array.Reverse(flags);
                flags.CopyTo(map, at + 20);
                txfer.CopyTo(map, at + 24);
                if (i == 0) Fill(map, at + 28, 8, 0);
                else Mac(self.Uid).CopyTo(map, at + 28);
            }
            if (_map != null && Same(_map, 0, map, 0, map.Length)) return false;
            _map = map;
            if (Same(_m, StateSize + MapAt, map, 0, map.Length)) return false;
            Put(StateSize + MapAt, map, 0, map.Length);
            return true;
        }

        /// <summary>Runs the monitor's own work at most twice a second: logging, the network map
        /// (true when a master's map changed) and the progress of a radio upgrade.</summary>
        internal bool Tick(List<string> debug)
        {
            if ((DateTime.Now - _lastTick).TotalMilliseconds < 500) return false;
            _lastTick = DateTime.Now;
            CatchUp();
            bool changed = UpdateMap();
            if (_radioUpgradeStart != DateTime.MinValue)
            {
                // The radio reads its new code from the store, about 100 sectors a second.
                _lastFlashRead = Math.Min(511, (int)((DateTime.Now - _radioUpgradeStart).TotalMilliseconds / 10));
                debug.Add("Read Mem " + _lastFlashRead + ":");
                if (_lastFlashRead == 511)
                {
                    _radioUpgradeStart = DateTime.MinValue;
                    debug.Add("Reset");
                    debug.Add("Radio Version " + _m[S_RADIO + 1] + "." + _m[S_RADIO]);
                }
            }
            Save();
            return changed;
        }
        #endregion
    }
}
