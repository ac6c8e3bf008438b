/*
 * Sets up the app at startup. It applies the theme saved in shared preferences, then makes
 * AppShell the main page.
 */
using RalteRex.Services;
using RalteRex.Views;
using Microsoft.Maui.LifecycleEvents;
using Utility;
using Microsoft.Maui.Storage;
using static Microsoft.Maui.Storage.FileSystem;

namespace RalteRex
{
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();

            // This runs before AppShell is created, so the theme is already set when the shell's
            // pages are first built.
            SetThemeBasedOnUserPreferences();

            MainPage = new AppShell();
        }
        private void SetThemeBasedOnUserPreferences()
        {
            // The comparison is exact and case-sensitive, so a stored "dark" falls through to the
            // system-theme branch.
            if (SharedPreference.GetValue(SharedKeys.Theme.ToString()) == "Dark")
            {
                Current.UserAppTheme = AppTheme.Dark;
            }
            else if (SharedPreference.GetValue(SharedKeys.Theme.ToString()) == "Light")
            {
                Current.UserAppTheme = AppTheme.Light;
            }
            else
            {
                Current.UserAppTheme = AppTheme.Unspecified; // برای استفاده از تم سیستم عامل
            }
        }
    }
}
