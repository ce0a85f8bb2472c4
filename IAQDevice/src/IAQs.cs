/*
 * Keeps the application's single list of known IAQ devices and turns jig arrivals and removals
 * into IAQEvent notifications. Get creates the instance on its first call, and that fills the list
 * from per-device folders on disk. Start then subscribes to IAQContainer's jig events and starts
 * the container. An arriving jig is matched by the serial number it reports, or added as a new
 * IAQ, then given the connection and marked arrived. A removed jig's IAQ is marked departed, with
 * its previous port state. Devices reported through a master are added without a connection.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using IAQDevice;
using CDCComms;
using System.IO;
using log4net;

namespace IAQDevice
{
    public class IAQs
    {
        static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(IAQs));

        List<IAQ> _iaqs;
        /// <summary>
        /// Created by the first call to Get.
        /// </summary>
        static IAQs _me = null;

        /// <summary>
        /// Returns a copy, taken under the lock that arrivals add under, so callers can enumerate
        /// while arrivals add to the underlying list.
        /// </summary>
        public List<IAQ> TheIAQs { get
        { lock (_iaqs) return new List<IAQ>(_iaqs); } }

        private IAQs()
        {
            _iaqs = new List<IAQ>();
            FillIAQList();
        }

        public void Start()
        {
            // Each call adds both handlers again, so Start must run only once or every event will
            // be handled twice.
            IAQContainer.Instance.TestJigArrivedEvent += new IAQContainer.TestJigArrivedEventDelegate(Instance_TestJigArrivedEvent);
            IAQContainer.Instance.TestJigRemovedEvent += new IAQContainer.TestJigArrivedEventDelegate(Instance_TestJigRemovedEvent);
            IAQContainer.Instance.Start();
        }

        public static IAQs Get()
        {
            if (_me == null) _me = new IAQs();
            return _me;
        }


        /// <summary>
        /// Uses the jig's stored serial rather than querying the device, which is being removed.
        /// </summary>
        private void Instance_TestJigRemovedEvent(IAQDev jig)
        {
            IAQDeparted(jig.SerialNumber);
        }

        private void Instance_TestJigArrivedEvent(IAQDev jig)
        {
            // Asks the jig itself for its serial, which is then used to find or create the
            // matching IAQ.
            IAQArrived(jig.ReadCodeInfo().SerialNumber, jig);
        }

        public IAQ GetIAQ(string serialNo)
        {
            // A linear search over a snapshot, using case-sensitive ordinal comparison; the first
            // match wins, and a null serialNo throws.
            foreach (IAQ c in TheIAQs)
            {
                if (serialNo.Equals(c.SerialNo))
                    return c;
            }
            return null; //not found
        }

        public List<IAQ> GetGroup(string group)
        {
            return TheIAQs.Where(f => f.Group == group).ToList<IAQ>();
        }

        public IAQ GetMaster(string group)
        {
            // Returns the first master in list order, or null if the group has none.
            foreach (IAQ c in GetGroup(group))
            {
                if (c.IsMaster) return c;
            }
            return null;
        }

        public bool HasGroupAMaster(string group)
        {
            bool master_present = false;
            foreach (IAQ c in GetGroup(group))
            {
                if (c.IsMaster)
                {
                    master_present = true;
                    break;
                }
            }
            return master_present;
        }

        public delegate void IAQEventHandler(IAQEventArgs args);
        public event IAQEventHandler IAQEvent;

        public void IAQArrived(IAQ cub, IAQDev connection)
        {
            log.Debug("IAQ Arrived: " + cub.SerialNo);
            // The connection is set before Arrived is called, and the event is raised only after
            // both have run.
            cub.Connection = connection;
            cub.Arrived();
            OnIAQEvent(new IAQEventArgs(cub, IAQEventArgs.Action.Arrived));
        }

        public void IAQArrived(string serial_number, IAQDev connection)
        {
            IAQ cub = GetIAQ(serial_number);
            if (cub == null)
            {
                log.Debug("New iaq: " + serial_number);
                //new cub
                IAQ newone = new IAQ(serial_number);
                // Added under the same lock that TheIAQs copies under.
                lock (_iaqs) _iaqs.Add(newone);
                IAQArrived(newone, connection);
            }
            else
            {
                IAQArrived(cub, connection);
            }
        }

        /// <summary>
        /// A serial that is already known is left alone and no event is raised. A new one gets an
        /// Arrived event but no connection and no call to Arrived.
        /// </summary>
        public void IAQArrived(IAQ master, string serial_number)
        {
            IAQ cub = GetIAQ(serial_number);
            if (cub == null)
            {
                log.Debug("New iaq from master: " + serial_number);
                //new cub
                IAQ newone = new IAQ(master, serial_number);
                lock (_iaqs) _iaqs.Add(newone);
                OnIAQEvent(new IAQEventArgs(newone, IAQEventArgs.Action.Arrived));
            }
        }

        internal void IAQDeparted(string serial_number)
        {
            log.Debug("IAQ Departed: " + serial_number);
            IAQ cub = GetIAQ(serial_number);
            if (cub != null)
            {
                // The port state is captured before Departed runs and is passed on as PortOpen.
                bool was_open = cub.IsOpen();
                cub.Departed();
                OnIAQEvent(new IAQEventArgs(cub, IAQEventArgs.Action.Departed, was_open));
            }
        }

        private void FillIAQList()
        {
            log.Debug("Filling Cub list from disk");
            if(Directory.Exists(Configuration.Folders.TigerCubsRoot))
            {
                DirectoryInfo rootdir = new DirectoryInfo(Configuration.Folders.TigerCubsRoot);
                DirectoryInfo[] groups = rootdir.GetDirectories();
                foreach (DirectoryInfo group in groups)
                {
                    // Only group folders whose names have 4 characters or fewer are scanned, and
                    // only their subfolders starting with "Q" become IAQs. For example, G1/Q0A12
                    // becomes IAQ("Q0A12", its full path, "G1").
                    if (group.Name.Length <= 4)
                    {
                        DirectoryInfo[] cubs = group.GetDirectories();
                        foreach (DirectoryInfo cub in cubs)
                        {
                            if (cub.Name.StartsWith("Q"))
                            {
                                IAQ newcub = new IAQ(cub.Name, cub.FullName, group.Name);
                                // No lock is taken here because this runs inside the constructor,
                                // before Start can subscribe to any events.
                                _iaqs.Add(newcub);
                            }
                        } //end foreach(cub)
                    } //end if ! root folder
                } //end foreach(group)
            }//end if (directory exists)
        }

        /// <summary>
        /// Returns only devices that GetIAQ already knows and that are not stand-alone, loading
        /// recent data for each. Folders for unknown serials are skipped.
        /// </summary>
        public List<IAQ> RefreshGroup(string group)
        {
            List<IAQ> ret = new List<IAQ>();
            String root = Configuration.Folders.GroupFolder(group);
            if (Directory.Exists(root))
            {
                DirectoryInfo rootdir = new DirectoryInfo(root);

                DirectoryInfo[] cubs = rootdir.GetDirectories();
                foreach (DirectoryInfo cub in cubs)
                {
                    if (cub.Name.StartsWith("Q"))
                    {
                        IAQ iaq = GetIAQ(cub.Name);
                        if (iaq != null && !iaq.IsStandAlone)
                        {
                            iaq.LoadMostRecentData();
                            ret.Add(iaq);
                        }
                    }
                }
            }
            return ret;
        }

        private void OnIAQEvent(IAQEventArgs args)
        {
            if (IAQEvent != null) IAQEvent(args);
            else log.Debug("OnIAQEvent - No-one is listening!");
        }
    }

    /// <summary>
    /// PortOpen is set only by the three-argument constructor; the two-argument one leaves it
    /// false.
    /// </summary>
    public class IAQEventArgs
    {
        public IAQ TheIAQ { get; set; }
        public Action TheAction { get; set; }
        public bool PortOpen { get; set; }

        public enum Action
        {
            Arrived,
            Departed,
            ConfigRead,
        }

        public IAQEventArgs(IAQ cub, Action action)
        {
            TheIAQ = cub;
            TheAction = action;
        }

        public IAQEventArgs(IAQ cub, Action action, bool port_state)
        {
            TheIAQ = cub;
            TheAction = action;
            PortOpen = port_state;
        }
    }
}
