/*
 * Tests JoystickHost against devices that are created and removed through StandInDevice, which
 * writes lines to the device's control path and reads back its log. A test either plugs its
 * devices before building a host, so they are present at discovery, or plugs them afterwards to
 * exercise hot plug. Waits go through StandInDevice.Until with host.Frame, so the host keeps
 * processing events while the condition is polled. Each test removes its devices in a finally
 * block, so a failed assertion leaves no nodes behind for later tests, which run one at a time
 * across the assembly.
 */
using System.Linq;
using System.Threading;
using Xunit;

// The joystick jobs, through JoystickInputManager as the example hosts it, on the stand-in device.
public class JoystickTests
{
    /// <summary>
    /// Descriptor for a pad with eight buttons (codes 304 to 311), absolute axes 0 and 1, and a hat
    /// on codes 16 and 17 with range -1 to 1; axis 1 runs from 0 to 255, so its centre is 128.
    /// </summary>
    private const string Pad = "vendor=045e product=028e keys=304-311 abs=0:-32768:32767,1:0:255,16:-1:1,17:-1:1 ff=1 joystick=1";
    /// <summary>
    /// Descriptor for a device with two buttons and one relative axis; it has no absolute axes
    /// unless a test appends some.
    /// </summary>
    private const string SixAxis = "vendor=046d product=c626 keys=256-257 rel=0";

    /// <summary>
    /// Looks a joystick up by name rather than by id and returns null when none matches, so waits
    /// can poll for either a connect or a disconnect.
    /// </summary>
    private static JoystickHost.Joystick Find(JoystickHost host, string name)
    {
        return host.joysticks.Values.FirstOrDefault(j => j.name == name);
    }

    [Fact]
    public void DiscoveryListsJoysticksPresentAtStart()
    {
        StandInDevice.Plug("add startpad name=\"Start Pad\" " + Pad);
        StandInDevice.Plug("add startmouse name=\"Start Mouse\" vendor=1234 product=0001 keys=272-274 rel=0,1");
        try
        {
            using var host = new JoystickHost();
            // Two devices are present but only one log line is expected, so the device with
            // buttons 272 to 274 and relative X and Y must not be reported.
            Assert.Single(host.log);
            var pad = Find(host, "Start Pad").controller;
            // Hardware counts come straight from the descriptor: two absolute axes, eight keys and
            // one hat pair.
            Assert.Equal((2, 8, 1), (pad.hardwareAxisCount, pad.hardwareButtonCount, pad.hardwareHatCount));
            // The logical counts are larger than the hardware ones; the input test below shows the
            // hat driving axis 3 and the buttons from index 8.
            Assert.Equal((4, 16), (pad.axisCount, pad.buttonCount));
            Assert.Equal((0x028e, 0x045e), (pad.hw_pidVid.productId, pad.hw_pidVid.vendorId));
        }
        finally
        {
            StandInDevice.Plug("remove startpad");
            StandInDevice.Plug("remove startmouse");
        }
    }

    [Fact]
    public void InputReachesButtonsAxesHatsAndRelativeAxes()
    {
        StandInDevice.Plug("add inputpad name=\"Input Pad\" " + Pad);
        StandInDevice.Plug("add inputsix name=\"Input Six\" " + SixAxis + " abs=0:0:255");
        try
        {
            using var host = new JoystickHost();
            var pad = Find(host, "Input Pad").data;
            var six = Find(host, "Input Six").data;
            // Sends one line, then frames the host until the condition holds, failing after the
            // default five seconds.
            void Expect(string line, System.Func<bool> condition)
            {
                StandInDevice.Send(line);
                StandInDevice.Until(condition, line, host.Frame);
            }
            Expect("key inputpad 305 1", () => pad.buttonValues[1]);
            Expect("key inputpad 305 0", () => !pad.buttonValues[1]);
            // Axis 1 spans 0 to 255 with its centre at 128, so the values 0, 128 and 255 normalize
            // to -1, 0 and 1.
            Expect("abs inputpad 1 0", () => pad.axisValues[1] == -1f);
            Expect("abs inputpad 1 128", () => pad.axisValues[1] == 0f);
            Expect("abs inputpad 1 255", () => pad.axisValues[1] == 1f);
            Thread.Sleep(1100); // hats ignore input for their first second
            // Hat Y at -1 sets button 8 and gives axis 3 the value 1, while button 12 stays off.
            Expect("abs inputpad 17 -1", () => pad.buttonValues[8] && pad.axisValues[3] == 1f);
            Assert.False(pad.buttonValues[12]);
            Expect("abs inputsix 0 255", () => six.axisValues[0] == 1f); // absolute and relative X apart
            // Relative X goes to axis 1, separate from absolute X on axis 0, and the test expects
            // 175 to read as 0.5.
            Expect("rel inputsix 0 175", () => six.axisValues[1] == 0.5f);
            // With no further input, the relative axis must fall back to 0 on its own.
            StandInDevice.Until(() => six.axisValues[1] == 0f, "the relative axis to time out", host.Frame);
        }
        finally
        {
            StandInDevice.Plug("remove inputpad");
            StandInDevice.Plug("remove inputsix");
        }
    }

