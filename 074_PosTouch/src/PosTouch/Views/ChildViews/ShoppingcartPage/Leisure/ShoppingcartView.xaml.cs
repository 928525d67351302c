/*
 * Holds the Leisure shopping cart screen. ShoppingcartView lists cart items through a template
 * selector and has paging scroll buttons. ShoppingcartWPFLayout registers three areas and places
 * each incoming view into the container for its area. Its ViewBinding renders a header, a
 * ProductAreaView and a ShoppingcartView into those areas. It also supplies a callback that swaps
 * the product area for a ticket item editor, and binds hotkeys to commands of the shared
 * ShoppingcartViewModel.Current.
 */
using PeltaLin.Core;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;


using PosTouch.ViewModels;
using PeltaLin.Domain.Objects;
using System.Windows.Controls.Primitives;

using PeltaLin.Domain;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.WPFControls;
using System.Printing;
using System.Windows.Xps;
using PeltaLin;
using System.Windows.Markup;
using PosTouch.ViewModels.ChineseFoodPage;
using PosTouch.Views.ChildViews.ShoppingcartPage.CategoryProductSeletor.Leisure;


namespace PosTouch.Views.ChildViews.ShoppingcartPage.Leisure
{
    /// <summary>
    /// Interaction logic for ShoppingcartView.xaml
    /// </summary>
    public partial class ShoppingcartView : UserControl, IWPFView,System.Windows.Markup.IComponentConnector
    {
        public ShoppingcartView()
        {
            InitializeComponent();
        }

        #region IViewLayouts Members

        public IPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        #endregion

        #region IViewBoding Members

        public void ViewBinding(object viewModel)
        {
            
            this.DataContext = viewModel;
            // Installed on each binding; the selector delegates to ShoppingcartItemRender, which
            // returns a template key for each item.
            var templateSelector = new ViewRenderDataTemplateSelector(ShoppingcartItemRender);
            shoppingcart.ItemTemplateSelector = templateSelector;
        }

        #endregion

        /// <summary>
        /// Combo group items get the key "combogroup"; every other item, null included, gets
        /// "product".
        /// </summary>
        private DataTemplateSelectorArgs ShoppingcartItemRender(object item, DependencyObject container)
        {
            if (item is ShoppingcartItemComboGroupViewModel)
            {
                return new DataTemplateSelectorArgs() { Key = "combogroup" };
            }
            else
            {
                return new DataTemplateSelectorArgs() { Key = "product" };
            }
        }

        #region IWPFLayout  Members

        protected override Size MeasureOverride(Size constraint)
        {
            // The list's width is set to the available width on each measure pass, before the base
            // measure runs.
            this.shoppingcart.Width = constraint.Width;
            return base.MeasureOverride(constraint);
        }
        #endregion


        //向下滚动
        private void btndown_Click(object sender, RoutedEventArgs e)
        {
            // Pages down by one viewport less 50, so the bottom 50 units stay in view. For
            // example, offset 100 with viewport 400 targets 450, capped at ScrollableHeight.
            double temppos = shoppingcartScrollViewer.ContentVerticalOffset + shoppingcartScrollViewer.ViewportHeight - 50;
            if (shoppingcartScrollViewer.ScrollableHeight > temppos)
            {
                shoppingcartScrollViewer.ScrollToVerticalOffset(temppos);
            }
            else
            {
                shoppingcartScrollViewer.ScrollToVerticalOffset(shoppingcartScrollViewer.ScrollableHeight);
            }
        }

        //向上滚动
        private void btnup_Click(object sender, RoutedEventArgs e)
        {
            // Pages up by the same step. For example, offset 450 with viewport 400 targets 100; a
            // result of 0 or below scrolls to the top.
            double temppos = shoppingcartScrollViewer.ContentVerticalOffset - shoppingcartScrollViewer.ViewportHeight + 50;
            if (0 < temppos)
            {
                shoppingcartScrollViewer.ScrollToVerticalOffset(temppos);
            }
            else
            {
                shoppingcartScrollViewer.ScrollToVerticalOffset(0);
            }
        }
    }

    public partial class ShoppingcartWPFLayout : UserControl, IWPFLayout, System.Windows.Markup.IComponentConnector
    {
        /// <summary>
        /// Created in ViewBinding and read in MeasureOverride, where a null check covers measure
        /// passes that run before binding.
        /// </summary>
        private ChineseFoodShoppingCartHeaderViewModel chineseFoodShoppingCartHeaderViewModel;

        public ShoppingcartWPFLayout()
        {
            InitializeComponent();
        }

        #region IWPFView Members

        public IPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        #endregion

        #region IWPFLayout Members

        public void RegisterAreas()
        {
            CurrentPage.RegisterArea(this, LayoutAreaName.Shoppingcart_ProductArea, LayoutAreaName.Shoppingcart_Header, LayoutAreaName.Shoppingcart_LeftArea);
        }

