using System;

internal static class NativeBackendRouter {
    public const System.Runtime.InteropServices.CharSet NativeCharSet = System.Runtime.InteropServices.CharSet.Unicode;

    private enum BackendKind { Unresolved, Primary, Tertiary, Secondary };
    private static readonly BackendKind libUdevType;

    static NativeBackendRouter() {

        libUdevType = BackendKind.Unresolved;

        try {
            IntPtr udev_new1 = PrimaryNativeBinding.OpenHandle();
            if (udev_new1 != IntPtr.Zero) {
                PrimaryNativeBinding.ReleaseHandle(udev_new1);
            }
            libUdevType = BackendKind.Primary;
            return;
        } catch { }

        try {
            IntPtr udev_new = SecondaryNativeBinding.OpenHandle();
            if (udev_new != IntPtr.Zero) {
                SecondaryNativeBinding.ReleaseHandle(udev_new);
            }
            libUdevType = BackendKind.Secondary;
            return;
        } catch { }

        try {
            IntPtr udev_new0 = TertiaryNativeBinding.OpenHandle();
            if (udev_new0 != IntPtr.Zero) {
                TertiaryNativeBinding.ReleaseHandle(udev_new0);
            }
            libUdevType = BackendKind.Tertiary;
            return;
        } catch { }

        if (libUdevType == BackendKind.Unresolved) {
            Rewired.Logger.Log("Libudev was not found! " +
                "This is a required dependency.");
        }
    }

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

    public static void ReleaseHandle(IntPtr handle) {
        switch (libUdevType) {
            case BackendKind.Primary:
                PrimaryNativeBinding.ReleaseHandle(handle);
                return;
            case BackendKind.Secondary:
                SecondaryNativeBinding.ReleaseHandle(handle);
                return;
            case BackendKind.Tertiary:
                TertiaryNativeBinding.ReleaseHandle(handle);
                return;
        }
    }

