/*
 * Drives the profile tab and the pages reached from it. These cover the theme switch persisted
 * across restarts, the about page's contact links and the complete-profile form with its
 * validation. They also cover password change after a reset, feedback and notifications. Server
 * exposes the backend's store directly, so tests can check what actually reached it, not just what
 * the screen shows. Several tests walk a table of steps, where each step fills one more field,
 * taps submit and must see the next alert in order. Tests that restart the app pass the same data
 * folder to Harness.Start so the phone keeps its preferences.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Phone;
using RalteRex.Server;
using Utility;
using Xunit;

namespace RalteRex.Tests;

public class ProfileTests
{
    /// <summary>
    /// This is the store the tests inspect for users, feedback and notices.
    /// </summary>
    static Store Server => BackendServer.Last;

    /// <summary>
    /// The theme is read on the app thread through Invoke.
    /// </summary>
    static AppTheme Theme(Screen screen) => screen.Invoke(() => Application.Current.UserAppTheme);

    /// <summary>Signs a new number up and opens the profile tab's item showing <paramref name="item"/>.</summary>
    static Screen Open(string number, string item)
    {
        var screen = Harness.SignUp(number);
        screen.Tap("پروفایل");
        screen.Tap(item);
        return screen;
    }

    static void SignInWithPassword(Screen screen, string password)
    {
        screen.Type("گذرواژه", password);
        screen.Tap("شروع");
    }

    /// <summary>A new number signed up, then signed in again on the same phone with a forgotten-password SMS:
    /// the reset flag opens the change password page.</summary>
    static Screen OnChangePasswordAfterReset(string number)
    {
        // Both starts share this folder, so the second one runs on the same phone as the sign-up.
        var folder = Directory.CreateTempSubdirectory("ralterex-phone-").FullName;
        var screen = Harness.Start(folder);
        screen.Type("شماره تلفن همراه", number);
        screen.Tap("ورود");
        screen.Type("کد فعالسازی پیامکی", BackendServer.Sms[number]);
        screen.Tap("تائید");
        // The second start offers the forgotten-password link, and tapping it makes the server
        // send a new SMS code.
        screen = Harness.Start(folder);
        screen.Tap("کلمه عبورم را فراموش کرده‌ام");
        screen.Answer("OK");
        // Sms[number] now holds the newest code, and signing in with it sets the reset flag that
        // leads to ChangePasswordPage.
        SignInWithPassword(screen, BackendServer.Sms[number]);
        Assert.IsType<ChangePasswordPage>(screen.Page);
        return screen;
    }

    static void AssertAlert(Screen screen, string message)
    {
        // With Dialog?.Message, a missing dialog fails as a null mismatch instead of throwing.
        Assert.Equal(message, screen.Dialog?.Message);
        screen.Answer("OK");
    }

    [Fact]
    public void ProfileTabShowsTheUserAndItsDarkModeSwitchIsKeptForTheNextStart()
    {
        // The folder is kept so that the restarts below reuse this phone's preferences.
        var folder = Directory.CreateTempSubdirectory("ralterex-phone-").FullName;
        var screen = Harness.SignInSeeded(Harness.Start(folder));
        screen.Tap("پروفایل");
        var text = screen.Render();
        Assert.Contains("علی رضایی", text);
        Assert.Contains("09121234567", text);
        Assert.Contains("نسخه 1.0.0", text);
        // The dark icon is offered while the theme is not dark. Tapping it switches to Dark and
        // the icon flips to light.png.
        Assert.Contains("[image dark.png]", text);

        screen.Tap("dark.png");
        Assert.Equal(AppTheme.Dark, Theme(screen));
        Assert.Contains("[image light.png]", screen.Render());

        screen = Harness.Start(folder);   // signs in again with the stored password
        Assert.Equal(AppTheme.Dark, Theme(screen));
        screen.Tap("پروفایل");
        screen.Tap("light.png");
        Assert.Equal(AppTheme.Light, Theme(screen));
        Assert.Contains("[image dark.png]", screen.Render());
        // A third start must read Light back, so both directions of the switch are persisted.
        Assert.Equal(AppTheme.Light, Theme(Harness.Start(folder)));
        Assert.Empty(screen.Errors);
    }

    [Fact]
    public void AboutPageHandsEachContactToItsApp()
    {
        var screen = Open(Harness.NewNumber(), "درباره ما");
        Assert.IsType<AboutPage>(screen.Page);
        Assert.Contains("نسخه 1.0.0", screen.Render());
        // Each tap adds one entry to screen.Opened, and the list below must match both the order
        // and the contents.
        foreach (var item in new[] { "اینستاگرام", "تلگرام", "ایمیل", "وبسایت", "پشتیبانی" })
            screen.Tap(item);
        Assert.Equal(new[]
        {
            "launcher: https://www.instagram.com/helpdeskapp",
            "launcher: tg://resolve/?domain=helpdeskchannel",
            "mail: to support@helpdesk.example; subject پشتیبانی نرم افزار; body سلام چه کمکی از دست ما برمیاد؟",
            "browser: https://helpdesk.example/",
            "dialer: 02155501234",
        }, screen.Opened);
        Assert.Empty(screen.Errors);
    }

    [Fact]
    public void CompleteProfileSavesAFullFormAndLoadsItBack()
    {
        var number = Harness.NewNumber();
        var screen = Open(number, "پروفایل من");
        Assert.Contains("یزد", screen.Render());   // the states came from the server
        screen.Pick("جنسیت", "خانم");
        screen.Type("نام", "مریم");
        screen.Type("نام خانوادگی", "کریمی");
        screen.Type("کد ملی", "0012345679");
        screen.Type("ایمیل", "maryam@example.com");
        screen.Pick("استان", "فارس");
        screen.Type("شهر", "شیراز");
        screen.Tap("ثبت");

        // After a successful save the app is back on the profile page. The server holds every form
        // value with a profile level of 1, and the app mirrors that level in its preferences.
        Assert.IsType<CTS_ProfilePage>(screen.Page);
        var user = Server.Users[number];
        Assert.Equal((1, "مریم", "کریمی", "0012345679", "maryam@example.com", Store.FemaleId, "3", "شیراز"),
            (user.ProfileLevel, user.FirstName, user.LastName, user.NationalCode, user.EmailAddress, user.GenderId, user.StateId, user.CityName));
        Assert.Equal("1", Harness.Pref(screen, SharedKeys.ProfileLevel));

        // Reopening the form must load the saved values back into the pickers and entries.
        screen.Tap("پروفایل من");
        var text = screen.Render();
        Assert.Contains("[picker جنسیت: خانم]", text);
        Assert.Contains("[entry نام: مریم]", text);
        Assert.Contains("[picker استان: فارس]", text);
        Assert.Contains("[entry شهر: شیراز]", text);
        Assert.Empty(screen.Errors);
    }

    [Fact]
    public void CompleteProfileAlertsEachMissingOrWrongFieldAndAServerRefusal()
    {
        var number = Harness.NewNumber();
        var screen = Open(number, "پروفایل من");
        // The alert names the first field still missing or invalid, so the steps fill the fields
        // in form order. One national code fails its control digit and the next one passes. The
        // final e-mail passes the app's check, but the server refuses it.
        var steps = new (Action Fill, string Alert)[]
        {
            (() => { }, "لطفا جنسیت را به درستی انتخاب نمایید"),
            (() => screen.Pick("جنسیت", "آقا"), "لطفا نام را به درستی وارد نمایید"),
            (() => screen.Type("نام", "رضا"), "لطفا نام خانوادگی را به درستی وارد نمایید"),
            (() => screen.Type("نام خانوادگی", "کریمی"), "لطفا  کد ملی  را به درستی وارد نمایید"),
            (() => screen.Type("کد ملی", "0012345678"), "لطفا  کد ملی  را به درستی وارد نمایید"),
            (() => screen.Type("کد ملی", "0012345679"), "لطفا ایمیل را به درستی وارد نمایید"),
            (() => screen.Type("ایمیل", "reza@example"), "لطفا  استان را به درستی انتخاب نمایید"),
            (() => screen.Pick("استان", "اصفهان"), "لطفا شهر را به درستی وارد نمایید"),
            (() => screen.Type("شهر", "اصفهان"), "خطایی رخ داده است"),   // the server refuses the e-mail
        };
        foreach (var (fill, alert) in steps)
        {
            fill();
            screen.Tap("ثبت");
            AssertAlert(screen, alert);
        }
        Assert.IsType<CompleteProfilePage>(screen.Page);
        // Because every submit failed, the profile level on the server is still 0.
        Assert.Equal(0, Server.Users[number].ProfileLevel);
        Assert.Empty(screen.Errors);
    }

    [Fact]
    public void ChangePasswordAfterAResetSendsTheOldHashAndClearsTheFlag()
    {
        var number = Harness.NewNumber();
        var screen = OnChangePasswordAfterReset(number);
        screen.Type("گذرواژه جدید", "abcdef");
        screen.Type("تکرار گذرواژه", "abcdef");
        screen.Tap("ثبت");

        AssertAlert(screen, "گذرواژه شما باموفقیت تغییر یافت");
        var user = Server.Users[number];
        // The server now holds the SHA-1 of the new password and has cleared the reset flag. The
        // phone stores the plain new password and "false".
        Assert.Equal(Store.Sha1("abcdef"), user.PasswordHash);
        Assert.False(user.IsResetPassword);
        Assert.Equal("abcdef", Harness.Pref(screen, SharedKeys.Password));
        Assert.Equal("false", Harness.Pref(screen, SharedKeys.IsResetPassword));
        Assert.Empty(screen.Errors);
    }

    [Fact]
    public void ChangePasswordAlertsEmptyShortAndMismatchedEntries()
    {
        var screen = Open(Harness.NewNumber(), "تغییر رمز عبور");
        // These cases are an empty pair, one under six characters and a mismatched pair, each
        // checked by the app before anything is sent.
        var steps = new (string Password, string Again, string Alert)[]
        {
            ("", "", "لطفا گذرواژه و تکرار آن را به درستی وارد نمایید"),
            ("abc", "abc", "گذرواژه حداقل باید دارای 6 کاراکتر باشد"),
            ("abcdef", "abcdeg", "گذرواژه و تکرار آن برابر نیستند"),
        };
        foreach (var (password, again, alert) in steps)
        {
            screen.Type("گذرواژه جدید", password);
            screen.Type("تکرار گذرواژه", again);
            screen.Tap("ثبت");
            AssertAlert(screen, alert);
        }
        Assert.Empty(screen.Errors);
    }

    [Fact]
    public void ChangePasswordRefusedByTheServerShowsTheErrorAndKeepsThePassword()
    {
        var number = Harness.NewNumber();
        var screen = OnChangePasswordAfterReset(number);
        // The code is captured before the second reset, because after it Sms[number] holds a
        // different code.
        var signedInWith = BackendServer.Sms[number];
        // The password is reset again from elsewhere, so the old one this phone sends is wrong.
        using (var http = new HttpClient())
            http.GetAsync($"{Harness.ServerUrl}/api/v1/Account/ForgottenPassword?CellPhoneNumber={number}").Result.EnsureSuccessStatusCode();
        screen.Type("گذرواژه جدید", "abcdef");
        screen.Type("تکرار گذرواژه", "abcdef");
        screen.Tap("ثبت");

        AssertAlert(screen, "خطایی رخ داده است");
        // The server hash is still that of the newest code, so the change was not applied.
        Assert.Equal(Store.Sha1(BackendServer.Sms[number]), Server.Users[number].PasswordHash);
        // The phone keeps the password it signed in with.
        Assert.Equal(signedInWith, Harness.Pref(screen, SharedKeys.Password));
        Assert.Empty(screen.Errors);
    }

    [Fact]
    public void FeedbackReachesTheServerWithTheDeviceInfo()
    {
        var number = Harness.NewNumber();
        var screen = Open(number, "تماس با ما");
        screen.Pick("انتخاب نوع پیام", "گزارش خطا و مشکلات");
        screen.Type("متن پیام...", "صفحه ورود کند باز می‌شود");
        screen.Tap("ارسال بازخورد #2");

        AssertAlert(screen, "پیام شما توسط تیم پشتیبانی دریافت شد از پیام ارزشمند شما سپاسگزاریم");
        // The editor is emptied after a successful send.
        Assert.Contains("[editor متن پیام...: ]", screen.Render());
        var sent = Server.Feedbacks.Single(f => f.Phone == number);
        Assert.Equal(("گزارش خطا و مشکلات", "صفحه ورود کند باز می‌شود"), (sent.Subject, sent.Message));
        // The device info is computed on the app thread so it matches what the app sent.
        Assert.Equal(screen.Invoke(Util.GetDeviceInfo), sent.DeviceInfo);
        Assert.Empty(screen.Errors);
    }

    [Fact]
    public void FeedbackAlertsNoTypeNoTextAndKeepsTheTextTheServerRefused()
    {
        var number = Harness.NewNumber();
        var screen = Open(number, "تماس با ما");
        screen.Tap("ارسال بازخورد #2");
        AssertAlert(screen, "لطفا نوع پیام خود را انتخاب نمایید");
        screen.Pick("انتخاب نوع پیام", "سایر");
        screen.Tap("ارسال بازخورد #2");
        AssertAlert(screen, "لطفا ابتدا پیام خود را بنویسید");

        // Whitespace gets past the app's empty-text check, and the server then refuses it. The
        // text stays in the editor and nothing is stored.
        screen.Type("متن پیام...", "   ");
        screen.Tap("ارسال بازخورد #2");
        AssertAlert(screen, "موضوع و متن پیام را وارد کنید");
        Assert.Contains("[editor متن پیام...:    ]", screen.Render());
        Assert.DoesNotContain(Server.Feedbacks, f => f.Phone == number);
        Assert.Empty(screen.Errors);
    }

    [Fact]
    public void NotificationsComeFromTheServerAndADeletedOneIsGoneFromTheNextList()
    {
        var number = Harness.NewNumber();
        var screen = Harness.SignUp(number);
        screen.Tap("notif.png");
        Assert.IsType<NotificationsPage>(screen.Page);
        var text = screen.Render();
        // Every notice the server holds appears in the list.
        foreach (var notice in Server.Notices)
            Assert.Contains(notice.Title, text);

        screen.Tap("جشنواره تخفیف");
        Assert.IsType<NotificationDetailPage>(screen.Page);
        Assert.Contains("تا پایان هفته روی دوره‌های منتخب تا ۳۰ درصد تخفیف دارید.", screen.Render());
        var user = Server.Users[number];
        // Opening a notice marks it seen on the server without deleting it.
        Assert.Contains(Store.G("n2"), user.SeenNotifs);
        Assert.DoesNotContain(Store.G("n2"), user.DeletedNotifs);

        screen.Tap("حذف پیام");
        Assert.Contains(Store.G("n2"), user.DeletedNotifs);
        // Going back twice and reopening fetches the list again, which must leave out the deleted
        // notice but keep the others.
        screen.Back();
        screen.Back();
        screen.Tap("notif.png");
        text = screen.Render();
        Assert.DoesNotContain("جشنواره تخفیف", text);
        Assert.Contains("اطلاعیه پشتیبانی", text);
        Assert.Empty(screen.Errors);
    }

    [Fact]
    public void NotificationsShowTheEmptyViewOnceEveryOneIsSeen()
    {
        var screen = Harness.SignUp(Harness.NewNumber());
        screen.Tap("notif.png");
        // Each notice is opened once, which marks it seen. Once all of them are seen, the list
        // shows its empty message.
        foreach (var notice in Server.Notices)
        {
            screen.Tap(notice.Title);
            screen.Back();
        }
        screen.Back();
        screen.Tap("notif.png");
        Assert.Contains("پیغام جدیدی وجود ندارد", screen.Render());
        Assert.Null(screen.Dialog);
        Assert.Empty(screen.Errors);
    }

    [Fact]
    public void WalletChargeOpensThePageInDevelopment()
    {
        var screen = Harness.SignUp(Harness.NewNumber());
        screen.GoTo(nameof(ProfilePage));   // the wallet profile has a route but no item leads to it
        screen.Tap("افزایش اعتبار");
        // The wallet charge action leads to a placeholder page.
        Assert.IsType<EmptyView>(screen.Page);
        Assert.Contains("این بخش در حال توسعه می باشد...", screen.Render());
        Assert.Empty(screen.Errors);
    }
}
