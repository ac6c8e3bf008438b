/*
 * Two view models back the notification pages: one for a single notification and one for the list.
 * The detail model gets its notification through a navigation query parameter and, once one
 * arrives, posts a status request that marks it seen; a "Delete" action marks it seen and deleted.
 * The list model starts loading active notifications from its constructor. It asks the post
 * service for active or archived items, deserializes the JSON payload when the result code is 200,
 * and otherwise empties the list. IsFirst stays true until an item is selected, and only while it
 * is true can the empty-archive alert appear.
 */
using System.Collections.ObjectModel;
using System.Text.Json;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Dto;
using Dto.Request;
using Microsoft.Maui.Controls;
using Services;
using Utility;

namespace RalteRex.ViewModels {
    [QueryProperty(nameof(Notif), nameof(Notif))]
    public partial class NotificationDetailPageViewModel : BaseViewModel {
        /// <summary>
        /// Filled from the navigation query parameter of the same name; the generated setter calls
        /// OnNotifChanged after each change.
        /// </summary>
        [ObservableProperty]
        NotificationViewModel? _notif;
        readonly PostService _postService;
        readonly IAlertService _alertService;
        public NotificationDetailPageViewModel(GetService getService, PostService postService, IAlertService alertService) : base(getService, postService) {
            _postService = postService;
            _alertService = alertService;

        }

        
        /// <summary>
        /// Reads Notif.Id, so Notif must be set before this runs. Any Action other than "Delete",
        /// such as "Seen", marks the notification seen but not deleted.
        /// </summary>
        [RelayCommand]
        public async void ActionMessage(string Action) {
            var item = new UserNotifSeenRequest();
            item.NotifId = Notif.Id;
            if (Action == "Delete") {
                item.UserHaveSeen = true;
                item.UserHaveDeleted = true;
            }
            else {
                item.UserHaveSeen = true;
                item.UserHaveDeleted = false;
            }
            // The platform flag goes with every request built in this file.
            item.IsAndroid = Util.isAndroid;
            var results = await _postService.SetOnNotifiesPostAsync(item);

            var Errors = results.Errors;
            var Information = results.Information;
            var Warnings = results.Warnings;

            // Each alert is awaited before the next, so three errors show three dialogs one after
            // another.
            if (Errors.Count != 0) {
                foreach (var e in Errors) {
                    await _alertService.ShowAlertAsync("خطا", e.Message, "OK");
                }
            }
            if (Information.Count != 0) {
                foreach (var i in Information) {
                }
            }
            if (Warnings.Count != 0) {
                foreach (var w in Warnings) {
                }
            }
        }

        /// <summary>
        /// Runs on every assignment of a new value to Notif. A null value is skipped, so opening
        /// the page with a notification marks it seen on the server without any user action.
        /// </summary>
        partial void OnNotifChanged(NotificationViewModel? value) {
            if (value != null) {
                ActionMessage("Seen");
            }
        }

    }

    public partial class NotificationsPageViewModel : BaseViewModel {
        /// <summary>
        /// Plain backing list; the bound collection below is rebuilt from it after each load.
        /// </summary>
        public List<NotificationViewModel> Notifications;
        public ResponseViewModel Response;
        /// <summary>
        /// Starts true and is set false once an item is selected, which stops the empty-archive
        /// alert from showing again.
        /// </summary>
        public bool IsFirst;
        /// <summary>
        /// The whole collection is replaced rather than edited, so each load raises one property
        /// change and the view rebinds to the new items.
        /// </summary>
        [ObservableProperty]
        public ObservableCollection<NotificationViewModel> _notificationList = new ObservableCollection<NotificationViewModel>();
        readonly PostService _postService;
        readonly IAlertService _alertService;

        public NotificationsPageViewModel(GetService getService, PostService postService, IAlertService alertService) : base(getService, postService) {
            _postService = postService;
            _alertService = alertService;
            Notifications = new List<NotificationViewModel>();
            IsFirst = true;
            // Called without awaiting, so the constructor returns before any data arrives and the
            // list fills in later.
            GetNotifies(false);
        }

