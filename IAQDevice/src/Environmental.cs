/*
 * Holds one reading of temperature, humidity, pressure, battery and current, decoded either from a
 * raw byte record or from a CSV row. The raw values are kept in private fields, and the public
 * getters pass them through the optional EnvironmentalCalibration on every read. Changing Cal
 * therefore changes later results without decoding again. EnvironmentalCalibration scales each
 * channel by a reference/measured ratio when that channel's valid flag is set.
 */
using System;
using System.Globalization;
using LumenWorks.Framework.IO.Csv;
using Configuration;

namespace IAQDevice
{
    public class Environmental
    {
        double _temperature = 0;
        public double Temperature { 
            get{
                // With no calibration attached, the getter returns the raw decoded value
                // unchanged.
                if ( Cal != null ) return Cal.Temperature(_temperature);
                return _temperature;
            } 
            private set { _temperature = value; }
        }
        public double UncalibratedTemperature { get { return _temperature; } }

        double _humidity = 0;
        public double Humidity { 
            get{
                if ( Cal != null ) return Cal.Humidity(_humidity);
                return _humidity;
            } 
            private set { _humidity = value; }
        }
        public double UncalibratedHumidity { get { return _humidity; } }

        double _pressure = 0;
        public double Pressure { 
            get{
                if ( Cal != null ) return Cal.Pressure(_pressure);
                return _pressure;
            } 
            private set { _pressure = value; }
        }
        public double UncalibratedPressure { get { return _pressure; } }

        public double Battery { get; private set; }

        public double Current { get; private set; }

        public EnvironmentalCalibration Cal { get; set;}

        public Environmental(byte[] data, EnvironmentalCalibration cal)
        {
            Cal = cal;
            DecodeData(data);
        }

        public Environmental(byte[] data)
        {
            DecodeData(data);
        }

        private void DecodeData(byte[] data)
        {
            if (SoftwareLicence.Instance.FeatureEnabled(SoftwareLicence.FeatureId.ExtraTH))
            {
                // In this branch the private setters write the same raw fields. Temperature and
                // humidity are taken as plain integers without scaling, and pressure is the
                // unpacked value times 1000.
                Temperature = BitConverter.ToInt16(data, 0);
                Humidity = BitConverter.ToInt16(data, 2);
                Pressure = 1000.0 * Utilities.Packing.UnpackValue(BitConverter.ToUInt16(data, 4));
                Battery = BitConverter.ToInt16(data, 6);
            }
            else
            {
                // Equivalent to raw/256 - 66. For example, raw 16384 gives 1024 after /16, then 64
                // after *0.0625, then 64 - 64 - 2 = -2.
                _temperature = BitConverter.ToInt16(data, 0) / 16.0;
                _temperature *= 0.0625;
                _temperature -= 64;
                _temperature -= 2;
                // 0x3fff is full scale, so raw 8191 gives about 50.0. Values are not clamped here;
                // clamping happens only in calibration.
                _humidity = 100.0 * BitConverter.ToInt16(data, 2) / 0x3fff;
                // Raw 1638 maps to 700 and raw 14745 maps to 1060. Readings below 1638 come out
                // under 700.
                _pressure = 700 + 360 * (BitConverter.ToUInt16(data, 4) - 1638) / 13107.0;
                // Raw 3000 gives 3.75.
                Battery = BitConverter.ToInt16(data, 6) * 1.25 / 1000.0;
            }
            // Current is decoded only when the record is longer than 8 bytes; raw 4096 gives 880,
            // and an 8-byte record gives 0.
            if (data.Length > 8)
            {
                Current = 880.0 * BitConverter.ToUInt16(data, 8) / 4096.0;
            }
            else
                Current = 0;
        }

        public Environmental(CsvReader csv)
        {
            DecodeCSV(csv);
        }

        /// <summary>
        /// Column 5 is skipped. The values are parsed with dot decimals, as the CSV is written, and
        /// stored as raw values, so an attached calibration is applied again on read.
        /// </summary>
        private void DecodeCSV(CsvReader csv)
        {
            // Goes through the same setters, so these CSV values land in the raw fields.
            Temperature = double.Parse(csv[2], CultureInfo.InvariantCulture);
            Humidity = double.Parse(csv[3], CultureInfo.InvariantCulture);
            Pressure = double.Parse(csv[4], CultureInfo.InvariantCulture);
            Battery = double.Parse(csv[6], CultureInfo.InvariantCulture);
            Current = 0;
        }
    }

    public class EnvironmentalCalibration
    {
        public float CalibrationTemperature { get; set; }
        public float CalibrationHumidity { get; set; }
        public float CalibrationPressure { get; set; }
        public float MeasuredCalibrationTemperature { get; set; }
        public float MeasuredCalibrationHumidity { get; set; }
        public float MeasuredCalibrationPressure { get; set; }
        public bool TempCalValid{ get; set; }
        public bool HumCalValid{ get; set; }
        public bool PresCalValid{ get; set; }

        /// <summary>
        /// Example: a reference of 20 and a measured 25 turn a raw 30 into 24. A zero measured
        /// value with the flag set gives an infinite or NaN result rather than an exception,
        /// because the arithmetic is floating point.
        /// </summary>
        public double Temperature (double temperature)
        {
            if(TempCalValid)
                return temperature * CalibrationTemperature / MeasuredCalibrationTemperature;
            return temperature;
        }

        public double Humidity(double humidity)
        {
            if(HumCalValid)
            {
                // Only humidity is clamped, to the range 0 to 100; temperature and pressure are
                // not limited.
                double ret = humidity * CalibrationHumidity / MeasuredCalibrationHumidity;
                if(ret > 100.0) ret = 100.0;
                if(ret < 0) ret = 0;
                return ret;
            }
            return humidity;
        }

        public double Pressure(double pressure)
        {
            if (PresCalValid)
                return pressure * CalibrationPressure / MeasuredCalibrationPressure;
            return pressure;
        }
    }

    public class DataBlockException : Exception
    {
        public DataBlockException(string message)
            : base(message)
        { }
    }
}
