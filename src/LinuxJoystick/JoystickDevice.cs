using Rewired;

// A device with input elements (SupportedDevice), as the input source updates it and the input
// manager reads it each frame.
internal interface JoystickDevice
{
    int JoystickId { get; }
    int AxisCount { get; }
    int ButtonCount { get; }
    int HatCount { get; }
    bool HasChangedElements { get; }
    InputSource Source { get; }
    float GetAxisValue(int index);
    bool GetButtonValue(int index);
    int GetHatValue(int index);
    void Update(UpdateLoopType updateLoop);
    void UpdateFinished();
}
