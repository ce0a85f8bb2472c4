/*
 * Bundles the progress reporter, target filename, configuration and serial number that travel with
 * one data download; the constructor only stores each value.
 */
using System;

namespace IAQDevice
{
    /// <summary>
    /// Information passed along with a data download.
    /// </summary>
    public class DownloadInfo
    {
        public Interfaces.IProgress Progress { get; set; }

        public string Filename { get; set; }

        public Config Config { get; set; }

        public string SerialNumber { get; set; }

        public DownloadInfo(Interfaces.IProgress progress, string filename, Config config, string serial_number)
        {
            Progress = progress;
            Filename = filename;
            this.Config = config;
            SerialNumber = serial_number;
        }
    }
}
