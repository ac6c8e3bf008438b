namespace RalteRex;

public partial class MainPage 
{
    object LoadDataTemplate()
    {
        var __Img=new Microsoft.Maui.Controls.Image();
        __Img.SetBinding(Microsoft.Maui.Controls.Image.SourceProperty, new Microsoft.Maui.Controls.Binding("ImageAddress"));
        __Img.Aspect=Microsoft.Maui.Aspect.AspectFill;
        __Img.HorizontalOptions=Microsoft.Maui.Controls.LayoutOptions.FillAndExpand;
        __Img.VerticalOptions=Microsoft.Maui.Controls.LayoutOptions.FillAndExpand;
        return __Img;
    }
}
