/*
 * Drives the app through a harness screen that types into labelled fields, taps buttons and
 * navigates, then checks the shown page type and that no errors were recorded.
 */
using Microsoft.Maui.Controls;
using RalteRex.Server;
using Xunit;

namespace RalteRex.Tests;

public class StartTests
{
    [Fact]
    public void PhoneStartsOnTheLoginPageInASecureWindow()
    {
        var screen = Harness.Start();
        Assert.IsType<LoginPage>(screen.Page);
        Assert.True(screen.IsSecure);
        Assert.Contains("خوش آمدید", screen.Render());
        Assert.Empty(screen.Errors);
    }

    [Fact]
    public void EveryRouteAndTabOpensWithoutAnError()
    {
        var screen = Harness.SignUp(Harness.NewNumber());
        // Reads the private static route table of Routing by reflection, so every registered route
        // gets visited; a renamed field would make GetValue fail.
        var routes = ((System.Collections.IDictionary)typeof(Routing)
            .GetField("s_routes", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic)
            .GetValue(null)).Keys.Cast<string>().ToList();
        foreach (var tab in new[] { "//profile", "//mypack", "//shop", "//home" })
            screen.GoTo(tab);
        // Without this check, an empty table would let the loop below pass without visiting
        // anything.
        Assert.Contains(nameof(FileDownloaderPage), routes);
        foreach (var route in routes)
        {
            screen.GoTo(route);
            screen.Back();
        }
        Assert.Empty(screen.Errors);
    }

    [Fact]
    public void NewNumberSignsUpWithTheSmsCodeAndReachesTheHomeTab()
    {
        var number = Harness.NewNumber();
        var screen = Harness.Start();
        screen.Type("شماره تلفن همراه", number);
        screen.Tap("ورود");
        Assert.IsType<VerificationPage>(screen.Page);

        // The code comes from the test backend's SMS record for this number, which exists only
        // after the login page submitted it.
        screen.Type("کد فعالسازی پیامکی", BackendServer.Sms[number]);
        screen.Tap("تائید");
        Assert.IsType<MainPage>(screen.Page);
        Assert.Empty(screen.Errors);
    }
}
