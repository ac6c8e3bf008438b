/*
 * Code-behind for a MAUI page whose content comes entirely from compiled XAML.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace RalteRex;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class EmptyView : ContentPage
{
    public EmptyView()
    {
        // Builds the page from its XAML markup.
        InitializeComponent();
    }
}
