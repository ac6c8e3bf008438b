/*
 * Loads the packages of one product once Shell navigation supplies a ProductId. Setting ProductId
 * runs OnProductIdChanged, which starts GetPackages for a non-empty value. GetPackages fetches the
 * product's packs, rewrites each image address and replaces the bound Packages collection, with
 * IsRunning raised for the length of the request.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System.Collections.ObjectModel;
using System.Text.Json;
using Services;
using Utility;

namespace RalteRex.ViewModels
{
    [QueryProperty("ProductId", "ProductId")]
    public partial class MyPackagePageViewModel : BaseViewModel
    {
        [ObservableProperty]
        private ObservableCollection<Package> _packages = new ObservableCollection<Package>();
        private IList<Package> packageList;
        [ObservableProperty]
        private string _productId;
        private readonly GetService _getService;

        public MyPackagePageViewModel(GetService getService, PostService postService) : base(getService, postService)
        {
            _getService = getService;
            packageList = new List<Package>();
        }
        public async void GetPackages()
        {
            IsRunning = true;
            var getPackageModel = await _getService.GetProductPacks(ProductId);
            var resultCode = getPackageModel.Result;
            var value = getPackageModel.Data;

            // Only a 200 result deserializes Data; any other code leaves Packages as it was and
            // just clears IsRunning.
            if (resultCode == 200)
            {
                packageList = JsonSerializer.Deserialize<List<Package>>(value);
                if (packageList.Count > 0)
                    foreach (Package item in packageList)
                    {
                        // Packages flagged with an image get the server name prefixed by
                        // PackImageRoot, e.g. "a.png" becomes PackImageRoot + "a.png"; all others
                        // fall back to the bundled logo file.
                        if (item.HasImage)
                        {
                            item.ImageUrl = Utility.Urls.PackImageRoot + item.ImageUrl;
                        }
                        else
                        {
                            item.ImageUrl = "new_logo.png";
                        }
                    }
                // A new collection is assigned rather than filled in place, so the generated
                // setter raises one change notification for the whole list.
                Packages = new ObservableCollection<Package>(packageList);
            }
            IsRunning = false;
        }
        [ObservableProperty]
        private bool _isRunning;

        /// <summary>
        /// Generated hook that runs after ProductId changes; null or empty ids are ignored, and
        /// because GetPackages is async void this returns without waiting for the load.
        /// </summary>
        partial void OnProductIdChanged(string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                GetPackages();
            }
        }

    }
}
