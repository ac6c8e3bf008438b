using RalteRex.Services;
using RalteRex.Views;
using Maui.PDFView;
using Microsoft.Extensions.DependencyInjection;
#if WINDOWS
using Microsoft.Maui.LifecycleEvents;
#endif

namespace RalteRex
{
    public static class MauiProgram
    {
        
        public static MauiApp CreateMauiApp()
        {
            var builder = MauiApp.CreateBuilder()
                   .UseMauiApp<App>()
            .ConfigureFonts(fonts =>
            {
                fonts.AddFont("OpenSans-Regular.ttf", "OpenSansRegular");
                fonts.AddFont("OpenSans-Semibold.ttf", "OpenSansSemibold");//بولد فونت
                fonts.AddFont("YekanBakh-Regular.ttf", "Yekan");

            });
            #region DI Container

            builder.Services.AddTransient<MainPage>();


            builder.Services.AddSingleton<LoginPage>();


            builder.Services.AddTransient<ChangePasswordPage>();


            builder.Services.AddTransient<CTS_ProfilePage>();
          

            builder.Services.AddTransient<CompleteProfilePage>();


            builder.Services.AddTransient<FeedbackPage>();
   

            builder.Services.AddTransient<MyPackagePage>();


            builder.Services.AddTransient<UpdatePage>();
         

            builder.Services.AddTransient<RulesPage>();

           

            builder.Services.AddTransient<NotificationsPage>();
            builder.Services.AddTransient<NotificationDetailPage>();

            builder.Services.AddTransient<VerificationPage>();

            builder.Services.AddTransient<ProfilePage>();


            builder.Services.AddTransient<EmptyView>();

            builder.Services.AddTransient<PackageDetails>();

            builder.Services.AddTransient<DemoScreenPage>();
            builder.Services.AddTransient<CourseDetailsPage>();
            builder.Services.AddTransient<MyProductPage>();
            builder.Services.AddTransient<BlogPostDetailsPage>();
            builder.Services.AddTransient<ShowAllProductsPage>();

            builder.Services.AddSingleton<IAlertService, AlertService>();

            builder.Services.AddTransient<FilePage>();

            builder.Services.AddTransient<ImageViewerPage>();
            builder.Services.AddTransient<PdfViewerPage>();
            builder.Services.AddTransient<MediaPlayerPage>();
            builder.Services.AddTransient<CourseCategoriesPage>();
            builder.Services.AddTransient<WindowsPdfViewerPage>();
            builder.Services.AddTransient<FileDownloaderPage>();

            builder.Services.AddSingleton<HttpClient>();
            builder.Services.AddTransient<GetService>();
            builder.Services.AddTransient<PostService>();
            builder.Services.AddSingleton<IDeviceIdentifierService, DeviceIdentifierService>();
            builder.Services.AddTransient<IFileDownloader, FileDownloader>();

            builder.Services.AddTransient<AboutPageViewModel>();
            builder.Services.AddTransient<BlogPostDetailsPageViewModel>();
            builder.Services.AddTransient<CTS_ProfilePageViewModel>();
            builder.Services.AddTransient<ChangePasswordPageViewModel>();
            builder.Services.AddTransient<CompleteProfilePageViewModel>();
            builder.Services.AddTransient<CourseCategoriesPageViewModel>();
            builder.Services.AddTransient<CourseDetailsPageViewModel>();
            builder.Services.AddTransient<DemoScreenPageViewModel>();
            builder.Services.AddTransient<FeedbackPageViewModel>();
            builder.Services.AddTransient<FileDownloaderPageViewModel>();
            builder.Services.AddTransient<FilePageViewModel>();
            builder.Services.AddTransient<ImageViewerPageViewModel>();
            builder.Services.AddTransient<LoginAppViewModel>();
            builder.Services.AddTransient<LoginPageViewModel>();
            builder.Services.AddTransient<MainPageViewModel>();
            builder.Services.AddTransient<MainScreenPageViewModel>();
            builder.Services.AddTransient<MainTabbedPageViewModel>();
            builder.Services.AddTransient<MediaPlayerPageViewModel>();
            builder.Services.AddTransient<MyPackagePageViewModel>();
            builder.Services.AddTransient<MyProductPageViewModel>();
            builder.Services.AddTransient<NotificationDetailPageViewModel>();
            builder.Services.AddTransient<NotificationsPageViewModel>();
            builder.Services.AddTransient<PackageDetailsViewModel>();
            builder.Services.AddTransient<RulesPageViewModel>();
            builder.Services.AddTransient<ShowAllProductsPageViewModel>();
            builder.Services.AddTransient<UpdatePageViewModel>();
            builder.Services.AddTransient<VerificationPageViewModel>();
            builder.Services.AddTransient<WindowsPdfViewerPageViewModel>();

            #endregion

#if WINDOWS
            builder.ConfigureLifecycleEvents(events =>
            {
                events.AddWindows(wndLifeCycleBuilder =>
                {
                    wndLifeCycleBuilder.OnWindowCreated(window =>
                    {
                        window.ExtendsContentIntoTitleBar = false;
                        var scaling = window.ScaleFactor;
                        var handle = WinRT.Interop.WindowNative.GetWindowHandle(window);
                        var id = Microsoft.UI.Win32Interop.GetWindowIdFromWindow(handle);
                        var wnd = Microsoft.UI.Windowing.AppWindow.GetFromWindowId(id);
                        if (wnd.Presenter is Microsoft.UI.Windowing.OverlappedPresenter p)
                            p.Maximize();

                        wnd.TitleBar.SetDragRectangles([new Windows.Graphics.RectInt32(0, 0, (int)(window.Bounds.Width * scaling), 48)]);
                    });
                });
            });
#endif


            return builder.Build();
        }
    }
}
