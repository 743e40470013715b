/*
 * Bridges evdev joystick devices from a DeviceInputSource into the PlatformInputManager contract.
 * Initialize creates a JoystickRegistry and polls once. Each Update pumps the input source and
 * repolls only when a change was flagged and the set of device guids really differs; it then
 * refreshes every JoystickEntry's axis and button arrays through its hardware map. A poll rebuilds
 * the entry list and gives returning devices their earlier ids, first from the previous list and
 * then from the registry. Remaining devices get fresh ids, and the poll raises disconnected events
 * for vanished devices and connected events for new ones. UpdateControllerData then copies an
 * entry's cached values out by manager id.
 */
using System.Collections.Generic;
using Rewired;
using Rewired.Data.Mapping;

internal class JoystickInputManager : PlatformInputManager
{

	#region Fields

	private Rewired.Interfaces.IInputSource _inputSource;
	/// <summary>
	/// Entries from the last poll, sorted by manager id; null until the first poll.
	/// </summary>
	private List<JoystickEntry> _joysticks;
	/// <summary>
	/// Number of entries the last poll added. It equals _joysticks.Count because null devices are
	/// never added.
	/// </summary>
	private int _activeDeviceCount;
	private JoystickRegistry _registry;
	/// <summary>
	/// Set by device-change notifications and cleared by CheckForControllerChanges, so a repoll is
	/// considered at most once per Update.
	/// </summary>
	private bool devicesChanged;
	private System.Action<int, ControllerDataUpdater> _inputDataUpdateDelegate;
	private PlatformInputManager _primaryManager;
	private readonly bool _handleJoysticks;
	private readonly bool _handleUnifiedMouse;
	private readonly bool _handleUnifiedKeyboard;
	/// <summary>
	/// Called once per entry when its hardware map loads; its result decides the entry's element
	/// counts.
	/// </summary>
	private readonly System.Func<BridgedControllerHWInfo, HardwareJoystickMap_InputManager> _GetHardwareJoystickMap;
	/// <summary>
	/// Called only for devices that no earlier entry or registry record claims; a matched device
	/// keeps its old rewired id.
	/// </summary>
	private readonly System.Func<int> _GetNewJoystickId;

	#endregion

	#region Constructors

	public JoystickInputManager(Rewired.Data.ConfigVars configVars, System.Func<BridgedControllerHWInfo, HardwareJoystickMap_InputManager> getHardwareJoystickMap_InputManager, System.Func<int> getNewJoystickId, bool handleJoysticks, bool handleUnifiedMouse, bool handleUnifiedKeyboard, bool useCustomDrivers) {
		// If any step fails, OnDestroy disposes the input source if it was created. _joysticks is
		// still null then, so no device is released.
		try {
			_GetHardwareJoystickMap = getHardwareJoystickMap_InputManager;
			_GetNewJoystickId = getNewJoystickId;

			_handleJoysticks = handleJoysticks;
			_handleUnifiedMouse = handleUnifiedMouse;
			_handleUnifiedKeyboard = handleUnifiedKeyboard;
			_primaryManager = this;

			_inputSource = new DeviceInputSource(configVars.updateLoop, handleJoysticks, handleUnifiedMouse, handleUnifiedKeyboard, useCustomDrivers);

			// Built once, so every call to GetInputDataUpdateDelegate returns the same delegate.
			_inputDataUpdateDelegate = new System.Action<int, ControllerDataUpdater>(UpdateControllerData);

			// Any change the input source reports marks devices changed and raises the framework's
			// system connected event.
			_inputSource.DeviceChangedEvent += OnDeviceChanged;

		} catch(System.Exception e) {
			OnDestroy();
			throw e;
		}
	}

	#endregion

	#region Standard Properties

	[CustomObfuscation(rename = false)]
	public override int deviceCount { get { return _activeDeviceCount; } }
	[CustomObfuscation(rename = false)]
	public override PlatformInputManager primaryInputManager { get { return _primaryManager; } }
	[CustomObfuscation(rename = false)]
	public override Rewired.Interfaces.IInputSource inputSource { get { return _inputSource; } }
	[CustomObfuscation(rename = false)]
	public override InputSource inputSourceType { get { return InputSource.Linux; } }

	#endregion

	#region Standard Methods

	[CustomObfuscation(rename = false)]
	public override void Initialize() {
		// The registry is created before the first poll because id assignment registers every
		// entry. With joysticks off neither exists, and Update returns before it would touch them.
		if(_handleJoysticks) {
			_registry = new JoystickRegistry();
			PollForDevices();
		}
	}

	[CustomObfuscation(rename = false)]
	public override void Update(UpdateLoopType updateLoop) {
		if(_inputSource != null) {
			_inputSource.Update();
		}
		if(!_handleJoysticks) return;
		// Repolling comes before devices and entries refresh, so a rebuilt list is read in the
		// same frame.
		if(devicesChanged) {
			CheckForControllerChanges();
		}
		if(_inputSource != null) {
			_inputSource.UpdateDevices(updateLoop);
		}
		// Entries read from their devices, so this step follows UpdateDevices and comes before
		// UpdateFinished.
		UpdateJoysticks(); // update each joystick
		if(_inputSource != null) {
			_inputSource.UpdateFinished();
		}
	}

	/// <summary>
	/// Tolerates a partly built manager: null lists, entries and devices are skipped.
	/// </summary>
	[CustomObfuscation(rename = false)]
	public override void OnDestroy() {
		
		// release all the joysticks
		if(_joysticks != null) {
			int joystickCount = _joysticks.Count;
			for(int i = 0; i < joystickCount; i++) {
				var j = _joysticks[i];
				if(j == null) continue;

				var device = j.joystick;
				if(device == null) continue;

				((DeviceInfo)device).Unacquire(); // release device from this process
			}
		}

		// Each device is released before the input source that listed it is disposed.
		if(_inputSource != null) {
			((System.IDisposable)_inputSource).Dispose();
		}
	}
	#endregion

	#region Standard Joystick Methods

	[CustomObfuscation(rename = false)]
	public override System.Action<int, ControllerDataUpdater> GetInputDataUpdateDelegate() {
		return _inputDataUpdateDelegate;
	}

	[CustomObfuscation(rename = false)]
	public override void UpdateControllerData(int inputManagerId, ControllerDataUpdater data) {
		if(!_handleJoysticks) return;
		// Linear search over the active entries; an unknown manager id leaves the data object
		// untouched.
		for(int i = 0; i < _activeDeviceCount; i++) {
			if(_joysticks[i].inputManagerId != inputManagerId) continue;
			_joysticks[i].FillData(data);
			break;
		}
	}

