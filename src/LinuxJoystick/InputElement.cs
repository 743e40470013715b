/*
 * Base for one device input: it holds the input's code and exposes read-only views of the raw
 * value and activity flag, which subclasses write.
 */
using Rewired;
using Rewired.Interfaces;
using Rewired.Data;

abstract class InputElement
{
    public readonly int KeyCode;
    protected int RawValue;
    protected bool HasBeenActive;

    public int Value
    {
        get { return RawValue; }
    }

    public bool IsActive
    {
        get { return HasBeenActive; }
    }

    public InputElement(int keyCode)
    {
        KeyCode = keyCode;
    }
}
