// Stand-in for the Xbox 360 controller, a device that is not here. A .NET startup hook (loaded
// through DOTNET_STARTUP_HOOKS, so no line of the game knows of it): once MonoGame has started SDL's
// game controller subsystem, it attaches an SDL virtual game controller with the buttons and axes
// of a standard controller, so that MonoGame sees a connected pad on player one. It uses the SDL
// library that MonoGame loaded, by the same path, and sets the pad's state from commands read on
// standard input, one a line:
//   press BUTTON | release BUTTON | tap BUTTON (press, hold 100 ms, release)
//   stick Left|Right X Y (-1 to 1, Y up) | trigger Left|Right V (0 to 1) | wait MS
// BUTTON is an XNA button name: A B X Y Back Start LeftShoulder RightShoulder LeftStick RightStick
// DPadUp DPadDown DPadLeft DPadRight. A line it cannot read is reported on standard error and
// skipped; the end of input leaves the pad as it is.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

public static class StartupHook
{
    public static void Initialize()
    {
        Thread thread = new Thread(() =>
        {
            if (VirtualPad.Attach(Timeout.InfiniteTimeSpan))
            {
                VirtualPad.Run(Console.In);
            }
        });
        thread.IsBackground = true;
        thread.Name = "VirtualPad";
        thread.Start();
    }
}

public static class VirtualPad
{
    private const uint SdlInitGameController = 0x2000;
    private const ushort SdlJoystickTypeGameController = 1;
    private const ushort SdlVirtualJoystickDescVersion = 1;
    private const int ButtonCount = 15;
    private const int AxisCount = 6;

    // SDL game controller button indexes; with every bit of the mask set, SDL maps virtual
    // button i to controller button i, and likewise for the axes.
    private static readonly Dictionary<string, int> Buttons = new Dictionary<string, int>
    {
        { "A", 0 }, { "B", 1 }, { "X", 2 }, { "Y", 3 }, { "Back", 4 }, { "Start", 6 },
        { "LeftStick", 7 }, { "RightStick", 8 }, { "LeftShoulder", 9 }, { "RightShoulder", 10 },
        { "DPadUp", 11 }, { "DPadDown", 12 }, { "DPadLeft", 13 }, { "DPadRight", 14 }
    };
    private const int AxisLeftX = 0, AxisRightX = 2, AxisTriggerLeft = 4, AxisTriggerRight = 5;

    [StructLayout(LayoutKind.Sequential)]
    private struct VirtualJoystickDesc
    {
        public ushort Version, Type, AxisCount, ButtonCount, HatCount, VendorId, ProductId, Padding;
        public uint ButtonMask, AxisMask;
        public IntPtr Name, UserData, Update, SetPlayerIndex, Rumble, RumbleTriggers, SetLed, SendEffect;
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate uint WasInitFunction(uint flags);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate int AttachVirtualExFunction(ref VirtualJoystickDesc desc);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate IntPtr JoystickOpenFunction(int deviceIndex);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate int SetVirtualAxisFunction(IntPtr joystick, int axis, short value);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate int SetVirtualButtonFunction(IntPtr joystick, int button, byte value);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate IntPtr GetErrorFunction();

    private static IntPtr joystick;
    private static SetVirtualAxisFunction setVirtualAxis;
    private static SetVirtualButtonFunction setVirtualButton;