	[CustomObfuscation(rename = false)]
	public override void SystemDeviceConnected() {
		// The flag only marks a possible change; CheckForControllerChanges compares device guids
		// before repolling.
		if(_handleJoysticks) {
			devicesChanged = true;
		}
		if(_SystemDeviceConnectedEvent != null) _SystemDeviceConnectedEvent();
	}

	[CustomObfuscation(rename = false)]
	public override void SystemDeviceDisconnected() {
		if(_handleJoysticks) {
			devicesChanged = true;
		}
		if(_SystemDeviceDisconnectedEvent != null) _SystemDeviceDisconnectedEvent();
	}

	[CustomObfuscation(rename = false)]
	public override void SetUnityJoystickId(int joystickId, int unityJoystickId) {
	}

	#endregion

	#region Standard Unified Mouse and Keyboard Methods

	[CustomObfuscation(rename = false)]
	public override Rewired.Interfaces.IUnifiedMouseSource GetUnifiedMouseSource() {
		return null;
	}
	[CustomObfuscation(rename = false)]
	public override Rewired.Interfaces.IUnifiedKeyboardSource GetUnifiedKeyboardSource() {
		return null;
	}

	#endregion

	#region joystick input private methods

	private void PollForDevices() {
		// Reads whatever devices the input source currently lists, including nulls, which the poll
		// skips.
		var devices = GetSystemJoysticks();
		PollForControllers(devices);
	}

	/// <summary>
	/// Rebuilds the entry list from scratch on every poll. Each device gets a new entry, which
	/// takes its ids from the previous list, from the registry or as fresh ones. The old and new
	/// lists are then compared to raise events.
	/// </summary>
	private void PollForControllers(IList<JoystickDevice> devices) {
		int count = 0;
		// The old list is kept only for id matching and for the event comparison below.
		List<JoystickEntry> oldJoysticks = _joysticks;
		int oldCount = _activeDeviceCount;
		_joysticks = new List<JoystickEntry>();

		int total = devices.Count;
		for(int i = 0; i < total; i++) {
			if(devices[i] == null) continue;
			JoystickDevice device = devices[i];
			// Every device must also implement DeviceInfo; otherwise the cast throws
			// InvalidCastException.
			DeviceInfo info = (DeviceInfo)device;
			var j = new JoystickEntry(_GetHardwareJoystickMap);

			j.joystick = device;
			j.joystickId = info.InstanceGuid;
			j.instanceName = info.DeviceName;
			j.productName = info.DeviceName;
			j.systemDeviceName = info.DisplayName;
			j.pidVid = info.VendorProductId;
			j.productId = info.ProductId;
			j.vendorId = info.VendorId;
			j.controllerKind = info.ControllerType;
			// The device's own id orders entries before matching. When two devices could claim the
			// same old ids, the one with the lower key gets them.
			j.sortKey = device.JoystickId;
			j.hardwareAxisCount = device.AxisCount;
			j.hardwareButtonCount = device.ButtonCount;
			j.hardwareHatCount = device.HatCount;
			j.isBluetoothDevice = info.IsBluetoothDevice;
			j.supportsVibration = info.HasForceFeedback;
			j.localVibrationMotorCount = info.MotorCount;
			j.extension = info.Extension;

			// Acquired before InitializeState, whose first Update reads the device's values.
			info.Acquire(); // take the device for this process
			j.InitializeState();
			_joysticks.Add(j);
			count++;
		}

		_activeDeviceCount = count;
		// The counts are passed separately because the old list is null on the first poll;
		// startingCount is then 0 and old matching is skipped.
		AssignJoystickIds(oldCount, count, oldJoysticks, _joysticks);

		// Info events go to every entry, surviving ones included, and fire before any connected
		// event.
		for(int i = 0; i < count; i++) {
			if(_UpdateControllerInfoEvent != null) _UpdateControllerInfoEvent(new UpdateControllerInfoEventArgs(_joysticks[i]));
		}

		// Old entries whose instance guid is missing from the new list are reported disconnected
		// first; then new entries missing from the old list are reported connected. On the first
		// poll the old list is null, so every entry is reported connected. A device that comes
		// back under a new instance guid but is matched by identity keeps its rewired id, so it is
		// reported disconnected and then connected with that same id.
		NotifyUnmatchedJoysticks(oldJoysticks, _joysticks, false);
		NotifyUnmatchedJoysticks(_joysticks, oldJoysticks, true);
	}

	private void UpdateJoysticks() {
		int count = _activeDeviceCount;
		for(int i = 0; i < count; i++) {
			var joystick = _joysticks[i]; if(joystick == null) continue;
			joystick.Update();
		}
	}

	/// <summary>
	/// Any exception thrown while asking the device counts as detached.
	/// </summary>
	private bool IsDeviceAttached(DeviceInfo device) {
		try {
			return device.IsAttached();
		}
		catch {
			return false;
		}
	}

	private IList<JoystickDevice> GetSystemJoysticks() {
		return _inputSource.GetJoysticks<JoystickDevice>();
	}

	/// <summary>
	/// Ids are given in stages of falling certainty: exact and then identity matches against the
	/// previous poll, exact and then identity matches against the registry, and finally the lowest
	/// free manager id with a new rewired id. The list ends sorted by manager id. Example on a
	/// first poll with devices keyed 3 and 1: sorting puts key 1 first, so it gets manager id 0 and
	/// the first rewired id, and key 3 gets manager id 1 and the next one.
	/// </summary>
	private void AssignJoystickIds(int startingCount, int controllerCount, List<JoystickEntry> oldJoysticks, List<JoystickEntry> currentJoysticks) {

		if(controllerCount > 0) {
			// Sort by match order
			currentJoysticks.Sort(JoystickEntry.CompareBySortKey);
		}

		// Needs both an earlier list with entries and devices now; startingCount is 0 on the first
		// poll.
		bool matchOldJoysticks = (startingCount > 0 && controllerCount > 0);
		// Exact matches run first, so they claim their old ids before looser identity matches can
		// take them.
		if(matchOldJoysticks) {
			// Match oldJoysticks to currentJoysticks
			MatchOldJoysticks(controllerCount, currentJoysticks, startingCount, oldJoysticks, JoystickRegistry.MatchMode.ByInstanceGuid);
			MatchOldJoysticks(controllerCount, currentJoysticks, startingCount, oldJoysticks, JoystickRegistry.MatchMode.ByPersistentGuid);
		}

		// Match devices seen before
		MatchRegisteredJoysticks(controllerCount, currentJoysticks, JoystickRegistry.MatchMode.ByInstanceGuid);
		MatchRegisteredJoysticks(controllerCount, currentJoysticks, JoystickRegistry.MatchMode.ByPersistentGuid);

		// Map new devices
		for(int i = 0; i < controllerCount; i++) {
			var joystick = currentJoysticks[i];
			if(joystick == null || joystick.inputManagerId >= 0) continue; // already has a manager id
			// Final positions and manager ids need not agree, since ids kept from earlier polls
			// can leave gaps such as 0 and 2.
			joystick.inputManagerId = GetFirstAvailableId(currentJoysticks);
			joystick.rewiredId = _GetNewJoystickId();

			// Registering lets a later poll find these ids again when the device comes back.
			_registry.Register(joystick);
		}

		// Sort by input manager ids
		currentJoysticks.Sort(JoystickEntry.CompareByInputManagerId);
	}

