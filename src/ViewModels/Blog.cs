/*
 * Holds one blog post's listing data and offers a generated relay command that opens the post
 * details page for a selected post.
 */
using CommunityToolkit.Mvvm.Input;
using System.Text.Json.Serialization;

namespace RalteRex.ViewModels
{
    public partial class Blog
    {
        [RelayCommand]
        public async void OnPostSelected(Blog selectedBlogPost)
        {
            // The details page gets a single WebUrl entry, built as the base blog-post address
            // followed directly by the post's slug.
            await Shell.Current.GoToAsync("BlogPostDetailsPage", true, new Dictionary<string, object>
            {
                { "WebUrl", Utility.Urls.URL_BlogPostDetails + selectedBlogPost.Slug.ToString() }
            });

        }
        public Guid Id { get; set; }
        public string Slug { get; set; }
        public string Cover { get; set; }
        public string PostTitle { get; set; }
        public int PostCommentCount { get; set; }
        public string Time { get; set; }
    }
}
