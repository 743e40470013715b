using System;
using System.Runtime.InteropServices;

// Linux bitmaps, kept in unsigned longs as the evdev ioctls fill them.
internal static class BitOps
{
    public static readonly int LongSize = IntPtr.Size;
    public static readonly int BitsPerLong = IntPtr.Size * 8;

    // How many longs hold the bits 0 to maxBit.
    public static int LongCount(int maxBit)
    {
        return maxBit / BitsPerLong + 1;
    }

    public static bool TestBit(int bit, IntPtr bits)
    {
        long word = LongSize == 8 ? Marshal.ReadInt64(bits, (bit / BitsPerLong) * LongSize) : Marshal.ReadInt32(bits, (bit / BitsPerLong) * LongSize);
        return ((word >> (bit % BitsPerLong)) & 1) != 0;
    }
}
