using System.Collections.Generic;

// Devices that udev may tag as joysticks but that are not game controllers: discovery skips them.
internal static class JoystickQuirks
{
    private static HashSet<uint> ignoredDevices;

    // Builds the lookup once.
    public static void Initialize()
    {
        if (ignoredDevices != null) return;
        ignoredDevices = new HashSet<uint>
        {
            Key(0x0627, 0x0001), // QEMU USB tablet (absolute pointer)
            Key(0x80ee, 0x0021), // VirtualBox USB tablet (absolute pointer)
        };
    }

    // Whether discovery skips this vendor/product pair.
    public static bool IsIgnored(ushort vendorId, ushort productId)
    {
        Initialize();
        return ignoredDevices.Contains(Key(vendorId, productId));
    }

    private static uint Key(ushort vendorId, ushort productId)
    {
        return ((uint)vendorId << 16) | productId;
    }
}
