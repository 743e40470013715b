using System.Linq;
using System.Threading;
using Xunit;

// The joystick jobs, through JoystickInputManager as the example hosts it, on the stand-in device.
public class JoystickTests
{
    private const string Pad = "vendor=045e product=028e keys=304-311 abs=0:-32768:32767,1:0:255,16:-1:1,17:-1:1 ff=1 joystick=1";
    private const string SixAxis = "vendor=046d product=c626 keys=256-257 rel=0";

    private static JoystickHost.Joystick Find(JoystickHost host, string name)
    {
        return host.joysticks.Values.FirstOrDefault(j => j.name == name);
    }

    [Fact]
    public void DiscoveryListsJoysticksPresentAtStart()
    {
        StandInDevice.Plug("add j1pad name=\"J1 Pad\" " + Pad);
        StandInDevice.Plug("add j1mouse name=\"J1 Mouse\" vendor=1234 product=0001 keys=272-274 rel=0,1");
        try
        {
            using var host = new JoystickHost();
            Assert.Single(host.log);
            var pad = Find(host, "J1 Pad").controller;
            Assert.Equal((2, 8, 1), (pad.hardwareAxisCount, pad.hardwareButtonCount, pad.hardwareHatCount));
            Assert.Equal((4, 16), (pad.axisCount, pad.buttonCount));
            Assert.Equal((0x028e, 0x045e), (pad.hw_pidVid.productId, pad.hw_pidVid.vendorId));
        }
        finally
        {
            StandInDevice.Plug("remove j1pad");
            StandInDevice.Plug("remove j1mouse");
        }
    }

    [Fact]
    public void InputReachesButtonsAxesHatsAndRelativeAxes()
    {
        StandInDevice.Plug("add j2pad name=\"J2 Pad\" " + Pad);
        StandInDevice.Plug("add j2six name=\"J2 Six\" " + SixAxis + " abs=0:0:255");
        try
        {
            using var host = new JoystickHost();
            var pad = Find(host, "J2 Pad").data;
            var six = Find(host, "J2 Six").data;
            void Expect(string line, System.Func<bool> condition)
            {
                StandInDevice.Send(line);
                StandInDevice.Until(condition, line, host.Frame);
            }
            Expect("key j2pad 305 1", () => pad.buttonValues[1]);
            Expect("key j2pad 305 0", () => !pad.buttonValues[1]);
            Expect("abs j2pad 1 0", () => pad.axisValues[1] == -1f);
            Expect("abs j2pad 1 128", () => pad.axisValues[1] == 0f);
            Expect("abs j2pad 1 255", () => pad.axisValues[1] == 1f);
            Thread.Sleep(1100); // hats ignore input for their first second
            Expect("abs j2pad 17 -1", () => pad.buttonValues[8] && pad.axisValues[3] == 1f);
            Assert.False(pad.buttonValues[12]);
            Expect("abs j2six 0 255", () => six.axisValues[0] == 1f); // absolute and relative X apart
            Expect("rel j2six 0 175", () => six.axisValues[1] == 0.5f);
            StandInDevice.Until(() => six.axisValues[1] == 0f, "the relative axis to time out", host.Frame);
        }
        finally
        {
            StandInDevice.Plug("remove j2pad");
            StandInDevice.Plug("remove j2six");
        }
    }

    [Fact]
    public void HotPlugConnectsDisconnectsAndKeepsTheId()
    {
        StandInDevice.Plug("add j3pad name=\"J3 Pad\" " + Pad);
        try
        {
            using var host = new JoystickHost();
            StandInDevice.Plug("add j3six name=\"J3 Six\" " + SixAxis);
            StandInDevice.Until(() => Find(host, "J3 Six") != null, "J3 Six to connect", host.Frame);
            int id = host.joysticks.First(p => p.Value.name == "J3 Six").Key;

            StandInDevice.Plug("remove j3six");
            StandInDevice.Until(() => Find(host, "J3 Six") == null, "J3 Six to disconnect", host.Frame);
            Assert.Contains("disconnected: joystick " + id + " \"J3 Six\"", host.log);

            StandInDevice.Plug("add j3six name=\"J3 Six\" " + SixAxis);
            StandInDevice.Until(() => Find(host, "J3 Six") != null, "J3 Six to come back", host.Frame);
            Assert.Equal(id, host.joysticks.First(p => p.Value.name == "J3 Six").Key);
            Assert.NotNull(Find(host, "J3 Pad"));
        }
        finally
        {
            StandInDevice.Plug("remove j3pad");
            StandInDevice.Plug("remove j3six");
        }
    }

    [Fact]
    public void PadOfAPairThatComesBackOnANewNodeTakesTheFirstPadsId()
    {
        StandInDevice.Plug("add j6a name=\"J6 Pad\" " + Pad);
        StandInDevice.Plug("add j6b name=\"J6 Pad\" " + Pad);
        try
        {
            using var host = new JoystickHost();
            Assert.Equal(new[] { 0, 1 }, host.joysticks.Keys.OrderBy(id => id));
            StandInDevice.Plug("remove j6a");
            StandInDevice.Plug("remove j6b");
            StandInDevice.Plug("add j6c name=\"J6 Pad\" " + Pad);
            StandInDevice.Until(() => host.joysticks.Count == 1, "one J6 Pad to come back", host.Frame);
            Assert.Equal(0, host.joysticks.Keys.Single());
        }
        finally
        {
            StandInDevice.Send("remove j6a");
            StandInDevice.Send("remove j6b");
            StandInDevice.Plug("remove j6c");
        }
    }

    [Fact]
    public void RumbleUploadsAndPlaysAnEffectThenStops()
    {
        StandInDevice.Plug("add j4pad name=\"J4 Pad\" " + Pad);
        try
        {
            using (var host = new JoystickHost(0, 0.5f))
            {
                host.Frame();
                Assert.Contains("upload j4pad type=0x50 id=-1 strong=32767 weak=0", StandInDevice.Log());
                Assert.Contains(StandInDevice.Log(), l => l.StartsWith("play j4pad "));
                ((SupportedDevice)((DeviceInputSource)host.manager.inputSource).GetJoysticks<JoystickDevice>().Single()).SetMotorSpeeds(1f, 0f);
                host.Frame();
                Assert.Contains("upload j4pad type=0x50 id=-1 strong=65535 weak=0", StandInDevice.Log());
            }
            Assert.Contains("upload j4pad type=0x50 id=-1 strong=0 weak=0", StandInDevice.Log());
        }
        finally
        {
            StandInDevice.Plug("remove j4pad");
        }
    }

    [Fact]
    public void ShutdownClosesDevicesAndStopsTheMonitor()
    {
        StandInDevice.Plug("add j5pad name=\"J5 Pad\" " + Pad);
        try
        {
            var host = new JoystickHost();
            var source = (DeviceInputSource)host.manager.inputSource;
            var monitor = (DeviceMonitor)typeof(DeviceInputSource).GetField("_deviceMonitor", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(source);
            var thread = (Thread)typeof(DeviceMonitor).GetField("monitorThread", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(monitor);
            int opens = StandInDevice.Log().Count(l => l.StartsWith("open ") && l.EndsWith(" j5pad"));
            host.Dispose();
            Assert.False(thread.IsAlive);
            StandInDevice.Until(() => StandInDevice.Log().Count(l => l.StartsWith("release ") && l.EndsWith(" j5pad")) == opens, "the node to be released");
        }
        finally
        {
            StandInDevice.Plug("remove j5pad");
        }
    }
}
