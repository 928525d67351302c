/*
 * Runs the first page of the package editor window. It fills the label of the button that leads to
 * product editing according to the industry setting, and it offers cancel and confirm. The page
 * works on a PackageEditorViewModel taken from its DataContext. It passes that same object to
 * PackageProductEditorPage, so both pages read and write one view model. Alerts go through a
 * message controller owned by this page.
 */
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects;
using System.Windows;
using System.Windows.Controls;
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;
using PeltaLin.UIKit.Controls;
using PeltaLin.Core;

using PeltaLin.ShoppingcartModule.Editors.PromotionComboGroupEditor.ViewModels;

namespace PeltaLin.ShoppingcartModule.PromotionComboGroupEditor.Views
{
    /// <summary>
    /// PackageEditorPage.xaml 的交互逻辑
    /// </summary>
    public partial class PackageEditorPage : WindowPage
    {
        /// <summary>
        /// Message controller resolved from InstanceFactory in the constructor; every alert on this
        /// page goes through it.
        /// </summary>
        private IMessageController messageController;

        public PackageEditorPage()
        {
            this.InitializeComponent();
            // Must follow InitializeComponent, since btnGotoProductEdior is only assigned once the
            // XAML has been loaded.
            this.InitForIndustry();
            this.messageController = InstanceFactory.Current.GetInstance<IMessageController>();
            // Attaches the controller to this page, so alerts raised from the handlers below are
            // shown against it.
            this.messageController.SetOwner(this);
        }

        /// <summary>
        /// Picks the label key from the industry settings, e.g. Massage with SecondIndustryVersion
        /// Clinic gives "选耗材", Massage with any other second version gives "选口味", and unlisted
        /// industries fall to the default "选口味".
        /// </summary>
        private void InitForIndustry()
        {
            switch (PosClientContext.IndustryVersion)
            {
                case IndustryVersion.Catering:
                    this.btnGotoProductEdior.Content = LocalizeExtensions.Localize("选口味", "Full", false, null);
                    break;
                case IndustryVersion.Massage:
                    if (PosClientContext.SecondIndustryVersion == SecondIndustryVersion.Clinic)
                    {
                        this.btnGotoProductEdior.Content = LocalizeExtensions.Localize("选耗材", "Full", false, null);
                    }
                    else
                    {
                        this.btnGotoProductEdior.Content = LocalizeExtensions.Localize("选口味", "Full", false, null);
                    }
                    break;
                case IndustryVersion.EntirelyRetailIndustry:
                    this.btnGotoProductEdior.Content = LocalizeExtensions.Localize("选耗材", "Full", false, null);
                    break;
                default:
                    this.btnGotoProductEdior.Content = LocalizeExtensions.Localize("选口味", "Full", false, null);
                    break;
            }
        }

        /// <summary>
        /// Rebuilds the product editor list on every click, so it always reflects the current
        /// package, then moves to the product editor page.
        /// </summary>
        private void btnGotoProductEdior_Click(object sender, RoutedEventArgs e)
        {
            PackageEditorViewModel viewModel = this.DataContext as PackageEditorViewModel;
            if (viewModel == null)
            {
                return;
            }
            viewModel.ProductEditors = viewModel.GetPackageProductEdiorViewModels(false);
            IEnumerable<PackageProductEditorViewModel> productEdiors = viewModel.ProductEditors;
            // A null or empty list alerts and stays on this page without navigating.
            if (!(productEdiors != null && productEdiors.Any()))
            {
                messageController.Alert(LocalizeExtensions.Localize("商品没有口味需要选择!", "Full", false, null));
                return;
            }

            // The list is known to be non-empty here; if its first element is null,
            // CurrentProductEdior is cleared instead of a selection being made.
            PackageProductEditorViewModel productEditor = viewModel.ProductEditors?.FirstOrDefault();
            if (productEditor != null)
            {
                productEditor.IsSelected = true;
            }
            else
            {
                viewModel.CurrentProductEdior = null;
            }
            // Hands over the same DataContext, so edits made on the next page land in this view
            // model.
            PackageProductEditorPage productEditorPage = new PackageProductEditorPage()
            {
                DataContext = this.DataContext
            };
            this.Navigate(productEditorPage);
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Sets DialogResult to No and leaves IsConfirm untouched.
            this.DialogResult = PeltaLin.UIKit.Controls.MessageBoxResult.No;
            this.CloseWindow();
        }

        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            PackageEditorViewModel viewModel = this.DataContext as PackageEditorViewModel;
            // If the DataContext is not a PackageEditorViewModel, the click does nothing and the
            // window stays open.
            if (viewModel != null)
            {
                string message;
                // EnableConfirm supplies the text to show when confirmation is refused; the window
                // then stays open.
                if (!viewModel.EnableConfirm(out message))
                {
                    this.messageController.Alert(message);
                    return;
                }
                // The flag is set before the window closes, so it is already set once CloseWindow
                // runs.
                viewModel.IsConfirm = true;
                this.CloseWindow();
            }
        }
    }
}
