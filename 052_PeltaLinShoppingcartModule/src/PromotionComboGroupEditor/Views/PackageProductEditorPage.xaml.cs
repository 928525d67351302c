/*
 * Runs the second page of the package editor window, reached from PackageEditorPage with the same
 * PackageEditorViewModel as its DataContext. It sets the page subtitle by industry, goes back to
 * the package page, and applies the same confirm check as the first page. A checkbox click or a
 * mouse press on a grid opens ProductAttributeNumEditorPage as a child window for the current
 * product editor. Before that editor opens, its ValueNum is seeded from AttributeNum.
 */
using PeltaLin.Domain.Objects;
using System.Windows;
using System.Windows.Controls;
using PeltaLin.Domain.Objects;
using PeltaLin.ShoppingcartModule.Editors.PromotionComboGroupEditor.Views;
using PeltaLin.UIKit.Controls;
using PeltaLin.Core;
using System.Windows.Input;
using PeltaLin.UIKit.Controls;

using PeltaLin.ShoppingcartModule.Editors.PromotionComboGroupEditor.ViewModels;

namespace PeltaLin.ShoppingcartModule.PromotionComboGroupEditor.Views
{
    /// <summary>
    /// PackageProductEditorPage.xaml 的交互逻辑
    /// </summary>
    public partial class PackageProductEditorPage : WindowPage
    {
        /// <summary>
        /// Resolved and given this page as owner in the constructor; used for confirm alerts.
        /// </summary>
        private IMessageController messageController;
        public PackageProductEditorPage()
        {
            this.InitializeComponent();
            // Runs after InitializeComponent, so the named elements and the page exist before they
            // are set.
            this.InitForIndustry();
            this.messageController = InstanceFactory.Current.GetInstance<IMessageController>();
            this.messageController.SetOwner(this);
        }

        /// <summary>
        /// Maps the industry to a subtitle key, e.g. Catering and any unlisted industry get "-
        /// 选择口味", while EntirelyRetailIndustry gets "- 选择耗材".
        /// </summary>
        private void InitForIndustry()
        {
            switch (PosClientContext.IndustryVersion)
            {
                case IndustryVersion.Catering:
                    PageExOptions.SetSubtitle(this, LocalizeExtensions.Localize("- 选择口味", "Full", false, null));
                    break;
                case IndustryVersion.EntirelyRetailIndustry:
                    PageExOptions.SetSubtitle(this, LocalizeExtensions.Localize("- 选择耗材", "Full", false, null));
                    break;
                case IndustryVersion.Massage:
                    if (PosClientContext.SecondIndustryVersion == SecondIndustryVersion.Clinic)
                    {
                        this.btnGotoProductEdior.Content = LocalizeExtensions.Localize("- 选择耗材", "Full", false, null);
                    }
                    else
                    {
                        this.btnGotoProductEdior.Content = LocalizeExtensions.Localize("- 选择口味", "Full", false, null);
                    }
                    break;
                default:
                    PageExOptions.SetSubtitle(this, LocalizeExtensions.Localize("- 选择口味", "Full", false, null));
                    break;
            }
        }

        private void btnGotoPackageEdior_Click(object sender, RoutedEventArgs e)
        {
            // Returns to the previous page in the navigation, which is the package page that
            // navigated here; the view model is not changed.
            this.GoBack();
        }

        protected override void OnLoaded()
        {
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Closes without setting DialogResult or IsConfirm, unlike the package page's cancel,
            // which sets No.
            this.CloseWindow();
        }
        /// <summary>
        /// Same rule as the package page: a refused EnableConfirm shows its message and keeps the
        /// window open, otherwise IsConfirm is set and the window closes.
        /// </summary>
        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            PackageEditorViewModel viewModel = this.DataContext as PackageEditorViewModel;
            if (viewModel != null)
            {
                string message;
                if (!viewModel.EnableConfirm(out message))
                {
                    this.messageController.Alert(message);
                    return;
                }
                viewModel.IsConfirm = true;
                this.CloseWindow();
            }
        }

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            PackageEditorViewModel viewModel = this.DataContext as PackageEditorViewModel;
            if (viewModel == null)
            {
                return;
            }
            // Copies the current AttributeNum into ValueNum, so the child editor starts from the
            // stored value.
            viewModel.CurrentProductEdior.ValueNum = viewModel.CurrentProductEdior.AttributeNum;
            ProductAttributeNumEditorPage page = new ProductAttributeNumEditorPage()
            {
                DataContext = viewModel.CurrentProductEdior
            };
            ((IWindowService)this.NavigationWindowService).ShowChildWindow(page, true);
        }

        /// <summary>
        /// As a tunnelling preview event, this fires before child elements get the press; e is not
        /// marked handled, so the press still reaches them after the editor is shown.
        /// </summary>
        private void Grid_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            PackageEditorViewModel viewModel = this.DataContext as PackageEditorViewModel;
            if (viewModel == null)
            {
                return;
            }
            viewModel.CurrentProductEdior.ValueNum = viewModel.CurrentProductEdior.AttributeNum;
            ProductAttributeNumEditorPage page = new ProductAttributeNumEditorPage()
            {
                DataContext = viewModel.CurrentProductEdior
            };
            ((IWindowService)this.NavigationWindowService).ShowChildWindow(page, true);
        }
    }
}
