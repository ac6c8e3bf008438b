/*
 * Loads and holds the home screen's data: slider images, category tiles, blog posts, and
 * discounted and new packs. Each is an observable collection that is replaced as a whole when its
 * fetch succeeds. The constructor fills the slider synchronously and starts the blog, discount and
 * tile loads without awaiting them, so it returns before any remote data arrives. The discount
 * load then starts the new-pack load, which ends by checking a stored preference and may navigate
 * to the change-password page. Each loader turns a 200 response's JSON into DTOs and rewrites
 * image paths to absolute URLs or a local fallback image.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using System.Text.Json;
using Utility;
using Services;
using Dto;

namespace RalteRex.ViewModels
{
    public partial class MainPageViewModel : BaseViewModel
    {
        /// <summary>
        /// Filled once by CreateSliderImages, then copied into SliderImages.
        /// </summary>
        readonly IList<sliderImage>? source;

        /// <summary>
        /// The toolkit generates a Tiles property that raises change notification when it is set.
        /// The loaders therefore assign new collections rather than adding to existing ones.
        /// </summary>
        [ObservableProperty]
        ObservableCollection<TileItem> _tiles = new ObservableCollection<TileItem>();

        [ObservableProperty]
        ObservableCollection<sliderImage> _sliderImages = new ObservableCollection<sliderImage>();

        [ObservableProperty]
        ObservableCollection<Package> _packages = new ObservableCollection<Package>();

        [ObservableProperty]
        ObservableCollection<Pack> _newPackages = new ObservableCollection<Pack>();

        [ObservableProperty]
        ObservableCollection<Pack> _discountPackages = new ObservableCollection<Pack>();

        [ObservableProperty]
        ObservableCollection<Blog> _blogPosts = new ObservableCollection<Blog>();

        /// <summary>
        /// Set to an empty list so it is never null before GetPackages replaces it with the
        /// deserialized result.
        /// </summary>
        IList<Package>? packageList;
        readonly GetService _getService;
        private readonly IAlertService _alertService;

        /// <summary>
        /// postService is only passed on to the base class. None of the async void loaders is
        /// awaited: each runs until its first await and then returns, so their results arrive later
        /// in no fixed order.
        /// </summary>
        public MainPageViewModel(GetService getService, PostService postService, IAlertService alertService):base(getService, postService)
        {
            _getService = getService;
            _alertService = alertService;
            source = new List<sliderImage>();
            packageList = new List<Package>();

            CreateSliderImages();
            GetBlogPosts();
            // This call also chains into GetNewPackages, which is why the constructor does not
            // start the new-pack load itself.
            GetDiscountPackages();
            CreateTiles();
        }

        /// <summary>
        /// The attribute generates ShowAllNewCommand. ShowType is passed to ShowAllProductsPage as
        /// a navigation parameter.
        /// </summary>
        [RelayCommand]
        async void ShowAllNew()
        {
            await Shell.Current.GoToAsync(state: nameof(ShowAllProductsPage), animate: true, new Dictionary<string, object>
            {
                ["ShowType"] = "New"
            });
        }

        /// <summary>
        /// Uses the same route as ShowAllNew and differs only in the ShowType value.
        /// </summary>
        [RelayCommand]
        async void ShowAllDiscount()
        {
            await Shell.Current.GoToAsync(state: nameof(ShowAllProductsPage), animate: true, new Dictionary<string, object>
            {
                ["ShowType"] = "Discount"
            });
        }

        /// <summary>
        /// Navigates only when the stored value is exactly the lowercase string true. Any other
        /// value, including a missing one, does nothing.
        /// </summary>
        async void checkForResetPassword()
        {
            string resetPassword = SharedPreference.GetValue(SharedKeys.IsResetPassword.ToString());

            if (resetPassword == "true")
            {
                await Shell.Current.GoToAsync(nameof(ChangePasswordPage), true);
            }
        }

        /// <summary>
        /// Unlike the Pack loaders, this one picks the remote or fallback image from the HasImage
        /// flag, not from whether ImageUrl is empty.
        /// </summary>
        public async void GetPackages()
        {
            await Task.Delay(1500);

            ResponseViewModel response = await _getService.PacksGetAsync("e70194f5-18ab-4f7f-8bb1-216a3a2c9dbb");

            var result = response.Result;
            var json = response.Data;
            // On any other status, the current Packages collection is left unchanged.
            if (result == 200)
            {
                packageList = JsonSerializer.Deserialize<IList<Package>>(json);

                if (packageList.Count > 0)
                {
                    foreach (var package in packageList)
                    {
                        if (package.HasImage)
                        {
                            package.ImageUrl = Urls.PackImageRoot + package.ImageUrl;
                        }
                        else
                        {
                            package.ImageUrl = "new_logo.png";
                        }
                    }
                }

                Packages = new ObservableCollection<Package>(packageList);
            }

            // Runs after every attempt, whether or not the fetch returned 200.
            checkForResetPassword();
        }

        public async void GetNewPackages()
        {
            await Task.Delay(1500);

            // Uses the same argument shape as the discount request: null, then 3.
            var response = await _getService.NewProducts(null, 3);

            var result = response.Result;
            var json = response.Data;
            if (result == 200)
            {
                var packs = JsonSerializer.Deserialize<IList<Pack>>(json);

                if (packs.Count > 0)
                {
                    foreach (var pack in packs)
                    {
                        // Example: an ImageUrl of p.jpg becomes Urls.PackImageRoot followed by
                        // p.jpg. A null or empty value becomes the bundled new_logo.png.
                        if (!string.IsNullOrEmpty(pack.ImageUrl))
                        {
                            pack.ImageUrl = Urls.PackImageRoot + pack.ImageUrl;
                        }
                        else
                        {
                            pack.ImageUrl = "new_logo.png";
                        }
                    }
                }

                NewPackages = new ObservableCollection<Pack>(packs);
            }

            // This is the end of the discount-then-new chain started by the constructor, so on
            // that path the password check runs once per construction.
            checkForResetPassword();
        }

        public async void GetDiscountPackages()
        {
            // GetNewPackages also waits 1500 ms after this method finishes, so new packs start
            // loading at least about three seconds after construction.
            await Task.Delay(1500);

            var response = await _getService.DiscountProducts(null, 3);

            var result = response.Result;
            var json = response.Data;
            if (result == 200)
            {
                var packs = JsonSerializer.Deserialize<IList<Pack>>(json);

                if (packs.Count > 0)
                {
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
                }

                DiscountPackages = new ObservableCollection<Pack>(packs);
            }

            // Called whatever the result, even when the discount fetch did not return 200.
            GetNewPackages();
        }

        public async void GetBlogPosts()
        {
            await Task.Delay(1500);

            var response = await _getService.BlogPosts(3);

            var result = response.Result;
            var json = response.Data;
            if (result == 200)
            {
                var blogs = JsonSerializer.Deserialize<IList<Blog>>(json);

                if (blogs.Count > 0)
                {
                    foreach (var blog in blogs)
                    {
                        // Covers use the same image root and the same new_logo.png fallback as
                        // packs.
                        if (!string.IsNullOrEmpty(blog.Cover))
                        {
                            blog.Cover = Urls.PackImageRoot + blog.Cover;
                        }
                        else
                        {
                            blog.Cover = "new_logo.png";
                        }
                    }
                }

                BlogPosts = new ObservableCollection<Blog>(blogs);
            }
        }

        /// <summary>
        /// Synchronous with fixed addresses, so the slider is filled before the constructor
        /// returns.
        /// </summary>
        void CreateSliderImages()
        {
            source.Add(new sliderImage
            {
                ImageAddress = "https://media.example/App_Data_Public/SlideShow/p1.png"
            });

            source.Add(new sliderImage
            {
                ImageAddress = "https://media.example/Content/_Layouts/default.fa-IR/Images/slide02.png"
            });

            source.Add(new sliderImage
            {
                ImageAddress = "https://media.example/Content/_Layouts/default.fa-IR/Images/slide03.png"
            });


            SliderImages = new ObservableCollection<sliderImage>(source);
        }

        private async void CreateTiles()
        {
            // Unlike the other loaders, there is no delay before this request.
            ResponseViewModel response = await _getService.PackCategoriesGetAsync();

            var result = response.Result;
            var json = response.Data;

            if (result == 200)
            {
                var categories = JsonSerializer.Deserialize<IList<Category>>(json);

                IList<TileItem> listItems = new List<TileItem>();

                foreach (var cat in categories)
                {
                    // Icons are prefixed with Urls.ROOT_URL, not PackImageRoot, and an empty
                    // ImageUrl gets no fallback image.
                    listItems.Add(new TileItem
                    {
                        Title = cat.CategoryName,
                        Icon = Urls.ROOT_URL + cat.ImageUrl,
                        Id = cat.Id
                    });
                }

                Tiles = new ObservableCollection<TileItem>(listItems);
            }

        }

        [RelayCommand]
        async void ShowAllBlogPosts()
        {
            // Opens the blog page with the all-posts address passed under WebUrl.
            await Shell.Current.GoToAsync(nameof(BlogPostDetailsPage), true, new Dictionary<string, object>
            {
                ["WebUrl"] = Urls.URL_AllBlog
            });
        }

        [RelayCommand]
        async void GotoNotifications()
        {
            await Shell.Current.GoToAsync(state: nameof(NotificationsPage), animate: true);
        }

        [RelayCommand]
        async void GotoSearch()
        {
            // Shows a fixed alert and does not navigate anywhere.
            await _alertService.ShowAlertAsync("در حال توسعه", "این بخش در حال توسعه است.", "OK");
        }
    }
}
