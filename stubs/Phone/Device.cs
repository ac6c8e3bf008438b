// Stand-in for the phone itself: it starts the app as Android does (the [Application] class, then the
// launcher [Activity]) on the Android stand-in's UI thread.
using System.Reflection;
using System.Reflection.Metadata;
using System.Reflection.PortableExecutable;
using Android.App;
using Android.Runtime;
using Android.StandIn;
using Microsoft.Maui;

namespace Phone
{
    public static class Device
    {
        /// <summary>
        /// Starts the app found next to this program (the assembly with an [Application] class) and
        /// returns its screen once the first page shows. <paramref name="dataFolder"/> is the phone's
        /// data folder (preferences, app files); null keeps RALTEREX_PHONE_DATA or its default.
        /// </summary>
        public static Screen Start(string dataFolder = null)
        {
            if (dataFolder != null)
                Environment.SetEnvironmentVariable(PhoneData.Setting, dataFolder);
            var app = FindApp();
            var appClass = app.GetTypes().Single(t => t.GetCustomAttribute<ApplicationAttribute>() != null);
            var launcher = app.GetTypes().Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            Outside.Clear();
            Dialog.DismissAll();
            MainLooper.Main.Restart();
            MainLooper.Main.TakeErrors();
            var activity = MainLooper.Main.Invoke(() =>
            {
                var application = (MauiApplication)Activator.CreateInstance(appClass, IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
                application.OnCreate();
                var created = (MauiAppCompatActivity)Activator.CreateInstance(launcher);
                foreach (var step in new[] { "OnCreate", "OnStart", "OnResume" })
                {
                    var method = typeof(MauiAppCompatActivity).GetMethod(step, BindingFlags.Instance | BindingFlags.NonPublic);
                    try { method.Invoke(created, method.GetParameters().Length == 1 ? new object[] { null } : null); }
                    catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Throw(e.InnerException); }
                }
                return created;
            });
            var screen = new Screen(activity);
            screen.Settle();
            return screen;
        }

        /// <summary>
        /// Loads the app package (every assembly beside this program that builds on MAUI, so that
        /// XAML finds the types of each XML namespace) and returns the one with an [Application] class.
        /// </summary>
        static Assembly FindApp()
        {
            var maui = new[] { typeof(ApplicationAttribute).Assembly.GetName().Name, typeof(Microsoft.Maui.Controls.Element).Assembly.GetName().Name };
            var package = new List<Assembly>();
            foreach (var file in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
            {
                using var pe = new PEReader(File.OpenRead(file));
                if (!pe.HasMetadata)
                    continue;
                var md = pe.GetMetadataReader();
                if (md.IsAssembly && md.AssemblyReferences.Any(r => maui.Contains(md.GetString(md.GetAssemblyReference(r).Name))))
                    package.Add(Assembly.Load(md.GetAssemblyDefinition().GetAssemblyName()));
            }
            return package.FirstOrDefault(a => a.GetTypes().Any(t => t.GetCustomAttribute<ApplicationAttribute>() != null))
                ?? throw new InvalidOperationException("No app with an [Application] class next to " + AppContext.BaseDirectory);
        }
    }
}
