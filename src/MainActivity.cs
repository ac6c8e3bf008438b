/*
 * This is the Android launcher activity for the MAUI app. It handles the listed configuration
 * changes without being recreated, reuses one instance through SingleTask, and marks its window
 * secure.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;

namespace RalteRex
{
    [Activity(Theme = "@style/Maui.SplashTheme"        // استفاده از تم سفارشی
        , MainLauncher = true, ResizeableActivity = true, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation
        | ConfigChanges.UiMode | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize
        | ConfigChanges.Density, LaunchMode = LaunchMode.SingleTask)]
    public class MainActivity : MauiAppCompatActivity
    {
        protected override void OnCreate(Bundle? savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // The Secure flag blocks screenshots and screen recording of the window. It is set
            // after base.OnCreate, once the Window exists.
            this.Window?.SetFlags(WindowManagerFlags.Secure, WindowManagerFlags.Secure);
        }
    }
}
