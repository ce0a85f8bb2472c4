// Stand-in for the USB dock driver (CDCComms): the link to one docked monitor. Messages go to the
// simulated monitor (SimulatedMonitor.cs) one at a time on the link's own thread; its replies and
// unsolicited frames come back on that thread, and a message left unanswered (the monitor has
// left the dock folder) fails after its Timeout.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace CDCComms
{
    public class Connector
    {
        public delegate void DebugReceivedEventHandler(string m);

        public event DeviceMessage.MessageReceivedEventHandler MessageReceivedEvent;
        public event DeviceMessage.MessageReceivedEventHandler MessageFailedEvent;
        public event DebugReceivedEventHandler DebugReceivedEvent;

        readonly Queue<DeviceMessage> _queue = new Queue<DeviceMessage>();
        readonly SimulatedMonitor _monitor;
        volatile bool _open = true;

        public Connector(DockDevice dev)
        {
            try
            {
                _monitor = new SimulatedMonitor(dev.DevicePath);
            }
            catch (IOException)
            {
                // Undocked before it could be opened: nothing will answer.
            }
            Thread t = new Thread(Run);
            t.IsBackground = true;
            t.Name = "CDC " + dev.DevicePath;
            t.Start();
        }

        public void SendMessage(DeviceMessage m)
        {
            lock (_queue)
            {
                _queue.Enqueue(m);
                Monitor.Pulse(_queue);
            }
        }

        public bool IsOpen()
        {
            return _open;
        }

        public void Close()
        {
            _open = false;
            lock (_queue)
            {
                Monitor.Pulse(_queue);
            }
        }

        void Run()
        {
            while (_open)
            {
                DeviceMessage m = null;
                lock (_queue)
                {
                    if (_queue.Count == 0) Monitor.Wait(_queue, 500);
                    if (_queue.Count > 0) m = _queue.Dequeue();
                }
                if (!_open) break;
                bool docked = _monitor != null && _monitor.Docked;
                if (docked)
                {
                    List<string> debug = new List<string>();
                    if (_monitor.Tick(debug))
                        Raise(MessageReceivedEvent, new DeviceMessage { Command = 0xAC, Data = new byte[0] });
                    foreach (string s in debug)
                    {
                        DebugReceivedEventHandler h = DebugReceivedEvent;
                        if (h != null) h(s);
                    }
                }
                if (m == null) continue;
                DeviceMessage reply = docked ? _monitor.Handle(m) : null;
                if (reply != null)
                {
                    Raise(MessageReceivedEvent, reply);
                    continue;
                }
                DateTime until = DateTime.Now.AddMilliseconds(m.Timeout);
                while (_open && DateTime.Now < until)
                    Thread.Sleep(50);
                if (_open) Raise(MessageFailedEvent, m);
            }
        }

        static void Raise(DeviceMessage.MessageReceivedEventHandler h, DeviceMessage m)
        {
            if (h != null) h(m);
        }
    }
}
