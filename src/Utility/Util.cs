/*
 * Gathers stateless helpers that describe the device and format or validate text. GetDeviceInfo
 * combines MAUI device and app information with the Android SDK level, so it depends on the
 * Android bindings being present. isAndroid is computed once, when the class first loads.
 */
namespace Utility
{
    using System.Net;
    using System.Net.NetworkInformation;
    using System.Net.Sockets;
    using System.Security.Cryptography;
    using Microsoft.Maui.ApplicationModel;
    using Microsoft.Maui.Devices;

    public static class Util
    {
        private static void PrintIdiom()
        {
            // Desktop, phone and tablet each print a line; any other idiom, such as a watch or a
            // TV, prints nothing.
            if (DeviceInfo.Current.Idiom == DeviceIdiom.Desktop)
            {
                Console.WriteLine("The current device is a desktop");
            }
            else if (DeviceInfo.Current.Idiom == DeviceIdiom.Phone)
            {
                Console.WriteLine("The current device is a phone");
            }
            else if (DeviceInfo.Current.Idiom == DeviceIdiom.Tablet)
            {
                Console.WriteLine("The current device is a Tablet");
            }
        }

        public static string GetDeviceInfo()
        {
            var manufacturer = DeviceInfo.Current.Manufacturer ?? "Unknown";
            var model = DeviceInfo.Current.Model ?? "Unknown";

            var platform = DeviceInfo.Current.Platform.ToString();
            var version = DeviceInfo.Current.VersionString ?? "Unknown";
            var VersionNumber = GetPlatformVersionNumber();

            string applicationVersion = AppInfo.Current.VersionString ?? "Unknown";

            // Maker M, model X, Android 14, SDK 34 and app 2.1 give "M, X / Android - 14(34) /
            // v2.1".
            return $"{manufacturer}, {model} / {platform} - {version}({VersionNumber}) / v{applicationVersion}";

        }

        public static string GetWindowsVersion()
        {
            try
            {
                using (var key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion"))
                {
                    if (key != null)
                    {
                        var productName = key.GetValue("ProductName")?.ToString() ?? "Unknown";
                        var displayVersion = key.GetValue("DisplayVersion")?.ToString() ?? "Unknown";
                        var currentBuild = key.GetValue("CurrentBuild")?.ToString() ?? "Unknown";
                        var ubr = key.GetValue("UBR")?.ToString() ?? "Unknown";

                        // A missing CurrentBuild leaves "Unknown", which int.Parse rejects, so the
                        // catch makes the whole call return "Unknown".
                        int buildNumber = int.Parse(currentBuild);

                        string winProductName = productName;
                        // Builds from 22000 up have their name moved from Windows 10 to Windows
                        // 11: build 22631 with "Windows 10 Pro" becomes "Windows 11 Pro".
                        if (buildNumber >= 22000 && productName.Contains("Windows 10"))
                        {
                            winProductName = productName.Replace("Windows 10", "Windows 11");
                        }

                        // The result looks like "Windows 11 Pro,23H2(22631.2861)", with no space
                        // after the comma.
                        return $"{winProductName},{displayVersion}({currentBuild}.{ubr})";




                    }
                }
            }
            catch (Exception ex)
            {
            }
            // Also reached when the registry key is missing or any step throws.
            return "Unknown";
        }



        private static string GetPlatformVersionNumber()
        {
            // Reads the Android SDK level, which ties GetDeviceInfo to Android.
            return Android.OS.Build.VERSION.SdkInt.ToString();
        }


        public static string GetLocalAddress()
        {
            // Takes whichever address the resolver lists first for this host, which can be IPv6 or
            // loopback; an empty list gives the fallback text.
            var host = Dns.GetHostAddresses(Dns.GetHostName()).FirstOrDefault();

            if (host != null)
            {
                return host.ToString();
            }

            return "Could not locate IP Address";

        }



        public static string GetRandomNumber()
        {
            // The upper bound is exclusive, so values run from 0 to 999999, and the format pads
            // them: 42 becomes "000042".
            return RandomNumberGenerator.GetInt32(0, 1000000).ToString("000000");
        }

        public static string ConvertToRawHtml(string source)
        {
            // Characters are only ever dropped, so the output never exceeds the input and a buffer
            // of source.Length is enough; a null source throws here.
            char[] array = new char[source.Length];
            int arrayIndex = 0;
            bool inside = false;

            for (int i = 0; i < source.Length; i++)
            {
                char let = source[i];
                // Everything from "<" up to the next ">" is dropped, so "<b>Hi</b> x" gives "Hi
                // x"; a stray ">" is also dropped, and an unclosed "<" drops the rest of the text.
                if (let == '<')
                {
                    inside = true;
                    continue;
                }
                if (let == '>')
                {
                    inside = false;
                    continue;
                }
                if (!inside)
                {
                    array[arrayIndex] = let;
                    arrayIndex++;
                }
            }
            return new string(array, 0, arrayIndex);
        }

        public static string ConvertToPrice(this decimal number)
        {
            // Goes through text and back, then prints with group separators and no decimals:
            // 1234567.6 gives "1,234,568" in a culture that groups with commas, and zero gives an
            // empty string because "#" prints no digit for zero.
            return decimal.Parse(number.ToString(), System.Globalization.NumberStyles.Currency).ToString("#,#");
        }

        /// <summary>
        /// Ten-digit checksum. The first nine digits are weighted 10 down to 2. When sum % 11 is 2
        /// or more, the last digit must equal 11 minus it; below 2, it must equal the remainder.
        /// Example: 0012345679 has a sum of 112, a remainder of 2 and a control digit of 9. Null
        /// input or a non-digit character throws.
        /// </summary>
        public static bool CheckNationalCode(string nationalCode)
        {
            // Checked first so that indexing up to position 9 below stays in range.
            if (nationalCode.Length != 10)
                return false;
            // Ten identical digits are rejected before the checksum because some would pass it:
            // 1111111111 has a sum of 54 and a remainder of 10, so it needs a control digit of 1.
            if (nationalCode.Equals("0000000000")
                || nationalCode.Equals("1111111111")
                || nationalCode.Equals("2222222222")
                || nationalCode.Equals("3333333333")
                || nationalCode.Equals("4444444444")
                || nationalCode.Equals("5555555555")
                || nationalCode.Equals("6666666666")
                || nationalCode.Equals("7777777777")
                || nationalCode.Equals("8888888888")
                || nationalCode.Equals("9999999999"))
                return false;
            var controlNumber = Convert.ToInt32(nationalCode[9].ToString());

            var sum = 0;

            for (var i = 0; i < 9; i++)
            {
                sum += (10 - i) * (Convert.ToInt32(nationalCode[i].ToString()));
            }

            var remainOfDivision = sum % 11;

            if (remainOfDivision >= 2)
            {
                if ((11 - remainOfDivision) != controlNumber)
                    return false;
            }
            else if (remainOfDivision != controlNumber)
                return false;

            return true;
        }

        /// <summary>
        /// Evaluated once, at type initialization, and never refreshed.
        /// </summary>
        public static bool isAndroid = Microsoft.Maui.Devices.DeviceInfo.Platform == Microsoft.Maui.Devices.DevicePlatform.Android;
    }
}
