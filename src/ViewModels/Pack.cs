/*
 * Describes a purchasable product whose displayed prices are derived from Price and Discount. One
 * generated command opens the course details page with the whole Pack and its id; the other opens
 * MyPackagePage with only the id, which that page uses to load its packages.
 */
using CommunityToolkit.Mvvm.Input;
using System.Text.Json.Serialization;

namespace RalteRex.ViewModels
{
    public partial class Pack
    {
        [RelayCommand]
        public async void OnPackageSelected(Pack selectedPackage)
        {
            await Shell.Current.GoToAsync("CourseDetailsPage", true, new Dictionary<string, object>
            {
                { "Product", selectedPackage },
                { "ProductId", selectedPackage.Id.ToString() }
            });

        }

        [RelayCommand]
        public async void OnPaidPackageSelected(Pack selectedPackage)
        {
            await Shell.Current.GoToAsync("MyPackagePage", true, new Dictionary<string, object>
            {
                { "ProductId", selectedPackage.Id.ToString() }
            });


        }

        public Guid Id { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string ImageUrl { get; set; }
        public string Slug { get; set; }
        public int StudentCount { get; set; }
        public int CoursePacksCount { get; set; }
        public long Price { get; set; }
        public long Discount { get; set; }
        public long FinalPrice => Price - Discount;
        /// <summary>
        /// Rounded to the nearest whole percent, e.g. Price 30000 and Discount 7500 give 25; a
        /// price or discount of zero or below gives 0, so there is no division by zero.
        /// </summary>
        public int DiscountPercent => Price <= 0 || Discount <= 0 ? 0 : (int)Math.Round((double)Discount * 100 / Price);
        public bool HasDiscount => Discount > 0;
        public bool IsFree => Price == 0 || FinalPrice == 0;
    }
}
