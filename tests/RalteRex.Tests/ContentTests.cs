/*
 * Drives the app through a leaf's file page and checks where each kind of file goes. Images open
 * in a viewer that can be dragged, PDFs are downloaded into the cache and shown, and audio and
 * video play in a media player that stops when the user leaves. Archives go through the downloader
 * page into the downloads folder, and any other type only raises an alert. OnIntroFiles signs up a
 * new number and opens the intro leaf through ToFiles, the same Shell route the button pages use.
 * GetFile rebuilds the server address that a viewer is expected to render, and the returned phone
 * number is looked for as the on-screen watermark.
 */
using CommunityToolkit.Maui.Views;
using Microsoft.Maui.Controls;
using Phone;
using RalteRex.Server;
using RalteRex.Services;
using RalteRex.Views;
using Xunit;

namespace RalteRex.Tests;

/// <summary>A leaf's files and their viewers, the download page and the update page.</summary>
public class ContentTests
{
    /// <summary>The public leaf "معرفی دوره" of the first package of "آموزش ASP.NET Core": one file of each kind.</summary>
    static readonly Guid IntroLeaf = Store.G("btn:aspnet-core-1:intro");

    /// <summary>
    /// The FileId is itself Store.G of a key made from the leaf's Guid and a position, so index 0
    /// is the leaf's first file. This is the same address the viewers are expected to render.
    /// </summary>
    static string GetFile(string leafKey, int index) =>
        $"{Harness.ServerUrl}/Api/V1/File/GetFile?FileId={Store.G($"file:{Store.G(leafKey)}:{index}")}";

    /// <summary>To a leaf's file page as the button pages go there: the ButtonId query value is a Guid.</summary>
    static void ToFiles(Screen screen, Guid leaf)
    {
        // The navigation task is discarded inside Invoke, and Wait is called before the page type
        // is asserted.
        screen.Invoke(() => { _ = Shell.Current.GoToAsync(nameof(FilePage), new Dictionary<string, object> { ["ButtonId"] = leaf }); });
        screen.Wait();
        Assert.IsType<FilePage>(screen.Page);
    }

    /// <summary>A new user on the intro leaf's file page.</summary>
    static (Screen Screen, string Number) OnIntroFiles()
    {
        var number = Harness.NewNumber();
        // Every caller gets a fresh user, so no earlier test's server state reaches the file page.
        var screen = Harness.SignUp(number);
        ToFiles(screen, IntroLeaf);
        return (screen, number);
    }

    [Fact]
    public void LeafButtonShowsItsFilesEachWithTheIconOfItsType()
    {
        // These are the same steps as Harness.SignInSeeded, followed by taps down the course tree
        // to the leaf.
        var screen = Harness.Start();
        screen.Type("شماره تلفن همراه", "09121234567");
        screen.Tap("ورود");
        screen.Type("گذرواژه", "123456");
        screen.Tap("شروع");
        screen.Tap("آموزش ASP.NET Core");
        screen.Tap("بخش اول: مقدمات");
        screen.Tap("نمایش");
        screen.Tap("معرفی دوره");

        Assert.IsType<FilePage>(screen.Page);
        // Render puts each image as a line "- [image name]" with its label on the following line.
        var lines = screen.Render().Split(Environment.NewLine);
        // The range stops one short of the end so that lines[i + 1] exists. [9..^1] drops the
        // nine-character "- [image " prefix and the closing bracket, so "- [image video.png]"
        // gives "video.png". ToDictionary would throw if two files shared a label.
        var icons = Enumerable.Range(0, lines.Length - 1).Where(i => lines[i].StartsWith("- [image "))
            .ToDictionary(i => lines[i + 1].Trim(), i => lines[i][9..^1]);
        // Two images share one icon and two archives share another, while the file of an
        // unsupported type gets its own icon.
        Assert.Equal(new Dictionary<string, string>
        {
            ["پوستر دوره"] = "image.png", ["نمونه کار"] = "image.png", ["سرفصل‌ها"] = "document.png",
            ["پیش‌نمایش صوتی"] = "music.png", ["ویدیو معرفی"] = "video.png", ["فایل‌های تمرین"] = "archive.png",
            ["پروژه نمونه"] = "archive.png", ["راهنمای دوره"] = "new_logo.png",
        }, icons);
        Assert.Empty(screen.Errors);
    }

