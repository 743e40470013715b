/*
 * Wraps unmanaged memory used by the Linux joystick code in managed types. AbsInfo mirrors a
 * 24-byte block of six 32-bit integers. AbsInfoBuffer owns such a block: callers pass it on as an
 * IntPtr, then Refresh copies the block into one reused AbsInfo. InputEventBase and JoystickReport
 * map each property to a fixed offset in their NativeBuffer base. NativeUtf8String turns a pointer
 * to null-terminated UTF-8 bytes into a string, using one shared scratch array guarded by a lock.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using Rewired.Utils.Classes.Data;

internal class AxisRange {
	public int Zero;
	public float Timeout;
	/// <summary>
	/// The parameterless constructor leaves Minimum and Maximum at int.MinValue, while Zero and
	/// Timeout stay 0.
	/// </summary>
	public int Minimum = int.MinValue;
	public int Maximum = int.MinValue;

	public AxisRange() {
	}

	public AxisRange(int minimum, int maximum, int zero, float timeout) {
		this.Minimum = minimum;
		this.Maximum = maximum;
		this.Zero = zero;
		this.Timeout = timeout;
	}
}

internal class AbsInfo {
	/// <summary>
	/// Six 4-byte integers at offsets 0 through 20, the layout ReadFrom relies on.
	/// </summary>
	public const int Size = 24;

	public int Value;
	public int Minimum;
	public int Maximum;
	public int Fuzz;
	public int Flat;
	public int Resolution;

	public AbsInfo() {
	}

	public AbsInfo(int value, int minimum, int maximum, int fuzz, int flat, int resolution) {
		this.Value = value;
		this.Minimum = minimum;
		this.Maximum = maximum;
		this.Fuzz = fuzz;
		this.Flat = flat;
		this.Resolution = resolution;
	}

	public AbsInfo(IntPtr ptr) {
		this.ReadFrom(ptr);
	}

	/// <summary>
	/// Reads each field 4 bytes after the previous one, so ptr must point to at least Size readable
	/// bytes.
	/// </summary>
	public void ReadFrom(IntPtr ptr) {
		this.Value = Marshal.ReadInt32(ptr);
		this.Minimum = Marshal.ReadInt32(ptr, 4);
		this.Maximum = Marshal.ReadInt32(ptr, 8);
		this.Fuzz = Marshal.ReadInt32(ptr, 12);
		this.Flat = Marshal.ReadInt32(ptr, 16);
		this.Resolution = Marshal.ReadInt32(ptr, 20);
	}

	public static AbsInfo FromPointer(IntPtr ptr) {
		return new AbsInfo(ptr);
	}

	public static implicit operator AbsInfo(InputNative.AbsInfoData absInfo) {
		return new AbsInfo(absInfo.Value, absInfo.Minimum, absInfo.Maximum, absInfo.Fuzz, absInfo.Flat, absInfo.Resolution);
	}
}

internal class AbsInfoBuffer {
	/// <summary>
	/// Created once and refilled in place by Refresh, so any AbsInfo taken from this buffer changes
	/// on the next Refresh.
	/// </summary>
	private AbsInfo info;
	private IntPtr handle;

	public AbsInfo Info {
		get {
			return this.info;
		}
	}
	public IntPtr Handle {
		get {
			return this.handle;
		}
	}
	public int CurrentValue {
		get {
			return this.info.Value;
		}
	}
	public int MinimumValue {
		get {
			return this.info.Minimum;
		}
	}
	public int MaximumValue {
		get {
			return this.info.Maximum;
		}
	}
	public int FlatValue {
		get {
			return this.info.Flat;
		}
	}
	public int FuzzValue {
		get {
			return this.info.Fuzz;
		}
	}
	public int ResolutionValue {
		get {
			return this.info.Resolution;
		}
	}

	/// <summary>
	/// AllocHGlobal does not zero the block, and Info holds only a fresh AbsInfo's zeros until
	/// Refresh copies the block.
	/// </summary>
	public AbsInfoBuffer() {
		this.handle = Marshal.AllocHGlobal(AbsInfo.Size);
		this.info = new AbsInfo();
	}

	/// <summary>
	/// Releases the unmanaged block when the buffer is finalized.
	/// </summary>
	~AbsInfoBuffer() {
		if (this.handle != IntPtr.Zero) {
			Marshal.FreeHGlobal(this.handle);
		}
	}

	/// <summary>
	/// Copies the block's current contents into info; call it after something has written through
	/// Handle.
	/// </summary>
	public void Refresh() {
		this.info.ReadFrom(this.handle);
	}

	/// <summary>
	/// Lets the buffer be passed where an IntPtr is expected; a null buffer becomes IntPtr.Zero.
	/// </summary>
	public static implicit operator IntPtr(AbsInfoBuffer obj) {
		if (obj == null) {
			return IntPtr.Zero;
		}
		return obj.Handle;
	}

	public static implicit operator AbsInfo(AbsInfoBuffer obj) {
		if (obj == null) {
			return null;
		}
		return obj.info;
	}
}

internal struct DeviceEventKey {
	public string Node;
	public string SubSystem;
	public string DeviceType;
	public string Action;

	public DeviceEventKey(string node, string subSystem, string devType, string action) {
		this.Node = node;
		this.SubSystem = subSystem;
		this.DeviceType = devType;
		this.Action = action;
	}
}

internal class InputEventBase : NativeBuffer {
	/// <summary>
	/// Byte offsets of 16-bit fields, each 2 bytes apart.
	/// </summary>
	public const int TypeOffset = 0;
	public const int IdOffset = 2;
	public const int DirectionOffset = 4;
	public const int TriggerButtonOffset = 6;
	public const int TriggerIntervalOffset = 8;
	public const int ReplayLengthOffset = 10;
	public const int ReplayDelayOffset = 12;
	public const int TrailerOffset = 14;

	public ushort Type {
		get {
			return this.ReadUShort(TypeOffset);
		}
		set {
			this.Write(value, TypeOffset);
		}
	}
	public short Id {
		get {
			return this.ReadShort(IdOffset);
		}
		set {
			this.Write(value, IdOffset);
		}
	}
	public ushort Direction {
		get {
			return this.ReadUShort(DirectionOffset);
		}
		set {
			this.Write(value, DirectionOffset);
		}
	}
	public ushort TriggerButton {
		get {
			return this.ReadUShort(TriggerButtonOffset);
		}
		set {
			this.Write(value, TriggerButtonOffset);
		}
	}
	public ushort TriggerInterval {
		get {
			return this.ReadUShort(TriggerIntervalOffset);
		}
		set {
			this.Write(value, TriggerIntervalOffset);
		}
	}
	public ushort ReplayLength {
		get {
			return this.ReadUShort(ReplayLengthOffset);
		}
		set {
			this.Write(value, ReplayLengthOffset);
		}
	}
	public ushort ReplayDelay {
		get {
			return this.ReadUShort(ReplayDelayOffset);
		}
		set {
			this.Write(value, ReplayDelayOffset);
		}
	}

	public InputEventBase() : base(InputNative.StructSizes.Size) {
	}
}

internal class JoystickReport : InputEventBase {
	/// <summary>
	/// These follow the 2-byte field at TrailerOffset, so the report's fields span bytes 0 to 19.
	/// </summary>
	public const int StrongMagnitudeOffset = 16;
	public const int WeakMagnitudeOffset = 18;

	public ushort StrongMagnitude {
		get {
			return this.ReadUShort(StrongMagnitudeOffset);
		}
		set {
			this.Write(value, StrongMagnitudeOffset);
		}
	}
	public ushort WeakMagnitude {
		get {
			return this.ReadUShort(WeakMagnitudeOffset);
		}
		set {
			this.Write(value, WeakMagnitudeOffset);
		}
	}

	public JoystickReport() {
		this.Type = 80;
		this.Id = -1;
	}

	public void SetMagnitudes(ushort strong, ushort weak) {
		this.StrongMagnitude = strong;
		this.WeakMagnitude = weak;
	}
}

internal class ControllerFlags {
	public int EffectCount;
	public bool HasSine;
	public bool HasConstant;
	public bool HasSquare;
	public bool HasTriangle;
	public bool HasSawUp;
	public bool HasSawDown;
	public bool HasRamp;
	public bool HasSpring;
	public bool HasFriction;
	public bool HasDamper;
	public bool HasInertia;
	public bool HasCustom;
	public bool HasGain;
	public bool HasAutocenter;
	public bool HasRumble;

	public ControllerFlags() {
	}
}

internal unsafe struct NativeUtf8String {
	private const int BufferInitialSize = 255;
	private const int BufferGrowth = 100;

	/// <summary>
	/// Shared by every instance and reused across calls; bufferLock guards it because Decode both
	/// resizes and reads it.
	/// </summary>
	private static byte[] buffer;
	private static object bufferLock;

	private void* ptr;

	static NativeUtf8String() {
		bufferLock = new object();
		buffer = new byte[BufferInitialSize];
	}

	public NativeUtf8String(void* ptr) {
		this.ptr = ptr;
	}

	public static implicit operator NativeUtf8String(void* ptr) {
		return new NativeUtf8String(ptr);
	}

	public static implicit operator string(NativeUtf8String value) {
		return value.ToString();
	}

	public override string ToString() {
		if (this.ptr == null) {
			return string.Empty;
		}
		return Decode(this.ptr);
	}

	/// <summary>
	/// Counts bytes up to the first zero byte and copies that many, without the terminator, into
	/// the shared buffer, then decodes them as UTF-8. A zero length returns string.Empty without
	/// taking the lock.
	/// </summary>
	private static string Decode(void* source) {
		if (source == null) {
			return string.Empty;
		}

		byte* bytes = (byte*) source;
		int length = 0;
		while (bytes[length] != 0) {
			length++;
		}

		if (length == 0) {
			return string.Empty;
		}

		string result;
		lock (bufferLock) {
			if (buffer.Length < length) {
				Grow(length);
			}
			Marshal.Copy((IntPtr) source, buffer, 0, length);
			result = Encoding.UTF8.GetString(buffer, 0, length);
		}
		return result;
	}

	/// <summary>
	/// Grows in steps of 100 from the current length until the bytes fit; for example, 255 with 300
	/// required becomes 355. Old contents are dropped, and Decode overwrites the buffer right
	/// after.
	/// </summary>
	private static void Grow(int required) {
		int size = buffer.Length;
		while (size < required) {
			size += BufferGrowth;
		}
		buffer = new byte[size];
	}
}
