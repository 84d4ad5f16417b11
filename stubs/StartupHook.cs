// Stand-in for the Xbox 360 pad, for a person: a .NET startup hook (DOTNET_STARTUP_HOOKS=<path to
// Stubs.dll>) that attaches VirtualPad and turns keys into pad input every 10 ms. It uses no key
// the game reads itself (Enter, S, Escape):
//   arrows: left stick    I J K L: right stick    Z: left trigger    C: right trigger
//   Space: A    B: B    X: X    Y: Y    P: Start    Tab: Back    Q: left shoulder    E: right shoulder
using System;
using System.Runtime.InteropServices;
using System.Threading;

internal class StartupHook
{
    const string sdl = "libSDL2-2.0.so.0";

    [DllImport(sdl)]
    static extern int SDL_Init(uint flags);

    [DllImport(sdl)]
    static extern IntPtr SDL_GetKeyboardState(IntPtr numkeys);

    // SDL scancodes of the keys above.
    const int keyB = 5, keyC = 6, keyE = 8, keyI = 12, keyJ = 13, keyK = 14, keyL = 15, keyP = 19, keyQ = 20,
        keyX = 27, keyY = 28, keyZ = 29, keyTab = 43, keySpace = 44, keyRight = 79, keyLeft = 80, keyDown = 81, keyUp = 82;

    static readonly (int key, PadButton button)[] buttons =
    {
        (keySpace, PadButton.A), (keyB, PadButton.B), (keyX, PadButton.X), (keyY, PadButton.Y), (keyP, PadButton.Start),
        (keyTab, PadButton.Back), (keyQ, PadButton.LeftShoulder), (keyE, PadButton.RightShoulder)
    };

    public static void Initialize()
    {
        // 0x2000: the game controller subsystem, which brings up joysticks and events too.
        SDL_Init(0x2000);
        VirtualPad.Attach();

        Thread thread = new Thread(readKeys);
        thread.IsBackground = true;
        thread.Start();
    }

    static void readKeys()
    {
        while (true)
        {
            IntPtr keys = SDL_GetKeyboardState(IntPtr.Zero);
            Func<int, bool> down = key => Marshal.ReadByte(keys, key) != 0;
            Func<int, int, float> axis = (minus, plus) => (down(plus) ? 1 : 0) - (down(minus) ? 1 : 0);

            foreach ((int key, PadButton button) in buttons)
                VirtualPad.SetButton(button, down(key));

            VirtualPad.SetAxis(PadAxis.LeftX, axis(keyLeft, keyRight));
            VirtualPad.SetAxis(PadAxis.LeftY, axis(keyUp, keyDown));
            VirtualPad.SetAxis(PadAxis.RightX, axis(keyJ, keyL));
            VirtualPad.SetAxis(PadAxis.RightY, axis(keyI, keyK));
            VirtualPad.SetAxis(PadAxis.TriggerLeft, down(keyZ) ? 1 : -1);
            VirtualPad.SetAxis(PadAxis.TriggerRight, down(keyC) ? 1 : -1);

            Thread.Sleep(10);
        }
    }
}
