// Stand-in for the RalteRex app's backend (the real server cannot be had here): its data, kept in
// memory and seeded anew by every BackendServer.Build.
//
// Seed:
//   users   09121234567, password 123456: profile complete (ProfileLevel 1), owns "آموزش ASP.NET Core"
//                                           and "برنامه‌نویسی اندروید با MAUI", wallet 250,000
//           09351234567, password 654321: profile not completed (ProfileLevel 0), owns "جاوااسکریپت از صفر"
//           a number signed up by SMS code starts with no password, ProfileLevel 0, owning "جاوااسکریپت از صفر"
//   catalogue  top categories برنامه‌نویسی (children وب, موبایل, هوش مصنوعی: the last is empty), زبان‌های خارجی
//              (children انگلیسی, آلمانی), طراحی و گرافیک (no children, courses of its own), موسیقی (empty);
//              seven courses, some discounted, "مکالمه انگلیسی مقدماتی" free; two or three packages each.
//   every package has the same button tree: "معرفی دوره" (public leaf holding one file of each kind:
//   .png .jpg .pdf .mp3 .m3u8 .zip .rar .docx), "فصل اول: مبانی" (public branch: a public and a locked
//   leaf, and the public branch "تمرین‌های فصل اول" with a public leaf), "فصل دوم: پروژه" (locked
//   branch: two locked leaves).
//   blog posts, notifications, the provinces as states.
// A package is the user's when bought or when it costs nothing; a locked leaf's files open only for a
// signed-in owner whose profile is complete (ProfileLevel 1).
using System.Security.Cryptography;
using System.Text;

namespace RalteRex.Server;

public sealed class User(string phone)
{
    public string Phone { get; } = phone;
    public string? PasswordHash { get; set; }   // upper-case hex SHA-1, as the app sends it
    public string? FirstName, LastName, CityName, NationalCode, EmailAddress, GenderId, StateId;
    public int ProfileLevel;
    public bool IsResetPassword;
    public long Wallet;
    public readonly HashSet<Guid> Owned = [], SeenPacks = [], RankedPacks = [], SeenNotifs = [], DeletedNotifs = [];
    public readonly HashSet<string> SeenContent = [];
}

/// <summary>A sign-in: ByCode when it was opened with an SMS or one-time code rather than the password.</summary>
public sealed record Session(User User, bool ByCode);

public sealed record Category(Guid Id, Guid? ParentId, string Name, string Image, string Description);

public sealed record Course(Guid Id, Guid CategoryId, string Slug, string Title, string Description, long Price, long Discount, int Students, DateTime Added)
{
    public string Image => $"/App_Data_Public/Products/{Slug}.png";
}

public sealed class Package(Guid id, Guid courseId, string name, string description, string? image, decimal price, decimal discount)
{
    public Guid Id = id, CourseId = courseId;
    public string Name = name, Description = description;
    public string? Image = image;
    public decimal Price = price, Discount = discount;
    public int BuyCount, Seen;
    public readonly List<int> Ranks = [];
    public bool IsFree => Price - Discount <= 0;
}

public sealed record Btn(Guid Id, Guid PackId, Guid? ParentId, string Name, string Description, bool IsPublic, bool IsLeaf, int Ordering, string? Logo);
public sealed record FileItem(Guid Id, Guid ButtonId, string FileName, string Extension, int Ordering);
public sealed record Post(Guid Id, string Slug, string Title, string Body, DateTime Date, int Comments);
public sealed record Notice(Guid Id, string Title, string Desc);
public sealed record State(string Id, string Name);
public sealed record Feedback(string Phone, string Subject, string Message, string DeviceInfo, DateTime At);

public sealed class Store
{
    public const string MaleId = "ddd75368-1c65-43f8-b8c9-312fa44e8dd9", FemaleId = "8ebd13a8-4cc7-4b17-a3c4-a2fead497425";

