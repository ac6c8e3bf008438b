using System.Text.Json;

namespace RalteRex.ViewModels
{
    /// <summary>
    /// The full list behind a "show all" of the home page: ShowType is "Discount" for the
    /// discounted courses and "New" for the newest ones (MainPageViewModel.ShowAllDiscount/ShowAllNew).
    /// </summary>
    [QueryProperty(nameof(ShowType), nameof(ShowType))]
    public partial class ShowAllProductsPageViewModel : BaseViewModel
    {
        /// <summary>
        /// The home page asks for 3 of each; this page asks for the whole list.
        /// </summary>
        private const int PageSize = 100;

        private readonly GetService _getService;

        [ObservableProperty]
        private string _showType;

        [ObservableProperty]
        private string _title;

        [ObservableProperty]
        private ObservableCollection<Pack> _allPackages = new ObservableCollection<Pack>();

        public ShowAllProductsPageViewModel(GetService getService, PostService postService) : base(getService, postService)
        {
            _getService = getService;
        }

        /// <summary>
        /// Shell sets ShowType from the query, so loading starts here.
        /// </summary>
        partial void OnShowTypeChanged(string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                GetPackages(value);
            }
        }

        private async void GetPackages(string showType)
        {
            var isDiscount = showType == "Discount";

            Title = isDiscount ? "دوره\u200Cهای با تخفیف" : "جدید\u200Cترین دوره\u200Cها";

            var response = isDiscount
                ? await _getService.DiscountProducts(null, PageSize)
                : await _getService.NewProducts(null, PageSize);

            if (response?.Result == 200)
            {
                var packs = JsonSerializer.Deserialize<IList<Pack>>(response.Data);

                // Same mapping as the home page: a relative image path gets the server's root,
                // none gets the bundled logo.
                foreach (var pack in packs)
                {
                    if (!string.IsNullOrEmpty(pack.ImageUrl))
                    {
                        pack.ImageUrl = Urls.PackImageRoot + pack.ImageUrl;
                    }
                    else
                    {
                        pack.ImageUrl = "new_logo.png";
                    }
                }

                AllPackages = new ObservableCollection<Pack>(packs);
            }
        }
    }
}
