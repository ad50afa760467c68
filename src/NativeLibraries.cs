using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

/// <summary>
/// Points the SDL2 bindings at the system's SDL2 library when the assembly loads, so the program
/// and its tests find it alike.
/// </summary>
internal static class NativeLibraries
{
    [ModuleInitializer]
    internal static void Initialize()
    {
        NativeLibrary.SetDllImportResolver(typeof(SDL2.SDL).Assembly, Resolve);
    }

    private static IntPtr Resolve(string name, Assembly assembly, DllImportSearchPath? path)
    {
        if (name == "SDL2" && OperatingSystem.IsLinux())
        {
            return NativeLibrary.Load("libSDL2-2.0.so.0");
        }
        return IntPtr.Zero;
    }
}
