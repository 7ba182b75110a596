// Stand-in for FFImageLoading's core: the image service configuration, cache kinds and the transformation contract.
using System.Net.Http;
using FFImageLoading.Config;

namespace FFImageLoading
{
    public class ImageService
    {
        public static ImageService Instance { get; } = new ImageService();

        public Configuration Config { get; private set; } = new Configuration();

        public void Initialize(Configuration configuration) => Config = configuration;
    }
}

namespace FFImageLoading.Config
{
    public class Configuration
    {
        public HttpClient HttpClient { get; set; }
    }
}

namespace FFImageLoading.Cache
{
    /// <summary>
    /// Only All and None exist here, while FFImageLoading's CacheType also has Memory and Disk.
    /// </summary>
    public enum CacheType
    {
        All,
        None
    }
}

namespace FFImageLoading.Work
{
    public interface ITransformation
    {
    }
}
