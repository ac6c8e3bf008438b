using System.Text.RegularExpressions;
using Phone;
using RalteRex.Views;
using Xunit;

namespace RalteRex.Tests;

/// <summary>Home tab, show-all, blog, categories, courses, packages, the demo and paid button trees, my courses.</summary>
public class CatalogueTests
{
    const string Programming = "برنامه\u200Cنویسی";
    const string EmptyNotice = "زیر مجموعه ای برای نمایش یافت نشد";
    const string Locked = "عدم دسترسی";

    /// <summary>A new user on the demo tree of "ابزارهای پایه" (a package of "فتوشاپ مقدماتی" nobody owns).</summary>
    static Screen OnDemo()
    {
        // فتوشاپ مقدماتی costs 400,000 less 200,000, so it is not free, and it is not the new
        // user's starter course, so its first package ابزارهای پایه offers only the demo; the type
        // check makes every caller start from the demo tree.
        var screen = Harness.SignUp(Harness.NewNumber());
        screen.Tap("فتوشاپ مقدماتی");
        screen.Tap("ابزارهای پایه");
        screen.Tap("دمو");
        Assert.IsType<DemoScreenPage>(screen.Page);
        return screen;
    }

    /// <summary>
    /// Counts courses by their picture addresses, since every course image is
    /// /App_Data_Public/Products/{slug}.png; a course whose picture appears twice on one screen
    /// would count twice.
    /// </summary>
    static int Courses(string screenText) => Regex.Matches(screenText, "/App_Data_Public/Products/").Count;

    [Fact]
    public void HomeTabShowsTheCatalogueFromTheServer()
    {
        var screen = Harness.SignUp(Harness.NewNumber());
        var home = screen.Render();

        Assert.IsType<MainPage>(screen.Page);
        Assert.Contains("SlideShow/p1.png]", home);
        Assert.Contains($"[image {Harness.ServerUrl}/App_Data_Public/Categories/programming.png]", home);
        // 50%, 200,000 and 400,000 fit فتوشاپ مقدماتی (price 400,000, discount 200,000), and
        // 1404/03/08 is the first post's date, 2025-06-01 less three days, so 2025-05-29, in the
        // Iranian calendar.
        foreach (var shown in new[] { Programming, "موسیقی", "50%", "200,000 تومان", "400,000 تومان", "آلمانی برای مهاجرت", "از کجا برنامه\u200Cنویسی را شروع کنیم؟", "1404/03/08" })
            Assert.Contains(shown, home);
        Assert.Equal(6, Courses(home));   // three discounted, three newest
        Assert.Empty(screen.Errors);
    }

    /// <summary>
    /// Four seeded courses carry a discount (ASP.NET Core, MAUI, grammar, Photoshop), and the
    /// newest list holds all seven. The three newest by Added are Photoshop (day 100), German (day
    /// 90) and MAUI (day 70), so the free course, added on day 20, is off the home tab.
    /// </summary>
    [Theory]
    [InlineData("مشاهده همه", "دوره\u200Cهای با تخفیف", 4, "گرامر پیشرفته انگلیسی")]
    [InlineData("مشاهده همه #2", "جدید\u200Cترین دوره\u200Cها", 7, "رایگان")]
    public void ShowAllOpensTheWholeListUnderItsTitle(string button, string title, int count, string notOnHome)
    {
        var screen = Harness.SignUp(Harness.NewNumber());
        Assert.DoesNotContain(notOnHome, screen.Render());

        screen.Tap(button);
        var all = screen.Render();
        Assert.IsType<ShowAllProductsPage>(screen.Page);
        Assert.Contains(title, all);
        Assert.Contains(notOnHome, all);
        Assert.Equal(count, Courses(all));
        Assert.Empty(screen.Errors);
    }

    [Fact]
    public void BlogPostOpensInTheWebViewAndShowAllOpensThePosts()
    {
        var screen = Harness.SignUp(Harness.NewNumber());
        screen.Tap("از کجا برنامه\u200Cنویسی را شروع کنیم؟");
        Assert.IsType<BlogPostDetailsPage>(screen.Page);
        // The address is the same /Cms/General/DisplayPost/{slug} path that Content.PostsPage
        // links each post to.
        Assert.Contains($"[web {Harness.ServerUrl}/Cms/General/DisplayPost/start-programming]", screen.Render());

        screen.Back();
        screen.Tap("مشاهده همه #3");
        Assert.IsType<BlogPostDetailsPage>(screen.Page);
        Assert.Contains($"[web {Harness.ServerUrl}/Cms/General/DisplayPosts]", screen.Render());
        Assert.Empty(screen.Errors);
    }

