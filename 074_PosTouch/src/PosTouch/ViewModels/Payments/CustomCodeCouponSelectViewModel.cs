/*
 * Loads custom-code coupon categories and coupons from the coupon repository and puts a synthetic
 * category with Uid 0 at the front of the category list. Selecting a category marks it as the
 * selected one and rebuilds CustomCodeCoupons from the coupons whose CustomCodeCategoryUid
 * matches. Each category view model holds a reference back to this class and calls SelectCategory
 * from its command. Clear resets the selection and quantity on every loaded coupon.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;

using PeltaLin;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Core;
using PosTouch.Views;
using PeltaLin.PaymentModule;

namespace PosTouch.ViewModels.Payments
{
    public class CustomCodeCouponSelectViewModel : BaseWinFormViewModel< CustomCodeCouponSelectViewModel>
    {
        public CustomCodeCouponSelectViewModel(CouponSelectViewModel couponSelectViewModel)
        {
            parentViewModel = couponSelectViewModel;
            // parentViewModel must be assigned before this call, because InitData passes it to
            // every coupon view model it creates.
            InitData();
        }

        private CouponSelectViewModel parentViewModel { get; set; }

        private ObservableCollection<CustomCodeCouponCategoryViewModel> categories;
        public ObservableCollection<CustomCodeCouponCategoryViewModel> Categories
        {
            get { return categories; }
            set
            {
                categories = value;
                this.NotifyPropertyChanged(T => T.Categories);
            }
        }

        public List<CustomCodeCouponViewModel> AllCustomCodeCoupons { get; set; }

        private ObservableCollection<CustomCodeCouponViewModel> customCodeCoupons;
        public ObservableCollection<CustomCodeCouponViewModel> CustomCodeCoupons
        {
            get { return customCodeCoupons; }
            set
            {
                customCodeCoupons = value;
                this.NotifyPropertyChanged(T => T.CustomCodeCoupons);
            }
        }

        /// <summary>
        /// Field initializers run before the constructor body, so the repository is already set
        /// when the constructor calls InitData.
        /// </summary>
        private ICouponRepository couponRepository = ObjectsContainer.GetObject<ICouponRepository>(false);
        public void InitData()
        {
            // If the repository returns null, the null-conditional chain leaves this variable
            // null, and the check below replaces it with an empty list.
            var customCodeCouponCategorys = couponRepository.GetPromotionCouponCustomCodeCategories()?.Select(T => new CustomCodeCouponCategoryViewModel(T, this)).ToList();
            //添加默认分类
            PromotionCouponCustomCodeCategory defaultPromotionCouponCustomCodeCategory = new PromotionCouponCustomCodeCategory()
            {
                Uid = 0,
                Name = "默认分类".Localize(),
                OrderIndex = -1,
            };
            if (customCodeCouponCategorys == null || customCodeCouponCategorys.Count == 0)
            {
                customCodeCouponCategorys = new System.Collections.Generic.List<CustomCodeCouponCategoryViewModel>();
            }
            // The default category is inserted at index 0 so that First() below picks it. As a
            // result, the list always has at least one entry, even when the repository returns
            // none.
            customCodeCouponCategorys.Insert(0, new CustomCodeCouponCategoryViewModel(defaultPromotionCouponCustomCodeCategory, this));
            Categories = new ObservableCollection<CustomCodeCouponCategoryViewModel>(customCodeCouponCategorys);

            var coupons = couponRepository.GetCouponsWithCustomCode()?.Select(T => new CustomCodeCouponViewModel(T, parentViewModel)).ToList();
            // This stays null when the repository returns null; SelectCategory and Clear both
            // handle that case.
            AllCustomCodeCoupons = coupons;
            //默认默认分类
            SelectCategory(Categories.First().Uid);
        }

        /// <summary>
        /// 选择分类，并筛选优惠券
        /// </summary>
        public void SelectCategory(long categroyUid)
        {
            // With distinct Uids, exactly one category ends up selected. For example, passing 0
            // selects only the default category.
            foreach (var category in Categories)
            {
                category.IsSelect = category.Uid == categroyUid;
            }
            var coupons = AllCustomCodeCoupons?.Where(T => T.CustomCodeCategoryUid == categroyUid);
            // A new collection is assigned each time, so the setter raises a change notification.
            // A null source gives an empty list.
            CustomCodeCoupons = new ObservableCollection<CustomCodeCouponViewModel>(coupons ?? Enumerable.Empty<CustomCodeCouponViewModel>());
        }

        public void Clear()
        {
            // Only the coupon items are reset. Category selection and the filtered
            // CustomCodeCoupons list are left as they are, but the filtered list holds the same
            // instances, so it shows the reset values.
            if (AllCustomCodeCoupons != null && AllCustomCodeCoupons.Count > 0)
            {
                foreach (CustomCodeCouponViewModel item in AllCustomCodeCoupons)
                {
                    item.IsSelect = false;
                    item.Quantity = 0;
                }
            }
        }
    }

    /// <summary>
    /// Exposes Uid and Name from the wrapped category as read-only values and adds a selection flag
    /// that raises change notifications.
    /// </summary>
    public class CustomCodeCouponCategoryViewModel : BaseWinFormViewModel<CustomCodeCouponCategoryViewModel>
    {
        public CustomCodeCouponCategoryViewModel(PromotionCouponCustomCodeCategory promotionCouponCustomCodeCategory, CustomCodeCouponSelectViewModel customCodeCouponSelectViewModel)
        {
            category = promotionCouponCustomCodeCategory;
            parentModel = customCodeCouponSelectViewModel;
        }

        public long Uid
        {
            get { return category.Uid; }
        }

        public string Name
        {
            get { return category.Name; }
        }

        private PromotionCouponCustomCodeCategory category { get; set; }
        private CustomCodeCouponSelectViewModel parentModel { get; set; }

        private bool isSelect;
        public bool IsSelect
        {
            get { return isSelect; }
            set
            {
                isSelect = value;
                this.NotifyPropertyChanged(T => T.IsSelect);
            }
        }

        public IViewCommand SelectCommand
        {
            get
            {
                // A new command is built on each get. It reports the clicked category's Uid to the
                // parent so that all categories and the coupon list are refreshed together.
                return new ActionCommand((obj) =>
                {
                    parentModel.SelectCategory(category.Uid);
                });
            }
        }
    }
}