	/// <summary>
	/// Resets to -1 every other entry holding the given manager id, leaving the entry at
	/// excludeIndex alone.
	/// </summary>
	private void ClearInputManagerId(List<JoystickEntry> currentJoysticks, int excludeIndex, int inputManagerId) {
		int currentCount = currentJoysticks.Count;
		for(int j = 0; j < currentCount; j++) {
			if(j == excludeIndex) continue;
			if(currentJoysticks[j] == null) continue;
			if(currentJoysticks[j].inputManagerId != inputManagerId) continue;
			currentJoysticks[j].inputManagerId = -1;
		}
	}

	private bool IsInputManagerIdAvailable(List<JoystickEntry> currentJoysticks, int inputManagerId) {
		int currentCount = currentJoysticks.Count;
		for(int j = 0; j < currentCount; j++) {
			if(currentJoysticks[j] == null) continue;
			if(currentJoysticks[j].inputManagerId == inputManagerId) return false;
		}
		return true;
	}

	/// <summary>
	/// Returns the lowest non-negative manager id that no current entry holds; with 0 and 2 taken
	/// it returns 1. The loop ends because n entries can hold at most n ids, and each candidate
	/// rescans the whole list.
	/// </summary>
	private int GetFirstAvailableId(List<JoystickEntry> currentJoysticks) {
		bool inUse;
		int currentCount;

		int id = 0;
		while(true) {
			inUse = false;
			currentCount = currentJoysticks.Count;
			for(int j = 0; j < currentCount; j++) {
				if(currentJoysticks[j] == null) continue;
				if(currentJoysticks[j].inputManagerId == id) {
					inUse = true;
					break;
				}
			}
			if(!inUse) return id;
			id++;
		}
	}

	/// <summary>
	/// A null list holds nothing.
	/// </summary>
	private bool ContainsRewiredId(List<JoystickEntry> checkList, int checkRewiredId) {
		if(checkList == null) return false;
		int count = checkList.Count;
		for(int i = 0; i < count; i++) {
			if(checkList[i].rewiredId == checkRewiredId) return true;
		}
		return false;
	}

	/// <summary>
	/// A score of 2 means the same rewired id, or the same instance guid with equal element counts;
	/// 1 means only the identity guid matches. The instance pass therefore accepts only 2, and the
	/// persistent pass also accepts 1.
	/// </summary>
	private void MatchOldJoysticks(int currentCount, List<JoystickEntry> currentJoysticks, int oldCount, List<JoystickEntry> oldJoysticks, JoystickRegistry.MatchMode matchMode) {

		int threshold = (matchMode == JoystickRegistry.MatchMode.ByInstanceGuid) ? 2 : 1;

		// Transfer matching devices to correct inputManagerId
		for(int i = 0; i < currentCount; i++) {
			var joystick = currentJoysticks[i];
			if(joystick == null || joystick.inputManagerId >= 0) continue; // already has a manager id

			for(int j = 0; j < oldCount; j++) {
				var old = oldJoysticks[j];
				if(old == null) continue;
				// An old entry whose rewired id a current entry already took is skipped, so no two
				// current entries inherit the same ids.
				if(ContainsRewiredId(currentJoysticks, old.rewiredId)) continue; // device already replaced
				if(joystick.GetMatchScore(old) < threshold) continue; // device doesn't match

				// Takes the old entry's manager id, rewired id, overlapping values and
				// received-input flag.
				joystick.CopyFrom(old);
				_registry.Register(joystick);
				// The first qualifying old entry wins.
				break;
			}
		}
	}

	/// <summary>
	/// Gives an unassigned entry the ids of the first registry record that matches in the given
	/// mode and has a manager id, skipping records whose rewired id a current entry already holds.
	/// Such records are how a device unplugged in an earlier poll gets its ids back.
	/// </summary>
	private void MatchRegisteredJoysticks(int count, List<JoystickEntry> currentJoysticks, JoystickRegistry.MatchMode matchType) {

		// Match devices that match at the given level
		for(int i = 0; i < count; i++) {
			var j = currentJoysticks[i];
			if(j == null || j.inputManagerId >= 0) continue; // already mapped to a manager id
			JoystickRegistry.JoystickRecord selectedRecord = null;

			// see if any known devices match this device
			foreach(var record in _registry.FindMatches(j, matchType)) {
				if(record.inputManagerId < 0) continue; // not yet assigned an inputManagerId - will be handled elsewhere
				if(ContainsRewiredId(currentJoysticks, record.rewiredId)) continue; // device already replaced
				selectedRecord = record;
				break; // found one
			}

			if(selectedRecord == null) continue; // no matches found, skip

			// copy over those values
			int inputManagerId = selectedRecord.inputManagerId;
			// If a current entry already holds the recorded manager id, the lowest free one is
			// used and written back to the record. For example, a record saying 0 while a new
			// device already took 0 leads to 1 when 1 is free.
			if(!IsInputManagerIdAvailable(currentJoysticks, inputManagerId)) { // the id is already used by another device
				inputManagerId = GetFirstAvailableId(currentJoysticks); // get a new unique id
				selectedRecord.inputManagerId = inputManagerId; // store the new id in the record
			}
			j.inputManagerId = inputManagerId;
			j.rewiredId = selectedRecord.rewiredId;

			// Registering refreshes the record with this entry's current instance guid and counts.
			_registry.Register(j);
		}
	}

