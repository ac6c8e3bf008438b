/*
 * Holds a notification's id, title and description, with a generated command that opens the detail
 * page for a chosen notification.
 */
using System;
using System.Collections.Generic;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Controls;
namespace RalteRex.ViewModels
{
    public partial class NotificationViewModel
    {
        public Guid Id { get; set; }
        public string Title { get; set; }
        public string Desc { get; set; }
        [RelayCommand]
        async void OpenNotification(NotificationViewModel selectedNotif)
        {
            // Navigation is animated and passes the notification object itself under the key
            // Notif.
            await Shell.Current.GoToAsync("NotificationDetailPage", true,
                new Dictionary<string, object> { ["Notif"] = selectedNotif });
        }
    }
}