    public readonly Version MinClientVersion;
    public readonly Dictionary<string, User> Users = [];
    public readonly Dictionary<string, Session> Sessions = [];
    public readonly Dictionary<string, string> SignUpCodes = [], OneTimeCodes = [];
    public readonly List<Category> Categories = [];
    public readonly List<Course> Courses = [];
    public readonly List<Package> Packages = [];
    public readonly List<Btn> Buttons = [];
    public readonly List<FileItem> Files = [];
    public readonly List<Post> Posts = [];
    public readonly List<Notice> Notices = [];
    public readonly List<Feedback> Feedbacks = [];
    public readonly HashSet<string> Images = [];   // paths under /App_Data_Public/ that exist
    public readonly List<State> States;
    const string StarterSlug = "javascript";   // what every new user owns

    /// <summary>Stable ids, so the same seed has the same ids on every start.</summary>
    public static Guid G(string key) => new(MD5.HashData(Encoding.UTF8.GetBytes(key)));

    /// <summary>Registers a picture under /App_Data_Public/ and gives its address as the app appends it to ROOT_URL.</summary>
    string Img(string path) { Images.Add(path); return "/App_Data_Public/" + path; }

    public Store(Version minClientVersion)
    {
        MinClientVersion = minClientVersion;
        States = "تهران,اصفهان,فارس,خراسان رضوی,آذربایجان شرقی,آذربایجان غربی,اردبیل,البرز,ایلام,بوشهر,چهارمحال و بختیاری,خراسان جنوبی,خراسان شمالی,خوزستان,زنجان,سمنان,سیستان و بلوچستان,قزوین,قم,کردستان,کرمان,کرمانشاه,کهگیلویه و بویراحمد,گلستان,گیلان,لرستان,مازندران,مرکزی,هرمزگان,همدان,یزد"
            .Split(',').Select((n, i) => new State((i + 1).ToString(), n)).ToList();

        var programming = Cat("programming", "برنامه‌نویسی", "دوره‌های برنامه‌نویسی وب، موبایل و هوش مصنوعی");
        var web = Cat("web", "وب", "طراحی و توسعه وب‌سایت", programming);
        var mobile = Cat("mobile", "موبایل", "ساخت اپلیکیشن موبایل", programming);
        Cat("ai", "هوش مصنوعی", "به زودی", programming);
        var languages = Cat("languages", "زبان‌های خارجی", "یادگیری زبان از پایه تا پیشرفته");
        var english = Cat("english", "انگلیسی", "مکالمه، گرامر و آزمون", languages);
        var german = Cat("german", "آلمانی", "آلمانی برای تحصیل و کار", languages);
        var design = Cat("design", "طراحی و گرافیک", "فتوشاپ، ایلاستریتور و طراحی رابط کاربری");
        Cat("music", "موسیقی", "به زودی");

        var day = new DateTime(2025, 1, 1);
        Add(web, "aspnet-core", "آموزش ASP.NET Core", "ساخت وب‌سرویس و وب‌سایت با ASP.NET Core از صفر تا انتشار", 1_200_000, 300_000, 1240, day.AddDays(10),
            ("بخش اول: مقدمات", 400_000, 100_000), ("بخش دوم: Web API", 500_000, 125_000), ("بخش سوم: پروژه فروشگاه", 300_000, 75_000));
        Add(web, "javascript", "جاوااسکریپت از صفر", "مفاهیم پایه جاوااسکریپت و کار با DOM", 850_000, 0, 3120, day.AddDays(40),
            ("مبانی زبان", 450_000, 0), ("کار با DOM و رویدادها", 400_000, 0));
        Add(mobile, "maui-android", "برنامه‌نویسی اندروید با MAUI", "ساخت اپلیکیشن اندروید با C# و .NET MAUI", 1_500_000, 450_000, 860, day.AddDays(70),
            ("رابط کاربری با XAML", 800_000, 240_000), ("ارتباط با سرور", 700_000, 210_000));
        Add(english, "english-conversation", "مکالمه انگلیسی مقدماتی", "مکالمه‌های روزمره انگلیسی برای شروع", 0, 0, 5400, day.AddDays(20),
            ("درس‌های ۱ تا ۱۰", 0, 0), ("درس‌های ۱۱ تا ۲۰", 0, 0));
        Add(english, "english-grammar", "گرامر پیشرفته انگلیسی", "گرامر سطح پیشرفته همراه با تمرین", 600_000, 60_000, 2100, day.AddDays(55),
            ("زمان‌ها", 300_000, 30_000), ("جملات شرطی و مجهول", 300_000, 30_000));
        Add(german, "german-migration", "آلمانی برای مهاجرت", "آلمانی سطح A1 تا B1 برای کار و تحصیل", 950_000, 0, 730, day.AddDays(90),
            ("سطح A1", 300_000, 0), ("سطح A2", 300_000, 0), ("سطح B1", 350_000, 0));
        Add(design, "photoshop", "فتوشاپ مقدماتی", "ابزارها و تکنیک‌های پایه فتوشاپ", 400_000, 200_000, 1890, day.AddDays(100),
            ("ابزارهای پایه", 200_000, 100_000), ("روتوش عکس", 200_000, 100_000));

        foreach (var (slug, title, days, comments, body) in new[] {
            ("start-programming", "از کجا برنامه‌نویسی را شروع کنیم؟", 3, 12, "یک زبان را انتخاب کنید، با پروژه‌های کوچک شروع کنید و هر روز کد بنویسید."),
            ("learn-english-daily", "یادگیری زبان با روزی بیست دقیقه", 9, 7, "بیست دقیقه تمرین منظم هر روز از چند ساعت مطالعه در آخر هفته بهتر است."),
            ("maui-or-flutter", "MAUI یا Flutter؟ مقایسه برای شروع", 16, 21, "اگر با سی‌شارپ آشنا هستید، MAUI راه کوتاه‌تری تا اولین اپلیکیشن است."),
            ("photoshop-shortcuts", "ده میانبر کاربردی فتوشاپ", 30, 4, "با میانبرهای صفحه‌کلید، کارهای تکراری فتوشاپ را چند برابر سریع‌تر انجام دهید.") })
        {
            Img($"Blog/{slug}.png");
            Posts.Add(new(G("post:" + slug), slug, title, $"<p>{body}</p>", new DateTime(2025, 6, 1).AddDays(-days), comments));
        }

        Notices.AddRange([
            new(G("n1"), "اطلاعیه پشتیبانی", "پشتیبانی آکادمی هر روز از ساعت ۹ تا ۱۷ پاسخگوی شماست."),
            new(G("n2"), "جشنواره تخفیف", "تا پایان هفته روی دوره‌های منتخب تا ۳۰ درصد تخفیف دارید."),
            new(G("n3"), "پکیج جدید", "بخش سوم دوره ASP.NET Core منتشر شد."),
            new(G("n4"), "به‌روزرسانی برنامه", "نسخه جدید برنامه با امکانات بیشتر در دسترس است.")]);

        foreach (var s in new[] { "slide1", "slide2", "slide3" }) Img($"SlideShow/{s}.png");

        var first = AddUser("09121234567", "123456", "aspnet-core", "maui-android");
        (first.FirstName, first.LastName, first.CityName, first.NationalCode, first.EmailAddress, first.GenderId, first.StateId, first.ProfileLevel, first.Wallet)
            = ("علی", "رضایی", "تهران", "1234567891", "ali.rezaei@example.com", MaleId, "1", 1, 250_000);
        AddUser("09351234567", "654321");
    }