	private void CheckForControllerChanges() {
		var devices = GetSystemJoysticks();
		// A change flag alone never causes a repoll: the guids must differ. The flag clears either
		// way.
		if(HaveDevicesChanged(devices)) PollForControllers(devices);
		devicesChanged = false;
	}

	/// <summary>
	/// True when any listed device's instance guid is absent from the entries, or any entry's guid
	/// is absent from the devices. A swap that keeps the count the same is therefore still seen.
	/// </summary>
	private bool HaveDevicesChanged(IList<JoystickDevice> devices) {

		// Check for new devices
		int deviceCount = devices.Count;
		for(int i = 0; i < deviceCount; i++) {
			if(devices[i] == null) continue;
			if(!IsKnownJoystick(((DeviceInfo)devices[i]).InstanceGuid)) return true;
		}

		// Check for disconnected devices
		int activeDeviceCount = _joysticks.Count;
		for(int i = 0; i < activeDeviceCount; i++) {
			if(_joysticks[i] == null) continue;

			if(!IsDevicePresent(devices, _joysticks[i].joystickId)) return true;
		}
		return false;
	}

	private bool IsKnownJoystick(System.Guid joystickId) {
		int activeDeviceCount = _joysticks.Count;
		for(int i = 0; i < activeDeviceCount; i++) {
			if(_joysticks[i] == null) continue;
			if(_joysticks[i].joystickId == joystickId) return true;
		}
		return false;
	}

	private bool IsDevicePresent(IList<JoystickDevice> devices, System.Guid joystickId) {
		int deviceCount = devices.Count;
		for(int i = 0; i < deviceCount; i++) {
			if(devices[i] == null) continue;
			if(((DeviceInfo)devices[i]).InstanceGuid == joystickId) return true;
		}
		return false;
	}

	private void NotifyUnmatchedJoysticks(List<JoystickEntry> sourceList, List<JoystickEntry> currentJoysticks, bool connected) {
		// Called twice per poll with the lists swapped. A null source list sends nothing, and a
		// null comparison list makes every source entry unmatched.
		if(sourceList == null) return;

		int count = sourceList.Count;
		int currentCount = currentJoysticks != null ? currentJoysticks.Count : 0;
		for(int i = 0; i < count; i++) {
			var j = sourceList[i];
			if(j == null) continue;
			bool exists = false;
			for(int k = 0; k < currentCount; k++) {
				var jj = currentJoysticks[k];
				if(jj == null) continue;
				if(j.joystickId != jj.joystickId) continue;
				exists = true;
				break;
			}
			if(exists) continue;

			SendDeviceEvent(sourceList[i], connected);
		}
	}

	private void SendDeviceEvent(JoystickEntry j, bool connected) {
		if(connected) {
			if(_DeviceConnectedEvent != null) _DeviceConnectedEvent(j.ToBridgedController());
		} else {
			if(_DeviceDisconnectedEvent != null) _DeviceDisconnectedEvent(j.ToControllerDisconnectedEventArgs());
		}
	}

	/// <summary>
	/// The event carries no details, so additions and removals alike are forwarded as system
	/// connected.
	/// </summary>
	private void OnDeviceChanged() {
		if(_handleJoysticks) {
			devicesChanged = true;
		}
		SystemDeviceConnected();
	}

	#endregion

	/// <summary>
	/// One device's identity, ids, hardware map and cached element values. Update fills the value
	/// arrays from the device through the map, and FillData copies them out. Both ids start at -1
	/// until matching or fresh assignment sets them.
	/// </summary>
	private class JoystickEntry : Rewired.Interfaces.IInputManagerJoystick, Rewired.Interfaces.IInputManagerJoystickPublic {

		#region Fields

		/// <summary>
		/// Source indexes at or past these caps read as zero, unpressed or neutral.
		/// </summary>
		private const int maxAxisCount = 56;
		private const int maxButtonCount = 256;
		private const int maxHatCount = 4;

		private int _rewiredId;
		private int _inputManagerId;

		public System.Guid hardwareMapGuid;
		public string controllerName;
		public JoystickDevice joystick;
		public ControllerKind controllerKind;
		public string instanceName;
		public string productName;
		public string systemDeviceName;
		public int productId;
		public int vendorId;
		public System.Guid joystickId;
		public PidVid pidVid;
		/// <summary>
		/// Derived from the system device name and product guid, so two devices with the same name
		/// and product share it; identity matching relies on that.
		/// </summary>
		public System.Guid identityGuid;
		public int sortKey;
		/// <summary>
		/// Set from the hardware map and used as the lengths of the value arrays; a data object
		/// must match both.
		/// </summary>
		public int axisCount;
		public int buttonCount;
		public int hardwareAxisCount;
		public int hardwareButtonCount;
		public int hardwareHatCount;
		public bool isBluetoothDevice;
		public bool supportsVibration;
		public int localVibrationMotorCount;

		private float[] axisValues;
		private bool[] buttonValues;
		private HardwareJoystickMap_InputManager _map;
		private readonly System.Func<BridgedControllerHWInfo, HardwareJoystickMap_InputManager> _getHardwareJoystickMap_InputManager;
		private bool _isUnknownController;
		/// <summary>
		/// Latches once the device reports changed elements. Update never clears it, though
		/// CopyFrom overwrites it with the other entry's flag.
		/// </summary>
		private bool _hasReceivedInput;
		private Rewired.Controller.Extension _controllerExtension;

		#endregion

		#region Constructors


		public JoystickEntry (System.Func<BridgedControllerHWInfo, HardwareJoystickMap_InputManager> getHardwareJoystickMap_InputManager) {
			_getHardwareJoystickMap_InputManager = getHardwareJoystickMap_InputManager;
			_inputManagerId = -1;
			_rewiredId = -1;
		}

		#endregion

		#region Public Properties

		[CustomObfuscation(rename = false)]
		public int rewiredId { get { return _rewiredId; } set { _rewiredId = value; } }
		[CustomObfuscation(rename = false)]
		public int inputManagerId { get { return _inputManagerId; } set { _inputManagerId = value; } }
		/// <summary>
		/// A map still named Unknown Controller falls back to the product name; LoadHardwareMap may
		/// already have replaced the name with the system name.
		/// </summary>
		[CustomObfuscation(rename = false)]
		public string name { get { return (controllerName == "Unknown Controller") ? productName : controllerName; } }
		/// <summary>
		/// Null until a manager id is assigned.
		/// </summary>
		[CustomObfuscation(rename = false)]
		public long? systemId { get { return _inputManagerId < 0 ? null : new System.Nullable<long>(_inputManagerId); } }
		[CustomObfuscation(rename = false)]
		public int unityId { get { return 0; } }
		[CustomObfuscation(rename = false)]
		public System.Guid instanceGuid { get { return joystickId; } }
		/// <summary>
		/// Same as the instance guid; registry identity matching uses identityGuid instead.
		/// </summary>
		[CustomObfuscation(rename = false)]
		public System.Guid persistentGuid { get { return instanceGuid; } }
		[CustomObfuscation(rename = false)]
		public Rewired.Controller.Extension extension { get { return _controllerExtension; } set { _controllerExtension = value; } }