        protected override Size MeasureOverride(Size constraint)
        {
            // The left cart column is 386 wide when the available width is at least 1366,
            // otherwise 284 (for example at 1024).
            this.left.Width = constraint.Width >= 1366 ? 386 : 284;

            if (chineseFoodShoppingCartHeaderViewModel != null)
            {
                // The header's popup height follows the available height, cut to an int.
                chineseFoodShoppingCartHeaderViewModel.PopupHeight = (int)constraint.Height;
            }


            return base.MeasureOverride(constraint);
        }

        public void RenderView(LayoutAreaName areaName, IView view, IViewModel viewModel)
        {
            // Area names other than these three are ignored.
            switch (areaName)
            {
                case LayoutAreaName.Shoppingcart_Header:
                    {
                        this.DoRenderView(this.header, view, viewModel);
                    } break;
                case LayoutAreaName.Shoppingcart_ProductArea:
                    {
                        this.DoRenderView(this.center, view, viewModel);
                    } break;
                case LayoutAreaName.Shoppingcart_LeftArea:
                    {
                        this.DoRenderView(this.left, view, viewModel);
                    } break;
            }
        }

        #endregion

        #region IViewBoding Members

        public void ViewBinding(object viewModel)
        {
            // A new header view model is made per binding and kept for MeasureOverride. The
            // product and left areas use the shared Current view models.
            chineseFoodShoppingCartHeaderViewModel = new ChineseFoodShoppingCartHeaderViewModel();
            CurrentPage.RenderView(LayoutAreaName.Shoppingcart_Header, new ShoppingcartHeaderView(), chineseFoodShoppingCartHeaderViewModel);
            CurrentPage.RenderView(LayoutAreaName.Shoppingcart_ProductArea, new ProductAreaView(), CategoryProductSelectorViewModel.Current);
            CurrentPage.RenderView(LayoutAreaName.Shoppingcart_LeftArea, new ShoppingcartView(), ShoppingcartViewModel.Current);

            if (viewModel is ShoppingcartViewModel)
            {
                var tempViewModel = viewModel as ShoppingcartViewModel;
                // The callback rebuilds the product area from IsShowLeisureProductDetail. True
                // gives the ticket item editor layout; false gives a new ProductAreaView on the
                // shared selector view model.
                this.DataTrigger(tempViewModel, tempViewModel.GetPropertyName(o => o.IsShowLeisureProductDetail),
                    () =>
                    {
                        if (tempViewModel.IsShowLeisureProductDetail)
                        {
                            CurrentPage.RenderView(LayoutAreaName.Shoppingcart_ProductArea, new Ticket.TicketItemEdtor.TicketItemForLeisure.TicketItemWorkPlaceLayout(), tempViewModel.LeisureTicketItemEditorViewModel);
                        }
                        else
                        {
                            CurrentPage.RenderView(LayoutAreaName.Shoppingcart_ProductArea, new ProductAreaView(), CategoryProductSelectorViewModel.Current);
                        }
                    }, true);
            }
            InitHotKey();
           
        }

        private void InitHotKey()
        {

            // The three cart hotkeys use commands of ShoppingcartViewModel.Current, so it must be
            // set before ViewBinding runs.
            var hotKeyManager = new AppHotKeyManager(this);
            hotKeyManager.RegisterHotKey(HotKeyActionType.LeisureClearAll, ShoppingcartViewModel.Current.ClearOrderCommand, null);
            hotKeyManager.RegisterHotKey(HotKeyActionType.LeisureSettle, ShoppingcartViewModel.Current.DoPayCommand, null);
            hotKeyManager.RegisterHotKey(HotKeyActionType.AddMemberShip, ShoppingcartViewModel.Current.ShowCustomerDetailCommand, null);
            hotKeyManager.RegisterHotKey(HotKeyActionType.LeisureBack, this.BackCommand, null);
        }


        #endregion

        #region Private Method
        private DataTemplateSelectorArgs ShoppingcartItemRender(object item, DependencyObject container)
        {
            if (item is ShoppingcartItemComboGroupViewModel)
            {
                return new DataTemplateSelectorArgs() { Key = "combogroup" };
            }
            else
            {
                return new DataTemplateSelectorArgs() { Key = "product" };
            }
        }

        #endregion

        #region Command

        /// <summary>
        /// Each read returns a new command. Executing it goes back a page, or does nothing when
        /// CurrentPage is not set.
        /// </summary>
        public IViewCommand BackCommand
        {
            get
            {
                return new ActionCommand(o =>
                {
                    if (CurrentPage != null)
                    {
                        CurrentPage.Back();
                    }
                });
            }
        }
        #endregion
    }
}