    /// <summary>
    /// Waits until the process has loaded SDL and started its game controller subsystem, then
    /// attaches the virtual controller. Returns false, saying why on standard error, if SDL did
    /// not start within the timeout or would not attach the controller.
    /// </summary>
    public static bool Attach(TimeSpan timeout)
    {
        DateTime deadline = DateTime.UtcNow + timeout;
        IntPtr library = IntPtr.Zero;
        WasInitFunction wasInit = null;
        while (wasInit == null || wasInit(SdlInitGameController) == 0)
        {
            if (timeout != Timeout.InfiniteTimeSpan && DateTime.UtcNow > deadline)
            {
                Console.Error.WriteLine("virtual pad: SDL's game controller subsystem did not start");
                return false;
            }
            if (library == IntPtr.Zero)
            {
                string path = LoadedSdlPath();
                if (path != null)
                {
                    library = NativeLibrary.Load(path);
                    wasInit = Function<WasInitFunction>(library, "SDL_WasInit");
                }
            }
            Thread.Sleep(20);
        }

        VirtualJoystickDesc desc = new VirtualJoystickDesc();
        desc.Version = SdlVirtualJoystickDescVersion;
        desc.Type = SdlJoystickTypeGameController;
        desc.AxisCount = AxisCount;
        desc.ButtonCount = ButtonCount;
        desc.ButtonMask = (1u << ButtonCount) - 1;
        desc.AxisMask = (1u << AxisCount) - 1;
        desc.Name = Marshal.StringToHGlobalAnsi("Virtual Xbox 360 Controller");

        int deviceIndex = Function<AttachVirtualExFunction>(library, "SDL_JoystickAttachVirtualEx")(ref desc);
        joystick = IntPtr.Zero;
        if (deviceIndex >= 0)
        {
            joystick = Function<JoystickOpenFunction>(library, "SDL_JoystickOpen")(deviceIndex);
        }
        if (joystick == IntPtr.Zero)
        {
            Console.Error.WriteLine("virtual pad: the controller could not be attached: " + Marshal.PtrToStringAnsi(Function<GetErrorFunction>(library, "SDL_GetError")()));
            return false;
        }
        setVirtualAxis = Function<SetVirtualAxisFunction>(library, "SDL_JoystickSetVirtualAxis");
        setVirtualButton = Function<SetVirtualButtonFunction>(library, "SDL_JoystickSetVirtualButton");
        return true;
    }

    /// <summary>
    /// Carries out every line of the reader until its end.
    /// </summary>
    public static void Run(TextReader reader)
    {
        string line;
        while ((line = reader.ReadLine()) != null)
        {
            if (!Execute(line))
            {
                Console.Error.WriteLine("virtual pad: cannot read \"" + line + "\"");
            }
        }
    }

    /// <summary>
    /// Carries out one command; returns false, changing nothing, for a line it cannot read.
    /// </summary>
    public static bool Execute(string line)
    {
        string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        int button, axis;
        float x, y;
        switch (words.Length > 0 ? words[0] : "")
        {
            case "":
                return true;
            case "press":
            case "release":
            case "tap":
                if (words.Length != 2 || !Buttons.TryGetValue(words[1], out button))
                {
                    return false;
                }
                if (words[0] != "release")
                {
                    setVirtualButton(joystick, button, 1);
                }
                if (words[0] == "tap")
                {
                    Thread.Sleep(100);
                }
                if (words[0] != "press")
                {
                    setVirtualButton(joystick, button, 0);
                }
                return true;
            case "stick":
                if (words.Length != 4 || !Side(words[1], AxisLeftX, AxisRightX, out axis) || !Number(words[2], -1, 1, out x) || !Number(words[3], -1, 1, out y))
                {
                    return false;
                }
                setVirtualAxis(joystick, axis, (short)(x * short.MaxValue));
                // SDL's Y axis grows downward.
                setVirtualAxis(joystick, axis + 1, (short)(-y * short.MaxValue));
                return true;
            case "trigger":
                if (words.Length != 3 || !Side(words[1], AxisTriggerLeft, AxisTriggerRight, out axis) || !Number(words[2], 0, 1, out x))
                {
                    return false;
                }
                // A trigger axis rests at its minimum.
                setVirtualAxis(joystick, axis, (short)(short.MinValue + x * ushort.MaxValue));
                return true;
            case "wait":
                if (words.Length != 2 || !Number(words[1], 0, int.MaxValue, out x))
                {
                    return false;
                }
                Thread.Sleep((int)x);
                return true;
            default:
                return false;
        }
    }

    private static bool Side(string word, int leftAxis, int rightAxis, out int axis)
    {
        axis = word == "Left" ? leftAxis : rightAxis;
        return word == "Left" || word == "Right";
    }

    private static bool Number(string word, float min, float max, out float value)
    {
        return float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out value) && value >= min && value <= max;
    }

    private static T Function<T>(IntPtr library, string name)
    {
        return Marshal.GetDelegateForFunctionPointer<T>(NativeLibrary.GetExport(library, name));
    }

    /// <summary>
    /// The path of the SDL 2 library mapped into this process, or null while there is none.
    /// </summary>
    private static string LoadedSdlPath()
    {
        foreach (string line in File.ReadLines("/proc/self/maps"))
        {
            int start = line.IndexOf('/');
            if (start >= 0 && line.Contains("libSDL2"))
            {
                return line.Substring(start);
            }
        }
        return null;
    }
}
