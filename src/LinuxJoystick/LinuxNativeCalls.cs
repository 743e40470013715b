/*
 * Declares the libc entry points the joystick code calls directly: open, close, fcntl and read on
 * device nodes, write for output, ioctl with a pointer or an int argument, and select with helpers
 * that build its fd_set by hand. Every import sets SetLastError, so after a failing call the errno
 * value can be read with Marshal.GetLastWin32Error.
 */
using System;
using System.Runtime.InteropServices;
using Rewired.Utils.Classes.Data;

// The libc calls that reach a device node.
internal static class HidApi
{
    [DllImport("libc", EntryPoint = "open", SetLastError = true)]
    public static extern int Open(string path, int flags, int mode);

    [DllImport("libc", EntryPoint = "close", SetLastError = true)]
    public static extern int Close(int fd);

    [DllImport("libc", EntryPoint = "fcntl", SetLastError = true)]
    public static extern int Fcntl(int fd, int command, int argument);

    [DllImport("libc", EntryPoint = "read", SetLastError = true)]
    public static extern nint Read(int fd, [Out] InputNative.HidCapsEntry[] buffer, nint count);
}

internal static class HidOutputApi
{
    [DllImport("libc", EntryPoint = "write", SetLastError = true)]
    public static extern nint Write(int fd, IntPtr buffer, nint count);
}

internal static class Comparisons
{
    [DllImport("libc", EntryPoint = "ioctl", SetLastError = true)]
    public static extern int Ioctl(int fd, ulong request, IntPtr argument);

    [DllImport("libc", EntryPoint = "ioctl", SetLastError = true)]
    private static extern int Ioctl(int fd, ulong request, ref int argument);

    // For requests that fill an int, such as EVIOCGEFFECTS.
    public static int Ioctl(int fd, ulong request, out long value)
    {
        // The int starts at zero, so a call that writes nothing leaves value at 0; a written count
        // such as 16 is widened unchanged to long, and the ioctl status is returned as is.
        int result = 0;
        int status = Ioctl(fd, request, ref result);
        value = result;
        return status;
    }
}

// select(2) over an fd_set, for the udev monitor's socket.
internal static class EvdevInterop
{
    /// <summary>
    /// 128 bytes hold 1024 bits, one per descriptor, so FdSet and FdIsSet cover descriptors 0 to
    /// 1023.
    /// </summary>
    private const int FdSetSize = 128;

    // A new fd_set.
    public static NativeBuffer CreateFdSet()
    {
        return new NativeBuffer(FdSetSize);
    }

    // FD_ZERO
    public static void FdZero(NativeBuffer set)
    {
        for (int i = 0; i < set.Length; i++)
        {
            set[i] = 0;
        }
    }

    // FD_SET
    public static void FdSet(int fd, NativeBuffer set)
    {
        // Byte fd/8, bit fd%8: descriptor 10 sets bit 2 of byte 1, mask 0x04, and leaves the other
        // bits as they were.
        set[fd / 8] = (byte)(set[fd / 8] | (1 << (fd % 8)));
    }

    // FD_ISSET
    public static bool FdIsSet(int fd, NativeBuffer set)
    {
        return (set[fd / 8] & (1 << (fd % 8))) != 0;
    }

    [DllImport("libc", EntryPoint = "select", SetLastError = true)]
    public static extern int Select(int nfds, IntPtr readFds, IntPtr writeFds, IntPtr exceptFds, IntPtr timeout);
}

internal static class EvdevConstants
{
    public static class Timeval
    {
        // sizeof(struct timeval)
        public static readonly int Size = 2 * IntPtr.Size;
    }

    public static class InputEventLayout
    {
        // Offset of the type field of struct input_event, after its timeval.
        public static readonly int TypeOffset = 2 * IntPtr.Size;
    }
}
