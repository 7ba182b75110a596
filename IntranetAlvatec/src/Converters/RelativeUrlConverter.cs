namespace IntranetAlvatec.Converters
{
    /// <summary>
    /// A notification's image URL, relative to BASE_URL, to an image source.
    /// </summary>
    public class RelativeUrlConverter : LinkToImageSource
    {
    }
}
