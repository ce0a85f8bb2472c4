/*
 * Drives one docked device through a Connector as blocking request/reply calls, and forwards the
 * device's unsolicited notifications as events. Each command method takes _mutex, clears _error,
 * resets _evt, sends an IAQMessage and waits on _evt. The connector's callbacks store the reply in
 * _data, or an error code in _error_code, and then signal _evt. CheckError turns a stored error
 * into an exception before the payload is decoded. Network event and table notifications go to
 * subscribers without touching the reply state. Download runs on a BackgroundWorker, reads the
 * store sector by sector through ReadMemory and writes data.bin, CSV output and archive.xml,
 * reporting progress and completion through events.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Text;
using CDCComms;
using System.Threading;
using Interfaces;
using log4net;
using System.IO;
using Configuration;
using System.Xml.Serialization;

namespace IAQDevice
{
    public class IAQDev
    {
        /// <summary>
        /// Sends requests and raises the receive, failure and debug callbacks. It is created and
        /// subscribed once in the constructor.
        /// </summary>
        private Connector _connector;
        /// <summary>
        /// Path of the dock device this instance was built for; isDevice compares against it.
        /// </summary>
        private string DevicePath;
        /// <summary>
        /// Nothing in this class reads or writes Row; only callers use it.
        /// </summary>
        public int Row { get; set; }
        /// <summary>
        /// Payload of the latest reply, written by the connector callbacks and read by the waiting
        /// request after _evt is signalled. Each reply allocates a new array, so an array already
        /// returned by ReadFlash or ReadMemory is not overwritten by a later reply.
        /// </summary>
        byte[] _data;
        /// <summary>
        /// Manual-reset event that releases the waiting request. Each request resets it before
        /// sending, so a signal left over from an earlier reply cannot release the new wait early.
        /// </summary>
        ManualResetEvent _evt;
        /// <summary>
        /// Error code stored by the callbacks. CheckError reads it only while _error is true.
        /// </summary>
        byte _error_code;
        /// <summary>
        /// Set by an error reply or a failed send, and cleared at the start of every request.
        /// </summary>
        bool _error = false;
        /// <summary>
        /// Serialises all request methods, because they share _data, _error, _error_code and _evt.
        /// A Mutex is owned by the thread that acquired it, so the release in each finally block
        /// runs on that same thread.
        /// </summary>
        private Mutex _mutex;
        /// <summary>
        /// Filled by ReadCodeInfo from a 16-bit value: high byte is major, low byte is minor. For
        /// example, 515 (0x0203) gives 2.3.0.0.
        /// </summary>
        public System.Version FirmwareVersion{ get; private set; }
        /// <summary>
        /// Split the same way as FirmwareVersion, from the radio version field of the code info
        /// reply.
        /// </summary>
        public System.Version RadioVersion { get; private set; }
        private string _serial_number;
        /// <summary>
        /// Lazily loaded. When the cached value is null or empty, the getter performs a full
        /// ReadCodeInfo round trip, so reading it can block for up to 15 s or throw
        /// CommsFailException.
        /// </summary>
        public string SerialNumber { 
            get 
            {
                if ((_serial_number == null)||(_serial_number == ""))
                {
                    // ReadCodeInfo also assigns SerialNumber through the setter. The assignment
                    // here stores the same value a second time.
                    _serial_number = ReadCodeInfo().SerialNumber;
                }
                return _serial_number;
            }
            set
            {
                _serial_number = value;
            }
        }

        /// <summary>
        /// One logger shared by all instances.
        /// </summary>
        static ILog log = LogManager.GetLogger(typeof(IAQDev));

        /// <summary>
        /// The mutex and event must exist, and the three handlers must be attached, before
        /// ReadCodeInfo runs, because that call waits for its reply through
        /// _connector_MessageReceivedEvent. If the device does not answer, the constructor throws
        /// CommsFailException and no instance is returned.
        /// </summary>
        public IAQDev(DockDevice dev)
        {
            _mutex = new Mutex();
            _evt = new ManualResetEvent(false);
            DevicePath = dev.DevicePath;
            _connector = new Connector(dev);
            _connector.MessageReceivedEvent += new DeviceMessage.MessageReceivedEventHandler(_connector_MessageReceivedEvent);
            _connector.MessageFailedEvent += new DeviceMessage.MessageReceivedEventHandler(_connector_MessageFailedEvent);
            _connector.DebugReceivedEvent += new Connector.DebugReceivedEventHandler(_connector_DebugReceivedEvent);
            // Called for its side effects: it fills SerialNumber, FirmwareVersion and
            // RadioVersion. The returned object is discarded.
            ReadCodeInfo();
        }

        /// <summary>
        /// Raised by Close before the connector is closed, so subscribers can still talk to the
        /// device.
        /// </summary>
        public delegate void JigClosingDelegate();
        private event JigClosingDelegate JigClosingEvent;
        public event JigClosingDelegate JigClosing
        {
            add { JigClosingEvent += value; }
            remove { JigClosingEvent -= value; }
        }

        /// <summary>
        /// Raised on the connector's callback thread with the parsed entry of each network event
        /// notification.
        /// </summary>
        public delegate void NetworkEventDelegate(NetworkMapEntry ned);
        private event NetworkEventDelegate NetworkEventEvent;
        public event NetworkEventDelegate NetworkEvent
        {
            add { NetworkEventEvent += value; }
            remove { NetworkEventEvent -= value; }
        }

        /// <summary>
        /// Raised on the connector's callback thread when the device reports that its network table
        /// changed. It carries no data; subscribers can call ReadNetworkMap to fetch the table.
        /// </summary>
        public delegate void NetworkTableDelegate();
        private event NetworkTableDelegate NetworkTableEvent;
        public event NetworkTableDelegate NetworkTable
        {
            add { NetworkTableEvent += value; }
            remove { NetworkTableEvent -= value; }
        }

        /// <summary>
        /// Relays the connector's debug text to this class's own subscribers.
        /// </summary>
        private event Connector.DebugReceivedEventHandler DebugReceived;
        public event Connector.DebugReceivedEventHandler DebugReceivedEvent
        {
            add { DebugReceived += value; }
            remove { DebugReceived -= value; }
        }

        /// <summary>
        /// Forwards each debug string unchanged. When no one is subscribed, the string is dropped.
        /// </summary>
        void _connector_DebugReceivedEvent(string m)
        {
            if (DebugReceived != null)
            {
                DebugReceived(m);
            }
        }

        /// <summary>
        /// A failed send wakes the waiting caller with a one-byte payload of 0xff instead of
        /// letting it wait out its full timeout. _error is set with code 0xff, so CheckError
        /// raises it as a timeout.
        /// </summary>
        void _connector_MessageFailedEvent(DeviceMessage m)
        {
            _data = new byte[1];
            _data[0] = 0xff;
            _error_code = IAQMessage.ERR_TIMEOUT;
            _error = true;
            // Every command byte falls into the default branch, so any failed send releases the
            // waiting request.
            switch (m.Command)
            {
                default:
                    {
                        _evt.Set();
                        break;
                    }

            }
        }

        /// <summary>
        /// Runs on the connector's thread and routes by command byte. Error replies and ordinary
        /// replies release the waiting request. Network event and table notifications leave _data
        /// and _evt untouched, so one that arrives while a request is pending is not taken as that
        /// request's reply.
        /// </summary>
        void _connector_MessageReceivedEvent(DeviceMessage m)
        {
            switch (m.Command)
            {
                case ((byte)Command.COMMAND_ERROR):
                    {
                        _error = true;
                        // The first data byte is the error code. _data keeps its earlier contents,
                        // but CheckError throws before any request decodes it.
                        _error_code = m.Data[0];
                        _evt.Set();
                        break;
                    }
                case ((byte)Command.COMMAND_NETWORK_EVENT):
                    {
                        // Copies the payload so that parsing works on an array this class owns.
                        byte[] bn = new byte[m.Data.Length];
                        Array.Copy(m.Data, bn, m.Data.Length);
                        HandleNetworkEvent(bn);
                        break;
                    }
                case ((byte)Command.COMMAND_NETWORK_TABLE_UPDATED):
                    {
                        HandleNetworkTable();
                        break;
                    }
                default:
                    {
                        // A reply with no data leaves _data null. Commands that ignore the payload
                        // are unaffected, while decoding methods get the exception their parser or
                        // BitConverter raises for null.
                        if (m.Data != null)
                        {
                            _data = new byte[m.Data.Length];
                            Array.Copy(m.Data, _data, m.Data.Length);
                        }
                        else
                        {
                            _data = null;
                        }
                        // _data is assigned before the signal, so the released request reads this
                        // reply's payload.
                        _evt.Set();
                        break;
                    }

            }
        }

        /// <summary>
        /// Logs the notification and raises NetworkTable when anyone is subscribed.
        /// </summary>
        private void HandleNetworkTable()
        {
            log.Debug("Network table updated notification");
            if (NetworkTableEvent != null)
            {
                NetworkTableEvent();
            }
        }

        /// <summary>
        /// An exception from the NetworkMapEntry constructor whose message is exactly "No entry" is
        /// treated as "nothing to report": it is logged and no event is raised. Any other exception
        /// is rethrown on the connector's callback thread.
        /// </summary>
        private void HandleNetworkEvent(byte[] d)
        {
            NetworkMapEntry ned = null;
            try
            {
                ned = new NetworkMapEntry(d);
            }
            catch (Exception ex)
            {
                if (ex.Message != "No entry")
                {
                    throw;
                }
            }
            if (ned == null)
            {
                log.Debug("Error: ned is null");
                return;
            }
            log.Debug("Network event Flags: " + ned.Flags + " UID: " + ned.GetUid());
            if (NetworkEventEvent != null)
            {
                NetworkEventEvent(ned);
            }
        }

        /// <summary>
        /// JigClosing subscribers run first, while the connector is still open. The log line reads
        /// SerialNumber, which can trigger a ReadCodeInfo request, so it must also come before
        /// _connector.Close.
        /// </summary>
        public void Close()
        {
            if (JigClosingEvent != null)
            {
                JigClosingEvent();
            }
            log.Debug("Closing " + SerialNumber);
            _connector.Close();
        }

        /// <summary>
        /// The constructor always assigns _connector, so the null branch only returns false if that
        /// assignment never happened.
        /// </summary>
        public bool IsOpen()
        {
            if (_connector == null)
            {
                return false;
            }
            else
            {
                return _connector.IsOpen();
            }
        }

        /// <summary>
        /// True when the given device has the same DevicePath string as the one this instance was
        /// built for; the == comparison is ordinal and case-sensitive.
        /// </summary>
        public bool isDevice(DockDevice dev)
        {
            if (dev.DevicePath == DevicePath)
            {
                return true;
            }
            else
            {
                return false;
            }

        }

        /// <summary>
        /// Does nothing when _error is false. Otherwise it logs and throws for every code:
        /// LampFailException for a lamp issue and CommsFailException for all other codes, including
        /// unknown ones, whose numeric value goes into the message. It is called after the wait
        /// succeeds and before the payload is decoded.
        /// </summary>
        private void CheckError()
        {
            if (_error)
            {
                switch (_error_code)
                {
                    case ((byte)Error.COMMAND_ERROR_INVALID_LENGTH):
                        {
                            log.Error("Invalid Length");
                            throw new CommsFailException("Invalid Length");
                        }
                    case ((byte)Error.COMMAND_ERROR_INVALID_LOG_CONTROL):
                        {
                            log.Error("Invalid log control");
                            throw new CommsFailException("Invalid log control");
                        }
                    case IAQMessage.ERR_TIMEOUT:
                        {
                            log.Error("Timeout");
                            throw new CommsFailException("Timeout");
                        }
                    case IAQMessage.ERR_I2CFAIL:
                        {
                            log.Error("I2C fail");
                            throw new CommsFailException("I2C Fail");
                        }
                    case IAQMessage.ERR_MEMFAIL:
                        {
                            log.Error("Memory fail");
                            throw new CommsFailException("Memory fail");
                        }
                    case IAQMessage.ERR_BADCSUM:
                        {
                            log.Error("Checksum fail");
                            throw new CommsFailException("Checksum fail");
                        }
                    case IAQMessage.ERR_BADCAL:
                        {
                            log.Error("Calibration fail");
                            throw new CommsFailException("Calibration fail");
                        }
                    case ((byte)Error.COMMAND_ERROR_LAMP_ISSUE):
                        {
                            log.Error("PID Lamp fail");
                            throw new LampFailException("PID Lamp fail");
                        }
                    default:
                        {
                            log.Error("Unknown error " + _error_code.ToString());
                            throw new CommsFailException("Unknown error " + _error_code.ToString());
                        }
                }
            }
        }

        /// <summary>
        /// Unlike the other commands, both the message timeout and the local wait are 240 s. The
        /// first four reply bytes are read as an Int32 in host byte order; for example, 00 80 00 00
        /// gives 32768 on a little-endian host.
        /// </summary>
        public int LastFlashReadAddress()
        {
            // Waits up to 10 s for any other request to finish. On timeout it throws "Comms
            // timeout" without sending anything.
            if (!_mutex.WaitOne(10000))
            {
                throw new CommsFailException("Comms timeout");
            }
            try
            {
                // Clears the flag left by a previous request, so a stale error is not reported
                // against this one.
                _error = false;
                IAQMessage m = new IAQMessage((byte)Command.COMMAND_LAST_FLASH_READ_ADDRESS);
                m.Timeout = 240000; //this might take a while
                // The reset comes before the send. Resetting afterwards could erase a reply that
                // arrives immediately.
                _evt.Reset();
                _connector.SendMessage(m);
                // A timeout here throws "Comms fail". A failed send instead sets _evt early, with
                // _error set, so CheckError throws "Timeout".
                if (_evt.WaitOne(240000))
                {
                    CheckError();
                    return BitConverter.ToInt32(_data, 0);
                }
                else
                {
                    throw new CommsFailException("Comms fail");
                }
            }
            finally
            {
                // Runs on every path, including exceptions from CheckError or decoding, so the
                // mutex is never left held.
                _mutex.ReleaseMutex();
            }
        }


        /// <summary>
        /// The reply payload is read as ASCII text and passed to the Version constructor. Text that
        /// constructor cannot parse makes it throw, and the mutex is still released.
        /// </summary>
        public Version ReadPCVersion()
        {
            if (!_mutex.WaitOne(10000))
            {
                throw new CommsFailException("Comms timeout");
            }
            try
            {
                _error = false;
                IAQMessage m = new IAQMessage((byte)Command.COMMAND_READ_PC_VERSION);
                _evt.Reset();
                _connector.SendMessage(m);
                if (_evt.WaitOne(5000))
                {
                    CheckError();
                    String s = Encoding.ASCII.GetString(_data);
                    return new Version(s);
                }
                else
                {
                    throw new CommsFailException("Comms fail");
                }
            }
            finally
            {
                _mutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// The reply is parsed twice: once to update the cached SerialNumber, FirmwareVersion and
        /// RadioVersion, and again into a separate MsgCodeInfo that is returned. The caller
        /// therefore gets its own instance.
        /// </summary>
        public MsgCodeInfo ReadCodeInfo()
        {
            if (!_mutex.WaitOne(10000))
            {
                throw new CommsFailException("Comms timeout");
            }
            try
            {
                _error = false;
                IAQMessage m = new IAQMessage((byte)Command.COMMAND_READ_CODE_INFO);
                _evt.Reset();
                _connector.SendMessage(m);
                if (_evt.WaitOne(5000))
                {
                    CheckError();
                    MsgCodeInfo mci = new MsgCodeInfo(_data);
                    SerialNumber = mci.SerialNumber;
                    // Integer division and remainder by 256 split the 16-bit field into major and
                    // minor. For example, 259 gives 1 and 3.
                    FirmwareVersion = new System.Version(mci.Version / 256, mci.Version % 256, 0, 0);
                    RadioVersion = new System.Version(mci.RadioVersion / 256, mci.RadioVersion % 256, 0, 0);
                    return new MsgCodeInfo(_data);
                }
                else
                {
                    throw new CommsFailException("Comms fail");
                }
            }
            finally
            {
                _mutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// Builds a 4096-byte image from 128 reads of 32 bytes, starting at flash address 32768.
        /// Each ReadFlash call takes and releases the mutex on its own, so other requests can
        /// interleave between chunks.
        /// </summary>
        public NetworkMap ReadNetworkMap()
        {
            byte[] bn = new byte[4096];
            int i;
            for (i = 0; i < 128; i++)
            {
                // For example, i = 5 reads address 32928 into offset 160. The last read, i = 127,
                // is address 36832, which still fits in a ushort.
                byte[] b = ReadFlash((ushort)(32768 + i*32));
                // Assumes every flash read returns at least 32 bytes; a failed read throws in
                // ReadFlash.
                Array.Copy(b, 0, bn, i * 32, 32);
            }
            return new NetworkMap(bn);
        }

        /// <summary>
        /// Sends the mode as a single byte. In the default unchecked context, only the low 8 bits
        /// of the int are kept, so 256 is sent as 0.
        /// </summary>
        public void SwitchUIMode(int mode)
        {
            if (!_mutex.WaitOne(10000))
            {
                throw new CommsFailException("Comms timeout");
            }
            try
            {
                _error = false;
                IAQMessage m = new IAQMessage((byte)Command.COMMAND_SWITCH_MODE_UI);
                m.Data = new byte[1];
                m.Data[0] = (byte)mode;
                _evt.Reset();
                _connector.SendMessage(m);
                if (_evt.WaitOne(5000))
                {
                    CheckError();
                    return;
                }
                else
                {
                    throw new CommsFailException("Comms fail");
                }
            }
            finally
            {
                _mutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// Sends the uid bytes unchanged as the request data and waits for an acknowledgement. The
        /// reply payload is not read. A null uid throws inside the try block, so the mutex is still
        /// released.
        /// </summary>
        public void ReadRemoteBattery(byte[] uid)
        {
            if (!_mutex.WaitOne(10000))
            {
                throw new CommsFailException("Comms timeout");
            }
            try
            {
                _error = false;
                IAQMessage m = new IAQMessage((byte)Command.COMMAND_CHECK_REMOTE_BATTERY);
                m.Data = new byte[uid.Length];
                Array.Copy(uid, m.Data, uid.Length);
                _evt.Reset();
                _connector.SendMessage(m);
                if (_evt.WaitOne(5000))
                {
                    CheckError();
                    return;
                }
                else
                {
                    throw new CommsFailException("Comms fail");
                }
            }
            finally
            {
                _mutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// Sends 14 zero bytes as request data and parses the reply into RemoteBatteryData.
        /// </summary>
        public RemoteBatteryData ReadRemoteBatteryValue()
        {
            if (!_mutex.WaitOne(10000))
            {
                throw new CommsFailException("Comms timeout");
            }
            try
            {
                _error = false;
                IAQMessage m = new IAQMessage((byte)Command.COMMAND_READ_REMOTE_BATTERY);
                m.Data = new byte[14];
                _evt.Reset();
                _connector.SendMessage(m);
                if (_evt.WaitOne(5000))
                {
                    CheckError();
                    return new RemoteBatteryData(_data);
                }
                else
                {
                    throw new CommsFailException("Comms fail");
                }
            }
            finally
            {
                _mutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// Reads the first two reply bytes as a signed 16-bit value in host byte order; for
        /// example, FF FF is -1.
        /// </summary>
        public Int16 ReadLamp()
        {
            if (!_mutex.WaitOne(10000))
            {
                throw new CommsFailException("Comms timeout");
            }
            try
            {
                _error = false;
                IAQMessage m = new IAQMessage((byte)Command.COMMAND_READ_PID_LAMP);
                _evt.Reset();
                _connector.SendMessage(m);
                if (_evt.WaitOne(5000))
                {
                    CheckError();
                    return BitConverter.ToInt16(_data, 0);
                }
                else
                {
                    throw new CommsFailException("Comms fail");
                }
            }
            finally
            {
                _mutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// Reads the first four reply bytes as an unsigned 32-bit value in host byte order.
        /// </summary>
        public uint ReadPIDSignal()
        {
            if (!_mutex.WaitOne(10000))
            {
                throw new CommsFailException("Comms timeout");
            }
            try
            {
                _error = false;
                IAQMessage m = new IAQMessage((byte)Command.COMMAND_READ_PID_SIGNAL);
                _evt.Reset();
                _connector.SendMessage(m);
                if (_evt.WaitOne(5000))
                {
                    CheckError();
                    return BitConverter.ToUInt32(_data, 0);
                }
                else
                {
                    throw new CommsFailException("Comms fail");
                }
            }
            finally
            {
                _mutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// Passes a null calibration, so Environmental is built from the raw reply alone.
        /// </summary>
        public Environmental ReadEnvironmental()
        {
            return ReadEnvironmental(null);
        }

        /// <summary>
        /// The message timeout and the local wait are both 10 s, twice the usual 5 s.
        /// </summary>
        public Environmental ReadEnvironmental(EnvironmentalCalibration cal)
        {
            if (!_mutex.WaitOne(10000))
            {
                throw new CommsFailException("Comms timeout");
            }
            try
            {
                _error = false;
                IAQMessage m = new IAQMessage((byte)Command.COMMAND_READ_ENV);
                m.Timeout = 1000 * 10; //10s
                _evt.Reset();
                _connector.SendMessage(m);
                if (_evt.WaitOne(10000))
                {
                    CheckError();
                    return new Environmental(_data, cal);
                }
                else
                {
                    throw new CommsFailException("Comms fail");
                }
            }
            finally
            {
                _mutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// The address goes out as two bytes in host byte order. For example, 0x8000 is sent as 00
        /// 80 on a little-endian host.
        /// </summary>
        public void EraseFlash(UInt16 address)
        {
            if (!_mutex.WaitOne(10000))
            {
                throw new CommsFailException("Comms timeout");
            }
            try
            {
                _error = false;
                IAQMessage m = new IAQMessage((byte)Command.COMMAND_ERASE_FLASH);
                m.Data = new byte[2];
                Array.Copy(BitConverter.GetBytes(address), 0, m.Data, 0, 2);
                _evt.Reset();
                _connector.SendMessage(m);
                if (_evt.WaitOne(5000))
                {
                    CheckError();
                    return;
                }
                else
                {
                    throw new CommsFailException("Comms fail");
                }
            }
            finally
            {
                _mutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// Request layout is 2 address bytes followed by exactly 32 data bytes. A data array
        /// shorter than 32 makes Array.Copy throw ArgumentException before anything is sent; any
        /// bytes past 32 are not sent.
        /// </summary>
        public void WriteFlash(UInt16 address, byte[] data)
        {
            if (!_mutex.WaitOne(10000))
            {
                throw new CommsFailException("Comms timeout");
            }
            try
            {
                _error = false;
                IAQMessage m = new IAQMessage((byte)Command.COMMAND_WRITE_FLASH);
                m.Data = new byte[34];
                Array.Copy(BitConverter.GetBytes(address), 0, m.Data, 0, 2);
                Array.Copy(data, 0, m.Data, 2, 32);
                _evt.Reset();
                _connector.SendMessage(m);
                if (_evt.WaitOne(5000))
                {
                    CheckError();
                    return;
                }
                else
                {
                    throw new CommsFailException("Comms fail");
                }
            }
            finally
            {
                _mutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// Returns the reply array itself, at whatever length the device sent. ReadNetworkMap
        /// copies 32 bytes from each result.
        /// </summary>
        public byte[] ReadFlash(UInt16 address)
        {
            if (!_mutex.WaitOne(10000))
            {
                throw new CommsFailException("Comms timeout");
            }
            try
            {
                _error = false;
                IAQMessage m = new IAQMessage((byte)Command.COMMAND_READ_FLASH);
                m.Data = new byte[2];
                Array.Copy(BitConverter.GetBytes(address), 0, m.Data, 0, 2);
                _evt.Reset();
                _connector.SendMessage(m);
                if (_evt.WaitOne(5000))
                {
                    CheckError();
                    return _data;
                }
                else
                {
                    throw new CommsFailException("Comms fail");
                }
            }
            finally
            {
                _mutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// The two 16-bit sums are packed at offsets 0 and 2, each in host byte order.
        /// </summary>
        public void DoUpgrade(UInt16 sum1, UInt16 sum2)
        {
            if (!_mutex.WaitOne(10000))
            {
                throw new CommsFailException("Comms timeout");
            }
            try
            {
                _error = false;
                IAQMessage m = new IAQMessage((byte)Command.COMMAND_UPGRADE);
                m.Data = new byte[4];
                Array.Copy(BitConverter.GetBytes(sum1), 0, m.Data, 0, 2);
                Array.Copy(BitConverter.GetBytes(sum2), 0, m.Data, 2, 2);
                _evt.Reset();
                _connector.SendMessage(m);
                if (_evt.WaitOne(5000))
                {
                    CheckError();
                    return;
                }
                else
                {
                    throw new CommsFailException("Comms fail");
                }
            }
            finally
            {
                _mutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// Request layout is a 4-byte address, a 2-byte offset, then exactly 32 data bytes, 38 in
        /// total. The same short-array rule as WriteFlash applies.
        /// </summary>
        public void WriteMemory(UInt32 address,UInt16 offset, byte[] data)
        {
            if (!_mutex.WaitOne(10000))
            {
                throw new CommsFailException("Comms timeout");
            }
            try
            {
                _error = false;
                IAQMessage m = new IAQMessage((byte)Command.COMMAND_WRITE_MEMORY);
                m.Data = new byte[38];
                Array.Copy(BitConverter.GetBytes(address), 0, m.Data, 0, 4);
                Array.Copy(BitConverter.GetBytes(offset), 0, m.Data, 4, 2);
                Array.Copy(data, 0, m.Data, 6, 32);
                _evt.Reset();
                _connector.SendMessage(m);
                if (_evt.WaitOne(5000))
                {
                    CheckError();
                    return;
                }
                else
                {
                    throw new CommsFailException("Comms fail");
                }
            }
            finally
            {
                _mutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// Sends the 4-byte address plus a trailing zero byte. Both the message timeout and the
        /// local wait are 10 s.
        /// </summary>
        public void FlushMemory(UInt32 address)
        {
            if (!_mutex.WaitOne(10000))
            {
                throw new CommsFailException("Comms timeout");
            }
            try
            {
                _error = false;
                IAQMessage m = new IAQMessage((byte)Command.COMMAND_FLUSH_MEMORY);
                m.Data = new byte[5];
                Array.Copy(BitConverter.GetBytes(address), 0, m.Data, 0, 4);
                m.Data[4] = 0;
                m.Timeout = 10000;
                _evt.Reset();
                _connector.SendMessage(m);
                if (_evt.WaitOne(10000))
                {
                    CheckError();
                    return;
                }
                else
                {
                    throw new CommsFailException("Comms fail");
                }
            }
            finally
            {
                _mutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// Sends a 4-byte address and a 2-byte offset and returns the reply array itself.
        /// worker_DoWork passes a sector number as the address and offsets 0 to 480 in steps of 32.
        /// </summary>
        public byte[] ReadMemory(UInt32 address,UInt16 offset)
        {
            if (!_mutex.WaitOne(10000))
            {
                throw new CommsFailException("Comms timeout");
            }
            try
            {
                _error = false;
                IAQMessage m = new IAQMessage((byte)Command.COMMAND_READ_MEMORY);
                m.Data = new byte[6];
                Array.Copy(BitConverter.GetBytes(address), 0, m.Data, 0, 4);
                Array.Copy(BitConverter.GetBytes(offset), 0, m.Data, 4, 2);
                _evt.Reset();
                _connector.SendMessage(m);
                if (_evt.WaitOne(5000))
                {
                    CheckError();
                    return _data;
                }
                else
                {
                    throw new CommsFailException("Comms fail");
                }
            }
            finally
            {
                _mutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// Sends a 4-byte address and a 2-byte length, each in host byte order.
        /// </summary>
        public void EraseMemory(UInt32 address, UInt16 length)
        {
            if (!_mutex.WaitOne(10000))
            {
                throw new CommsFailException("Comms timeout");
            }
            try
            {
                _error = false;
                IAQMessage m = new IAQMessage((byte)Command.COMMAND_ERASE_MEMORY);
                m.Data = new byte[6];
                Array.Copy(BitConverter.GetBytes(address), 0, m.Data, 0, 4);
                Array.Copy(BitConverter.GetBytes(length), 0, m.Data, 4, 2);
                _evt.Reset();
                _connector.SendMessage(m);
                if (_evt.WaitOne(5000))
                {
                    CheckError();
                    return;
                }
                else
                {
                    throw new CommsFailException("Comms fail");
                }
            }
            finally
            {
                _mutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// worker_DoWork uses StoreUsed from this reply both as its loop bound and as the
        /// denominator of its progress figure.
        /// </summary>
        public StoreInfo ReadStoreInfo()
        {
            if (!_mutex.WaitOne(10000))
            {
                throw new CommsFailException("Comms timeout");
            }
            try
            {
                _error = false;
                IAQMessage m = new IAQMessage((byte)Command.COMMAND_READ_STORE_INFO);
                _evt.Reset();
                _connector.SendMessage(m);
                if (_evt.WaitOne(5000))
                {
                    CheckError();
                    return new StoreInfo(_data);
                }
                else
                {
                    throw new CommsFailException("Comms fail");
                }
            }
            finally
            {
                _mutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// Sends the command with no data and only checks for an error reply.
        /// </summary>
        public void KillRadio()
        {
            if (!_mutex.WaitOne(10000))
            {
                throw new CommsFailException("Comms timeout");
            }
            try
            {
                _error = false;
                IAQMessage m = new IAQMessage((byte)Command.COMMAND_KILL_RADIO);
                _evt.Reset();
                _connector.SendMessage(m);
                if (_evt.WaitOne(5000))
                {
                    CheckError();
                    return;
                }
                else
                {
                    throw new CommsFailException("Comms fail");
                }
            }
            finally
            {
                _mutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// Both request bytes are zero.
        /// </summary>
        public EMCTestResult ReadEMCTest()
        {
            if (!_mutex.WaitOne(10000))
            {
                throw new CommsFailException("Comms timeout");
            }
            try
            {
                _error = false;
                IAQMessage m = new IAQMessage((byte)Command.COMMAND_READ_EMC_TEST);
                m.Data = new byte[2];
                m.Data[0] = 0; // request data
                m.Data[1] = 0;
                _evt.Reset();
                _connector.SendMessage(m);
                if (_evt.WaitOne(5000))
                {
                    CheckError();
                    return new EMCTestResult(_data);
                }
                else
                {
                    throw new CommsFailException("Comms fail");
                }
            }
            finally
            {
                _mutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// Parses the reply into a LogState. WriteLogState sends the bytes that LogState produces
        /// from GetBytes.
        /// </summary>
        public LogState ReadLogState()
        {
            if (!_mutex.WaitOne(10000))
            {
                throw new CommsFailException("Comms timeout");
            }
            try
            {
                _error = false;
                IAQMessage m = new IAQMessage((byte)Command.COMMAND_READ_LOG_STATE);
                _evt.Reset();
                _connector.SendMessage(m);
                if (_evt.WaitOne(5000))
                {
                    CheckError();
                    return new LogState(_data);
                }
                else
                {
                    throw new CommsFailException("Comms fail");
                }
            }
            finally
            {
                _mutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// Sends state.GetBytes() as the request data unchanged. A null state throws inside the try
        /// block, so the mutex is still released.
        /// </summary>
        public void WriteLogState(LogState state)
        {
            if (!_mutex.WaitOne(10000))
            {
                throw new CommsFailException("Comms timeout");
            }
            try
            {
                _error = false;
                IAQMessage m = new IAQMessage((byte)Command.COMMAND_WRITE_LOG_STATE);
                m.Data = state.GetBytes();
                _evt.Reset();
                _connector.SendMessage(m);
                if (_evt.WaitOne(5000))
                {
                    CheckError();
                    return;
                }
                else
                {
                    throw new CommsFailException("Comms fail");
                }
            }
            finally
            {
                _mutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// Sends the command with no data and only checks for an error reply.
        /// </summary>
        public void ClearStore()
        {
            if (!_mutex.WaitOne(10000))
            {
                throw new CommsFailException("Comms timeout");
            }
            try
            {
                _error = false;
                IAQMessage m = new IAQMessage((byte)Command.COMMAND_CLEAR_STORE);
                _evt.Reset();
                _connector.SendMessage(m);
                if (_evt.WaitOne(5000))
                {
                    CheckError();
                    return;
                }
                else
                {
                    throw new CommsFailException("Comms fail");
                }
            }
            finally
            {
                _mutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// Reads the first four reply bytes as unsigned in host byte order. The two calibration
        /// states tested below are thrown as LampFailException rather than returned; every other
        /// value is returned unchanged.
        /// </summary>
        public UInt32 ReadCalData()
        {
            if (!_mutex.WaitOne(10000))
            {
                throw new CommsFailException("Comms timeout");
            }
            try
            {
                _error = false;
                IAQMessage m = new IAQMessage((byte)Command.COMMAND_READ_CAL_DATA);
                _evt.Reset();
                _connector.SendMessage(m);
                if (_evt.WaitOne(5000))
                {
                    CheckError();
                    UInt32 value = BitConverter.ToUInt32(_data, 0);
                    if (value == (UInt32)CalibrationState.CALIBRATION_STATE_LAMP_STRIKE_FAIL)
                    {
                        throw new LampFailException("Lamp strike fail");
                    }
                    else if (value == (UInt32)CalibrationState.CALIBRATION_STATE_IN_BURN_CYCLE)
                    {
                        throw new LampFailException("In Burn Cycle");
                    }
                    return value;
                }
                else
                {
                    throw new CommsFailException("Comms fail");
                }
            }
            finally
            {
                _mutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// Sends 1 to set calibration mode and 0 to clear it. It waits up to 20 s rather than the
        /// usual 5 s.
        /// </summary>
        public void CalibrationMode(Boolean set)
        {
            if (!_mutex.WaitOne(10000))
            {
                throw new CommsFailException("Comms timeout");
            }
            try
            {
                _error = false;
                IAQMessage m = new IAQMessage((byte)Command.COMMAND_SET_CALIBRATION_MODE);
                m.Timeout = 20000; //20s
                m.Data = new byte[1];
                if (set)
                {
                    m.Data[0] = 1;
                }
                else
                {
                    m.Data[0] = 0;
                }
                _evt.Reset();
                _connector.SendMessage(m);
                if (_evt.WaitOne(20000))
                {
                    CheckError();
                    return;
                }
                else
                {
                    throw new CommsFailException("Comms fail");
                }
            }
            finally
            {
                _mutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// Three flag bytes, in the order on, lamp, gain. For example, on = true, lamp_on = false,
        /// high_gain = true is sent as 01 00 01.
        /// </summary>
        public void PIDControl(Boolean on, Boolean lamp_on, Boolean high_gain)
        {
            if (!_mutex.WaitOne(10000))
            {
                throw new CommsFailException("Comms timeout");
            }
            try
            {
                _error = false;
                IAQMessage m = new IAQMessage((byte)Command.COMMAND_PID_CONTROL);
                m.Timeout = 20000; //20s
                m.Data = new byte[3];
                if (on)
                {
                    m.Data[0] = 1;
                }
                else
                {
                    m.Data[0] = 0;
                }

                if (lamp_on)
                {
                    m.Data[1] = 1;
                }
                else
                {
                    m.Data[1] = 0;
                }

                if (high_gain)
                {
                    m.Data[2] = 1;
                }
                else
                {
                    m.Data[2] = 0;
                }
                _evt.Reset();
                _connector.SendMessage(m);
                if (_evt.WaitOne(20000))
                {
                    CheckError();
                    return;
                }
                else
                {
                    throw new CommsFailException("Comms fail");
                }
            }
            finally
            {
                _mutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// Sends 1 for start and 0 for stop.
        /// </summary>
        public void LogControl(Boolean start)
        {
            if (!_mutex.WaitOne(10000))
            {
                throw new CommsFailException("Comms timeout");
            }
            try
            {
                _error = false;
                IAQMessage m = new IAQMessage((byte)Command.COMMAND_LOG_CONTROL);
                m.Data = new byte[1];
                if (start)
                {
                    m.Data[0] = 1;
                }
                else
                {
                    m.Data[0] = 0;
                }
                _evt.Reset();
                _connector.SendMessage(m);
                if (_evt.WaitOne(5000))
                {
                    CheckError();
                    return;
                }
                else
                {
                    throw new CommsFailException("Comms fail");
                }
            }
            finally
            {
                _mutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// Parses the reply into a ChargeState.
        /// </summary>
        public ChargeState GetChargeState()
        {
            if (!_mutex.WaitOne(10000))
            {
                throw new CommsFailException("Comms timeout");
            }
            try
            {
                _error = false;
                IAQMessage m = new IAQMessage((byte)Command.COMMAND_READ_CHARGE_STATE);
                _evt.Reset();
                _connector.SendMessage(m);
                if (_evt.WaitOne(5000))
                {
                    CheckError();
                    return new ChargeState(_data);
                }
                else
                {
                    throw new CommsFailException("Comms fail");
                }
            }
            finally
            {
                _mutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// Sends 1 to enable and 0 to disable.
        /// </summary>
        public void EnableHighCharge(Boolean enable)
        {
            if (!_mutex.WaitOne(10000))
            {
                throw new CommsFailException("Comms timeout");
            }
            try
            {
                _error = false;
                IAQMessage m = new IAQMessage((byte)Command.COMMAND_HIGH_CHARGE);
                m.Data = new byte[1];
                if (enable)
                {
                    m.Data[0] = 1;
                }
                else
                {
                    m.Data[0] = 0;
                }
                _evt.Reset();
                _connector.SendMessage(m);
                if (_evt.WaitOne(5000))
                {
                    CheckError();
                    return;
                }
                else
                {
                    throw new CommsFailException("Comms fail");
                }
            }
            finally
            {
                _mutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// The signed delay goes out as two bytes in host byte order, so -1 is sent as FF FF.
        /// </summary>
        public void ResetRadio(Int16 delay)
        {
             if (!_mutex.WaitOne(10000))
            {
                throw new CommsFailException("Comms timeout");
            }
            try
            {
                _error = false;
                IAQMessage m = new IAQMessage((byte)Command.COMMAND_RESET_RADIO);
                m.Data = new byte[2];
                Array.Copy(BitConverter.GetBytes(delay), 0, m.Data, 0, 2);
                _evt.Reset();
                _connector.SendMessage(m);
                if (_evt.WaitOne(5000))
                {
                    CheckError();
                    return;
                }
                else
                {
                    throw new CommsFailException("Comms fail");
                }
            }
            finally
            {
                _mutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// Same request layout as DoUpgrade, two 16-bit sums at offsets 0 and 2, under a different
        /// command byte.
        /// </summary>
        public void UpgradeRadio(UInt16 sum1, UInt16 sum2)
        {
            if (!_mutex.WaitOne(10000))
            {
                throw new CommsFailException("Comms timeout");
            }
            try
            {
                _error = false;
                IAQMessage m = new IAQMessage((byte)Command.COMMAND_UPGRADE_RADIO);
                m.Data = new byte[4];
                Array.Copy(BitConverter.GetBytes(sum1), 0, m.Data, 0, 2);
                Array.Copy(BitConverter.GetBytes(sum2), 0, m.Data, 2, 2);
                _evt.Reset();
                _connector.SendMessage(m);
                if (_evt.WaitOne(5000))
                {
                    CheckError();
                    return;
                }
                else
                {
                    throw new CommsFailException("Comms fail");
                }
            }
            finally
            {
                _mutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// Parses the reply into a CycleData.
        /// </summary>
        public CycleData GetCycleData()
        {
            if (!_mutex.WaitOne(10000))
            {
                throw new CommsFailException("Comms timeout");
            }
            try
            {
                _error = false;
                IAQMessage m = new IAQMessage((byte)Command.COMMAND_READ_CYCLE_DATA);
                _evt.Reset();
                _connector.SendMessage(m);
                if (_evt.WaitOne(5000))
                {
                    CheckError();
                    return new CycleData(_data);
                }
                else
                {
                    throw new CommsFailException("Comms fail");
                }
            }
            finally
            {
                _mutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// The first four reply bytes are an unsigned count of seconds added to the fixed epoch
        /// built below. For example, 90061 gives the epoch plus 1 day, 1 hour, 1 minute and 1
        /// second.
        /// </summary>
        public DateTime GetClock()
        {
            if (!_mutex.WaitOne(10000))
            {
                throw new CommsFailException("Comms timeout");
            }
            try
            {
                _error = false;
                IAQMessage m = new IAQMessage((byte)Command.COMMAND_READ_CLOCK);
                _evt.Reset();
                _connector.SendMessage(m);
                if (_evt.WaitOne(5000))
                {
                    CheckError();
                    DateTime clock = new DateTime(2010, 1, 1, 0, 0, 0, 0);
                    UInt32 delta = BitConverter.ToUInt32(_data, 0);
                    // The uint is widened to long before the multiplication, so even the largest
                    // count cannot overflow the tick value.
                    TimeSpan ts = new TimeSpan(delta * TimeSpan.TicksPerSecond);
                    clock = clock.Add(ts);
                    return clock;
                }
                else
                {
                    throw new CommsFailException("Comms fail");
                }
            }
            finally
            {
                _mutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// The year is sent high byte first, unlike the BitConverter fields elsewhere, followed by
        /// one byte each for month, day, hour, minute and second. Sub-second parts and
        /// DateTime.Kind are ignored.
        /// </summary>
        public DateTime SetClock(DateTime clock)
        {
            if (!_mutex.WaitOne(10000))
            {
                throw new CommsFailException("Comms timeout");
            }
            try
            {
                _error = false;
                IAQMessage m = new IAQMessage((byte)Command.COMMAND_WRITE_CLOCK);
                m.Data = new byte[7];
                m.Data[0] = (byte)((clock.Year >> 8) & 0xff);
                m.Data[1] = (byte)((clock.Year) & 0xff);
                m.Data[2] = (byte)((clock.Month) & 0xff);
                m.Data[3] = (byte)((clock.Day) & 0xff);
                m.Data[4] = (byte)((clock.Hour) & 0xff);
                m.Data[5] = (byte)((clock.Minute) & 0xff);
                m.Data[6] = (byte)((clock.Second) & 0xff);
                _evt.Reset();
                _connector.SendMessage(m);
                if (_evt.WaitOne(5000))
                {
                    CheckError();
                    // The reply is decoded exactly as in GetClock, and that decoded time is
                    // returned, not the clock argument.
                    DateTime newclock = new DateTime(2010, 1, 1, 0, 0, 0, 0);
                    UInt32 delta = BitConverter.ToUInt32(_data, 0);
                    TimeSpan ts = new TimeSpan(delta * TimeSpan.TicksPerSecond);
                    newclock = newclock.Add(ts);
                    return newclock;
                }
                else
                {
                    throw new CommsFailException("Comms fail");
                }
            }
            finally
            {
                _mutex.ReleaseMutex();
            }
        }


        /// <summary>
        /// Returns at once; the work runs on a new BackgroundWorker. SerialNumber is read on the
        /// calling thread while building the argument, so it can block on a ReadCodeInfo request.
        /// ProgressChanged and RunWorkerCompleted are raised through the synchronization context
        /// captured by RunWorkerAsync.
        /// </summary>
        public void Download(string filename,IProgress progress, Config config)
        {
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += new DoWorkEventHandler(worker_DoWork);
            worker.ProgressChanged += new ProgressChangedEventHandler(worker_ProgressChanged);
            worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(worker_RunWorkerCompleted);
            worker.WorkerReportsProgress = true;
            worker.RunWorkerAsync(new DownloadInfo(progress, filename, config,SerialNumber));
        }

        /// <summary>
        /// Subscribers receive either the result string set by worker_DoWork or the message of the
        /// exception it threw.
        /// </summary>
        public delegate void DownloadCompleteDelegate(string result);
        private event DownloadCompleteDelegate DownloadCompleteEvent;
        public event DownloadCompleteDelegate DownloadComplete
        {
            add { DownloadCompleteEvent += value; }
            remove { DownloadCompleteEvent -= value; }
        }

        /// <summary>
        /// Error is checked first because reading Result on completion args that carry an error
        /// throws.
        /// </summary>
        void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                if (DownloadCompleteEvent != null)
                {
                    DownloadCompleteEvent(e.Error.Message);
                }
            }
            else
            {
                if (DownloadCompleteEvent != null)
                {
                    DownloadCompleteEvent(e.Result.ToString());
                }
            }
        }

        /// <summary>
        /// UserState is the DownloadInfo that worker_DoWork passes to ReportProgress, so progress
        /// goes to the caller's IProgress with a fixed total of 100.
        /// </summary>
        void worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            DownloadInfo d = e.UserState as DownloadInfo;
            d.Progress.Progress("Download", e.ProgressPercentage, 100);
        }

        /// <summary>
        /// Serialisation or file errors are logged and swallowed, so a download still reports
        /// "Downloaded" even when archive.xml could not be written.
        /// </summary>
        private void WriteArchiveXML(String filename,ArchiveInfo info)
        {
            try
            {
                XmlSerializer xmls = new XmlSerializer(typeof(ArchiveInfo));
                using (TextWriter tw = new StreamWriter(filename))
                {
                    xmls.Serialize(tw, info);
                    tw.Close();
                }
            }
            catch (Exception ex)
            {
                log.Error("Error serializing ArchiveInfo " + filename, ex);
            }
        }

        /// <summary>
        /// Reads StoreUsed sectors of 512 bytes each, building each sector from 16 reads of 32
        /// bytes. Blocks whose header equals one already seen are skipped. New blocks go to
        /// data.bin, to CSV through AutoWriteToCSV, and into the archive record. Because each
        /// ReadMemory takes the mutex separately, other requests can run between reads.
        /// </summary>
        void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;
            int progress = 0;
            StoreInfo info = ReadStoreInfo();
            uint sector = 0;
            DownloadInfo di = e.Argument as DownloadInfo;
            List<DataStoreBlockHeader> seen_headers = new List<DataStoreBlockHeader>();
            // With an empty store, no archive folder or file is created and only the result
            // message is set.
            if (info.StoreUsed != 0)
            {
                try
                {
                    String archive = Folders.NewArchiveFolder();
                    string data_filename = Path.Combine(archive, "data.bin");
                    // The archive record takes its group and units from the caller's Config.
                    ArchiveInfo arch = new ArchiveInfo(di.Config.Group);
                    arch.PressureUnits = di.Config.PressureUnits;
                    arch.TemperatureUnits = di.Config.TemperatureUnits;
                    // FileMode.Create replaces any existing data.bin in the new archive folder.
                    using (FileStream sw = new FileStream(data_filename, FileMode.Create))
                    {
                       // A do-while is safe here because the enclosing check guarantees at least
                       // one sector.
                       do
                        {
                            byte[] dump = new byte[512];
                            for (int j = 0; j < 16; j++)
                            {
                                // For example, sector 3 with j = 5 requests ReadMemory(3, 160) and
                                // fills dump bytes 160 to 191.
                                byte[] b2 = ReadMemory(sector, (ushort)(j * 32));
                                Array.Copy(b2, 0, dump, j * 32, 32);
                            }
                            log.Debug("Read sector: " + sector);
                            // The counter advances before parsing, so the error log below uses
                            // sector - 1 to name the block just read.
                            sector++;
                            try
                            {
                                DataStoreBlock db = new DataStoreBlock(dump);
                                DataStoreBlockHeader dh = new DataStoreBlockHeader(db);
                                // List.Contains compares headers with DataStoreBlockHeader's
                                // Equals, so that method decides what counts as a repeat. A
                                // repeated block is left out of data.bin, the CSV and the archive.
                                if (seen_headers.Contains(dh))
                                {
                                    log.Debug("Ditching block at " + dh.StartTime + " for " + dh.SerialNumber);
                                }
                                else
                                {
                                    //Write out the data
                                    sw.Write(dump, 0, dump.Length);
                                    // Only accepted blocks are recorded, so a later copy of this
                                    // header is detected as a repeat.
                                    seen_headers.Add(dh);
                                    db.AutoWriteToCSV(di.Filename, di.Config, di.SerialNumber);
                                    log.Debug("Downloaded " + db.SerialNumber + " StartTime: " + db.StartTime);
                                    // A device known to the IAQs registry is added as a full
                                    // entry; otherwise only its serial number is recorded.
                                    IAQ ci = IAQs.Get().GetIAQ(db.SerialNumber);
                                    if (ci != null)
                                    {
                                        arch.AddCorvus(ci);
                                    }
                                    else
                                    {
                                        arch.AddCorvus(db.SerialNumber);
                                    }
                                    // The archive date comes from the first accepted block; later
                                    // blocks do not change it.
                                    if (arch.Date == DateTime.MinValue)
                                    {
                                        arch.Date = db.StartTime;
                                    }
                                }
                            }
                            catch (DataBlockException ex)
                            {
                                // An invalid block is logged and skipped, and reading continues
                                // with the next sector. Any other exception ends the download.
                                log.Error("Invalid data at block " + (sector - 1).ToString() + " " + ex.Message);
                            }
                            // Progress is reported after every sector, including skipped ones, as
                            // integer percent. For example, StoreUsed 7 after 3 sectors gives 300
                            // / 7 = 42.
                            progress = (int)((sector * 100) / info.StoreUsed);
                            worker.ReportProgress(progress, e.Argument);
                        } while (sector < info.StoreUsed);
                    }
                 
                    // Written after the using block has closed data.bin, so the archive folder
                    // holds both files once this returns.
                    WriteArchiveXML(Path.Combine(archive, "archive.xml"), arch);
                    e.Result = "Downloaded";
                }
                catch(Exception ex)
                {
                    // The exception is logged and rethrown, so it reaches
                    // worker_RunWorkerCompleted as e.Error and its message is passed to
                    // DownloadComplete.
                    log.Error(ex);
                    throw;
                }
            }
            else
            {
                e.Result = "No Data to download";
            }
            
        }
    }
}