    [Fact]
    public void ImageOpensInTheViewerWithTheWatermarkFollowsADragAndCloseReturns()
    {
        var (screen, number) = OnIntroFiles();
        screen.Tap("پوستر دوره");

        Assert.IsType<ImageViewerPage>(screen.Page);
        var text = screen.Render();
        // The poster is the leaf's file at index 0, and the viewer shows its server address.
        Assert.Contains($"[image {GetFile("btn:aspnet-core-1:intro", 0)}]", text);
        Assert.Contains(number, text);

        // Two drags: the image follows each, the second from where the first left it.
        var image = screen.Invoke(() => (Image)((ImageViewerPage)screen.Page).FindByName("MainImage"));
        var pan = (IPanGestureController)image.GestureRecognizers.OfType<PanGestureRecognizer>().Single();
        foreach (var (x, y) in new[] { (40.0, 30.0), (-10.0, 5.0) })
            screen.Invoke(() => { pan.SendPanStarted(image, 1); pan.SendPan(image, x, y, 1); pan.SendPanCompleted(image, 1); });
        // The expected position is 40 - 10 = 30 and 30 + 5 = 35, which only holds if the second
        // drag starts from the translation the first one left.
        Assert.Equal((30.0, 35.0), screen.Invoke(() => (image.TranslationX, image.TranslationY)));

        screen.Tap("✕");
        Assert.IsType<FilePage>(screen.Page);
        Assert.Empty(screen.Errors);
    }

    [Fact]
    public void PdfOpensInTheViewerAsTheDownloadedLocalFileWithTheWatermark()
    {
        var (screen, number) = OnIntroFiles();
        screen.Tap("سرفصل‌ها");
        screen.Wait();

        Assert.IsType<PdfViewerPage>(screen.Page);
        var text = screen.Render();
        Assert.Contains(number, text);
        // The single "[pdf …]" line is cut with [5..^1] to drop "[pdf " and the closing bracket,
        // which leaves the local path.
        var path = text.Split(Environment.NewLine).Single(l => l.StartsWith("[pdf "))[5..^1];
        Assert.StartsWith(screen.Invoke(() => Microsoft.Maui.Storage.FileSystem.CacheDirectory), path);
        // The downloaded file must begin with the PDF signature, not an error page.
        Assert.StartsWith("%PDF", System.IO.File.ReadAllText(path));
        Assert.Empty(screen.Errors);
    }

    [Theory]
    [InlineData("پیش‌نمایش صوتی", 3)]   // .mp3: the app builds the file's address
    [InlineData("ویدیو معرفی", 4)]       // .m3u8: the server gives the media address
    public void AudioAndVideoPlayTheirAddressAndLeavingStopsThePlayer(string file, int index)
    {
        var (screen, number) = OnIntroFiles();
        screen.Tap(file);

        Assert.IsType<MediaPlayerPage>(screen.Page);
        var text = screen.Render();
        // Both kinds render the same GetFile address marked as playing, whichever way the app
        // obtained it.
        Assert.Contains($"[media {GetFile("btn:aspnet-core-1:intro", index)} (playing)]", text);
        Assert.Contains(number, text);

        // The player is taken before Back so that its state can still be read after its page is
        // gone.
        var player = screen.Invoke(() => ((Grid)((ContentPage)screen.Page).Content).Children.OfType<MediaElement>().Single());
        screen.Back();
        Assert.IsType<FilePage>(screen.Page);
        Assert.False(player.IsPlaying);
        Assert.Empty(screen.Errors);
    }

