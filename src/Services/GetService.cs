/*
 * Wraps each read endpoint of the server in one method that builds a query string and passes it,
 * with a path from Urls, to the inherited GetAsync. The constructor points BaseUrl at
 * Urls.ROOT_URL before any call can run. Every method returns the server's ResponseViewModel, or
 * null when GetAsync meets a handled failure. Values are inserted into the query as given, without
 * URL encoding, so callers must pass text that is already safe in a query.
 */
namespace Services
{
    using Dto;
    using Infrastructure;
    using Microsoft.Maui.Devices;
    using System.Threading.Tasks;
    using Utility;

    public class GetService : RestService
    {
        /// <summary>
        /// The HttpClient goes on to RestService, which sends every request of this service through
        /// it.
        /// </summary>
        public GetService(HttpClient httpClient) : base(httpClient)
        {
            this.BaseUrl = Urls.ROOT_URL;
        }

        public async Task<ResponseViewModel> PacksGetAsync(string CompanyId)
        {
            // take is fixed at 100, so company 7 gives "CompanyId=7&take=100".
            return await GetAsync<ResponseViewModel>(Urls.URL_PACK, $"CompanyId={CompanyId}&take=100");
        }

        public async Task<ResponseViewModel> ButtonGetAsync(string ButtonId, string PackId)
        {
            // ButtonId "3" and PackId "9" give "ButtonId=3&PackId=9"; a null id becomes an empty
            // value.
            return await GetAsync<ResponseViewModel>(Urls.URL_BUTTON, "ButtonId="+ButtonId + "&PackId="+PackId);
        }

        public async Task<ResponseViewModel> CompaniesGetAsync(int index = 0)
        {
            // index defaults to 0, which gives "index=0".
            return await GetAsync<ResponseViewModel>(Urls.URL_Company, "index=" + index);
        }

        public async Task<ResponseViewModel> QuizGetAsync(string CompanyId)
        {
            return await GetAsync<ResponseViewModel>(Urls.URL_Quiz, "CompanyId=" + CompanyId);
        }

        public async Task<ResponseViewModel> QuestionGetAsync(string QuizId)
        {
            return await GetAsync<ResponseViewModel>(Urls.URL_Question, "QuizId=" + QuizId);
        }

        public async Task<ResponseViewModel> PackSeenGetAsync(string packId)
        {
            return await GetAsync<ResponseViewModel>(Urls.URL_PACK_Seen, "PackId=" + packId);
        }

        public async Task<ResponseViewModel> PackageContentSeenAsync(string Type, string packId)
        {
            // Type comes second in the query although it is the first parameter: ("video", "4")
            // gives "PackId=4&Type=video".
            return await GetAsync<ResponseViewModel>(Urls.URL_PACK_Content_Seen, $"PackId={packId}&Type={Type}");
        }

        public async Task<ResponseViewModel> ForgetPasswordGetAsync(string CellPhoneNumber)
        {
            // The phone number goes in unencoded, so characters with a meaning in a query, such as
            // "+" or "&", must be encoded by the caller.
            return await GetAsync<ResponseViewModel>(Urls.URL_ForgetPass, "CellPhoneNumber=" + CellPhoneNumber);
        }

        public async Task<ResponseViewModel> OneTimePasswordGetAsync(string CellPhoneNumber)
        {
            return await GetAsync<ResponseViewModel>(Urls.URL_SendOneTimeKey, "CellPhoneNumber=" + CellPhoneNumber);
        }


        public async Task<ResponseViewModel> SlideShowGetAsync(string CompanyId)
        {
            return await GetAsync<ResponseViewModel>(Urls.GetSlideShow, "CompanyId=" + CompanyId);
        }

        public async Task<ResponseViewModel> PaidPacksGetAsync()
        {
            // No query is passed, so the URL has no "?" and the request carries only the ApiKey
            // and Token headers.
            return await GetAsync<ResponseViewModel>(Urls.URL_Paid_PACK);
        }

        public async Task<ResponseViewModel> PaidProductsGetAsync()
        {
            return await GetAsync<ResponseViewModel>(Urls.URL_GetPaidProducts);
        }

        public async Task<ResponseViewModel> GetSingleChatForUserAsync()
        {
            return await GetAsync<ResponseViewModel>(Urls.URL_GetSingleChatForUser);
        }

        public async Task<ResponseViewModel> GetGroupChatsAsync()
        {
            return await GetAsync<ResponseViewModel>(Urls.URL_GetGroupChats);
        }

        public async Task<ResponseViewModel> WalletAmountGetAsync()
        {
            return await GetAsync<ResponseViewModel>(Urls.WalletAmount);
        }

        public async Task<ResponseViewModel> FileMediaGetAsync(string fileId)
        {
            return await GetAsync<ResponseViewModel>(Urls.MediaLink, "FileId=" + fileId);
        }

        public async Task<ResponseViewModel> PackCategoriesGetAsync()
        {
            return await GetAsync<ResponseViewModel>(Urls.URL_PackCategories);
        }
        public async Task<ResponseViewModel> PackCategoriesChildGetAsync(string parentId)
        {
            return await GetAsync<ResponseViewModel>(Urls.URL_PackCategoriesChild, "parentId=" + parentId);
        }

        public async Task<ResponseViewModel> NewProducts(string parentId = null, int pageSize = 3)
        {
            // A null parentId becomes an empty value: NewProducts() sends "parentId=&pageSize=3".
            return await GetAsync<ResponseViewModel>(Urls.URL_NewProducts, "parentId="+ parentId + "&pageSize=" + pageSize);
        }

        public async Task<ResponseViewModel> DiscountProducts(string parentId = null, int pageSize = 3)
        {
            // The query has the same shape as in NewProducts, so DiscountProducts("5", 10) sends
            // "parentId=5&pageSize=10".
            return await GetAsync<ResponseViewModel>(Urls.URL_DiscountProducts, "parentId=" + parentId +"&pageSize=" + pageSize);
        }

        public async Task<ResponseViewModel> GetProductPacks(string productId)
        {
            return await GetAsync<ResponseViewModel>(Urls.URL_GetProductPacks, "productId=" + productId);
        }

        public async Task<ResponseViewModel> GetCategoryProducts(string categoryId)
        {
            return await GetAsync<ResponseViewModel>(Urls.URL_GetCategoryProducts, "categoryId=" + categoryId);
        }

        public async Task<ResponseViewModel> DisplayProduct(string id)
        {
            return await GetAsync<ResponseViewModel>(Urls.URL_DisplayProduct, "id=" + id);
        }

        public async Task<ResponseViewModel> BlogPosts(int pageSize = 5)
        {
            // pageSize defaults to 5, which gives "pageSize=5"; no page index is sent.
            return await GetAsync<ResponseViewModel>(Urls.URL_BlogGetPosts, "pageSize=" + pageSize);
        }

        public async Task<ResponseViewModel> BlogPost(string slug)
        {
            // The slug is sent unencoded, so a slug with spaces or reserved characters must be
            // encoded first.
            return await GetAsync<ResponseViewModel>(Urls.URL_BlogShowPost,"slug=" + slug);
        }

        public async Task<ResponseViewModel> GetStates()
        {
            return await GetAsync<ResponseViewModel>(Urls.URL_States);
        }
        public async Task<ResponseViewModel> GetUserProfile()
        {
            return await GetAsync<ResponseViewModel>(Urls.URL_GetUserProfile);
        }
    }

}
