/*
 * Lists self-service orders as one filter entry of the Chinese food space manager. Create builds
 * the filter and adds it to the manager's TableFilters. When CheckCommand runs, the manager
 * applies the filter and then InitData builds a new pager of five orders per page. Each page load
 * fetches every order again and slices out the requested page. RefreshCount updates only the badge
 * count in the background, without rebuilding the pager.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Core;
using PosTouch.Views;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace PosTouch.ViewModels.ChineseFoodPage
{
    /// <summary>
    /// 其他订单刷选模型
    /// </summary>
    public class SelfOrderFilterViewModel : TableFilterViewModel
    {
        /// <summary>
        /// Kept with its concrete type so InitOrders can hand it to each SelfServiceOrderViewModel
        /// it builds.
        /// </summary>
        private ChineseFoodSpaceManageViewModel chineseFoodSpaceManageViewModel { get; set; }

        /// <summary>
        /// 其他订单模型
        /// </summary>
        /// <param name="status"></param>
        /// <param name="spaceManageViewModel"></param>
        public SelfOrderFilterViewModel(TableInStatus status, ChineseFoodSpaceManageViewModel spaceManageViewModel)
            : base(status, spaceManageViewModel)
        {
            chineseFoodSpaceManageViewModel = spaceManageViewModel;
        }

        /// <summary>
        /// 刷选方式加载订单
        /// </summary>
        public IViewCommand CheckCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    // The manager is told about the filter and its show type first, and only then
                    // is the order list rebuilt.
                    this.spaceManageViewModel.FilterTableState(this, this.TableShowType);
                    InitData();
                });
            }
        }

        /// <summary>
        /// 初始化自助订单
        /// </summary>
        public void InitData()
        {
            // Each call replaces the pager, and the SelfServiceOrders setter raises a change
            // notification so the bound view picks up the new one.
            SelfServiceOrders = new ViewPager<SelfServiceOrderViewModel>();
            SelfServiceOrders.PageSize = 5;
            SelfServiceOrders.LoadPage = (pager) =>
                 {
                     return InitOrders(pager);
                 };
            SelfServiceOrders.Refresh(false);
        }

        private IEnumerable<SelfServiceOrderViewModel> InitOrders(ViewPager<SelfServiceOrderViewModel> pager)
        {
            var selfServiceOrders = SelfServiceManager.GetSelfServiceOrder();
            if (selfServiceOrders != null && selfServiceOrders.Count > 0)
            {
                TableCount = selfServiceOrders.Count;
                // The whole result set becomes view models on every page request, even though only
                // one page is returned.
                var retval = selfServiceOrders.Select(o => { return new SelfServiceOrderViewModel(o, chineseFoodSpaceManageViewModel); }).ToList();
                pager.DatasCount = retval.Count;
                // Page numbers start at 1; for example, with 12 orders, page 3 and a page size of
                // 5, skip is 10 and Take returns the last 2.
                int skip = (pager.CurrentPageNum - 1) * pager.PageSize;
                return retval.Skip(skip).Take(pager.PageSize);
            }
            else
            {
                // A null or empty result clears the count and the pager total, and returns an
                // empty page instead of null.
                TableCount = 0;
                pager.DatasCount = 0;
                return new List<SelfServiceOrderViewModel>();
            }
        }

        /// <summary>
        /// 自助订单
        /// </summary>
        public ViewPager<SelfServiceOrderViewModel> SelfServiceOrders
        {
            get { return selfServiceOrders; }
            set
            {
                selfServiceOrders = value;
                this.RaiseNotifyPropertyChanged(nameof(SelfServiceOrders));
            }
        }
        private ViewPager<SelfServiceOrderViewModel> selfServiceOrders;

        /// <summary>
        /// 实列化自助订单
        /// </summary>
        /// <param name="caption"></param>
        /// <param name="status"></param>
        /// <param name="spaceManageViewModel"></param>
        /// <param name="isDefault"></param>
        /// <param name="tableShowType"></param>
        /// <returns></returns>
        public static TableFilterViewModel Create(string caption, TableInStatus status, ChineseFoodSpaceManageViewModel spaceManageViewModel, bool isDefault = false, TableShowType tableShowType = TableShowType.Normol)
        {
            var retval = new SelfOrderFilterViewModel(status, spaceManageViewModel);
            retval.Caption = caption;
            retval.TableShowType = tableShowType;
            // Every call adds another entry, so calling Create twice with the same caption lists
            // the filter twice.
            spaceManageViewModel.TableFilters.Add(retval);
            return retval;
        }

        /// <summary>
        /// 刷新数据
        /// </summary>
        public void RefreshCount()
        {
            Task.Factory.StartNew(() =>
            {
                // Uses a separate count query rather than loading the orders, and the caller does
                // not wait for it.
                TableCount = SelfServiceManager.GetSelfServiceOrderCount();
            });
        }
    }
}
