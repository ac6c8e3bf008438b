/*
 * Backs a package detail screen: Shell navigation fills Package from the Package query parameter,
 * and generated commands use it to open the demo or main screen or log its name. Both navigation
 * commands pass the same id and image URL, so Package must be set before any command runs.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Controls;
using Services;
using System;
using System.Collections.Generic;
namespace RalteRex.ViewModels{
    [QueryProperty(nameof(Package), "Package")]
    public partial class PackageDetailsViewModel : BaseViewModel
    {

        [ObservableProperty]
        private Package _package;

        /// <summary>
        /// Takes the two services only to hand them to the base view model.
        /// </summary>
        public PackageDetailsViewModel(GetService getService, PostService postService) : base(getService, postService)
        {

        }

        [RelayCommand]
        private async void ShowDemoScreen()
        {
            await Shell.Current.GoToAsync("DemoScreenPage", true,
                 new Dictionary<string, object> { ["PackageId"] = Package.Id , ["PackageImage"] = Package.ImageUrl });
        }

        [RelayCommand]
        private async void ShowPaidScreen()
        {
            await Shell.Current.GoToAsync("MainScreenPage", true,
                 new Dictionary<string, object> { ["PackageId"] = Package.Id , ["PackageImage"] = Package.ImageUrl });
        }

        [RelayCommand]
        private void ShowBuyDialog()
        {
            Console.WriteLine(Package.Name);
        }
    }
}
