// Stand-in for the RalteRex app's backend API (the real server cannot be had here). Every endpoint
// that the app's screens call, with the shapes its code reads: each API reply is the app's
// ResponseViewModel, HTTP 200 always (the app throws away other statuses), Result the code its
// view models branch on, Data a JSON string with the app's own (PascalCase) property names.
// Nothing is sent by SMS: codes and new passwords are printed ("SMS to 0912...: 12345") and kept
// in BackendServer.Sms. The Token request header names the signed-in user where one is needed.
using System.Collections.Concurrent;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.RegularExpressions;

namespace RalteRex.Server;

/// <summary>
/// Build gives a loopback-only web app with one freshly seeded Store, merges doubled slashes in
/// request paths and runs requests one at a time through a semaphore, because the handlers change
/// plain collections. Map registers the routes, and R wraps each reply, turning non-string data
/// into a JSON string. ClientLogin checks the client version and phone, then accepts a typed code,
/// issues a sign-up code (411), asks for a password (416), or accepts a one-time code or the stored
/// hash. On success it stores a random session token and returns it in the Token header. Denied
/// gates locked leaves and their media on sign-in, package ownership and a completed profile.
/// </summary>
public sealed record LoginRequest(string? CellPhoneNumber, string? Password, string? VerificationKey, string? ClientVersion, bool IsClientLogin);
public sealed record ChangePasswordRequest(string? OldPassword, string? NewPassword);
public sealed record RegisterRequest(string? FirstName, string? LastName, string? CityName, string? EmailAddress, string? NationalCode, string? GenderId, string? StateId);
public sealed record FeedbackRequest(string? Subject, string? Message, string? DeviceInfo);
public sealed record NotifSeenRequest(Guid NotifId, bool UserHaveSeen, bool UserHaveDeleted);
public sealed record Msg(string Message);
public sealed record Reply(int Result, string? Data, Msg[] Errors, Msg[] Information, Msg[] Warnings);

public static class BackendServer
{
    /// <summary>What was last "sent by SMS" to each phone number (sign-up code, one-time code or new
    /// password), by any server of this process.</summary>
    public static readonly ConcurrentDictionary<string, string> Sms = new();

    /// <summary>When set (tests), the lowest client version allowed to sign in, in place of the one
    /// read from RALTEREX_MIN_CLIENT_VERSION at Build, for every server of this process.</summary>
    public static string? MinClientVersion;

    /// <summary>The data of the server built last in this process, so tests can see what it received.</summary>
    public static Store? Last { get; private set; }

