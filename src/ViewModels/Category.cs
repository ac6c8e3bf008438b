/*
 * Plain data holder for a category's id, name, image address and description.
 */
namespace RalteRex.ViewModels
{
    public class Category()
    {
        public Guid Id { get; set; }
        public string CategoryName { get; set; }
        public string ImageUrl { get; set; }
        public string Description { get; set; }
    }
}
