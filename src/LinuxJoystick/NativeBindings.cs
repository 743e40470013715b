/*
 * Declares three matching sets of P/Invoke entry points into libudev. The sets differ only in the
 * library file each one resolves, so the same calls can be made against libudev.so.1, libudev.so
 * or libudev.so.0. .NET binds each extern lazily at its first call, so a class whose library is
 * absent throws DllNotFoundException only when one of its methods runs, and an export the loaded
 * library lacks throws EntryPointNotFoundException at that method's first call. Callers hold raw
 * IntPtr handles: a context from udev_new feeds enumerators, devices, monitors, queues and the
 * hardware database, and each handle is released through the matching unref. The EntryPoint value,
 * not the C# method name, decides which libudev function runs.
 */
using System;
using System.Runtime.InteropServices;

// libudev by P/Invoke, one class a soname; NativeBackendRouter calls the one that loads. Strings
// go to libudev as UTF-8 (the default marshalling on Linux).
internal static class PrimaryNativeBinding {
    /// <summary>
    /// The runtime's native loader resolves this name on the first call into the class. If no file
    /// by this name loads, that call throws DllNotFoundException, and the class itself still
    /// initialises, so a caller can catch the exception and try another class.
    /// </summary>
    private const string Library = "libudev.so.1";

    /// <summary>
    /// Binds udev_ref, which returns the same context pointer with its reference count raised by
    /// one. Each call needs its own udev_unref, or the context is never freed.
    /// </summary>
    [DllImport(Library, EntryPoint = "udev_ref")]
    public static extern IntPtr AcquireHandle(IntPtr handle);
    /// <summary>
    /// Drops one reference to the context, which libudev frees when the count reaches zero. After
    /// the last unref, the pointer and any string read from it must not be used.
    /// </summary>
    [DllImport(Library, EntryPoint = "udev_unref")]
    public static extern void udev_unref(IntPtr handle);
    /// <summary>
    /// Returns a new context holding one reference, or IntPtr.Zero when libudev cannot create one.
    /// Callers must check for zero before passing the result to any other binding here, since every
    /// other call takes it as its first argument.
    /// </summary>
    [DllImport(Library, EntryPoint = "udev_new")]
    public static extern IntPtr udev_new();
    /// <summary>
    /// Binds udev_get_log_priority, which returns the context's syslog-style level, from 3 for
    /// errors up to 7 for debug. The next method sets that level on the same scale.
    /// </summary>
    [DllImport(Library, EntryPoint = "udev_get_log_priority")]
    public static extern int QueryStatus(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_set_log_priority")]
    public static extern void SetLogPriority(IntPtr handle, int priority);
    /// <summary>
    /// Returns the sysfs path recorded in the context. The next two bindings return the /dev path
    /// and the runtime directory path. The context owns these strings, and they stay valid only
    /// while it holds a reference.
    /// </summary>
    [DllImport(Library, EntryPoint = "udev_get_sys_path")]
    public static extern NativeUtf8String ReadFirstEntry(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_get_dev_path")]
    public static extern NativeUtf8String ReadNextEntry(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_get_run_path")]
    public static extern NativeUtf8String ReadCurrentEntry(IntPtr handle);
    /// <summary>
    /// Binds udev_device_get_udev, which returns the context a device was created from without
    /// adding a reference, so the result must not be passed to udev_unref.
    /// </summary>
    [DllImport(Library, EntryPoint = "udev_device_get_udev")]
    public static extern IntPtr GetParentHandle(IntPtr handle);
    /// <summary>
    /// Binds udev_set_userdata, which stores the second pointer on the context as an opaque value
    /// that libudev never dereferences. GetFileHandle below reads it back unchanged.
    /// </summary>
    [DllImport(Library, EntryPoint = "udev_set_userdata")]
    public static extern void LinkHandles(IntPtr handle, IntPtr other);
    /// <summary>
    /// Binds udev_enumerate_ref, which returns the same enumerator with one more reference.
    /// GetDeviceHandle below does the same for a device through udev_device_ref.
    /// </summary>
    [DllImport(Library, EntryPoint = "udev_enumerate_ref")]
    public static extern IntPtr GetEnumeratorHandle(IntPtr handle);
    /// <summary>
    /// Releases one enumerator reference. Freeing the enumerator also invalidates the list returned
    /// by udev_enumerate_get_list_entry and every name read from that list.
    /// </summary>
    [DllImport(Library, EntryPoint = "udev_enumerate_unref")]
    public static extern void udev_enumerate_unref(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_device_ref")]
    public static extern IntPtr GetDeviceHandle(IntPtr handle);
    /// <summary>
    /// Creates an enumerator with one reference, or IntPtr.Zero on failure. The required order is:
    /// add matches with the calls below, then call udev_enumerate_scan_devices, then walk
    /// udev_enumerate_get_list_entry.
    /// </summary>
    [DllImport(Library, EntryPoint = "udev_enumerate_new")]
    public static extern IntPtr udev_enumerate_new(IntPtr handle);
    /// <summary>
    /// Restricts the scan to a subsystem such as "input". Returns 0 on success or a negative errno
    /// value.
    /// </summary>
    [DllImport(Library, EntryPoint = "udev_enumerate_add_match_subsystem")]
    public static extern int udev_enumerate_add_match_subsystem(IntPtr handle, string name);
    /// <summary>
    /// Binds udev_enumerate_add_nomatch_subsystem, which excludes devices of the named subsystem
    /// from the scan rather than including them.
    /// </summary>
    [DllImport(Library, EntryPoint = "udev_enumerate_add_nomatch_subsystem")]
    public static extern int ClearAttribute(IntPtr handle, string name);
    /// <summary>
    /// Binds udev_device_set_sysattr_value, which writes the value into the device's sysfs
    /// attribute file. It returns a negative errno value when the write fails, for example when the
    /// process lacks permission.
    /// </summary>
    [DllImport(Library, EntryPoint = "udev_device_set_sysattr_value")]
    public static extern int SetAttributeValue(IntPtr handle, string name, string value);
    /// <summary>
    /// Binds udev_enumerate_add_match_sysattr, which keeps only devices whose sysfs attribute
    /// matches. A null value keeps every device that has the attribute, whatever its content.
    /// </summary>
    [DllImport(Library, EntryPoint = "udev_enumerate_add_match_sysattr")]
    public static extern int AddSubsystemMatch(IntPtr handle, string subsystem, string value);
    /// <summary>
    /// Binds udev_enumerate_add_match_property, which keeps devices whose udev property of that
    /// name has the given value.
    /// </summary>
    [DllImport(Library, EntryPoint = "udev_enumerate_add_match_property")]
    public static extern int AddPropertyMatch(IntPtr handle, string name, string value);
    /// <summary>
    /// Binds udev_device_has_tag, which returns 1 when the device carries the named tag and 0
    /// otherwise, not an attribute's numeric content.
    /// </summary>
    [DllImport(Library, EntryPoint = "udev_device_has_tag")]
    public static extern int ReadIntAttribute(IntPtr handle, string name);
    /// <summary>
    /// Binds udev_enumerate_add_match_parent, which limits the scan to the given device and the
    /// devices below it in sysfs. CompareMonitors further down binds the same entry point.
    /// </summary>
    [DllImport(Library, EntryPoint = "udev_enumerate_add_match_parent")]
    public static extern int CompareHandles(IntPtr handle, IntPtr other);
    /// <summary>
    /// Binds udev_device_get_devnum, which returns the device number of the device's node. A device
    /// without a node reports major and minor 0.
    /// </summary>
    [DllImport(Library, EntryPoint = "udev_device_get_devnum")]
    public static extern int GetDeviceNumber(IntPtr handle);
    /// <summary>
    /// Matches the kernel name against a shell-style pattern, so "event*" keeps event0, event12 and
    /// so on.
    /// </summary>
    [DllImport(Library, EntryPoint = "udev_enumerate_add_match_sysname")]
    public static extern int udev_enumerate_add_match_sysname(IntPtr handle, string name);
    /// <summary>
    /// Binds udev_enumerate_add_match_tag, which keeps only devices that carry the named tag.
    /// </summary>
    [DllImport(Library, EntryPoint = "udev_enumerate_add_match_tag")]
    public static extern int AddTag(IntPtr handle, string name);
    /// <summary>
    /// Walks sysfs and fills the enumerator's result list using every match added so far. Matches
    /// added after this call have no effect until the next scan. Returns 0 or a negative errno
    /// value.
    /// </summary>
    [DllImport(Library, EntryPoint = "udev_enumerate_scan_devices")]
    public static extern int udev_enumerate_scan_devices(IntPtr handle);
    /// <summary>
    /// Binds udev_device_get_seqnum, which returns the kernel event sequence number. That number is
    /// set only for devices received from a monitor, and is 0 for devices read from sysfs.
    /// </summary>
    [DllImport(Library, EntryPoint = "udev_device_get_seqnum")]
    public static extern int GetSeqNumber(IntPtr handle);
    /// <summary>
    /// Returns the first entry of the device's list of /dev symlinks. The next binding returns the
    /// first entry of its sysfs attribute names. Both lists are walked with
    /// udev_list_entry_get_next.
    /// </summary>
    [DllImport(Library, EntryPoint = "udev_device_get_devlinks_list_entry")]
    public static extern IntPtr GetRelatedHandle(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_device_get_sysattr_list_entry")]
    public static extern IntPtr GetSysHandle(IntPtr handle);
    /// <summary>
    /// Drops one device reference. Devices from udev_device_new_*, udev_monitor_receive_device and
    /// the ref call need this call, but parents from udev_device_get_parent do not.
    /// </summary>
    [DllImport(Library, EntryPoint = "udev_device_unref")]
    public static extern void udev_device_unref(IntPtr handle);
    /// <summary>
    /// Binds udev_device_new_from_environment, which builds a device from process environment
    /// variables such as DEVPATH. It returns IntPtr.Zero when the process was not started with that
    /// environment.
    /// </summary>
    [DllImport(Library, EntryPoint = "udev_device_new_from_environment")]
    public static extern IntPtr GetDevHandle(IntPtr handle);
    /// <summary>
    /// Creates a device from a full sysfs path, for example "/sys/class/input/event3". Returns
    /// IntPtr.Zero when the path does not name a device.
    /// </summary>
    [DllImport(Library, EntryPoint = "udev_device_new_from_syspath")]
    public static extern IntPtr udev_device_new_from_syspath(IntPtr handle, string name);
    /// <summary>
    /// Binds udev_device_new_from_devnum: the char selects the node type, 'c' for character or 'b'
    /// for block, and the last argument is the device number.
    /// </summary>
    [DllImport(Library, EntryPoint = "udev_device_new_from_devnum")]
    public static extern IntPtr CreateMonitorFilter(IntPtr handle, char mode, IntPtr data);
    /// <summary>
    /// Binds udev_device_new_from_subsystem_sysname. A call with "input" and "event3" opens that
    /// device without knowing its sysfs path.
    /// </summary>
    [DllImport(Library, EntryPoint = "udev_device_new_from_subsystem_sysname")]
    public static extern IntPtr CreateEnumerator(IntPtr handle, string subsystem, string value);
    /// <summary>
    /// Binds udev_enumerate_get_udev, which returns the enumerator's context without adding a
    /// reference.
    /// </summary>
    [DllImport(Library, EntryPoint = "udev_enumerate_get_udev")]
    public static extern IntPtr GetEnumerator(IntPtr handle);
    /// <summary>
    /// Returns the first entry of the scan result, or IntPtr.Zero when nothing matched or no scan
    /// ran. Each entry's name is a syspath that udev_device_new_from_syspath can open.
    /// </summary>
    [DllImport(Library, EntryPoint = "udev_enumerate_get_list_entry")]
    public static extern IntPtr udev_enumerate_get_list_entry(IntPtr handle);
    /// <summary>
    /// Returns the nearest parent device, or IntPtr.Zero at the top of the tree. The child owns the
    /// parent handle, so it is valid only while the child lives and must never be unreffed.
    /// </summary>
    [DllImport(Library, EntryPoint = "udev_device_get_parent")]
    public static extern IntPtr udev_device_get_parent(IntPtr handle);
    /// <summary>
    /// Binds udev_device_get_devpath, which returns the syspath without its "/sys" prefix, for
    /// example "/devices/virtual/input/input5/event3".
    /// </summary>
    [DllImport(Library, EntryPoint = "udev_device_get_devpath")]
    public static extern NativeUtf8String GetDeviceName(IntPtr handle);
    /// <summary>
    /// Returns the subsystem name, such as "input". The devtype binding below returns
    /// IntPtr.Zero-backed results for devices that have no type.
    /// </summary>
    [DllImport(Library, EntryPoint = "udev_device_get_subsystem")]
    public static extern NativeUtf8String udev_device_get_subsystem(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_device_get_devtype")]
    public static extern NativeUtf8String udev_device_get_devtype(IntPtr handle);
    /// <summary>
    /// For the syspath "/sys/devices/virtual/input/input5/event3", this binding returns the whole
    /// path, the sysname binding returns "event3", and the sysnum binding returns its trailing
    /// digits, "3".
    /// </summary>
    [DllImport(Library, EntryPoint = "udev_device_get_syspath")]
    public static extern NativeUtf8String udev_device_get_syspath(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_device_get_sysname")]
    public static extern NativeUtf8String udev_device_get_sysname(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_device_get_sysnum")]
    public static extern NativeUtf8String udev_device_get_sysnum(IntPtr handle);
    /// <summary>
    /// Returns the /dev node path, such as "/dev/input/event3", or null for devices without a node.
    /// The device owns the string.
    /// </summary>
    [DllImport(Library, EntryPoint = "udev_device_get_devnode")]
    public static extern NativeUtf8String udev_device_get_devnode(IntPtr handle);
    /// <summary>
    /// Returns 1 once udev has processed the device. Devices with neither a node nor a network
    /// interface always report 1.
    /// </summary>
    [DllImport(Library, EntryPoint = "udev_device_get_is_initialized")]
    public static extern int udev_device_get_is_initialized(IntPtr handle);
    /// <summary>
    /// Binds udev_device_get_current_tags_list_entry, the first entry of the device's current tag
    /// list. GetDeviceFromSys below returns the full tag list.
    /// </summary>
    [DllImport(Library, EntryPoint = "udev_device_get_current_tags_list_entry")]
    public static extern IntPtr GetDeviceParent(IntPtr handle);
    /// <summary>
    /// Binds udev_hwdb_new, which opens the hardware database for the context and returns
    /// IntPtr.Zero when none is available.
    /// </summary>
    [DllImport(Library, EntryPoint = "udev_hwdb_new")]
    public static extern IntPtr GetDeviceRoot(IntPtr handle);
    /// <summary>
    /// Binds udev_queue_get_udev, which returns the queue's context without adding a reference.
    /// </summary>
    [DllImport(Library, EntryPoint = "udev_queue_get_udev")]
    public static extern IntPtr GetSysParent(IntPtr handle);
    /// <summary>
    /// Looks up one udev property by name. For example, "ID_INPUT_JOYSTICK" reads "1" on devices
    /// udev classed as joysticks. The result is null when the property is absent.
    /// </summary>
    [DllImport(Library, EntryPoint = "udev_device_get_property_value")]
    public static extern NativeUtf8String udev_device_get_property_value(IntPtr handle, string name);
    /// <summary>
    /// Binds udev_list_entry_get_value, which returns the value half of a list entry. For property
    /// lists this is the property value, while udev_list_entry_get_name gives its key.
    /// </summary>
    [DllImport(Library, EntryPoint = "udev_list_entry_get_value")]
    public static extern NativeUtf8String GetPropertyValue(IntPtr handle);
    /// <summary>
    /// Returns the first entry of the device's property list, whose entries pair a key name with a
    /// value.
    /// </summary>
    [DllImport(Library, EntryPoint = "udev_device_get_properties_list_entry")]
    public static extern IntPtr GetDeviceList(IntPtr handle);
    /// <summary>
    /// Returns the event action, such as "add" or "remove", for devices received from a monitor,
    /// and null for devices read from sysfs.
    /// </summary>
    [DllImport(Library, EntryPoint = "udev_device_get_action")]
    public static extern NativeUtf8String udev_device_get_action(IntPtr handle);
    /// <summary>
    /// Reads a sysfs attribute by name and returns null when the device has no such attribute.
    /// </summary>
    [DllImport(Library, EntryPoint = "udev_device_get_sysattr_value")]
    public static extern NativeUtf8String udev_device_get_sysattr_value(IntPtr handle, string name);
    [DllImport(Library, EntryPoint = "udev_device_get_tags_list_entry")]
    public static extern IntPtr GetDeviceFromSys(IntPtr handle);
    /// <summary>
    /// Binds udev_monitor_ref, which adds a monitor reference. GetMonitorParent below returns the
    /// monitor's context without adding one.
    /// </summary>
    [DllImport(Library, EntryPoint = "udev_monitor_ref")]
    public static extern IntPtr GetWatchHandle(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_monitor_get_udev")]
    public static extern IntPtr GetMonitorParent(IntPtr handle);
    /// <summary>
    /// Binds udev_queue_get_udev_is_active, which returns 1 while the udev daemon is running and 0
    /// otherwise.
    /// </summary>
    [DllImport(Library, EntryPoint = "udev_queue_get_udev_is_active")]
    public static extern int GetNumericId(IntPtr handle);
    /// <summary>
    /// Returns the following entry, or IntPtr.Zero after the last one. Loops start from a
    /// *_list_entry call and stop on zero; entries stay valid only while their owner does.
    /// </summary>
    [DllImport(Library, EntryPoint = "udev_list_entry_get_next")]
    public static extern IntPtr udev_list_entry_get_next(IntPtr handle);
    /// <summary>
    /// Binds udev_device_new_from_device_id. The id takes forms such as "c13:64" for a character
    /// device number, "n3" for a network interface index, or "+input:event3" for subsystem and
    /// sysname.
    /// </summary>
    [DllImport(Library, EntryPoint = "udev_device_new_from_device_id")]
    public static extern IntPtr OpenDeviceByName(IntPtr handle, string name);
    /// <summary>
    /// Returns the name half of a list entry: a syspath in scan results, a key in property lists,
    /// or a tag name in tag lists.
    /// </summary>
    [DllImport(Library, EntryPoint = "udev_list_entry_get_name")]
    public static extern NativeUtf8String udev_list_entry_get_name(IntPtr handle);
    /// <summary>
    /// Binds udev_device_get_driver, which returns the bound driver's name, or null when no driver
    /// is bound.
    /// </summary>
    [DllImport(Library, EntryPoint = "udev_device_get_driver")]
    public static extern NativeUtf8String GetSeatValue(IntPtr handle);
    /// <summary>
    /// Binds udev_queue_new, which creates an event-queue handle for the context, or IntPtr.Zero on
    /// failure.
    /// </summary>
    [DllImport(Library, EntryPoint = "udev_queue_new")]
    public static extern IntPtr GetSeatHandle(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_monitor_unref")]
    public static extern void udev_monitor_unref(IntPtr handle);
    /// <summary>
    /// Binds udev_get_userdata, which returns whatever pointer udev_set_userdata last stored, or
    /// IntPtr.Zero if none was stored.
    /// </summary>
    [DllImport(Library, EntryPoint = "udev_get_userdata")]
    public static extern IntPtr GetFileHandle(IntPtr handle);
    /// <summary>
    /// Opens a netlink event source. "udev" delivers events after udev rules have run, and "kernel"
    /// delivers raw kernel events. Returns IntPtr.Zero on failure.
    /// </summary>
    [DllImport(Library, EntryPoint = "udev_monitor_new_from_netlink")]
    public static extern IntPtr udev_monitor_new_from_netlink(IntPtr handle, string name);
    /// <summary>
    /// Binds udev_list_entry_get_by_name, which searches from the given entry onward for an entry
    /// with that name and returns IntPtr.Zero if none matches.
    /// </summary>
    [DllImport(Library, EntryPoint = "udev_list_entry_get_by_name")]
    public static extern IntPtr CreateWatch(IntPtr handle, string name);
    /// <summary>
    /// Binds the monitor socket and applies the filters added so far, so the filter calls belong
    /// before this one. Returns 0 or a negative errno value.
    /// </summary>
    [DllImport(Library, EntryPoint = "udev_monitor_enable_receiving")]
    public static extern int udev_monitor_enable_receiving(IntPtr handle);
    /// <summary>
    /// Binds udev_monitor_set_receive_buffer_size. The int is the requested socket receive buffer
    /// size in bytes, and the return is 0 or a negative errno value.
    /// </summary>
    [DllImport(Library, EntryPoint = "udev_monitor_set_receive_buffer_size")]
    public static extern int SetWatchFlags(IntPtr handle, int flags);
    /// <summary>
    /// Returns the monitor's socket descriptor, which becomes readable when an event is pending and
    /// can be handed to poll or select.
    /// </summary>
    [DllImport(Library, EntryPoint = "udev_monitor_get_fd")]
    public static extern int udev_monitor_get_fd(IntPtr handle);
    /// <summary>
    /// Returns a new device holding one reference, which the caller must unref. The socket is
    /// non-blocking, so IntPtr.Zero means no event was pending or receiving failed.
    /// </summary>
    [DllImport(Library, EntryPoint = "udev_monitor_receive_device")]
    public static extern IntPtr udev_monitor_receive_device(IntPtr handle);
    /// <summary>
    /// Adds a subsystem filter to the monitor, such as "input". A null devtype accepts every type
    /// in that subsystem.
    /// </summary>
    [DllImport(Library, EntryPoint = "udev_monitor_filter_add_match_subsystem_devtype")]
    public static extern int udev_monitor_filter_add_match_subsystem_devtype(IntPtr handle, string subsystem, string value);
    /// <summary>
    /// Binds udev_monitor_filter_add_match_tag, which adds a tag filter to the monitor rather than
    /// removing one.
    /// </summary>
    [DllImport(Library, EntryPoint = "udev_monitor_filter_add_match_tag")]
    public static extern int RemoveFilterMatch(IntPtr handle, string name);
    /// <summary>
    /// Binds udev_monitor_filter_update, which applies newly added filters to a monitor that is
    /// already receiving. GetMonitorCount below binds udev_monitor_filter_remove, which clears
    /// them.
    /// </summary>
    [DllImport(Library, EntryPoint = "udev_monitor_filter_update")]
    public static extern int GetMonitorFd(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_monitor_filter_remove")]
    public static extern int GetMonitorCount(IntPtr handle);
    /// <summary>
    /// Binds udev_queue_get_queued_list_entry, the first entry of the queued-event list. The
    /// following bindings are udev_queue_unref and udev_queue_ref.
    /// </summary>
    [DllImport(Library, EntryPoint = "udev_queue_get_queued_list_entry")]
    public static extern IntPtr GetMonitorList(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_queue_unref")]
    public static extern void ClearMonitors(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_queue_ref")]
    public static extern IntPtr GetMonitorName(IntPtr handle);
    /// <summary>
    /// Binds udev_hwdb_ref, which adds a reference to a hardware database handle.
    /// </summary>
    [DllImport(Library, EntryPoint = "udev_hwdb_ref")]
    public static extern IntPtr GetMonitorPath(IntPtr handle);
    /// <summary>
    /// Binds udev_queue_get_queue_is_empty, which returns 1 when no events are waiting.
    /// </summary>
    [DllImport(Library, EntryPoint = "udev_queue_get_queue_is_empty")]
    public static extern int GetMonitorPriority(IntPtr handle);
    /// <summary>
    /// Binds udev_queue_get_fd, which returns a descriptor that signals queue changes, or a
    /// negative value on error.
    /// </summary>
    [DllImport(Library, EntryPoint = "udev_queue_get_fd")]
    public static extern int GetTagCount(IntPtr handle);
    /// <summary>
    /// Same entry point as CompareHandles, so calls through either name have the same effect.
    /// </summary>
    [DllImport(Library, EntryPoint = "udev_enumerate_add_match_parent")]
    public static extern int CompareMonitors(IntPtr handle, IntPtr other);
    /// <summary>
    /// Binds udev_queue_get_seqnum_sequence_is_finished. The two IntPtr arguments carry the first
    /// and last sequence numbers of the range to check.
    /// </summary>
    [DllImport(Library, EntryPoint = "udev_queue_get_seqnum_sequence_is_finished")]
    public static extern int SetMonitorBuffer(IntPtr handle, IntPtr first, IntPtr second);
    /// <summary>
    /// Binds udev_hwdb_unref, which drops one hardware database reference.
    /// </summary>
    [DllImport(Library, EntryPoint = "udev_hwdb_unref")]
    public static extern IntPtr GetMonitorBuffer(IntPtr handle);
    /// <summary>
    /// Same entry points as udev_monitor_unref and udev_enumerate_unref above, declared here to
    /// return an IntPtr.
    /// </summary>
    [DllImport(Library, EntryPoint = "udev_monitor_unref")]
    public static extern IntPtr GetSysDevice(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_enumerate_unref")]
    public static extern IntPtr GetSysDeviceName(IntPtr handle);
    /// <summary>
    /// Binds udev_util_encode_string. It writes the string into the buffer at the first pointer,
    /// whose byte length is the second argument, and escapes unsafe characters as \x plus two hex
    /// digits, so "a b" becomes "a\x20b". It returns non-zero when the result does not fit.
    /// </summary>
    [DllImport(Library, EntryPoint = "udev_util_encode_string")]
    public static extern int SendControl(string name, IntPtr first, IntPtr second);
}

/// <summary>
/// Repeats every declaration of the class above, method for method and with the same entry points,
/// against a different library name.
/// </summary>
internal static class SecondaryNativeBinding {
    /// <summary>
    /// Resolves the unversioned development name, which is usually a symlink to a versioned libudev
    /// and is often present only when development packages are installed.
    /// </summary>
    private const string Library = "libudev.so";

    [DllImport(Library, EntryPoint = "udev_ref")]
    public static extern IntPtr AcquireHandle(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_unref")]
    public static extern void udev_unref(IntPtr handle);
    /// <summary>
    /// A context created through this class should be used and released only through this class,
    /// because another class may load a different library file.
    /// </summary>
    [DllImport(Library, EntryPoint = "udev_new")]
    public static extern IntPtr udev_new();
    [DllImport(Library, EntryPoint = "udev_get_log_priority")]
    public static extern int QueryStatus(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_set_log_priority")]
    public static extern void SetLogPriority(IntPtr handle, int priority);
    [DllImport(Library, EntryPoint = "udev_get_sys_path")]
    public static extern NativeUtf8String ReadFirstEntry(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_get_dev_path")]
    public static extern NativeUtf8String ReadNextEntry(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_get_run_path")]
    public static extern NativeUtf8String ReadCurrentEntry(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_device_get_udev")]
    public static extern IntPtr GetParentHandle(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_set_userdata")]
    public static extern void LinkHandles(IntPtr handle, IntPtr other);
    [DllImport(Library, EntryPoint = "udev_enumerate_ref")]
    public static extern IntPtr GetEnumeratorHandle(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_enumerate_unref")]
    public static extern void udev_enumerate_unref(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_device_ref")]
    public static extern IntPtr GetDeviceHandle(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_enumerate_new")]
    public static extern IntPtr udev_enumerate_new(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_enumerate_add_match_subsystem")]
    public static extern int udev_enumerate_add_match_subsystem(IntPtr handle, string name);
    [DllImport(Library, EntryPoint = "udev_enumerate_add_nomatch_subsystem")]
    public static extern int ClearAttribute(IntPtr handle, string name);
    [DllImport(Library, EntryPoint = "udev_device_set_sysattr_value")]
    public static extern int SetAttributeValue(IntPtr handle, string name, string value);
    [DllImport(Library, EntryPoint = "udev_enumerate_add_match_sysattr")]
    public static extern int AddSubsystemMatch(IntPtr handle, string subsystem, string value);
    [DllImport(Library, EntryPoint = "udev_enumerate_add_match_property")]
    public static extern int AddPropertyMatch(IntPtr handle, string name, string value);
    [DllImport(Library, EntryPoint = "udev_device_has_tag")]
    public static extern int ReadIntAttribute(IntPtr handle, string name);
    [DllImport(Library, EntryPoint = "udev_enumerate_add_match_parent")]
    public static extern int CompareHandles(IntPtr handle, IntPtr other);
    [DllImport(Library, EntryPoint = "udev_device_get_devnum")]
    public static extern int GetDeviceNumber(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_enumerate_add_match_sysname")]
    public static extern int udev_enumerate_add_match_sysname(IntPtr handle, string name);
    [DllImport(Library, EntryPoint = "udev_enumerate_add_match_tag")]
    public static extern int AddTag(IntPtr handle, string name);
    /// <summary>
    /// Scanning follows the same order here as in the class above: add matches first, then scan,
    /// then walk udev_enumerate_get_list_entry.
    /// </summary>
    [DllImport(Library, EntryPoint = "udev_enumerate_scan_devices")]
    public static extern int udev_enumerate_scan_devices(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_device_get_seqnum")]
    public static extern int GetSeqNumber(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_device_get_devlinks_list_entry")]
    public static extern IntPtr GetRelatedHandle(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_device_get_sysattr_list_entry")]
    public static extern IntPtr GetSysHandle(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_device_unref")]
    public static extern void udev_device_unref(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_device_new_from_environment")]
    public static extern IntPtr GetDevHandle(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_device_new_from_syspath")]
    public static extern IntPtr udev_device_new_from_syspath(IntPtr handle, string name);
    [DllImport(Library, EntryPoint = "udev_device_new_from_devnum")]
    public static extern IntPtr CreateMonitorFilter(IntPtr handle, char mode, IntPtr data);
    [DllImport(Library, EntryPoint = "udev_device_new_from_subsystem_sysname")]
    public static extern IntPtr CreateEnumerator(IntPtr handle, string subsystem, string value);
    [DllImport(Library, EntryPoint = "udev_enumerate_get_udev")]
    public static extern IntPtr GetEnumerator(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_enumerate_get_list_entry")]
    public static extern IntPtr udev_enumerate_get_list_entry(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_device_get_parent")]
    public static extern IntPtr udev_device_get_parent(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_device_get_devpath")]
    public static extern NativeUtf8String GetDeviceName(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_device_get_subsystem")]
    public static extern NativeUtf8String udev_device_get_subsystem(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_device_get_devtype")]
    public static extern NativeUtf8String udev_device_get_devtype(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_device_get_syspath")]
    public static extern NativeUtf8String udev_device_get_syspath(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_device_get_sysname")]
    public static extern NativeUtf8String udev_device_get_sysname(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_device_get_sysnum")]
    public static extern NativeUtf8String udev_device_get_sysnum(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_device_get_devnode")]
    public static extern NativeUtf8String udev_device_get_devnode(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_device_get_is_initialized")]
    public static extern int udev_device_get_is_initialized(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_device_get_current_tags_list_entry")]
    public static extern IntPtr GetDeviceParent(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_hwdb_new")]
    public static extern IntPtr GetDeviceRoot(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_queue_get_udev")]
    public static extern IntPtr GetSysParent(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_device_get_property_value")]
    public static extern NativeUtf8String udev_device_get_property_value(IntPtr handle, string name);
    [DllImport(Library, EntryPoint = "udev_list_entry_get_value")]
    public static extern NativeUtf8String GetPropertyValue(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_device_get_properties_list_entry")]
    public static extern IntPtr GetDeviceList(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_device_get_action")]
    public static extern NativeUtf8String udev_device_get_action(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_device_get_sysattr_value")]
    public static extern NativeUtf8String udev_device_get_sysattr_value(IntPtr handle, string name);
    [DllImport(Library, EntryPoint = "udev_device_get_tags_list_entry")]
    public static extern IntPtr GetDeviceFromSys(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_monitor_ref")]
    public static extern IntPtr GetWatchHandle(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_monitor_get_udev")]
    public static extern IntPtr GetMonitorParent(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_queue_get_udev_is_active")]
    public static extern int GetNumericId(IntPtr handle);
    /// <summary>
    /// Ends a list walk by returning IntPtr.Zero, exactly as the udev_list_entry_get_next binding
    /// in the first class does.
    /// </summary>
    [DllImport(Library, EntryPoint = "udev_list_entry_get_next")]
    public static extern IntPtr udev_list_entry_get_next(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_device_new_from_device_id")]
    public static extern IntPtr OpenDeviceByName(IntPtr handle, string name);
    [DllImport(Library, EntryPoint = "udev_list_entry_get_name")]
    public static extern NativeUtf8String udev_list_entry_get_name(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_device_get_driver")]
    public static extern NativeUtf8String GetSeatValue(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_queue_new")]
    public static extern IntPtr GetSeatHandle(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_monitor_unref")]
    public static extern void udev_monitor_unref(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_get_userdata")]
    public static extern IntPtr GetFileHandle(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_monitor_new_from_netlink")]
    public static extern IntPtr udev_monitor_new_from_netlink(IntPtr handle, string name);
    [DllImport(Library, EntryPoint = "udev_list_entry_get_by_name")]
    public static extern IntPtr CreateWatch(IntPtr handle, string name);
    [DllImport(Library, EntryPoint = "udev_monitor_enable_receiving")]
    public static extern int udev_monitor_enable_receiving(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_monitor_set_receive_buffer_size")]
    public static extern int SetWatchFlags(IntPtr handle, int flags);
    [DllImport(Library, EntryPoint = "udev_monitor_get_fd")]
    public static extern int udev_monitor_get_fd(IntPtr handle);
    /// <summary>
    /// A device received here must be released with this class's udev_device_unref.
    /// </summary>
    [DllImport(Library, EntryPoint = "udev_monitor_receive_device")]
    public static extern IntPtr udev_monitor_receive_device(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_monitor_filter_add_match_subsystem_devtype")]
    public static extern int udev_monitor_filter_add_match_subsystem_devtype(IntPtr handle, string subsystem, string value);
    [DllImport(Library, EntryPoint = "udev_monitor_filter_add_match_tag")]
    public static extern int RemoveFilterMatch(IntPtr handle, string name);
    [DllImport(Library, EntryPoint = "udev_monitor_filter_update")]
    public static extern int GetMonitorFd(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_monitor_filter_remove")]
    public static extern int GetMonitorCount(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_queue_get_queued_list_entry")]
    public static extern IntPtr GetMonitorList(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_queue_unref")]
    public static extern void ClearMonitors(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_queue_ref")]
    public static extern IntPtr GetMonitorName(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_hwdb_ref")]
    public static extern IntPtr GetMonitorPath(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_queue_get_queue_is_empty")]
    public static extern int GetMonitorPriority(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_queue_get_fd")]
    public static extern int GetTagCount(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_enumerate_add_match_parent")]
    public static extern int CompareMonitors(IntPtr handle, IntPtr other);
    [DllImport(Library, EntryPoint = "udev_queue_get_seqnum_sequence_is_finished")]
    public static extern int SetMonitorBuffer(IntPtr handle, IntPtr first, IntPtr second);
    [DllImport(Library, EntryPoint = "udev_hwdb_unref")]
    public static extern IntPtr GetMonitorBuffer(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_monitor_unref")]
    public static extern IntPtr GetSysDevice(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_enumerate_unref")]
    public static extern IntPtr GetSysDeviceName(IntPtr handle);
    /// <summary>
    /// The encoding buffer and its length follow the same contract as in the first class.
    /// </summary>
    [DllImport(Library, EntryPoint = "udev_util_encode_string")]
    public static extern int SendControl(string name, IntPtr first, IntPtr second);
}

/// <summary>
/// Repeats the same declarations again against a third library name.
/// </summary>
internal static class TertiaryNativeBinding {
    /// <summary>
    /// Resolves the older soname. On systems that have only libudev.so.1, the first call into this
    /// class throws DllNotFoundException.
    /// </summary>
    private const string Library = "libudev.so.0";

    [DllImport(Library, EntryPoint = "udev_ref")]
    public static extern IntPtr AcquireHandle(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_unref")]
    public static extern void udev_unref(IntPtr handle);
    /// <summary>
    /// Returns IntPtr.Zero on failure, as with the other classes, and callers must check for it.
    /// </summary>
    [DllImport(Library, EntryPoint = "udev_new")]
    public static extern IntPtr udev_new();
    [DllImport(Library, EntryPoint = "udev_get_log_priority")]
    public static extern int QueryStatus(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_set_log_priority")]
    public static extern void SetLogPriority(IntPtr handle, int priority);
    [DllImport(Library, EntryPoint = "udev_get_sys_path")]
    public static extern NativeUtf8String ReadFirstEntry(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_get_dev_path")]
    public static extern NativeUtf8String ReadNextEntry(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_get_run_path")]
    public static extern NativeUtf8String ReadCurrentEntry(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_device_get_udev")]
    public static extern IntPtr GetParentHandle(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_set_userdata")]
    public static extern void LinkHandles(IntPtr handle, IntPtr other);
    [DllImport(Library, EntryPoint = "udev_enumerate_ref")]
    public static extern IntPtr GetEnumeratorHandle(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_enumerate_unref")]
    public static extern void udev_enumerate_unref(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_device_ref")]
    public static extern IntPtr GetDeviceHandle(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_enumerate_new")]
    public static extern IntPtr udev_enumerate_new(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_enumerate_add_match_subsystem")]
    public static extern int udev_enumerate_add_match_subsystem(IntPtr handle, string name);
    [DllImport(Library, EntryPoint = "udev_enumerate_add_nomatch_subsystem")]
    public static extern int ClearAttribute(IntPtr handle, string name);
    [DllImport(Library, EntryPoint = "udev_device_set_sysattr_value")]
    public static extern int SetAttributeValue(IntPtr handle, string name, string value);
    [DllImport(Library, EntryPoint = "udev_enumerate_add_match_sysattr")]
    public static extern int AddSubsystemMatch(IntPtr handle, string subsystem, string value);
    [DllImport(Library, EntryPoint = "udev_enumerate_add_match_property")]
    public static extern int AddPropertyMatch(IntPtr handle, string name, string value);
    [DllImport(Library, EntryPoint = "udev_device_has_tag")]
    public static extern int ReadIntAttribute(IntPtr handle, string name);
    [DllImport(Library, EntryPoint = "udev_enumerate_add_match_parent")]
    public static extern int CompareHandles(IntPtr handle, IntPtr other);
    [DllImport(Library, EntryPoint = "udev_device_get_devnum")]
    public static extern int GetDeviceNumber(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_enumerate_add_match_sysname")]
    public static extern int udev_enumerate_add_match_sysname(IntPtr handle, string name);
    [DllImport(Library, EntryPoint = "udev_enumerate_add_match_tag")]
    public static extern int AddTag(IntPtr handle, string name);
    /// <summary>
    /// Scan results from this class are read through its own udev_enumerate_get_list_entry.
    /// </summary>
    [DllImport(Library, EntryPoint = "udev_enumerate_scan_devices")]
    public static extern int udev_enumerate_scan_devices(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_device_get_seqnum")]
    public static extern int GetSeqNumber(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_device_get_devlinks_list_entry")]
    public static extern IntPtr GetRelatedHandle(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_device_get_sysattr_list_entry")]
    public static extern IntPtr GetSysHandle(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_device_unref")]
    public static extern void udev_device_unref(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_device_new_from_environment")]
    public static extern IntPtr GetDevHandle(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_device_new_from_syspath")]
    public static extern IntPtr udev_device_new_from_syspath(IntPtr handle, string name);
    [DllImport(Library, EntryPoint = "udev_device_new_from_devnum")]
    public static extern IntPtr CreateMonitorFilter(IntPtr handle, char mode, IntPtr data);
    [DllImport(Library, EntryPoint = "udev_device_new_from_subsystem_sysname")]
    public static extern IntPtr CreateEnumerator(IntPtr handle, string subsystem, string value);
    [DllImport(Library, EntryPoint = "udev_enumerate_get_udev")]
    public static extern IntPtr GetEnumerator(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_enumerate_get_list_entry")]
    public static extern IntPtr udev_enumerate_get_list_entry(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_device_get_parent")]
    public static extern IntPtr udev_device_get_parent(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_device_get_devpath")]
    public static extern NativeUtf8String GetDeviceName(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_device_get_subsystem")]
    public static extern NativeUtf8String udev_device_get_subsystem(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_device_get_devtype")]
    public static extern NativeUtf8String udev_device_get_devtype(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_device_get_syspath")]
    public static extern NativeUtf8String udev_device_get_syspath(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_device_get_sysname")]
    public static extern NativeUtf8String udev_device_get_sysname(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_device_get_sysnum")]
    public static extern NativeUtf8String udev_device_get_sysnum(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_device_get_devnode")]
    public static extern NativeUtf8String udev_device_get_devnode(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_device_get_is_initialized")]
    public static extern int udev_device_get_is_initialized(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_device_get_current_tags_list_entry")]
    public static extern IntPtr GetDeviceParent(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_hwdb_new")]
    public static extern IntPtr GetDeviceRoot(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_queue_get_udev")]
    public static extern IntPtr GetSysParent(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_device_get_property_value")]
    public static extern NativeUtf8String udev_device_get_property_value(IntPtr handle, string name);
    [DllImport(Library, EntryPoint = "udev_list_entry_get_value")]
    public static extern NativeUtf8String GetPropertyValue(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_device_get_properties_list_entry")]
    public static extern IntPtr GetDeviceList(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_device_get_action")]
    public static extern NativeUtf8String udev_device_get_action(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_device_get_sysattr_value")]
    public static extern NativeUtf8String udev_device_get_sysattr_value(IntPtr handle, string name);
    [DllImport(Library, EntryPoint = "udev_device_get_tags_list_entry")]
    public static extern IntPtr GetDeviceFromSys(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_monitor_ref")]
    public static extern IntPtr GetWatchHandle(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_monitor_get_udev")]
    public static extern IntPtr GetMonitorParent(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_queue_get_udev_is_active")]
    public static extern int GetNumericId(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_list_entry_get_next")]
    public static extern IntPtr udev_list_entry_get_next(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_device_new_from_device_id")]
    public static extern IntPtr OpenDeviceByName(IntPtr handle, string name);
    [DllImport(Library, EntryPoint = "udev_list_entry_get_name")]
    public static extern NativeUtf8String udev_list_entry_get_name(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_device_get_driver")]
    public static extern NativeUtf8String GetSeatValue(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_queue_new")]
    public static extern IntPtr GetSeatHandle(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_monitor_unref")]
    public static extern void udev_monitor_unref(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_get_userdata")]
    public static extern IntPtr GetFileHandle(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_monitor_new_from_netlink")]
    public static extern IntPtr udev_monitor_new_from_netlink(IntPtr handle, string name);
    [DllImport(Library, EntryPoint = "udev_list_entry_get_by_name")]
    public static extern IntPtr CreateWatch(IntPtr handle, string name);
    [DllImport(Library, EntryPoint = "udev_monitor_enable_receiving")]
    public static extern int udev_monitor_enable_receiving(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_monitor_set_receive_buffer_size")]
    public static extern int SetWatchFlags(IntPtr handle, int flags);
    [DllImport(Library, EntryPoint = "udev_monitor_get_fd")]
    public static extern int udev_monitor_get_fd(IntPtr handle);
    /// <summary>
    /// Returns a referenced device or IntPtr.Zero, with the same non-blocking behaviour as the
    /// first class.
    /// </summary>
    [DllImport(Library, EntryPoint = "udev_monitor_receive_device")]
    public static extern IntPtr udev_monitor_receive_device(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_monitor_filter_add_match_subsystem_devtype")]
    public static extern int udev_monitor_filter_add_match_subsystem_devtype(IntPtr handle, string subsystem, string value);
    [DllImport(Library, EntryPoint = "udev_monitor_filter_add_match_tag")]
    public static extern int RemoveFilterMatch(IntPtr handle, string name);
    [DllImport(Library, EntryPoint = "udev_monitor_filter_update")]
    public static extern int GetMonitorFd(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_monitor_filter_remove")]
    public static extern int GetMonitorCount(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_queue_get_queued_list_entry")]
    public static extern IntPtr GetMonitorList(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_queue_unref")]
    public static extern void ClearMonitors(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_queue_ref")]
    public static extern IntPtr GetMonitorName(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_hwdb_ref")]
    public static extern IntPtr GetMonitorPath(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_queue_get_queue_is_empty")]
    public static extern int GetMonitorPriority(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_queue_get_fd")]
    public static extern int GetTagCount(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_enumerate_add_match_parent")]
    public static extern int CompareMonitors(IntPtr handle, IntPtr other);
    [DllImport(Library, EntryPoint = "udev_queue_get_seqnum_sequence_is_finished")]
    public static extern int SetMonitorBuffer(IntPtr handle, IntPtr first, IntPtr second);
    [DllImport(Library, EntryPoint = "udev_hwdb_unref")]
    public static extern IntPtr GetMonitorBuffer(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_monitor_unref")]
    public static extern IntPtr GetSysDevice(IntPtr handle);
    [DllImport(Library, EntryPoint = "udev_enumerate_unref")]
    public static extern IntPtr GetSysDeviceName(IntPtr handle);
    /// <summary>
    /// Last binding of the class, with the same buffer contract as in the first class.
    /// </summary>
    [DllImport(Library, EntryPoint = "udev_util_encode_string")]
    public static extern int SendControl(string name, IntPtr first, IntPtr second);
}