        /// <summary>
        /// Fills the list with 20 local items without any service call; IsArchived is not read.
        /// </summary>
        public async void GetSampleNotifies(bool IsArchived) {
            Notifications = new List<NotificationViewModel>{

                    new NotificationViewModel(){Id=Guid.NewGuid(), Title="اطلاعیه پشتیبانی",Desc="this is for test"},
                    new NotificationViewModel(){Id=Guid.NewGuid(), Title="آخرین مهلت جشنواره ",Desc="this is for test"},
                    new NotificationViewModel(){Id=Guid.NewGuid(), Title="جشنواره جدید  به مناسبت عید",Desc="this is for test"},
                    new NotificationViewModel(){Id=Guid.NewGuid(), Title="پکیج ریمپ به روزرسانی شد ",Desc="this is for test"},
                    new NotificationViewModel(){Id=Guid.NewGuid(), Title="دوره های نرم افزار بازنگری شدند",Desc="this is for test"},
                    new NotificationViewModel(){Id=Guid.NewGuid(), Title="دوره های نرم افزار بازنگری شدند",Desc="this is for test"},
                    new NotificationViewModel(){Id=Guid.NewGuid(), Title="دوره های نرم افزار بازنگری شدند",Desc="this is for test"},
                    new NotificationViewModel(){Id=Guid.NewGuid(), Title="دوره های نرم افزار بازنگری شدند",Desc="this is for test"},
                    new NotificationViewModel(){Id=Guid.NewGuid(), Title="دوره های نرم افزار بازنگری شدند",Desc="this is for test"},
                    new NotificationViewModel(){Id=Guid.NewGuid(), Title="دوره های نرم افزار بازنگری شدند",Desc="this is for test"},
                    new NotificationViewModel(){Id=Guid.NewGuid(), Title="دوره های نرم افزار بازنگری شدند",Desc="this is for test"},
                    new NotificationViewModel(){Id=Guid.NewGuid(), Title="دوره های نرم افزار بازنگری شدند",Desc="this is for test"},
                    new NotificationViewModel(){Id=Guid.NewGuid(), Title="دوره های نرم افزار بازنگری شدند",Desc="this is for test"},
                    new NotificationViewModel(){Id=Guid.NewGuid(), Title="دوره های نرم افزار بازنگری شدند",Desc="this is for test"},
                    new NotificationViewModel(){Id=Guid.NewGuid(), Title="دوره های نرم افزار بازنگری شدند",Desc="this is for test"},
                    new NotificationViewModel(){Id=Guid.NewGuid(), Title="دوره های نرم افزار بازنگری شدند",Desc="this is for test"},
                    new NotificationViewModel(){Id=Guid.NewGuid(), Title="دوره های نرم افزار بازنگری شدند",Desc="this is for test"},
                    new NotificationViewModel(){Id=Guid.NewGuid(), Title="دوره های نرم افزار بازنگری شدند",Desc="this is for test"},
                    new NotificationViewModel(){Id=Guid.NewGuid(), Title="دوره های نرم افزار بازنگری شدند",Desc="this is for test"},
                    new NotificationViewModel(){Id=Guid.NewGuid(), Title="دوره های نرم افزار بازنگری شدند",Desc="this is for test"},


                    };
            NotificationList = new ObservableCollection<NotificationViewModel>(Notifications);
        }

        /// <summary>
        /// With IsArchived false this calls GetNotifiesPostAsync; with true it calls
        /// GetSeenPostAsync. Both send the same request, which holds only the platform flag.
        /// </summary>
        public async void GetNotifies(bool IsArchived) {
            var item = new UserNotificationRequest();
            item.IsAndroid=Util.isAndroid;
            if (!IsArchived) {
                Response = await _postService.GetNotifiesPostAsync(item);
            } else {
                Response = await _postService.GetSeenPostAsync(item);
            }

            var Errors = Response.Errors;
            var Information = Response.Information;
            var Warnings = Response.Warnings;
            var Result = Response.Result;
            var Data = Response.Data;

            if (Errors.Count != 0) {
                foreach (var e in Errors) {
                   
                }
            }
            if (Information.Count != 0) {
                foreach (var i in Information) {
                }
            }
            if (Warnings.Count != 0) {
                foreach (var w in Warnings) {
                }
            }
            // A result of 200 means Data holds a JSON array of notifications. For example, a 404
            // on an archived request on first load gives an empty list and then the alert.
            if (Result == 200) {
                Notifications = JsonSerializer.Deserialize<List<NotificationViewModel>>(Data);
                NotificationList = new ObservableCollection<NotificationViewModel>(Notifications);
            } else {
                // Clearing first means items from an earlier load do not survive a failed one.
                Notifications.Clear();
                NotificationList = new ObservableCollection<NotificationViewModel>(Notifications);

                if (IsFirst) {
                    if (IsArchived) {
                        await _alertService.ShowAlertAsync("توجه", "پیامی در آرشیو وجود ندارد!", "OK");
                    }
                }
            }
        }

        /// <summary>
        /// Selecting an item clears IsFirst and reloads the active notifications rather than the
        /// archived ones.
        /// </summary>
        [RelayCommand]
        async void SelectNotificationItem(NotificationViewModel notification) {
            IsFirst = false;
            GetNotifies(false);
        }
    }
}
