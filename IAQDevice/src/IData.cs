/*
 * Gives a common view of measurement data: its time span, records, interval, unit labels, and a
 * lookup of the record that falls on a rounded time step.
 */
using System;
using System.Collections.Generic;

namespace IAQDevice
{
    /// <summary>
    /// Interface that represents measurement data;
    /// </summary>
    public interface IData
    {
        DateTime StartTime { get; set; }

        DateTime EndTime { get; set; }

        List<DataStoreRecord> Records { get; }

        int Interval { get; set; }

        string TemperatureUnits { get; set; }

        string PressureUnits { get; set; }

        DataStoreRecord FindRecord(DateTime time, TimeSpan step);
    }
}
