/*
 * Holds per-element state for evdev devices. AxisAbsInfo keeps an absolute axis range and its
 * centre. ButtonElement turns a raw key value into a pressed state through a ButtonLoopSet for the
 * configured update loop. AnalogStickElement pairs an X and a Y axis code into one stick that
 * reports an angle. Both element kinds record the latest raw value and latch HasBeenActive on the
 * first value that is not at rest.
 */
using System;
using Rewired;
using UnityEngine;

internal class AxisAbsInfo
{
	public readonly bool IsAbsolute;
	public readonly int Min;
	public readonly int Max;
	public int Fuzz;
	public int Flat;
	public readonly int Resolution;
	public readonly int Zero;
	public static AxisAbsInfo Create(int min, int max, int fuzz, int flat, int resolution)
	{
		return new AxisAbsInfo(min, max, fuzz, flat, resolution);
	}

	public static AxisAbsInfo CreateDefault()
	{
		return new AxisAbsInfo();
	}

	private AxisAbsInfo()
	{
		IsAbsolute = false;
	}

	private AxisAbsInfo(int min, int max, int fuzz, int flat, int resolution)
	{
		IsAbsolute = true;
		Min = min;
		Max = max;
		Fuzz = fuzz;
		Flat = flat;
		Resolution = resolution;
		// Min and Max keep the values passed in; only the centre calculation falls back to -32768
		// to 32767 when the range is empty or reversed.
		if (min >= max)
		{
			min = -32768;
			max = 32767;
		}

		// Examples: 0 to 255 gives Zero = 256 >> 1 = 128, and -32768 to 32767 gives (32767 + 1 -
		// 32768) >> 1 = 0. A max of zero or less always gives 0.
		if (min >= 0)
		{
			Zero = (max > 0) ? ((max + 1) >> 1) : 0;
		}
		else
		{
			Zero = (max > 0) ? ((max + 1 + min) >> 1) : 0;
		}
	}

	public override string ToString()
	{
		if (IsAbsolute)
		{
			return string.Concat("isAbsolute: ", IsAbsolute, " Min: ", Min, " Max: ", Max, " Zero: ", Zero, " Fuzz: ", Fuzz, " Flat: ", Flat, " Res: ", Resolution);
		}

		return string.Concat("isAbsolute: ", IsAbsolute);
	}

	/// <summary>
	/// Lets AnalogStickElement store AbsInfo values straight into its AxisAbsInfo fields; a null
	/// source stays null.
	/// </summary>
	public static implicit operator AxisAbsInfo(AbsInfo source)
	{
		if (source == null)
		{
			return null;
		}

		return Create(source.Minimum, source.Maximum, source.Fuzz, source.Flat, source.Resolution);
	}
}

internal class DefaultInputElement : InputElement
{
	public DefaultInputElement()
		: base(0)
	{
	}
}

internal class ButtonElement : InputElement
{
	private ButtonLoopSet buttonLoopSet;

	/// <summary>
	/// Reads slot 0 of the current update loop's state, the only slot this set has.
	/// </summary>
	public bool IsPressed => buttonLoopSet.Current.effectiveValue[0];

	public ButtonElement(int keyCode, int initialValue)
		: base(keyCode)
	{
		// Reads ReInput.configVars, so the config vars must be installed before any button is
		// built.
		buttonLoopSet = new ButtonLoopSet(ReInput.configVars.updateLoop, 1);
		UpdateValue(initialValue, ReInput.realTime);
	}

	public void SetUpdateLoop(UpdateLoopType updateLoop)
	{
		buttonLoopSet.SetUpdateLoop(updateLoop);
	}

	public void ResetPressedThisFrame()
	{
		buttonLoopSet.Current.ClearWasTrueThisFrame();
	}

	public void UpdateValue(int value, double timestamp)
	{
		RawValue = value;
		if (!HasBeenActive && value > 0)
		{
			HasBeenActive = true;
		}

		// Any positive raw value counts as pressed.
		buttonLoopSet.SetValue(0, value > 0, timestamp);
	}
}

internal class AnalogStickElement : InputElement
{
	private const float IgnoreInputDuration = 1f;

	public readonly int SecondKeyCode;

	private int valueY;

	private AxisAbsInfo absInfoX;

	private AxisAbsInfo absInfoY;

	private double ignoreInputUntil;

	private bool ignoreInput;

	public int ValueX => RawValue;

	public int ValueY => valueY;

	public void GetValueStrings(out string valueXString, out string valueYString)
	{
		valueXString = string.Concat(" Value: ", RawValue, " ", absInfoX);
		valueYString = string.Concat(" Value: ", valueY, " ", absInfoY);
	}

	public int Angle
	{
		get
		{
			if (RawValue == 0 && valueY == 0)
			{
				return -1;
			}

			// The angle is in hundredths of a degree, measured from negative Y toward positive X:
			// X 0 and Y -100 give 0, and X 100 and Y 0 give 9000. -1 means centred.
			int result = (int)(Math.Atan2(RawValue, valueY * -1f) * 180.0 / Math.PI);
			if (result < 0)
			{
				// Negative angles wrap into 0 to 359 before scaling, so the result runs from 0 to
				// 35900.
				result += 360;
			}

			return result * 100;
		}
	}

	public AnalogStickElement(int keyCodeX, int keyCodeY, AbsInfo absInfoX, AbsInfo absInfoY)
		: base(keyCodeX)
	{
		SecondKeyCode = keyCodeY;
		this.absInfoX = absInfoX;
		this.absInfoY = absInfoY;
		double time = ReInput.realTime;
		// These zeroing calls run before ignoreInput is set, so they take effect. Later updates
		// are then dropped for one second of unscaled time.
		UpdateAxis(0, 0, time);
		UpdateAxis(0, 1, time);
		ignoreInputUntil = ReInput.time.unscaledTime + IgnoreInputDuration;
		ignoreInput = true;
	}

	public void UpdateAxis(int value, int axis, double timestamp)
	{
		if (ignoreInput)
		{
			// The first update after the window clears the flag and is applied.
			if (ReInput.time.unscaledTime > ignoreInputUntil)
			{
				ignoreInput = false;
			}
			else
			{
				return;
			}
		}

		if (axis == 0)
		{
			RawValue = value;
		}
		else
		{
			valueY = value;
		}

		if (!HasBeenActive && value != 0)
		{
			HasBeenActive = true;
		}
	}
}