		#endregion

		#region Public Methods

		[CustomObfuscation(rename = false)]
		public void SetVibration(float amount, int motorIndex) {
			((DeviceInfo)joystick).SetVibration(motorIndex, amount, false);
		}

		[CustomObfuscation(rename = false)]
		public void StopVibration() {
			((DeviceInfo)joystick).StopVibration();
		}
		/// <summary>
		/// Must run after the descriptive fields are filled in. It builds the identity, loads the
		/// map, which overwrites the provisional counts, sizes the value arrays and takes a first
		/// reading, so values exist before any FillData.
		/// </summary>
		public void InitializeState() {
			identityGuid = Rewired.Utils.MiscTools.CreateGuidHashSHA1(systemDeviceName + pidVid.ToProductGuid());
			axisCount = hardwareAxisCount;
			// Provisional count with eight buttons per hat: 12 buttons and 1 hat give 20.
			buttonCount = hardwareButtonCount + hardwareHatCount * 8;
			LoadHardwareMap();
			hardwareMapGuid = _map.hardwareMapIdentifier.guid;
			controllerName = _map.controllerName;
			// An empty map guid marks the entry unknown, which makes CreateUnknownControllerHats
			// return hat layouts.
			_isUnknownController = hardwareMapGuid == System.Guid.Empty;
			axisValues = new float[axisCount];
			buttonValues = new bool[buttonCount];

			Update();
		}
		public void CopyFrom(JoystickEntry other) {
			if(other == null) return;
			inputManagerId = other.inputManagerId;
			rewiredId = other.rewiredId;
			// Copies only the overlapping part when the two entries' counts differ.
			for(int i = 0; i < Rewired.Utils.MathTools.Min(axisValues.Length, other.axisValues.Length); i++) {
				axisValues[i] = other.axisValues[i];
			}
			for(int i = 0; i < Rewired.Utils.MathTools.Min(buttonValues.Length, other.buttonValues.Length); i++) {
				buttonValues[i] = other.buttonValues[i];
			}
			_hasReceivedInput = other._hasReceivedInput;
		}

		[CustomObfuscation(rename = false)]
		public void Update() {
			UpdateAxes();
			UpdateButtons();

			// Latched from the device's change flag after the values are read.
			if(!_hasReceivedInput) {
				if (joystick.HasChangedElements) _hasReceivedInput = true;
			}
		}

		[CustomObfuscation(rename = false)]
		public void FillData(ControllerDataUpdater dataUpdater) {
			// The data object must have been sized from this entry's counts.
			if(this.axisCount != dataUpdater.axisCount || this.buttonCount != dataUpdater.buttonCount) throw new System.Exception("This controller signature does not match the data object!");

			for(int i = 0; i < axisCount; i++) {
				dataUpdater.axisValues[i] = axisValues[i];
			}
			for(int i = 0; i < buttonCount; i++) {
				dataUpdater.buttonValues[i] = buttonValues[i];
			}

			// Only ever raises the data object's flag, never clears it.
			if(_hasReceivedInput && !dataUpdater.hasReceivedInput) {
				dataUpdater.hasReceivedInput = true;
			}
		}
		public int GetMatchScore(JoystickEntry other) {
			// The same rewired id counts as the same device whatever the element counts; otherwise
			// the counts must match before any guid is compared.
			if(other._rewiredId == _rewiredId) return 2; // same
			if(hardwareAxisCount != other.hardwareAxisCount) return 0; // different
			if(hardwareButtonCount != other.hardwareButtonCount) return 0; // different
			if(hardwareHatCount != other.hardwareHatCount) return 0; // different
			if(other.joystickId == joystickId) return 2; // same
			if(other.identityGuid == identityGuid) return 1; // same
			return 0; // different
		}

		[CustomObfuscation(rename = false)]
		public BridgedController ToBridgedController() {
			BridgedController controller = new BridgedController();

			// Populate the HW info
			PopulateBridgedController(controller);

			return controller;
		}

		[CustomObfuscation(rename = false)]
		public ControllerDisconnectedEventArgs ToControllerDisconnectedEventArgs() {
			return new ControllerDisconnectedEventArgs(_rewiredId);
		}

		#endregion

		#region Private Methods

		private BridgedControllerHWInfo CreateHardwareInfo() {
			BridgedControllerHWInfo info = new BridgedControllerHWInfo();
			PopulateHardwareControllerMapInfo(info);
			return info;
		}

		private void UpdateAxes() {

			if(axisCount <= 0) return;
			// Only Linux platform maps are read; any other map leaves the cached values unchanged.
			var inputPlatform = _map.map.platform;
			if(inputPlatform != Rewired.InputPlatform.Linux) return;
			var map = _map.map as Rewired.Data.Mapping.HardwareJoystickMap.Platform_Linux_Base;
			Rewired.Data.Mapping.HardwareJoystickMap.Platform_Linux_Base.Axis[] axes = map.Axes_orig;
			if(axes == null) {
				return;
			}
			// Map axis i writes cached slot i, so map order sets the output order.
			for(int i = 0; i < axes.Length; i++) {
				// Update axis value
				UpdateAxis(axes[i], i);
			}
		}

		private void UpdateButtons() {

			if(buttonCount <= 0) return;
			var inputPlatform = _map.map.platform;
			if(inputPlatform != Rewired.InputPlatform.Linux) return;
			var map = _map.map as Rewired.Data.Mapping.HardwareJoystickMap.Platform_Linux_Base;
			Rewired.Data.Mapping.HardwareJoystickMap.Platform_Linux_Base.Button[] buttons = map.Buttons_orig;
			if(buttons == null) {
				return;
			}
			for(int i = 0; i < buttons.Length; i++) {
				// Update button value
				UpdateButton(buttons[i], i);
			}
		}

