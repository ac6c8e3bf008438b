/*
 * Holds a web address, delivered through the Shell navigation query parameter WebUrl, as an
 * observable property a page can bind to.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Services;

namespace RalteRex.ViewModels
{
    [QueryProperty("WebUrl", "WebUrl")]
    public partial class BlogPostDetailsPageViewModel : BaseViewModel
	{
		[ObservableProperty]
		string _webUrl;
		public BlogPostDetailsPageViewModel(GetService getService, PostService postService) : base(getService, postService)
		{
		}
	}
}
