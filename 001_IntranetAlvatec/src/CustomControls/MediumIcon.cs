using FFImageLoading.Svg.Forms;
using Xamarin.Forms;

namespace IntranetAlvatec.CustomControls
{
    /// <summary>
    /// Shared 44 by 44, aspect-fit sizing for both the bitmap and the SVG medium icons.
    /// </summary>
    public static class MediumIconInfo
    {
        public static int Height { get; } = 44;
        public static int Width { get; } = 44;
        public static Aspect ImageAspect { get; } = Aspect.AspectFit;
    }
    public class MediumIcon:Image
    {
        public MediumIcon()
        {
            HeightRequest = MediumIconInfo.Height;
            WidthRequest = MediumIconInfo.Width;
            Aspect = MediumIconInfo.ImageAspect;
        }
    }

    public class SvgMediumIcon : SvgCachedImage
    {
        public SvgMediumIcon()
        {
            HeightRequest = MediumIconInfo.Height;
            WidthRequest = MediumIconInfo.Width;
            Aspect = MediumIconInfo.ImageAspect;
            // Image shown while the SVG source is still loading.
            LoadingPlaceholder = "no_image";
        }
    }
}
