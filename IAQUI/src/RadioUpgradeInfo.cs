/*
 * Bundles one IAQ device upgrade request: the target unit, the file path and name, a progress
 * reporter, release notes and a radio flag. The constructor fills all six properties, and each one
 * stays writable afterwards.
 */
using System;
using Interfaces;
using IAQDevice;

namespace IAQUI
{
    public class RadioUpgradeInfo
    {
        public string Path { get; set; }
        public string Filename { get; set; }
        public IProgress Progress { get; set; }
        public IAQ Iaq { get; set; }
        public bool IsRadio { get; set; }
        public string ReleaseNotes { get; set; }
        public RadioUpgradeInfo(IAQ iaq, string path, string filename, IProgress progress, bool isradio, string releasenotes)
        {
            this.Iaq = iaq;
            this.Path = path;
            this.Filename = filename;
            this.Progress = progress;
            this.IsRadio = isradio;
            this.ReleaseNotes = releasenotes;
        }
    }
}
