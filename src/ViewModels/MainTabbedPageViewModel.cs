using Dto;
using Entity;
using Services;

namespace RalteRex.ViewModels;
public partial class MainTabbedPageViewModel(GetService getService, PostService postService) : BaseViewModel(getService, postService)
{

}
