/*
 * Picks one of three libudev bindings when the type is first used, then forwards each udev call to
 * that binding through a switch on the stored choice. The static constructor probes the bindings
 * in the order Primary, Secondary, Tertiary by creating and releasing a udev context, and keeps
 * the first whose calls do not throw; if all three throw it logs that libudev is missing and the
 * choice stays Unresolved. From then on each wrapper skips the native call and returns a fixed
 * fallback: IntPtr.Zero for handles, -1 for ints, default(NativeUtf8String) for strings, nothing
 * for void calls. FindDevice is the one method with logic of its own, walking a device's ancestors
 * through the router's own wrappers.
 */
using System;

internal static class NativeBackendRouter {
    /// <summary>
    /// A const, so it can appear as an attribute argument; it holds CharSet.Unicode.
    /// </summary>
    public const System.Runtime.InteropServices.CharSet NativeCharSet = System.Runtime.InteropServices.CharSet.Unicode;

    /// <summary>
    /// Unresolved is the first member, so it is also the enum's default value. The probe order is
    /// Primary, Secondary, Tertiary whatever the declaration order, and only names are compared
    /// below, never numeric values.
    /// </summary>
    private enum BackendKind { Unresolved, Primary, Tertiary, Secondary };
    /// <summary>
    /// Written only by the static constructor and static readonly, so the choice is fixed for the
    /// life of the process; every wrapper below switches on it.
    /// </summary>
    private static readonly BackendKind libUdevType;

    /// <summary>
    /// The runtime runs this once, before the first use of any member, so the probe happens on the
    /// first udev call and all threads then see the same choice.
    /// </summary>
    static NativeBackendRouter() {

        libUdevType = BackendKind.Unresolved;

        // Creating and releasing a context makes the binding's native library load; any exception,
        // such as a missing library or entry point, falls into the empty catch and the next
        // binding is tried. A zero handle raises nothing, so it still selects this binding.
        try {
            IntPtr udev = PrimaryNativeBinding.udev_new();
            if (udev != IntPtr.Zero) {
                PrimaryNativeBinding.udev_unref(udev);
            }
            // Set only after both calls returned; the early return keeps later probes from
            // overwriting the choice.
            libUdevType = BackendKind.Primary;
            return;
        } catch { }

        // Reached only when the Primary probe threw; the same test against the second binding.
        try {
            IntPtr udev = SecondaryNativeBinding.udev_new();
            if (udev != IntPtr.Zero) {
                SecondaryNativeBinding.udev_unref(udev);
            }
            libUdevType = BackendKind.Secondary;
            return;
        } catch { }

        // Last candidate; if it throws too, the field keeps the Unresolved value set above.
        try {
            IntPtr udev = TertiaryNativeBinding.udev_new();
            if (udev != IntPtr.Zero) {
                TertiaryNativeBinding.udev_unref(udev);
            }
            libUdevType = BackendKind.Tertiary;
            return;
        } catch { }

        // True only when all three probes threw, since each success returns early. This is the one
        // log message; later calls fail quietly through the fallbacks.
        if (libUdevType == BackendKind.Unresolved) {
            Rewired.Logger.Log("Libudev was not found! " +
                "This is a required dependency.");
        }
    }

