/*
 * Adapts a DeviceMonitor to Rewired's IInputSource interface. The constructor creates the monitor,
 * subscribes to its DevicesChanged notification and takes a first joystick list. Update asks the
 * monitor to transfer its pending events; when it reports a change, OnDevicesChanged re-reads the
 * joystick list and raises DeviceChangedEvent. UpdateDevices and UpdateFinished forward the
 * per-loop calls to each cached joystick, and disposal releases the monitor once.
 */
using System;
using System.Collections.Generic;
using Rewired;
using Rewired.Config;
using Rewired.Interfaces;

// ReSharper disable once CheckNamespace
internal class DeviceInputSource : IDisposable, IInputSource
{
    /// <inheritdoc />
    [CustomObfuscation(rename = false)]
    public event Action DeviceChangedEvent
    {
        // Forwards to the private event, whose accessors update the backing delegate atomically.
        add => DeviceChanged += value;

        remove => DeviceChanged -= value;
    }

    /// <inheritdoc />
    [CustomObfuscation(rename = false)]
    public void SystemDeviceConnected()
    {
        // Callers get NotSupportedException; device changes arrive through the monitor's
        // DevicesChanged instead.
        throw new NotSupportedException();
    }

    /// <inheritdoc />
    [CustomObfuscation(rename = false)]
    public void SystemDeviceDisconnected()
    {
        throw new NotSupportedException();
    }

    /// <inheritdoc />
    [CustomObfuscation(rename = false)]
    public void Update()
    {
        _deviceMonitor.TransferPendingEvents();
    }

    /// <inheritdoc />
    [CustomObfuscation(rename = false)]
    public void UpdateDevices(UpdateLoopType updateLoop)
    {
        for (var i = 0; i < _joysticks.Count; i++)
        {
            _joysticks[i].Update(updateLoop);
        }
    }

    /// <inheritdoc />
    [CustomObfuscation(rename = false)]
    public void UpdateFinished()
    {
        for (var i = 0; i < _joysticks.Count; i++)
        {
            // The null-conditional call skips any null entry in the list.
            _joysticks[i]?.UpdateFinished();
        }
    }

    /// <inheritdoc />
    [CustomObfuscation(rename = false)]
    public IList<T> GetJoysticks<T>() where T : class
    {
        // IList<T> is not covariant, so this cast yields the list only when T is JoystickDevice
        // and null for any other T.
        return _joysticks as IList<T>;
    }

    private void RefreshJoysticks()
    {
        _joysticks = _deviceMonitor.GetJoysticks();
    }

    private void OnDevicesChanged()
    {
        RefreshJoysticks();

        // The field is read once, so a handler removed on another thread cannot cause a null call.
        _deviceChanged?.Invoke();
    }

    /// <summary>
    /// A false flag comes from the finalizer, where the managed monitor is not touched; _disposed
    /// makes repeat calls no-ops.
    /// </summary>
    protected virtual void ReleaseResources(bool disposing)
    {
        if (_disposed)
        {
            return;
        }

        if (disposing)
        {
            _deviceMonitor?.Dispose();
        }

        _disposed = true;
    }

    private DeviceMonitor _deviceMonitor;

    private List<JoystickDevice> _joysticks;

    /// <summary>
    /// Initializes a new instance of the <see cref="DeviceInputSource"/> class.
    /// </summary>
    /// <param name="updateLoopSetting">The update loop setting.</param>
    /// <param name="handleJoysticks">if set to <c>true</c> [handle joysticks].</param>
    /// <param name="handleUnifiedMouse">if set to <c>true</c> [handle unified mouse].</param>
    /// <param name="handleUnifiedKeyboard">if set to <c>true</c> [handle unified keyboard].</param>
    /// <param name="useCustomDrivers">if set to <c>true</c> [use custom drivers].</param>
    public DeviceInputSource(UpdateLoopSetting updateLoopSetting, bool handleJoysticks, bool handleUnifiedMouse, bool handleUnifiedKeyboard, bool useCustomDrivers)
    {
        try
        {
            _deviceMonitor = new DeviceMonitor();
        }
        catch (Exception ex)
        {
            // The monitor is still null here, so this only marks the instance disposed and
            // suppresses finalization.
            Dispose();
            throw ex;
        }

        // Subscribing before the first refresh means a change reported after this point triggers
        // another refresh.
        _deviceMonitor.DevicesChanged += OnDevicesChanged;

        RefreshJoysticks();
    }

    private event Action DeviceChanged
    {
        add
        {
            // Lock-free add: if another thread replaced the field between the read and
            // CompareExchange, the loop retries with the newer value.
            Action previous;
            var current = _deviceChanged;
            do
            {
                previous = current;
                var combined = (Action)Delegate.Combine(previous, value);
                current = System.Threading.Interlocked.CompareExchange(ref _deviceChanged, combined, previous);
            } while (current != previous);
        }

        remove
        {
            Action previous;
            var current = _deviceChanged;
            do
            {
                previous = current;
                // Delegate.Remove returns null once the last handler is gone.
                var remaining = (Action)Delegate.Remove(previous, value);
                current = System.Threading.Interlocked.CompareExchange(ref _deviceChanged, remaining, previous);
            } while (current != previous);
        }
    }

    private Action _deviceChanged;

    /// <inheritdoc />
    public void Dispose()
    {
        ReleaseResources(true);
        GC.SuppressFinalize(this);
    }

    ~DeviceInputSource()
    {
        ReleaseResources(false);
    }

    private bool _disposed;
}
