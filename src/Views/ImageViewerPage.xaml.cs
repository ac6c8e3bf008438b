/*
 * Lets the user zoom MainImage with a pinch (never below scale 1), drag it with a pan, and close
 * the page. Pinch and pan share `_xOffset`/`_yOffset`: a pinch shifts them, a pan start overwrites
 * them with the current translation, and a running pan adds the drag total to them.
 */
using System;
using RalteRex.ViewModels;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace RalteRex.Views
{
    public partial class ImageViewerPage : ContentPage
    {
        double _xOffset;
        double _yOffset;
        double _currentScale = 1;
        double _startScale = 1;

        public ImageViewerPage(ImageViewerPageViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = viewModel;
        }

        void OnPinchUpdated(object sender, PinchGestureUpdatedEventArgs e)
        {
            if (e.Status == GestureStatus.Started)
            {
                _startScale = MainImage.Scale;
            }
            if (e.Status == GestureStatus.Running)
            {
                // Each update adds the step's growth, scaled by the start scale. For example, a
                // start of 1 and e.Scale 1.1 gives 1.1.
                _currentScale += (e.Scale - 1) * _startScale;
                _currentScale = Math.Max(1, _currentScale);

                var originalTranslationX = MainImage.X + _xOffset;
                var originalTranslationY = MainImage.Y + _yOffset;

                var relativeOriginX = originalTranslationX / MainImage.Width;
                var relativeOriginY = originalTranslationY / MainImage.Height;

                var scaleDiffX = (MainImage.Width) * (e.Scale - 1);
                var scaleDiffY = (MainImage.Height) * (e.Scale - 1);

                // Moves the offset by the size gain times the relative origin. For example, width
                // 200, e.Scale 1.1 and origin 0.5 give 20 × 0.5, so the offset drops by 10.
                _xOffset = _xOffset - (scaleDiffX * relativeOriginX);
                _yOffset = _yOffset - (scaleDiffY * relativeOriginY);

                MainImage.Scale = _currentScale;
            }
        }

        void OnPanUpdated(object sender, PanUpdatedEventArgs e)
        {
            if (e.StatusType == GestureStatus.Started)
            {
                // This discards any offsets a pinch has built up.
                _xOffset = MainImage.TranslationX;
                _yOffset = MainImage.TranslationY;
            }
            if (e.StatusType == GestureStatus.Running)
            {
                // TotalX is measured from the start of the pan, so it is added to the saved offset
                // rather than to the current translation.
                MainImage.TranslationX = _xOffset + e.TotalX;
                MainImage.TranslationY = _yOffset + e.TotalY;
            }
        }

        void OnCloseClicked(object sender, EventArgs e)
        {
            // Returns to the previous page, and the task is not awaited.
            Navigation.PopAsync();
        }
    }
}
