// Stand-in for the Android and Java binding types that the app names (no Android workload or
// device exists here): only the members the app calls.
namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public bool ResizeableActivity { get; set; }
        public Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }
        public Android.Content.PM.LaunchMode LaunchMode { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute
    {
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        ScreenLayout = 0x100,
        UiMode = 0x200,
        ScreenSize = 0x400,
        SmallestScreenSize = 0x800,
        Density = 0x1000
    }

    public enum LaunchMode
    {
        Multiple = 0,
        SingleTop = 1,
        SingleTask = 2,
        SingleInstance = 3
    }
}

namespace Android.OS
{
    public class Bundle
    {
    }

    /// <summary>
    /// Only API levels 33 to 35, numbered as on Android; the binding's enum also names every
    /// earlier level.
    /// </summary>
    public enum BuildVersionCodes
    {
        Tiramisu = 33,
        UpsideDownCake = 34,
        VanillaIceCream = 35
    }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>The stand-in phone runs Android 15.</summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.VanillaIceCream;
        }
    }
}

namespace Android.Views
{
    [Flags]
    public enum WindowManagerFlags
    {
        Secure = 0x2000
    }

    /// <summary>The activity's window; keeps its flags.</summary>
    public class Window
    {
        public WindowManagerFlags Flags { get; private set; }

        /// <summary>
        /// Only keeps the masked flags, unlike Android, where Secure also keeps the window out of
        /// screenshots and screen recordings.
        /// </summary>
        public void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask) => Flags = (Flags & ~mask) | (flags & mask);
    }
}

namespace Android.Runtime
{
    public enum JniHandleOwnership
    {
        DoNotTransfer = 0,
        TransferLocalRef = 1,
        TransferGlobalRef = 2
    }
}

namespace Java.Lang
{
    public class Runtime
    {
        static readonly Runtime current = new();

        public static Runtime GetRuntime() => current;

        /// <summary>Starts the program for real; throws when it cannot be started, as Java does.</summary>
        public Process Exec(string[] command)
        {
            // Runs the program on the host and pipes only its standard output; Java also pipes
            // standard error for reading.
            var info = new System.Diagnostics.ProcessStartInfo(command[0]) { RedirectStandardOutput = true, UseShellExecute = false };
            foreach (var arg in command.Skip(1))
                info.ArgumentList.Add(arg);
            return new Process(System.Diagnostics.Process.Start(info));
        }
    }

    public class Process
    {
        readonly System.Diagnostics.Process process;

        internal Process(System.Diagnostics.Process process) => this.process = process;

        public Stream InputStream => process.StandardOutput.BaseStream;

        /// <summary>Kills the program if it still runs and releases it, as Java's destroy() does.</summary>
        public void Destroy()
        {
            process.Kill();
            process.Dispose();
        }
    }
}

namespace Java.IO
{
    public class InputStreamReader : StreamReader
    {
        public InputStreamReader(Stream stream) : base(stream)
        {
        }
    }

    public class BufferedReader : IDisposable
    {
        readonly TextReader reader;

        public BufferedReader(TextReader reader) => this.reader = reader;

        public string ReadLine() => reader.ReadLine();

        public void Dispose() => reader.Dispose();
    }
}

namespace _Microsoft.Android.Resource.Designer
{
    public partial class ResourceConstant
    {
    }
}
