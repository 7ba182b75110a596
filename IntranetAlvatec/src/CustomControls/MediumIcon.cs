/*
 * Fixed-size image controls in two sizes, each available as a bitmap Image and as an SVG
 * SvgCachedImage. Each constructor copies height, width and aspect from a static size class, so
 * the two forms of one size stay identical.
 */
using FFImageLoading.Svg.Forms;
using Xamarin.Forms;

namespace IntranetAlvatec.CustomControls
{
    /// <summary>
    /// The 44 by 44, aspect-fit sizing shared by MediumIcon and SvgMediumIcon.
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
            // These are only initial requests, so XAML or later code can still override them.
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
            // FFImageLoading shows the no_image source in place of the SVG until the SVG has
            // loaded.
            LoadingPlaceholder = "no_image";
        }
    }

    /// <summary>
    /// Shared 24 by 24, aspect-fit sizing for both the bitmap and the SVG small icons.
    /// </summary>
    public static class SmallIconInfo
    {
        public static int Height { get; } = 24;
        public static int Width { get; } = 24;
        public static Aspect ImageAspect { get; } = Aspect.AspectFit;
    }
    public class SmallIcon : Image
    {
        public SmallIcon()
        {
            HeightRequest = SmallIconInfo.Height;
            WidthRequest = SmallIconInfo.Width;
            Aspect = SmallIconInfo.ImageAspect;
        }
    }

    public class SvgSmallIcon : SvgCachedImage
    {
        public SvgSmallIcon()
        {
            HeightRequest = SmallIconInfo.Height;
            WidthRequest = SmallIconInfo.Width;
            Aspect = SmallIconInfo.ImageAspect;
            LoadingPlaceholder = "no_image";
        }
    }
}
