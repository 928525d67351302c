/*
 * Drives the category-based product picker. Three ViewPagers hold the top-level groups, the
 * subgroups of the current parent and the products of the selected group; each pager's LoadPage
 * delegate asks ProductDataProvider for one page and stores the total count. Selecting a group
 * node calls OnGroupNodeSelected, which records the node, reloads products and, for most nodes,
 * makes it the subcategory parent and reloads that pager. After each product page loads, a 500 ms
 * timer refreshes the stock, stop-selling and sold-out flags once. When period-time menus are
 * enabled, the selected menu uid decides which category query runs, and menu-change events rebuild
 * the menu list and reload.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PeltaLin.Domain.Objects;
using System.Windows.Threading;
using PeltaLin.Domain.Repositories;
using System.Windows;
using PeltaLin.Core;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Event;
namespace PeltaLin.ProductModule
{
    /// <summary>
    /// 类目商品选择器
    /// </summary>
    public class ProductCategorySelector : ProductSelector
    {
        private ProductSelectorViewSetting _setting;

        /// <summary>
        /// ProductDataProvider is not set here, so it must be assigned before a pager loads a page
        /// that reaches the provider. A null setting is replaced by a default
        /// ProductSelectorViewSetting.
        /// </summary>
        public ProductCategorySelector(ProductSelectorViewSetting setting)
        {
            Categories = new ViewPager<GroupNodeViewModel>();
            Categories.LoadPage = LoadCategories;
            SubCategories = new ViewPager<GroupNodeViewModel>();
            SubCategories.LoadPage = LoadSubCategories;
            Products = new ViewPager<NodeViewModel>();
            Products.LoadPage = LoadPageProducts;
            _setting = setting ?? new ProductSelectorViewSetting();
            _timer = new DispatcherTimer();
            _timer.Tick += _timer_Tick;
            _timer.Interval = TimeSpan.FromMilliseconds(500);
            if(_setting.EnablePeriodTimeMenu)
            {
                InitPeriodTimeMenu();
            }
            onPeriodTimeMenuChangedHandler = new EventHandler<PeriodTimeMenuChangedEventArgs>(OnPeriodTimeMenuChanged);
            // Subscribes to period-time menu changes through the infrastructure WeakEventManager,
            // with the delegate held in a field of this selector.
            Infrastructure.Event.WeakEventManager<PeriodTimeMenu, PeriodTimeMenuChangedEventArgs>.AddHandler(onPeriodTimeMenuChangedHandler);
        }

        private DispatcherTimer _timer;
        /// <summary>
        /// Fires once per product load. It stops itself first, reads the sold-off product uids in
        /// one repository call, and updates every ProductNodeViewModel on the current page; other
        /// node types are skipped.
        /// </summary>
        private void _timer_Tick(object sender, EventArgs e)
        {
            _timer.Stop();
            var products = Products.Items;
            if (products != null)
            {
                var outProductUids = Core.InstanceFactory.Current.GetInstance<IProductRepository>().GetProductUidsWithSellOff();
                foreach (var product in products)
                {
                    var node = product as ProductNodeViewModel;
                    if (node != null)
                    {
                        node.StockNotice = node.GetStockString();
                        node.IsStopSelling = node.CheckStopSellingState();
                        node.IsSaleOut = node.CheckSellOutState(outProductUids);
                    }
                }
            }
        }

        /// <summary>
        /// productSelectorView的配置
        /// </summary>
        public ProductSelectorViewSetting ProductSelectorViewSetting
        {
            get
            {
                return _setting;
            }
        }

        /// <summary>
        /// Written only by OnGroupNodeSelected. GroupNodeViewModel.OnSelect compares against it to
        /// skip reselecting the same node.
        /// </summary>
        private GroupNodeViewModel groupNodeSelected;
        /// <summary>
        /// 当前选中的分组，可以是类目或标签
        /// </summary>
        public GroupNodeViewModel GroupNodeSelected
        {
            get
            {
                return groupNodeSelected;
            }
        }

        /// <summary>
        /// The group whose children SubCategories shows; LoadSubCategories returns an empty page
        /// while it is null.
        /// </summary>
        private GroupNodeViewModel parentGroupNodeViewModel;
        public GroupNodeViewModel ParentGroupNodeViewModel
        {
            get
            {
                return parentGroupNodeViewModel;
            }
            set
            {
                RaiseNotifyPropertyChanged(ref parentGroupNodeViewModel, value, "ParentGroupNodeViewModel");
            }
        }

        /// <summary>
        /// 类目
        /// </summary>
        public ViewPager<GroupNodeViewModel> Categories { get; protected set; }

        /// <summary>
        /// 子类目
        /// </summary>
        public ViewPager<GroupNodeViewModel> SubCategories { get; protected set; }

        /// <summary>
        /// 当前分组（类目或标签）关联的商品
        /// </summary>
        public ViewPager<NodeViewModel> Products { get; protected set; }

        /// <summary>
        /// 数据提供者
        /// </summary>
        public ICategoryProductDataProvider ProductDataProvider { get; set; }

        /// <summary>
        /// Reads and writes straight through to the settings object passed to the constructor, so
        /// anyone holding that object sees the change.
        /// </summary>
        public bool EnableShowNullBarcodeProduct
        {
            get
            {
                return _setting.EnableShowNullBarcodeProductNode;
            }
            set
            {
                _setting.EnableShowNullBarcodeProductNode = value;
            }
        }


        /// <summary>
        /// 当用户选择分类的时候实时刷新当前分类中的商品
        /// </summary>
        /// <param name="groupNode"></param>
        public void OnGroupNodeSelected(GroupNodeViewModel groupNode)
        {
            // Normally runs on the task started by OnSelect. The thread connection is held while
            // all the page loads below run.
            using (DBThreadConnection.GetThreadConnection())
            {
                this.RaiseNotifyPropertyChanged(ref groupNodeSelected, groupNode, "GroupNodeSelected");
                // Async loading is switched off before each Refresh so the page loads inside the
                // using block that holds the connection.
                this.Products.UseAsyncLoad = false;
                this.Products.Refresh(true);
                // Both branches do the same work. Together they reload the subcategory pager for
                // every node except a child node without children, which keeps the current parent
                // and its list; for example, picking a subcategory keeps its sibling subcategories
                // on screen.
                if (groupNode.HasChild)
                {
                    this.ParentGroupNodeViewModel = groupNode;
                    this.SubCategories.UseAsyncLoad = false;
                    this.SubCategories.Refresh(true);
                    groupNode.RefreshState();
                }
                else if (!groupNode.IsChildNode)
                {
                    this.ParentGroupNodeViewModel = groupNode;
                    this.SubCategories.UseAsyncLoad = false;
                    this.SubCategories.Refresh(true);
                    groupNode.RefreshState();
                }
            }
        }
        /// <summary>
        /// 分页加载产品（类目或标签关联的）产品
        /// </summary>
        /// <param name="pager"></param>
        /// <returns></returns>
        private IEnumerable<NodeViewModel> LoadPageProducts(ViewPager<NodeViewModel> pager)
        {
            // Stopping first keeps a pending tick from updating a page that is being replaced. The
            // timer restarts only when the new total is above zero.
            _timer.Stop();
            if (GroupNodeSelected == null)
            {
                // With no group selected, the page is empty.
                return new ProductNodeViewModel[0];
            }
            var pageSize = pager.PageSize;
            int totalCount;
            var list = ProductDataProvider.GetProducts(this, this.GroupNodeSelected, pager.CurrentPageNum, pageSize, out totalCount);
            pager.DatasCount = totalCount;
            if(pager.DatasCount>0)
            {
                _timer.Start();
            }
            return list;
        }
        private IEnumerable<GroupNodeViewModel> LoadSubCategories(ViewPager<GroupNodeViewModel> pager)
        {

            if (ParentGroupNodeViewModel == null)
            {
                return new CategoryNodeViewModel[0];
            }
            var pageSize = pager.PageSize;
            int totalCount;
            var list = ProductDataProvider.GetSubCategories(this, ParentGroupNodeViewModel, pager.CurrentPageNum, pageSize, out totalCount);
            pager.DatasCount = totalCount;
            return list;
        }

        public IEnumerable<GroupNodeViewModel> LoadCategories(ViewPager<GroupNodeViewModel> pager)
        {
            
            var pageSize = pager.PageSize;
            int totalCount;
            IEnumerable<GroupNodeViewModel> list = null;
            if(_setting.EnablePeriodTimeMenu)
            {
                // A positive uid other than 9999 selects the period-specific category query; 0,
                // negative values and 9999 all use the full category query.
                if(this.PeriodTimeMenuUid > 0 && this.PeriodTimeMenuUid != 9999)
                    list = ProductDataProvider.GetPeriodTimeCategories(this, pager.CurrentPageNum, pageSize, out totalCount);
                else
                    list = ProductDataProvider.GetCategories(this, pager.CurrentPageNum, pageSize, out totalCount);
            }
            else
            {
                list = ProductDataProvider.GetCategories(this, pager.CurrentPageNum, pageSize, out totalCount);
            }
            pager.DatasCount = totalCount;
            return list;
        }

        #region 时段菜单

        private ObservableCollection<PeriodTimeMenu> periodTimeMenus;
        public ObservableCollection<PeriodTimeMenu> PeriodTimeMenus
        {
            get
            {
                return periodTimeMenus;
            }
            set
            {
                periodTimeMenus = value;
                RaiseNotifyPropertyChanged("PeriodTimeMenus");
            }
        }

        private long periodTimeMenuUid;
        public long PeriodTimeMenuUid
        {
            get
            {
                return periodTimeMenuUid;
            }
            // Each set reloads categories and products, except during InitPeriodTimeMenu, where
            // the flag suppresses the reload. The uid and name notifications are raised in both
            // cases.
            set
            {
                periodTimeMenuUid = value;
                if(!this.OnInitPeriodTimeMenu)
                {
                    this.Categories.Refresh(true);
                    this.Products.Refresh(false);
                }
                RaiseNotifyPropertyChanged("PeriodTimeMenuUid");
                RaiseNotifyPropertyChanged("PeriodTimeMenuName");
            }
        }

        public string PeriodTimeMenuName
        {
            get
            {
                // Null when the menu list is unset or when no menu has the current uid.
                return this.PeriodTimeMenus?.FirstOrDefault(T=>T.Uid==this.PeriodTimeMenuUid)?.MenuName;
            }
        }
        /// <summary>
        /// Number of stored menus from the repository, not counting the built-in full-time menu.
        /// </summary>
        private int timeSpanCount;
        public int TimeSpanCount
        {
            get
            {
                return timeSpanCount;
            }
            set
            {
                timeSpanCount = value;
                RaiseNotifyPropertyChanged("TimeSpanCount");
            }
        }


        private EventHandler<PeriodTimeMenuChangedEventArgs> onPeriodTimeMenuChangedHandler = null;

        /// <summary>
        /// Rebuilds the menus and picks the default again, then reloads explicitly, because the uid
        /// assignment inside InitPeriodTimeMenu does not reload.
        /// </summary>
        private void OnPeriodTimeMenuChanged(object sender, PeriodTimeMenuChangedEventArgs e)
        {
            this.InitPeriodTimeMenu();
            this.Categories.Refresh(true);
            this.Products.Refresh(false);
        }

        /// <summary>
        /// True only while InitPeriodTimeMenu runs; the finally block resets it even when loading
        /// throws.
        /// </summary>
        private bool OnInitPeriodTimeMenu
        {
            set;get;
        }

        /// <summary>
        /// Builds the list with the full-time menu first and the stored menus after it. It then
        /// picks the first menu whose cron expression matches the current time, and otherwise keeps
        /// the full-time menu's uid; for example, if no stored expression matches now, the
        /// full-time menu stays selected.
        /// </summary>
        private void InitPeriodTimeMenu()
        {
            try
            {
                this.OnInitPeriodTimeMenu = true;
                var menuRepository = Core.InstanceFactory.Current.GetInstance<IPeriodTimeMenuRepository>();
                var list = new List<PeriodTimeMenu>();
                list.Add(PeriodTimeMenu.CreateFullTimeMenu());
                // A null result from the repository is treated as no stored menus.
                var others = (menuRepository.GetAll() ?? new PeriodTimeMenu[0]).ToList();
                TimeSpanCount = others.Count();
                if(TimeSpanCount>0)
                {
                    list.AddRange(others);
                }
                // The full-time menu added first supplies the default uid.
                long defaultUid = list.FirstOrDefault().Uid;
                try
                {
                    var now = DateTime.Now;
                    foreach(var menu in list)
                    {
                        // Menus with no expression are skipped. The first match wins, so earlier
                        // menus take precedence when several match.
                        if(!String.IsNullOrEmpty(menu.CronExpression) && cn.dalrerio.peltalin.checkout.discount.rule.promotion.PromotionUtils.isDateConformToExpression(now,menu.CronExpression,null))
                        {
                            defaultUid = menu.Uid;
                            break;
                        }
                    }
                }
                catch (Exception exception) when (exception != null)
                {
                    LoggerFactory.GetLogger().InfoFormatAsync("设置时段菜单默认值失败", exception);
                }

                // Assigned while OnInitPeriodTimeMenu is true, so the setter does not reload any
                // pager here.
                this.PeriodTimeMenuUid = defaultUid;
                this.PeriodTimeMenus = new ObservableCollection<PeriodTimeMenu>(list);
            }
            finally
            {
                this.OnInitPeriodTimeMenu = false;
            }
        }

        #endregion

    }
}