    [Theory]
    [InlineData("فایل‌های تمرین", ".zip", "PK")]
    [InlineData("پروژه نمونه", ".rar", "Rar!")]
    public void ArchiveDownloadsIntoTheDownloadsFolderWithProgressAndTheSuccessAlert(string file, string extension, string magic)
    {
        var (screen, _) = OnIntroFiles();
        screen.Tap(file);
        Assert.IsType<FileDownloaderPage>(screen.Page);
        Assert.Contains("آماده برای دانلود", screen.Render());

        screen.Tap("دانلود");
        screen.Wait();
        Assert.Equal("دانلود موفق", screen.Dialog?.Title);
        screen.Answer("OK");

        var text = screen.Render();
        // The saved name is the file's label plus its extension.
        Assert.Contains(file + extension, text);
        Assert.Contains("[progress 100%]", text);
        Assert.Contains("دانلود با موفقیت کامل شد", text);
        var saved = Path.Combine(screen.Invoke(() => FileDownloader.DownloadsFolder), file + extension);
        Assert.StartsWith(magic, System.IO.File.ReadAllText(saved));
        Assert.Empty(screen.Errors);
    }

    [Fact]
    public void FailingDownloadAddressShowsTheErrorAlert()
    {
        var screen = Harness.SignUp(Harness.NewNumber());
        // The address is escaped because it travels as a query value inside a route. The test
        // expects the download from it to fail.
        var bad = Uri.EscapeDataString(Harness.ServerUrl + "/App_Data_Public/Downloads/nothing.zip");
        screen.GoTo($"FileDownloaderPage?DownloadUrl={bad}&FileName=nothing.zip");

        screen.Tap("دانلود");
        screen.Wait();
        Assert.Equal("خطا", screen.Dialog?.Title);
        Assert.StartsWith("خطا در دانلود", screen.Dialog.Message);
        screen.Answer("OK");
        Assert.Contains("خطا در دانلود", screen.Render());
        // A failed download must not leave a file behind.
        Assert.False(System.IO.File.Exists(Path.Combine(screen.Invoke(() => FileDownloader.DownloadsFolder), "nothing.zip")));
        Assert.Empty(screen.Errors);
    }

    [Fact]
    public void FileOfAnotherTypeShowsTheNotSupportedAlert()
    {
        var (screen, _) = OnIntroFiles();
        screen.Tap("راهنمای دوره");

        // An unsupported type keeps the user on the file page.
        Assert.IsType<FilePage>(screen.Page);
        Assert.Equal("نامعتبر", screen.Dialog?.Title);
        Assert.Contains("پشتیبانی نمیشود", screen.Dialog.Message);
        Assert.Empty(screen.Errors);
    }

    [Fact]
    public void LockedLeafOfACourseNotOwnedShowsNoFiles()
    {
        var screen = Harness.SignUp(Harness.NewNumber());
        // A new user owns no course, so this leaf is locked.
        ToFiles(screen, Store.G("btn:aspnet-core-1:s2"));

        var text = screen.Render();
        Assert.Contains("فایلی برای نمایش یافت نشد", text);
        // No file rows are rendered at all.
        Assert.DoesNotContain("[image", text);
        Assert.Empty(screen.Errors);
    }

    [Fact]
    public void UpdatePageDownloadsTheUpdateWithProgressAndCancelGoesBack()
    {
        var screen = Harness.SignUp(Harness.NewNumber());
        screen.GoTo("UpdatePage");
        Assert.IsType<UpdatePage>(screen.Page);

        screen.Tap("دانلود");
        screen.Wait();
        Assert.Equal("دانلود موفق", screen.Dialog?.Title);
        screen.Answer("OK");
        Assert.Contains("[progress 100%]", screen.Render());
        // The update is saved as an apk, which starts with the zip prefix.
        Assert.StartsWith("PK", System.IO.File.ReadAllText(Path.Combine(screen.Invoke(() => FileDownloader.DownloadsFolder), "Lorsavo.apk")));

        // Cancel leaves the update page for the main page.
        screen.Tap("لغو");
        Assert.IsType<MainPage>(screen.Page);
        Assert.Empty(screen.Errors);
    }
}
