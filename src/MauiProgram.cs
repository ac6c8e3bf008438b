using RalteRex.Models;
using RalteRex.Services;
using RalteRex.View;
using RalteRex.View.ModalView;
using RalteRex.View.ModalView.CustomAlert;
using RalteRex.Views;
using RalteRex.Views.AcademyView;
using RalteRex.Views.AuthenticationPage;
using RalteRex.Views.DemoPage;
using RalteRex.Views.MainPageItems;
using RalteRex.Views.UIEffects;
using RalteRex.Views.UnitsView;
using RalteRex.Views.SiteMap;
using CommunityToolkit.Maui;
using CommunityToolkit.Maui.Core;
using Maui.PDFView;
using Microsoft.Extensions.DependencyInjection;
using Core;
using CTS.ViewModels.SiteMapVM;
using RalteRex.Helpers;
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

          
            builder.Services.AddTransient<ApiController>();
            if (DevicePlatform.Android == DevicePlatform.Android)
            {
                builder.Services.AddTransient<ApiAndroid>();
            }
            builder.Services.AddKeyboardEntryHandler();

            builder.Services.AddSingleton<IPopupService, PopupService>();

            builder.Services.AddSingleton<LoginPage>();
           

            builder.Services.AddSingleton<SelectCustomerPage>();


            builder.Services.AddTransient<ChangePasswordPage>();

            builder.Services.AddTransient<FilterPopup>();


            builder.Services.AddTransient<CTS_ProfilePage>();
          

            builder.Services.AddTransient<CompleteProfilePage>();


            builder.Services.AddTransient<FeedbackPage>();
   

            builder.Services.AddTransient<MyPackagePage>();


            builder.Services.AddTransient<UpdatePage>();
         

            builder.Services.AddTransient<PopForm>();
         

            builder.Services.AddTransient<RulesPage>();

           

            builder.Services.AddTransient<NotificationsPage>();
            builder.Services.AddTransient<NotificationDetailPage>();

            builder.Services.AddTransient<VerificationPage>();

            builder.Services.AddTransient<ProfilePage>();


            builder.Services.AddTransient<EmptyView>();

            builder.Services.AddTransient<VersionHistoryPage>();

            builder.Services.AddTransient<PackageDetails>();

            builder.Services.AddTransient<DemoScreenPage>();
            builder.Services.AddTransient<CourseDetailsPage>();
            builder.Services.AddTransient<MyProductPage>();
            builder.Services.AddTransient<BlogPostDetailsPage>();
            builder.Services.AddTransient<ShowAllProductsPage>();

            builder.Services.AddSingleton<IAlertService, AlertService>();
            builder.Services.AddTransient<CustomAlertPage>();

            builder.Services.AddTransient<FilePage>();

            builder.Services.AddTransient<ImageViewerPage>();
            builder.Services.AddTransient<PdfViewerPage>();
            builder.Services.AddTransient<MediaPlayerPage>();
            builder.Services.AddTransient<CourseCategoriesPage>();
            builder.Services.AddTransient<WindowsPdfViewerPage>();
            builder.Services.AddTransient<FileDownloaderPage>();
            builder.Services.AddTransient<EdgeToEdgeContentPage>();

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

            builder.Services.AddTransient<SiteMapViewModel>();
            builder.Services.AddTransient<SiteMapPage>();


            return builder.Build();
        }
    }
}
