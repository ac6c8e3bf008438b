/*
 * Loads and edits the user's profile. The constructor starts SeedList, which fetches the state
 * list and only then loads the current profile, because the saved state is found by its index in
 * States. Profile fields map onto bindable properties, with placeholder markers stripped and the
 * gender and state ids turned into picker indexes. Submit turns the indexes back into ids,
 * validates each field in order and stops at the first failure with an alert. CompleteProfile then
 * posts the data and, on a 200 result, records profile level 1 and navigates back.
 */
using Dto;
using Dto.Request;
using Dto.Response;
using System.Collections.ObjectModel;
using System.Text.Json;
using Utility;

namespace RalteRex.ViewModels;

public partial class CompleteProfilePageViewModel : BaseViewModel
{
    [ObservableProperty] string _firstName;
    [ObservableProperty] string _lastName;
    [ObservableProperty] string _emailAddress;
    [ObservableProperty] string _nationalCode;
    [ObservableProperty] bool isRunning;
    [ObservableProperty] string _city;
    /// <summary>
    /// -1 means nothing is selected; 0 and 1 map to the two gender ids used in GetCurrentProfile
    /// and Submit.
    /// </summary>
    [ObservableProperty] int _selectedGender = -1;
    [ObservableProperty] int _selectedState = -1;
    [ObservableProperty] ObservableCollection<State> _states = new();
    /// <summary>
    /// These hold the ids last resolved by Submit; a later Submit with no selection leaves the
    /// earlier value in place.
    /// </summary>
    public string genderId = string.Empty;
    public string stateId = string.Empty;
    private readonly IAlertService _alertService;
    private readonly PostService _postService;
    private readonly GetService _getService;
    public CompleteProfilePageViewModel(GetService getService, PostService postService, IAlertService alertService) : base(getService, postService)
    {
        _alertService = alertService;
        _postService = postService;
        _getService = getService;
        // Not awaited, so the constructor returns before the state list and the profile arrive.
        SeedList();
    }
    async void SeedList()
    {
        var operation = await _getService.GetStates();
        var result = operation.Data;
        // On a non-200 result, States stays empty, but the profile still loads and any saved state
        // resolves to index -1.
        if (operation.Result == 200)
        {
            var states = JsonSerializer.Deserialize<List<State>>(result);
            States = new ObservableCollection<State>(states);
        }

        GetCurrentProfile();
    }
    async void GetCurrentProfile()
    {
        var operation = await _getService.GetUserProfile();
        var result = operation.Data;

        if (operation.Result == 200)
        {
            var profile = JsonSerializer.Deserialize<UserCurrentProfileViewModel>(result);
            
            // Placeholder markers are removed, so an unset value shows as an empty entry.
            FirstName = profile.FirstName.Replace("-----", string.Empty);
            LastName = profile.LastName.Replace("-----", string.Empty);
            City = profile.CityName.Replace("NULL", string.Empty);
            NationalCode = profile.NationalCode.Replace("NULL", string.Empty);
            EmailAddress = profile.EmailAddress;
            if (!string.IsNullOrEmpty(profile.GenderId))
            {
                // The comparison is exact, so only this lowercase form selects 0; every other
                // non-empty id selects 1.
                if (profile.GenderId == "ddd75368-1c65-43f8-b8c9-312fa44e8dd9")
                    SelectedGender = 0;
                else SelectedGender = 1;
            }
            else SelectedGender = -1;

            if (!string.IsNullOrEmpty(profile.StateId))
            {
                // If the saved id is not in States, selectedState is null and IndexOf returns -1,
                // leaving the picker empty.
                var selectedState = States.FirstOrDefault(x => x.Id == profile.StateId);
                var idx = States.IndexOf(selectedState);
                SelectedState = idx;
            }
            else SelectedState = -1;
        }
    }

    [RelayCommand]
    public async Task Submit()
    {
        // Index 0 maps to the first id and any other chosen index maps to the second.
        if(SelectedGender != -1) genderId = SelectedGender == 0 ? "DDD75368-1C65-43F8-B8C9-312FA44E8DD9" : "8EBD13A8-4CC7-4B17-A3C4-A2FEAD497425";
        
        // -1 is skipped because States[-1] would throw.
        if(SelectedState != -1)  stateId = States[SelectedState].Id;

        if (string.IsNullOrEmpty(genderId))
        {
            await _alertService.ShowAlertAsync("خطا", "لطفا جنسیت را به درستی انتخاب نمایید", "OK");
            return;
        }
        if (string.IsNullOrEmpty(FirstName))
        {
            await _alertService.ShowAlertAsync("خطا", "لطفا نام را به درستی وارد نمایید", "OK");
            return;
        }

        if (string.IsNullOrEmpty(LastName))
        {
            await _alertService.ShowAlertAsync("خطا", "لطفا نام خانوادگی را به درستی وارد نمایید", "OK");
            return;
        }

        // The short-circuit means CheckNationalCode only ever sees a non-empty code.
        if (string.IsNullOrEmpty(NationalCode) || !Util.CheckNationalCode(NationalCode))
        {
            await _alertService.ShowAlertAsync("خطا", "لطفا  کد ملی  را به درستی وارد نمایید", "OK");
            return;
        }

        // Email is checked for presence only, not for format.
        if (string.IsNullOrEmpty(EmailAddress))
        {
            await _alertService.ShowAlertAsync("خطا", "لطفا ایمیل را به درستی وارد نمایید", "OK");
            return;
        }

        if (string.IsNullOrEmpty(stateId))
        {
            await _alertService.ShowAlertAsync("خطا", "لطفا  استان را به درستی انتخاب نمایید", "OK");
            return;
        }
        if (string.IsNullOrEmpty(City))
        {
            await _alertService.ShowAlertAsync("خطا", "لطفا شهر را به درستی وارد نمایید", "OK");
            return;
        }

        // Not awaited, so Submit completes before the post returns.
        CompleteProfile();
    }

    public async void CompleteProfile()
    {
        IsRunning = true;

        var data = new UserRegisterRequest()
        {
            FirstName = FirstName,
            LastName = LastName,
            CityName = City,
            EmailAddress = EmailAddress,
            NationalCode = NationalCode,
            GenderId = genderId,
            StateId = stateId
        };
        
        var operation = await _postService.CompleteProfileAsync(data);
        
        IsRunning = false;

        if (operation.Result == 200)
        {
            // Profile level 1 is stored before leaving; SendBackButtonPressed goes back the way
            // the hardware back button would.
            SharedPreference.AddValue(SharedKeys.ProfileLevel.ToString(), "1");
            Shell.Current.SendBackButtonPressed();
        }
        else
        {
            await _alertService.ShowAlertAsync("خطا", "خطایی رخ داده است", "OK");
        }
    }
}

/// <summary>
/// This is the element type deserialised from GetStates. Default JsonSerializer options match names
/// case-sensitively, so the JSON must use Id and Name exactly.
/// </summary>
public class State
{
    public string Id { get; set; }
    public string Name { get; set; }
}