    public static string Sha1(string plain) => Convert.ToHexString(SHA1.HashData(Encoding.ASCII.GetBytes(plain.Trim())));

    public User AddUser(string phone, string? password = null, params string[] courses)
    {
        var u = new User(phone) { PasswordHash = password is null ? null : Sha1(password) };
        foreach (var slug in courses.Length > 0 ? courses : [StarterSlug]) Own(u, slug);
        return Users[phone] = u;
    }

    void Own(User u, string courseSlug)
    {
        var c = Courses.Single(x => x.Slug == courseSlug);
        foreach (var p in Packages.Where(p => p.CourseId == c.Id)) u.Owned.Add(p.Id);
    }

    /// <summary>A package is the user's when bought, or when it costs nothing.</summary>
    public static bool HasPack(User? u, Package p) => u is not null && (p.IsFree || u.Owned.Contains(p.Id));

    public IEnumerable<Category> Subtree(Guid id) =>
        Categories.Where(c => c.Id == id).Concat(Categories.Where(c => c.ParentId == id).SelectMany(c => Subtree(c.Id)));

    Category Cat(string key, string name, string description, Category? parent = null)
    {
        var c = new Category(G("cat:" + key), parent?.Id, name, Img($"Categories/{key}.png"), description);
        Categories.Add(c);
        return c;
    }