    [Fact]
    public void HotPlugConnectsDisconnectsAndKeepsTheId()
    {
        StandInDevice.Plug("add plugpad name=\"Plug Pad\" " + Pad);
        try
        {
            using var host = new JoystickHost();
            StandInDevice.Plug("add plugsix name=\"Plug Six\" " + SixAxis);
            StandInDevice.Until(() => Find(host, "Plug Six") != null, "Plug Six to connect", host.Frame);
            int id = host.joysticks.First(p => p.Value.name == "Plug Six").Key;

            StandInDevice.Plug("remove plugsix");
            StandInDevice.Until(() => Find(host, "Plug Six") == null, "Plug Six to disconnect", host.Frame);
            // The disconnect log line carries the id and the quoted name.
            Assert.Contains("disconnected: joystick " + id + " \"Plug Six\"", host.log);

            StandInDevice.Plug("add plugsix name=\"Plug Six\" " + SixAxis);
            StandInDevice.Until(() => Find(host, "Plug Six") != null, "Plug Six to come back", host.Frame);
            // The reconnected device gets its old id back, and the other pad stays connected
            // throughout.
            Assert.Equal(id, host.joysticks.First(p => p.Value.name == "Plug Six").Key);
            Assert.NotNull(Find(host, "Plug Pad"));
        }
        finally
        {
            StandInDevice.Plug("remove plugpad");
            StandInDevice.Plug("remove plugsix");
        }
    }

    [Fact]
    public void PadOfAPairThatComesBackOnANewNodeTakesTheFirstPadsId()
    {
        StandInDevice.Plug("add twina name=\"Twin Pad\" " + Pad);
        StandInDevice.Plug("add twinb name=\"Twin Pad\" " + Pad);
        try
        {
            using var host = new JoystickHost();
            // Two pads with the same name and descriptor get ids 0 and 1.
            Assert.Equal(new[] { 0, 1 }, host.joysticks.Keys.OrderBy(id => id));
            StandInDevice.Plug("remove twina");
            StandInDevice.Plug("remove twinb");
            StandInDevice.Plug("add twinc name=\"Twin Pad\" " + Pad);
            // A single pad with that name on a new node must take id 0, the id of the first of the
            // pair.
            StandInDevice.Until(() => host.joysticks.Count == 1, "one Twin Pad to come back", host.Frame);
            Assert.Equal(0, host.joysticks.Keys.Single());
        }
        finally
        {
            // Send does not wait for the device's log, so cleanup does not stall when these nodes
            // were already removed earlier in the test.
            StandInDevice.Send("remove twina");
            StandInDevice.Send("remove twinb");
            StandInDevice.Plug("remove twinc");
        }
    }

    [Fact]
    public void RumbleUploadsAndPlaysAnEffectThenStops()
    {
        StandInDevice.Plug("add rumblepad name=\"Rumble Pad\" " + Pad);
        try
        {
            // With the host built as (0, 0.5f), the first frame uploads strong=32767, which is
            // half of 65535 rounded down, and starts playing it.
            using (var host = new JoystickHost(0, 0.5f))
            {
                host.Frame();
                Assert.Contains("upload rumblepad type=0x50 id=-1 strong=32767 weak=0", StandInDevice.Log());
                Assert.Contains(StandInDevice.Log(), l => l.StartsWith("play rumblepad "));
                ((SupportedDevice)((DeviceInputSource)host.manager.inputSource).GetJoysticks<JoystickDevice>().Single()).SetMotorSpeeds(1f, 0f);
                host.Frame();
                Assert.Contains("upload rumblepad type=0x50 id=-1 strong=65535 weak=0", StandInDevice.Log());
            }
            // Disposing the host uploads a zero-strength effect.
            Assert.Contains("upload rumblepad type=0x50 id=-1 strong=0 weak=0", StandInDevice.Log());
        }
        finally
        {
            StandInDevice.Plug("remove rumblepad");
        }
    }

    [Fact]
    public void ShutdownClosesDevicesAndStopsTheMonitor()
    {
        StandInDevice.Plug("add shutdownpad name=\"Shutdown Pad\" " + Pad);
        try
        {
            var host = new JoystickHost();
            var source = (DeviceInputSource)host.manager.inputSource;
            // The monitor and its thread are private, so they are read by reflection before
            // disposal; renaming either field breaks this test.
            var monitor = (DeviceMonitor)typeof(DeviceInputSource).GetField("_deviceMonitor", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(source);
            var thread = (Thread)typeof(DeviceMonitor).GetField("monitorThread", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(monitor);
            // Opens are counted before disposal so that every open of the node can be matched by a
            // release.
            int opens = StandInDevice.Log().Count(l => l.StartsWith("open ") && l.EndsWith(" shutdownpad"));
            host.Dispose();
            Assert.False(thread.IsAlive);
            // No frame action is passed because the host is already disposed; the releases are
            // polled for rather than asserted once.
            StandInDevice.Until(() => StandInDevice.Log().Count(l => l.StartsWith("release ") && l.EndsWith(" shutdownpad")) == opens, "the node to be released");
        }
        finally
        {
            StandInDevice.Plug("remove shutdownpad");
        }
    }
}
