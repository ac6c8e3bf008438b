using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System.Collections.ObjectModel;
using Dto;
using Utility;
using System.Text.Json;
using System.ComponentModel.Design;
using Services;

namespace RalteRex.ViewModels
{
    [QueryProperty(nameof(PackageId), nameof(PackageId))]
    [QueryProperty(nameof(PackageImage), nameof(PackageImage))]

    public partial class MainScreenPageViewModel : BaseViewModel
    {
        /// <summary>
        /// Filled from the "PackageId" navigation query value; sent with every button request.
        /// </summary>
        [ObservableProperty]
        private Guid _packageId;

        /// <summary>
        /// Filled from the "PackageImage" navigation query value; used as the background of buttons
        /// that have no logo of their own.
        /// </summary>
        [ObservableProperty]
        private string _packageImage;
        [ObservableProperty]
        private ObservableCollection<Button> _buttons = new();
        [ObservableProperty]
        private Guid? _buttonId;
        [ObservableProperty]
        private Guid? _parentButtonId;
        /// <summary>
        /// True while the top level is shown; there GoBack leaves the page instead of loading a
        /// level up.
        /// </summary>
        public bool Ishome { get; set; } = true;
        [ObservableProperty]
        private bool _isRunning;

        /// <summary>
        /// The ParentButtonId of each level above the shown one, pushed as a level opens and popped
        /// as back leaves it.
        /// </summary>
        private readonly Stack<Guid?> _parentButtonIds = new();

        private readonly GetService _getService;

        public MainScreenPageViewModel(GetService getService, PostService postService) : base(getService, postService)
        {
            _getService = getService;
            ButtonId = null;
            ParentButtonId = null;
            GetButtons();
        }

        /// <summary>
        /// Loads the buttons of the level in ButtonId after a fixed 1.5 second wait. If the reply
        /// is not 200, Buttons is left as it was, which is empty after the Clear done by GoBack or
        /// OnButtonSelected.
        /// </summary>
        public async void GetButtons()
        {
            IsRunning = true;
            var buttonId = ButtonId;
            await Task.Delay(1500);
            var response = await _getService.ButtonGetAsync(buttonId.ToString(), PackageId.ToString());
            // A reply for a level that was left meanwhile is dropped; the newer load shows its own.
            if (buttonId != ButtonId)
                return;
            var result = response.Result;
            var data = response.Data;
            if (result == 200)
            {
                var buttons = JsonSerializer.Deserialize<List<Button>>(data);

                foreach (var button in buttons)
                {
                    // A button with a logo gets the package image base URL plus its logo name; any
                    // other button gets PackageImage.
                    if (button.ButtonHasLogo)
                    {
                        button.BackgroundImageName = Urls.PackImage + button.ButtonImageLogo;
                    }
                    else
                    {
                        button.BackgroundImageName = PackageImage;
                    }
                    // Null colours become empty strings.
                    button.BackgroundColor = button.BackgroundColor ?? "";
                    button.ForegroundColor = button.ForegroundColor ?? "";
                    button.BorderBrush = button.BorderBrush ?? "";
                    // Each button carries a command that routes taps back to OnButtonSelected.
                    button.OnButtonSelectedCommand = new Command<Button>(OnButtonSelected);
                }

                Buttons = new ObservableCollection<Button>(buttons);
            }
            IsRunning = false;
        }

        [RelayCommand]
        public async void GoBack()
        {
            if (!Ishome)
            {
                // Example: top level (ButtonId and ParentButtonId null, stack empty), selecting A
                // pushes null and sets ParentButtonId to A.PParentButtonId. Going back then loads
                // that id, sets Ishome only when it has no value, and pops null back into
                // ParentButtonId.
                ButtonId = ParentButtonId;
                Buttons.Clear();
                GetButtons();

                if (!ParentButtonId.HasValue)
                    Ishome = true;
                ParentButtonId = _parentButtonIds.TryPop(out var parent) ? parent : null;
            }
            else
                await Shell.Current.Navigation.PopAsync();
        }

        public async void OnButtonSelected(Button selectedButton)
        {
            if (selectedButton.IsLeaf)
            {
                
                // A leaf that is not public opens the profile page unless the stored profile level
                // is "1".
                if (!selectedButton.IsPublic && SharedPreference.GetValue(SharedKeys.ProfileLevel.ToString()) != "1")
                    await Shell.Current.GoToAsync(nameof(CompleteProfilePage), animate: true);
                else
                await Shell.Current.GoToAsync(nameof(Views.FilePage), true, new Dictionary<string, object>
                {
                    {"ButtonId", selectedButton.Id},
                });
            }
            else
            {
                Ishome = false;
                ButtonId= selectedButton.Id;
                // The current ParentButtonId is pushed before it is overwritten so GoBack can
                // restore it.
                _parentButtonIds.Push(ParentButtonId);
                ParentButtonId = selectedButton.PParentButtonId;
                Buttons.Clear();
                GetButtons();
            }
        }
    }
}
