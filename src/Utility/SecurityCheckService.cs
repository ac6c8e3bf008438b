/*
 * Reports whether the Android device looks rooted and whether the app runs on an emulator.
 * IsDeviceCompromised repeats the check on every read, while isVirtualDevice is set once, when the
 * static constructor first runs.
 */
namespace Utility
{
    using System;
    using System.IO;
    using Java.IO;

    public static class SecurityCheckService
    {
        public static bool isVirtualDevice;

        public static bool IsDeviceCompromised
        {
            get { return IsAndroidRooted(); }
        }

        private static bool IsAndroidRooted()
        {
            try
            {
                string[] paths = { "/system/app/Superuser.apk", "/sbin/su", "/system/bin/su", "/system/xbin/su", "/data/local/xbin/su", "/data/local/bin/su", "/system/sd/xbin/su", "/system/bin/failsafe/su", "/data/local/su" };
                // The first su file found ends the check with true; only when none exists does it
                // run "which su" and count any output line as a match.
                foreach (string path in paths)
                    if (System.IO.File.Exists(path)) return true;
                Java.Lang.Process process = Java.Lang.Runtime.GetRuntime().Exec(new string[] { "/system/xbin/which", "su" });
                try
                {
                    using (BufferedReader reader = new BufferedReader(new InputStreamReader(process.InputStream)))
                    {
                        return !string.IsNullOrEmpty(reader.ReadLine());
                    }
                }
                finally
                {
                    process.Destroy();
                }
            }
            catch (Exception ex)
            {
                // Any failure, such as the which binary not existing, counts as not rooted.
                return false;
            }
        }

        static SecurityCheckService()
        {
            switch (Microsoft.Maui.Devices.DeviceInfo.Current.DeviceType)
            {
                case Microsoft.Maui.Devices.DeviceType.Virtual:
                    isVirtualDevice = true;
                    break;
                // Physical devices and every other device type count as not virtual.
                case Microsoft.Maui.Devices.DeviceType.Physical:
                default:
                    isVirtualDevice = false;
                    break;
            }
        }
    }
}
