using UnityEngine;

/// <summary>
/// Each enum ends with none as its unset value.
/// </summary>
public enum AxisTypes {						// AXIS TYPES
	Horizontal,										
	Vertical,
	DPadH,
	DPadV,
	none
}

public enum AnalogTypes {						// ANALOG TYPES
	Left,
	Right,
	DPad,
	LTRT,
	none
}

public enum JoystickType {						// CONTROLLER TYPES
	ps3,
	ps2,
	xbox,
	ouya,
	usb,
	none
}
