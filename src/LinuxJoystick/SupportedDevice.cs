/*
 * Wraps one Linux evdev joystick handle. Initialize sets up native buffers and asks the kernel,
 * through ioctl calls, which key, absolute and relative codes the device supports. It turns those
 * into button, axis and hat element arrays plus code-keyed lookup tables, and adds vibration
 * buffers if force feedback is present. Each Update tags the buttons with the loop type, polls
 * events and sends any pending rumble change; UpdateFinished then clears per-frame press flags.
 * Vibration setters only change a cached report, and the index-based getters return defaults for
 * out-of-range indexes.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Rewired;

internal partial class SupportedDevice : DeviceFilter, IDisposable, DeviceInfo, JoystickDevice {
	/// <summary>
	/// Sizes the inputEvents array in Initialize; inputEventsSize is this count times the
	/// marshalled struct size.
	/// </summary>
	private const int InputEventCount = 32;
	private const int MinAbsAxisCode = 0;
	/// <summary>
	/// Inclusive upper bound of the absolute-axis scan; codes 16 to 23 inside this range are
	/// skipped there and read as hat pairs instead.
	/// </summary>
	private const int MaxAbsAxisCode = 46;
	// Relative axes are keyed past the absolute codes (0..63), so absolute X and relative X keep
	// separate entries.
	private const int RelAxisCodeOffset = 64;
	private int joystickId;
	private bool capabilitiesRead;
	private int buttonCount;
	private int axisCount;
	private int hatCount;
	/// <summary>
	/// ReadCapabilities sets this to 1 when relative code 0 or 1 is present, which is when the
	/// capabilities object is created, and to 0 otherwise.
	/// </summary>
	private int settingsState;
	private ControllerElement[] axes;
	private ButtonElement[] buttons;
	private AnalogStickElement[] hats;
	private DefaultInputElement capabilities;
	/// <summary>
	/// Keys are the code itself for absolute axes and RelAxisCodeOffset plus the code for relative
	/// ones, so relative code 1 is stored under 65.
	/// </summary>
	private System.Collections.Generic.Dictionary<int, ControllerElement> axesByCode;
	private System.Collections.Generic.Dictionary<int, ButtonElement> buttonsByCode;
	/// <summary>
	/// Keyed by each hat's first code (16, 18, 20 or 22), not its second.
	/// </summary>
	private System.Collections.Generic.Dictionary<int, AnalogStickElement> hatsByCode;
	/// <summary>
	/// Latch used by HasChangedElements: once true, that getter answers without rescanning.
	/// </summary>
	private bool hasChangedElements;
	private AbsInfoBuffer absInfoBuffer;
	/// <summary>
	/// Created with 768 bytes in Initialize, one bit per key code, so code 767 lands in byte 95.
	/// </summary>
	private Rewired.Utils.Classes.Data.NativeBuffer keyStateBuffer;
	private InputNative.HidCapsEntry[] inputEvents;
	private int inputEventsSize;
	private int inputEventSize;
	private Rewired.Utils.Classes.Data.NativeBuffer outputBuffer;
	private JoystickReport vibrationReport;
	private static int nextJoystickId;
	private bool disposed;
	/// <summary>
	/// True only after ReadCapabilities succeeded and found at least one button, axis or hat.
	/// </summary>
	public bool IsConnected {
		get {
			if (!this.capabilitiesRead) return false;
			else if (this.HasInputs) return true;
			return false;
		}
	}
	public int ButtonCount {
		get { return this.buttonCount; }
	}
	public int AxisCount {
		get { return this.axisCount; }
	}
	public int HatCount {
		get { return this.hatCount; }
	}
	public int SettingsState {
		get { return this.settingsState; }
	}
	public ControllerElement[] Axes {
		get { return this.axes; }
	}
	public ButtonElement[] Buttons {
		get { return this.buttons; }
	}
	public AnalogStickElement[] Hats {
		get { return this.hats; }
	}
	public DefaultInputElement Capabilities {
		get { return this.capabilities; }
	}
	public override ControllerKind ControllerType {
		get { return ControllerKind.Joystick; }
	}
	private static int NextJoystickId {
		// Post-increment: the first instance gets 0, the next 1, and so on; the counter is shared
		// by every instance.
		get { return nextJoystickId++; }
	}
	public SupportedDevice(DeviceDescriptor deviceInfo) : base(deviceInfo) {
		joystickId = NextJoystickId;
	}
	/// <summary>
	/// Buffers must exist before ReadCapabilities, which fills keyStateBuffer and absInfoBuffer. If
	/// it failed or found no elements, this returns before building the lookup tables and vibration
	/// buffers, and those fields stay null.
	/// </summary>
	protected override void Initialize() {
		absInfoBuffer = new AbsInfoBuffer();
		keyStateBuffer = new Rewired.Utils.Classes.Data.NativeBuffer(768);
		inputEvents = new InputNative.HidCapsEntry[InputEventCount];
		inputEventSize = Marshal.SizeOf(typeof(InputNative.HidCapsEntry));
		inputEventsSize = inputEvents.Length * inputEventSize;
		ReadCapabilities();
		if (!this.IsConnected) return;
		int i;
		if (this.buttonCount > 0) {
			this.buttonsByCode = new System.Collections.Generic.Dictionary<int, ButtonElement>();
			for (i = 0; i < buttonCount; i++) {
				// Dictionary.Add throws on a duplicate key; button codes cannot repeat because
				// each ReadCapabilities loop scans a disjoint code range.
				this.buttonsByCode.Add(buttons[i].KeyCode, buttons[i]);
			}
		}
		if (this.axisCount > 0) {
			this.axesByCode = new System.Collections.Generic.Dictionary<int, ControllerElement>();
			for (i = 0; i < axisCount; i++) {
				// Offsetting relative codes (0 to 15) to 64..79 keeps them clear of absolute
				// codes, which reach at most 46.
				this.axesByCode.Add(axes[i].Info.IsAbsolute ? axes[i].KeyCode : RelAxisCodeOffset + axes[i].KeyCode, axes[i]);
			}
		}
		if (this.hatCount > 0) {
			this.hatsByCode = new System.Collections.Generic.Dictionary<int, AnalogStickElement>();
			for (i = 0; i < hatCount; i++) {
				this.hatsByCode.Add(hats[i].KeyCode, hats[i]);
			}
		}
		// outputBuffer is sized to one marshalled struct and reused by every PlayEffect call.
		if (this.HasForceFeedback) {
			vibrationReport = new JoystickReport();
			outputBuffer = new Rewired.Utils.Classes.Data.NativeBuffer(inputEventSize);
		}
	}
	public override void Update(UpdateLoopType updateLoopType) {
		int i;
		// Every button receives the current loop type before events are polled for this Update.
		for (i = 0; i < buttonCount; i++) {
			buttons[i].SetUpdateLoop(updateLoopType);
		}
		PollEvents();
		// vibrationChanged marks a pending rumble change. It is sent at most once per Update, after
		// events are polled, and is cleared even when SendVibration skips because the device is
		// not ready.
		if (this.vibrationChanged) {
			this.SendVibration();
			this.vibrationChanged = false;
		}
	}
	/// <summary>
	/// Runs after the frame's reads and clears each button's pressed-this-frame flag, so the next
	/// frame starts without it.
	/// </summary>
	public override void UpdateFinished() {
		int i;
		for (i = 0; i < buttonCount; i++) {
			buttons[i].ResetPressedThisFrame();
		}
	}
	/// <summary>
	/// Ignores indexes outside 0..MotorCount-1 and devices without force feedback. It only edits
	/// the cached report and flags it, and nothing is sent until the next Update. An index above 1
	/// that is still below MotorCount changes no magnitude but still flags a send.
	/// </summary>
	public override void SetVibration(int motorIndex, float powerLevel, bool stopOtherMotors) {
		if (motorIndex < 0) return;
		if (motorIndex >= this.MotorCount) return;
		if (!this.HasForceFeedback) return;
		// Zeroes both magnitudes first, so only the chosen motor keeps a level.
		if (stopOtherMotors) {
			this.vibrationReport.StrongMagnitude = 0;
			this.vibrationReport.WeakMagnitude = 0;
		}
		// Clamps, then scales to 16 bits; the cast truncates, so 0.5 gives 32767 and 1.5 clamps to
		// 65535.
		ushort level = (ushort)(Rewired.Utils.MathTools.Clamp01(powerLevel) * ushort.MaxValue);
		switch (motorIndex) {
			case 0:
				this.vibrationReport.StrongMagnitude = level;
				break;
			case 1:
				this.vibrationReport.WeakMagnitude = level;
				break;
		}
		this.vibrationChanged = true;
	}
	/// <summary>
	/// Sets both motors in one call; without force feedback it neither changes the report nor flags
	/// a send.
	/// </summary>
	public void SetMotorSpeeds(float strongMotorLevel, float weakMotorLevel) {
		if (this.HasForceFeedback) {
			this.vibrationReport.WeakMagnitude = (ushort)(Rewired.Utils.MathTools.Clamp01(weakMotorLevel) * ushort.MaxValue);
			this.vibrationReport.StrongMagnitude = (ushort)(Rewired.Utils.MathTools.Clamp01(strongMotorLevel) * ushort.MaxValue);
			this.vibrationChanged = true;
		}
	}
	public override void StopVibration() {
		// Goes through SetMotorSpeeds, so the stop is queued and sent on the next Update like any
		// other change.
		SetMotorSpeeds(0.0f, 0.0f);
	}
	/// <summary>
	/// Uploads the cached report through an ioctl, then writes a play event that carries the
	/// report's Id.
	/// </summary>
	private void SendVibration() {
		if (!this.IsReady) return;
		UploadEffect(this.vibrationReport);
		PlayEffect(this.vibrationReport);
	}
	/// <summary>
	/// A null report is ignored, and the ioctl's return value is not checked.
	/// </summary>
	private void UploadEffect(InputEventBase packet) {
		if (packet == null) {
			return;
		}
		Comparisons.Ioctl(Handle, InputNative.UploadEffectRequest(), (IntPtr)packet);
	}
	/// <summary>
	/// Fills outputBuffer from the type field's offset: a 2-byte type of 21, a 2-byte code holding
	/// the packet Id, then a value of 1. The offset advances by 2 after each ushort, and the whole
	/// buffer is written to the handle. This uses outputBuffer, which Initialize creates only for
	/// force-feedback devices.
	/// </summary>
	private void PlayEffect(InputEventBase packet) {
		int offset = EvdevConstants.InputEventLayout.TypeOffset;
		outputBuffer.Write((ushort)21, offset);
		offset += 2;
		outputBuffer.Write((ushort)packet.Id, offset);
		offset += 2;
		outputBuffer.Write(1, offset);
		HidOutputApi.Write(Handle, (IntPtr)outputBuffer, outputBuffer.Length);
	}
	public int JoystickId {
		get { return this.joystickId; }
	}
	public bool HasInputs {
		get {
			if (this.buttonCount > 0) {
				return true;
			} else if (this.axisCount > 0) {
				return true;
			} else if (this.hatCount > 0) {
				return true;
			}
			return false;
		}
	}
	public InputSource Source {
		get { return InputSource.Linux; }
	}
	/// <summary>
	/// Scans axes, then buttons, then hats, and stops at the first active element, latching the
	/// result. It returns false only when the latch is unset and no element is active.
	/// </summary>
	public bool HasChangedElements {
		get {
			if (this.hasChangedElements) return true;
			int i;
			for (i = 0; i < axisCount; i++) {
				if (axes[i].IsActive) {
					this.hasChangedElements = true;
					return true;
				}
			}
			for (i = 0; i < buttonCount; i++) {
				if (buttons[i].IsActive) {
					this.hasChangedElements = true;
					return true;
				}
			}
			for (i = 0; i < hatCount; i++) {
				if (hats[i].IsActive) {
					this.hasChangedElements = true;
					return true;
				}
			}
			return false;
		}
	}
	public void SetJoystickId(int id) {
		this.joystickId = id;
	}
	/// <summary>
	/// Out-of-range indexes return 0 rather than throwing.
	/// </summary>
	public float GetAxisValue(int index) {
		if (index < 0 || index >= axisCount) return 0.0f;
		return axes[index].NormalizedValue;
	}
	public int GetAxisRawValue(int index) {
		if (index < 0 || index >= axisCount) return 0;
		return axes[index].Value;
	}
	public bool GetButtonValue(int index) {
		if (index < 0 || index >= buttonCount) return false;
		return buttons[index].IsPressed;
	}
	/// <summary>
	/// Returns -1 for an out-of-range index, otherwise the hat's angle.
	/// </summary>
	public int GetHatValue(int index) {
		if (index < 0 || index >= hatCount) return -1;
		return hats[index].Angle;
	}
	/// <summary>
	/// Buttons are added in three ranges (288..767, then 256..287, then 0..255), so button indexes
	/// follow that order, not ascending code order. Capabilities count as read only when all three
	/// bit queries succeed; otherwise every list stays empty and all counts become 0.
	/// </summary>
	private void ReadCapabilities() {
		// Each argument is the highest bit index that the matching loop below tests.
		int keyLongs = BitOps.LongCount(767);
		int absLongs = BitOps.LongCount(63);
		int relLongs = BitOps.LongCount(15);
		int keyBitsSize = keyLongs * BitOps.LongSize;
		int absBitsSize = absLongs * BitOps.LongSize;
		int relBitsSize = relLongs * BitOps.LongSize;
		IntPtr keyBits = Marshal.AllocHGlobal(keyBitsSize);
		IntPtr absBits = Marshal.AllocHGlobal(absBitsSize);
		IntPtr relBits = Marshal.AllocHGlobal(relBitsSize);
		List<ControllerElement> axisList = new List<ControllerElement>();
		List<ButtonElement> buttonList = new List<ButtonElement>();
		List<AnalogStickElement> hatList = new List<AnalogStickElement>();
		// The key state is read before the scan, so each button starts with its current pressed
		// state.
		this.ReadKeyState(this.keyStateBuffer);
		try {
			if (Comparisons.Ioctl(Handle, InputNative.GetBitsRequest(EvKey, keyBitsSize), keyBits) >= 0) {
				if (Comparisons.Ioctl(Handle, InputNative.GetBitsRequest(EvAbs, absBitsSize), absBits) >= 0 && Comparisons.Ioctl(Handle, InputNative.GetBitsRequest(EvRel, relBitsSize), relBits) >= 0) {
					int code;
					for (code = 288; code <= 767; code++) {
						if (!BitOps.TestBit(code, keyBits)) continue;
						buttonList.Add(new ButtonElement(code, GetKeyState(code, this.keyStateBuffer)));
					}
					for (code = 256; code < 288; code++) {
						if (!BitOps.TestBit(code, keyBits)) continue;
						buttonList.Add(new ButtonElement(code, GetKeyState(code, this.keyStateBuffer)));
					}
					for (code = 0; code < 256; code++) {
						if (!BitOps.TestBit(code, keyBits)) continue;
						buttonList.Add(new ButtonElement(code, GetKeyState(code, this.keyStateBuffer)));
					}
					for (code = MinAbsAxisCode; code <= MaxAbsAxisCode; code++) {
						// Setting code to 23 and continuing makes the loop increment resume at 24,
						// so codes 16 through 23 are never added as single axes.
						if (code == 16) {
							code = 23;
							continue;
						}
						if (!BitOps.TestBit(code, absBits)) continue;
						if (ReadAbsInfo(code, this.absInfoBuffer)) {
							axisList.Add(ControllerElement.CreateAbsolute(code, this.absInfoBuffer));
						}
					}
					for (code = 0; code <= 15; code++) {
						if (!BitOps.TestBit(code, relBits)) continue;
						axisList.Add(CreateAxis(code));
					}
					// The pairs (16,17), (18,19), (20,21) and (22,23) form hats. A pair counts if
					// either bit is set, but both ReadAbsInfo calls must succeed. xData copies the
					// first reading before the second call overwrites the shared buffer.
					for (code = 16; code <= 23; code += 2) {
						if (!BitOps.TestBit(code, absBits) && !BitOps.TestBit(code + 1, absBits)) continue;
						if (!ReadAbsInfo(code, this.absInfoBuffer)) continue;
						AbsInfo xData = new AbsInfo(this.absInfoBuffer);
						if (!ReadAbsInfo(code + 1, this.absInfoBuffer)) continue;
						hatList.Add(new AnalogStickElement(code, code + 1, xData, this.absInfoBuffer));
					}
					if (BitOps.TestBit(0, relBits) || BitOps.TestBit(1, relBits)) {
						this.capabilities = new DefaultInputElement();
					}
					this.capabilitiesRead = true;
				}
			}
		} finally {
			// The finally block frees the native bit arrays even if an element constructor throws.
			if (keyBits != IntPtr.Zero) Marshal.FreeHGlobal(keyBits);
			if (absBits != IntPtr.Zero) Marshal.FreeHGlobal(absBits);
			if (relBits != IntPtr.Zero) Marshal.FreeHGlobal(relBits);
		}
		// Runs after both success and failure; on failure the arrays are empty and IsConnected is
		// false.
		this.buttons = buttonList.ToArray();
		this.axes = axisList.ToArray();
		this.hats = hatList.ToArray();
		this.buttonCount = buttons.Length;
		this.axisCount = axes.Length;
		this.hatCount = hats.Length;
		this.settingsState = capabilities != null ? 1 : 0;
	}
	/// <summary>
	/// Re-syncs element state by querying the device directly: absolute axes and hats through
	/// ReadAbsInfo, buttons through a fresh key-state snapshot. Relative axes are skipped because
	/// they have no absolute value to query. An element whose query fails keeps its previous value.
	/// </summary>
	private void RefreshElements() {
		int i;
		double time = ReInput.realTime;
		for (i = 0; i < axisCount; i++) {
			if (!this.axes[i].Info.IsAbsolute) continue;
			if (this.ReadAbsInfo(this.axes[i].KeyCode, this.absInfoBuffer)) {
				this.absInfoBuffer.Refresh();
				this.axes[i].SetValue(this.absInfoBuffer.CurrentValue, time);
			}
		}
		for (i = 0; i < hatCount; i++) {
			if (this.ReadAbsInfo(this.hats[i].KeyCode, this.absInfoBuffer)) {
				this.absInfoBuffer.Refresh();
				this.hats[i].UpdateAxis(this.absInfoBuffer.CurrentValue, 0, time);
			}
			if (this.ReadAbsInfo(this.hats[i].SecondKeyCode, this.absInfoBuffer)) {
				this.hats[i].UpdateAxis(this.absInfoBuffer.CurrentValue, 1, time);
			}
		}
		this.ReadKeyState(this.keyStateBuffer);
		for (i = 0; i < buttonCount; i++) {
			this.buttons[i].UpdateValue(this.GetKeyState(this.buttons[i].KeyCode, this.keyStateBuffer), time);
		}
	}
	/// <summary>
	/// The buffer is refreshed even when the ioctl fails; callers here use its contents only when
	/// this returns true.
	/// </summary>
	private bool ReadAbsInfo(int code, AbsInfoBuffer buffer) {
		int result = Comparisons.Ioctl(Handle, InputNative.GetAbsInfoRequest(code), buffer);
		buffer.Refresh();
		return result >= 0;
	}
	private bool ReadKeyState(Rewired.Utils.Classes.Data.NativeBuffer buffer) {
		// Fills the buffer with one bit per key code, requesting as many bytes as the buffer's
		// length.
		int result = Comparisons.Ioctl(Handle, InputNative.GetKeyStateRequest(buffer.Length), (IntPtr)buffer);
		if (result < 0) return false;
		return true;
	}
	/// <summary>
	/// Reads byte bit/8 with mask 1 &lt;&lt; (bit % 8); code 300 reads byte 37 with mask 16.
	/// Returns 1 if that bit is set, otherwise 0.
	/// </summary>
	private int GetKeyState(int bit, Rewired.Utils.Classes.Data.NativeBuffer buffer) {
		int cell = bit / 8;
		int mask = 1 << (bit % 8);
		if ((buffer[cell] & mask) > 0) {
			return 1;
		}
		return 0;
	}
	/// <summary>
	/// For devices that need relative-to-absolute conversion, the axis gets that device's min, max,
	/// dead zone and event timeout; otherwise it is a simple axis. The 0..15 range check holds for
	/// every code the calling loop passes.
	/// </summary>
	private ControllerElement CreateAxis(int code) {
		if (Rewired.HID.SpecialDevices.RequiresRelativeToAbsoluteAxisConversion((ushort)this.VendorId, (ushort)this.ProductId, null) && code >= 0 && code <= 15) {
			float timeout = Rewired.HID.SpecialDevices.GetRelativeToAbsoluteAxisEventTimeout((ushort)this.VendorId, (ushort)this.ProductId, null);
			int min;
			int max;
			int deadZone;
			Rewired.HID.SpecialDevices.GetRelativeAxisRanges((ushort)this.VendorId, (ushort)this.ProductId, out min, out max, out deadZone);
			return ControllerElement.CreateRelative(code, new AxisRange(min, max, deadZone, timeout));
		} else {
			return ControllerElement.CreateSimple(code);
		}
	}
	~SupportedDevice() {
		Dispose(false);
	}
	/// <summary>
	/// The disposed flag makes repeated calls no-ops. Base disposal runs first, and the native
	/// buffers are disposed only on manual disposal, not on the finalizer path, which passes false.
	/// </summary>
	protected override void Dispose(bool manual) {
		if (this.disposed) return;
		base.Dispose(manual);
		if (manual) {
			if (keyStateBuffer != null) keyStateBuffer.Dispose();
			if (outputBuffer != null) outputBuffer.Dispose();
		}
		this.disposed = true;
	}
	/// <summary>
	/// Both strings stay null for an out-of-range index.
	/// </summary>
	public void GetHatDebugData(int index, out string valueXString, out string valueYString) {
		valueXString = null;
		valueYString = null;
		if (index < 0) return;
		if (index >= hatCount) return;
		this.hats[index].GetValueStrings(out valueXString, out valueYString);
	}
	/// <summary>
	/// Checks the vendor and product id against Rewired's special-device list.
	/// </summary>
	public static bool IsSupportedDevice(ushort vendorId, ushort productId) {
		return Rewired.HID.SpecialDevices.IsSupportedSpecialDevice(vendorId, productId, null);
	}
	static SupportedDevice() {}
}
