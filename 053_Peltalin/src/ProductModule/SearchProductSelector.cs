/*
 * Search-driven selector. Setting Keyword or scanning a code refreshes a synchronous ViewPager
 * whose LoadPage asks ProductDataProvider for the current page. After each load, a one-shot 500 ms
 * DispatcherTimer fills stock notice, stop-selling and sold-out state for the product nodes on
 * that page. These state queries run after the page is shown rather than inside the load.
 * DoScanCode builds a BarcodeInfo, reloads, and then auto-selects a matching node or the sole
 * result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services.Implementations;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using System.Windows.Threading;

namespace PeltaLin.ProductModule
{
    public class SearchProductSelector : ProductSelector
    {
        /// <summary>
        /// Started at the end of every load, and stopped both at the start of the next load and on
        /// its own tick. A new load within 500 ms cancels the state refresh meant for the stale
        /// page.
        /// </summary>
        private DispatcherTimer _timer;

        private string keyword;

        public string Keyword
        {
            get
            {
                return this.keyword;
            }
            set
            {
                //清空之前的记录
                this.BarcodeInfo = null;

                LoggerFactory.GetLogger().InfoAsync("识别到商品".Localize() + keyword + "的输入;".Localize());
                base.RaiseNotifyPropertyChanged<string>(ref this.keyword, value, "Keyword");
                // The pager reloads on every assignment, which restarts the state timer.
                this.Products.Refresh(true);
            }
        }

        public ISearchProductDataProvider ProductDataProvider
        {
            get;
            set;
        }

        public ViewPager<NodeViewModel> Products
        {
            get;
            protected set;
        }

        public BarcodeInfo BarcodeInfo
        {
            get;
            protected set;
        }
        public SearchProductSelector()
        {
            this.Products = new ViewPager<NodeViewModel>();
            // DoScanCode reads Items right after Refresh, so it relies on the load finishing
            // synchronously.
            this.Products.UseAsyncLoad = false;
            this.Products.LoadPage = new Func<ViewPager<NodeViewModel>, IEnumerable<NodeViewModel>>(this.LoadProducts);
            this._timer = new DispatcherTimer();
            _timer.Tick += _timer_Tick;
            _timer.Interval = TimeSpan.FromMilliseconds(500);
        }

        private void _timer_Tick(object sender, EventArgs e)
        {
            _timer.Stop();
            // Covers only the current page's items, and only ProductNodeViewModel entries receive
            // state updates.
            var items = this.Products.Items;
            if (items != null)
            {
                var infoes =
                    InstanceFactory.Current.GetInstance<IProductRepository>(null, false, null).GetProductUidsWithSellOff
                        ();
                foreach (var productNodeViewModel in items)
                {
                    var productViewModel = productNodeViewModel as ProductNodeViewModel;
                    if (productViewModel != null)
                    {
                        // Each node's setters raise notifications, and IsSellOffVisible is
                        // re-notified twice per node.
                        productViewModel.StockNotice = productViewModel.GetStockString();
                        productViewModel.IsStopSelling = productViewModel.CheckStopSellingState();
                        productViewModel.IsSaleOut = productViewModel.CheckSellOutState(infoes);
                    }
                }
            }
        }

        private IEnumerable<NodeViewModel> LoadProducts(ViewPager<NodeViewModel> pager)
        {
            _timer.Stop();
            // A zero page size returns nothing without touching the database, and the timer stays
            // stopped.
            if (pager.PageSize == 0)
            {
                return Enumerable.Empty<NodeViewModel>();
            }
            // The thread connection is held for the provider call and released by using, even if
            // the call throws.
            using (DBThreadConnection.GetThreadConnection(Databases.PosBasicDB, 1000))
            {
                LoggerFactory.GetLogger().InfoAsync("开始搜索商品".Localize() + this.keyword + ";");
                int totalProductCount;
                IEnumerable<NodeViewModel> products = this.ProductDataProvider.GetProducts(this, pager.CurrentPageNum, pager.PageSize, out totalProductCount);
                // The total across all pages; DoScanCode uses it to detect a single match.
                pager.DatasCount = totalProductCount;
                _timer.Start();
                return products;
            }
        }

        private void LoadPageProducts(ViewPager<NodeViewModel> pager)
        {
            var currentKeyword = this.Keyword;
            using (DBThreadConnection.GetThreadConnection(Databases.PosBasicDB, 1000))
            {
                int pageSize = pager.PageSize;
                LoggerFactory.GetLogger().InfoAsync("开始搜索商品".Localize() + this.keyword + ";");
                int totalProductCount;
                IEnumerable<NodeViewModel> products = this.ProductDataProvider.GetProducts(this, pager.CurrentPageNum, pageSize, out totalProductCount);
                pager.DatasCount = totalProductCount;
                pager.AllItems = products;
                pager.Refresh(true);
            }
        }

        private void LoadPageProducts(ViewPager<NodeViewModel> pager, BarcodeInfo barcodeInfo)
        {
            var currentKeyword = this.Keyword;
            using (DBThreadConnection.GetThreadConnection(Databases.PosBasicDB, 1000))
            {
                int pageSize = pager.PageSize;
                LoggerFactory.GetLogger().InfoAsync("开始搜索商品".Localize() + this.keyword + ";");
                int totalProductCount;
                IEnumerable<NodeViewModel> products = this.ProductDataProvider.GetProducts(this, pager.CurrentPageNum, pageSize, out totalProductCount);
                pager.DatasCount = totalProductCount;
                pager.AllItems = products;
                pager.Refresh(true);
            }
        }

        public void DoScanCode(string scanCode)
        {
            // With no handler, scans are ignored. A handler returning true from OnSearchKeyChanged
            // consumes the scan before any lookup.
            if (this.Handler == null) return;
            if (this.Handler.OnSearchKeyChanged(scanCode)) return;

            scanCode = scanCode.ToDBC();

            var builder = new ProductBarcodeBuilder();
            // Build may yield null or a BarcodeInfo that names neither a product nor a combo
            // group. Both cases fall through to the single-result check below.
            this.BarcodeInfo = builder.Build(scanCode);
            Products.Refresh(true);
            if (this.BarcodeInfo != null && this.BarcodeInfo.UseProduct != null)
            {
                // Searches only the currently loaded page, so a product that is not on it is not
                // auto-selected.
                ProductNodeViewModel productNode = this.Products.Items.OfType<ProductNodeViewModel>().FirstOrDefault(o => o.ProductUid == this.BarcodeInfo.UseProduct.uId);
                if (productNode != null)
                {
                    // Passing the BarcodeInfo makes ProductNodeViewModel send a
                    // BarcodeProductSelectedResult.
                    productNode.OnProductSelected(this.BarcodeInfo);
                }
            }
            else if (this.BarcodeInfo != null && this.BarcodeInfo.UsePromotionComboGroup != null)
            {
                PromotionComboGroupNodeViewModel productNodeViewModel = this.Products.Items.OfType<PromotionComboGroupNodeViewModel>().FirstOrDefault(o => o.Group.uid == this.BarcodeInfo.UsePromotionComboGroup.uid);
                if (productNodeViewModel != null)
                {
                    // The combo node ignores its state argument, so passing the raw scan code has
                    // no effect on the result.
                    productNodeViewModel.OnProductSelected(scanCode);
                }
            }
            else if (this.Products.DatasCount == 1)
            {
                NodeViewModel nodeViewModel = this.Products.Items.FirstOrDefault();
                if (nodeViewModel != null)
                {
                    nodeViewModel.OnProductSelected(this.BarcodeInfo);
                }
            }
        }
    }
}
