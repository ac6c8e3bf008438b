/*
 * Holds the server root, the relative path of each endpoint the services call, and a few full
 * links built from the root. RestService puts a "/" between the root and each path and trims
 * nothing, so a path written with a leading slash comes out with two slashes after the root. All
 * fields are public, static and writable, so any code can change them at runtime.
 */
namespace Utility
{
    public class Urls
    {
        public Urls()
        {
        }

        /// <summary>
        /// Static fields initialize in order, so ROOT_URL must stay above every field built from
        /// it. GetService and PostService take their BaseUrl from it. The environment variable
        /// RALTEREX_SERVER_URL points the app at another server.
        /// </summary>
        public static string ROOT_URL = Environment.GetEnvironmentVariable("RALTEREX_SERVER_URL") ?? "https://app-server.example";
        /// <summary>
        /// Built once when the type initializes; changing ROOT_URL later updates neither this nor
        /// the other links derived from it.
        /// </summary>
        public static string PackImage = ROOT_URL + "/App_Data_Public/";
        /// <summary>
        /// The fallback on ROOT_URL means it is not null here, so this takes the same value as the
        /// root.
        /// </summary>
        public static string PackImageRoot = (ROOT_URL == null ? "" : ROOT_URL);
        /// <summary>
        /// A bare host name, with no scheme, unlike ROOT_URL.
        /// </summary>
        public static string Host = "app-host.example";
        public static string Instagram = "https://www.instagram.com/example_account/";
        public static string Telegram = "tg://resolve?domain=example_account";
        //Api Address:
        public static string URL_LOGIN = "api/v1/Account/ClientLogin";
        public static string URL_LOGOUT = "api/v1/Account/ClientLogout";
        /// <summary>
        /// From here on, paths appear both with and without a leading slash, and RestService passes
        /// both forms on unchanged.
        /// </summary>
        public static string ChangePassword = "/api/v1/Account/ChangePassword";
        public static string URL_CompleteRegister = "/api/v1/Account/CompleteRegister";
        public static string URL_PACK = "api/v1/Package/GetCompanyPacks";
        public static string URL_Paid_PACK = "api/v1/Package/GetPaidPacks";
        public static string URL_GetPaidProducts = "api/v1/Package/GetPaidProducts";
        public static string URL_Company = "api/v1/Company/GetCompanies";
        public static string URL_PACK1 = "api/v1/Package/GetPacks";
        public static string URL_PACK_link = "api/v1/Package/GetPackByLink";
        public static string URL_PAYMENT = "api/v1/Payment/Payment";
        public static string URL_PAYMENT_VERIFY = "api/v1/Payment/PaymentVerify";
        public static string URL_PACK_Seen = "api/v1/Package/Seen";
        public static string URL_PACK_Content_Seen = "/api/v1/Package/ContentSeen";
        public static string URL_DisplayProduct = "/api/v1/Package/DisplayProduct";
        public static string URL_GetCategoryProducts = "/api/v1/Package/GetCategoryProducts";
        public static string URL_GetProductPacks = "/api/v1/Package/GetProductPacks";
        public static string URL_PACK_Rank = "api/v1/Package/Rank";
        public static string URL_BUTTON = "api/v1/Button/GetButtons";
        public static string URL_FILE = "api/v1/File/GetFile";
        public static string URL_ForgetPass = "api/v1/Account/ForgottenPassword";
        public static string URL_BlogGetPosts = "api/v1/Blog/GetPosts";
        public static string URL_BlogShowPost = "api/v1/Blog/ShowPost";
        public static string URL_UPDATE = "App_Data_Public/Downloads/Lorsavo.apk";
        public static string URL_UPDATE1 = "App_Data_Public/Downloads/Lorsavo";
        /// <summary>
        /// The value ends at "price=", so an amount has to be appended after it to make a complete
        /// query.
        /// </summary>
        public static string WalletLink = "Account/Login?returnUrl=/Ceegadmin/EWallet/WalletCharge?price=";
        public static string getnotifies = "api/v1/Notify/getnotifies";
        public static string setonnotifies = "api/v1/notify/setonnotifies";
        public static string getseen = "api/v1/notify/getseen";
        public static string GetSlideShow = "api/v1/SlideShow/GetSlideShow";
        public static string CheckStories = "api/v1/story/checkstories";
        public static string GetStories = "api/v1/story/getstories";
        /// <summary>
        /// GetSeen (story) and getseen (notify) differ only in case and point at different
        /// controllers.
        /// </summary>
        public static string GetSeen = "api/v1/story/getseen";
        public static string Feedback = "api/v1/Account/Feedback";
        public static string WalletAmount = "/api/v1/Account/WalletAmount";
        public static string MediaLink = "/api/v1/File/GetMediaFile";
        public static string URL_SendOneTimeKey = "/api/v1/Account/SendOneTimeKey";
        public static string URL_Favorite = "/api/v1/Package/Favorite";
        public static string URL_PackCategories = "/api/v1/Package/PackCategories";
        public static string URL_PackCategoriesChild = "/api/v1/Package/PackCategoriesChild";
        public static string URL_NewProducts = "/api/v1/Package/NewProducts";
        public static string URL_DiscountProducts = "/api/v1/Package/DiscountProducts";
        public static string URL_States = "/api/v1/Account/JsGetStateInfo";
        public static string URL_GetUserProfile = "/api/v1/Account/GetUserProfile";
        /// <summary>
        /// A full link with the root included, ending in "/" so that an id can be appended.
        /// </summary>
        public static string URL_CourseDetailsPage = ROOT_URL + "/CTS/Product/DisplayProduct/";
        public static string URL_AllBlog = ROOT_URL + "/Cms/General/DisplayPosts";
        /// <summary>
        /// Built from the root at type initialization, like the other full links, and ending in "/"
        /// so a post key can follow.
        /// </summary>
        public static string URL_BlogPostDetails = ROOT_URL + "/Cms/General/DisplayPost/";
        public static string URL_GetGroupChats = "/api/v1/Chat/GetGroupChats";
        public static string URL_GetSingleChatForUser = "/api/v1/Chat/GetSingleChatForUser";
        public static string URL_GetSingleChatForOwner = "/api/v1/Chat/GetSingleChatForOwner";
        public static string URL_Quiz = "/api/v1/Quiz/GetQuizzes";
        public static string URL_WinQuiz = "/api/v1/Quiz/WinQuiz";
        public static string URL_Question = "/api/v1/Quiz/GetQuestions";
    }
}
