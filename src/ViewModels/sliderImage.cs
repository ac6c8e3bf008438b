/*
 * Holds the address of one image shown in a slider.
 */
namespace RalteRex.ViewModels
{
    public partial class sliderImage
    {
        public string ImageAddress { get; set; }
    }
}
