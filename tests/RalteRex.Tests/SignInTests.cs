/*
 * Drives the three sign-in pages: the number entry page, the SMS verification page for a new
 * number, and the password page for a known one. The tests cover correct and wrong codes and
 * passwords, a stored password that no longer works, one-time and forgotten-password codes, and
 * the minimum-version prompt. They also cover empty fields, the emulator warning, automatic
 * sign-in on restart and logout. Static switches on BackendServer and SecurityCheckService are
 * always reset in finally blocks because tests share them and run one at a time. ToPasswordPage
 * starts a new phone and enters a number that the server already knows.
 */
using RalteRex.Server;
using Utility;
using Xunit;

namespace RalteRex.Tests;

public class SignInTests
{
    /// <summary>
    /// These are the labels of the entries, used as field names by Type.
    /// </summary>
    const string Number = "شماره تلفن همراه", Code = "کد فعالسازی پیامکی", Password = "گذرواژه";

    [Fact]
    public void NewNumberTypesTheSmsCodeInPersianDigitsAfterAWrongOneAndReachesHome()
    {
        var number = Harness.NewNumber();
        var screen = Harness.Start();
        screen.Type(Number, number);
        screen.Tap("ورود");
        // A new number goes to the verification page.
        Assert.IsType<VerificationPage>(screen.Page);   // no security warning on a physical, unrooted phone
        Assert.Null(screen.Dialog);

        screen.Type(Code, "00000");
        screen.Tap("تائید");
        Assert.Equal("کد تایید وارد شده صحیح نیست", screen.Dialog?.Message);
        screen.Answer("OK");

        // Each ASCII digit is shifted onto the Persian digit run starting at '۰', so '3' becomes
        // '۳'.
        screen.Type(Code, string.Concat(BackendServer.Sms[number].Select(d => (char)('۰' + d - '0'))));
        // The entry shows ASCII digits, so the app converted the Persian ones as they were typed.
        Assert.Contains($"[entry {Code}: {BackendServer.Sms[number]}]", screen.Render());
        screen.Tap("تائید");
        Assert.IsType<MainPage>(screen.Page);
        Assert.Null(screen.Dialog);
        Assert.Empty(screen.Errors);
    }

    [Fact]
    public void KnownNumberSignsInWithItsPasswordAndKeepsNameAndLevel()
    {
        var screen = Harness.SignInSeeded(Harness.Start());
        Assert.IsType<MainPage>(screen.Page);
        // Sign-in stores the user's first name, number and profile level in preferences.
        Assert.Equal("علی", Harness.Pref(screen, SharedKeys.FirstName));
        Assert.Equal("09121234567", Harness.Pref(screen, SharedKeys.PhoneNumber));
        Assert.Equal("1", Harness.Pref(screen, SharedKeys.ProfileLevel));
        Assert.Empty(screen.Errors);
    }

    [Fact]
    public void WrongPasswordOnThePasswordPageShowsTheServersError()
    {
        var screen = ToPasswordPage("09121234567");
        screen.Type(Password, "000000");
        screen.Tap("شروع");
        Assert.Equal("گذرواژه وارد شده صحیح نیست", screen.Dialog?.Message);
        screen.Answer("OK");
        Assert.IsType<LoginApp>(screen.Page);
        Assert.Empty(screen.Errors);
    }

    [Fact]
    public void StoredPasswordNoLongerRightAtStartGoesToThePasswordPageAndIsCleared()
    {
        var folder = Directory.CreateTempSubdirectory("ralterex-phone-").FullName;
        var screen = Harness.SignInSeeded(Harness.Start(folder));
        screen.Invoke(() => SharedPreference.AddValue(SharedKeys.Password.ToString(), "000000"));   // changed elsewhere

        // The stored password is now wrong, so the automatic sign-in at this start fails and lands
        // on the password page.
        screen = Harness.Start(folder);
        screen.Wait();
        Assert.IsType<LoginApp>(screen.Page);
        // The stored password has been cleared to an empty string.
        Assert.Equal("", Harness.Pref(screen, SharedKeys.Password));
        Assert.Empty(screen.Errors);
    }

    [Fact]
    public void OneTimeCodeSignsIn()
    {
        var number = Harness.NewNumber();
        // Signing up first makes the number known, so ToPasswordPage reaches the password page.
        Harness.SignUp(number);
        var screen = ToPasswordPage(number);
        screen.Tap("ورود با رمز یک بار مصرف");
        Assert.Equal("رمز یک بار مصرف", screen.Dialog?.Title);
        screen.Answer("OK");

        // The one-time code is whatever the server last sent to this number.
        screen.Type("رمز یک بار مصرف", BackendServer.Sms[number]);
        screen.Tap("شروع");
        Assert.IsType<MainPage>(screen.Page);
        Assert.Empty(screen.Errors);
    }

    [Fact]
    public void ForgottenPasswordIsSentAndSigningInWithItOpensChangePassword()
    {
        var number = Harness.NewNumber();
        Harness.SignUp(number);
        var screen = ToPasswordPage(number);
        screen.Tap("کلمه عبورم را فراموش کرده‌ام");
        Assert.Equal("فراموشی رمز عبور", screen.Dialog?.Title);
        screen.Answer("OK");

        // The forgotten-password code is typed as the password, and the resulting reset flag opens
        // ChangePasswordPage.
        screen.Type(Password, BackendServer.Sms[number]);
        screen.Tap("شروع");
        screen.Wait();
        Assert.IsType<ChangePasswordPage>(screen.Page);
        Assert.Empty(screen.Errors);
    }

