using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// Shows the element built from its CacheableContentTemplate. With CacheEnable the element
    /// built for a template Id is kept and shown again wherever that template is used, instead
    /// of being built anew.
    /// </summary>
    public class CacheableModule : ContentControl
    {
        private static readonly Dictionary<string, object> Cache = new Dictionary<string, object>();

        public static readonly DependencyProperty CacheableContentTemplateProperty =
            DependencyProperty.Register("CacheableContentTemplate", typeof(CacheableContentTemplate), typeof(CacheableModule),
                new PropertyMetadata(null, (d, e) => ((CacheableModule)d).LoadContent(e.NewValue as CacheableContentTemplate)));

        public CacheableContentTemplate CacheableContentTemplate
        {
            get { return (CacheableContentTemplate)GetValue(CacheableContentTemplateProperty); }
            set { SetValue(CacheableContentTemplateProperty, value); }
        }

        /// <summary>
        /// Preloads a template (PaymentModule's PreloadingModules.Init): the element of a cacheable,
        /// kept-alive template with an Id is built now and kept, so its first use shows it at once.
        /// </summary>
        public static void Register(CacheableContentTemplate template)
        {
            if (template == null || !template.CacheEnable || !template.KeepAlive || string.IsNullOrEmpty(template.Id)
                || Cache.ContainsKey(template.Id))
            {
                return;
            }
            Cache[template.Id] = template.LoadContent();
        }

        private void LoadContent(CacheableContentTemplate template)
        {
            if (template == null)
            {
                Content = null;
                return;
            }
            var cacheable = template.CacheEnable && !string.IsNullOrEmpty(template.Id);
            if (cacheable && Cache.TryGetValue(template.Id, out var cached))
            {
                if (cached is FrameworkElement element && element.Parent is ContentControl oldHost && oldHost != this)
                {
                    oldHost.Content = null;
                }
                Content = cached;
                return;
            }
            var content = template.LoadContent();
            if (cacheable && template.KeepAlive)
            {
                Cache[template.Id] = content;
            }
            Content = content;
        }
    }
}
