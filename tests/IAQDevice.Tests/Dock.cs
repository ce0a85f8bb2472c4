using System;
using System.IO;
using System.Threading;
using IAQDevice;

namespace Tests
{
    /// <summary>Monitors on the stand-in dock (stubs/CDCComms) of a test's working folder: a file
    /// named by a serial in dock/ is docked, in dock/radio/ only in radio range.</summary>
    public static class Dock
    {
        static bool _started;

        /// <summary>Docks a new monitor and waits until the program has it and has read it (its
        /// Arrived event), so that nothing the test writes to it crosses the reading.</summary>
        public static IAQ Monitor()
        {
            string serial = "Q" + Guid.NewGuid().ToString("N").Substring(0, 20).ToUpperInvariant();
            IAQ iaq = null;
            IAQs.IAQEventHandler h = e => { if (e.TheAction == IAQEventArgs.Action.Arrived && e.TheIAQ.SerialNo == serial) iaq = e.TheIAQ; };
            IAQs.Get().IAQEvent += h;
            Directory.CreateDirectory("dock");
            File.WriteAllBytes(Path.Combine("dock", serial), new byte[0]);
            if (!_started)
            {
                _started = true;
                IAQs.Get().Start();
            }
            Until(() => iaq != null);
            IAQs.Get().IAQEvent -= h;
            return iaq;
        }

        /// <summary>Moves a monitor's file from dock/ to dock/radio/ (into radio range) or out of the dock.</summary>
        public static void Move(IAQ iaq, string to)
        {
            Directory.CreateDirectory(to);
            File.Move(Path.Combine("dock", iaq.SerialNo), Path.Combine(to, iaq.SerialNo));
            Until(() => !iaq.Present);
        }

        public static void Until(Func<bool> done)
        {
            for (int i = 0; i < 200 && !done(); i++) Thread.Sleep(100);
            if (!done()) throw new TimeoutException();
        }
    }
}
