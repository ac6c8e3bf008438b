/*
 * Builds the app shell and registers each detail page as a route for name-based navigation. It
 * then selects HomeTab and immediately navigates to the LoginPage shell route. Routes are
 * registered before that navigation, so any page opened afterwards with GoToAsync can be found by
 * name. Each route name comes from nameof, so it is the bare class name. Renaming a page class
 * therefore changes its route, and any GoToAsync call that uses a string literal must change with
 * it.
 */
using RalteRex.Views;

namespace RalteRex
{
    public partial class AppShell : Shell
    {
        public AppShell()
        {
            InitializeComponent();

            Routing.RegisterRoute(nameof(ChangePasswordPage), typeof(ChangePasswordPage));
            Routing.RegisterRoute(nameof(LoginApp), typeof(LoginApp));
            Routing.RegisterRoute(nameof(VerificationPage), typeof(VerificationPage));
            Routing.RegisterRoute(nameof(MainPage), typeof(MainPage));
            Routing.RegisterRoute(nameof(PackageDetails), typeof(PackageDetails));
            Routing.RegisterRoute(nameof(DemoScreenPage), typeof(DemoScreenPage));
            Routing.RegisterRoute(nameof(MainScreenPage), typeof(MainScreenPage));
            // The Views. qualifier does not change the result: nameof still gives "FilePage", the
            // same name as the unqualified form.
            Routing.RegisterRoute(nameof(Views.FilePage), typeof(FilePage));
            Routing.RegisterRoute(nameof(Views.ImageViewerPage), typeof(Views.ImageViewerPage));
            Routing.RegisterRoute(nameof(Views.PdfViewerPage), typeof(Views.PdfViewerPage));
            Routing.RegisterRoute(nameof(MediaPlayerPage), typeof(MediaPlayerPage));
            Routing.RegisterRoute(nameof(AboutPage), typeof(AboutPage));
            Routing.RegisterRoute(nameof(ProfilePage), typeof(ProfilePage));
            Routing.RegisterRoute(nameof(EmptyView), typeof(EmptyView));
            Routing.RegisterRoute(nameof(MyPackagePage), typeof(MyPackagePage));
            Routing.RegisterRoute(nameof(FeedbackPage), typeof(FeedbackPage));
            Routing.RegisterRoute(nameof(CompleteProfilePage), typeof(CompleteProfilePage));
            Routing.RegisterRoute(nameof(CTS_ProfilePage), typeof(CTS_ProfilePage));
            Routing.RegisterRoute(nameof(RulesPage), typeof(RulesPage));
            Routing.RegisterRoute(nameof(NotificationsPage), typeof(NotificationsPage));
            Routing.RegisterRoute(nameof(NotificationDetailPage), typeof(NotificationDetailPage));
            Routing.RegisterRoute(nameof(UpdatePage), typeof(UpdatePage));
            Routing.RegisterRoute(nameof(CourseDetailsPage), typeof(CourseDetailsPage));
            Routing.RegisterRoute(nameof(CourseCategoriesPage), typeof(CourseCategoriesPage));
            Routing.RegisterRoute(nameof(MyProductPage), typeof(MyProductPage));
            Routing.RegisterRoute(nameof(BlogPostDetailsPage), typeof(BlogPostDetailsPage));
            Routing.RegisterRoute(nameof(ShowAllProductsPage), typeof(ShowAllProductsPage));
            Routing.RegisterRoute(nameof(WindowsPdfViewerPage), typeof(WindowsPdfViewerPage));
            Routing.RegisterRoute(nameof(FileDownloaderPage), typeof(FileDownloaderPage));
            CurrentItem = HomeTab;
            // The "//" prefix makes this an absolute route to a shell item, not one of the pages
            // registered above. The call is not awaited, so the constructor returns while
            // navigation is still in progress, with animation on.
            GoToAsync("//LoginPage", true);
        }



    }
}
