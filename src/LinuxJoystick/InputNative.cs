using System;
using System.Runtime.InteropServices;

// evdev ioctl request numbers and structures, as linux/input.h builds them.
internal static class InputNative
{
    private const uint IocWrite = 1;
    private const uint IocRead = 2;
    private const uint EvdevType = 'E';

    private static uint Ioc(uint direction, uint number, int size)
    {
        return (direction << 30) | ((uint)size << 16) | (EvdevType << 8) | number;
    }

    // EVIOCGBIT(type, len) with the length given as a count of bits.
    public static uint BitsRequest(int type, int bitCount)
    {
        return GetBitsRequest(type, (bitCount + 7) / 8);
    }

    // EVIOCGBIT(type, len) with the length in bytes.
    public static uint GetBitsRequest(int type, int bytes)
    {
        return Ioc(IocRead, 0x20 + (uint)type, bytes);
    }

    // EVIOCGABS(code)
    public static uint GetAbsInfoRequest(int code)
    {
        return Ioc(IocRead, 0x40 + (uint)code, Marshal.SizeOf(typeof(AbsInfoData)));
    }

    // EVIOCGKEY(len)
    public static uint GetKeyStateRequest(int bytes)
    {
        return Ioc(IocRead, 0x18, bytes);
    }

    // EVIOCGEFFECTS
    public static uint EffectCountRequest()
    {
        return Ioc(IocRead, 0x84, sizeof(int));
    }

    // EVIOCSFF
    public static uint UploadEffectRequest()
    {
        return Ioc(IocWrite, 0x80, StructSizes.Size);
    }

    // struct input_event: a timeval, then type, code and value.
    [StructLayout(LayoutKind.Sequential)]
    public struct HidCapsEntry
    {
        public IntPtr Seconds;
        public IntPtr Microseconds;
        public ushort Type;
        public ushort Code;
        public int Value;
    }

    // struct input_absinfo
    [StructLayout(LayoutKind.Sequential)]
    public struct AbsInfoData
    {
        public int Value;
        public int Minimum;
        public int Maximum;
        public int Fuzz;
        public int Flat;
        public int Resolution;
    }

    public static class StructSizes
    {
        // sizeof(struct ff_effect): a 16-byte header, then a union whose largest member (the
        // periodic effect) ends with a pointer.
        public static readonly int Size = 16 + 24 + IntPtr.Size;
    }
}
