/*
 * Wraps one input device described by a DeviceDescriptor. The constructor opens it in Default
 * mode, reads its force-feedback feature bits into the descriptor's flags, and tries to reopen it
 * in Primary mode before calling the subclass's Initialize. The handle and currentMode are shared
 * state that only TryOpen and TryClose change. IsReady is true only after a Primary or Secondary
 * open. Disposal or finalization closes the handle once.
 */
using System;
using Rewired;
using Rewired.Interfaces;
using Rewired.HID.Drivers;

internal abstract class DeviceFilter : DeviceInfo, IDisposable
{
    public abstract ControllerKind ControllerType { get; }

    public DeviceDescriptor DeviceDescriptor { get { return descriptor; } }
    private readonly DeviceDescriptor descriptor;

    // FF_MAX (0x7f): the feature bits tested below run up to 97.
    private const int FeedbackBitCount = 0x7f;

    /// <summary>
    /// A negative value means closed, and IsOpen and TryClose both rely on -1 being the closed
    /// value.
    /// </summary>
    private int handle = -1;

    /// <summary>
    /// Records which mode opened the current handle, so TryOpen can skip a needless reopen and
    /// IsReady can tell a Default-only open from a usable one.
    /// </summary>
    private InputMode currentMode = InputMode.Default;

    protected bool vibrationChanged;

    private bool disposed;

    protected enum InputMode
    {
        Default = 0,
        Secondary = 1,
        Primary = 2
    }


    public DeviceFilter(DeviceDescriptor deviceInfo)
    {
        if (deviceInfo == null) throw new ArgumentNullException("deviceInfo");
        this.descriptor = deviceInfo;
        // Setup runs before the subclass constructor body, so Initialize sees none of the fields
        // that body assigns.
        this.Setup();
    }

    public string DeviceName
    {
        get { return this.descriptor.HardwareName; }
    }

    public string HardwareIdentifier
    {
        get { return this.descriptor.HardwareIdentifier; }
    }

    public string Manufacturer
    {
        get { return this.descriptor.Manufacturer; }
    }

    public int VendorId
    {
        get { return this.descriptor.VendorId; }
    }

    public int ProductId
    {
        get { return this.descriptor.ProductId; }
    }

    public PidVid VendorProductId
    {
        get { return this.descriptor.VendorProductPair; }
    }

    public Guid InstanceGuid
    {
        get { return this.descriptor.HashGuid; }
    }

    public bool IsBluetoothDevice
    {
        get { return this.descriptor.IsBluetoothDevice; }
    }

    protected bool IsOpen
    {
        get { return handle >= 0; }
    }

    protected int Handle
    {
        get { return this.handle; }
    }

    public HIDDeviceDriver HidDriver
    {
        get { return null; }
    }

    public Controller.Extension Extension
    {
        get { return null; }
    }

    public void Acquire() { }

    public void Unacquire() { }

    public bool IsAttached()
    {
        return this.IsOpen;
    }

    public bool HasForceFeedback
    {
        get { return this.descriptor.ForceFeedback.HasRumble; }
    }

    public int MotorCount
    {
        // Two motors are reported whenever the descriptor's rumble bit was set, and zero
        // otherwise; the count comes from this rule, not from the device.
        get { return HasForceFeedback ? 2 : 0; }
    }

    protected bool IsReady
    {
        // A handle opened only in Default mode, which Setup can fall back to, counts as open but
        // not ready.
        get { return this.IsOpen && (this.currentMode == InputMode.Primary || this.currentMode == InputMode.Secondary); }
    }

    protected abstract void Initialize();

    public void RefreshIdentity(DeviceInfo deviceInfo)
    {
        throw new NotSupportedException();
    }

    public bool Matches(DeviceDescriptor other)
    {
        if (other == null) return false;
        return this.descriptor.Matches(other);
    }

    public string DisplayName
    {
        get { return descriptor.HardwareName; }
    }

    public abstract void Update(UpdateLoopType updateLoop);

    public abstract void UpdateFinished();

    public abstract void SetVibration(int motorIndex, float motorLevel, bool stopOtherMotors);

    public abstract void StopVibration();

