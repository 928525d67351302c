/*
 * Loads WPF bitmaps from manifest resources named by an "EmbeddedResource:" path and keeps each
 * loaded image in a static cache keyed by the full path. The path's first segment selects an
 * already loaded assembly by its simple name. The rest, with slashes turned into dots, names the
 * resource. A missing assembly or resource returns false and is not cached, so it is looked up
 * again on the next call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Imaging;

namespace PeltaLin.UIKit.Util
{
    internal static class EmbeddedResourceManager
    {
        private static Dictionary<string, object> _cache = new Dictionary<string, object>();
        
        public static bool TryGetBitmapImage(string embeddedResourcePath, out BitmapImage image)
        {
            image = null;
            if (embeddedResourcePath == null)
            {
                throw new ArgumentNullException();
            }
            if (!embeddedResourcePath.StartsWith("EmbeddedResource:"))
            {
                throw new ArgumentException("无法识别路径:" + embeddedResourcePath);
            }
            object cacheImg = null;
            if (_cache.TryGetValue(embeddedResourcePath, out cacheImg))
            {
                image = cacheImg as BitmapImage;
                return image != null;
            }
            // For "EmbeddedResource:MyAsm/Images/a.png" the assembly is "MyAsm" and the resource
            // name becomes "MyAsm.Images.a.png". If no slash follows the prefix, Substring throws.
            var resPath = embeddedResourcePath.Replace("EmbeddedResource:", "");
            var assemblyName = resPath.Substring(0, resPath.IndexOf('/'));
            var bindAssembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(item => item.GetName().Name == assemblyName);
            if (bindAssembly == null)
                    return false;
            resPath = resPath.Replace('/', '.');
            var imageTemp = new BitmapImage();
            using (var stream = bindAssembly.GetManifestResourceStream(resPath))
            {
                if (stream == null)
                    return false;
                imageTemp.BeginInit();
                imageTemp.StreamSource = stream;
                // OnLoad decodes the whole stream during EndInit, so the image stays usable after
                // the using block disposes the stream; freezing lets other threads read it.
                imageTemp.CacheOption = BitmapCacheOption.OnLoad;
                imageTemp.EndInit();
                if (imageTemp.IsFrozen == false && imageTemp.CanFreeze)
                {
                    imageTemp.Freeze();
                }
            }

            image = imageTemp;
            if (!_cache.ContainsKey(embeddedResourcePath))
            {
                _cache.Add(embeddedResourcePath, imageTemp);
            }
            else
            {
                _cache[embeddedResourcePath] = imageTemp;
            }
            return true;
        }
    }
}
