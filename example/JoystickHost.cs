/*
 * Runs a JoystickInputManager on its own: it installs fresh config vars, gives every device a
 * generated unknown-controller map and sequential ids, and keeps a table of connected joysticks
 * keyed by the id the manager assigns. Connect, disconnect and info events keep the table current.
 * Frame pumps the manager, then pulls each joystick's values into its own data object and prints
 * what changed. Events are wired before Initialize, so the devices found by the first poll arrive
 * as connected events. Dispose stops vibration, runs one last frame and then destroys the manager.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Rewired;
using Rewired.Data;
using Rewired.Data.Mapping;

// The input framework's part for the joystick back end: its config, the hardware map of an
// unknown controller, new ids, the frame loop and the controllers' data.
internal sealed class JoystickHost : IDisposable
{
    /// <summary>
    /// One connected controller: the framework's controller object, the data object its values are
    /// copied into each frame, and the name printed for it.
    /// </summary>
    public sealed class Joystick
    {
        public BridgedController controller;
        public ControllerDataUpdater data;
        public string name;
    }

    public readonly JoystickInputManager manager;
    /// <summary>
    /// Keyed by the rewired id from the id generator, which is also the id that disconnect events
    /// carry.
    /// </summary>
    public readonly Dictionary<int, Joystick> joysticks = new Dictionary<int, Joystick>();
    public readonly List<string> log = new List<string>();
    private readonly Action<int, ControllerDataUpdater> updateData;
    private readonly int vibrateMotor;
    private readonly float vibrateLevel;
    /// <summary>
    /// The generator passed to the manager hands out 0 for the first new device, then 1, 2 and so
    /// on. A device the manager matches to an earlier one keeps its old id and takes none.
    /// </summary>
    private int nextId;

    public JoystickHost(int vibrateMotor = -1, float vibrateLevel = 0f)
    {
        this.vibrateMotor = vibrateMotor;
        this.vibrateLevel = vibrateLevel;
        ConfigVars config = new ConfigVars();
        // Set before the manager is built, so anything it creates that reads ReInput.configVars,
        // such as ButtonElement's constructor, sees this instance.
        ReInput.configVars = config;
        // Only joysticks are handled: there is no unified mouse or keyboard and no custom drivers.
        manager = new JoystickInputManager(config, GetHardwareMap, () => nextId++, true, false, false, false);
        manager.DeviceConnectedEvent += OnConnected;
        manager.DeviceDisconnectedEvent += OnDisconnected;
        manager.UpdateControllerInfoEvent += OnControllerInfo;
        // The delegate finds the entry with a given manager id and copies its cached values into a
        // data object. It throws if the object's counts differ from the entry's.
        updateData = manager.GetInputDataUpdateDelegate();
        // Initialize polls once, so connected events for devices already plugged in fire inside
        // this call, after the handlers above are attached.
        manager.Initialize();
    }

    // Axis i from hardware axis i, then a horizontal and a vertical axis per hat; button i from
    // hardware button i, then 8 buttons per hat, Up to UpLeft.
    public static HardwareJoystickMap_InputManager GetHardwareMap(BridgedControllerHWInfo info)
    {
        var map = new HardwareJoystickMap.Platform_Linux_Base();
        var axes = new List<HardwareJoystickMap.Platform_Linux_Base.Axis>();
        var buttons = new List<HardwareJoystickMap.Platform_Linux_Base.Button>();
        for (int i = 0; i < info.hardwareAxisCount; i++)
            axes.Add(new HardwareJoystickMap.Platform_Linux_Base.Axis { sourceType = HardwareElementSourceTypeWithHat.Axis, sourceAxis = i });
        for (int i = 0; i < info.hardwareButtonCount; i++)
            buttons.Add(new HardwareJoystickMap.Platform_Linux_Base.Button { sourceType = HardwareElementSourceTypeWithHat.Button, sourceButton = i });
        for (int hat = 0; hat < info.hardwareHatCount; hat++)
        {
            // Example: 6 axes, 12 buttons and one hat give 8 axes (6 + 2) and 20 buttons (12 + 8),
            // with the hat's buttons at 12 to 19.
            axes.Add(new HardwareJoystickMap.Platform_Linux_Base.Axis { sourceType = HardwareElementSourceTypeWithHat.Hat, sourceHat = hat, sourceHatDirection = AxisDirection.Horizontal });
            axes.Add(new HardwareJoystickMap.Platform_Linux_Base.Axis { sourceType = HardwareElementSourceTypeWithHat.Hat, sourceHat = hat, sourceHatDirection = AxisDirection.Vertical });
            for (int direction = 0; direction < 8; direction++)
                buttons.Add(new HardwareJoystickMap.Platform_Linux_Base.Button { sourceType = HardwareElementSourceTypeWithHat.Hat, sourceHat = hat, sourceHatDirection = (HatDirection)direction, sourceHatType = HatType.EightWay });
        }
        map.Axes_orig = axes.ToArray();
        map.Buttons_orig = buttons.ToArray();
        // axisCount and buttonCount equal the array lengths, so the entry's value arrays fit the
        // map and its per-element bounds checks never throw. useSystemName makes the entry replace
        // the controller name with the device's system name when it has one.
        return new HardwareJoystickMap_InputManager
        {
            controllerName = "Unknown Controller",
            useSystemName = true,
            isUnknownController = true,
            map = map,
            axisCount = axes.Count,
            buttonCount = buttons.Count,
        };
    }

    private void Print(string line)
    {
        log.Add(line);
        Console.WriteLine(line);
    }

    private void OnConnected(BridgedController controller)
    {
        // The data object is sized from the controller's counts, which the entry takes from its
        // map; the copy step throws if they differ.
        var joystick = new Joystick { controller = controller, data = new ControllerDataUpdater(controller.axisCount, controller.buttonCount), name = controller.sourceJoystick.name };
        joysticks[controller.sourceJoystick.rewiredId] = joystick;
        Print(string.Format("connected: joystick {0} \"{1}\" axes={2} buttons={3} hats={4} vibration={5}", controller.sourceJoystick.rewiredId, joystick.name,
            controller.axisCount, controller.buttonCount, controller.hardwareHatCount, controller.hw_supportsVibration));
        // A negative motor index, the default, means no vibration is requested.
        if (vibrateMotor >= 0) controller.sourceJoystick.SetVibration(vibrateLevel, vibrateMotor);
    }

    private void OnDisconnected(ControllerDisconnectedEventArgs args)
    {
        Joystick joystick;
        // Ids that never arrived through OnConnected are ignored.
        if (!joysticks.TryGetValue(args.joystickId, out joystick)) return;
        joysticks.Remove(args.joystickId);
        Print(string.Format("disconnected: joystick {0} \"{1}\"", args.joystickId, joystick.name));
    }

    private void OnControllerInfo(UpdateControllerInfoEventArgs args)
    {
        Joystick joystick;
        // On a poll these info events fire before the connected events. A newly found joystick is
        // therefore not in the table yet and takes its name from OnConnected instead, while later
        // polls refresh the names of joysticks already listed.
        if (joysticks.TryGetValue(args.joystick.rewiredId, out joystick)) joystick.name = args.joystick.name;
    }

    // One frame: the manager's update, then each controller's data, printing what changed.
    public void Frame()
    {
        manager.Update(UpdateLoopType.Update);
        foreach (KeyValuePair<int, Joystick> pair in new List<KeyValuePair<int, Joystick>>(joysticks))
        {
            ControllerDataUpdater data = pair.Value.data;
            // Snapshots are needed because the update writes into the same arrays in place;
            // without them every comparison below would see equal values.
            float[] axes = (float[])data.axisValues.Clone();
            bool[] buttons = (bool[])data.buttonValues.Clone();
            // Looked up by manager id, the index the manager keeps per poll, not by the rewired id
            // used as the table key.
            updateData(pair.Value.controller.sourceJoystick.inputManagerId, data);
            for (int i = 0; i < axes.Length; i++)
                if (axes[i] != data.axisValues[i]) Print(string.Format("joystick {0} axis {1} = {2:0.00}", pair.Key, i, data.axisValues[i]));
            for (int i = 0; i < buttons.Length; i++)
                if (buttons[i] != data.buttonValues[i]) Print(string.Format("joystick {0} button {1} {2}", pair.Key, i, data.buttonValues[i] ? "down" : "up"));
        }
    }

    // Frames at about 60 a second.
    public void Run(int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            Frame();
            // 16 ms of sleep per frame plus the frame's own work gives a little under 62.5 frames
            // a second, so the default 300 frames last about five seconds.
            Thread.Sleep(16);
        }
    }

    public void Dispose()
    {
        if (vibrateMotor >= 0)
        {
            foreach (Joystick joystick in joysticks.Values) joystick.controller.sourceJoystick.StopVibration();
            // One more frame runs after the stop requests and before OnDestroy unacquires the
            // devices and disposes the input source.
            Frame();
        }
        manager.OnDestroy();
    }
}
