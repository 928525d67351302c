/*
 * Data template carrying a string Id plus KeepAlive and CacheEnable flags that default to true.
 */
using System.Windows;

namespace PeltaLin.UIKit.Controls
{
    public class CacheableContentTemplate : DataTemplate
    {
        public bool KeepAlive { get; set; } = true;
        public bool CacheEnable { get; set; } = true;
        public CacheableContentTemplate()
        {
        }

        public string Id { get; set; }
    }
}
