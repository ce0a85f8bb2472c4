/*
 * Writes the plotted items to one CSV file on a shared time grid. A first pass over the items
 * finds the earliest start, the latest end and the first item that is both plotted and holds data.
 * That item's recording interval picks the grid step, and its units fix temperature and pressure
 * for every column. Three header rows give each column's item name, quantity and unit, and one
 * data row follows per grid step. Each item keeps its own cursor into its records, and rows keep
 * coming while any item still has records inside its time range.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Utilities;
using Language;

namespace IAQDevice
{
    /// <summary>
    /// Has only static members; no state is kept between exports.
    /// </summary>
    public class ExportUtilities
    {
        /// <summary>
        /// Any existing file is deleted first because the writer opens in append mode and would
        /// otherwise add to the old content. Every item with PlotAny set gets columns, even one
        /// without data, which then only produces empty cells.
        /// </summary>
        public static void ExportGroupCSV(string filename, List<IPlottableItem> items)
        {
            if (File.Exists(filename))
            {
                File.Delete(filename);
            }

            using (StreamWriter f = new StreamWriter(filename, true))
            {
                // Figure out start and end for this dataset,
                // and the index of first active dataset for period.
                int first = -1;
                DateTime start = DateTime.MaxValue;
                DateTime end = DateTime.MinValue;
                int idx = 0;

                // Only items that are plotted and hold data count toward the time range, so an
                // item without data cannot widen it.
                foreach (IPlottableItem item in items)
                {
                    if (item.PlotAny == true && item.hasData)
                    {
                        if (first < 0)
                        {
                            first = idx;
                        }

                        if (item.PlotData.StartTime < start)
                        {
                            start = item.PlotData.StartTime;
                        }
                        if (item.PlotData.EndTime > end)
                        {
                            end = item.PlotData.EndTime;
                        }
                    }
                    idx++;
                }
                // No plotted item has data, but the writer has already created the file, so an
                // empty file remains.
                if (first < 0)
                {
                    return;
                }

                // Make sure start is aligned to expected time
                DateTime target_time = start;
                TimeSpan interval;
                DataStoreRecord record;

                // The grid step comes from the first item's interval in seconds: 10 gives 1 s, 45
                // gives 30 s, 300 gives 1 min, 1200 gives 10 min, and 3600 or more gives 1 h.
                if (items[first].PlotData.Interval < 30)
                    interval = new TimeSpan(0, 0, 1);
                else if (items[first].PlotData.Interval < 60)
                    interval = new TimeSpan(0, 0, 30);
                else if (items[first].PlotData.Interval < 600)
                    interval = new TimeSpan(0, 1, 0);
                else if (items[first].PlotData.Interval < 3600)
                    interval = new TimeSpan(0, 10, 0);
                else
                    interval = new TimeSpan(1, 0, 0);

                // Rows start at the earliest start rounded onto the grid, and every later row time
                // is that value plus whole steps.
                target_time = TimeUtils.RoundToNearestInterval(target_time, interval);
                
                // Output headers
                f.WriteLine("Start Date," + "\"" + target_time.ToShortDateString() + "\"" + ",,,,,");
                // Seconds are shown only when the first item records faster than once a minute;
                // the data rows use the same test.
                if (items[first].PlotData.Interval < 60)
                {
                    f.WriteLine("Start Time," + target_time.ToString("HH:mm:ss") + ",,,,,");
                }
                else
                {
                    f.WriteLine("Start Time," + target_time.ToString("HH:mm") + ",,,,,");
                }

                // This reports the first item's own interval, not the grid step, so a header of 45
                // goes with rows 30 s apart.
                f.WriteLine("Interval," +
                            items[first].PlotData.Interval.ToString() + "," + "sec" + ",,,,");

                // Output Names, fields and units, each on a line
                StringBuilder sb = new StringBuilder();
                
                // This leading comma, plus the one before each column, leaves two blank cells
                // above the date and time columns of the data rows.
                sb.Append(",");
                // An item gets one column per enabled quantity, in the order PID, temperature,
                // humidity, pressure, so its name repeats over each of them; the data and
                // blank-cell code below must keep this same order.
                foreach (IPlottableItem item in items)
                {
                    if (item.PlotAny == true)
                    {
                        if (item.PlotPID)
                        {
                            sb.Append(",");
                            sb.Append(item.NameOrId);
                        }
                        if (item.PlotTemperature)
                        {
                            sb.Append(",");
                            sb.Append(item.NameOrId);
                        }
                        if (item.PlotHumidity)
                        {
                            sb.Append(",");
                            sb.Append(item.NameOrId);
                        }
                        if (item.PlotPressure)
                        {
                            sb.Append(",");
                            sb.Append(item.NameOrId);
                        }
                    }
                }
                f.WriteLine(sb.ToString());
                
                sb = new StringBuilder();
                
                sb.Append(",");
                foreach (IPlottableItem item in items)
                {
                    if (item.PlotAny == true)
                    {
                        if (item.PlotPID)
                        {
                            sb.Append(",");
                            sb.Append(Language.Language.PID);
                        }
                        if (item.PlotTemperature)
                        {
                            sb.Append(",");
                            sb.Append(Language.Language.Temperature);
                        }
                        if (item.PlotHumidity)
                        {
                            sb.Append(",");
                            sb.Append(Language.Language.Humidity);
                        }
                        if (item.PlotPressure)
                        {
                            sb.Append(",");
                            sb.Append(Language.Language.Pressure);
                        }
                    }
                }
                f.WriteLine(sb.ToString());

                sb = new StringBuilder();
                
                // Determine temperature to use across group,
                // Coerce to degF or degC, depending on first
                sb.Append(",");
                // 0 selects degC and 1 anything else. Both come from the first item only, so every
                // item's values are requested in that item's units, which is also what each unit
                // cell shows.
                int TempUnits = 0;
                int PressUnits = 0;

                foreach (IPlottableItem item in items)
                {
                    if (item.PlotAny == true)
                    {
                        if (item.PlotPID)
                        {
                            sb.Append(",");
                            sb.Append("ppm");
                        }
                        if (item.PlotTemperature)
                        {
                            sb.Append(",");
                            sb.Append(items[first].PlotData.TemperatureUnits);

                            if (items[first].PlotData.TemperatureUnits == "degC")
                            {
                                TempUnits = 0;
                            }
                            else
                            {
                                TempUnits = 1;
                            }
                        }
                        if (item.PlotHumidity)
                        {
                            sb.Append(",");
                            sb.Append("%");
                        }
                        if (item.PlotPressure)
                        {
                            sb.Append(",");
                            sb.Append(items[first].PlotData.PressureUnits);

                            if (items[first].PlotData.PressureUnits == "mBar")
                            {
                                PressUnits = 0;
                            }
                            else
                            {
                                PressUnits = 1;
                            }
                        }
                    }
                }
                f.WriteLine(sb.ToString());

                // Create indices into datasets, by plottable item
                int[] data_idx = new int[items.Count];
                idx = 0;
                foreach (IPlottableItem item in items)
                {
                    if (item.PlotAny == true)
                    {
                        if (item.hasData)
                        {
                            data_idx[idx] = 0;
                            record = item.PlotData.Records[data_idx[idx]];

                            // Skips records that round to a time before the first row, leaving the
                            // cursor on the first record at or after it, or at Records.Count when
                            // none remain.
                            while (data_idx[idx] < item.PlotData.Records.Count &&
                                TimeUtils.RoundToNearestInterval(record.TimeStamp, interval) < target_time)
                            {
                                data_idx[idx]++;

                                if (data_idx[idx] < item.PlotData.Records.Count)
                                {
                                    record = item.PlotData.Records[data_idx[idx]];
                                }
                            }
                        }
                        else
                        {
                            data_idx[idx] = -1;
                        }
                    }
                    idx++;
                }

                // loop output data every target_time for DataSeries over start, end
                bool readmore = true;
                // A row is written even on the pass where no item contributes, so the file ends
                // with a row holding only a date and time.
                while (readmore)
                {
                    readmore = false;
                    sb = new StringBuilder();
                    // The date is quoted because the short date follows the current culture and
                    // should stay a single cell.
                    sb.Append("\"" + target_time.ToShortDateString() + "\"");
                    sb.Append(",");
                    if (items[first].PlotData.Interval < 60)
                    {
                        sb.Append(target_time.ToString("HH:mm:ss"));
                    }
                    else
                    {
                        sb.Append(target_time.ToString("HH:mm"));
                    }

                    // Append data from each IPlottableItem
                    idx = 0;
                    foreach (IPlottableItem item in items)
                    {
                        if (item.PlotAny == true)
                        {
                            bool data_written = false;

                            // An item stops contributing once its cursor passes its records or the
                            // row time passes its own end time, rounded onto the row grid.
                            if (data_idx[idx] >= 0 &&
                                data_idx[idx] < item.PlotData.Records.Count &&
                                target_time <= TimeUtils.RoundToNearestInterval(item.PlotData.EndTime, interval))
                            {
                                // This is set even when the item's record does not match the row,
                                // so a gap in one item gives empty cells instead of ending the
                                // export.
                                readmore = true; // Only read more if this item is valid

                                record = item.PlotData.Records[data_idx[idx]];

                                // Also test that if record matches, copy it
                                if (TimeUtils.RoundToNearestInterval(record.TimeStamp, interval) == target_time)
                                {
                                    data_written = true;

                                    if (item.PlotPID)
                                    {
                                        sb.Append(",");
                                        sb.Append(record.GetPIDSignal());
                                    }
                                    if (item.PlotTemperature)
                                    {
                                        sb.Append(",");
                                        sb.Append(record.GetTemperature(TempUnits));
                                    }
                                    if (item.PlotHumidity)
                                    {
                                        sb.Append(",");
                                        // Humidity uses a fixed invariant format, so 45.67 becomes
                                        // 45.7 whatever the machine's decimal separator.
                                        sb.Append(record.Humidity.ToString("#0.0", CultureInfo.InvariantCulture));
                                    }
                                    if (item.PlotPressure)
                                    {
                                        sb.Append(",");
                                        sb.Append(record.GetPressure(PressUnits));
                                    }

                                    // Increment idx until you skip one
                                    do
                                    {
                                        data_idx[idx]++;

                                        if (data_idx[idx] >= item.PlotData.Records.Count)
                                            break;

                                        record = item.PlotData.Records[data_idx[idx]];
                                    } while (TimeUtils.RoundToNearestInterval(record.TimeStamp, interval) == target_time);

                                }
                            }

                            // else just add a comma for missing plot data
                            if (!data_written)
                            {
                                if (item.PlotPID)
                                {
                                    sb.Append(",");
                                }
                                if (item.PlotTemperature)
                                {
                                    sb.Append(",");
                                }
                                if (item.PlotHumidity)
                                {
                                    sb.Append(",");
                                }
                                if (item.PlotPressure)
                                {
                                    sb.Append(",");
                                }
                            }
                        }
                        idx++;
                    }
                    f.WriteLine(sb.ToString());

                    // Stepping by the grid rather than by any record time keeps every row on the
                    // grid even where records are missing.
                    target_time += interval;
                }
            }
        }
    }
}
