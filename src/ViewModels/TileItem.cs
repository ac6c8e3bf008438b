/*
 * Represents a category tile with an id, title and icon. Both generated commands navigate to
 * CourseCategoriesPage with the tile's id as a string under CategoryId, so selecting a top-level
 * tile or a child tile leads to the same page.
 */
using CommunityToolkit.Mvvm.Input;
using System.Text.Json.Serialization;

namespace RalteRex.ViewModels
{
    public partial class TileItem()
    {
        public Guid Id { get; set; }
        public string Title { get; set; }
        public string Icon { get; set; }

        [RelayCommand]
        public async void OnTileSelected(TileItem selectedTile)
        {
            await Shell.Current.GoToAsync("CourseCategoriesPage", true, new Dictionary<string, object>
                {
                    { "CategoryId", selectedTile.Id.ToString()},
                });
        }

        [RelayCommand]
        public async void OnChildTileSelected(TileItem selectedTile)
        {
            await Shell.Current.GoToAsync("CourseCategoriesPage", true, new Dictionary<string, object>
                {
                    { "CategoryId", selectedTile.Id.ToString()},
                });
        }
    }
}
