using System;
using Rewired;

internal partial class SupportedDevice
{
    private const int EvSyn = 0;
    private const int EvKey = 1;
    private const int EvRel = 2;
    private const int EvAbs = 3;
    private const int SynDropped = 3;

    // Reads the pending input events without blocking (the node is open with O_NONBLOCK) and
    // hands each to its element.
    private void PollEvents()
    {
        if (!this.IsOpen || inputEvents == null) return;
        nint bytes;
        while ((bytes = HidApi.Read(Handle, inputEvents, inputEventsSize)) > 0)
        {
            double time = ReInput.realTime;
            int count = (int)bytes / inputEventSize;
            for (int i = 0; i < count; i++)
            {
                HandleEvent(inputEvents[i].Type, inputEvents[i].Code, inputEvents[i].Value, time);
            }
        }
    }

    private void HandleEvent(int type, int code, int value, double time)
    {
        ButtonElement button;
        ControllerElement axis;
        AnalogStickElement hat;
        switch (type)
        {
            case EvSyn:
                if (code == SynDropped) RefreshElements();
                break;
            case EvKey:
                if (buttonsByCode != null && buttonsByCode.TryGetValue(code, out button)) button.UpdateValue(value, time);
                break;
            case EvRel:
                if (axesByCode != null && axesByCode.TryGetValue(RelAxisCodeOffset + code, out axis)) axis.AddValue(value, time);
                break;
            case EvAbs:
                if (axesByCode != null && axesByCode.TryGetValue(code, out axis)) axis.SetValue(value, time);
                else if (hatsByCode != null && hatsByCode.TryGetValue(code, out hat)) hat.UpdateAxis(value, 0, time);
                else if (hatsByCode != null && hatsByCode.TryGetValue(code - 1, out hat) && hat.SecondKeyCode == code) hat.UpdateAxis(value, 1, time);
                break;
        }
    }
}
