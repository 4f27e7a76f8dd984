using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

/// <summary>
/// Image that shows a grayscale copy of its bitmap while disabled and restores the original when
/// enabled again.
/// </summary>
internal class AutoDisableImage : Image
{
    private bool IsGrayscaled
    {
        // Grayscale state is judged only by the Source type, so a FormatConvertedBitmap assigned
        // from outside counts as already gray.
        get { return Source is FormatConvertedBitmap; }
    }

    /// <summary>
    /// The defaults stay true for IsEnabled and null for Source; only the change callback is added.
    /// </summary>
    static AutoDisableImage()
    {
        // Override the metadata of the IsEnabled and Source properties
        IsEnabledProperty.OverrideMetadata(
            typeof(AutoDisableImage), new FrameworkPropertyMetadata(
                true, new PropertyChangedCallback(OnAutoDisableImagePropertyChanged)));
        SourceProperty.OverrideMetadata(
            typeof(AutoDisableImage), new FrameworkPropertyMetadata(
                null, new PropertyChangedCallback(OnAutoDisableImagePropertyChanged)));
    }

    private void UpdateImage()
    {
        if (Source == null)
        {
            // Nothing to do if there is no source
            return;
        }

        if (IsEnabled)
        {
            // Remove any grayscale imaging
            if (IsGrayscaled)
            {
                // Unwraps back to the original bitmap and drops the mask that kept its
                // transparency.
                Source = ((FormatConvertedBitmap)Source).Source;
                OpacityMask = null;
            }
        }
        else
        {
            // Make sure image is in grayscale
            if (!IsGrayscaled)
            {
                // Only a BitmapSource can be converted; other image sources stay in color.
                var bitmapSource = Source as BitmapSource;
                if (bitmapSource != null)
                {
                    // Gray8 has no alpha channel, so the original bitmap is used as OpacityMask to
                    // keep its transparent areas.
                    Source = new FormatConvertedBitmap(
                        bitmapSource, PixelFormats.Gray8, null, 0);

                    OpacityMask = new ImageBrush(bitmapSource);
                }
            }
        }
    }

    private static void OnAutoDisableImagePropertyChanged(
        DependencyObject source, DependencyPropertyChangedEventArgs args)
    {
        var autoDisableImage = source as AutoDisableImage;
        if (autoDisableImage != null)
        {
            // Only call update when the state of things is not what we want
            if (autoDisableImage.IsEnabled == autoDisableImage.IsGrayscaled)
            {
                autoDisableImage.UpdateImage();
            }
        }
    }
}