    public static IntPtr OpenHandle() {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.OpenHandle();
            case BackendKind.Secondary:
                return SecondaryNativeBinding.OpenHandle();
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.OpenHandle();
        }
        return IntPtr.Zero;
    }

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

    public static void DisposeHandle(IntPtr handle) {
        switch (libUdevType) {
            case BackendKind.Primary:
                PrimaryNativeBinding.DisposeHandle(handle);
                return;
            case BackendKind.Secondary:
                SecondaryNativeBinding.DisposeHandle(handle);
                return;
            case BackendKind.Tertiary:
                TertiaryNativeBinding.DisposeHandle(handle);
                return;
        }
    }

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

    public static IntPtr GetChildHandle(IntPtr handle) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.GetChildHandle(handle);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.GetChildHandle(handle);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.GetChildHandle(handle);
        }
        return IntPtr.Zero;
    }

    public static int QueryAttributeCode(IntPtr handle, string name) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.QueryAttributeCode(handle, name);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.QueryAttributeCode(handle, name);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.QueryAttributeCode(handle, name);
        }
        return -1;
    }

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

    public static int SetTag(IntPtr handle, string name) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.SetTag(handle, name);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.SetTag(handle, name);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.SetTag(handle, name);
        }
        return -1;
    }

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

    public static int GetPriority(IntPtr handle) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.GetPriority(handle);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.GetPriority(handle);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.GetPriority(handle);
        }
        return -1;
    }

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

    public static void FreeResources(IntPtr handle) {
        switch (libUdevType) {
            case BackendKind.Primary:
                PrimaryNativeBinding.FreeResources(handle);
                return;
            case BackendKind.Secondary:
                SecondaryNativeBinding.FreeResources(handle);
                return;
            case BackendKind.Tertiary:
                TertiaryNativeBinding.FreeResources(handle);
                return;
        }
    }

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

    public static IntPtr OpenMonitor(IntPtr handle, string name) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.OpenMonitor(handle, name);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.OpenMonitor(handle, name);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.OpenMonitor(handle, name);
        }
        return IntPtr.Zero;
    }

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

    public static IntPtr GetNextDevice(IntPtr handle) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.GetNextDevice(handle);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.GetNextDevice(handle);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.GetNextDevice(handle);
        }
        return IntPtr.Zero;
    }

    public static IntPtr FindDevice(IntPtr handle, string subsystem, string name) {
        return FindDeviceCore(handle, subsystem, name);
    }

    private static IntPtr FindDeviceCore(IntPtr handle, string subsystem, string name) {
        if (handle == IntPtr.Zero) {
            return IntPtr.Zero;
        }
        if (string.IsNullOrEmpty(subsystem)) {
            throw new ArgumentNullException("subsystem", "subsystem cannot be blank.");
        }
        try {
            IntPtr current = handle;
            while ((current = GetNextDevice(current)) != IntPtr.Zero) {
                try {
                    string currentSubsystem = (string)GetSubsystem(current);
                    if (string.IsNullOrEmpty(currentSubsystem)) {
                        continue;
                    }
                    if (!subsystem.Equals(currentSubsystem, StringComparison.OrdinalIgnoreCase)) {
                        continue;
                    }
                    if (string.IsNullOrEmpty(name)) {
                        return current;
                    }
                    string currentName = (string)GetSysName(current);
                    if (name.Equals(currentName, StringComparison.OrdinalIgnoreCase)) {
                        return current;
                    }
                } catch { }
            }
        } catch { }
        return IntPtr.Zero;
    }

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

    public static NativeUtf8String GetSubsystem(IntPtr handle) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.GetSubsystem(handle);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.GetSubsystem(handle);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.GetSubsystem(handle);
        }
        return default(NativeUtf8String);
    }

    public static NativeUtf8String GetSysName(IntPtr handle) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.GetSysName(handle);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.GetSysName(handle);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.GetSysName(handle);
        }
        return default(NativeUtf8String);
    }

    public static NativeUtf8String GetDriver(IntPtr handle) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.GetDriver(handle);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.GetDriver(handle);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.GetDriver(handle);
        }
        return default(NativeUtf8String);
    }

    public static NativeUtf8String GetDevPath(IntPtr handle) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.GetDevPath(handle);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.GetDevPath(handle);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.GetDevPath(handle);
        }
        return default(NativeUtf8String);
    }

    public static NativeUtf8String GetSysPath(IntPtr handle) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.GetSysPath(handle);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.GetSysPath(handle);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.GetSysPath(handle);
        }
        return default(NativeUtf8String);
    }

    public static NativeUtf8String GetDevNode(IntPtr handle) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.GetDevNode(handle);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.GetDevNode(handle);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.GetDevNode(handle);
        }
        return default(NativeUtf8String);
    }

    public static int GetDeviceMajor(IntPtr handle) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.GetDeviceMajor(handle);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.GetDeviceMajor(handle);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.GetDeviceMajor(handle);
        }
        return -1;
    }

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

    public static NativeUtf8String GetAttributeValue(IntPtr handle, string name) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.GetAttributeValue(handle, name);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.GetAttributeValue(handle, name);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.GetAttributeValue(handle, name);
        }
        return default(NativeUtf8String);
    }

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

    public static NativeUtf8String GetTagValue(IntPtr handle) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.GetTagValue(handle);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.GetTagValue(handle);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.GetTagValue(handle);
        }
        return default(NativeUtf8String);
    }

    public static NativeUtf8String GetSysAttribute(IntPtr handle, string name) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.GetSysAttribute(handle, name);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.GetSysAttribute(handle, name);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.GetSysAttribute(handle, name);
        }
        return default(NativeUtf8String);
    }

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

    public static IntPtr GetUserData(IntPtr handle) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.GetUserData(handle);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.GetUserData(handle);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.GetUserData(handle);
        }
        return IntPtr.Zero;
    }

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

    public static NativeUtf8String GetDeviceNodeName(IntPtr handle) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.GetDeviceNodeName(handle);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.GetDeviceNodeName(handle);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.GetDeviceNodeName(handle);
        }
        return default(NativeUtf8String);
    }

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

    public static void ResetHandle(IntPtr handle) {
        switch (libUdevType) {
            case BackendKind.Primary:
                PrimaryNativeBinding.ResetHandle(handle);
                return;
            case BackendKind.Secondary:
                SecondaryNativeBinding.ResetHandle(handle);
                return;
            case BackendKind.Tertiary:
                TertiaryNativeBinding.ResetHandle(handle);
                return;
        }
    }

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

    public static IntPtr OpenFileByName(IntPtr handle, string name) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.OpenFileByName(handle, name);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.OpenFileByName(handle, name);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.OpenFileByName(handle, name);
        }
        return IntPtr.Zero;
    }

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

    public static int GetFileDescriptor(IntPtr handle) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.GetFileDescriptor(handle);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.GetFileDescriptor(handle);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.GetFileDescriptor(handle);
        }
        return -1;
    }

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

    public static int GetWatchFlags(IntPtr handle) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.GetWatchFlags(handle);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.GetWatchFlags(handle);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.GetWatchFlags(handle);
        }
        return -1;
    }

    public static IntPtr GetWatchHandleFor(IntPtr handle) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.GetWatchHandleFor(handle);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.GetWatchHandleFor(handle);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.GetWatchHandleFor(handle);
        }
        return IntPtr.Zero;
    }

    public static int AddFilterMatch(IntPtr handle, string subsystem, string value) {
        switch (libUdevType) {
            case BackendKind.Primary:
                return PrimaryNativeBinding.AddFilterMatch(handle, subsystem, value);
            case BackendKind.Secondary:
                return SecondaryNativeBinding.AddFilterMatch(handle, subsystem, value);
            case BackendKind.Tertiary:
                return TertiaryNativeBinding.AddFilterMatch(handle, subsystem, value);
        }
        return -1;
    }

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
