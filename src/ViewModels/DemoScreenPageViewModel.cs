/*
 * Shows one level of a package's button tree at a time and walks up and down it. Shell query
 * parameters supply the package id and a fallback image. Each load fetches the children of
 * ButtonId through GetService and, on a 200 reply, prepares every button and replaces Buttons.
 * Selecting a branch saves the current ParentButtonId, makes the branch the shown level and
 * reloads; back undoes this one level at a time until Ishome is set again, and at home it pops the
 * page. Selecting a public leaf navigates to FilePage.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Text.Json;
using Microsoft.Maui.Controls;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using RalteRex.Services;

namespace RalteRex.ViewModels
{
    [QueryProperty(nameof(PackageId), nameof(PackageId))]
    [QueryProperty(nameof(PackageImage), nameof(PackageImage))]
    public partial class DemoScreenPageViewModel : BaseViewModel
    {
        #region Fields
        [ObservableProperty]
        private Guid _packageId;

        [ObservableProperty]
        private string _packageImage;

        [ObservableProperty]
        private ObservableCollection<Button> _buttons = new ObservableCollection<Button>();

        [ObservableProperty]
        private Guid? _buttonId;

        [ObservableProperty]
        private Guid? _parentButtonId;

        /// <summary>
        /// The ParentButtonId of each level above the shown one, pushed as a level opens and popped
        /// as back leaves it.
        /// </summary>
        private readonly Stack<Guid?> _parentButtonIds = new();

        private readonly GetService _getService;
        private readonly IAlertService _alertService;
        #endregion

        #region Properties
        [ObservableProperty]
        private bool _isRunning;

        /// <summary>
        /// True while the root level is shown; GoBack leaves the page only then, and otherwise
        /// climbs one level.
        /// </summary>
        public bool Ishome { get; set; } = true;

        #endregion

        public DemoScreenPageViewModel(GetService getService, PostService postService, IAlertService alertService)
            : base(getService, postService)
        {
            _getService = getService;
            _alertService = alertService;
            ButtonId = null;
            ParentButtonId = null;
            GetButtons();
        }

        #region Methods

        public async void GetButtons()
        {
            IsRunning = true;
            // Taken before the first await, so the reply can be matched to the level it was
            // requested for.
            var buttonId = ButtonId;
            // PackageId and PackageImage are read only after this delay.
            await Task.Delay(1500);
            //قسمت دریافت اطلاعات ساختار درختی دمو از سرور
            var result = await _getService.ButtonGetAsync(buttonId.ToString(), PackageId.ToString());
            // A reply for a level that was left meanwhile is dropped; the newer load shows its own.
            if (buttonId != ButtonId)
                return;
            var status = result.Result;
            var buttonsData = result.Data;
            if (status == 200)
            {
                var buttons = JsonSerializer.Deserialize<List<Button>>(buttonsData);

                foreach (var button in buttons)
                {
                    if (button.ButtonHasLogo)
                        button.BackgroundImageName = Utility.Urls.PackImage + button.ButtonImageLogo;
                    else
                        button.BackgroundImageName = PackageImage;
                    button.BackgroundColor = button.BackgroundColor ?? "";
                    button.ForegroundColor = button.ForegroundColor ?? "";
                    button.BorderBrush = button.BorderBrush ?? "";
                    // Each button gets its own command, which calls OnButtonSelected with its
                    // parameter.
                    button.OnButtonSelectedCommand = new Command<Button>(OnButtonSelected);
                }
                Buttons = new ObservableCollection<Button>(buttons);
            }
            // Also reached for any status other than 200, which leaves Buttons unchanged. A
            // dropped stale reply returns before this line and leaves IsRunning to the newer load.
            IsRunning = false;
        }

        [RelayCommand]
        public async void GoBack()
        {
            if (!Ishome)
            {
                // Example: at the children of A, opened from the root where A.PParentButtonId is
                // null, this sets ButtonId to null, and the reload shows the root.
                ButtonId = ParentButtonId!;
                Buttons!.Clear();
                // GetButtons reads ButtonId before its first await, so the ParentButtonId changes
                // below do not affect this load.
                GetButtons();
                if (ParentButtonId == null)
                {
                    Ishome = true;
                }
                // Restores the ParentButtonId saved when this level was opened, or null once the
                // stack is empty.
                ParentButtonId = _parentButtonIds.TryPop(out var parent) ? parent : null;
            }
            else
                await Shell.Current.Navigation.PopAsync(true);
        }

        public async void OnButtonSelected(Button selectedButton)
        {
            if (!selectedButton.IsPublic)
            {
                await _alertService.ShowAlertAsync("عدم دسترسی", "برای دسترسی به محتوای مورد نظر لازم است پکیج را خریداری نمایید!", "OK");
            }
            if (selectedButton.IsLeaf)
            {
                // Only public leaves navigate, passing the button Id to FilePage as the query
                // parameter ButtonId.
                if (selectedButton.IsPublic)
                    await Shell.Current.GoToAsync(nameof(Views.FilePage),true,new Dictionary<string, object> { { "ButtonId", selectedButton.Id} });

            }
            else
            {
                Ishome = false;
                ButtonId = selectedButton.Id;
                _parentButtonIds.Push(ParentButtonId);
                ParentButtonId = selectedButton.PParentButtonId;
                Buttons!.Clear();
                GetButtons();
            }
        }
        #endregion 
    }
}
