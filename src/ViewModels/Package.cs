/*
 * Carries one package's details as deserialized from the service; the package list view model
 * later rewrites ImageUrl according to HasImage. A generated command opens the details page,
 * passing the whole Package object under the key Package.
 */
using CommunityToolkit.Mvvm.Input;
using System.Text.Json.Serialization;

namespace RalteRex.ViewModels
{
    public partial class Package
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool IsRanked { get; set; }
        public bool HasPack { get; set; }
        public int BuyCount { get; set; }
        public decimal Discount { get; set; }
        public bool HasImage { get; set; }
        public bool IsFavorite { get; set; }
        public string ImageUrl { get; set; }
        public string PackLink { get; set; }
        public decimal Price { get; set; }
        public float Rank { get; set; }
        public int Seen { get; set; }
        public string CompanyAddress { get; set; }


        [RelayCommand]
        public async void OnPackageSelected(Package selectedPackage)
        {
            // The route is nameof(PackageDetails), so it follows that type's name rather than a
            // literal string.
            await Shell.Current.GoToAsync(nameof(PackageDetails), true, new Dictionary<string, object>
            {
                { "Package", selectedPackage }
            });



        }
    }
}
