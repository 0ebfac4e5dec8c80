// The device's part: on an iPhone the Google Universal Analytics hooks that AnalyticsImpliOSGUA calls through
// DllImport("__Internal") are linked into the app itself. Here they come from libGUA.so, the stand-in built from
// stubs/GoogleUniversalAnalytics/GUA.c next to this program, which keeps the calls. Register before the scene runs.
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Player
{
    public static class Device
    {
        static bool s_Registered;

        public static void Register()
        {
            if (s_Registered) return;
            s_Registered = true;
            NativeLibrary.SetDllImportResolver(typeof(AnalyticsImpliOSGUA).Assembly, Resolve);
            NativeLibrary.SetDllImportResolver(typeof(Device).Assembly, Resolve);
        }

        static IntPtr Resolve(string name, Assembly assembly, DllImportSearchPath? searchPath)
        {
            if (name != "__Internal") return IntPtr.Zero;
            return NativeLibrary.Load(Path.Combine(Path.GetDirectoryName(typeof(Device).Assembly.Location), "libGUA.so"));
        }

        [DllImport("__Internal")] static extern IntPtr _guaCalls();

        // The analytics calls that the device received, one per line ("startSession", "logEvent c/a/l/v" ...).
        public static string[] AnalyticsCalls()
        {
            Register();
            return Marshal.PtrToStringUTF8(_guaCalls()).Split('\n', StringSplitOptions.RemoveEmptyEntries);
        }
    }
}
