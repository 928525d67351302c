/*
 * Lays out an appointment shopping cart screen in three named areas: a header, a central product
 * area and a left cart panel. RegisterAreas tells CurrentPage which areas this control hosts, and
 * RenderView places a view into the container matching an area name. ViewBinding builds the
 * header, the product selector and the shared cart, then asks CurrentPage to render each one.
 * CurrentPage must be set before RegisterAreas or ViewBinding is called.
 */
using PeltaLin.Domain.Objects;
using PosTouch.ViewModels;
using PosTouch.ViewModels.Appointment;
using PosTouch.ViewModels.ChineseFoodPage;
using PosTouch.Views.ChildViews.ShoppingCartPage;
using System.Windows;
using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.Appointment.ChineseFood
{
    /// <summary>
    /// ShoppingcartWPFLayout.xaml 的交互逻辑
    /// </summary>
    public partial class ShoppingcartWPFLayout : UserControl, IWPFLayout
    {
        public ShoppingcartWPFLayout(Customer customer)
        {
            InitializeComponent();
            this.currentCustomer = customer;
        }
        /// <summary>
        /// Held from construction until ViewBinding passes it to the shared cart; it may be null.
        /// </summary>
        Customer currentCustomer
        {
            get;
            set;
        }
        public IPage CurrentPage
        {
            get;
            set;
        }

        public IViewLocator ViewLocator
        {
            get;
            set;
        }
                
        public void RegisterAreas()
        {
            // These three names are exactly the ones RenderView handles.
            this.CurrentPage.RegisterArea(this,
                LayoutAreaName.Shoppingcart_ProductArea,
                  LayoutAreaName.Shoppingcart_Header,
                 LayoutAreaName.Shoppingcart_LeftArea);
        }

        protected override System.Windows.Size MeasureOverride(System.Windows.Size constraint)
        {
            // Picks 386 when the available width is 1366 or more, otherwise 284; for example, 1280
            // gives 284. It is set before the base measure so the children measure against the new
            // width.
            left.Width = constraint.Width >= 1366 ? 386 : 284;
            return base.MeasureOverride(constraint);
        }

        public void RenderView(LayoutAreaName areaName, IView view, IViewModel viewModel)
        {
            // Any other area name is ignored without error.
            switch (areaName)
            {
                case LayoutAreaName.Shoppingcart_Header:
                    this.DoRenderView(header, view, viewModel);
                    break;
                case LayoutAreaName.Shoppingcart_ProductArea:
                    this.DoRenderView(center, view, viewModel);
                    break;
                case LayoutAreaName.Shoppingcart_LeftArea:
                    this.DoRenderView(left, view, viewModel);
                    break;
            }
        }
        
        public void ViewBinding(object viewModel)
        {
            CurrentPage.RenderView(LayoutAreaName.Shoppingcart_Header, new ShoppingcartHeaderView(), new ChineseFoodShoppingCartHeaderViewModel());

            var categoryProductSelectorViewModel = new CategoryProductSelectorViewModel()
            {
                EnableAddNoneBarcodeProduct = false,
                DisableShowPassProductNode = true,
                DisableShowPromotionComboNode = false,
                EnableShowAddProductEntry = false,
                EnableShowAddCategoryEntry = false,
                IsShowDelayedProduction = false,
                IsFromAppointmentOrSellOff = true,
                ProductInput = new AppointmentProductInput()                
            };

            // Loaded before the shared cart receives it and before it is rendered.
            categoryProductSelectorViewModel.Load();

            ShoppingcartViewModel.Current.CategoryProductSelector = categoryProductSelectorViewModel;

            // A null customer becomes a new empty Customer, so SetCustomer never receives null
            // from here.
            ShoppingcartViewModel.Current.SetCustomer(this.currentCustomer ?? new Customer());

            CurrentPage.RenderView(LayoutAreaName.Shoppingcart_ProductArea, new CategoryProductSelector(), categoryProductSelectorViewModel);
            // The left panel shows the same shared cart instance that was just given the selector
            // and the customer.
            CurrentPage.RenderView(LayoutAreaName.Shoppingcart_LeftArea, new ShoppingcartView(), ShoppingcartViewModel.Current);
        }
    }
}
