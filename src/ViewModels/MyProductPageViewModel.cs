/*
 * Shows the products the user has paid for. The constructor starts GetPackages right away, which
 * requests the paid products, prefixes each non-empty image address with PackImageRoot or
 * substitutes the bundled logo, and swaps in a new AllPackages collection while IsRunning marks
 * the load.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System.Collections.ObjectModel;
using System.Text.Json;
using Dto;
using Services;
using Utility;

namespace RalteRex.ViewModels
{
    public partial class MyProductPageViewModel : BaseViewModel
    {
        [ObservableProperty]
        private ObservableCollection<Pack> _allPackages = new ObservableCollection<Pack>();
        private readonly GetService _getService;
        public MyProductPageViewModel(GetService getService, PostService postService) : base(getService, postService)
        {
            _getService = getService;
            // GetPackages is async void, so construction finishes before the request does and
            // AllPackages starts out empty.
            GetPackages();
        }
        public async void GetPackages()
        {
            IsRunning = true;
            var response = await _getService.PaidProductsGetAsync();
            var resultCode = response.Result;
            var value = response.Data;

            if (resultCode == 200)
            {

                var packs = JsonSerializer.Deserialize<List<Pack>>(value);
                // An empty list skips the loop but still replaces AllPackages, clearing any
                // earlier items.
                if (packs.Count > 0)
                    foreach (Pack item in packs)
                    {
                        if (!string.IsNullOrEmpty(item.ImageUrl))
                        {
                            item.ImageUrl = Utility.Urls.PackImageRoot + item.ImageUrl;

                        }
                        else
                        {
                            item.ImageUrl = "new_logo.png";

                        }
                    }
                AllPackages = new ObservableCollection<Pack>(packs);
            }
            IsRunning = false;
        }
        [ObservableProperty]
        private bool _isRunning;
    }
}