    static readonly JsonSerializerOptions Json = new() { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    /// <summary>A server with freshly seeded data that will listen on url (loopback only; port 0 picks a
    /// free one, read app.Urls after StartAsync). The lowest client version it lets sign in comes
    /// from RALTEREX_MIN_CLIENT_VERSION (default 1.0.0).</summary>
    public static WebApplication Build(string url)
    {
        if (!new Uri(url).IsLoopback) throw new ArgumentException($"The stand-in server listens on loopback only, not on {url}.");
        var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = [] });
        builder.WebHost.UseUrls(url);
        builder.Logging.SetMinimumLevel(LogLevel.Warning).AddFilter("Microsoft.Hosting.Lifetime", LogLevel.Information);
        var app = builder.Build();
        var store = new Store(Ver(Environment.GetEnvironmentVariable("RALTEREX_MIN_CLIENT_VERSION") ?? "1.0.0")
            ?? throw new ArgumentException("RALTEREX_MIN_CLIENT_VERSION is not a version"));
        Last = store;
        var gate = new SemaphoreSlim(1);   // one request at a time: the data is plain collections
        app.Use(async (ctx, next) =>
        {
            // Urls paths that start with "/" arrive as "//api/v1/...".
            var path = ctx.Request.Path.Value ?? "";
            if (path.Contains("//")) ctx.Request.Path = Regex.Replace(path, "/{2,}", "/");
            await gate.WaitAsync();
            try { await next(ctx); } finally { gate.Release(); }
        });
        app.UseRouting();
        Map(app, store);
        return app;
    }

    static IResult R(int result, object? data = null, string? error = null, string? info = null) =>
        Results.Json(new Reply(result, data switch { null => null, string s => s, _ => JsonSerializer.Serialize(data, Json) },
            error is null ? [] : [new(error)], info is null ? [] : [new(info)], []), Json);
    static IResult Ok(object? data = null, string? info = null) => R(200, data, info: info);
    static IResult Err(int result, string message) => R(result, error: message);
    static IResult NoToken() => Err(401, "نشست شما معتبر نیست، لطفا دوباره وارد شوید");

    /// <summary>"1.0" and "1.0.0" are the same version here.</summary>
    static Version? Ver(string? v) => Version.TryParse(v, out var x) ? new(x.Major, x.Minor, Math.Max(x.Build, 0), Math.Max(x.Revision, 0)) : null;
    static Guid? Id(string? s) => Guid.TryParse(s, out var g) ? g : null;
    static string Root(HttpRequest r) => $"{r.Scheme}://{r.Host}";

    static string Send(string phone, string text, string what)
    {
        Sms[phone] = text;
        Console.WriteLine($"SMS to {phone}: {text}   ({what})");
        return text;
    }

    static string Digits(int n) => string.Concat(Enumerable.Range(0, n).Select(i => Random.Shared.Next(i == 0 ? 1 : 0, 10)));

    static bool NationalCodeOk(string? code)
    {
        if (code is null || !Regex.IsMatch(code, @"^\d{10}$") || code.Distinct().Count() == 1) return false;
        var r = Enumerable.Range(0, 9).Sum(i => (10 - i) * (code[i] - '0')) % 11;
        return code[9] - '0' == (r < 2 ? r : 11 - r);
    }

    static void Map(WebApplication app, Store s)
    {
        Session? Who(HttpRequest r) => s.Sessions.GetValueOrDefault(r.Headers["Token"].ToString());
        User? Known(HttpRequest r) => Who(r)?.User;

        IResult SignIn(User u, HttpResponse res, bool byCode)
        {
            var token = Guid.NewGuid().ToString("N");
            s.Sessions[token] = new(u, byCode);
            res.Headers["Token"] = token;
            return Ok(new { FirstName = u.FirstName ?? "", LastName = u.LastName ?? "", u.ProfileLevel, u.IsResetPassword }, "خوش آمدید");
        }

        object PackJson(Course c) => new
        {
            c.Id, c.Title, c.Description, ImageUrl = c.Image, c.Slug, StudentCount = c.Students,
            CoursePacksCount = s.Packages.Count(p => p.CourseId == c.Id), c.Price, c.Discount,
        };
        object PackageJson(Package p, User? u) => new
        {
            p.Id, p.Name, p.Description, IsRanked = u?.RankedPacks.Contains(p.Id) ?? false, HasPack = Store.HasPack(u, p), p.BuyCount,
            p.Discount, HasImage = p.Image is not null, IsFavorite = false, ImageUrl = p.Image ?? "", PackLink = $"/Pack/{p.Id}",
            p.Price, Rank = (float)Math.Round(p.Ranks.Average(), 1), p.Seen, CompanyAddress = "تهران، خیابان انقلاب، آکادمی رالترکس",
        };
        object ButtonJson(Btn b) => new
        {
            b.Id, b.PackId, b.Name, b.Description,
            BackgroundColor = b.IsPublic ? "#0D6EFD" : "#6C757D", ForegroundColor = "#FFFFFF", FontFamily = "", Margin = "5", RowColumn = "",
            FontSize = 16.0, Visibility = true, IsEnabled = true, Rotation = 0, BorderBrush = b.IsPublic ? "#0A58CA" : "#495057",
            PageBgColor = "#FFFFFF", StyleName = "", HasVoice = false, VoiceName = "", CornerRadius = "12", BorderThikness = 1, b.Ordering,
            BackgroundImageName = "", RecordVersion = 1, b.IsPublic, b.IsLeaf, ParentButtonId = b.ParentId,
            PParentButtonId = b.ParentId,   // the level whose list holds this button: where "back" returns to
            IsDeleted = false, ButtonHasLogo = b.Logo is not null, ButtonImageLogo = b.Logo,
        };
        object FileJson(FileItem f) => new
        {
            f.Id, Margin = "5", f.Ordering, f.FileName, TrackingCode = f.Id.ToString("N")[..8].ToUpperInvariant(),
            ContentType = Content.ContentType(f.Extension), f.Extension, RecordVersion = 1, f.ButtonId, IsDeleted = false, PageBgColor = "#FFFFFF", ImageName = "",
        };
        object BlogJson(Post p) => new { p.Id, p.Slug, Cover = $"/App_Data_Public/Blog/{p.Slug}.png", PostTitle = p.Title, PostCommentCount = p.Comments, Time = Content.Persian(p.Date) };

        // A locked (IsPublic false) leaf opens for a signed-in owner of the package whose profile is complete.
        string? Denied(Btn leaf, User? u) =>
            leaf.IsPublic ? null
            : u is null ? "برای دسترسی به این محتوا وارد حساب کاربری شوید"
            : !Store.HasPack(u, s.Packages.Single(p => p.Id == leaf.PackId)) ? "برای دسترسی به محتوای مورد نظر لازم است پکیج را خریداری نمایید!"
            : u.ProfileLevel < 1 ? "برای دسترسی به این محتوا ابتدا پروفایل خود را تکمیل کنید" : null;

        IEnumerable<Course> Under(string? parentId) => Id(parentId) is { } cat
            ? s.Subtree(cat).SelectMany(c => s.Courses.Where(x => x.CategoryId == c.Id)) : s.Courses;

        var api = app.MapGroup("/api/v1");

        // ---- Account ----
        api.MapPost("/Account/ClientLogin", (LoginRequest q, HttpResponse res) =>
        {
            var min = Ver(MinClientVersion) ?? s.MinClientVersion;
            if (Ver(q.ClientVersion) is not { } version || version < min)
                return Err(408, $"نسخه جدید برنامه منتشر شده است. برای ادامه، برنامه را به نسخه {min.ToString(min.Revision > 0 ? 4 : 3)} یا بالاتر بروزرسانی کنید.");
            var phone = q.CellPhoneNumber?.Trim() ?? "";
            if (!Regex.IsMatch(phone, @"^09\d{9}$")) return Err(400, "شماره تلفن همراه معتبر نیست");
            var user = s.Users.GetValueOrDefault(phone);
            if (!string.IsNullOrWhiteSpace(q.VerificationKey))   // the code typed on the verification page
            {
                if (!s.SignUpCodes.TryGetValue(phone, out var code)) return Err(400, "کد تایید منقضی شده است، لطفا دوباره شماره خود را وارد کنید");
                if (!string.Equals(code, q.VerificationKey.Trim(), StringComparison.OrdinalIgnoreCase)) return Err(400, "کد تایید وارد شده صحیح نیست");
                s.SignUpCodes.Remove(phone);
                return SignIn(user ?? s.AddUser(phone), res, byCode: true);
            }
            if (user is null)
            {
                s.SignUpCodes[phone] = Send(phone, Digits(5), "sign-up code");
                return R(411, new { VerificationKey = Guid.NewGuid().ToString("N") }, info: "کد تایید برای شما پیامک شد");
            }
            if (string.IsNullOrEmpty(q.Password)) return R(416, info: "لطفا گذرواژه خود را وارد کنید");
            if (s.OneTimeCodes.GetValueOrDefault(phone) == q.Password)   // LoginApp sends a one-time code unhashed
            {
                s.OneTimeCodes.Remove(phone);
                return SignIn(user, res, byCode: true);
            }
            if (string.Equals(user.PasswordHash, q.Password, StringComparison.OrdinalIgnoreCase)) return SignIn(user, res, byCode: false);
            return Err(417, "گذرواژه وارد شده صحیح نیست");
        });

        api.MapGet("/Account/SendOneTimeKey", (string? CellPhoneNumber) =>
        {
            if (s.Users.GetValueOrDefault(CellPhoneNumber?.Trim() ?? "") is not { } u) return Err(404, "کاربری با این شماره یافت نشد");
            s.OneTimeCodes[u.Phone] = Send(u.Phone, Digits(6), "one-time code");
            return Ok(info: "رمز یک بار مصرف پیامک شد");
        });

        api.MapGet("/Account/ForgottenPassword", (string? CellPhoneNumber) =>
        {
            if (s.Users.GetValueOrDefault(CellPhoneNumber?.Trim() ?? "") is not { } u) return Err(404, "کاربری با این شماره یافت نشد");
            u.PasswordHash = Store.Sha1(Send(u.Phone, Digits(8), "new password"));
            u.IsResetPassword = true;
            return Ok(info: "گذرواژه جدید پیامک شد");
        });

        api.MapPost("/Account/ClientLogout", (HttpRequest r) =>
            s.Sessions.Remove(r.Headers["Token"].ToString()) ? Ok(info: "از حساب خود خارج شدید") : NoToken());

        api.MapPost("/Account/ChangePassword", (ChangePasswordRequest q, HttpRequest r) =>
        {
            if (Who(r) is not { } me) return NoToken();
            if (string.IsNullOrWhiteSpace(q.NewPassword)) return Err(400, "گذرواژه جدید را وارد کنید");
            // The old password is asked for unless there is none yet or this sign-in was by code.
            if (me.User.PasswordHash is not null && !me.ByCode && !string.Equals(me.User.PasswordHash, q.OldPassword, StringComparison.OrdinalIgnoreCase))
                return Err(400, "گذرواژه فعلی صحیح نیست");
            me.User.PasswordHash = q.NewPassword.Trim().ToUpperInvariant();
            me.User.IsResetPassword = false;
            return Ok(info: "گذرواژه شما تغییر یافت");
        });

        api.MapPost("/Account/CompleteRegister", (RegisterRequest q, HttpRequest r) =>
        {
            if (Known(r) is not { } u) return NoToken();
            var gender = Id(q.GenderId)?.ToString();
            string? problem =
                string.IsNullOrWhiteSpace(q.FirstName) ? "نام را وارد کنید"
                : string.IsNullOrWhiteSpace(q.LastName) ? "نام خانوادگی را وارد کنید"
                : !NationalCodeOk(q.NationalCode) ? "کد ملی معتبر نیست"
                : q.EmailAddress is null || !Regex.IsMatch(q.EmailAddress, @"^[^@\s]+@[^@\s]+\.[^@\s]+$") ? "ایمیل معتبر نیست"
                : gender is not (Store.MaleId or Store.FemaleId) ? "جنسیت را انتخاب کنید"
                : !s.States.Any(x => x.Id == q.StateId) ? "استان را انتخاب کنید"
                : string.IsNullOrWhiteSpace(q.CityName) ? "شهر را وارد کنید" : null;
            if (problem is not null) return Err(400, problem);
            (u.FirstName, u.LastName, u.NationalCode, u.EmailAddress, u.GenderId, u.StateId, u.CityName, u.ProfileLevel)
                = (q.FirstName!.Trim(), q.LastName!.Trim(), q.NationalCode, q.EmailAddress!.Trim(), gender, q.StateId, q.CityName!.Trim(), 1);
            return Ok(new { u.ProfileLevel }, "پروفایل شما تکمیل شد");
        });

        // Unset fields come back as the placeholders that the app removes.
        api.MapGet("/Account/GetUserProfile", (HttpRequest r) => Known(r) is not { } u ? NoToken() : Ok(new
        {
            FirstName = u.FirstName ?? "-----", LastName = u.LastName ?? "-----", CityName = u.CityName ?? "NULL",
            NationalCode = u.NationalCode ?? "NULL", EmailAddress = u.EmailAddress ?? "", GenderId = u.GenderId ?? "", StateId = u.StateId ?? "",
        }));

        api.MapGet("/Account/JsGetStateInfo", () => Ok(s.States));
        api.MapGet("/Account/WalletAmount", (HttpRequest r) => Known(r) is not { } u ? NoToken() : Ok(u.Wallet));

        api.MapPost("/Account/Feedback", (FeedbackRequest q, HttpRequest r) =>
        {
            if (Known(r) is not { } u) return NoToken();
            if (string.IsNullOrWhiteSpace(q.Subject) || string.IsNullOrWhiteSpace(q.Message)) return Err(400, "موضوع و متن پیام را وارد کنید");
            s.Feedbacks.Add(new(u.Phone, q.Subject, q.Message, q.DeviceInfo ?? "", DateTime.Now));
            Console.WriteLine($"Feedback #{s.Feedbacks.Count} from {u.Phone} [{q.Subject}] ({q.DeviceInfo}): {q.Message}");
            return Ok(info: "پیام شما دریافت شد");
        });

        // ---- Notifications: new ones, seen ones (the archive); a deleted one is in neither ----
        IResult Notices(HttpRequest r, bool seen)
        {
            if (Known(r) is not { } u) return NoToken();
            var list = s.Notices.Where(n => !u.DeletedNotifs.Contains(n.Id) && u.SeenNotifs.Contains(n.Id) == seen).ToList();
            return list.Count > 0 ? Ok(list) : Err(404, seen ? "پیامی در آرشیو وجود ندارد" : "پیام جدیدی وجود ندارد");
        }
        api.MapPost("/Notify/getnotifies", (HttpRequest r) => Notices(r, seen: false));
        api.MapPost("/notify/getseen", (HttpRequest r) => Notices(r, seen: true));
        api.MapPost("/notify/setonnotifies", (NotifSeenRequest q, HttpRequest r) =>
        {
            if (Known(r) is not { } u) return NoToken();
            if (!s.Notices.Any(n => n.Id == q.NotifId)) return Err(404, "پیام یافت نشد");
            if (q.UserHaveSeen) u.SeenNotifs.Add(q.NotifId);
            if (q.UserHaveDeleted) u.DeletedNotifs.Add(q.NotifId);
            return Ok();
        });

        // ---- Catalogue ----
        api.MapGet("/Package/PackCategories", () => Ok(s.Categories.Where(c => c.ParentId is null).Select(CategoryJson)));
        api.MapGet("/Package/PackCategoriesChild", (string? parentId) => Id(parentId) is { } id && s.Categories.Any(c => c.Id == id)
            ? Ok(s.Categories.Where(c => c.ParentId == id).Select(CategoryJson)) : Err(404, "دسته‌بندی یافت نشد"));
        api.MapGet("/Package/NewProducts", (string? parentId, int? pageSize) =>
            Ok(Under(parentId).OrderByDescending(c => c.Added).Take(pageSize ?? 3).Select(PackJson)));
        api.MapGet("/Package/DiscountProducts", (string? parentId, int? pageSize) =>
            Ok(Under(parentId).Where(c => c.Discount > 0).OrderByDescending(c => c.Discount * 100 / c.Price).Take(pageSize ?? 3).Select(PackJson)));
        api.MapGet("/Package/GetCategoryProducts", (string? categoryId) => Id(categoryId) is { } id && s.Categories.Any(c => c.Id == id)
            ? Ok(Under(categoryId).Select(PackJson)) : Err(404, "دسته‌بندی یافت نشد"));
        api.MapGet("/Package/DisplayProduct", (string? id) => s.Courses.FirstOrDefault(c => c.Id == Id(id) || c.Slug == id) is { } c
            ? Ok(PackJson(c)) : Err(404, "دوره یافت نشد"));
        api.MapGet("/Package/GetProductPacks", (string? productId, HttpRequest r) => s.Courses.Any(c => c.Id == Id(productId))
            ? Ok(s.Packages.Where(p => p.CourseId == Id(productId)).Select(p => PackageJson(p, Known(r)))) : Err(404, "دوره یافت نشد"));
        api.MapGet("/Package/GetCompanyPacks", (int? take, HttpRequest r) => Ok(s.Packages.Take(take ?? 100).Select(p => PackageJson(p, Known(r)))));
        api.MapGet("/Package/GetPaidProducts", (HttpRequest r) => Known(r) is not { } u ? NoToken()
            : Ok(s.Courses.Where(c => s.Packages.Any(p => p.CourseId == c.Id && u.Owned.Contains(p.Id))).Select(PackJson)));
        api.MapGet("/Package/GetPaidPacks", (HttpRequest r) => Known(r) is not { } u ? NoToken()
            : Ok(s.Packages.Where(p => u.Owned.Contains(p.Id)).Select(p => PackageJson(p, u))));

        api.MapGet("/Package/Seen", (string? PackId, HttpRequest r) =>
        {
            if (Known(r) is not { } u) return NoToken();
            if (s.Packages.FirstOrDefault(p => p.Id == Id(PackId)) is not { } p) return Err(404, "پکیج یافت نشد");
            if (u.SeenPacks.Add(p.Id)) p.Seen++;
            return Ok(p.Seen);
        });
        api.MapGet("/Package/ContentSeen", (string? PackId, string? Type, HttpRequest r) =>
        {
            if (Known(r) is not { } u) return NoToken();
            if (!s.Packages.Any(p => p.Id == Id(PackId))) return Err(404, "پکیج یافت نشد");
            u.SeenContent.Add($"{PackId}:{Type}");
            return Ok();
        });
        api.MapGet("/Package/Rank", (string? PackId, int? Rank, HttpRequest r) =>
        {
            if (Known(r) is not { } u) return NoToken();
            if (s.Packages.FirstOrDefault(p => p.Id == Id(PackId)) is not { } p) return Err(404, "پکیج یافت نشد");
            if (!Store.HasPack(u, p)) return Err(403, "فقط خریداران پکیج می‌توانند امتیاز دهند");
            if (Rank is not (>= 1 and <= 5)) return Err(400, "امتیاز باید بین ۱ تا ۵ باشد");
            if (!u.RankedPacks.Add(p.Id)) return Err(400, "شما قبلا به این پکیج امتیاز داده‌اید");
            p.Ranks.Add(Rank.Value);
            return Ok(Math.Round(p.Ranks.Average(), 1));
        });

        api.MapGet("/SlideShow/GetSlideShow", (HttpRequest r) =>
            Ok(new[] { "slide1", "slide2", "slide3" }.Select(n => new { ImageAddress = $"{Root(r)}/App_Data_Public/SlideShow/{n}.png" })));

        // A package's button tree: top level without ButtonId, else the children of that button; for a
        // leaf, its files (the file page asks with the leaf's id and no PackId).
        api.MapGet("/Button/GetButtons", (string? ButtonId, string? PackId, HttpRequest r) =>
        {
            if (string.IsNullOrEmpty(ButtonId))
                return s.Packages.Any(p => p.Id == Id(PackId))
                    ? Ok(s.Buttons.Where(b => b.PackId == Id(PackId) && b.ParentId is null).OrderBy(b => b.Ordering).Select(ButtonJson))
                    : Err(404, "پکیج یافت نشد");
            if (s.Buttons.FirstOrDefault(b => b.Id == Id(ButtonId)) is not { } button) return Err(404, "دکمه یافت نشد");
            if (!button.IsLeaf) return Ok(s.Buttons.Where(b => b.ParentId == button.Id).OrderBy(b => b.Ordering).Select(ButtonJson));
            return Denied(button, Known(r)) is { } why ? Err(403, why) : Ok(s.Files.Where(f => f.ButtonId == button.Id).OrderBy(f => f.Ordering).Select(FileJson));
        });

        // The address the media player plays: a plain string in Data, not JSON.
        api.MapGet("/File/GetMediaFile", (string? FileId, HttpRequest r) =>
        {
            if (s.Files.FirstOrDefault(f => f.Id == Id(FileId)) is not { } f) return Err(404, "فایل یافت نشد");
            if (f.Extension is not (".m3u8" or ".mp3")) return Err(400, "این فایل صوتی یا تصویری نیست");
            return Denied(s.Buttons.Single(b => b.Id == f.ButtonId), Known(r)) is { } why ? Err(403, why) : Ok($"{Root(r)}/Api/V1/File/GetFile?FileId={f.Id}");
        });

        // The bytes themselves: the app hands this address to its image viewer, player, PDF view and
        // downloader, which send no Token, so the file id is the key.
        api.MapGet("/File/GetFile", (string? FileId, int? Segment, HttpRequest r) =>
        {
            if (s.Files.FirstOrDefault(f => f.Id == Id(FileId)) is not { } f) return Results.NotFound();
            if (Segment is not null && f.Extension == ".m3u8") return Results.Bytes(Content.Segment(), Content.ContentType(".ts"));
            return Results.Bytes(Content.File(f, $"{Root(r)}/Api/V1/File/GetFile?FileId={f.Id}&Segment=0"), Content.ContentType(f.Extension), f.FileName + f.Extension);
        });

        // ---- Blog ----
        api.MapGet("/Blog/GetPosts", (int? pageSize) => Ok(s.Posts.OrderByDescending(p => p.Date).Take(pageSize ?? 5).Select(BlogJson)));
        api.MapGet("/Blog/ShowPost", (string? slug) => s.Posts.FirstOrDefault(p => p.Slug == slug) is { } p
            ? Ok(new { p.Id, p.Slug, Cover = $"/App_Data_Public/Blog/{p.Slug}.png", PostTitle = p.Title, PostCommentCount = p.Comments, Time = Content.Persian(p.Date), Content = p.Body })
            : Err(404, "نوشته یافت نشد"));
        app.MapGet("/Cms/General/DisplayPosts", () => Results.Content(Content.PostsPage(s.Posts.OrderByDescending(p => p.Date)), "text/html; charset=utf-8"));
        app.MapGet("/Cms/General/DisplayPost/{slug}", (string slug) => s.Posts.FirstOrDefault(p => p.Slug == slug) is { } p
            ? Results.Content(Content.PostPage(p), "text/html; charset=utf-8") : Results.NotFound());

        // ---- Pictures and the app's update (Urls.URL_UPDATE, URL_UPDATE1, and the 408 reply's link) ----
        string[] updates = ["Downloads/Lorsavo.apk", "Downloads/Lorsavo", "App/ralterex.apk"];
        app.MapGet("/App_Data_Public/{**path}", (string path) =>
            s.Images.Contains(path) ? Results.Bytes(Content.Png(path), "image/png")
            : updates.Contains(path, StringComparer.OrdinalIgnoreCase) ? Results.Bytes(Content.Apk(), Content.ContentType(".apk"), Path.GetFileName(path))
            : Results.NotFound());
    }

    static object CategoryJson(Category c) => new { c.Id, CategoryName = c.Name, ImageUrl = c.Image, c.Description };
}