    /// <summary>
    /// AcquireHandle and every wrapper after it share one shape: a switch on the stored binding,
    /// with the line after the switch reached only when libUdevType is Unresolved. Here that line
    /// gives IntPtr.Zero, which callers meet as an ordinary empty handle.
    /// </summary>
    public static IntPtr AcquireHandle(IntPtr handle) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.AcquireHandle(handle);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.AcquireHandle(handle);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.AcquireHandle(handle);
        }
        return IntPtr.Zero;
    }

    /// <summary>
    /// Void wrappers have no fallback: with no binding the release is skipped and no native call is
    /// made, whatever handle is passed.
    /// </summary>
    public static void udev_unref(IntPtr handle) {
        switch (libUdevType) {
            case BackendKind.Primary:
                PrimaryNativeBinding.udev_unref(handle);
                return;
            case BackendKind.Secondary:
                SecondaryNativeBinding.udev_unref(handle);
                return;
            case BackendKind.Tertiary:
                TertiaryNativeBinding.udev_unref(handle);
                return;
        }
    }

    /// <summary>
    /// The context the constructor created during its probe was already released, so each handle
    /// returned here is a new context for the caller to pair with udev_unref.
    /// </summary>
    public static IntPtr udev_new() {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.udev_new();
            case BackendKind.Secondary:
                return SecondaryNativeBinding.udev_new();
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.udev_new();
        }
        return IntPtr.Zero;
    }

    /// <summary>
    /// Int wrappers fall back to -1; a caller that only tests for zero or for a positive value will
    /// not notice that no library was found.
    /// </summary>
    public static int QueryStatus(IntPtr handle) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.QueryStatus(handle);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.QueryStatus(handle);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.QueryStatus(handle);
        }
        return -1;
    }

    /// <summary>
    /// The priority is forwarded unchanged; with no binding the call does nothing.
    /// </summary>
    public static void SetLogPriority(IntPtr handle, int priority) {
        switch (libUdevType) {
            case BackendKind.Primary:
                PrimaryNativeBinding.SetLogPriority(handle, priority);
                return;
            case BackendKind.Secondary:
                SecondaryNativeBinding.SetLogPriority(handle, priority);
                return;
            case BackendKind.Tertiary:
                TertiaryNativeBinding.SetLogPriority(handle, priority);
                return;
        }
    }

    /// <summary>
    /// Returns NativeUtf8String, like ReadNextEntry and ReadCurrentEntry below; with no binding
    /// each gives default(NativeUtf8String) without touching native code.
    /// </summary>
    public static NativeUtf8String ReadFirstEntry(IntPtr handle) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.ReadFirstEntry(handle);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.ReadFirstEntry(handle);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.ReadFirstEntry(handle);
        }
        return default(NativeUtf8String);
    }

    /// <summary>
    /// Forwards the same handle type as ReadFirstEntry; default(NativeUtf8String) when no binding
    /// was found.
    /// </summary>
    public static NativeUtf8String ReadNextEntry(IntPtr handle) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.ReadNextEntry(handle);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.ReadNextEntry(handle);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.ReadNextEntry(handle);
        }
        return default(NativeUtf8String);
    }

    /// <summary>
    /// Same fallback as the two Read methods above.
    /// </summary>
    public static NativeUtf8String ReadCurrentEntry(IntPtr handle) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.ReadCurrentEntry(handle);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.ReadCurrentEntry(handle);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.ReadCurrentEntry(handle);
        }
        return default(NativeUtf8String);
    }

    /// <summary>
    /// Separate from udev_device_get_parent further down; FindDeviceCore walks with that one, not
    /// this.
    /// </summary>
    public static IntPtr GetParentHandle(IntPtr handle) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.GetParentHandle(handle);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.GetParentHandle(handle);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.GetParentHandle(handle);
        }
        return IntPtr.Zero;
    }

    /// <summary>
    /// Both handles are forwarded in the order given; nothing happens without a binding.
    /// </summary>
    public static void LinkHandles(IntPtr handle, IntPtr other) {
        switch (libUdevType) {
            case BackendKind.Primary:
                PrimaryNativeBinding.LinkHandles(handle, other);
                return;
            case BackendKind.Secondary:
                SecondaryNativeBinding.LinkHandles(handle, other);
                return;
            case BackendKind.Tertiary:
                TertiaryNativeBinding.LinkHandles(handle, other);
                return;
        }
    }

    /// <summary>
    /// IntPtr.Zero when no binding was found, the same value as an empty handle from the binding.
    /// </summary>
    public static IntPtr GetEnumeratorHandle(IntPtr handle) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.GetEnumeratorHandle(handle);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.GetEnumeratorHandle(handle);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.GetEnumeratorHandle(handle);
        }
        return IntPtr.Zero;
    }

    /// <summary>
    /// In libudev the enumerator is released last, after its list has been read; the entries and
    /// names from udev_enumerate_get_list_entry belong to it.
    /// </summary>
    public static void udev_enumerate_unref(IntPtr handle) {
        switch (libUdevType) {
            case BackendKind.Primary:
                PrimaryNativeBinding.udev_enumerate_unref(handle);
                return;
            case BackendKind.Secondary:
                SecondaryNativeBinding.udev_enumerate_unref(handle);
                return;
            case BackendKind.Tertiary:
                TertiaryNativeBinding.udev_enumerate_unref(handle);
                return;
        }
    }

    /// <summary>
    /// Zero on no binding, like every handle-returning wrapper here.
    /// </summary>
    public static IntPtr GetDeviceHandle(IntPtr handle) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.GetDeviceHandle(handle);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.GetDeviceHandle(handle);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.GetDeviceHandle(handle);
        }
        return IntPtr.Zero;
    }

    /// <summary>
    /// libudev builds an enumerator with udev_enumerate_new, narrows it with add_match calls, fills
    /// it with udev_enumerate_scan_devices, reads it through udev_enumerate_get_list_entry and
    /// frees it with udev_enumerate_unref; these wrappers forward each step unchanged, so the
    /// caller keeps that order.
    /// </summary>
    public static IntPtr udev_enumerate_new(IntPtr handle) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.udev_enumerate_new(handle);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.udev_enumerate_new(handle);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.udev_enumerate_new(handle);
        }
        return IntPtr.Zero;
    }

    /// <summary>
    /// In libudev a match only affects a scan if it is added before udev_enumerate_scan_devices; -1
    /// without a binding.
    /// </summary>
    public static int udev_enumerate_add_match_subsystem(IntPtr handle, string name) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.udev_enumerate_add_match_subsystem(handle, name);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.udev_enumerate_add_match_subsystem(handle, name);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.udev_enumerate_add_match_subsystem(handle, name);
        }
        return -1;
    }

    /// <summary>
    /// name is forwarded unchanged; -1 when no binding was found.
    /// </summary>
    public static int ClearAttribute(IntPtr handle, string name) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.ClearAttribute(handle, name);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.ClearAttribute(handle, name);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.ClearAttribute(handle, name);
        }
        return -1;
    }

    /// <summary>
    /// name and value are forwarded in that order; -1 without a binding.
    /// </summary>
    public static int SetAttributeValue(IntPtr handle, string name, string value) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.SetAttributeValue(handle, name, value);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.SetAttributeValue(handle, name, value);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.SetAttributeValue(handle, name, value);
        }
        return -1;
    }

    /// <summary>
    /// Takes subsystem and value like udev_enumerate_add_match_subsystem plus a second string; both
    /// are forwarded unchanged.
    /// </summary>
    public static int AddSubsystemMatch(IntPtr handle, string subsystem, string value) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.AddSubsystemMatch(handle, subsystem, value);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.AddSubsystemMatch(handle, subsystem, value);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.AddSubsystemMatch(handle, subsystem, value);
        }
        return -1;
    }

    /// <summary>
    /// name and value are forwarded as given; the fallback is -1.
    /// </summary>
    public static int AddPropertyMatch(IntPtr handle, string name, string value) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.AddPropertyMatch(handle, name, value);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.AddPropertyMatch(handle, name, value);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.AddPropertyMatch(handle, name, value);
        }
        return -1;
    }

    /// <summary>
    /// -1 is also a plausible attribute value, so the fallback cannot be told apart from a real
    /// reading by the result alone.
    /// </summary>
    public static int ReadIntAttribute(IntPtr handle, string name) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.ReadIntAttribute(handle, name);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.ReadIntAttribute(handle, name);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.ReadIntAttribute(handle, name);
        }
        return -1;
    }

    /// <summary>
    /// Forwards both handles in order; -1 without a binding, which a caller reading the result as
    /// an ordering would take as "less than".
    /// </summary>
    public static int CompareHandles(IntPtr handle, IntPtr other) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.CompareHandles(handle, other);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.CompareHandles(handle, other);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.CompareHandles(handle, other);
        }
        return -1;
    }

    /// <summary>
    /// -1 when no binding was found.
    /// </summary>
    public static int GetDeviceNumber(IntPtr handle) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.GetDeviceNumber(handle);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.GetDeviceNumber(handle);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.GetDeviceNumber(handle);
        }
        return -1;
    }

    /// <summary>
    /// Another enumerator match, so in libudev it too must come before the scan.
    /// </summary>
    public static int udev_enumerate_add_match_sysname(IntPtr handle, string name) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.udev_enumerate_add_match_sysname(handle, name);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.udev_enumerate_add_match_sysname(handle, name);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.udev_enumerate_add_match_sysname(handle, name);
        }
        return -1;
    }

    /// <summary>
    /// Forwards the name unchanged; -1 without a binding.
    /// </summary>
    public static int AddTag(IntPtr handle, string name) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.AddTag(handle, name);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.AddTag(handle, name);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.AddTag(handle, name);
        }
        return -1;
    }

    /// <summary>
    /// libudev reports failure here as a negative number, so a test for a result below zero covers
    /// both its errors and the -1 fallback.
    /// </summary>
    public static int udev_enumerate_scan_devices(IntPtr handle) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.udev_enumerate_scan_devices(handle);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.udev_enumerate_scan_devices(handle);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.udev_enumerate_scan_devices(handle);
        }
        return -1;
    }

    /// <summary>
    /// -1 when no binding was found.
    /// </summary>
    public static int GetSeqNumber(IntPtr handle) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.GetSeqNumber(handle);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.GetSeqNumber(handle);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.GetSeqNumber(handle);
        }
        return -1;
    }

    /// <summary>
    /// Handle result; zero without a binding.
    /// </summary>
    public static IntPtr GetRelatedHandle(IntPtr handle) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.GetRelatedHandle(handle);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.GetRelatedHandle(handle);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.GetRelatedHandle(handle);
        }
        return IntPtr.Zero;
    }

    /// <summary>
    /// Handle result; zero without a binding.
    /// </summary>
    public static IntPtr GetSysHandle(IntPtr handle) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.GetSysHandle(handle);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.GetSysHandle(handle);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.GetSysHandle(handle);
        }
        return IntPtr.Zero;
    }

    /// <summary>
    /// Releases a device handle such as one from udev_device_new_from_syspath or
    /// udev_monitor_receive_device; skipped without a binding.
    /// </summary>
    public static void udev_device_unref(IntPtr handle) {
        switch (libUdevType) {
            case BackendKind.Primary:
                PrimaryNativeBinding.udev_device_unref(handle);
                return;
            case BackendKind.Secondary:
                SecondaryNativeBinding.udev_device_unref(handle);
                return;
            case BackendKind.Tertiary:
                TertiaryNativeBinding.udev_device_unref(handle);
                return;
        }
    }

    /// <summary>
    /// Zero when no binding was found.
    /// </summary>
    public static IntPtr GetDevHandle(IntPtr handle) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.GetDevHandle(handle);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.GetDevHandle(handle);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.GetDevHandle(handle);
        }
        return IntPtr.Zero;
    }

    /// <summary>
    /// name is passed as the syspath string; in libudev a syspath read with
    /// udev_list_entry_get_name from an enumerator's list is the usual input.
    /// </summary>
    public static IntPtr udev_device_new_from_syspath(IntPtr handle, string name) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.udev_device_new_from_syspath(handle, name);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.udev_device_new_from_syspath(handle, name);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.udev_device_new_from_syspath(handle, name);
        }
        return IntPtr.Zero;
    }

    /// <summary>
    /// mode and data are forwarded unchanged; zero without a binding.
    /// </summary>
    public static IntPtr CreateMonitorFilter(IntPtr handle, char mode, IntPtr data) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.CreateMonitorFilter(handle, mode, data);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.CreateMonitorFilter(handle, mode, data);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.CreateMonitorFilter(handle, mode, data);
        }
        return IntPtr.Zero;
    }

    /// <summary>
    /// Takes the same string pair as the match calls; zero without a binding.
    /// </summary>
    public static IntPtr CreateEnumerator(IntPtr handle, string subsystem, string value) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.CreateEnumerator(handle, subsystem, value);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.CreateEnumerator(handle, subsystem, value);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.CreateEnumerator(handle, subsystem, value);
        }
        return IntPtr.Zero;
    }

    /// <summary>
    /// Zero when no binding was found.
    /// </summary>
    public static IntPtr GetEnumerator(IntPtr handle) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.GetEnumerator(handle);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.GetEnumerator(handle);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.GetEnumerator(handle);
        }
        return IntPtr.Zero;
    }

    /// <summary>
    /// Head of the scan result list; walk it with udev_list_entry_get_next until that returns zero,
    /// reading each entry with udev_list_entry_get_name.
    /// </summary>
    public static IntPtr udev_enumerate_get_list_entry(IntPtr handle) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.udev_enumerate_get_list_entry(handle);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.udev_enumerate_get_list_entry(handle);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.udev_enumerate_get_list_entry(handle);
        }
        return IntPtr.Zero;
    }

    /// <summary>
    /// FindDeviceCore calls this once per step of its ancestor walk, so with no binding the walk
    /// stops at the first call and returns zero.
    /// </summary>
    public static IntPtr udev_device_get_parent(IntPtr handle) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.udev_device_get_parent(handle);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.udev_device_get_parent(handle);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.udev_device_get_parent(handle);
        }
        return IntPtr.Zero;
    }

    /// <summary>
    /// Passes straight to FindDeviceCore, where every check and all exception handling are.
    /// </summary>
    public static IntPtr FindDevice(IntPtr handle, string subsystem, string devtype) {
        return FindDeviceCore(handle, subsystem, devtype);
    }

    /// <summary>
    /// Returns the nearest ancestor of handle whose subsystem, and devtype when one is given, match
    /// the arguments, or zero when none does.
    /// </summary>
    private static IntPtr FindDeviceCore(IntPtr handle, string subsystem, string devtype) {
        // A zero start handle returns zero before the subsystem check, so a blank subsystem with a
        // zero handle does not throw.
        if (handle == IntPtr.Zero) {
            return IntPtr.Zero;
        }
        // Thrown outside the try blocks, so unlike native failures it reaches the caller; an empty
        // string throws the same exception as null.
        if (string.IsNullOrEmpty(subsystem)) {
            throw new ArgumentNullException("subsystem", "subsystem cannot be blank.");
        }
        try {
            IntPtr current = handle;
            // The parent is fetched before any test, so the start device itself is never matched,
            // only its ancestors; the loop ends at the first device with no parent.
            while ((current = udev_device_get_parent(current)) != IntPtr.Zero) {
                // An exception while reading one ancestor is swallowed and the walk goes on, since
                // current has already moved to that ancestor.
                try {
                    string currentSubsystem = udev_device_get_subsystem(current);
                    // Ancestors with a null or empty subsystem are skipped.
                    if (string.IsNullOrEmpty(currentSubsystem)) {
                        continue;
                    }
                    // Case is ignored, so "USB" matches "usb".
                    if (!subsystem.Equals(currentSubsystem, StringComparison.OrdinalIgnoreCase)) {
                        continue;
                    }
                    // With no devtype the first ancestor in the subsystem wins. Example with
                    // subsystem "usb" and devtype "usb_device": a parent "usb"/"usb_interface"
                    // fails the devtype test below and is skipped, and its parent
                    // "usb"/"usb_device" is returned.
                    if (string.IsNullOrEmpty(devtype)) {
                        return current;
                    }
                    string currentDevtype = udev_device_get_devtype(current);
                    // A null currentDevtype makes Equals return false, so that ancestor is
                    // skipped.
                    if (devtype.Equals(currentDevtype, StringComparison.OrdinalIgnoreCase)) {
                        return current;
                    }
                } catch { }
            }
        } catch { }
        // Reached when the walk runs out of parents, when no binding is loaded, or when the outer
        // catch swallowed a failure from udev_device_get_parent. No reference is taken or released
        // on the handles met during the walk.
        return IntPtr.Zero;
    }

    /// <summary>
    /// default(NativeUtf8String) when no binding was found.
    /// </summary>
    public static NativeUtf8String GetDeviceName(IntPtr handle) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.GetDeviceName(handle);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.GetDeviceName(handle);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.GetDeviceName(handle);
        }
        return default(NativeUtf8String);
    }

    /// <summary>
    /// FindDeviceCore assigns this result to a string; its fallback is never reached there, because
    /// without a binding the walk has already stopped.
    /// </summary>
    public static NativeUtf8String udev_device_get_subsystem(IntPtr handle) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.udev_device_get_subsystem(handle);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.udev_device_get_subsystem(handle);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.udev_device_get_subsystem(handle);
        }
        return default(NativeUtf8String);
    }

    /// <summary>
    /// Read by FindDeviceCore only when a devtype was asked for and the subsystem already matched.
    /// </summary>
    public static NativeUtf8String udev_device_get_devtype(IntPtr handle) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.udev_device_get_devtype(handle);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.udev_device_get_devtype(handle);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.udev_device_get_devtype(handle);
        }
        return default(NativeUtf8String);
    }

    /// <summary>
    /// String result; default(NativeUtf8String) without a binding.
    /// </summary>
    public static NativeUtf8String udev_device_get_syspath(IntPtr handle) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.udev_device_get_syspath(handle);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.udev_device_get_syspath(handle);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.udev_device_get_syspath(handle);
        }
        return default(NativeUtf8String);
    }

    /// <summary>
    /// String result; default(NativeUtf8String) without a binding.
    /// </summary>
    public static NativeUtf8String udev_device_get_sysname(IntPtr handle) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.udev_device_get_sysname(handle);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.udev_device_get_sysname(handle);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.udev_device_get_sysname(handle);
        }
        return default(NativeUtf8String);
    }

    /// <summary>
    /// String result; default(NativeUtf8String) without a binding.
    /// </summary>
    public static NativeUtf8String udev_device_get_sysnum(IntPtr handle) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.udev_device_get_sysnum(handle);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.udev_device_get_sysnum(handle);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.udev_device_get_sysnum(handle);
        }
        return default(NativeUtf8String);
    }

    /// <summary>
    /// String result; default(NativeUtf8String) without a binding.
    /// </summary>
    public static NativeUtf8String udev_device_get_devnode(IntPtr handle) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.udev_device_get_devnode(handle);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.udev_device_get_devnode(handle);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.udev_device_get_devnode(handle);
        }
        return default(NativeUtf8String);
    }

    /// <summary>
    /// libudev answers 1 or 0 here; the -1 fallback is a third value a caller can test for
    /// separately.
    /// </summary>
    public static int udev_device_get_is_initialized(IntPtr handle) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.udev_device_get_is_initialized(handle);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.udev_device_get_is_initialized(handle);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.udev_device_get_is_initialized(handle);
        }
        return -1;
    }

    /// <summary>
    /// Zero when no binding was found.
    /// </summary>
    public static IntPtr GetDeviceParent(IntPtr handle) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.GetDeviceParent(handle);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.GetDeviceParent(handle);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.GetDeviceParent(handle);
        }
        return IntPtr.Zero;
    }

    /// <summary>
    /// Zero when no binding was found.
    /// </summary>
    public static IntPtr GetDeviceRoot(IntPtr handle) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.GetDeviceRoot(handle);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.GetDeviceRoot(handle);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.GetDeviceRoot(handle);
        }
        return IntPtr.Zero;
    }

    /// <summary>
    /// Zero when no binding was found.
    /// </summary>
    public static IntPtr GetSysParent(IntPtr handle) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.GetSysParent(handle);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.GetSysParent(handle);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.GetSysParent(handle);
        }
        return IntPtr.Zero;
    }

    /// <summary>
    /// name is the property key, forwarded unchanged; default(NativeUtf8String) without a binding.
    /// </summary>
    public static NativeUtf8String udev_device_get_property_value(IntPtr handle, string name) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.udev_device_get_property_value(handle, name);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.udev_device_get_property_value(handle, name);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.udev_device_get_property_value(handle, name);
        }
        return default(NativeUtf8String);
    }

    /// <summary>
    /// Takes only a handle, unlike udev_device_get_property_value above; same string fallback.
    /// </summary>
    public static NativeUtf8String GetPropertyValue(IntPtr handle) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.GetPropertyValue(handle);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.GetPropertyValue(handle);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.GetPropertyValue(handle);
        }
        return default(NativeUtf8String);
    }

    /// <summary>
    /// Zero when no binding was found.
    /// </summary>
    public static IntPtr GetDeviceList(IntPtr handle) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.GetDeviceList(handle);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.GetDeviceList(handle);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.GetDeviceList(handle);
        }
        return IntPtr.Zero;
    }

    /// <summary>
    /// For a device received from a monitor libudev gives its action, such as "add" or "remove";
    /// for an enumerated device there is none.
    /// </summary>
    public static NativeUtf8String udev_device_get_action(IntPtr handle) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.udev_device_get_action(handle);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.udev_device_get_action(handle);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.udev_device_get_action(handle);
        }
        return default(NativeUtf8String);
    }

    /// <summary>
    /// name is the sysfs attribute name, forwarded unchanged.
    /// </summary>
    public static NativeUtf8String udev_device_get_sysattr_value(IntPtr handle, string name) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.udev_device_get_sysattr_value(handle, name);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.udev_device_get_sysattr_value(handle, name);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.udev_device_get_sysattr_value(handle, name);
        }
        return default(NativeUtf8String);
    }

    /// <summary>
    /// Zero when no binding was found.
    /// </summary>
    public static IntPtr GetDeviceFromSys(IntPtr handle) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.GetDeviceFromSys(handle);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.GetDeviceFromSys(handle);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.GetDeviceFromSys(handle);
        }
        return IntPtr.Zero;
    }

    /// <summary>
    /// Zero when no binding was found.
    /// </summary>
    public static IntPtr GetWatchHandle(IntPtr handle) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.GetWatchHandle(handle);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.GetWatchHandle(handle);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.GetWatchHandle(handle);
        }
        return IntPtr.Zero;
    }

    /// <summary>
    /// Zero when no binding was found.
    /// </summary>
    public static IntPtr GetMonitorParent(IntPtr handle) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.GetMonitorParent(handle);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.GetMonitorParent(handle);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.GetMonitorParent(handle);
        }
        return IntPtr.Zero;
    }

    /// <summary>
    /// -1 when no binding was found.
    /// </summary>
    public static int GetNumericId(IntPtr handle) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.GetNumericId(handle);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.GetNumericId(handle);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.GetNumericId(handle);
        }
        return -1;
    }

    /// <summary>
    /// Zero ends the list and is also the no-binding fallback, so a walk begun without a binding
    /// ends at once.
    /// </summary>
    public static IntPtr udev_list_entry_get_next(IntPtr handle) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.udev_list_entry_get_next(handle);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.udev_list_entry_get_next(handle);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.udev_list_entry_get_next(handle);
        }
        return IntPtr.Zero;
    }

    /// <summary>
    /// name is forwarded unchanged; zero without a binding.
    /// </summary>
    public static IntPtr OpenDeviceByName(IntPtr handle, string name) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.OpenDeviceByName(handle, name);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.OpenDeviceByName(handle, name);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.OpenDeviceByName(handle, name);
        }
        return IntPtr.Zero;
    }

    /// <summary>
    /// For an enumerator's list the name is a syspath, ready for udev_device_new_from_syspath.
    /// </summary>
    public static NativeUtf8String udev_list_entry_get_name(IntPtr handle) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.udev_list_entry_get_name(handle);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.udev_list_entry_get_name(handle);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.udev_list_entry_get_name(handle);
        }
        return default(NativeUtf8String);
    }

    /// <summary>
    /// default(NativeUtf8String) when no binding was found.
    /// </summary>
    public static NativeUtf8String GetSeatValue(IntPtr handle) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.GetSeatValue(handle);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.GetSeatValue(handle);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.GetSeatValue(handle);
        }
        return default(NativeUtf8String);
    }

    /// <summary>
    /// Zero when no binding was found.
    /// </summary>
    public static IntPtr GetSeatHandle(IntPtr handle) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.GetSeatHandle(handle);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.GetSeatHandle(handle);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.GetSeatHandle(handle);
        }
        return IntPtr.Zero;
    }

    /// <summary>
    /// Releases a monitor from udev_monitor_new_from_netlink; skipped without a binding.
    /// </summary>
    public static void udev_monitor_unref(IntPtr handle) {
        switch (libUdevType) {
            case BackendKind.Primary:
                PrimaryNativeBinding.udev_monitor_unref(handle);
                return;
            case BackendKind.Secondary:
                SecondaryNativeBinding.udev_monitor_unref(handle);
                return;
            case BackendKind.Tertiary:
                TertiaryNativeBinding.udev_monitor_unref(handle);
                return;
        }
    }

    /// <summary>
    /// Zero when no binding was found.
    /// </summary>
    public static IntPtr GetFileHandle(IntPtr handle) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.GetFileHandle(handle);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.GetFileHandle(handle);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.GetFileHandle(handle);
        }
        return IntPtr.Zero;
    }

    /// <summary>
    /// name picks the netlink source; libudev accepts "udev" or "kernel". Filters go on next, then
    /// udev_monitor_enable_receiving, then the descriptor from udev_monitor_get_fd is polled.
    /// </summary>
    public static IntPtr udev_monitor_new_from_netlink(IntPtr handle, string name) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.udev_monitor_new_from_netlink(handle, name);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.udev_monitor_new_from_netlink(handle, name);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.udev_monitor_new_from_netlink(handle, name);
        }
        return IntPtr.Zero;
    }

    /// <summary>
    /// name is forwarded unchanged; zero without a binding.
    /// </summary>
    public static IntPtr CreateWatch(IntPtr handle, string name) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.CreateWatch(handle, name);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.CreateWatch(handle, name);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.CreateWatch(handle, name);
        }
        return IntPtr.Zero;
    }

    /// <summary>
    /// In libudev filters must be added before this call; after it the monitor's socket starts
    /// queuing events.
    /// </summary>
    public static int udev_monitor_enable_receiving(IntPtr handle) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.udev_monitor_enable_receiving(handle);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.udev_monitor_enable_receiving(handle);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.udev_monitor_enable_receiving(handle);
        }
        return -1;
    }

    /// <summary>
    /// flags are forwarded unchanged; -1 without a binding.
    /// </summary>
    public static int SetWatchFlags(IntPtr handle, int flags) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.SetWatchFlags(handle, flags);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.SetWatchFlags(handle, flags);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.SetWatchFlags(handle, flags);
        }
        return -1;
    }

    /// <summary>
    /// The descriptor to mark with EvdevInterop.FdSet before Select; -1 is no descriptor, so test
    /// for it before marking.
    /// </summary>
    public static int udev_monitor_get_fd(IntPtr handle) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.udev_monitor_get_fd(handle);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.udev_monitor_get_fd(handle);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.udev_monitor_get_fd(handle);
        }
        return -1;
    }

    /// <summary>
    /// Gives one device per call, zero when none is ready or no binding is loaded; in libudev each
    /// device returned is released with udev_device_unref.
    /// </summary>
    public static IntPtr udev_monitor_receive_device(IntPtr handle) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.udev_monitor_receive_device(handle);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.udev_monitor_receive_device(handle);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.udev_monitor_receive_device(handle);
        }
        return IntPtr.Zero;
    }

    /// <summary>
    /// value is the devtype; a null string reaches libudev as a null pointer, which matches the
    /// whole subsystem.
    /// </summary>
    public static int udev_monitor_filter_add_match_subsystem_devtype(IntPtr handle, string subsystem, string value) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.udev_monitor_filter_add_match_subsystem_devtype(handle, subsystem, value);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.udev_monitor_filter_add_match_subsystem_devtype(handle, subsystem, value);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.udev_monitor_filter_add_match_subsystem_devtype(handle, subsystem, value);
        }
        return -1;
    }

    /// <summary>
    /// name is forwarded unchanged; -1 without a binding.
    /// </summary>
    public static int RemoveFilterMatch(IntPtr handle, string name) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.RemoveFilterMatch(handle, name);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.RemoveFilterMatch(handle, name);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.RemoveFilterMatch(handle, name);
        }
        return -1;
    }

    /// <summary>
    /// Separate from udev_monitor_get_fd above; both fall back to -1.
    /// </summary>
    public static int GetMonitorFd(IntPtr handle) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.GetMonitorFd(handle);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.GetMonitorFd(handle);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.GetMonitorFd(handle);
        }
        return -1;
    }

    /// <summary>
    /// -1 when no binding was found, which is not a count.
    /// </summary>
    public static int GetMonitorCount(IntPtr handle) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.GetMonitorCount(handle);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.GetMonitorCount(handle);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.GetMonitorCount(handle);
        }
        return -1;
    }

    /// <summary>
    /// Zero when no binding was found.
    /// </summary>
    public static IntPtr GetMonitorList(IntPtr handle) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.GetMonitorList(handle);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.GetMonitorList(handle);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.GetMonitorList(handle);
        }
        return IntPtr.Zero;
    }

    /// <summary>
    /// Skipped without a binding.
    /// </summary>
    public static void ClearMonitors(IntPtr handle) {
        switch (libUdevType) {
            case BackendKind.Primary:
                PrimaryNativeBinding.ClearMonitors(handle);
                return;
            case BackendKind.Secondary:
                SecondaryNativeBinding.ClearMonitors(handle);
                return;
            case BackendKind.Tertiary:
                TertiaryNativeBinding.ClearMonitors(handle);
                return;
        }
    }

    /// <summary>
    /// Returns a raw pointer rather than NativeUtf8String; zero without a binding.
    /// </summary>
    public static IntPtr GetMonitorName(IntPtr handle) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.GetMonitorName(handle);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.GetMonitorName(handle);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.GetMonitorName(handle);
        }
        return IntPtr.Zero;
    }

    /// <summary>
    /// Raw pointer result, like GetMonitorName; zero without a binding.
    /// </summary>
    public static IntPtr GetMonitorPath(IntPtr handle) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.GetMonitorPath(handle);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.GetMonitorPath(handle);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.GetMonitorPath(handle);
        }
        return IntPtr.Zero;
    }

    /// <summary>
    /// -1 when no binding was found.
    /// </summary>
    public static int GetMonitorPriority(IntPtr handle) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.GetMonitorPriority(handle);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.GetMonitorPriority(handle);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.GetMonitorPriority(handle);
        }
        return -1;
    }

    /// <summary>
    /// -1 when no binding was found, which is not a count.
    /// </summary>
    public static int GetTagCount(IntPtr handle) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.GetTagCount(handle);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.GetTagCount(handle);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.GetTagCount(handle);
        }
        return -1;
    }

    /// <summary>
    /// Both handles forwarded in order; -1 without a binding.
    /// </summary>
    public static int CompareMonitors(IntPtr handle, IntPtr other) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.CompareMonitors(handle, other);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.CompareMonitors(handle, other);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.CompareMonitors(handle, other);
        }
        return -1;
    }

    /// <summary>
    /// first and second are forwarded unchanged; -1 without a binding.
    /// </summary>
    public static int SetMonitorBuffer(IntPtr handle, IntPtr first, IntPtr second) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.SetMonitorBuffer(handle, first, second);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.SetMonitorBuffer(handle, first, second);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.SetMonitorBuffer(handle, first, second);
        }
        return -1;
    }

    /// <summary>
    /// Zero when no binding was found.
    /// </summary>
    public static IntPtr GetMonitorBuffer(IntPtr handle) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.GetMonitorBuffer(handle);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.GetMonitorBuffer(handle);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.GetMonitorBuffer(handle);
        }
        return IntPtr.Zero;
    }

    /// <summary>
    /// Zero when no binding was found.
    /// </summary>
    public static IntPtr GetSysDevice(IntPtr handle) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.GetSysDevice(handle);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.GetSysDevice(handle);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.GetSysDevice(handle);
        }
        return IntPtr.Zero;
    }

    /// <summary>
    /// Raw pointer result; zero without a binding.
    /// </summary>
    public static IntPtr GetSysDeviceName(IntPtr handle) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.GetSysDeviceName(handle);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.GetSysDeviceName(handle);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.GetSysDeviceName(handle);
        }
        return IntPtr.Zero;
    }

    /// <summary>
    /// The only wrapper whose first argument is not a handle; name and both pointers are forwarded
    /// unchanged, -1 without a binding.
    /// </summary>
    public static int SendControl(string name, IntPtr first, IntPtr second) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.SendControl(name, first, second);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.SendControl(name, first, second);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.SendControl(name, first, second);
        }
        return -1;
    }
}
