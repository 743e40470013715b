/*
 * Holds one device input's raw integer value and turns it into a float on read. Private
 * constructors are reached through three factories: simple, relative (with an optional range and
 * timeout) and absolute (with axis info). Each SetValue or AddValue call also stores the time,
 * which NormalizedValue checks against the relative range's timeout.
 */
using Rewired;
using Rewired.Utils;
using Rewired.Interfaces;
using Rewired.Data;

class ControllerElement : InputElement
{
    public readonly AxisAbsInfo Info;
    readonly AxisRange relativeInfo;
    bool isRelative;
    double lastUpdateTime;
    public bool IsRelative
    {
        get { return isRelative; }
        set { isRelative = value; }
    }

    public float NormalizedValue
    {
        get
        {
            if (Info.IsAbsolute)
            {
                // A raw value equal to the axis zero reads as exactly 0, without rescaling.
                if (RawValue == Info.Zero)
                {
                    return 0f;
                }
                return MathTools.ValueInNewRange(RawValue, Info.Min, Info.Max, -1f, 1f);
            }
            if (isRelative)
            {
                int zero = (relativeInfo != null) ? relativeInfo.Zero : 0;
                // Reading can change state. With Timeout 0.5 and the last write at 10.0, a read at
                // realTime 10.6 resets RawValue to the range's zero. Without a range nothing
                // resets, and the raw value comes back unscaled.
                if (relativeInfo != null && relativeInfo.Timeout > 0f && ReInput.realTime > lastUpdateTime + relativeInfo.Timeout)
                {
                    RawValue = zero;
                }
                if (relativeInfo != null)
                {
                    return MathTools.ValueInNewRange(RawValue, relativeInfo.Minimum, relativeInfo.Maximum, -1f, 1f);
                }
                return RawValue;
            }
            return RawValue;
        }
    }
    ControllerElement(int keyCode, AxisRange relInfo = null) : base(keyCode)
    {
        Info = AxisAbsInfo.CreateDefault();
        relativeInfo = relInfo;
        SetValue(0, ReInput.realTime);
    }
    ControllerElement(int keyCode, AbsInfo absInfo) : base(keyCode)
    {
        Info = absInfo;
        SetValue(absInfo.Value, ReInput.realTime);
    }

    public void SetValue(int value, double time)
    {
        RawValue = value;
        lastUpdateTime = time;
        // Once a non-zero value arrives the flag stays true; nothing here clears it.
        if (!HasBeenActive && value != 0)
        {
            HasBeenActive = true;
        }
    }

    public void AddValue(int delta, double time)
    {
        SetValue(RawValue + delta, time);
    }

    public static ControllerElement CreateSimple(int keyCode)
    {
        return new ControllerElement(keyCode);
    }

    public static ControllerElement CreateRelative(int keyCode, AxisRange range)
    {
        // isRelative is set only after the constructor's SetValue(0) call has already run.
        return new ControllerElement(keyCode, range)
        {
            isRelative = true
        };
    }

    public static ControllerElement CreateAbsolute(int keyCode, AbsInfo absInfo)
    {
        return new ControllerElement(keyCode, absInfo);
    }
}
