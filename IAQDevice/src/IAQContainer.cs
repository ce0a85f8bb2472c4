/*
 * Process-wide singleton that tracks the connected IAQ test jigs. Its private constructor creates
 * a DockDevices watcher and subscribes to its change event. After Start refreshes and starts the
 * watcher, each Arrived change wraps the device in a new IAQDev, adds it to Jigs and raises
 * TestJigArrivedEvent. Any other change finds the matching jig, removes it, raises
 * TestJigRemovedEvent and closes it. The GetJig methods hand out jigs from that list, re-scanning
 * once when it is empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CDCComms;
using log4net;

namespace IAQDevice
{
    public class IAQContainer
    {
        static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(IAQContainer));

        /// <summary>
        /// Created when the type is first used, so Instance is never null.
        /// </summary>
        static IAQContainer _instance = new IAQContainer();

        
        List<IAQDev> _jigs;
        DockDevices _devices;

        public static IAQContainer Instance { 
            get{
                return _instance;
            }
        }

        public delegate void TestJigArrivedEventDelegate(IAQDev jig);
        public event TestJigArrivedEventDelegate TestJigArrivedEvent;
        public event TestJigArrivedEventDelegate TestJigRemovedEvent;

        public List<IAQDev> Jigs { get { return _jigs; } }

        private void OnTestJigArrived(IAQDev jig)
        {
            if (TestJigArrivedEvent != null)
                TestJigArrivedEvent(jig);
        }

        private void OnTestJigRemoved(IAQDev jig)
        {
            if (TestJigRemovedEvent != null)
                TestJigRemovedEvent(jig);
        }
        
        private IAQContainer()
        {
            //create a DockDevices object to maintain a list of matching devices
            _jigs = new List<IAQDev>();
            _devices = new DockDevices(2048);
            // The handler is attached before Start or any Refresh, so devices found by those calls
            // still pass through Instance_DockDeviceChangeEvent.
            _devices.DockDeviceChangeEvent += new DockDevices.HandleDockDeviceChangeEvent(Instance_DockDeviceChangeEvent);
        }

        public void Start()
        {
            _devices.Refresh();
            _devices.Start();
        }

        void Instance_DockDeviceChangeEvent(DockChangeEventArgs args)
        {
            //check whether device present or being removed
            if (args.DockChange == DockChangeEventArgs.DockChangeType.Arrived)
            {
                //One of our devices has been inserted
                IAQDev jig = new IAQDev(args.Device);
                log.Debug("Adding jig " + args.Device.DevicePath);
                _jigs.Add(jig);
                OnTestJigArrived(jig);
            }
            else
            {
                //one of our devices has been removed
                foreach (IAQDev jig in _jigs)
                {
                    if (jig.isDevice(args.Device))
                    {
                        log.Debug("Removing jig " + args.Device.DevicePath);
                        // Removing from the list inside the foreach is only valid because the
                        // break follows. Continuing the loop would make the enumerator throw
                        // InvalidOperationException.
                        _jigs.Remove(jig);
                        // Listeners are told before the jig is closed.
                        OnTestJigRemoved(jig);
                        jig.Close();
                        break;
                    }
                }
            }
            
        }

        /// <summary>
        /// Only closes the jig; it stays in Jigs until a removal change arrives.
        /// </summary>
        public void Close(IAQDev jig)
        {
            jig.Close();
        }

        /// <summary>
        /// Closes every jig but leaves them all in Jigs, then stops the watcher.
        /// </summary>
        public void Close()
        {
            log.Debug("Closing");
            foreach (IAQDev jig in _jigs)
            {
                jig.Close();
            }
            _devices.Stop();
        }

        public IAQDev GetJig()
        {
            if (_jigs.Count == 0)
            {
                // The re-check that follows relies on Clear and Refresh adding jigs through the
                // change event before they return.
                _devices.Clear();
                _devices.Refresh();
                if (_jigs.Count == 0)
                {
                    throw new Exception("No IAQ attached");
                }
            }
            // Returns the earliest arrival still attached.
            return _jigs[0];
        }

        public IAQDev[] GetJigs(int count)
        {
            IAQDev[] list = new IAQDev[count];
            // Unlike GetJig, this does not re-scan; it throws as soon as fewer than count jigs are
            // listed.
            if (_jigs.Count < count)
            {
                throw new Exception("Insufficient IAQ attached");
            }
            for (int i = 0; i < count; i++)
            {
                list[i] = _jigs[i];
            }
            return list;
        }

        public IAQDev GetJig(string serial)
        {
            if (_jigs.Count == 0)
            {
                _devices.Clear();
                _devices.Refresh();
                if (_jigs.Count == 0)
                {
                    throw new Exception("No IAQ attached");
                }
            }
            // Returns null when no jig has this serial, and SingleOrDefault throws
            // InvalidOperationException if two jigs share it.
            return _jigs.SingleOrDefault(f => f.SerialNumber == serial);
        }
    }
}
