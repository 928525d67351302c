/*
 * An ItemsControl that reuses item containers across all its instances through two static caches
 * keyed by the template's Id. For each item, IsItemItsOwnContainerOverride picks the template
 * (ItemTemplate first, else the selector's choice); if it is a CacheableContentTemplate it fetches
 * a container into the containerForItem field and returns false, and WPF's following
 * GetContainerForItemOverride call hands that field out, so the two calls depend on running in
 * that order. KeepAlive templates use a strong list and other cached templates a weak list.
 * PrepareContainerForItemOverride prepares a cached container only once.
 */
using PeltaLin.UIKit.Common;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.UIKit.Controls
{
    public class CacheableItemsControl : ItemsControl
    {
        private static List<CacheableItem> _cache1 = new List<CacheableItem>();
        private ContentPresenter containerForItem;

        private static WeakList<CacheableItem> _cache2 = new WeakList<CacheableItem>();

        /// <summary>
        /// A cached container tagged with the template Id it serves; IsLive turns false once it has
        /// no visual parent, and that is what marks it free for reuse.
        /// </summary>
        private class CacheableItem : ContentPresenter
        {
            public bool IsPrepared { get; internal set; }

            public bool IsLive
            {
                get
                {
                    if (this.VisualParent == null) return false;
                    return true;
                }
            }

            public string TemplateId { get; internal set; }
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            CacheableContentTemplate template = null;
            if (ItemTemplate != null)
            {
                template = ItemTemplate as CacheableContentTemplate;
            }
            else if (ItemTemplateSelector != null)
            {
                var contentPlaceHolder = ItemTemplateSelector.SelectTemplate(item, this);
                template = contentPlaceHolder as CacheableContentTemplate;
            }
            if (template != null)
            {
                // Kept for GetContainerForItemOverride, which WPF calls next for this item because
                // false is returned here.
                containerForItem = GetOrCreateControl(template, false);
                return false;
            }
            containerForItem = null;
            return base.IsItemItsOwnContainerOverride(item);
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            if (containerForItem != null)
                return containerForItem;
            return base.GetContainerForItemOverride();
        }

        private static ContentPresenter GetOrCreateControl(CacheableContentTemplate template, bool init)
        {
            if (template == null)
            {
                return null;
            }
            var templateId = template.Id;
            if (string.IsNullOrWhiteSpace(templateId))
            {
                throw new System.ArgumentException("需要设置一个唯一的模板Id");
            }
            // With caching off a plain ContentPresenter is made each time, so
            // PrepareContainerForItemOverride takes the base path for it.
            if (!template.CacheEnable)
            {
                return new ContentPresenter();
            }
            else if (template.KeepAlive)
            {
                // KeepAlive containers are held in a strong static list that is only ever added to
                // here; with init false, as at the only call, only a free container with the same
                // Id matches.
                var cacheableBorder = _cache1.FirstOrDefault(o => o.TemplateId == templateId && (o.IsLive == false || init == true));
                if (cacheableBorder == null)
                {
                    cacheableBorder = new CacheableItem { TemplateId = templateId };
                    _cache1.Add(cacheableBorder);
                }
                return cacheableBorder;
            }
            else
            {
                // The null check is needed because entries in the weak list can be collected.
                var cacheableBorder = _cache2.FirstOrDefault(o => o != null && o.TemplateId == templateId && (o.IsLive == false || init == true));
                if (cacheableBorder == null)
                {
                    cacheableBorder = new CacheableItem { TemplateId = templateId };
                    _cache2.Add(cacheableBorder);
                }
                return cacheableBorder;
            }
        }

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            var cacheableBorder = element as CacheableItem;
            if (cacheableBorder != null)
            {
                // A reused container keeps whatever its first preparation set; the item passed on
                // later reuse is not applied to it.
                if (cacheableBorder.IsPrepared) return;
                base.PrepareContainerForItemOverride(element, item);
                cacheableBorder.IsPrepared = true;
            }
            else
            {
                base.PrepareContainerForItemOverride(element, item);
            }
        }
    }
}
