/// <summary>
/// Tracks joystick hot-plug on Linux through udev and keeps a locked list of connected device
/// objects. The constructor opens a udev context, starts a netlink monitor on the "input"
/// subsystem, scans the current devices once, and then starts a background thread. That thread
/// drains monitor events into a pending queue every poll interval. The consuming thread must call
/// TransferPendingEvents, which re-scans every device when any event arrived and raises
/// DevicesChanged on that same thread. Each scan rebuilds `devices` under a lock on that list,
/// reusing matching objects and disposing the rest.
/// </summary>
internal class DeviceMonitor : System.IDisposable {
	/// <summary>
	/// Sleep between monitor drains, so a hot-plug event can wait about 250 ms, plus the select
	/// wait, before it reaches pendingEvents.
	/// </summary>
	private const int PollIntervalMs = 250;
	/// <summary>
	/// udev property that IsJoystick tests first; only a positive integer value counts.
	/// </summary>
	private const string JoystickPropertyName = "ID_INPUT_JOYSTICK";
	private System.Threading.Thread monitorThread;
	private volatile bool shutdownRequested;
	private volatile nint contextHandle;
	private volatile int monitorFd;
	private volatile nint monitorHandle;
	/// <summary>
	/// Filled by the monitor thread and also used as its lock object; processingEvents is touched
	/// only in TransferPendingEvents, so the lock is held just for the copy.
	/// </summary>
	private volatile System.Collections.Generic.Queue<DeviceEventKey> pendingEvents;
	private volatile System.Collections.Generic.Queue<DeviceEventKey> processingEvents;
	/// <summary>
	/// Also the lock object for every reader and writer of the device list, which is why
	/// UpdateDevices refills it in place rather than replacing it.
	/// </summary>
	private volatile System.Collections.Generic.List<DeviceInfo> devices;
	/// <summary>
	/// Native buffers for select(), created in CreateMonitor and freed in ReleaseResources.
	/// </summary>
	private Rewired.Utils.Classes.Data.NativeBuffer readSet;
	private Rewired.Utils.Classes.Data.NativeBuffer selectTimeout;
	private bool disposed;
	public event System.Action DevicesChanged;
	public DeviceMonitor() {
		pendingEvents = new System.Collections.Generic.Queue<DeviceEventKey>();
		processingEvents = new System.Collections.Generic.Queue<DeviceEventKey>();
		devices = new System.Collections.Generic.List<DeviceInfo>();
		try {
			contextHandle = NativeBackendRouter.udev_new();
			// A zero context means no monitor, no scan and no thread: the lists stay empty and
			// RequestShutdown later returns at once.
			if (contextHandle == System.IntPtr.Zero) {
				return;
			}
		} catch (System.Exception ex) {
			throw ex;
		}
		// The monitor is enabled before the first scan, so a device that appears during the scan
		// still reaches the socket as an event and triggers a later refresh.
		CreateMonitor(contextHandle);
		EnumerateDevices(contextHandle);
		monitorThread = new System.Threading.Thread(new System.Threading.ThreadStart(MonitorThreadProc));
		monitorThread.Start();
		// Spins until the thread reports alive, so the constructor returns only after polling has
		// begun.
		do {
		} while (!monitorThread.IsAlive);
	}
	/// <summary>
	/// Event contents are discarded: any count of one or more causes a single re-scan, so three
	/// events from one plug-in give one RefreshDevices and one DevicesChanged.
	/// </summary>
	public void TransferPendingEvents() {
		System.Threading.Monitor.Enter(pendingEvents);
		try {
			while (pendingEvents.Count > 0) {
				processingEvents.Enqueue(pendingEvents.Dequeue());
			}
		} finally {
			System.Threading.Monitor.Exit(pendingEvents);
		}
		bool hadEvents = false;
		while (processingEvents.Count > 0) {
			processingEvents.Dequeue();
			hadEvents = true;
		}
		if (hadEvents) {
			RefreshDevices();
		}
	}
	/// <summary>
	/// Returns a copy of the array taken under the lock; later list changes don't alter it, though
	/// the elements are the same objects.
	/// </summary>
	public DeviceInfo[] GetDevices() {
		DeviceInfo[] result;
		System.Threading.Monitor.Enter(devices);
		try {
			result = devices.ToArray();
		} finally {
			System.Threading.Monitor.Exit(devices);
		}
		return result;
	}
	/// <summary>
	/// Builds a new list on each call holding only the JoystickDevice entries, in list order.
	/// </summary>
	public System.Collections.Generic.List<JoystickDevice> GetJoysticks() {
		System.Collections.Generic.List<JoystickDevice> result = new System.Collections.Generic.List<JoystickDevice>();
		System.Threading.Monitor.Enter(devices);
		try {
			for (int index = 0; index < devices.Count; index++) {
				if (!(devices[index] is JoystickDevice)) {
					continue;
				}
				result.Add(devices[index] as JoystickDevice);
			}
		} finally {
			System.Threading.Monitor.Exit(devices);
		}
		return result;
	}
	/// <summary>
	/// Subscribes to the "input" subsystem with any devtype; the fd read here is what the poll
	/// thread passes to select.
	/// </summary>
	private void CreateMonitor(nint context) {
		readSet = EvdevInterop.CreateFdSet();
		selectTimeout = new Rewired.Utils.Classes.Data.NativeBuffer(EvdevConstants.Timeval.Size);
		monitorHandle = NativeBackendRouter.udev_monitor_new_from_netlink(context, "udev");
		NativeBackendRouter.udev_monitor_filter_add_match_subsystem_devtype(monitorHandle, "input", null);
		NativeBackendRouter.udev_monitor_enable_receiving(monitorHandle);
		monitorFd = NativeBackendRouter.udev_monitor_get_fd(monitorHandle);
	}
	/// <summary>
	/// Scans input "event*" nodes and keeps those whose parent "input*" node passes IsJoystick and
	/// isn't ignored by JoystickQuirks. It builds a descriptor for each one and hands the list to
	/// UpdateDevices.
	/// </summary>
	private void EnumerateDevices(nint context) {
		JoystickQuirks.Initialize();
		nint enumerator = System.IntPtr.Zero;
		System.Collections.Generic.List<DeviceDescriptor> descriptors = new System.Collections.Generic.List<DeviceDescriptor>();
		try {
			enumerator = NativeBackendRouter.udev_enumerate_new(context);
			NativeBackendRouter.udev_enumerate_add_match_subsystem(enumerator, "input");
			NativeBackendRouter.udev_enumerate_add_match_sysname(enumerator, "event*");
			NativeBackendRouter.udev_enumerate_scan_devices(enumerator);
			nint entry = NativeBackendRouter.udev_enumerate_get_list_entry(enumerator);
			while (entry != System.IntPtr.Zero) {
				string sysPath = NativeBackendRouter.udev_list_entry_get_name(entry);
				nint device = NativeBackendRouter.udev_device_new_from_syspath(context, sysPath);
				if (device != System.IntPtr.Zero) {
					// The eventN node's parent holds the name, id and capabilities attributes read
					// below.
					nint inputDevice = NativeBackendRouter.udev_device_get_parent(device);
					if (inputDevice != System.IntPtr.Zero && NativeBackendRouter.udev_device_get_sysname(inputDevice).ToString().StartsWith("input") && IsJoystick(inputDevice)) {
						DeviceDescriptor descriptor = new DeviceDescriptor();
						// Any Bluetooth "link" ancestor marks the device as Bluetooth and later
						// supplies its address.
						nint bluetoothLink = NativeBackendRouter.FindDevice(device, "bluetooth", "link");
						descriptor.IsBluetoothDevice = bluetoothLink != System.IntPtr.Zero;
						descriptor.InputSysPath = NativeBackendRouter.udev_device_get_syspath(inputDevice);
						descriptor.HardwareName = Rewired.Utils.StringTools.SanitizeDeviceString(NativeBackendRouter.udev_device_get_sysattr_value(inputDevice, "name"));
						try {
							// Hex parse, for example "045e" gives 1118; on a parse failure the
							// exception is swallowed and the field is left unset.
							descriptor.VendorId = System.Convert.ToInt32(NativeBackendRouter.udev_device_get_sysattr_value(inputDevice, "id/vendor"), 16);
						} catch {
						}
						try {
							descriptor.ProductId = System.Convert.ToInt32(NativeBackendRouter.udev_device_get_sysattr_value(inputDevice, "id/product"), 16);
						} catch {
						}
						if (!JoystickQuirks.IsIgnored((ushort)descriptor.VendorId, (ushort)descriptor.ProductId)) {
							// The descriptor is added before its remaining fields are filled; it
							// is the same object, so those later assignments are still seen by
							// UpdateDevices.
							descriptors.Add(descriptor);
							descriptor.BusType = NativeBackendRouter.udev_device_get_sysattr_value(inputDevice, "id/bustype");
							descriptor.Version = NativeBackendRouter.udev_device_get_sysattr_value(inputDevice, "id/version");
							if (descriptor.IsBluetoothDevice) {
								descriptor.BluetoothAddress = NativeBackendRouter.udev_device_get_sysattr_value(bluetoothLink, "address");
								// Bluetooth devices use the input node's name as their hardware
								// identifier; USB devices use the USB "product" string, and others
								// fall back to the name.
								descriptor.HardwareIdentifier = descriptor.HardwareName;
							} else {
								nint usbDevice = NativeBackendRouter.FindDevice(device, "usb", "usb_device");
								if (usbDevice != System.IntPtr.Zero) {
									descriptor.Manufacturer = Rewired.Utils.StringTools.SanitizeDeviceString(NativeBackendRouter.udev_device_get_sysattr_value(usbDevice, "manufacturer"));
									descriptor.HardwareIdentifier = Rewired.Utils.StringTools.SanitizeDeviceString(NativeBackendRouter.udev_device_get_sysattr_value(usbDevice, "product"));
									descriptor.SerialNumber = Rewired.Utils.StringTools.SanitizeDeviceString(NativeBackendRouter.udev_device_get_sysattr_value(usbDevice, "serial"));
								} else {
									descriptor.HardwareIdentifier = descriptor.HardwareName;
								}
							}
							// Raw capability bitmask strings, copied without parsing.
							descriptor.Capabilities.Key = NativeBackendRouter.udev_device_get_sysattr_value(inputDevice, "capabilities/key");
							descriptor.Capabilities.Led = NativeBackendRouter.udev_device_get_sysattr_value(inputDevice, "capabilities/led");
							descriptor.Capabilities.Msc = NativeBackendRouter.udev_device_get_sysattr_value(inputDevice, "capabilities/msc");
							descriptor.Capabilities.Rel = NativeBackendRouter.udev_device_get_sysattr_value(inputDevice, "capabilities/rel");
							descriptor.Capabilities.Snd = NativeBackendRouter.udev_device_get_sysattr_value(inputDevice, "capabilities/snd");
							descriptor.Capabilities.Sw = NativeBackendRouter.udev_device_get_sysattr_value(inputDevice, "capabilities/sw");
							descriptor.Capabilities.Ff = NativeBackendRouter.udev_device_get_sysattr_value(inputDevice, "capabilities/ff");
							descriptor.Capabilities.Abs = NativeBackendRouter.udev_device_get_sysattr_value(inputDevice, "capabilities/abs");
							descriptor.Capabilities.Ev = NativeBackendRouter.udev_device_get_sysattr_value(inputDevice, "capabilities/ev");
							descriptor.SysPath = NativeBackendRouter.udev_device_get_syspath(device);
							descriptor.DevNode = NativeBackendRouter.udev_device_get_devnode(device);
							descriptor.Identifier = NativeBackendRouter.udev_device_get_devnode(device);
							descriptor.Suffix = NativeBackendRouter.udev_device_get_sysname(device);
							descriptor.SysNum = NativeBackendRouter.udev_device_get_sysnum(device);
							descriptor.DevType = NativeBackendRouter.udev_device_get_devtype(device);
							descriptor.IsInitialized = NativeBackendRouter.udev_device_get_is_initialized(device) == 1;
							// Runs after every field has been assigned.
							descriptor.InitializeIdentity();
						}
					}
					// Each device from new_from_syspath is released here whether or not it was
					// kept; the parent is not released separately.
					NativeBackendRouter.udev_device_unref(device);
				}
				entry = NativeBackendRouter.udev_list_entry_get_next(entry);
			}
		} catch {
		} finally {
			if (enumerator != System.IntPtr.Zero) {
				NativeBackendRouter.udev_enumerate_unref(enumerator);
			}
		}
		UpdateDevices(descriptors);
	}
	/// <summary>
	/// An existing entry that matches a descriptor is carried over; otherwise a new SupportedDevice
	/// is kept only if IsConnected is true. Old entries not carried over are disposed. For example,
	/// old [A,B] with descriptors matching A and a new C ends as [A,C], with B disposed.
	/// </summary>
	private void UpdateDevices(System.Collections.Generic.List<DeviceDescriptor> descriptors) {
		DeviceDescriptor descriptor = default;
		DeviceFilter existing = default;
		SupportedDevice created = default;
		int i = default;
		System.Collections.Generic.List<DeviceInfo> updated = new System.Collections.Generic.List<DeviceInfo>();
		System.Threading.Monitor.Enter(devices);
		try {
			for (int index = 0; index < descriptors.Count; index++) {
				descriptor = descriptors[index];
				if (descriptor == null) {
					continue;
				}
				existing = FindMatchingDevice(devices, descriptor);
				if (existing != null) {
					updated.Add(existing);
				} else {
					created = new SupportedDevice(descriptor);
					if (!created.IsConnected) {
						created.Dispose();
						continue;
					}
					updated.Add(created);
				}
			}
			for (i = 0; i < devices.Count; i++) {
				if (!updated.Contains(devices[i])) devices[i].Dispose();
			}
			devices.Clear();
			for (i = 0; i < updated.Count; i++) {
				devices.Add(updated[i]);
			}
		} finally {
			System.Threading.Monitor.Exit(devices);
		}
	}
	/// <summary>
	/// Runs on the thread that called TransferPendingEvents, so DevicesChanged handlers run there
	/// too.
	/// </summary>
	private void RefreshDevices() {
		EnumerateDevices(contextHandle);
		if (DevicesChanged != null) {
			DevicesChanged();
		}
	}
	/// <summary>
	/// Returns the first DeviceFilter whose Matches accepts the descriptor; entries that aren't
	/// DeviceFilter, nulls included, are skipped.
	/// </summary>
	private DeviceFilter FindMatchingDevice(System.Collections.Generic.List<DeviceInfo> deviceList, DeviceDescriptor descriptor) {
		if (deviceList == null) {
			return null;
		}
		if (descriptor == null) {
			return null;
		}
		for (int index = 0; index < deviceList.Count; index++) {
			DeviceFilter candidate = deviceList[index] as DeviceFilter;
			if (candidate == null) {
				continue;
			}
			if (candidate.Matches(descriptor)) {
				return candidate;
			}
		}
		return null;
	}
	/// <summary>
	/// Three tests in order: the udev property, any js0 to js31 child with a "dev" attribute, then
	/// a supported vendor and product pair; an id that fails to parse returns false.
	/// </summary>
	private static bool IsJoystick(nint deviceHandle) {
		if (HasJoystickProperty(deviceHandle)) {
			return true;
		}
		for (int index = 0; index < 32; index++) {
			string jsDevice = NativeBackendRouter.udev_device_get_sysattr_value(deviceHandle, "js" + index + "/dev");
			if (!string.IsNullOrEmpty(jsDevice)) {
				return true;
			}
		}
		try {
			ushort vendorId = (ushort)System.Convert.ToInt32(NativeBackendRouter.udev_device_get_sysattr_value(deviceHandle, "id/vendor"), 16);
			ushort productId = (ushort)System.Convert.ToInt32(NativeBackendRouter.udev_device_get_sysattr_value(deviceHandle, "id/product"), 16);
			if (SupportedDevice.IsSupportedDevice(vendorId, productId)) {
				return true;
			}
		} catch {
			return false;
		}
		return false;
	}
	/// <summary>
	/// For example "1" gives true, while "0" and non-numeric text give false.
	/// </summary>
	private static bool HasJoystickProperty(nint deviceHandle) {
		string value = NativeBackendRouter.udev_device_get_property_value(deviceHandle, JoystickPropertyName);
		if (string.IsNullOrEmpty(value)) {
			return false;
		}
		int number;
		if (!int.TryParse(value, out number)) {
			return false;
		}
		return number > 0;
	}
	/// <summary>
	/// The flag is checked once per pass, so stopping can take up to one drain plus one sleep.
	/// </summary>
	private void MonitorThreadProc() {
		while (!shutdownRequested) {
			PollMonitor(monitorFd, monitorHandle);
			System.Threading.Thread.Sleep(PollIntervalMs);
		}
	}
	/// <summary>
	/// Holds the pendingEvents lock for the whole drain, so TransferPendingEvents waits while
	/// events are being read.
	/// </summary>
	private void PollMonitor(int fd, nint monitor) {
		nint device = default;
		DeviceEventKey eventKey;
		System.Threading.Monitor.Enter(pendingEvents);
		try {
			EvdevInterop.FdZero(readSet);
			EvdevInterop.FdSet(fd, readSet);
			// select rewrites readSet to the ready descriptors, so the bit is set only once. Each
			// pass where the fd stays ready reads one device. A select error, a pass where the fd
			// isn't ready, or a null device ends the drain.
			while (EvdevInterop.Select(fd + 1, (nint)readSet, System.IntPtr.Zero, System.IntPtr.Zero, (nint)selectTimeout) >= 0) {
				if (!EvdevInterop.FdIsSet(fd, readSet)) {
					break;
				}
				device = NativeBackendRouter.udev_monitor_receive_device(monitor);
				if (device == System.IntPtr.Zero) {
					break;
				}
				// All four strings are read into the key before the device reference is released
				// below.
				eventKey = new DeviceEventKey(NativeBackendRouter.udev_device_get_devnode(device), NativeBackendRouter.udev_device_get_subsystem(device), NativeBackendRouter.udev_device_get_devtype(device), NativeBackendRouter.udev_device_get_action(device));
				pendingEvents.Enqueue(eventKey);
				NativeBackendRouter.udev_device_unref(device);
			}
		} finally {
			System.Threading.Monitor.Exit(pendingEvents);
		}
	}
	/// <summary>
	/// With waitForExit, spins until the thread has left its loop.
	/// </summary>
	private void RequestShutdown(bool waitForExit) {
		if (monitorThread == null) {
			return;
		}
		shutdownRequested = true;
		if (!waitForExit) {
			return;
		}
		while (monitorThread.IsAlive) {
		}
	}
	public void Dispose() {
		ReleaseResources(true);
		System.GC.SuppressFinalize(this);
	}
	~DeviceMonitor() {
		ReleaseResources(false);
	}
	/// <summary>
	/// The disposed flag makes repeat calls no-ops. Device objects are disposed only on the Dispose
	/// path, not from the finalizer. The thread is stopped before the monitor, the select buffers
	/// and the context it uses are released.
	/// </summary>
	protected virtual void ReleaseResources(bool disposing) {
		if (disposed) {
			return;
		}
		if (disposing) {
			for (int index = 0; index < devices.Count; index++) {
				if (devices[index] == null) {
					continue;
				}
				devices[index].Dispose();
			}
			devices.Clear();
		}
		RequestShutdown(true);
		if (monitorHandle != System.IntPtr.Zero) {
			NativeBackendRouter.udev_monitor_unref(monitorHandle);
		}
		if (readSet != null) readSet.Dispose();
		if (selectTimeout != null) selectTimeout.Dispose();
		if (contextHandle != System.IntPtr.Zero) {
			NativeBackendRouter.udev_unref(contextHandle);
		}
		disposed = true;
	}
}