		private void UpdateAxis(Rewired.Data.Mapping.HardwareJoystickMap.Platform_Linux_Base.Axis axisParams, int axisIndex) {
			// A map listing more axes than the entry's count throws here.
			if(axisIndex >= axisCount) throw new System.Exception("Number of axes in hardware map does not match number of axes found in controller!");
			axisValues[axisIndex] = EvaluateAxis(axisParams);
		}

		private void UpdateButton(Rewired.Data.Mapping.HardwareJoystickMap.Platform_Linux_Base.Button buttonParams, int buttonIndex) {
			if(buttonIndex >= buttonCount) throw new System.Exception("Number of buttons in hardware map does not match number of buttons found in controller!");
			buttonValues[buttonIndex] = EvaluateButton(buttonParams);
		}

		/// <summary>
		/// An axis source passes the device value through. A pressed button source gives 1 or -1 by
		/// its contribution pole. A hat source gives -1, 0 or 1 for its direction, cut to the
		/// wanted half and optionally inverted. Out-of-range indexes give 0.
		/// </summary>
		private float EvaluateAxis(Rewired.Data.Mapping.HardwareJoystickMap.Platform_Linux_Base.Axis axisParams) {
			if(axisParams.sourceType == Rewired.Data.Mapping.HardwareElementSourceTypeWithHat.Axis) { // source is axis

				// Query the raw axis value
				int axis = axisParams.sourceAxis;
				if(axis < 0 || axis >= hardwareAxisCount) return 0.0f;
				if(axis < maxAxisCount) {
					return joystick.GetAxisValue(axis);
				}
				return 0f;

			} else if(axisParams.sourceType == Rewired.Data.Mapping.HardwareElementSourceTypeWithHat.Button) { // source is button
				int button = axisParams.sourceButton;
				if(button < 0 || button >= hardwareButtonCount) return 0.0f;
				if(button < maxButtonCount) {
					if(!joystick.GetButtonValue(button)) return 0f;
					return (axisParams.buttonAxisContribution == Rewired.Pole.Positive) ? 1.0f : -1.0f;
				}
				return 0f;
			} else if(axisParams.sourceType == Rewired.Data.Mapping.HardwareElementSourceTypeWithHat.Hat) { // source is hat

				// Map hat to axis
				int hat = axisParams.sourceHat;
				if(hat < 0 || hat >= hardwareHatCount) return 0.0f;
				if(hat < maxHatCount) {
					int hatValue = joystick.GetHatValue(hat);
					if(hatValue < 0) return 0.0f; // hat is neutral
					// value of the specified direction
					float v = GetHatAxisValue(hatValue, axisParams.sourceHatDirection);
					// Example: a hat at 27000 on a horizontal axis gives -1, which a Positive
					// range turns into 0.
					if(axisParams.sourceHatRange == Rewired.AxisRange.Positive && v < 0f) return 0f;
					if(axisParams.sourceHatRange == Rewired.AxisRange.Negative && v > 0f) return 0f;
					if(axisParams.invert) v *= -1f;
					return v;
				}
				return 0f;
			}
			return 0f;
		}

		/// <summary>
		/// A button source applies its ignore list and chords before the plain lookup. An axis
		/// source counts as pressed past the dead zone on its pole. A hat source tests one of eight
		/// directions.
		/// </summary>
		private bool EvaluateButton(Rewired.Data.Mapping.HardwareJoystickMap.Platform_Linux_Base.Button buttonParams) {
			if(buttonParams.sourceType == Rewired.Data.Mapping.HardwareElementSourceTypeWithHat.Button) { // source is a button

				// Check number of required buttons
				if(buttonParams.ignoreIfButtonsActive) {
					for(int i = 0; i < buttonParams.ignoreIfButtonsActiveButtons.Length; i++) {
						if(joystick.GetButtonValue(buttonParams.ignoreIfButtonsActiveButtons[i])) return false; // button is ignored while this button is active
					}
				}

				if(buttonParams.requireMultipleButtons) {
					bool allRequiredButtonsPressed = false;
					// Every listed button must be down; an empty list yields false.
					for(int i = 0; i < buttonParams.requiredButtons.Length; i++) {
						if(joystick.GetButtonValue(buttonParams.requiredButtons[i])) {
							allRequiredButtonsPressed = true;
						} else {
							return false;
						}
					}
					if(allRequiredButtonsPressed) return true;
					return false;
				} else {

					// Query the raw button value
					int button = buttonParams.sourceButton;
					if(button < 0) return false; // no button source
					if(button >= hardwareButtonCount) return false;
					if(button < maxButtonCount) return joystick.GetButtonValue(button);

					return false;


				}
			} else if(buttonParams.sourceType == Rewired.Data.Mapping.HardwareElementSourceTypeWithHat.Axis) { // source is an axis

				// Query the raw axis value
				int axis = buttonParams.sourceAxis;
				if(axis < 0 || axis >= hardwareAxisCount) return false;
				if(axis >= maxAxisCount) return false;

				float axisValue = joystick.GetAxisValue(axis);
				// Example: a dead zone of 0.5 and a value of -0.7 give true for the Negative pole
				// and false for Positive; a value of exactly 0.5 gives false.
				if(Rewired.Utils.MathTools.Abs(axisValue) <= buttonParams.axisDeadZone) return false;

				// returns true when axis value is on the specified pole and exceeds the dead zone
				return (buttonParams.sourceAxisPole == Rewired.Pole.Positive) ? (axisValue >= 0.0f) : (axisValue <= 0.0f);

			} else if(buttonParams.sourceType == Rewired.Data.Mapping.HardwareElementSourceTypeWithHat.Hat) { // source is a hat

				// Query the raw hat value
				int hat = buttonParams.sourceHat;
				if(hat < 0 || hat >= hardwareHatCount) return false; // no hat source
				if(hat >= maxHatCount) return false;

				// Directions map to indexes 0 for Up through 7 for UpLeft, each 4500 hundredths of
				// a degree apart.
				switch(buttonParams.sourceHatDirection) {
					case Rewired.Data.Mapping.HatDirection.Up:
						return IsHatDirectionActive(joystick.GetHatValue(hat), 0, buttonParams.sourceHatType);
					case Rewired.Data.Mapping.HatDirection.UpRight:
						return IsHatDirectionActive(joystick.GetHatValue(hat), 1, buttonParams.sourceHatType);
					case Rewired.Data.Mapping.HatDirection.Right:
						return IsHatDirectionActive(joystick.GetHatValue(hat), 2, buttonParams.sourceHatType);
					case Rewired.Data.Mapping.HatDirection.DownRight:
						return IsHatDirectionActive(joystick.GetHatValue(hat), 3, buttonParams.sourceHatType);
					case Rewired.Data.Mapping.HatDirection.Down:
						return IsHatDirectionActive(joystick.GetHatValue(hat), 4, buttonParams.sourceHatType);
					case Rewired.Data.Mapping.HatDirection.DownLeft:
						return IsHatDirectionActive(joystick.GetHatValue(hat), 5, buttonParams.sourceHatType);
					case Rewired.Data.Mapping.HatDirection.Left:
						return IsHatDirectionActive(joystick.GetHatValue(hat), 6, buttonParams.sourceHatType);
					case Rewired.Data.Mapping.HatDirection.UpLeft:
						return IsHatDirectionActive(joystick.GetHatValue(hat), 7, buttonParams.sourceHatType);
				}
			}
			return false;
		}

