// Stand-in for the RalteRex app's backend API (the real server cannot be had here).
// Start: dotnet run --project stubs/Server [--urls http://127.0.0.1:5080]
// Settings: --urls or RALTEREX_SERVER_URL (default http://127.0.0.1:5080, loopback only);
//           RALTEREX_MIN_CLIENT_VERSION, the lowest app version allowed to sign in (default 1.0.0).
// Tests start it in-process instead: BackendServer.Build("http://127.0.0.1:0"), then StartAsync; the
// codes "sent by SMS" are in BackendServer.Sms. The seeded data is listed at the top of Store.cs.
using RalteRex.Server;

var at = Array.IndexOf(args, "--urls");
var url = at >= 0 && at + 1 < args.Length ? args[at + 1]
    : args.FirstOrDefault(a => a.StartsWith("--urls="))?["--urls=".Length..]
    ?? Environment.GetEnvironmentVariable("RALTEREX_SERVER_URL") ?? "http://127.0.0.1:5080";

var app = BackendServer.Build(url);
Console.WriteLine("RalteRex backend stand-in. Seeded users: 09121234567 / 123456 (profile complete), 09351234567 / 654321.");
Console.WriteLine("A new number gets its sign-up code here, as \"SMS to <number>: <code>\"; one-time codes and new passwords likewise.");
app.Run();
