using System;
using Rewired;

// What the input manager reads of any device that discovery found (DeviceFilter holds it).
internal interface DeviceInfo : IDisposable
{
    Guid InstanceGuid { get; }
    string DeviceName { get; }
    string DisplayName { get; }
    PidVid VendorProductId { get; }
    int ProductId { get; }
    int VendorId { get; }
    ControllerKind ControllerType { get; }
    bool IsBluetoothDevice { get; }
    bool HasForceFeedback { get; }
    int MotorCount { get; }
    Controller.Extension Extension { get; }
    void Acquire();
    void Unacquire();
    bool IsAttached();
    void SetVibration(int motorIndex, float motorLevel, bool stopOtherMotors);
    void StopVibration();
}