		/// <summary>
		/// Hat values are hundredths of a degree and negative when centred. An eight-way direction
		/// needs the exact value, for example 4500 for UpRight. A four-way direction accepts
		/// anything strictly within 9000 of its centre, so 4500 makes both Up and Right active,
		/// while 9000 makes only Right active.
		/// </summary>
		private bool IsHatDirectionActive(int hatValue, int direction, Rewired.Data.Mapping.HatType hatType) {
			// Hats can be buttons. If the hat is neutral, it is a button not pressed
			if(hatValue < 0) return false; // hat is neutral

			// The helper may change the hat type or reject the direction outright.
			if(_map.isUnknownController) {
				if(!Rewired.Utils.InputTools.HandleForced4WayHatsOnUnknownControllers(direction, ref hatType)) return false;
			}
			int hatInterval = 4500; // hardware hats are 1/8th
			int hatValueForDirection = hatInterval * direction;

			if(hatType == HatType.EightWay && hatValue != hatValueForDirection) return false; // not the right direction for this hat type

			// allowed range around the direction
			int wrapThreshold;
			int tolerance;
			
			if (hatType == HatType.EightWay)
			{
				wrapThreshold = 31500;
				tolerance = 4500;
			} else
			{
				wrapThreshold = 27000;
				tolerance = 9000;
			}

			// For Up, values near a full turn are wrapped below zero; for four-way, 31500 becomes
			// -4500 and counts as Up.
			if(direction == 0 && hatValue > wrapThreshold) {
				hatValue -= 36000;
			}

			if(hatValue < (hatValueForDirection+tolerance) && hatValue > (hatValueForDirection-tolerance)) return true;

			return false;
		}

		/// <summary>
		/// Vertical: above 27000 or below 9000 gives 1, strictly between gives -1, and exactly 9000
		/// or 27000 gives 0. Horizontal: strictly between 0 and 18000 gives 1, above 18000 gives
		/// -1, and exactly 0 or 18000 gives 0. So 31500 gives vertical 1 and horizontal -1.
		/// </summary>
		private float GetHatAxisValue(int hatData, Rewired.Data.Mapping.AxisDirection hatDirection) {
			// Return -1, 0 or 1 depending on the hat direction
			if(hatData < 0) return 0f; // hat is neutral
			if(hatDirection == Rewired.Data.Mapping.AxisDirection.Vertical) {
				if(hatData > 27000 || hatData < 9000) return 1.0f; // up
				if(hatData > 9000 && hatData < 27000) return -1.0f; // down
				return 0f;
			} else {
				if(hatData > 0 && hatData < 18000) return 1.0f; // right
				if(hatData > 18000) return -1.0f; // left
				return 0f;
			}
		}

		private Rewired.ControlDeviceType GetDeviceType(ControllerKind kind) {
			if(kind == ControllerKind.Keyboard) return ControlDeviceType.Keyboard;
			if(kind == ControllerKind.Joystick) return ControlDeviceType.Joystick;
			if(kind == ControllerKind.Gamepad) return ControlDeviceType.Gamepad;
			if(kind == ControllerKind.Mouse) return ControlDeviceType.Mouse;
			return ControlDeviceType.Unknown; // unknown
		}

		/// <summary>
		/// Asks the supplied function for a map built from this entry's hardware info; a null
		/// result is logged and nothing else is set here.
		/// </summary>
		private void LoadHardwareMap() {
			_map = _getHardwareJoystickMap_InputManager(CreateHardwareInfo());
			if(_map == null) {
				Rewired.Logger.LogError("Default hardware map not found!");
				return;
			}

			string name;
			// With useSystemName, whitespace runs in the system name collapse to single spaces and
			// the ends are trimmed, so "  Pad   One " becomes "Pad One"; an empty result keeps the
			// map's name.
			if(_map.useSystemName && !string.IsNullOrEmpty(systemDeviceName)) {
				name = System.Text.RegularExpressions.Regex.Replace(systemDeviceName, @"\s+", " ");
                name = name.Trim();
				if(!string.IsNullOrEmpty(name)) {
					_map.controllerName = name;
				}
			}

			// The map's counts replace the provisional ones and size the value arrays.
			axisCount = _map.axisCount;
			buttonCount = _map.buttonCount;
		}

		private string CreateHardwareIdentifier() {
			return Rewired.Utils.InputTools.FormatHardwareIdentifierString(string.Format("{0}{1}{2}{3}{4}", Rewired.ReInput.currentPlatform.ToString(), joystick.Source, productName, productId, pidVid.ToProductGuid()));
		}

		private void PopulateHardwareControllerMapInfo(BridgedControllerHWInfo info) {
			info.inputManagerSource = InputSource.Linux;
			info.inputSource = joystick.Source;
			info.deviceType = GetDeviceType(controllerKind);
			info.hardwareIdentifier = CreateHardwareIdentifier();
			info.hardwareAxisCount = hardwareAxisCount;
			info.hardwareButtonCount = hardwareButtonCount;
			info.hardwareHatCount = hardwareHatCount;
			info.hw_productName = productName;
			info.hw_deviceGuid = joystickId;
			info.hw_productId = productId;
			info.hw_pidVid = pidVid;
			info.hw_isBluetoothDevice = isBluetoothDevice;
			info.hw_bluetoothDeviceName = systemDeviceName;
			info.hw_systemDeviceName = systemDeviceName;
			info.hw_supportsVibration = supportsVibration;
			info.hw_localVibrationMotorCount = localVibrationMotorCount;
		}

