/*
 * Describes one saved archive folder: its group, date, unit settings and the devices (CorvusInfo)
 * recorded in it. The class is serialized to XML, but the file size and path are left out of it.
 * After deserialization, PostRead must run with FilePath already set, because it measures data.bin
 * and points each CorvusInfo back at this archive as its data provider. CorvusInfo.PlotData then
 * calls GetData. On first use, GetData reads data.bin in 512-byte blocks, merges the blocks by
 * serial number and caches the result for later lookups. CorvusInfoEqualityComparer keeps the
 * device list unique by serial number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.IO;
using Configuration;

namespace IAQDevice
{
    public class ArchiveInfo : IArchiveDataProvider
    {
        /// <summary>
        /// Cache of decoded blocks, with one entry per serial number; null means data.bin has not
        /// been read yet (or the last read failed).
        /// </summary>
        List<DataStoreBlock> _data;

        public string Group { get; set; }
        public DateTime Date { get; set; }

        public List<CorvusInfo> Corvi { get; set; }
        /// <summary>
        /// 0 means mBar and any other value means kPa; TemperatureUnits works the same way, with 0
        /// for degC and anything else for degF. ReadDataFile applies both settings.
        /// </summary>
        public int PressureUnits { get; set; }
        public int TemperatureUnits { get; set; }
        [XmlIgnore]
        public long FileSize { get; set; }
        [XmlIgnore]
        public string FilePath { get; set; }

        /// <summary>
        /// Each threshold is a strict "greater than", so a unit is used only above its size. For
        /// example, 1536 gives "1.5 KB", while exactly 1024 gives "1024 bytes".
        /// </summary>
        public string FileSizeAsString()
        {
            if (FileSize > 1024 * 1024 * 1024)
            {
                double val = FileSize / (1024.0 * 1024.0 * 1024.0);
                return val.ToString("#0.0") + " GB";
            }
            if (FileSize > 1024 * 1024)
            {
                double val = FileSize / (1024.0 * 1024.0);
                return val.ToString("#0.0") + " MB";
            }
            if (FileSize > 1024)
            {
                double val = FileSize / 1024.0;
                return val.ToString("#0.0") + " KB";
            }

            return FileSize.ToString() + " bytes";
        }

        /// <summary>
        /// XmlSerializer, used by Archives to load archive.xml, needs this public parameterless
        /// constructor.
        /// </summary>
        public ArchiveInfo()
        {
            Date = DateTime.MinValue;
            Corvi = new List<CorvusInfo>();
            _data = null;
        }

        public ArchiveInfo(string group)
        {
            Date = DateTime.MinValue;
            Group = group;
            Corvi = new List<CorvusInfo>();
            _data = null;
        }

        /// <summary>
        /// Both public overloads build a CorvusInfo that points back at this archive as its
        /// provider. If a device with the same serial number is already listed, the new one is
        /// dropped and the first entry is kept.
        /// </summary>
        public void AddCorvus(IAQ corvus)
        {
            CorvusInfo info = new CorvusInfo(corvus, this);
            AddCorvus(info);
        }

        public void AddCorvus(string serialNumber)
        {
            CorvusInfo info = new CorvusInfo(serialNumber, this);
            AddCorvus(info);
        }

        private void AddCorvus(CorvusInfo info)
        {
            // Corvi has a public setter, so it may have been set to null.
            if (Corvi == null) Corvi = new List<CorvusInfo>();
            if (!Corvi.Contains(info, new CorvusInfoEqualityComparer()))
            {
                Corvi.Add(info);
            }
        }

        /// <summary>
        /// The first call reads the whole file. A failed read drops the partial cache, so the next
        /// call reads again.
        /// </summary>
        public IData GetData(string serialNumber)
        {
            if (_data == null)
            {
                _data = new List<DataStoreBlock>();
                try
                {
                    ReadDataFile();
                }
                catch
                {
                    _data = null;
                    throw;
                }
            }

            // Returns null when data.bin held no block for this serial; CorvusInfo.hasData relies
            // on that null.
            return _data.FirstOrDefault(f => f.SerialNumber == serialNumber);
        }

        /// <summary>
        /// Called after archive is read from config file.
        /// Do anything we couldn't before because properties weren't set
        /// </summary>
        public void PostRead()
        {
            // FileInfo.Length throws when data.bin is missing, so a folder without it fails
            // PostRead.
            FileSize = new FileInfo(Path.Combine(FilePath, "data.bin")).Length;

            // DataProvider is excluded from XML, so deserialized entries have no provider until
            // this line runs.
            foreach (CorvusInfo ci in Corvi) ci.DataProvider = this;
        }

        private void ReadDataFile()
        {
            string filename = Path.Combine(FilePath, "data.bin");

            //just read data file in order as saved.  Combine any data with same serial number

            using (FileStream stream = new FileStream(filename, FileMode.Open, FileAccess.Read))
            {
                byte[] block = new byte[512];

                // Each pass reads up to 512 bytes into the same reused buffer and decodes it as
                // one DataStoreBlock. The loop ends when Read returns 0.
                while (stream.Read(block, 0, block.Length) > 0)
                {
                    DataStoreBlock dsb = new DataStoreBlock(block); 

                    //get the CorvusInfo for this dsb
                    CorvusInfo bi = Corvi.FirstOrDefault(f => f.SerialNumber == dsb.SerialNumber);
                    // Blocks from serials not listed in Corvi are still stored, but keep whatever
                    // calibration the block itself produced.
                    if (bi != null)
                    {
                        //set the cal for this instance
                        dsb.EnvironmentalCal = bi.EnvironmentalCal;
                        // Every record's Environmental gets the same calibration, so its
                        // Temperature, Humidity and Pressure getters return calibrated values.
                        foreach (DataStoreRecord rec in dsb.Records) rec.Environment.Cal = bi.EnvironmentalCal;
                    }

                    //get any existing block for this cub
                    DataStoreBlock savedBlock = _data.FirstOrDefault(f => f.SerialNumber == dsb.SerialNumber);
                    // The unit strings are set only on the first block for a serial. Later blocks
                    // for that serial contribute only their records through AppendData.
                    if (savedBlock == null)
                    {
                        //not there, need to set converted icon strings from archive info here as the dsb doesn't know eg:-
                        if (TemperatureUnits == 0) dsb.TemperatureUnits = "degC";
                        else dsb.TemperatureUnits = "degF";
                        if (PressureUnits == 0) dsb.PressureUnits = "mBar";
                        else dsb.PressureUnits = "kPa";

                        //store it
                        _data.Add(dsb);
                    }
                    else
                    {
                        //merge this data into the existing block
                        savedBlock.AppendData(dsb.Records);
                    }
                } //while
            }//using stream
        }
    }

    /// <summary>
    /// Two entries count as equal only by SerialNumber; Name and calibration are ignored.
    /// </summary>
    internal class CorvusInfoEqualityComparer : IEqualityComparer<CorvusInfo>
    {
        public bool Equals(CorvusInfo b1, CorvusInfo b2)
        {
            return (b1.SerialNumber == b2.SerialNumber);
        }

        public int GetHashCode(CorvusInfo bx)
        {
            return bx.SerialNumber.GetHashCode();
        }
    }

    [Serializable]
    public class CorvusInfo : IPlottableItem
    {
        public string SerialNumber { get; set; }
        public string Name { get; set; }
        public EnvironmentalCalibration EnvironmentalCal { get; set; }

        [XmlIgnore]
        public IData PlotData
        {
            // Each access goes through DataProvider, so it throws while DataProvider is null. The
            // first access in an archive triggers the full file read.
            get { return DataProvider.GetData(SerialNumber); }
        }
        [XmlIgnore]
        public bool hasData
        {
            // Also triggers the data.bin read on first use, because it evaluates PlotData.
            get { return (PlotData != null); }
        }
        [XmlIgnore]
        public string ItemSerial
        {
            get { return SerialNumber; }
        }

        //plot selector
        [XmlIgnore]
        public bool PlotPID { get; set; }
        [XmlIgnore]
        public bool PlotTemperature { get; set; }
        [XmlIgnore]
        public bool PlotHumidity { get; set; }
        [XmlIgnore]
        public bool PlotPressure { get; set; }
        [XmlIgnore]
        public bool PlotAny { get { return PlotPID || PlotPressure || PlotTemperature || PlotHumidity; } }
        /// <summary>
        /// Returns only Name. That is the device's NameOrId when built from an IAQ, or the serial
        /// number when built from a serial.
        /// </summary>
        [XmlIgnore]
        public string NameOrId { get { return Name; } }

        [XmlIgnore]
        public IArchiveDataProvider DataProvider { get; set; }

        /// <summary>
        /// Leaves DataProvider null; ArchiveInfo.PostRead sets it after loading.
        /// </summary>
        public CorvusInfo()
        {
            //must have this to keep serializer happy
        }

        public CorvusInfo(string serialNumber, IArchiveDataProvider dataProvider)
        {
            SerialNumber = serialNumber;
            Name = serialNumber;
            DataProvider = dataProvider;
        }

        /// <summary>
        /// Takes the device's serial, display name and calibration, so archived data can be
        /// calibrated without the device attached.
        /// </summary>
        public CorvusInfo(IAQ corvus, IArchiveDataProvider dataProvider)
        {
            SerialNumber = corvus.SerialNo;
            Name = corvus.NameOrId;
            DataProvider = dataProvider;
            EnvironmentalCal = corvus.EnvironmentalCal;
        }
    }
}