    Course Add(Category cat, string slug, string title, string description, long price, long discount, int students, DateTime added,
        params (string Name, decimal Price, decimal Discount)[] packs)
    {
        var c = new Course(G("course:" + slug), cat.Id, slug, title, description, price, discount, students, added);
        Img($"Products/{slug}.png");
        Courses.Add(c);
        for (int i = 0; i < packs.Length; i++)
        {
            var key = $"{slug}-{i + 1}";
            // The last package of each course has no picture of its own, so the app shows its logo.
            var image = i == packs.Length - 1 && packs.Length > 2 ? null : Img($"Packs/{key}.png");
            var p = new Package(G("pack:" + key), c.Id, packs[i].Name, $"{packs[i].Name} از دوره {title}", image, packs[i].Price, packs[i].Discount)
                { BuyCount = students / (i + 2), Seen = students * 3 / (i + 1) };
            p.Ranks.AddRange([5, 4, 5, 4 + i % 2]);
            Packages.Add(p);
            Tree(p, key);
        }
        return c;
    }

    void Tree(Package p, string key)
    {
        Btn B(string k, Btn? parent, string name, string description, bool isPublic, bool isLeaf, int ordering, string? logo = null)
        {
            var b = new Btn(G($"btn:{key}:{k}"), p.Id, parent?.Id, name, description, isPublic, isLeaf, ordering, logo);
            if (logo is not null) Img(logo);
            Buttons.Add(b);
            return b;
        }
        void F(Btn b, params (string Name, string Ext)[] files)
        {
            for (int i = 0; i < files.Length; i++)
                Files.Add(new(G($"file:{b.Id}:{i}"), b.Id, files[i].Name, files[i].Ext, i + 1));
        }
        var intro = B("intro", null, "معرفی دوره", "آشنایی با دوره و نمونه همه نوع فایل", true, true, 1, "Buttons/intro.png");
        F(intro, ("پوستر دوره", ".png"), ("نمونه کار", ".jpg"), ("سرفصل‌ها", ".pdf"), ("پیش‌نمایش صوتی", ".mp3"),
            ("ویدیو معرفی", ".m3u8"), ("فایل‌های تمرین", ".zip"), ("پروژه نمونه", ".rar"), ("راهنمای دوره", ".docx"));
        var ch1 = B("ch1", null, "فصل اول: مبانی", "جلسه‌های فصل اول", true, false, 2, "Buttons/chapter.png");
        F(B("s1", ch1, "جلسه ۱: شروع کار", "نصب ابزارها و اولین تمرین", true, true, 1), ("ویدیو جلسه ۱", ".m3u8"), ("جزوه جلسه ۱", ".pdf"));
        F(B("s2", ch1, "جلسه ۲: ابزارها", "آشنایی با ابزارهای کار", false, true, 2), ("ویدیو جلسه ۲", ".m3u8"), ("صوت جلسه ۲", ".mp3"), ("فایل‌های جلسه ۲", ".zip"));
        var practice = B("practice", ch1, "تمرین‌های فصل اول", "تمرین‌های جلسه‌های فصل اول", true, false, 3);
        F(B("p1", practice, "تمرین ۱: نصب", "نصب ابزارها", true, true, 1), ("راهنمای تمرین ۱", ".pdf"));
        var ch2 = B("ch2", null, "فصل دوم: پروژه", "پروژه عملی دوره", false, false, 3);
        F(B("s3", ch2, "جلسه ۳: پروژه عملی", "ساخت پروژه از ابتدا", false, true, 1), ("ویدیو جلسه ۳", ".m3u8"), ("سورس پروژه", ".rar"), ("جزوه جلسه ۳", ".pdf"));
        F(B("ex", ch2, "تمرین‌ها", "تمرین‌های پایان فصل", false, true, 2), ("تمرین‌های فصل دوم", ".docx"), ("تصویر نمونه", ".jpg"));
    }
}
