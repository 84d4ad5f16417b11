// Stand-in for the Xbox 360 pad (a device this machine lacks): an SDL virtual game controller,
// attached in the SDL library that MonoGame loaded, so that the game's GamePad calls see it as a
// real pad. Tests press its buttons and move its sticks; StartupHook turns a person's keys into it.
using System;
using System.Runtime.InteropServices;

public enum PadButton
{
    A, B, X, Y, Back, Guide, Start, LeftStick, RightStick, LeftShoulder, RightShoulder, DPadUp, DPadDown, DPadLeft, DPadRight
}

// SDL's axes: Y grows downward, and a trigger runs from -1 (released) to 1 (pulled).
public enum PadAxis
{
    LeftX, LeftY, RightX, RightY, TriggerLeft, TriggerRight
}

public static class VirtualPad
{
    const string sdl = "libSDL2-2.0.so.0";

    [DllImport(sdl)]
    static extern int SDL_JoystickAttachVirtual(int type, int axes, int buttons, int hats);

    [DllImport(sdl)]
    static extern IntPtr SDL_JoystickOpen(int deviceIndex);

    [DllImport(sdl)]
    static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);

    [DllImport(sdl)]
    static extern int SDL_JoystickSetVirtualAxis(IntPtr joystick, int axis, short value);

    static IntPtr joystick;

    // Once per process, after SDL's joystick subsystem is up: a game controller with 6 axes and
    // 15 buttons. Both triggers start released.
    public static void Attach()
    {
        if (joystick != IntPtr.Zero)
            return;

        joystick = SDL_JoystickOpen(SDL_JoystickAttachVirtual(1, 6, 15, 0));
        if (joystick == IntPtr.Zero)
            throw new InvalidOperationException("SDL could not attach a virtual pad");
        Release();
    }

    public static void SetButton(PadButton button, bool down)
    {
        SDL_JoystickSetVirtualButton(joystick, (int)button, (byte)(down ? 1 : 0));
    }

    public static void SetAxis(PadAxis axis, float value)
    {
        SDL_JoystickSetVirtualAxis(joystick, (int)axis, (short)Math.Clamp(value * 32768, -32768, 32767));
    }

    // Every button up, both sticks centred and both triggers released.
    public static void Release()
    {
        foreach (PadButton button in Enum.GetValues(typeof(PadButton)))
            SetButton(button, false);
        foreach (PadAxis axis in Enum.GetValues(typeof(PadAxis)))
            SetAxis(axis, axis >= PadAxis.TriggerLeft ? -1 : 0);
    }
}
