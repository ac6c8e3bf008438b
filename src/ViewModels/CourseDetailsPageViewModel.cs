/*
 * Backs a course page that Shell fills through the Product and ProductId query parameters. Setting
 * a non-empty ProductId fetches that product's packs and deserializes the JSON into Package
 * objects. Each image path is resolved, then the list replaces the bound Packages collection.
 * IsRunning is raised while the request runs.
 */
using Dto;
using Dto.Request;
using System.Collections.ObjectModel;
using System.Text.Json;

namespace RalteRex.ViewModels;

[QueryProperty(nameof(Product), nameof(Product))]
[QueryProperty(nameof(ProductId), nameof(ProductId))]
public partial class CourseDetailsPageViewModel : BaseViewModel
{
	#region Fields
	[ObservableProperty]
	Pack product;

	IList<Package>? packageList;

	[ObservableProperty]
	string productId;

	readonly GetService _getService;
	#endregion

	#region Properties
	[ObservableProperty]
	bool isRunning;

	[ObservableProperty]
	ObservableCollection<Package> packages = [];

	#endregion

	#region Constructors
	public CourseDetailsPageViewModel(GetService getService, PostService postService) : base(getService, postService)
	{
		_getService = getService;
	}
	#endregion

	/// <summary>
	/// This generated hook fires whenever ProductId is assigned; a null or empty id skips the
	/// fetch.
	/// </summary>
	partial void OnProductIdChanged(string value)
	{
		if (!string.IsNullOrEmpty(value))
		{
			GetPackages();
		}
	}

	public async void GetPackages()
	{
		IsRunning = true;
		var result = await _getService.GetProductPacks(ProductId);

		if (result.Result == 200)
		{
			packageList = JsonSerializer.Deserialize<List<Package>>(result.Data);

			if (packageList.Count > 0)
			{
				foreach (var pack in packageList)
				{
					if (pack.HasImage)
					{
						// A stored image name is prefixed with the pack image root; packs without
						// an image get the bundled logo instead.
						pack.ImageUrl = Utility.Urls.PackImageRoot + pack.ImageUrl;
					}
					else
					{
						pack.ImageUrl = "new_logo.png";
					}
				}
			}
			// Assigning a new collection gives a single change notification for Packages, instead
			// of one per added item.
			Packages = new ObservableCollection<Package>(packageList);
		}

		IsRunning = false; 
	}
}
