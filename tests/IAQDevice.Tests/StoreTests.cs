/*
 * Checks how the program reads a monitor's store: value packing, the 512-byte sectors that
 * DataStoreBlock decodes, the CSV written from blocks and read back, exports built from archives,
 * and the Config round trip. The Sector helper builds sectors byte by byte at the offsets the
 * blocks read. Its start time of 30 seconds past a minute puts every record halfway between two
 * minute rows, which the rounding tests rely on. A new START_OF_HEADER in a CSV begins a new run
 * that replaces the earlier one, while continuation and paused headers add to the current run.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using IAQDevice;
using Utilities;
using Xunit;

namespace Tests
{
    /// <summary>The monitor's store as the program reads it: blocks, packed readings, CSV, config.</summary>
    public class StoreTests
    {
        /// <summary>
        /// The HeaderSector test expects the uid bytes 1 to 10 written by Sector to read back as
        /// this serial.
        /// </summary>
        const string Serial = "Q0102030405060708090A";
        /// <summary>
        /// Records fall at 12:00:30, 12:01:30 and so on, each exactly halfway between two minute
        /// rows.
        /// </summary>
        static readonly DateTime Start = new DateTime(2024, 3, 5, 12, 0, 30);

        /// <summary>A 512-byte store sector as DataStoreBlock reads it: marker, seconds since 2010,
        /// interval, block length, 10-byte uid, [config 128, calibration 128, CRC 4,] 10-byte
        /// records (packed signal, temperature, humidity, pressure, battery), 0xFFFF after.</summary>
        static byte[] Sector(ushort marker, DateTime start, params ushort[] signals)
        {
            // The sector starts as all 0xFF, so every word after the last record reads 0xFFFF,
            // which marks the end of data.
            byte[] d = Enumerable.Repeat((byte)0xFF, 512).ToArray();
            BitConverter.GetBytes(marker).CopyTo(d, 0);
            // The start time is stored as whole seconds since 2010, cut to a uint.
            BitConverter.GetBytes((uint)(start - new DateTime(2010, 1, 1)).TotalSeconds).CopyTo(d, 2);
            BitConverter.GetBytes((ushort)60).CopyTo(d, 6);
            BitConverter.GetBytes((ushort)1).CopyTo(d, 8);
            for (int i = 0; i < 10; i++) d[10 + i] = (byte)(i + 1);
            int o = 20;
            // Only a continuation header leaves out the config, calibration and CRC, so its
            // records start at offset 20 instead of 280. A full header holds at most 23 records
            // (280 + 23 * 10 = 510) and a continuation 49; more signals would overflow the array.
            if (marker != DataStoreBlock.START_OF_CONTHEADER)
            {
                Config c = new Config { Name = "Lab", Group = "G1" };
                c.GetBytes().CopyTo(d, o);
                o += 128 + 128 + 4;
            }
            foreach (ushort s in signals)
            {
                BitConverter.GetBytes(s).CopyTo(d, o);
                // Worked values: temperature (21.5 + 66) * 256 = 22400; humidity 45 * 16383 / 100
                // = 7372.35, cut to 7372; pressure 313.2 * 13107 / 360 + 1638 ≈ 13041. The battery
                // word 3200 is expected to read back as 4.0.
                BitConverter.GetBytes((short)((21.5 + 66) * 256)).CopyTo(d, o + 2);
                BitConverter.GetBytes((short)(45.0 * 0x3fff / 100)).CopyTo(d, o + 4);
                BitConverter.GetBytes((ushort)((1013.2 - 700) * 13107 / 360 + 1638)).CopyTo(d, o + 6);
                BitConverter.GetBytes((short)3200).CopyTo(d, o + 8);
                o += 10;
            }
            return d;
        }

        [Theory]
        [InlineData(0.0)]
        [InlineData(1.013)]
        [InlineData(16.383)]
        [InlineData(100.25)]
        [InlineData(1638.3)]
        [InlineData(16378.0)]
        public void PackedReadingComesBackAtItsPrecision(double value)
        {
            // The values span several magnitudes, from 0 to 16378, and each one must survive a
            // pack and unpack to six decimal places.
            Assert.Equal(value, Packing.UnpackValue(Packing.PackValue(value)), 6);
        }

        [Fact]
        public void ErasedWordIsNoValueAndNoReadingPacksToAMarker()
        {
            // 0xFFFF unpacks to NaN and NaN packs to 0xFFFF. A huge value packs below 0xFFFB,
            // clear of the words this file reads as lamp and battery messages, and a negative
            // value packs to 0.
            Assert.True(double.IsNaN(Packing.UnpackValue(0xFFFF)));
            Assert.Equal(0xFFFF, Packing.PackValue(double.NaN));
            Assert.True(Packing.PackValue(1e9) < 0xFFFB);
            Assert.Equal(0, Packing.PackValue(-3.0));
        }

        [Fact]
        public void HeaderSectorDecodesSerialTimesAndRecords()
        {
            using (new TestFolder())
            {
                // The four records fall at 12:00:30, 12:01:30, 12:02:30 and 12:03:30. The block
                // reports the second and third words as the "Lamp fail" and "Battery low" texts
                // asserted below.
                DataStoreBlock b = new DataStoreBlock(Sector(DataStoreBlock.START_OF_HEADER, Start,
                    Packing.PackValue(100.25), 0xFFFC, 0xFFFB, Packing.PackValue(2.5)));

                Assert.True(b.isHeader);
                Assert.Equal(Serial, b.SerialNumber);
                Assert.Equal(Start, b.StartTime);
                Assert.True(b.isEndOfData);
                Assert.Equal(4, b.Records.Count);
                Assert.Equal(Start.AddMinutes(3), b.Records[3].TimeStamp);
                // EndTime is one interval after the last record: 12:03:30 plus 60 seconds is Start
                // plus four minutes.
                Assert.Equal(Start.AddMinutes(4), b.EndTime);
                Assert.Equal("100.250", b.Records[0].GetPIDSignal());
                Assert.Equal("Lamp fail", b.Records[1].GetPIDSignal());
                Assert.Equal("Battery low", b.Records[2].GetPIDSignal());
                Assert.False(b.Records[2].IsValidSignal);
                DataStoreRecord r = b.Records[3];
                Assert.Equal("21.5", r.GetTemperature(0));
                Assert.Equal("70.7", r.GetTemperature(1));
                Assert.Equal("45.0", r.Humidity.ToString("#0.0"));
                Assert.Equal("1013.2", r.GetPressure(0));
                Assert.Equal(4.0, r.Environment.Battery, 3);

                Assert.Throws<DataBlockException>(() => new DataStoreBlock(new byte[512]));
            }
        }

        [Fact]
        public void StoreCsvReadsBackAndExportsTheSameRecords()
        {
            using (new TestFolder())
            {
                // A header at Start, a continuation two minutes later and a paused header an hour
                // later are all written to the one CSV name that the IAQ below looks for.
                DataStoreBlock[] blocks =
                {
                    new DataStoreBlock(Sector(DataStoreBlock.START_OF_HEADER, Start, Packing.PackValue(1.234), 0xFFFC)),
                    new DataStoreBlock(Sector(DataStoreBlock.START_OF_CONTHEADER, Start.AddMinutes(2), Packing.PackValue(150.5))),
                    new DataStoreBlock(Sector(DataStoreBlock.START_OF_PAUSEDHEADER, Start.AddHours(1), Packing.PackValue(2000), Packing.PackValue(0.5))),
                };
                string folder = Configuration.Folders.InstrumentFolder(Serial, "G1");
                Directory.CreateDirectory(folder);
                foreach (DataStoreBlock b in blocks)
                    b.WriteToCSV(Path.Combine(folder, Serial + " 1.csv"), new Config(), false);

                IAQ iaq = new IAQ(Serial, folder, "G1");
                Assert.True(iaq.hasData);
                string export = Path.Combine(folder, "export.csv");
                iaq.ExportCSV(export);
                // The export is read back as a block and compared record by record. The default
                // Config gives units of degC and mBar.
                DataStoreBlock back = new DataStoreBlock(export);

                var written = blocks.SelectMany(b => b.Records).ToList();
                Assert.Equal(written.Count, back.Records.Count);
                Assert.Equal(Start, back.StartTime);
                Assert.Equal("degC", back.TemperatureUnits);
                Assert.Equal("mBar", back.PressureUnits);
                for (int i = 0; i < written.Count; i++)
                {
                    Assert.Equal(written[i].TimeStamp, back.Records[i].TimeStamp);
                    Assert.Equal(written[i].GetPIDSignal(), back.Records[i].GetPIDSignal());
                    Assert.Equal(written[i].GetTemperature(0), back.Records[i].GetTemperature(0));
                    Assert.Equal(written[i].GetPressure(0), back.Records[i].GetPressure(0));
                }
                Assert.Equal("Lamp fail", back.Records[1].GetPIDSignal());
                // The extremes take in the paused block's 2000 and 0.5, so the paused header stays
                // part of the same run.
                Assert.Equal(0.5, back.Minimum.PIDSignal);
                Assert.Equal(2000, back.Maximum.PIDSignal);
            }
        }

        [Fact]
        public void CsvWithTwoRunsKeepsTheLaterRunAndItsExtremes()
        {
            using (new TestFolder())
            {
                const string csv = "runs.csv";
                // The second START_OF_HEADER starts a new run, so only its records, 2 and 3, are
                // read back. The earlier run's 5000 and 0.1 drop out of the minimum and maximum as
                // well.
                new DataStoreBlock(Sector(DataStoreBlock.START_OF_HEADER, Start, Packing.PackValue(5000), Packing.PackValue(0.1)))
                    .WriteToCSV(csv, new Config(), false);
                new DataStoreBlock(Sector(DataStoreBlock.START_OF_HEADER, Start.AddDays(1), Packing.PackValue(2), Packing.PackValue(3)))
                    .WriteToCSV(csv, new Config(), false);

                DataStoreBlock back = new DataStoreBlock(csv);
                Assert.Equal(new[] { 2.0, 3.0 }, back.Records.Select(r => r.PIDSignal));
                Assert.Equal(2.0, back.Minimum.PIDSignal);
                Assert.Equal(3.0, back.Maximum.PIDSignal);
            }
        }

        /// <summary>On a machine whose numbers have a decimal comma the CSV still holds dot decimals and reads back.</summary>
        [Fact]
        public void StoreCsvReadsBackOnACommaDecimalMachine()
        {
            using (new TestFolder())
            {
                CultureInfo culture = Thread.CurrentThread.CurrentCulture;
                // de-DE writes numbers with a decimal comma. The finally block restores the
                // thread's culture, so later tests on this thread are not affected.
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                try
                {
                    const string csv = "de.csv";
                    new DataStoreBlock(Sector(DataStoreBlock.START_OF_HEADER, Start, Packing.PackValue(100.25)))
                        .WriteToCSV(csv, new Config(), false);
                    DataStoreRecord r = new DataStoreBlock(csv).Records.Single();
                    // Values are rounded to two places, because the decoded humidity and pressure
                    // only come near 45.0 and 1013.2.
                    Assert.Equal(new[] { 100.25, 21.5, 45.0, 1013.2, 4.0 },
                        new[] { r.PIDSignal, r.Environment.Temperature, r.Humidity, r.Environment.Pressure, r.Environment.Battery }.Select(v => Math.Round(v, 2)));
                }
                finally
                {
                    Thread.CurrentThread.CurrentCulture = culture;
                }
            }
        }

        /// <summary>An archived monitor's two sectors: the last record, 12:04:30, rounds to the 12:05 row.</summary>
        [Fact]
        public void GroupExportKeepsTheLastRecordThatRoundsUpPastItsEnd()
        {
            using (var dir = new TestFolder())
            {
                // Records 1 to 3 fall at 12:00:30 to 12:02:30 and records 4 and 5 at 12:03:30 and
                // 12:04:30. data.bin is the two 512-byte sectors back to back.
                byte[] data = Sector(DataStoreBlock.START_OF_HEADER, Start, 1, 2, 3)
                    .Concat(Sector(DataStoreBlock.START_OF_CONTHEADER, Start.AddMinutes(3), 4, 5)).ToArray();
                File.WriteAllBytes(Path.Combine(dir.Path, "data.bin"), data);
                ArchiveInfo archive = new ArchiveInfo("G1") { FilePath = dir.Path };
                archive.AddCorvus(Serial);
                // Plotting PID gives the group export the column that the last record's row is
                // matched on.
                archive.Corvi[0].PlotPID = true;
                DataStoreRecord last = ((DataStoreBlock)archive.GetData(Serial)).Records.Last();

                string csv = Path.Combine(dir.Path, "group.csv");
                ExportUtilities.ExportGroupCSV(csv, archive.Corvi.Cast<IPlottableItem>().ToList());
                Assert.Contains("\"" + last.TimeStamp.ToShortDateString() + "\",12:05," + last.GetPIDSignal(), File.ReadAllLines(csv));
            }
        }

        /// <summary>Records at 12:00:30, 12:01:30, 12:02:30 matched to export rows on a fixed grid.</summary>
        [Theory]
        [InlineData(60, "12:01:00", 0)]   // half way rounds up
        [InlineData(60, "12:02:00", 1)]
        [InlineData(60, "12:00:00", -1)]  // nothing rounds onto it
        [InlineData(30, "12:01:30", 1)]
        [InlineData(600, "12:00:00", 0)]
        public void RecordsAreFoundOnTheRoundedRowTimes(int step, string row, int expected)
        {
            using (new TestFolder())
            {
                DataStoreBlock b = new DataStoreBlock(Sector(DataStoreBlock.START_OF_HEADER, Start, 1, 2, 3));
                // The row time is built on Start's day. With a 60-second step, the 12:01 row takes
                // the 12:00:30 record, because halfway rounds up. With a 600-second step, 12:00:30
                // rounds down to 12:00.
                DataStoreRecord r = b.FindRecord(Start.Date + TimeSpan.Parse(row), TimeSpan.FromSeconds(step));
                Assert.Equal(expected < 0 ? null : b.Records[expected], r);
            }
        }

        [Fact]
        public void WrittenConfigReadsBackWithItsUnits()
        {
            Config c = new Config { Name = "Lab 3", Group = "G1", IsMaster = true, PressureUnits = 1, TemperatureUnits = 0 };
            // The config goes through its byte form and back, with the serial supplied to the
            // reading constructor.
            Config back = new Config(c.GetBytes(), Serial);
            Assert.Equal(1, back.PressureUnits);
            Assert.Equal(0, back.TemperatureUnits);
            Assert.Equal("Lab 3", back.Name);
            Assert.Equal("G1", back.Group);
            Assert.True(back.IsMaster);
            Assert.False(back.IsStandalone);
        }
    }
}
