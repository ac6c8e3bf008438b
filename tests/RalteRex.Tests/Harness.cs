using Phone;
using RalteRex.Server;
using Utility;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RalteRex.Tests;

/// <summary>
/// One backend stand-in for the whole run, on a free loopback port, and a new phone (its own data
/// folder) for each start of the app. The app is process-wide, so tests run one at a time.
/// </summary>
public static class Harness
{
    static readonly Lazy<string> server = new(() =>
    {
        var app = BackendServer.Build("http://127.0.0.1:0");
        app.StartAsync().GetAwaiter().GetResult();
        var url = app.Urls.First();
        Environment.SetEnvironmentVariable("RALTEREX_SERVER_URL", url);
        return url;
    });

    static int numbers;

    public static string ServerUrl => server.Value;

    /// <summary>A phone number no other test uses, unknown to the server.</summary>
    public static string NewNumber() => $"0919{Environment.ProcessId % 1000:000}{Interlocked.Increment(ref numbers):0000}";

    /// <summary>Starts the app on a new phone, or again on the phone whose data folder is given.</summary>
    public static Screen Start(string dataFolder = null)
    {
        _ = ServerUrl;
        return Phone.Device.Start(dataFolder ?? Directory.CreateTempSubdirectory("ralterex-phone-").FullName);
    }

    /// <summary>Signs the seeded user with a complete profile in with its password; returns on the home tab.</summary>
    public static Screen SignInSeeded(Screen screen)
    {
        screen.Type("شماره تلفن همراه", "09121234567");
        screen.Tap("ورود");
        screen.Type("گذرواژه", "123456");
        screen.Tap("شروع");
        return screen;
    }

    /// <summary>A value the app keeps in its preferences.</summary>
    public static string Pref(Screen screen, SharedKeys key) => screen.Invoke(() => SharedPreference.GetValue(key.ToString()));

    /// <summary>Signs a new number up through the verification page; returns on the home tab.</summary>
    public static Screen SignUp(string number)
    {
        var screen = Start();
        screen.Type("شماره تلفن همراه", number);
        screen.Tap("ورود");
        screen.Type("کد فعالسازی پیامکی", BackendServer.Sms[number]);
        screen.Tap("تائید");
        return screen;
    }
}
