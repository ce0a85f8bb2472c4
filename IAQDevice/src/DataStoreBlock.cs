using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using log4net;
using Utilities;

namespace IAQDevice
{
    /// <summary>
    /// Contains all of the data of one block.
    /// </summary>
    public class DataStoreBlock : IData
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(DataStoreBlock));
        public const ushort START_OF_HEADER = 0xFFFE;
        public const ushort START_OF_CONTHEADER = 0xFFFD;
        public const ushort START_OF_PAUSEDHEADER = 0xFFFC;

        private List<DataStoreRecord> _records;
        private byte[] _config_block;
        private byte[] _calibration_block;

        /// <summary>
        /// Does this block begin with the headers ?
        /// </summary>
        public bool isHeader { get; set; }
        public bool isContinuationHeader { get; set; }
        public bool isPausedHeader { get; set; }

        /// <summary>
        /// Time stamp of first measurement 
        /// </summary>
        public DateTime TimeStamp { get; set; }

        /// <summary>
        /// Does this block contain the end of data ?
        /// </summary>
        public bool isEndOfData { get; set; }

        /// <summary>
        /// Environmental calibration for this log.
        /// </summary>
        public EnvironmentalCalibration EnvironmentalCal { get; set; }

        /// <summary>
        /// The measurement records in this block.
        /// </summary>
        public List<DataStoreRecord> Records
        {
            get
            {
                return _records;
            }
        }

        /// <summary>
        /// The start time of the entire log.
        /// </summary>
        public DateTime StartTime { get; set; }

        /// <summary>
        /// The end time of the entire log.
        /// </summary>
        public DateTime EndTime { get; set; }

        /// <summary>
        /// Minimum record in this block.
        /// </summary>
        public DataStoreRecord Minimum { get; private set; }

        /// <summary>
        /// Maximum record in this block.
        /// </summary>
        public DataStoreRecord Maximum { get; private set; }

        /// <summary>
        /// The interval between records in this block.
        /// </summary>
        public int Interval { get; set; }
        
        /// <summary>
        /// The serial number of the logging instrument.
        /// </summary>
        public string SerialNumber { get; private set; }

        /// <summary>
        /// The temperature units used in this log.
        /// </summary>
        public string TemperatureUnits { get; set; }

        /// <summary>
        /// The pressure units used in this log.
        /// </summary>
        public string PressureUnits { get; set; }

        public DataStoreBlock(string csv_filename)
        {
            if ( !File.Exists(csv_filename))
                throw new FileNotFoundException();

            ReadFromCSV(csv_filename);
        }

        public DataStoreBlock(byte[] d)
        {
            int offset = 0;
            isEndOfData = false;
            _records = new List<DataStoreRecord>();

            // Look for anything else that isn't the start of the header
            ushort header = BitConverter.ToUInt16(d, offset);
            offset += 2;
            // Only the three header markers may start a block: full start, continuation or restart
            // after pause.
            if (header != START_OF_HEADER && header != START_OF_CONTHEADER && header != START_OF_PAUSEDHEADER)
            {
                log.Error("Bad data: " + BitConverter.ToString(d));
                throw new DataBlockException("Unexpected data");
            }

            isHeader = header == START_OF_HEADER;
            isContinuationHeader = header == START_OF_CONTHEADER;
            isPausedHeader = header == START_OF_PAUSEDHEADER;

            // Decode the block headers
            if (isHeader || isPausedHeader)
            {
                // TimeStamp
                uint secs_since_jan10 = BitConverter.ToUInt32(d, offset);
                DateTime epoch = new DateTime(2010, 1, 1, 0, 0, 0);
                // Seconds since the start of 2010, converted to 100 ns ticks; e.g. 86400 gives 2
                // January 2010.
                TimeSpan ts = new TimeSpan((long)(secs_since_jan10 * 1E7));
                TimeStamp = epoch.Add(ts);
                StartTime = TimeStamp;
                offset += 4;

                // Interval
                Interval = BitConverter.ToUInt16(d, offset);
                offset += 2;

                // CRC of first 10 bytes.
                offset += 2;
            }
            else if (isContinuationHeader)
            {
                // TimeStamp
                uint secs_since_jan10 = BitConverter.ToUInt32(d, offset);
                DateTime epoch = new DateTime(2010, 1, 1, 0, 0, 0);
                TimeSpan ts = new TimeSpan((long)(secs_since_jan10 * 1E7));
                TimeStamp = epoch.Add(ts);
                StartTime = TimeStamp;
                offset += 4;

                // Interval
                Interval = BitConverter.ToUInt16(d, offset);
                offset += 2;

                // CRC of first 10 bytes.
                offset += 2;
            }

            // A zero interval would make every record share one timestamp, so it is forced to one
            // second.
            if (Interval == 0)
                Interval = 1;

            DecodeData(d);
        }

        /// <summary>
        /// Find a nearby record for a given timestamp.
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        public DataStoreRecord FindRecord(DateTime t, out DateTime actualTime)
        {
            // Throws when the block has no records. Assumes records are in time order: the scan
            // stops at the first record later than t.
            DataStoreRecord nearest = Records[0];
            TimeSpan diff = t - Records[0].TimeStamp;
            actualTime = Records[0].TimeStamp;
            foreach (DataStoreRecord r in Records)
            {
                TimeSpan d1 = t - r.TimeStamp;
                if (Math.Abs(d1.TotalSeconds) < Math.Abs(diff.TotalSeconds))
                {
                    nearest = r;
                    diff = d1;
                    actualTime = r.TimeStamp;
                }

                if (r.TimeStamp > t)
                    break;
            }
            return nearest;
        }

        /// <summary>
        /// Read the records from a CSV that make up a single continuous log.
        /// </summary>
        /// <param name="csv"></param>
        /// <returns>True    if more to read.
        ///          False   if another "Start date" has been read.</returns>
        private bool ReadRunFromCSV(LumenWorks.Framework.IO.Csv.CsvReader csv)
        {
            // Expects the reader to be on a "Start Date" row; the next rows are the start time,
            // interval, column names and units, matching WriteToCSV.
            string date = csv[1];

            csv.ReadNextRecord();
            string time = csv[1];

            StartTime = DateTime.Parse(date + " " + time);
            TimeStamp = StartTime;

            csv.ReadNextRecord();
            Interval = Int32.Parse(csv[1]);
            csv.ReadNextRecord();
            csv.ReadNextRecord();
            TemperatureUnits = csv[2];
            PressureUnits = csv[4];

            TimeSpan delta = new TimeSpan((long)(Interval * 1E7));
            _records = new List<DataStoreRecord>();
            Minimum = null;
            Maximum = null;

            while (csv.ReadNextRecord())
            {
                // A further "Start Date" begins a new run. The caller then calls again, and this
                // run's records and extremes are replaced.
                if ("Start Date".Equals(csv[0]))
                    return false;

                // A restart row pair is followed by interval, column and unit rows, which are
                // skipped; the interval itself is not re-read.
                if ("Restart Date".Equals(csv[0]))
                {
                    // Looks to be a restart
                    date = csv[1];
                    csv.ReadNextRecord();
                    time = csv[1];
                    TimeStamp = DateTime.Parse(date + " " + time);
                    csv.ReadNextRecord();
                    csv.ReadNextRecord();
                    csv.ReadNextRecord();
                }
                else if ("Cont Date".Equals(csv[0]))
                {
                    // Looks to be a continuation
                    date = csv[1];
                    csv.ReadNextRecord();
                    time = csv[1];
                    TimeStamp = DateTime.Parse(date + " " + time);
                }
                else
                {
                    // The record's time comes from its own date and time columns, so TimeStamp
                    // here only drives EndTime.
                    DataStoreRecord record = new DataStoreRecord(csv, TimeStamp);
                    // Minimum and Maximum consider only records with a numeric detector signal;
                    // they stay null if none has one.
                    if (record.IsValidSignal && Minimum == null)
                        Minimum = record;

                    if (record.IsValidSignal && Maximum == null)
                        Maximum = record;

                    if (record.IsValidSignal && record.PIDSignal < Minimum.PIDSignal)
                        Minimum = record;

                    if (record.IsValidSignal && record.PIDSignal > Maximum.PIDSignal)
                        Maximum = record;

                    _records.Add(record);
                    TimeStamp += delta;
                }
            }

            EndTime = TimeStamp;
            return true;
        }

        private bool ReadFromCSV(string filename)
        {
            try
            {
                isHeader = true;
                using (LumenWorks.Framework.IO.Csv.CsvReader csv = new LumenWorks.Framework.IO.Csv.CsvReader(new StreamReader(filename, Encoding.UTF8), false ))
                {
                    // Header
                    csv.ReadNextRecord();

                    // Keep reading until we're all done
                    while (!ReadRunFromCSV(csv)) ;
                }

                return true;
            }
            catch( Exception ex )
            {
                log.Error("Failed reading " + filename + " : " + ex.Message);
                throw;
            }
        }


        /// <summary>
        /// Read the measurement data.  Some or all of the data is "packed" reducing the precision
        /// of the measurement.
        /// </summary>
        /// <param name="d"></param>
        public void DecodeData(byte[] d)
        {
            _config_block = null;
            _calibration_block = null;

            // Skips the 2-byte marker, then 6 more bytes (timestamp and interval) already decoded
            // by the constructor.
            int offset = 2;
            // Block length
            if (isHeader || isContinuationHeader || isPausedHeader)
            {
                offset += 6;

                // Block length - reuse as global count from bootup.  0 indicates that the
                // parameters weren't fitted to the instrument.
                ushort block_length = BitConverter.ToUInt16(d, offset);
                offset += 2;

                // UID 10 bytes
                byte[] uid = new byte[10];
                Array.Copy(d, offset, uid, 0, uid.Length);
                SerialNumber = "Q" + BitConverter.ToString(uid).Replace("-", "");
                offset += 10;

                // Config block 128 bytes
                // Calibration block 128 bytes
                if (isHeader || isPausedHeader)
                {
                    if (block_length > 0)
                    {
                        // Full and paused headers carry 128 bytes of config, 128 bytes of
                        // calibration and a 4-byte CRC; continuation headers do not.
                        _config_block = new byte[128];
                        Array.Copy(d, offset, _config_block, 0, 128);
                        offset += 128;

                        _calibration_block = new byte[128];
                        Array.Copy(d, offset, _calibration_block, 0, 128);
                        offset += 128;

                        // CRC 4 bytes
                        offset += 4;
                    }
                    else
                    {
                        _config_block = null;
                        _calibration_block = null;
                    }
                }
            }

            TimeSpan delta = new TimeSpan((long)(Interval * 1E7));

            // Each record is 10 bytes: a 2-byte packed signal and 8 bytes of environment data. A
            // 0xFFFF word marks padding and the end of the log.
            while ((offset < d.Length - 2) )
            {
                // Is this padding data ?
                if (BitConverter.ToUInt16(d, offset) == 0xFFFF)
                {
                    isEndOfData = true;
                    break;
                }

                DataStoreRecord record = new DataStoreRecord(d, offset, TimeStamp);
                _records.Add(record);
                offset += 10;
                // Records are timed from the header timestamp plus one interval each; e.g. a 60 s
                // interval gives 00:00, 00:01, 00:02.
                TimeStamp += delta;
            }
            EndTime = TimeStamp;
        }

        /// <summary>
        /// Automatically save the data to the configuration folder, delete other logs, and calibrate
        /// the values with the parameters from the instrument configuration.
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="config"></param>
        /// <param name="master_serial">Serial number of the master instrument that downloaded this data.</param>
        public void AutoWriteToCSV(string filename, Config config, string master_serial )
        {
            // Attempt to find the instrument from the serial number
            IAQ instrument = IAQs.Get().GetIAQ(SerialNumber);
            if (instrument == null)
            {
                // Attempt to add it if it's downloaded off a master
                IAQ master = IAQs.Get().GetIAQ(master_serial);
                if (master != null)
                {
                    // An unknown slave downloaded through a master is registered first, so the log
                    // can be stored under its folder.
                    IAQs.Get().IAQArrived(master, this.SerialNumber);
                    instrument = IAQs.Get().GetIAQ(this.SerialNumber);
                }
            }

            // Make sure the filename includes the full path
            if ( !Path.IsPathRooted(filename) )
                filename = this.SerialNumber + filename;

            if (instrument != null)
            {
                // Use the current calibration values, we assume that any values
                // present in the log file were from the same values but maybe 
                // have suffered some reduction in precision.
                if (_config_block != null)
                {
                    // Config and calibration from the log are applied to the instrument before its
                    // calibration is copied into every record.
                    instrument.ApplyConfig(_config_block);
                }

                if (_calibration_block != null)
                {
                    instrument.ApplyCalibration(_calibration_block);
                }

                string folder = Configuration.Folders.InstrumentFolder(instrument.SerialNo, instrument.Group);
                if (!Path.IsPathRooted(filename))
                    filename = Path.Combine(folder, filename);

                this.EnvironmentalCal = instrument.EnvironmentalCal;
                foreach (DataStoreRecord r in this._records)
                {
                    r.Environment.Cal = instrument.EnvironmentalCal;
                }

                // The new file is written first. Every other CSV in the instrument folder is then
                // deleted, leaving one log per instrument.
                WriteToCSV(filename, config, false);
                string[] filenames = Directory.GetFiles(folder, "*.csv");
                foreach (string s in filenames)
                {
                    if (s == filename)
                        continue;

                    try
                    {
                        File.Delete(s);
                    }
                    catch (Exception ex)
                    {
                        log.Error("Failed to delete old file " + s + " : " + ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Write the entire contents of this block to a CSV file.
        /// </summary>
        /// <param name="filename"></param>
        public void WriteToCSV(string filename, Config config, bool useunits)
        {
            // Appends, so successive blocks of one download add to the same file; a leftover file
            // would gain a second run.
            using (StreamWriter writer = new StreamWriter(filename, true))
            {
                if (isHeader)
                {
                    // These header rows are the layout that ReadRunFromCSV expects when the file
                    // is reloaded.
                    writer.WriteLine("Start Date,\"" + this.StartTime.ToShortDateString() + "\",,,,,");
                    writer.WriteLine("Start Time," + this.StartTime.ToString("HH:mm:ss") + ",,,,,");
                    writer.WriteLine("Interval," + Interval.ToString() + ",sec,,,,");
                    writer.WriteLine("Date,Time,Temperature,Humidity,Pressure,PID,Battery");
                    StringBuilder units = new StringBuilder();

                    if (config.TemperatureUnits == 0)
                        units.Append(",,degC,");
                    else
                        units.Append(",,degF,");

                    units.Append("%,");

                    if (config.PressureUnits == 0)
                        units.Append("mBar,");
                    else
                        units.Append("kPa,");

                    units.Append("ppm,V");

                    writer.WriteLine(units.ToString());
                }

                if (isPausedHeader)
                {
                    writer.WriteLine("Restart Date,\"" + this.StartTime.ToShortDateString() + "\",,,,,");
                    writer.WriteLine("Restart Time," + this.StartTime.ToString("HH:mm:ss") + ",,,,,");
                    writer.WriteLine("Interval," + Interval.ToString() + ",sec,,,,");
                    writer.WriteLine("Date,Time,Temperature,Humidity,Pressure,PID,Battery");
                    StringBuilder units = new StringBuilder();

                    if (config.TemperatureUnits == 0)
                        units.Append(",,degC,");
                    else
                        units.Append(",,degF,");

                    units.Append("%,");

                    if (config.PressureUnits == 0)
                        units.Append("mBar,");
                    else
                        units.Append("kPa,");

                    units.Append("ppm,V");

                    writer.WriteLine(units.ToString());
                }

                if (isContinuationHeader)
                {
                    writer.WriteLine("Cont Date,\"" + this.StartTime.ToShortDateString() + "\",,,,,");
                    writer.WriteLine("Cont Time," + this.StartTime.ToString("HH:mm:ss") + ",,,,,");
                }

                foreach (DataStoreRecord r in _records)
                {
                    writer.Write("\"" + r.TimeStamp.ToShortDateString() + "\"");
                    writer.Write(",");

                    writer.Write(r.TimeStamp.ToString("HH:mm:ss"));
                    writer.Write(",");

                    if (useunits)
                        writer.Write(r.GetTemperature(config.TemperatureUnits));
                    else
                        writer.Write(r.GetTemperature(0));

                    writer.Write(",");

                    writer.Write(r.Humidity.ToString("#0.0", CultureInfo.InvariantCulture));
                    writer.Write(",");

                    if (useunits)
                        writer.Write(r.GetPressure(config.PressureUnits));
                    else
                        writer.Write(r.GetPressure(0));

                    writer.Write(",");
                    writer.Write(r.GetPIDSignal());
                    writer.Write(",");

                    writer.Write(r.Environment.Battery.ToString("#0.00", CultureInfo.InvariantCulture));
                    writer.WriteLine("");
                }
            }
        }

        public void AppendData(List<DataStoreRecord> records)
        {
            foreach (DataStoreRecord r in records)
            {
                Records.Add(r);
            }

            EndTime = records[records.Count - 1].TimeStamp;
        }

        /// <summary>
        /// Find a nearby record for a given timestamp.
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        public DataStoreRecord FindRecord(DateTime time, TimeSpan step)
        {
            foreach (DataStoreRecord r in Records)
            {
                DateTime rounded = TimeUtils.RoundToNearestInterval(r.TimeStamp, step);
                if (rounded == time)
                {
                    return r;
                }
                else if (rounded > time)
                {
                    return null;
                }
            }
            return null;
        }

    }
}
