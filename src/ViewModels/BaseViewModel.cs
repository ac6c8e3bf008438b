/*
 * Observable base for the page view models, holding the get and post services passed through its
 * primary constructor.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Services;

namespace RalteRex.ViewModels
{
    public partial class BaseViewModel(GetService getService, PostService postService) : ObservableObject
    {
        readonly GetService _getService = getService;
        readonly PostService _postService = postService;
    }
}