    [Fact]
    public void CategoryTileOpensItsSubCategoriesAndASubCategoryItsCourses()
    {
        var screen = Harness.SignUp(Harness.NewNumber());
        screen.Tap(Programming);
        var children = screen.Render();
        Assert.IsType<CourseCategoriesPage>(screen.Page);
        foreach (var child in new[] { "وب", "موبایل", "هوش مصنوعی" })
            Assert.Contains(child, children);
        Assert.DoesNotContain(EmptyNotice, children);

        // Sub-categories are tapped by their picture, Categories/web.png; وب holds aspnet-core and
        // javascript, hence two course pictures.
        screen.Tap("web.png");
        var courses = screen.Render();
        Assert.Contains("آموزش ASP.NET Core", courses);
        Assert.Contains("جاوااسکریپت از صفر", courses);
        Assert.Equal(2, Courses(courses));
        Assert.Empty(screen.Errors);
    }

    [Theory]
    [InlineData("طراحی و گرافیک", null, "فتوشاپ مقدماتی")]   // a top category without children: its own courses
    [InlineData(Programming, "ai.png", EmptyNotice)]          // a sub-category without courses
    [InlineData("موسیقی", null, EmptyNotice)]                 // a top category with neither
    public void CategoryWithoutChildrenShowsItsCoursesOrTheEmptyNotice(string tile, string child, string shown)
    {
        var screen = Harness.SignUp(Harness.NewNumber());
        screen.Tap(tile);
        // Only the middle case taps a child; in all three cases the result must still be on
        // CourseCategoriesPage.
        if (child != null)
            screen.Tap(child);
        Assert.IsType<CourseCategoriesPage>(screen.Page);
        Assert.Contains(shown, screen.Render());
        Assert.Empty(screen.Errors);
    }

    [Fact]
    public void CourseOpensItsDetailsWithItsPackages()
    {
        var screen = Harness.SignUp(Harness.NewNumber());
        screen.Tap("آموزش ASP.NET Core");
        var details = screen.Render();
        Assert.IsType<CourseDetailsPage>(screen.Page);
        Assert.Contains("ساخت وب\u200Cسرویس و وب\u200Cسایت با ASP.NET Core از صفر تا انتشار", details);
        Assert.Contains($"[image {Harness.ServerUrl}/App_Data_Public/Packs/aspnet-core-1.png]", details);
        foreach (var package in new[] { "بخش اول: مقدمات", "بخش دوم: Web API", "بخش سوم: پروژه فروشگاه" })
            Assert.Contains(package, details);
        // Store.Add drops the last package's picture only when a course has more than two
        // packages, so two-package courses keep both pictures; taking the text after the second
        // package's name keeps the first two pictures out of this check.
        Assert.Contains("[image new_logo.png]", details.Split("بخش دوم: Web API")[1]);   // the third has no picture
        Assert.Empty(screen.Errors);
    }

    [Fact]
    public void PackageNotBoughtShowsItsDetailsAndTheDemoTreeDownToAPublicLeafsFiles()
    {
        var screen = Harness.SignUp(Harness.NewNumber());
        screen.Tap("فتوشاپ مقدماتی");
        screen.Tap("ابزارهای پایه");
        var details = screen.Render();
        Assert.IsType<PackageDetails>(screen.Page);
        // The figures come from Store.Add for the first package (i = 0) of a course with 1890
        // students: BuyCount 1890 / 2 = 945, Seen 1890 * 3 / 1 = 5670, and ranks 5, 4, 5, 4, which
        // average 4.5.
        foreach (var shown in new[] { "تعداد خرید\n945", "بازدید\n5670", "رتبه\n4.5", "ابزارهای پایه از دوره فتوشاپ مقدماتی", "[button دمو]" })
            Assert.Contains(shown, details);
        Assert.DoesNotContain("[button نمایش]", details);

        screen.Tap("دمو");
        var top = screen.Render();
        foreach (var button in new[] { "معرفی دوره", "فصل اول: مبانی", "فصل دوم: پروژه" })
            Assert.Contains(button, top);
        // فصل اول is a public branch, so the demo opens it and still lists its locked leaf جلسه ۲;
        // جلسه ۱ is a public leaf whose first file is its .m3u8 video.
        screen.Tap("فصل اول: مبانی");
        Assert.Contains("جلسه ۲: ابزارها", screen.Render());
        screen.Tap("جلسه ۱: شروع کار");
        Assert.IsType<FilePage>(screen.Page);
        Assert.Contains("ویدیو جلسه ۱", screen.Render());
        Assert.Empty(screen.Errors);
    }

