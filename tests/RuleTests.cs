/*
 * Checks single rules beneath the joystick jobs by calling AxisAbsInfo, ControllerElement,
 * DeviceDescriptor, AnalogStickElement and SupportedDevice directly, with neither the device nor a
 * host involved. The private key-state lookup is reached by reflection.
 */
using System;
using System.Reflection;
using System.Threading;
using Rewired.Utils.Classes.Data;
using Xunit;

// Rules the joystick jobs rest on, where a fault would not show through the jobs.
public class RuleTests
{
    [Fact]
    public void AxisAbsInfoZeroIsTheCentreOfSignedAndUnsignedRanges()
    {
        // Zero is the midpoint of the range, with halves rounded up: -32768 to 32767 gives -0.5,
        // read as 0; 0 to 255 gives 127.5, read as 128; -100 to 50 gives -25.
        Assert.Equal(0, AxisAbsInfo.Create(-32768, 32767, 0, 0, 0).Zero);
        Assert.Equal(128, AxisAbsInfo.Create(0, 255, 0, 0, 0).Zero);
        Assert.Equal(0, AxisAbsInfo.Create(-1, 1, 0, 0, 0).Zero);
        Assert.Equal(0, AxisAbsInfo.Create(-127, 127, 0, 0, 0).Zero);
        Assert.Equal(-25, AxisAbsInfo.Create(-100, 50, 0, 0, 0).Zero);
    }

    [Fact]
    public void NormalizedValueIsZeroAtTheZeroValue()
    {
        // At the Zero value of 128 in the range 0 to 255 the normalized value is 0, and at the
        // maximum of 255 it is 1.
        Assert.Equal(0f, ControllerElement.CreateAbsolute(1, new AbsInfo(128, 0, 255, 0, 0, 0)).NormalizedValue);
        Assert.Equal(1f, ControllerElement.CreateAbsolute(1, new AbsInfo(255, 0, 255, 0, 0, 0)).NormalizedValue);
        var relative = ControllerElement.CreateSimple(0);
        relative.IsRelative = true; // with no range
        // A relative element must read 0 rather than any value computed from an empty range.
        Assert.Equal(0f, relative.NormalizedValue);
    }

    [Fact]
    public void InstanceGuidTellsApartDevicesOnOneNodeWithOtherPaths()
    {
        var first = new DeviceDescriptor { Identifier = "/dev/input/event5", Suffix = "/devices/virtual/input/input5/event5" };
        var second = new DeviceDescriptor { Identifier = "/dev/input/event5", Suffix = "/devices/virtual/input/input9/event5" };
        first.InitializeIdentity();
        second.InitializeIdentity();
        // Both descriptors share the node path and differ only in Suffix, so the suffix must take
        // part in the hash.
        Assert.NotEqual(first.HashGuid, second.HashGuid);
    }

    [Fact]
    public void HatAngleIsNeutralOrClockwiseFromUp()
    {
        Rewired.ReInput.configVars = new Rewired.Data.ConfigVars();
        var hat = new AnalogStickElement(16, 17, new AbsInfo(0, -1, 1, 0, 0, 0), new AbsInfo(0, -1, 1, 0, 0, 0));
        // Both hat axes span -1 to 1 around 0; before any input the angle is -1, which means
        // neutral.
        Assert.Equal(-1, hat.Angle);
        Thread.Sleep(1100); // input is ignored for the first second
        hat.UpdateAxis(-1, 1, 0);
        // The angle is in hundredths of a degree, so 0 is straight up and 31500 is 315 degrees.
        Assert.Equal(0, hat.Angle);
        hat.UpdateAxis(-1, 0, 0);
        Assert.Equal(31500, hat.Angle); // up-left: atan2 gives -45 degrees, which wraps to 315
    }

    [Fact]
    public void KeyStateBitIsByteNOver8UnderMaskNMod8()
    {
        var device = new SupportedDevice(new DeviceDescriptor { Identifier = "/nonexistent/event9" });
        var buffer = new NativeBuffer(96);
        // Key 290 lives in byte 290 / 8 = 36 under mask 1 << (290 % 8) = 4, so setting byte 36 to
        // 4 turns it on; key 291 needs mask 8 and so reads 0.
        buffer[36] = 4;
        MethodInfo getKeyState = typeof(SupportedDevice).GetMethod("GetKeyState", BindingFlags.NonPublic | BindingFlags.Instance);
        Assert.Equal(1, getKeyState.Invoke(device, new object[] { 290, buffer }));
        Assert.Equal(0, getKeyState.Invoke(device, new object[] { 291, buffer }));
    }

    [Fact]
    public void DeviceWhoseNodeCannotBeOpenedStaysUnconnected()
    {
        // Construction does not throw for a node that cannot be opened; the device simply stays
        // unattached and unconnected.
        var device = new SupportedDevice(new DeviceDescriptor { Identifier = "/nonexistent/event9" });
        Assert.False(device.IsAttached());
        Assert.False(device.IsConnected);
    }
}
