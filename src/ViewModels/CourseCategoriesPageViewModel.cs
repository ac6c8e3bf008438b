/*
 * Loads a category's content once a CategoryId arrives through Shell navigation. Setting the id
 * requests the category's child categories, which become tiles. When there are no child
 * categories, the category's products are fetched instead and bound as packages. Both requests go
 * through the get service, and any response other than 200 leaves the collections as they were.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Dto;
using Services;
using System.Collections.ObjectModel;
using System.Text.Json;

namespace RalteRex.ViewModels
{
    [QueryProperty("CategoryId", "CategoryId")]
    public partial class CourseCategoriesPageViewModel : BaseViewModel
    {
        [ObservableProperty]
        string _categoryId;
        [ObservableProperty]
        ObservableCollection<Pack> _allPackages = [];
        [ObservableProperty]
        bool _hasProduct;
        [ObservableProperty]
        ObservableCollection<TileItem> _tiles = [];
        readonly GetService _getService;
        public CourseCategoriesPageViewModel(GetService getService, PostService postService) : base(getService, postService)
        {
            _getService = getService;
        }

        /// <summary>
        /// Maps each child category to a tile carrying its name, id and full icon URL. An empty
        /// list falls through to GetPackages instead of replacing Tiles.
        /// </summary>
        private async void CreateTiles()
        {
            var result = await _getService.PackCategoriesChildGetAsync(CategoryId);
            var responseCode = result.Result;
            if (responseCode == 200)
            {
                var categories = JsonSerializer.Deserialize<List<Category>>(result.Data!);
                var tileItems = new List<TileItem>();
                foreach (var category in categories)
                {
                    // The icon is plain concatenation: an ImageUrl of "/img/a.png" becomes
                    // ROOT_URL followed by "/img/a.png", with no separator added.
                    tileItems.Add(new TileItem { Title = category.CategoryName, Icon = Utility.Urls.ROOT_URL + category.ImageUrl, Id = category.Id });
                }
                // Tiles is replaced only when at least one child exists, so a leaf category keeps
                // whatever tiles were already bound.
                if (tileItems.Count > 0)
                {
                    Tiles = new ObservableCollection<TileItem>(tileItems);
                }
                else
                {
                    GetPackages();
                }
            }
        }
        /// <summary>
        /// Fetches the products of CategoryId and fixes up each image path before binding the list.
        /// </summary>
        public async void GetPackages()
        {
            var result = await _getService.GetCategoryProducts(CategoryId);
            var responseCode = result.Result;
            if (responseCode == 200)
            {
                var products = JsonSerializer.Deserialize<List<Pack>>(result.Data!);
                if (products.Count > 0)
                {
                    foreach (var pack in products)
                    {
                        // A relative image path is prefixed with the pack image root. A pack with
                        // no image gets the bundled new_logo.png file.
                        if (!string.IsNullOrEmpty(pack.ImageUrl))
                        {
                            pack.ImageUrl = Utility.Urls.PackImageRoot + pack.ImageUrl;
                        }
                        else
                        {
                            pack.ImageUrl = "new_logo.png";
                        }
                    }
                }
                if (products.Count > 0)
                {
                    AllPackages = new ObservableCollection<Pack>(products);
                }
                else
                {
                    // HasProduct is set only for an empty product list, and nothing in this class
                    // sets it back to false.
                    HasProduct = true;
                }
            }
        }
        /// <summary>
        /// Generated change hook: every new non-empty id starts a fresh load, while a null or empty
        /// id does nothing.
        /// </summary>
        partial void OnCategoryIdChanged(string value)
        {
            if (!String.IsNullOrEmpty(value))
            {
                CreateTiles();
            }
        }
    }
}