    /// <summary>
    /// Reuses the handle if it is already open in the requested mode; otherwise it closes the
    /// handle and opens again with that mode's flags. If the close fails, the old handle and mode
    /// are kept and false is returned. If the open fails, the negative result stays in handle, so
    /// IsOpen is false and currentMode stays Default.
    /// </summary>
    protected bool TryOpen(InputMode mode)
    {
        if (this.IsOpen)
        {
            if (this.currentMode == mode) return true;
            if (!this.TryClose()) return false;
        }
        int openFlags = this.GetOpenFlags(mode);
        this.handle = HidApi.Open(this.descriptor.Identifier, openFlags, 0);
        if (this.handle < 0) return false;
        // Applies a further fcntl setting to the new handle before the mode is recorded; its
        // result is not checked.
        HidApi.Fcntl(this.handle, 4, 4000);
        currentMode = mode;
        return true;
    }

    protected bool TryClose()
    {
        if (!this.IsOpen) return true;
        if (HidApi.Close(this.handle) < 0) return false;
        this.handle = -1;
        this.currentMode = InputMode.Default;
        return true;
    }

    private void Setup()
    {
        // If even the Default open fails, Initialize is skipped and the device stays closed.
        if (!this.TryOpen(InputMode.Default)) return;
        // The Primary reopen is tried only when the feature query succeeded, whether or not rumble
        // was found. If that reopen fails, the device is reopened in Default so it still has a
        // handle.
        if (this.ReadForceFeedbackFlags(this.descriptor.ForceFeedback) && !this.TryOpen(InputMode.Primary))
        {
            this.TryOpen(InputMode.Default);
        }
        this.Initialize();
    }

    private int GetOpenFlags(InputMode mode)
    {
        switch(mode)
        {
            case InputMode.Default:
                return 0;

            case InputMode.Secondary:
                return 1;

            case InputMode.Primary:
                return 2;

            default:
                throw new ArgumentOutOfRangeException("mode");
        }
    }

    /// <summary>
    /// Writes its results into the flags object passed in, here the descriptor's own, which
    /// HasForceFeedback reads later. It returns false and leaves the flags untouched when the
    /// device is closed or the bit query fails.
    /// </summary>
    private bool ReadForceFeedbackFlags(ControllerFlags flags)
    {
        if (!IsOpen) return false;
        // Integer division rounds down, so one word is added; with a BitsPerLong of 64, words = 1
        // + 127 / 64 = 2 and bitCount = 128.
        int words = 1 + FeedbackBitCount / BitOps.BitsPerLong;
        int bitCount = words * BitOps.BitsPerLong;
        var buffer = new Rewired.Utils.Classes.Data.NativeBuffer(words * BitOps.LongSize);
        // Fills the buffer with bitCount feature bits, and each TestBit below reads one bit index
        // from it.
        if (Comparisons.Ioctl(this.Handle, InputNative.BitsRequest(21, bitCount), (IntPtr)buffer) < 0)
        {
            return false;
        }
        flags.HasSine = BitOps.TestBit(90, (IntPtr)buffer);
        flags.HasConstant = BitOps.TestBit(82, (IntPtr)buffer);
        flags.HasSquare = BitOps.TestBit(88, (IntPtr)buffer);
        flags.HasTriangle = BitOps.TestBit(89, (IntPtr)buffer);
        flags.HasSawUp = BitOps.TestBit(91, (IntPtr)buffer);
        flags.HasSawDown = BitOps.TestBit(92, (IntPtr)buffer);
        flags.HasRamp = BitOps.TestBit(87, (IntPtr)buffer);
        flags.HasSpring = BitOps.TestBit(83, (IntPtr)buffer);
        flags.HasFriction = BitOps.TestBit(84, (IntPtr)buffer);
        flags.HasDamper = BitOps.TestBit(85, (IntPtr)buffer);
        flags.HasInertia = BitOps.TestBit(86, (IntPtr)buffer);
        flags.HasCustom = BitOps.TestBit(93, (IntPtr)buffer);
        flags.HasGain = BitOps.TestBit(96, (IntPtr)buffer);
        flags.HasAutocenter = BitOps.TestBit(97, (IntPtr)buffer);
        flags.HasRumble = BitOps.TestBit(80, (IntPtr)buffer);
        long effectCount;
        Comparisons.Ioctl(this.Handle, InputNative.EffectCountRequest(), out effectCount);
        flags.EffectCount = (int)effectCount;
        return true;
    }

    public void Dispose()
    {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }

    ~DeviceFilter()
    {
        this.Dispose(false);
    }

    protected virtual void Dispose(bool disposing)
    {
        // After the first call, later calls return at once, so the handle is closed only once.
        if (this.disposed) return;
        // This runs on both the Dispose and finalizer paths, because the handle is a native
        // resource that the garbage collector does not close.
        this.TryClose();
        disposed = true;
    }
}