		private void PopulateBridgedController(BridgedController controller) {

			// Populate the HW info
			PopulateHardwareControllerMapInfo(controller);

			// Points the framework's controller back at this entry, so vibration calls and the
			// rewired id go through it.
			controller.sourceJoystick = this;

			// Game hardware controller map for this device
			controller.gameHardwareMap = _map.ToGameHardwareControllerMap();
			controller.instanceName = instanceName;
			controller.productName = productName;
			controller.axisCount = axisCount;
			controller.buttonCount = buttonCount;
			// Null unless the map guid is empty.
			controller.unknownControllerHats = CreateUnknownControllerHats();

			controller.controllerTypeGuid = hardwareMapGuid;

			controller.controllerExtension = extension;
		}

		private void ClearValues() {
			for(int i = 0; i < axisCount; i++) {
				axisValues[i] = 0.0f;
			}
			for(int i = 0; i < buttonCount; i++) {
				buttonValues[i] = false;
			}
		}

		/// <summary>
		/// Two hats, the first on buttons 128 to 135 and the second on 136 to 143.
		/// </summary>
		private Rewired.UnknownControllerHat[] CreateUnknownControllerHats() {
			if(!_isUnknownController) return null;
			Rewired.UnknownControllerHat[] unknownControllerHats = new Rewired.UnknownControllerHat[2];

			for(int i = 0; i < 2; i++) {
				int[] hatButtons = new int[8];
				int firstHatButton = 128 + i * 8;
				hatButtons[0] = firstHatButton;
				hatButtons[1] = firstHatButton + 1;
				hatButtons[2] = firstHatButton + 2;
				hatButtons[3] = firstHatButton + 3;
				hatButtons[4] = firstHatButton + 4;
				hatButtons[5] = firstHatButton + 5;
				hatButtons[6] = firstHatButton + 6;
				hatButtons[7] = firstHatButton + 7;
				Rewired.UnknownControllerHat.HatButtons hb = new Rewired.UnknownControllerHat.HatButtons(hatButtons);
				unknownControllerHats[i] = new Rewired.UnknownControllerHat(hb);
			}
			return unknownControllerHats;

		}
		#endregion

		/// <summary>
		/// Sort order for the final list; an unassigned entry, with -1, would sort first.
		/// </summary>
		public static int CompareByInputManagerId(JoystickEntry x, JoystickEntry y) {
			if(x._inputManagerId < y._inputManagerId) return -1;
			if(x._inputManagerId > y._inputManagerId) return 1;
			return 0;
		}

		public static int CompareBySortKey(JoystickEntry x, JoystickEntry y) {
			if(x.sortKey < y.sortKey) return -1;
			if(x.sortKey > y.sortKey) return 1;
			return 0;
		}
	}

	/// <summary>
	/// Remembers every registered device across polls. Records are only replaced or pruned, never
	/// dropped when a device leaves, so a returning device can reclaim its ids.
	/// </summary>
	private class JoystickRegistry {

		private List<JoystickRecord> _records;

		public JoystickRegistry() {
			_records = new List<JoystickRecord>();
		}

		/// <summary>
		/// Updates the first record that matches by rewired id, or by instance guid with equal
		/// counts, and otherwise appends one. It then prunes every other record with the same
		/// rewired id or instance guid.
		/// </summary>
		public void Register(JoystickEntry j) {
			if(j == null) return;
			int count = _records.Count;
			for(int i = 0; i < count; i++) {
				var r = _records[i];
				if(!r.Matches(j, MatchMode.ByInstanceGuid)) continue;
				r.rewiredId = j.rewiredId;
				r.instanceGuid = j.joystickId;
				r.identityGuid = j.identityGuid;
				r.inputManagerId = j.inputManagerId;
				r.axisCount = j.hardwareAxisCount;
				r.buttonCount = j.hardwareButtonCount;
				r.hatCount = j.hardwareHatCount;
				PruneRecords(j.rewiredId, j.joystickId, i);
				return; // record already exists
			}

			// record doesn't exist
			_records.Add(new JoystickRecord() {
				rewiredId = j.rewiredId,
				instanceGuid = j.joystickId,
				identityGuid = j.identityGuid,
				inputManagerId = j.inputManagerId,
				axisCount = j.hardwareAxisCount,
				buttonCount = j.hardwareButtonCount,
				hatCount = j.hardwareHatCount
			});
			PruneRecords(j.rewiredId, j.joystickId, _records.Count - 1);
		}

		public bool Contains(JoystickEntry j, MatchMode matchMode) {
			int count = _records.Count;
			for(int i = 0; i < count; i++) {
				if(_records[i].Matches(j, matchMode)) return true;
			}
			return false;
		}

		/// <summary>
		/// Lazy: callers must finish enumerating before Register changes the list, as
		/// MatchRegisteredJoysticks does.
		/// </summary>
		public IEnumerable<JoystickRecord> FindMatches(JoystickEntry j, MatchMode matchMode) {
			int count = _records.Count;
			for(int i = 0; i < count; i++) {
				if(!_records[i].Matches(j, matchMode)) continue;
				yield return _records[i];
			}
		}

		private void PruneRecords(int rewiredId, System.Guid instanceGuid, int excludeIndex) {
			int count = _records.Count;
			// Walks backwards so removals do not shift records still to be visited; the kept
			// record at excludeIndex is never touched.
			for(int i = count - 1; i >= 0; i--) {
				if(i == excludeIndex) continue;
				if(_records[i].rewiredId != rewiredId && _records[i].instanceGuid != instanceGuid) continue;
				_records.RemoveAt(i);
			}
		}

		public class JoystickRecord {
			public int rewiredId;
			public System.Guid instanceGuid;
			public System.Guid identityGuid;
			public int inputManagerId;
			public int axisCount;
			public int buttonCount;
			public int hatCount;

			public bool Matches(JoystickEntry j, MatchMode matchMode) {
				// A record for the same rewired id matches in either mode; otherwise the element
				// counts must match before the mode's guid is compared.
				if(j.rewiredId == rewiredId) return true;
				if(axisCount != j.hardwareAxisCount) return false;
				if(buttonCount != j.hardwareButtonCount) return false;
				if(hatCount != j.hardwareHatCount) return false;
				if(matchMode == MatchMode.ByInstanceGuid) return instanceGuid == j.joystickId;
				if(matchMode == MatchMode.ByPersistentGuid) return identityGuid == j.identityGuid;
				throw new System.ArgumentOutOfRangeException("matchMode");
			}
		}

		public enum MatchMode {
			ByInstanceGuid = 0,
			ByPersistentGuid = 1,
		}
	}

}
