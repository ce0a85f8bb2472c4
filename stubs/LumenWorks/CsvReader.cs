// Stand-in for LumenWorks.Framework.IO.Csv.CsvReader (the LumenWorks CSV reader is not served):
// the members the data store calls, handing the parsing on to Sylvan.Data.Csv.
using System;
using System.IO;
using Sylvan.Data.Csv;

namespace LumenWorks.Framework.IO.Csv
{
    /// <summary>
    /// Forward-only reader of comma-separated records with '"' quoting. With hasHeaders the first
    /// record is taken as the header and is not returned by ReadNextRecord.
    /// </summary>
    public class CsvReader : IDisposable
    {
        private readonly CsvDataReader _reader;

        public CsvReader(TextReader reader, bool hasHeaders)
        {
            CsvDataReaderOptions options = new CsvDataReaderOptions();
            options.HasHeaders = hasHeaders;
            options.Delimiter = ',';
            options.Quote = '"';
            _reader = CsvDataReader.Create(reader, options);
        }

        /// <summary>
        /// The field at index in the current record.
        /// </summary>
        public string this[int field]
        {
            get
            {
                if (field < 0 || field >= _reader.RowFieldCount)
                    throw new ArgumentOutOfRangeException("field");
                return _reader.GetString(field);
            }
        }

        /// <summary>
        /// Moves to the next record; false at the end of the data.
        /// </summary>
        public bool ReadNextRecord()
        {
            return _reader.Read();
        }

        public void Dispose()
        {
            _reader.Dispose();
        }
    }
}