    [Theory]
    [InlineData("OK", true)]
    [InlineData("Cancel", false)]
    public void OlderClientIsAskedToUpdateAndOkOpensTheUpdateInTheBrowser(string answer, bool opens)
    {
        var screen = Harness.Start();
        // The minimum version must be in place before the number is submitted, and it is cleared
        // in finally so that later tests see no minimum.
        BackendServer.MinClientVersion = "99.0";
        try
        {
            screen.Type(Number, "09121234567");
            screen.Tap("ورود");
        }
        finally
        {
            BackendServer.MinClientVersion = null;
        }
        Assert.Equal("بروزرسانی", screen.Dialog?.Title);
        // The dialog shows the required version in three parts.
        Assert.Contains("99.0.0", screen.Dialog.Message);
        screen.Answer(answer);
        // Only OK opens the apk address in the browser.
        Assert.Equal(opens, screen.Opened.Contains($"browser: {Harness.ServerUrl}/App_Data_Public/App/ralterex.apk"));
        // With either answer the user stays on the number page.
        Assert.IsType<LoginPage>(screen.Page);
        Assert.Empty(screen.Errors);
    }

    [Fact]
    public void EmptyNumberCodeAndPasswordGetTheAppsOwnAlerts()
    {
        var screen = Harness.Start();
        screen.Tap("ورود");
        Assert.Equal("لطفا شماره موبایل خود را وارد کنید", screen.Dialog?.Message);
        screen.Answer("OK");

        screen.Type(Number, Harness.NewNumber());
        screen.Tap("ورود");
        // Confirm is tapped with no code typed, and the page must not change.
        screen.Tap("تائید");
        Assert.Equal("لطفا کد فعالسازی پیامکی را وارد کنید", screen.Dialog?.Message);
        screen.Answer("OK");
        Assert.IsType<VerificationPage>(screen.Page);

        screen = ToPasswordPage("09121234567");
        screen.Tap("شروع");
        Assert.Equal("لطفا گذرواژه را وارد کنید", screen.Dialog?.Message);
        screen.Answer("OK");
        Assert.IsType<LoginApp>(screen.Page);
        Assert.Empty(screen.Errors);
    }

    [Fact]
    public void OnAnEmulatorEverySignInPageShowsTheWarningAndSignsNothingIn()
    {
        // The emulator flag is switched on only for one submit. The warning must appear and the
        // same page instance must remain, so nothing was signed in.
        static void Warns(Phone.Screen screen, string field, string value, string button)
        {
            var shown = screen.Page;
            SecurityCheckService.isVirtualDevice = true;
            try
            {
                screen.Type(field, value);
                screen.Tap(button);
                Assert.Equal("هشدار امنیتی", screen.Dialog?.Title);
                screen.Answer("OK");
                screen.Wait();
            }
            finally
            {
                SecurityCheckService.isVirtualDevice = false;
            }
            Assert.Same(shown, screen.Page);
            Assert.Empty(screen.Errors);
        }

        // Each sign-in page is covered: the number page, the password page and, after a number has
        // been sent, the verification page.
        Warns(Harness.Start(), Number, "09121234567", "ورود");
        Warns(ToPasswordPage("09121234567"), Password, "123456", "شروع");
        var number = Harness.NewNumber();
        var screen = Harness.Start();
        // The number is submitted before Warns switches the flag on, so that the verification page
        // is reached first.
        screen.Type(Number, number);
        screen.Tap("ورود");
        Warns(screen, Code, BackendServer.Sms[number], "تائید");
    }

    [Fact]
    public void PrivacyLinkOpensTheRules()
    {
        var screen = Harness.Start();
        screen.Tap("حریم خصوصی");
        Assert.IsType<RulesPage>(screen.Page);
        Assert.Contains("قوانین و مقررات", screen.Render());
        Assert.Empty(screen.Errors);
    }

    [Fact]
    public void SignedInOnceTheNextStartSignsInByItself()
    {
        var folder = Directory.CreateTempSubdirectory("ralterex-phone-").FullName;
        // A full sign-in on this folder stores the credentials for the next start.
        Harness.SignInSeeded(Harness.Start(folder));

        var screen = Harness.Start(folder);
        screen.Wait();
        Assert.IsType<MainPage>(screen.Page);
        Assert.Empty(screen.Errors);
    }

    [Fact]
    public void LogoutReturnsToLoginAndTheNextStartStaysThere()
    {
        var folder = Directory.CreateTempSubdirectory("ralterex-phone-").FullName;
        var screen = Harness.SignInSeeded(Harness.Start(folder));
        screen.Tap("پروفایل");
        // Logging out returns to the number page, and a later start on the same phone stays there.
        screen.Tap("خروج از حساب");
        Assert.IsType<LoginPage>(screen.Page);

        screen = Harness.Start(folder);
        screen.Wait();
        Assert.IsType<LoginPage>(screen.Page);
        Assert.Contains("خوش آمدید", screen.Render());
        Assert.Empty(screen.Errors);
    }

    static Phone.Screen ToPasswordPage(string number)
    {
        var screen = Harness.Start();
        screen.Type(Number, number);
        screen.Tap("ورود");
        // A number the server knows leads to the password page.
        Assert.IsType<LoginApp>(screen.Page);
        return screen;
    }
}
