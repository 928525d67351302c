/*
 * Builds the XAML-defined dictionary and registers each of its CacheableContentTemplate values
 * with CacheableModule so those templates are cached ahead of use; any other value is skipped.
 */
using PeltaLin.UIKit;
using PeltaLin.UIKit.Commands;
using PeltaLin.UIKit.Controls;
using System.Windows;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// PreloadingModules : 要缓存的UI模板资源
    /// </summary>
    public partial class PreloadingModules
    {
        public PreloadingModules()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each call constructs a fresh instance, so calling it again registers that instance's
        /// templates again.
        /// </summary>
        public static void Init()
        {
            var dictionary = new PreloadingModules();
            foreach (var item in dictionary.Values)
            {
                if (item is CacheableContentTemplate)
                {
                    CacheableModule.Register(item as CacheableContentTemplate);
                }
            }
        }
    }
}
