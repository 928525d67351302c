/*
 * Pools PaginationItem containers by template Id. GetItem returns the first inactive item for that
 * Id, or creates one whose content is built from the template, then marks it active and binds the
 * given data. Items become free again only when their own unload handling clears IsActivated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// 分页模板容器缓存生成器
    /// </summary>
    internal class PaginationItemGenerator
    {
        #region Private Members

        /// <summary>
        /// Keyed by template Id; the lists only grow, because GetItem adds items and nothing here
        /// removes them.
        /// </summary>
        private Dictionary<string, List<PaginationItem>> _cache = new Dictionary<string, List<PaginationItem>>();

        #endregion

        /// <summary>
        /// 返回一个模板容器
        /// </summary>
        /// <param name="dataContext"></param>
        /// <param name="dataTemplate"></param>
        /// <returns></returns>
        public UIElement GetItem(object dataContext, PaginationItemTemplate dataTemplate)
        {
            if (dataTemplate == null)
            {
                throw new ArgumentNullException(nameof(dataTemplate));
            }

            if (string.IsNullOrWhiteSpace(dataTemplate.Id))
            {
                throw new ArgumentException("需要指定唯一id用于区别不同的模板");
            }

            PaginationItem paginationItem = null;

            // Templates that share an Id share one pool, so each Id must stand for a single
            // template layout.
            if (!_cache.Keys.Contains(dataTemplate.Id))
            {
                _cache.Add(dataTemplate.Id, new List<PaginationItem>());
            }

            //选出来一个不活动的可用item，如果所有item都在活动，就重新生成
            paginationItem = _cache[dataTemplate.Id].FirstOrDefault(item => !item.IsActivated);

            if (paginationItem == null)
            {
                paginationItem = new PaginationItem();
                _cache[dataTemplate.Id].Add(paginationItem);
                paginationItem.TemplateId = dataTemplate.Id;
                // Content is built once per container; later reuse only swaps the DataContext.
                paginationItem.Content = dataTemplate.LoadContent();
            }

            paginationItem.IsActivated = true;
            paginationItem.DataContext = dataContext;
            return paginationItem;
        }
    }
}
