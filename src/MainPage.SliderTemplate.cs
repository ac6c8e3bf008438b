/*
 * Builds the view for one bound item: an image from its ImageAddress, scaled with AspectFill to
 * cover its space and cropping as needed.
 */
namespace RalteRex;

public partial class MainPage 
{
    object LoadDataTemplate()
    {
        var image = new Image();
        image.SetBinding(Image.SourceProperty, new Binding("ImageAddress"));
        image.Aspect = Aspect.AspectFill;
        image.HorizontalOptions = LayoutOptions.FillAndExpand;
        image.VerticalOptions = LayoutOptions.FillAndExpand;
        return image;
    }
}