    [Fact]
    public void LockedButtonInTheDemoShowsThePurchaseAlertAndALockedLeafOpensNothing()
    {
        var screen = OnDemo();
        screen.Tap("فصل دوم: پروژه");
        Assert.Equal(Locked, screen.Dialog?.Title);
        screen.Answer("OK");
        Assert.Contains("تمرین\u200Cها", screen.Render());   // a branch opens its children after the alert

        // Tapping a locked leaf shows the same alert, and after it the user stays on the demo tree
        // instead of reaching a file page.
        screen.Tap("تمرین\u200Cها");
        Assert.Equal(Locked, screen.Dialog?.Title);
        screen.Answer("OK");
        Assert.IsType<DemoScreenPage>(screen.Page);
        Assert.Empty(screen.Errors);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void BackInTheDemoAndThePaidTreeClimbsOneLevelAtATimeThenLeaves(bool paid)
    {
        // The seeded user owns ASP.NET Core, and the new user sees Photoshop's demo; Store.Tree
        // gives every package the same buttons, so the same taps work on both trees.
        var screen = paid ? Harness.SignInSeeded(Harness.Start()) : OnDemo();
        if (paid)
        {
            screen.Tap("آموزش ASP.NET Core");
            screen.Tap("بخش اول: مقدمات");
            screen.Tap("نمایش");
        }
        var tree = screen.Page;
        screen.Tap("فصل اول: مبانی");
        screen.Tap("تمرین\u200Cهای فصل اول");
        Assert.Contains("تمرین ۱: نصب", screen.Render());

        screen.Tap("back_icon.png");
        Assert.Contains("جلسه ۱: شروع کار", screen.Render());
        screen.Tap("back_icon.png");
        Assert.Same(tree, screen.Page);
        Assert.Contains("فصل دوم: پروژه", screen.Render());

        screen.Tap("back_icon.png");
        Assert.IsType<PackageDetails>(screen.Page);
        Assert.Empty(screen.Errors);
    }

    [Fact]
    public void BoughtPackageShowsThePaidTreeAndALockedLeafsFilesWithACompleteProfile()
    {
        var screen = Harness.SignInSeeded(Harness.Start());
        screen.Tap("آموزش ASP.NET Core");
        screen.Tap("بخش اول: مقدمات");
        var details = screen.Render();
        Assert.Contains("[button نمایش]", details);
        Assert.DoesNotContain("[button دمو]", details);

        screen.Tap("نمایش");
        Assert.IsType<MainScreenPage>(screen.Page);
        screen.Tap("فصل دوم: پروژه");
        Assert.Null(screen.Dialog);
        screen.Tap("تمرین\u200Cها");
        Assert.IsType<FilePage>(screen.Page);
        Assert.Contains("تمرین\u200Cهای فصل دوم", screen.Render());
        Assert.Empty(screen.Errors);
    }

    [Theory]
    [InlineData("جلسه ۲: ابزارها", typeof(CompleteProfilePage))]   // locked leaf, profile not completed
    [InlineData("جلسه ۱: شروع کار", typeof(FilePage))]             // public leaf
    public void PaidLeafOfANewUserOpens(string leaf, Type page)
    {
        // The new user owns جاوااسکریپت از صفر but has ProfileLevel 0, so the locked leaf leads to
        // CompleteProfilePage instead of its files, while the public leaf opens FilePage.
        var screen = Harness.SignUp(Harness.NewNumber());
        screen.Tap("دوره های من");
        screen.Tap("جاوااسکریپت از صفر");
        screen.Tap("مبانی زبان");
        screen.Tap("نمایش");
        screen.Tap("فصل اول: مبانی");
        screen.Tap(leaf);
        Assert.IsType(page, screen.Page);
        Assert.Empty(screen.Errors);
    }

    [Fact]
    public void MyCoursesTabListsThePaidCoursesAndACourseItsPackages()
    {
        var screen = Harness.SignInSeeded(Harness.Start());
        screen.Tap("دوره های من");
        var mine = screen.Render();
        Assert.IsType<MyProductPage>(screen.Page);
        Assert.Contains("آموزش ASP.NET Core", mine);
        Assert.Contains("برنامه\u200Cنویسی اندروید با MAUI", mine);
        // The seeded user owns two courses, ASP.NET Core and MAUI, so two course pictures show;
        // MAUI's two packages are then listed.
        Assert.Equal(2, Courses(mine));

        screen.Tap("برنامه\u200Cنویسی اندروید با MAUI");
        var packages = screen.Render();
        Assert.IsType<MyPackagePage>(screen.Page);
        Assert.Contains("رابط کاربری با XAML", packages);
        Assert.Contains("ارتباط با سرور", packages);
        Assert.Empty(screen.Errors);
    }

    [Fact]
    public void SearchSaysInDevelopmentNotificationsOpenAndShopTabIsInDevelopment()
    {
        var screen = Harness.SignUp(Harness.NewNumber());
        // The search icon only raises a dialog; answering OK must leave the user on MainPage.
        screen.Tap("search.png");
        Assert.Equal("در حال توسعه", screen.Dialog?.Title);
        screen.Answer("OK");
        Assert.IsType<MainPage>(screen.Page);

        screen.Tap("notif.png");
        Assert.IsType<NotificationsPage>(screen.Page);
        screen.Back();

        screen.Tap("فروشگاه");
        Assert.IsType<EmptyView>(screen.Page);
        Assert.Contains("این بخش در حال توسعه می باشد...", screen.Render());
        Assert.Empty(screen.Errors);
    }
}
