/*
 * Models one monitoring unit, mirroring state read over an IAQDev connection and saving a snapshot
 * to extrainfo.xml in the unit's instrument folder. A unit is built from disk, and Arrived runs
 * when its connection opens to read versions, log state, calibration, environment and the 128-byte
 * flash config. Refresh and RefreshSlaves are then called repeatedly, and Departed runs when the
 * unit leaves. A master also holds a radio network map and sets the radio presence of other group
 * members through the IAQs registry. Upgrades stream image files in 32-byte rows and pass byte
 * sums to the device, and state changes are reported through events with instance-locked
 * accessors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Timers;
using System.Xml.Serialization;
using System.Threading;
using System.Runtime.CompilerServices;
using Utilities;
using CDCComms;
using log4net;
using System.Reflection;

namespace IAQDevice
{
	/// <summary>
	/// Most identity and settings properties read through to IAQConfig. Replacing that object, as
	/// ReadConfig and ExtraCubInfo.Read do, changes them all at once without raising GroupChanged.
	/// </summary>
	public class IAQ : Interfaces.IProgress, IPlottableItem
	{
		#region Variables

		private static readonly ILog log = LogManager.GetLogger(
						System.Reflection.MethodBase.GetCurrentMethod().DeclaringType
					);

		/// <summary>
		/// The first fourteen names take the values 0 to 13 in order, and Name, Logging,
		/// ShellSerial and ShellHardware take 14 to 17. An alias such as Datalog compares equal to
		/// Log and StartStopTime.
		/// </summary>
		public enum Fields
		{
			Calibration,
			BumpTest,
			Log,
			SerialNo,
			Firmware,
			HistoryDate,
			RadioFirmware,
			Group,
			Status,
			Battery,
			RadioButton,
			ArchiveData,
			LogControl,
			WirelessState,
			// The other names the grids and views use; a name set equal to one above is that field, so each column gets its view.
			Name, Logging, ShellSerial, ShellHardware,
			State = Status, Calibrate = Calibration, Bump = BumpTest, Serial = SerialNo, Date = HistoryDate, BatteryState = Battery,
			StartStopTime = Log, Datalog = Log, FirmwareVersion = Firmware, PhoneFirmwareVersion = RadioFirmware,
			Wireless = WirelessState, Radio = WirelessState, Archives = ArchiveData, Interval = ArchiveData
		}

		#region devicechanged event
		/// <summary>
		/// Raised with the unit and its new group name, and only after Group has actually changed.
		/// </summary>
		public delegate void GroupChangedEventDelegate(IAQ iaq, string group);
		/// <summary>
		/// Handler list behind GroupChanged; the event accessors only touch it under the instance
		/// lock.
		/// </summary>
		GroupChangedEventDelegate __GroupChangedEventDelegate;
		#endregion

		public string Group
		{
			get { return IAQConfig.Group; }

			// The debug line is logged on every assignment, but the config is changed and
			// GroupChanged raised only when the name differs. The change stays in memory until
			// WriteConfig sends it to the device.
			set
			{
				log.Debug("Assigning " + SerialNo + " to group " + value);

				if (value != IAQConfig.Group)
				{
					IAQConfig.Group = value;

					if (__GroupChangedEventDelegate != null)
					{
						// Passes this.Group, which now returns the value just stored.
						__GroupChangedEventDelegate(this, this.Group);
					}
				}
			}
		}

		#region devicechanged event
		public event GroupChangedEventDelegate GroupChanged
		{
			// Synchronized locks this instance, so concurrent subscribe and unsubscribe calls
			// cannot lose a handler from the combined delegate.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { __GroupChangedEventDelegate += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { __GroupChangedEventDelegate -= value; }
		}
		#endregion

		/// <summary>
		/// Same object as Data, seen through the IData plotting interface; it is null until a data
		/// file has been loaded.
		/// </summary>
		public IData PlotData
		{
			get
			{
				return Data;
			}
		}

		/// <summary>
		/// Set only by LoadMostRecentData from the newest CSV file in the instrument folder; null
		/// when none was found or loading failed.
		/// </summary>
		public DataStoreBlock Data { get; private set; }

		private bool _isLogging;
		/// <summary>
		/// True unless the last log state read from the device was 0 or 30. Arrived, StartLogging,
		/// StopLogging and every 30th Refresh call update it.
		/// </summary>
		public bool IsLogging
		{
			get
			{
				return _isLogging;
			}

			// Raises LogStateEvent only on a real change, so repeated reads of the same state stay
			// silent.
			private set
			{
				if (_isLogging != value)
				{
					_isLogging = value;
					OnLogStateEvent();
				}
			}
		}

		/// <summary>
		/// Display label that falls back to the serial: an empty name with serial "1234" shows
		/// "1234".
		/// </summary>
		public string NameOrId
		{
			get
			{
				if (String.IsNullOrEmpty(Name))
				{
					return SerialNo;
				}
				else
				{
					return Name;
				}
			}
		}


		/// <summary>
		/// Names the instrument folder and the CSV files, and is checked against the serial stored
		/// in extrainfo.xml on load.
		/// </summary>
		public string SerialNo { get; set; }

		public string Name
		{
			get
			{
				return IAQConfig.Name;
			}

			set
			{
				IAQConfig.Name = value;
			}
		}

		public string ItemSerial
		{
			get
			{
				return SerialNo;
			}
		}

		public bool IsMaster
		{
			get
			{
				return IAQConfig.IsMaster;
			}

			set
			{
				IAQConfig.IsMaster = value;
			}
		}
		public bool IsStandAlone
		{
			get
			{
				return IAQConfig.IsStandalone;
			}
			set
			{
				IAQConfig.IsStandalone = value;
			}
		}

		/// <summary>
		/// False for a unit created from a master's network map until it arrives itself, or until a
		/// saved snapshot with a nonzero radio version is loaded.
		/// </summary>
		public bool IsDeviceKnown { get; set; }

		/// <summary>
		/// Held in the config, so it reaches the device only on the next WriteConfig.
		/// </summary>
		public bool ClearAll
		{
			get { return IAQConfig.clearAll; }
			set { IAQConfig.clearAll = value; }
		}

		public bool MainsPowered
		{
			get { return IAQConfig.MainsPowered; }
			set { IAQConfig.MainsPowered = value; }
		}

		public int TemperatureUnits
		{
			get { return IAQConfig.TemperatureUnits; }
			set { IAQConfig.TemperatureUnits = value; }
		}

		public int PressureUnits
		{
			get { return IAQConfig.PressureUnits; }
			set { IAQConfig.PressureUnits = value; }
		}


		/// <summary>
		/// Replaced wholesale by ReadConfig and ExtraCubInfo.Read; ApplyConfig changes only its
		/// units in place.
		/// </summary>
		public Config IAQConfig {get; private set;}

		/// <summary>
		/// Null until the owner assigns it, and null again after Departed. Methods that check
		/// Present use it without a further null check.
		/// </summary>
		public IAQDev Connection { get; set; }

		public int GridRow { get; set; }

		public bool hasData { get { return Data != null; } }

		private bool _present;
		/// <summary>
		/// The setter raises PresentEvent only when the value changes.
		/// </summary>
		public bool Present 
		{
			get
			{
				return _present;
			}

			set
			{
				if (_present != value)
				{
					_present = value;
					OnPresentEvent();
				}
			}
		}

		private bool _presentViaRadio;
		/// <summary>
		/// Set by a master from its network map. A change also raises PresentEvent, but listeners
		/// receive Present, not this value.
		/// </summary>
		public bool PresentViaRadio 
		{
			get
			{
				return _presentViaRadio;
			}

			set
			{
				if (_presentViaRadio != value)
				{
					_presentViaRadio = value;
					OnPresentEvent();
				}
			}
		}

		#region presenteventhandler

		public delegate void PresentEventDelegate(bool present);

		PresentEventDelegate __PresentEvent;

		public event PresentEventDelegate PresentEvent
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { __PresentEvent += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { __PresentEvent -= value; }
		}

		/// <summary>
		/// Invokes the handlers with the current Present value. Being public, it lets an owner
		/// re-broadcast the state without a change.
		/// </summary>
		public void OnPresentEvent()
		{
			if (__PresentEvent != null)
			{
				__PresentEvent(Present);
			}
		}
		#endregion

		#region LogStateEventHandler

		PresentEventDelegate __LogStateEvent;

		public event PresentEventDelegate LogStateEvent
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { __LogStateEvent += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { __LogStateEvent -= value; }
		}

		private void OnLogStateEvent()
		{
			if (__LogStateEvent != null)
			{
				__LogStateEvent(IsLogging);
			}
		}
		#endregion

		public string UpgradeFailReason { get; protected set; }

		public bool Busy { get; private set; }

		public Version FirmwareVersion { get; private set; }

		public Version RadioVersion { get; private set; }

		public DateTime HistoryDate { get; set; }

		/// <summary>
		/// DateTime.MinValue is returned when no data is loaded; EndLogDate follows the same rule.
		/// </summary>
		public DateTime LogDate
		{
			get
			{
				if (Data != null)
				{
					return Data.StartTime;
				}
				else
				{
					return DateTime.MinValue;
				}
			}
		}


		public DateTime EndLogDate
		{
			get
			{
				if (Data != null)
				{
					return Data.EndTime;
				}
				else
				{
					return DateTime.MinValue;
				}
			}
		}

		public DateTime CalibrationDate { get; set; }

		public DateTime BumpDate { get; set; }

		public double BumpResult { get; set; }

		/// <summary>
		/// Passes only when BumpResult lies strictly between the preferred minimum and maximum,
		/// which default to 95 and 105. For example 100 passes, 95 or 105 fails, and NaN always
		/// fails.
		/// </summary>
		public bool BumpTestResult
		{
			get
			{
				if (double.IsNaN(BumpResult))
					return(false);

				return BumpResult > Configuration.Preferences.GetDouble(Configuration.Preferences.BumpTestMin, 95) && 
					BumpResult < Configuration.Preferences.GetDouble(Configuration.Preferences.BumpTestMax, 105);

			}
		}

		/// <summary>
		/// Calibration needs a live connection, so it follows presence alone.
		/// </summary>
		public bool CanCalibrate { get { return Present; } }

		/// <summary>
		/// True when the first two bytes of the calibration block hold the expected format marker;
		/// SaveCalibration sets it and writes that marker.
		/// </summary>
		public bool IsCalValid { get; private set; }

		/// <summary>
		/// Raw calibration points, stored as four uints at offsets 2, 6, 10 and 14 of the flash
		/// block at 0x1800 and copied into extrainfo.xml.
		/// </summary>
		public uint CalAt0Low { get; set; }
		public uint CalAt0High { get; set; }
		public uint CalAt100Low { get; set; }
		public uint CalAt100High { get; set; }
		/// <summary>
		/// Kept in the device as thousandths: 1.25 is written as 1250 and read back as 1250 /
		/// 1000.0.
		/// </summary>
		public double CalSpan { get; set; }

		public EnvironmentalCalibration EnvironmentalCal { get; set; }

		public bool IsValidConfig { get; private set; }




		#region batteryeventhandler
		/// <summary>
		/// The level is a percentage from 0 to 100 as computed by SetBatteryState, or the stored
		/// level restored from the snapshot.
		/// </summary>
		public delegate void BatteryEventDelegate(int level);

		BatteryEventDelegate __BatteryEvent;

		public event BatteryEventDelegate BatteryEvent
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { __BatteryEvent += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { __BatteryEvent -= value; }
		}

		private void OnBatteryEvent(int level)
		{
			if (__BatteryEvent != null)
			{
				__BatteryEvent(level);
			}
		}
		#endregion

		int _batteryState;
		/// <summary>
		/// Unlike Present, this raises BatteryEvent on every assignment, even when the level is
		/// unchanged.
		/// </summary>
		public int BatteryState 
		{ 
			get { return _batteryState; } 
			set 
			{ 
				_batteryState = value; 
				OnBatteryEvent(_batteryState); 
			} 
		}


		Environmental _environment;

		/// <summary>
		/// Setting this also derives BatteryState from the reading's battery voltage, so battery
		/// listeners fire on each environmental read.
		/// </summary>
		public Environmental Environment 
		{ 
			get { return _environment; } 
			set 
			{ 
				_environment = value; 
				SetBatteryState(_environment.Battery);
			}
		}

		public bool PlotPID { get; set; }
		public bool PlotTemperature { get; set; }
		public bool PlotHumidity { get; set; }
		public bool PlotPressure { get; set; }
		
		/// <summary>
		/// True when at least one of the four channels is selected for plotting.
		/// </summary>
		public bool PlotAny
		{
			get
			{
				return PlotPID || PlotPressure || PlotTemperature || PlotHumidity;
			}
		}
        #endregion
		#region methods

        /// <summary>
        /// Maps the 3.8 V to 4.1 V range linearly onto 0 to 100, truncating and clamping. For
        /// example, 3.95 V gives 0.15 * 100 / 0.3 = 50, 4.2 V gives 133 clamped to 100, and 3.7 V
        /// gives -33 clamped to 0.
        /// </summary>
        public void SetBatteryState(double battery_volt)
        {
            // 100% > 4.1V
            // 1% = 4.1V - 3.8V = 0.3V / 100
            int level = (int)((battery_volt - 3.8)*100.0/(4.1 - 3.8));
            if (level > 100) level = 100;
            if (level < 0) level = 0;
            BatteryState = level;
        }

        /// <summary>
        /// Blank unit with a default config; SerialNo stays null until it is set.
        /// </summary>
        public IAQ()
        {
			Present = false;
			IsValidConfig = true;
			EnvironmentalCal = new EnvironmentalCalibration();

			IAQConfig = new Config();
        }

        /// <summary>
        /// Known unit with a default config; nothing is read from disk or the device here.
        /// </summary>
        public IAQ(string serial)
		{
			IsDeviceKnown = true;
			Present = false;
			this.SerialNo = serial;
			this.IsValidConfig = true;
			EnvironmentalCal = new EnvironmentalCalibration();
			IAQConfig = new Config();
		}

    	/// <summary>
    	/// Unit first seen in a master's radio map. It takes the master's group and units, is
    	/// marked unknown and not standalone, and gets empty versions so the snapshot can turn them
    	/// into strings. It is then written to its instrument folder straight away.
    	/// </summary>
    	public IAQ(IAQ master, string serial)
		{
			IsDeviceKnown = false;
			Present = false;
			IsValidConfig = true;
			EnvironmentalCal = new EnvironmentalCalibration();
			IAQConfig = new Config();

			SerialNo = serial;
			Group = master.Group;
			PressureUnits = master.PressureUnits;
			TemperatureUnits = master.TemperatureUnits;
			IsMaster = false;
			IsStandAlone = false;
			FirmwareVersion = new Version();
			RadioVersion = new Version();

			SaveExtraInfo();
		}

		/// <summary>
		/// Restores a unit from disk: folder is created if missing and its extrainfo.xml applied.
		/// The newest CSV under InstrumentFolder for the serial and group becomes Data. Errors are
		/// logged, leaving the unit partly loaded instead of failing construction.
		/// </summary>
		public IAQ(string serial, string folder, string group)
		{
			IsDeviceKnown = true;
			Present = false;
			SerialNo = serial;
			EnvironmentalCal = new EnvironmentalCalibration();
			IAQConfig = new Config();

			// Set before the snapshot is loaded, so a config stored in extrainfo.xml replaces it.
			Group = group;

			if (!Directory.Exists(folder))
			{
				Directory.CreateDirectory(folder);
			}

			try
			{
            	LoadExtraInfo(Path.Combine(folder, "extrainfo.xml"));
				IsValidConfig = true;
				LoadMostRecentData();
			}
			catch (Exception e)
			{
				log.Error("Exception loading IAQ: " + e.Message);
			}
		}


		/// <summary>
		/// Index into _map.Entries of the slave RefreshSlaves is polling, starting at 1.
		/// </summary>
		int next_slave;
		/// <summary>
		/// True after a battery request has been sent and replies are being polled.
		/// </summary>
		bool remote_battery_step;

		NetworkMap _map;
		/// <summary>
		/// Number of invalid replies since the last request; _slave_retry counts the timeouts for
		/// the current slave.
		/// </summary>
		int _slave_timer;
		int _slave_retry;
		/// <summary>
		/// Call counter for Refresh, wrapped back to 0 at 60.
		/// </summary>
		int _refresh_timer;
		/// <summary>
		/// Set once a RefreshSlaves pass has visited every entry; Arrived and each map re-read
		/// clear it.
		/// </summary>
		bool _slave_refresh_done;

		/// <summary>
		/// Runs when the connection opens, and the order matters. Code info is read before the
		/// versions are copied, and calibration before the environmental read that takes
		/// EnvironmentalCal. Config comes before the snapshot, because ReadConfig can change Group
		/// and move the folder that SaveExtraInfo then writes to.
		/// </summary>
		public void Arrived()
		{
			remote_battery_step = false;
			next_slave = 1; 
			_slave_retry = 0;
			_slave_refresh_done = false;
			_map = null;
			// Raises PresentEvent on the change from absent.
			Present = true;

			IsDeviceKnown = true;

			Connection.ReadCodeInfo();

			// Starting at 60 makes the first Refresh go to 61 and wrap to 0 without re-reading the
			// log state read just below.
			_refresh_timer = 60;

			// Removed first, so an Arrived on the same connection (after a radio upgrade) adds them once.
			Connection.NetworkEvent -= new IAQDev.NetworkEventDelegate(Connection_NetworkEvent);
			Connection.NetworkTable -= new IAQDev.NetworkTableDelegate(Connection_NetworkTable);
			Connection.NetworkEvent += new IAQDev.NetworkEventDelegate(Connection_NetworkEvent);
			Connection.NetworkTable += new IAQDev.NetworkTableDelegate(Connection_NetworkTable);

            LogState ls = Connection.ReadLogState();

            // States 0 and 30 count as not logging; any other value counts as logging.
            IsLogging = (ls.State != 0) && (ls.State != 30);

            FirmwareVersion = Connection.FirmwareVersion;
            RadioVersion = Connection.RadioVersion;
            ReadCalibration();
            Environment = Connection.ReadEnvironmental(EnvironmentalCal);
            ReadConfig();

			// Forces a map read now, even though no network-table notice has come in; DoMapRefresh
			// does nothing for a non-master.
			_mapRefreshNeeded = true;
			DoMapRefresh();
            SaveExtraInfo();
		}

		bool _mapRefreshNeeded;

		public bool MapRefreshNeeded { set { _mapRefreshNeeded = value; } }


		/// <summary>
		/// Runs only for a master whose map is marked stale. It marks each non-master in the group
		/// by whether the new map contains it, then raises NetworkTable. It then resolves each
		/// entry to a unit, creating unknown ones, sets its presence from the flags and raises
		/// NetworkEvent.
		/// </summary>
		private void DoMapRefresh()
		{
			if(IsMaster && _mapRefreshNeeded)
			{
				_map = Connection.ReadNetworkMap();
				_mapRefreshNeeded = false;
				// A new map starts a new slave battery pass in RefreshSlaves.
				_slave_refresh_done = false;

				List<IAQ> group = IAQs.Get().GetGroup(Group);

				foreach (IAQ iaq in group)
				{
					if (!iaq.IsMaster)
					{
						if (!_map.ContainsCub(iaq))
						{
							iaq.PresentViaRadio = false;
						}
						else
						{
							iaq.PresentViaRadio = true;
						}
					}
				}

                if (__NetworkTableDelegate != null)
                {
                    __NetworkTableDelegate(this);
                }

                foreach (NetworkMapEntry ned in _map.Entries)
				{
					IAQ slave = IAQs.Get().GetIAQ(ned.GetUid());

					if (slave == null)
					{
						// Registers a unit for the id with this unit as master and then looks it
						// up again. If it is still null, the entry only reaches NetworkEvent.
						IAQs.Get().IAQArrived(this, ned.GetUid());
						slave = IAQs.Get().GetIAQ(ned.GetUid());
					}

					if (slave != null)
					{
						// Flags of -1 or -2 mark the entry's unit as absent; any other value marks
						// it present.
						if ((ned.Flags == -1) || (ned.Flags == -2))
						{
							slave.PresentViaRadio = false;
						}
						else
						{
							// An entry carrying this unit's own serial is never marked as a
							// radio-present slave.
							if (slave.SerialNo != SerialNo)
							{
								slave.PresentViaRadio = true;
							}
						}
					}

					if (__NetworkEventDelegate != null)
					{
						__NetworkEventDelegate(this, ned);
					}
				}
			}
		}

		#region NetworkTableEvent
		/// <summary>
		/// Raised after a master re-reads its map, once radio presence for the group has been
		/// updated.
		/// </summary>
		public delegate void NetworkTableDelegate(IAQ corvus);
		IAQ.NetworkTableDelegate __NetworkTableDelegate;

		public event NetworkTableDelegate NetworkTable
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { __NetworkTableDelegate += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { __NetworkTableDelegate -= value; }
		}
		#endregion

		/// <summary>
		/// Only marks the map stale; the read itself happens on the next Refresh or Arrived.
		/// </summary>
		private void Connection_NetworkTable()
		{
			_mapRefreshNeeded = true;
		}

		#region NetworkEvent
		/// <summary>
		/// Raised once per entry on a full map refresh, and once for each single change the device
		/// reports.
		/// </summary>
		public delegate void NetworkEventDelegate(IAQ master, NetworkMapEntry ned);
		IAQ.NetworkEventDelegate __NetworkEventDelegate;

		public event NetworkEventDelegate NetworkEvent
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { __NetworkEventDelegate += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { __NetworkEventDelegate -= value; }
		}
		#endregion

		/// <summary>
		/// Applies one network change from the device. Unlike DoMapRefresh it creates no unit for
		/// an unknown id. It edits the cached map in place and still forwards the entry to
		/// listeners.
		/// </summary>
		private void Connection_NetworkEvent(NetworkMapEntry ned)
		{
			IAQ slave = IAQs.Get().GetIAQ(ned.GetUid());

			if (slave != null)
			{
				if ((ned.Flags == -1) || (ned.Flags == -2))
				{
					slave.PresentViaRadio = false;
					RemoveSlave(ned);
				}
				else
				{
					if (slave.SerialNo != SerialNo)
					{
						slave.PresentViaRadio = true;
					}
					AddSlave(ned);
				}
			}

			if (__NetworkEventDelegate != null)
			{
				__NetworkEventDelegate(this, ned);
			}
		}


		/// <summary>
		/// False when no connection is attached, as after Departed.
		/// </summary>
		public bool IsOpen()
		{
			if (Connection == null)
				return(false);

			return(Connection.IsOpen());
		}


		/// <summary>
		/// A departing master marks every non-master in its group as not present via radio. A
		/// departing slave asks its group's master to re-read the map on its next Refresh.
		/// </summary>
		public void Departed()
		{
			Present = false;
			Connection = null;

			if(IsMaster)
			{
				foreach(IAQ iaq in IAQs.Get().TheIAQs)
				{
					if(!iaq.IsMaster)
					{
						if(iaq.Group == Group)
							iaq.PresentViaRadio = false;
					}
				}
			}
			else
			{
				IAQ master = IAQs.Get().GetMaster(Group);
				if(master != null)
				{
					master.MapRefreshNeeded = true;
				}
			}
		}

		public NetworkMap Map { get { return _map; } }
		/// <summary>
		/// Needs more than one map entry, matching RefreshSlaves, which starts polling at entry 1.
		/// </summary>
		public bool HasSlaves { get { return (Present && IsMaster && _map != null && _map.Entries.Count > 1); } }

		/// <summary>
		/// These overloads and AddSlave edit the cached map only on a master that has read one;
		/// otherwise they do nothing.
		/// </summary>
		public void RemoveSlave(NetworkMapEntry ned)
		{
			if(IsMaster && _map != null)
			{
				_map.RemoveSlave(ned);    
			}
		}
		public void RemoveSlave(IAQ slave)
		{
			if (IsMaster && _map != null)
			{
				_map.RemoveSlave(slave);
			}
		}

		public void AddSlave(NetworkMapEntry ned)
		{
			if (IsMaster && _map != null)
			{
				_map.AddSlave(ned);
			}
		}


		public bool Refresh()
		{
			bool done = false;
			if(Present)
			{
				try
				{
					_refresh_timer++;

					if (RadioVersion == new Version(0, 0, 0, 0))
					{
						Connection.ReadCodeInfo();
						FirmwareVersion = Connection.FirmwareVersion;
                        RadioVersion = Connection.RadioVersion;
                        if (RadioVersion != new Version(0, 0, 0, 0))
                        {
                            SaveExtraInfo();
                            done = true;
                        }
					}

					DoMapRefresh();

					// Because the counter wraps at 60, the log state is read when it reaches 30
					// and 60, so once every 30 calls.
					if ((_refresh_timer % 30) == 0)
					{
                        LogState ls = Connection.ReadLogState();
                        IsLogging = (ls.State != 0) && (ls.State != 30);
					}
					if(_refresh_timer >= 60)
					{
						_refresh_timer = 0;
					}

				}
				catch (Exception e)
				{
                    log.Error("Refresh exception: " + e.Message);
				}
			}
            return (done);
		}


        /// <summary>
        /// Polls slave batteries one map entry per call, so this is meant to be called repeatedly
        /// from a timer. Entry 0 is skipped, and a map with one entry or fewer means there are no
        /// slaves. The first call for a slave asks for its battery. Later calls poll until valid data
        /// arrives. After more than 10 invalid polls the step is re-armed, and on the second such
        /// timeout the slave is given up on. A RemoteBatteryData built without the flag is then
        /// returned so the caller still gets an entry. Returns null while waiting and once every
        /// entry has been visited.
        /// </summary>
        public RemoteBatteryData RefreshSlaves()
        {
            if (Present && IsMaster && _map != null && !_slave_refresh_done)
            {
                try
                {
                    // A map with one entry or none resets the polling state, so a later, larger
                    // map starts again from entry 1.
                    if (_map.Entries.Count <= 1)
                    {
                        remote_battery_step = false;
                        next_slave = 1; 
                        _slave_retry = 0;
                    }
                    else
                    {
                        // All slaves have been visited; _slave_refresh_done stops further passes
                        // until the unit docks again or its map is re-read.
                        if (next_slave >= _map.Entries.Count)
                        {
                            _slave_refresh_done = true;
                            next_slave = 1;
                            _slave_retry = 0; 
                            return(null);
                        }

                        if (remote_battery_step)
                        {
                            // With 3 entries, the first call requests entry 1 and later calls poll
                            // until a valid reply returns it and moves on to entry 2. After entry
                            // 2's reply, the next call finds next_slave equal to 3 and ends the
                            // pass.
                            RemoteBatteryData ret = Connection.ReadRemoteBatteryValue();
                            if (ret.Valid)
                            {
                                remote_battery_step = false;
                                _slave_retry = 0; 
                                next_slave++;
                                return (ret);
                            }
                            else
                            {
                                _slave_timer++;

                                // At one call per tick, a slave that never answers takes 24 calls
                                // before it is skipped: 2 requests and 2 runs of 11 invalid polls.
                                if (_slave_timer > 10)
                                {
                                    remote_battery_step = false;
                                    _slave_retry++;
                                    if (_slave_retry > 1)
                                    {
                                        _slave_retry = 0;
                                        ret = new RemoteBatteryData(_map.Entries[next_slave].GetUid());
                                        next_slave++;
                                        return (ret);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // The poll count is reset before each new request, including the
                            // re-request after a first timeout.
                            _slave_timer = 0;
                            Connection.ReadRemoteBattery(_map.Entries[next_slave].Uid);
                            remote_battery_step = true;
                        }
                    }
                }
                catch (Exception e)
                {
                    log.Error("Refresh slaves exception: " + e.Message);
                }
            }
            return (null);
        }

		/// <summary>
		/// Sets the device clock to the PC's and reads it back to check, then switches the UI mode
		/// and returns what the device reports. If all five clock tries fail, it returns false
		/// without switching the mode.
		/// </summary>
		public bool StartLogging()
		{
			if (Present)
            {
                int n_tries = 5;
                bool retry = true;

                try
                {
                    DateTime time_now;
                    DateTime time_after;
                    TimeSpan time_diff;

                    while (retry && (n_tries > 0))
                    {
                        time_now = DateTime.Now;
                        Connection.SetClock(time_now);
                        time_after = Connection.GetClock();
                        time_diff = time_after - time_now;

                        // A read-back from 2 s behind to 5 s ahead is accepted: -1.5 s or +4 s
                        // passes, while -3 s or +6 s retries.
                        retry = (time_diff.TotalSeconds < -2) || (time_diff.TotalSeconds > 5);
                        if(retry)
                        {
                            log.Debug("Clock error: " + time_diff.TotalSeconds);
                            n_tries--;
                            if(n_tries == 0)
                                return (false);
                        }
                    }

					Connection.SwitchUIMode(3);

                    // The result follows the device's reported state, not the request that was
                    // sent.
                    LogState ls = Connection.ReadLogState();
                    IsLogging = (ls.State != 0) && (ls.State != 30);

                    return IsLogging;
                }
                catch (CommsFailException cfe)
                {
                    log.Error(cfe);
                    return (false);
                }
			}

			return false;
		}

		/// <summary>
		/// Returns true only if the device reports not logging after mode 0 is set; an absent unit
		/// or a comms failure gives false.
		/// </summary>
		public bool StopLogging()
		{

			if(Present)
			{
				try
				{
					Connection.SwitchUIMode(0);

                    LogState ls = Connection.ReadLogState();
                    IsLogging = (ls.State != 0) && (ls.State != 30);
				}
				catch (CommsFailException cfe)
				{
					log.Error(cfe);
					return(false);
				}


				return !IsLogging;
			}

			return false;
		}

		public void ClearStore()
		{
			if(Present)
			{
				Connection.ClearStore();
			}
		}

		/// <summary>
		/// Does nothing when the unit is absent. Otherwise it erases flash at 0x1900 once, writes
		/// the 128-byte config as rows at 0x1900, 0x1920, 0x1940 and 0x1960, saves the snapshot and
		/// resets the radio if asked.
		/// </summary>
		public void WriteConfig(bool reset)
		{
			if (Present)
			{
				// GetBytes must return at least 128 bytes, or Array.Copy throws before all four
				// rows are written.
				byte[] bytes = IAQConfig.GetBytes();

				log.Debug("Writing config to " + SerialNo + " with group " + Group);

				Connection.EraseFlash(0x1900);

				for (int i = 0; i < 4; i++)
				{
					byte[] bytes32 = new byte[32];
					Array.Copy(bytes, i * 32, bytes32, 0, 32);
					Connection.WriteFlash((ushort)(0x1900 + i * 32), bytes32);
				}

                SaveExtraInfo();

                if (reset)
                    Connection.ResetRadio(2);
			}
		}

		/// <summary>
		/// Reads the four 32-byte config rows into one 128-byte buffer and rebuilds IAQConfig from
		/// it. A config flagged as a new group is written straight back with a radio reset.
		/// Otherwise, a group that differs from the one held before moves the instrument folder to
		/// match.
		/// </summary>
		public void ReadConfig()
		{
			if (Present)
			{
				byte[] config_bytes = new byte[128];

				byte[] row;
				for (int i = 0; i < 4; i++)
				{
					row = Connection.ReadFlash((ushort)(0x1900 + i * 32));
					Array.Copy(row, 0, config_bytes, i * 32, 32);
				}

				// Taken before IAQConfig is replaced, because Group reads through it.
				string existing_group = IAQConfig.Group;

				IAQConfig = new Config(config_bytes, SerialNo);

				if (IAQConfig.IsNewGroup)
				{
					WriteConfig(true);
				}
				else
				{
					// Group now comes from the device, while the files still sit under the folder
					// of the old group.
					if (!Group.Equals(existing_group))
					{
						try
						{
							string src = Configuration.Folders.InstrumentFolder(SerialNo, existing_group);
							string dest = Configuration.Folders.InstrumentFolder(SerialNo, Group);

							if(!src.Equals(dest))
							{
								// The group root is created before the move; any failure, such as
								// an existing destination, is logged and the folder stays where it
								// was.
								string root_group = Path.Combine(Configuration.Folders.TigerCubsRoot, Group);
								if (!Directory.Exists(root_group))
								{
									Directory.CreateDirectory(root_group);
								}
								Directory.Move(src, dest);
							}
						}
						catch (System.Exception e)
						{
							log.Error("Problem moving group: " + e.Message);
						}
					}
				}
			}
		}

		/// <summary>
		/// Takes only the pressure and temperature units from a config image and saves the
		/// snapshot; nothing is written to the device.
		/// </summary>
		public void ApplyConfig(byte[] bytes)
		{
			Config newConfig = new Config(bytes, SerialNo);

			IAQConfig.PressureUnits = newConfig.PressureUnits;
			IAQConfig.TemperatureUnits = newConfig.TemperatureUnits;
            SaveExtraInfo();
		}

		/// <summary>
		/// Decodes a calibration image laid out as the three 32-byte blocks that ReadCalibration
		/// reads, placed end to end at offsets 0, 32 and 64. The snapshot is saved afterwards.
		/// </summary>
		public void ApplyCalibration(byte[] data)
		{
			ushort format = BitConverter.ToUInt16(data, 0);
			IsCalValid = (format == 21933);

			CalAt0Low = BitConverter.ToUInt32(data, 2);
			CalAt0High = BitConverter.ToUInt32(data, 6);
			CalAt100Low = BitConverter.ToUInt32(data, 10);
			CalAt100High = BitConverter.ToUInt32(data, 14);
			// The span is stored in thousandths: raw 1250 becomes 1.25.
			CalSpan = BitConverter.ToUInt32(data, 18) / 1000.0;
			// Dates are uint seconds since 2010-01-01 00:00; for example, 86400 gives 2010-01-02.
			uint sincecal = BitConverter.ToUInt32(data, 22);
			DateTime from = new DateTime(2010, 1, 1, 0, 0, 0);
			TimeSpan ts = new TimeSpan(sincecal * TimeSpan.TicksPerSecond);
			CalibrationDate = from.Add(ts);
			// The 16-bit bump value is decoded by Packing.UnpackValue, matching the PackValue used
			// by SaveCalibration.
			BumpResult = Packing.UnpackValue(BitConverter.ToUInt16(data, 26));
			sincecal = BitConverter.ToUInt32(data, 28);
			from = new DateTime(2010, 1, 1, 0, 0, 0);
			ts = new TimeSpan(sincecal * TimeSpan.TicksPerSecond);
			BumpDate = from.Add(ts);

			int p = 32;

			EnvironmentalCal.CalibrationTemperature = 
				BitConverter.ToSingle(data, p);
			EnvironmentalCal.CalibrationHumidity = 
				BitConverter.ToSingle(data, p + 4);
			EnvironmentalCal.CalibrationPressure = 
				BitConverter.ToSingle(data, p + 8);

			p = 64;

			EnvironmentalCal.MeasuredCalibrationTemperature = 
				BitConverter.ToSingle(data, p);
			EnvironmentalCal.MeasuredCalibrationHumidity = 
				BitConverter.ToSingle(data, p + 4);
			EnvironmentalCal.MeasuredCalibrationPressure = 
				BitConverter.ToSingle(data, p + 8);
			// The flags are stored inverted: a zero byte means valid and any nonzero byte means
			// invalid.
			EnvironmentalCal.TempCalValid = !(BitConverter.ToBoolean(data, p+12));
			EnvironmentalCal.PresCalValid = !(BitConverter.ToBoolean(data, p+12+1));
			EnvironmentalCal.HumCalValid = !(BitConverter.ToBoolean(data, p+12+2));

            SaveExtraInfo();
		}

		/// <summary>
		/// Stamps the calibration as now and valid, erases the block at 0x1800 once and writes
		/// three 32-byte rows. Points, span, dates and bump go to 0x1800, reference conditions to
		/// 0x1820, and measured conditions with inverted validity flags to 0x1840.
		/// </summary>
		public void SaveCalibration()
		{
			CalibrationDate = DateTime.Now;

			IsCalValid = true;

			Connection.EraseFlash(0x1800);

			byte[] data = new byte[32];
			// Writes the format marker that ReadCalibration and ApplyCalibration check to set
			// IsCalValid.
			Array.Copy(BitConverter.GetBytes((ushort)21933), data, 2);

			Array.Copy(BitConverter.GetBytes(CalAt0Low), 0, data, 2, 4);
			Array.Copy(BitConverter.GetBytes(CalAt0High), 0, data, 6, 4);
			Array.Copy(BitConverter.GetBytes(CalAt100Low), 0, data, 10, 4);
			Array.Copy(BitConverter.GetBytes(CalAt100High), 0, data, 14, 4);
			Array.Copy(BitConverter.GetBytes((uint)(CalSpan * 1000.0)), 0, data, 18, 4);
			// Seconds since 2010-01-01 are truncated to a whole uint.
			Array.Copy(BitConverter.GetBytes((uint)((this.CalibrationDate - new DateTime(2010, 1, 1, 0, 0, 0)).TotalSeconds)), 0, data, 22, 4);
			Array.Copy(BitConverter.GetBytes(Packing.PackValue(BumpResult)), 0, data, 26, 2);
			Array.Copy(BitConverter.GetBytes((uint)((this.BumpDate - new DateTime(2010, 1, 1, 0, 0, 0)).TotalSeconds)), 0, data, 28, 4);

			Connection.WriteFlash(0x1800, data);

			// The buffer is reused for the next row: bytes 0 to 11 are overwritten with the three
			// reference values.
			Array.Copy(BitConverter.GetBytes(EnvironmentalCal.CalibrationTemperature), data, 4);
			Array.Copy(BitConverter.GetBytes(EnvironmentalCal.CalibrationHumidity), 0, data, 4, 4);
			Array.Copy(BitConverter.GetBytes(EnvironmentalCal.CalibrationPressure), 0, data, 8, 4);

			Connection.WriteFlash(0x1820, data);

			Array.Copy(BitConverter.GetBytes(EnvironmentalCal.MeasuredCalibrationTemperature), data, 4);
			Array.Copy(BitConverter.GetBytes(EnvironmentalCal.MeasuredCalibrationHumidity), 0, data, 4, 4);
			Array.Copy(BitConverter.GetBytes(EnvironmentalCal.MeasuredCalibrationPressure), 0, data, 8, 4);
			// Stored negated, so a valid channel is written as a zero byte.
			Array.Copy(BitConverter.GetBytes(!EnvironmentalCal.TempCalValid), 0, data, 12, 1);
			Array.Copy(BitConverter.GetBytes(!EnvironmentalCal.PresCalValid), 0, data, 13, 1);
			Array.Copy(BitConverter.GetBytes(!EnvironmentalCal.HumCalValid), 0, data, 14, 1);

			Connection.WriteFlash(0x1840, data);

            SaveExtraInfo();
		}

		/// <summary>
		/// Decodes the three flash rows at the offsets SaveCalibration writes. It saves no snapshot
		/// itself; Arrived saves one afterwards.
		/// </summary>
		public void ReadCalibration()
		{
			byte[] data = Connection.ReadFlash(0x1800);
			ushort format = BitConverter.ToUInt16(data, 0);
			IsCalValid = (format == 21933);
			CalAt0Low = BitConverter.ToUInt32(data, 2);
			CalAt0High = BitConverter.ToUInt32(data, 6);
			CalAt100Low = BitConverter.ToUInt32(data, 10);
			CalAt100High = BitConverter.ToUInt32(data, 14);
			CalSpan = BitConverter.ToUInt32(data, 18) / 1000.0;
			uint sincecal = BitConverter.ToUInt32(data, 22);
			DateTime from = new DateTime(2010, 1, 1, 0, 0, 0);
			TimeSpan ts = new TimeSpan(sincecal * TimeSpan.TicksPerSecond);
			CalibrationDate = from.Add(ts);
			BumpResult = Packing.UnpackValue(BitConverter.ToUInt16(data, 26));
			sincecal = BitConverter.ToUInt32(data, 28);
			from = new DateTime(2010, 1, 1, 0, 0, 0);
			ts = new TimeSpan(sincecal * TimeSpan.TicksPerSecond);
			BumpDate = from.Add(ts);

			data = Connection.ReadFlash(0x1820);
			EnvironmentalCal.CalibrationTemperature = BitConverter.ToSingle(data, 0);
			EnvironmentalCal.CalibrationHumidity = BitConverter.ToSingle(data, 4);
			EnvironmentalCal.CalibrationPressure = BitConverter.ToSingle(data, 8);

			data = Connection.ReadFlash(0x1840);
			EnvironmentalCal.MeasuredCalibrationTemperature = 
				BitConverter.ToSingle(data, 0);
			EnvironmentalCal.MeasuredCalibrationHumidity = 
				BitConverter.ToSingle(data, 4);
			EnvironmentalCal.MeasuredCalibrationPressure = 
				BitConverter.ToSingle(data, 8);
			EnvironmentalCal.TempCalValid = !(BitConverter.ToBoolean(data, 12));
			EnvironmentalCal.PresCalValid = !(BitConverter.ToBoolean(data, 13));
			EnvironmentalCal.HumCalValid = !(BitConverter.ToBoolean(data, 14));
		}

        public Upgrade.WSClient.TigerSoftwareType FirmwareType()
        {
            return(Upgrade.WSClient.TigerSoftwareType.CorvusFirmware);
        }

        public Upgrade.WSClient.TigerSoftwareType RadioFirmwareType()
        {
            return (Upgrade.WSClient.TigerSoftwareType.CorvusRadio);
        }

		/// <summary>
		/// Implements IProgress by wrapping the values in ProgressEventArgs, with this unit as
		/// source, and raising ProgressEvent.
		/// </summary>
		public void Progress(string message, int offset, int total)
		{
			ProgressEventArgs pe = new ProgressEventArgs(this, offset, total, message);
			OnProgress(pe);
		}

		#region upgradeprogresseventhandler

		public delegate void ProgressEventHandler(ProgressEventArgs args);

		ProgressEventHandler __ProgressEvent;

		public event ProgressEventHandler ProgressEvent
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { __ProgressEvent += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { __ProgressEvent -= value; }
		}

		private void OnProgress(ProgressEventArgs args)
		{
			if (__ProgressEvent != null)
			{
				__ProgressEvent(args);
			}
		}
		#endregion


		/// <summary>
		/// Any existing file is deleted first; Data must be loaded.
		/// </summary>
		public void ExportCSV(string filename)
		{
			if(File.Exists(filename))
				File.Delete(filename);

			Data.WriteToCSV(filename, IAQConfig, true);
		}

		/// <summary>
		/// 16-bit byte sum that wraps modulo 65536; for example, bytes 1, 2 and 255 give 258.
		/// Callers add it up per 32-byte row into the checksum the device is given.
		/// </summary>
		private ushort sumblock(byte[] block)
		{
			ushort sum = 0;

			for (int i = 0; i < block.Length; i++)
			{
				sum += block[i];
			}
			return (sum);
		}

		private ushort SendIAQFile(string filename, uint start_address, uint end_address, Interfaces.IProgress progress)
		{
			return(SendUpgradeFile(filename, start_address, end_address, progress, false));
		}

		private ushort SendRadioFile(string filename, uint start_address, uint end_address, Interfaces.IProgress progress)
		{
			return(SendUpgradeFile(filename, start_address, end_address, progress, true));
		}

        /// <summary>
        /// Streams an image into device memory in 512-byte pages from start_address up to
        /// end_address. Each page is written as 16 rows of 32 bytes by page number and offset, then
        /// flushed. Rows past the end of the file go out as 0xFF and still count in the sum, and
        /// radio images skip a 4-byte header first.
        /// </summary>
        private ushort SendUpgradeFile(string filename, uint start_address, uint end_address, Interfaces.IProgress progress, bool isradio)
		{
			ushort sum = 0;

			FileInfo fi = new FileInfo(filename);
			int fsize = (int)(fi.Length);
			fsize = fsize / 512;
			fsize++;
			fsize = fsize * 512;

			int offset = 0;

			IAQDev cub = Connection;

			// Progress is reported relative to start_address, once per page.
			progress.Progress("", 0, (int)(end_address - start_address));

			using (FileStream fs = new FileStream(filename, FileMode.Open))
			{
				if (isradio)
				{
					byte[] header = new byte[4];
					fs.Read(header, 0, 4);
				}

				for (uint address = start_address; address < end_address; address += 512)
				{
					uint add = address;
					for (int j = 0; j < 16; j++)
					{
						byte[] data = new byte[32];
						for (int k = 0; k < data.Length; k++)
						{
							data[k] = 255;
						}
						int size = 32;

						// Near the end only the remaining bytes are read, so the rest of the row
						// stays 0xFF.
						if (offset + size > fi.Length)
						{
							size = (int)(fi.Length - offset);
						}

						if (size > 0)
						{
							fs.Read(data, 0, size);
						}

						offset += size;

						sum += sumblock(data);

						// Address 0x10220 becomes page 0x81 at offset 0x20.
						cub.WriteMemory(add / 512, (ushort)(add % 512), data);

						add += 32;
					}
                    cub.FlushMemory(address / 512);

					progress.Progress("", (int)(address - start_address), (int)(end_address - start_address));
				}
			}

			return (sum);
		}

		Interfaces.IProgress _progress;

		/// <summary>
		/// Loads the radio upgrader into memory 0x00000 to 0x10000 and the image into 0x10000 to
		/// 0x40000, then starts the upgrade with both sums. It polls every 5 s until the last flash
		/// read address reaches 511. After an 11 s pause it re-runs Arrived to read the device
		/// back, and returns true or throws.
		/// </summary>
		public bool SendRadioUpgrade(string path, string filename, bool autostarted, Interfaces.IProgress progress)
		{
			// Kept for Connection_DebugReceivedEvent, which has no progress parameter of its own.
			_progress = progress;

			try
			{
				// A failure here is only logged, and the upgrade goes ahead.
				Connection.LogControl(false);
			}
			catch (Exception e)
			{
                log.Debug("RadioUpg: StopLogging exception: " + e.Message);
			}

            progress.Progress("Sending Radio Upgrader", 0, 100);
            ushort radiosum = SendRadioFile(Path.Combine(path, "radioupgrader.bin"), 0x00000, 0x10000, progress);
            progress.Progress("Sending Radio Code", 0, 100);
            ushort corvussum = SendRadioFile(Path.Combine(path, filename), 0x10000, 0x40000, progress);

			progress.Progress("Starting Radio Upgrade", 0, 100);
			Connection.UpgradeRadio(radiosum, corvussum);

            // Debug lines from the device give finer progress while the loop below polls.
            Connection.DebugReceivedEvent += new Connector.DebugReceivedEventHandler(Connection_DebugReceivedEvent);

            int limit = 0;
            int retry = 3;
            while (limit < 511)
            {
                Thread.Sleep(5000);

                try
                {
                    limit = Connection.LastFlashReadAddress();
                    progress.Progress("Upgrading", limit, 512);
                    // Three failed polls in a row end the upgrade by rethrowing, after the debug
                    // handler is removed; any successful poll restores the count.
                    retry = 3;
                }
                catch (Exception)
                {
                    retry--;
                    if (retry <= 0)
                    {
                        Connection.DebugReceivedEvent -= new Connector.DebugReceivedEventHandler(Connection_DebugReceivedEvent);
                        throw;
                    }
                }
            }

            Thread.Sleep(11000);

            Connection.DebugReceivedEvent -= new Connector.DebugReceivedEventHandler(Connection_DebugReceivedEvent);

            this.Arrived();

            progress.Progress("Done", 100, 100);

			return (true);
		}

        int _sector;

        /// <summary>
        /// Turns device debug lines into progress out of 512. For "Read Mem 200:", the 200 is
        /// parsed between the 9-character prefix and the colon. Later "Reset" and "Radio Version"
        /// lines reuse the last parsed sector.
        /// </summary>
        private void Connection_DebugReceivedEvent(string m)
        {
            if (m.StartsWith("Read Mem "))
            {
                int b = 9;
                int e = m.IndexOf(':', 9);

                if (int.TryParse(m.Substring(b, e - b), out _sector))
                {
                    _progress.Progress("Upgrading", _sector, 512);
                }
            }
            else if(m.StartsWith("Reset"))
            {
                _progress.Progress("Resetting", _sector, 512);
            }
            else if (m.StartsWith("Radio Version "))
            {
                _progress.Progress("Upgraded to " + m, _sector, 512);
            }
            
        }

        /// <summary>
        /// Writes an upgrader image to flash 32 bytes at a time, erasing at each 512-byte boundary;
        /// 0x8000 to 0x9000 gives 128 rows and 8 erases. A short file leaves the rest of its last
        /// rows as zeros, which are summed too. Addresses are 16-bit, so the range must stay below
        /// 0x10000.
        /// </summary>
        private ushort SendUpgFile(string filename, int start_address, int end_address, Interfaces.IProgress progress)
		{
			ushort upg_sum = 0;
			
			// Ready the upgraders
			progress.Progress("", 0, end_address - start_address);

			using (FileStream upg_fs = new FileStream(filename, FileMode.Open))
			{			
				//download upgrader
				for (ushort i = (ushort)start_address; i < (ushort)end_address; i += 32)
				{
					//flash erase
					if ((i % 512) == 0)
						Connection.EraseFlash(i);

					byte[] upg_data = new byte[32];
					upg_fs.Read(upg_data, 0, upg_data.Length);

					upg_sum += sumblock(upg_data);  //arith sum of code

					Connection.WriteFlash(i, upg_data);
					progress.Progress("", i - start_address, end_address - start_address);
				}
			}
			return (upg_sum);

		}

		/// <summary>
		/// Stops logging, writes the upgrader to flash at 0x8000 to 0x9000 and the firmware to
		/// memory 0x0000 to 0x7000, then starts the upgrade. The firmware sum goes first and the
		/// upgrader sum second, the reverse of the radio call. It neither waits nor re-reads the
		/// device afterwards.
		/// </summary>
		public bool SendUpgrade(string path, string filename, bool autostarted, Interfaces.IProgress progress)
		{
			try
			{
				Connection.LogControl(false);
			}
			catch (Exception e)
			{
                log.Debug("Upg: StopLogging exception: " + e.Message);
			}

			progress.Progress("Sending Corvus Upgrader", 0, 100);
			ushort upg_sum = SendUpgFile(Path.Combine(path, "C-upgrader.bin"), 0x8000, 0x9000, progress);
			progress.Progress("Sending Corvus Code", 0, 100);
			ushort c_sum = SendIAQFile(Path.Combine(path, filename), 0x00000, 0x7000, progress);

			progress.Progress("Starting Upgrade", 0, 100);
			Connection.DoUpgrade(c_sum, upg_sum);

			progress.Progress("Done", 100, 100);
			return (true);
		}

		public bool StartUpgrade(bool autostarted)
		{
			UpgradeFailReason = "Upgrade not implemented";
			return false;
		}
		/// <summary>
		/// Counts the subdirectories of the group's folder under the root;
		/// DirectoryInfo.GetDirectories throws if that folder does not exist.
		/// </summary>
		public int CountIAQInGroup()
		{
            string folder = Path.Combine(Configuration.Folders.TigerCubsRoot, Group);

            DirectoryInfo d = new DirectoryInfo(folder);

            DirectoryInfo[] dirs = d.GetDirectories();

            return(dirs.Count());
	    }

		public void AlertCub()
		{
		}

        /// <summary>
        /// Loads the newest "&lt;serial&gt; *.csv" file in the instrument folder, by last write
        /// time, into Data. No folder or no match leaves Data unchanged, while an error sets it to
        /// null.
        /// </summary>
        public void LoadMostRecentData()
        {
            try
            {
                string folder = Configuration.Folders.InstrumentFolder(this.SerialNo, this.Group);

                if (!System.IO.Directory.Exists(folder))
                {
                    return;
                }

                DirectoryInfo d = new DirectoryInfo(folder);
                FileInfo[] files = d.GetFiles(this.SerialNo + " *.csv");

                if (files.Length > 0)
                {
                    FileInfo mostRecent = files.OrderByDescending(f => f.LastWriteTime).First();
                    Data = new DataStoreBlock(mostRecent.FullName);
                }
            }
            catch (Exception e)
            {
                log.Error("Unable to load recent data " + e.Message);
                Data = null;
            }

            string filename = Path.Combine(Configuration.Folders.InstrumentFolder(this.SerialNo, this.Group), "extrainfo.xml");
        }

		/// <summary>
		/// Moves the instrument folder first, then sets Group, raising GroupChanged if it differs.
		/// It then writes the config with a radio reset, which happens only while present. A failed
		/// move is logged and the group still changes.
		/// </summary>
		public void MoveToGroup(string group)
		{
			try
			{
				string source = Configuration.Folders.InstrumentFolder(this.SerialNo, this.Group);
				string dest = Configuration.Folders.InstrumentFolder(this.SerialNo, group);

				if (!source.Equals(dest))
				{
					string root_folder = Path.Combine(Configuration.Folders.TigerCubsRoot, group);
					if (!Directory.Exists(root_folder))
					{
						Directory.CreateDirectory(root_folder);
					}
					Directory.Move(source, dest);
				}
			}
			catch (System.Exception e)
			{
				log.Error("Problem moving group: " + e.Message);
			}
			Group = group;

			WriteConfig(true);
		}

		/// <summary>
		/// XML snapshot of device state kept in extrainfo.xml and restored by the disk-loading
		/// constructor before any connection. XmlSerializer uses the parameterless constructor.
		/// </summary>
		public class ExtraCubInfo
		{
			public string FirmwareVersion { get; set; }
			public string SerialNo { get; set; }
			public int BatteryLevel { get; set; }
			public Config IAQConfig { get; set; }
			public string RadioVersion { get; set; }
			public bool IsCalValid { get; set; }
			public uint CalAt0Low { get; set; }
			public uint CalAt0High { get; set; }
			public uint CalAt100Low { get; set; }
			public uint CalAt100High { get; set; }
			public double CalSpan { get; set; }
			public EnvironmentalCalibration EnvironmentalCal { get; set; }
			public DateTime BumpDate { get; set; }
			public double BumpResult { get; set; }
			/// <summary>
			/// A public field, which XmlSerializer writes just like the properties.
			/// </summary>
			public DateTime CalibrationDate;
			public bool IsDeviceKnown {get; set; }

			public ExtraCubInfo()
			{
				EnvironmentalCal = new EnvironmentalCalibration();
			}

			/// <summary>
			/// Shares the unit's Config and EnvironmentalCal objects rather than copying them; the
			/// versions are stored as strings through ToString.
			/// </summary>
			public ExtraCubInfo(IAQ cub)
			{
				EnvironmentalCal = new EnvironmentalCalibration();
				FirmwareVersion = cub.FirmwareVersion.ToString();
				RadioVersion = cub.RadioVersion.ToString();
				SerialNo = cub.SerialNo;
				BatteryLevel = cub.BatteryState;
				this.IAQConfig = cub.IAQConfig;
				this.IsCalValid = cub.IsCalValid;
				this.CalAt0Low = cub.CalAt0Low;
				this.CalAt0High = cub.CalAt0High;
				this.CalAt100Low = cub.CalAt100Low;
				this.CalAt100High = cub.CalAt100High;
				this.CalSpan = cub.CalSpan;
				this.EnvironmentalCal = cub.EnvironmentalCal;

				IsDeviceKnown = cub.IsDeviceKnown;
				this.CalibrationDate = cub.CalibrationDate;

				this.BumpDate = cub.BumpDate;
				this.BumpResult = cub.BumpResult;
			}

			/// <summary>
			/// Applies the snapshot only when its serial matches the unit's; otherwise it logs and
			/// changes nothing. Setting BatteryState raises BatteryEvent. new Version throws on a
			/// malformed string, and LoadExtraInfo catches that.
			/// </summary>
			public void Read(IAQ cub)
			{
				if (cub.SerialNo == this.SerialNo)
				{
					cub.FirmwareVersion = new Version(FirmwareVersion);
					cub.RadioVersion = new Version(RadioVersion);
					cub.BatteryState = BatteryLevel;
					cub.IAQConfig = this.IAQConfig;
					cub.IsCalValid = IsCalValid;
					cub.CalAt0Low = CalAt0Low;
					cub.CalAt0High = CalAt0High;
					cub.CalAt100Low = CalAt100Low;
					cub.CalAt100High = CalAt100High;
					cub.CalSpan = CalSpan;
					cub.EnvironmentalCal = this.EnvironmentalCal;
					cub.CalibrationDate = this.CalibrationDate;
					cub.BumpDate = this.BumpDate;
					cub.BumpResult = this.BumpResult;
					cub.IsDeviceKnown = this.IsDeviceKnown;

					// A unit saved as unknown becomes known once its stored radio version is above
					// 0.0.0.0.
					if(!cub.IsDeviceKnown && cub.RadioVersion > new Version(0, 0, 0, 0))
					{
						cub.IsDeviceKnown = true;
					}
				}
				else
				{
					log.Error("Invalid serial number in extrainfo.xml");
				}
			}
		}

		/// <summary>
		/// A missing file is logged at debug level and the defaults stay. Read or parse errors are
		/// logged, and the reader is closed in every case.
		/// </summary>
		private void LoadExtraInfo(string filename)
		{
			if (!File.Exists(filename))
			{
                log.Debug("ExtraInfo " + filename + " not found");
				return;
			}

			TextReader reader = default(TextReader);
			try
			{
				reader = new StreamReader(filename);

				XmlSerializer deserializer = new XmlSerializer(typeof(ExtraCubInfo));
				ExtraCubInfo unpickled = (ExtraCubInfo)deserializer.Deserialize(reader);

				unpickled.Read(this);
			}
			catch (Exception e)
			{
				log.Error("Error deserializing ExtraCubInfo " + filename, e);
			}
			finally
			{
				if (reader != null)
				{
					reader.Close();
				}
			}

		}

		/// <summary>
		/// Writes the current state to extrainfo.xml, creating the folder if needed and overwriting
		/// the file; serialisation errors are logged, not thrown. The path follows the current
		/// serial and Group, so a save after a group change goes to the new folder.
		/// </summary>
		private void SaveExtraInfo()
		{
            string folder = Configuration.Folders.InstrumentFolder(SerialNo, Group);
            if(!Directory.Exists(folder))
                Directory.CreateDirectory(folder);

            string filename = Path.Combine(Configuration.Folders.InstrumentFolder(this.SerialNo, this.Group), "extrainfo.xml");
			try
			{
				ExtraCubInfo info = new ExtraCubInfo(this);

				XmlSerializer serializer = new XmlSerializer(typeof(ExtraCubInfo));
				using (TextWriter textWriter = new StreamWriter(filename))
				{
					serializer.Serialize(textWriter, info);
					textWriter.Close();
				}
			}
			catch (Exception e)
			{
				log.Error("Error serializing ExtraCubInfo " + filename, e);
			}
		}
		#endregion
	}
}
