using System.IO;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar
{
    internal static class CacheFileHelper
    {
        /// <summary>
        /// The folder of the modules' caches, LocalDataPath\Cache.
        /// </summary>
        public static string GenerateCacheFolder()
        {
            return Path.Combine(Root.Instance.LocalDataPath, "Cache");
        }
    }
}
