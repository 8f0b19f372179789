using UnityEngine;

public enum InputType
{
    MouseDown,
    MouseMove,
    MouseUp,
    KeyDown
}

// One input event for the golf and running command queues; pointerPosition is in screen fractions (0-1)
public struct InputData
{
    public InputType inputType;
    public Vector3 pointerPosition;
    public KeyCode keyCode;

    public static InputData CreateMouseEvent(InputType type, Vector3 normalizedPos)
    {
        return new InputData { inputType = type, pointerPosition = normalizedPos };
    }

    public static InputData CreateKeyEvent(InputType type, KeyCode key)
    {
        return new InputData { inputType = type, keyCode = key };
    }
}
