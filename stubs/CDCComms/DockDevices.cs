// Stand-in for the USB dock driver (CDCComms): the docked monitors are the files named by a serial
// (Q + 20 hex digits) in the dock folder: $IAQ_DOCK, or dock/ in the current folder. Refresh
// compares the folder with the devices known and raises Removed and Arrived; Start polls it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace CDCComms
{
    public class DockDevices
    {
        public delegate void HandleDockDeviceChangeEvent(DockChangeEventArgs args);
        public event HandleDockDeviceChangeEvent DockDeviceChangeEvent;

        readonly List<DockDevice> _known = new List<DockDevice>();
        Thread _watch;
        volatile bool _watching;

        public DockDevices(int bufferSize)
        {
        }

        public static string Folder
        {
            get
            {
                string folder = Environment.GetEnvironmentVariable("IAQ_DOCK");
                return String.IsNullOrEmpty(folder) ? Path.Combine(Environment.CurrentDirectory, "dock") : folder;
            }
        }

        public void Refresh()
        {
            lock (_known)
            {
                List<string> docked = SimulatedMonitor.MonitorFiles(Folder);
                foreach (DockDevice d in _known.ToArray())
                {
                    if (!docked.Contains(d.DevicePath))
                    {
                        _known.Remove(d);
                        Raise(new DockChangeEventArgs(DockChangeEventArgs.DockChangeType.Removed, d));
                    }
                }
                foreach (string path in docked)
                {
                    if (!_known.Exists(d => d.DevicePath == path))
                    {
                        DockDevice d = new DockDevice(path);
                        _known.Add(d);
                        Raise(new DockChangeEventArgs(DockChangeEventArgs.DockChangeType.Arrived, d));
                    }
                }
            }
        }

        void Raise(DockChangeEventArgs args)
        {
            HandleDockDeviceChangeEvent h = DockDeviceChangeEvent;
            if (h != null) h(args);
        }

        public void Start()
        {
            if (_watching) return;
            _watching = true;
            _watch = new Thread(() =>
            {
                while (_watching)
                {
                    Thread.Sleep(500);
                    try
                    {
                        if (_watching) Refresh();
                    }
                    catch (Exception)
                    {
                        // A listener's failure must not stop the watch.
                    }
                }
            });
            _watch.IsBackground = true;
            _watch.Name = "Dock watch";
            _watch.Start();
        }

        public void Stop()
        {
            _watching = false;
        }

        /// <summary>Forgets the devices known, so the next Refresh announces every docked one again.</summary>
        public void Clear()
        {
            lock (_known)
            {
                _known.Clear();
            }
        }
    }
}
