using Dto;
using Services;

namespace RalteRex.ViewModels;
public partial class MainTabbedPageViewModel(GetService getService, PostService postService) : BaseViewModel(getService, postService)
{

}
