using System.Windows;
using PeltaLin.UIKit.Controls;
using PeltaLin.AIModule.ViewModels;
using System;
using PeltaLin.Infrastructure.Threading;
using System.Windows.Threading;

namespace PeltaLin.AIModule.Views
{
    /// <summary>
    /// Interaction logic for FreshStudyPage.xaml
    /// </summary>
    public partial class FreshStudyPage : PageEx
    {
        /// <summary>
        /// The fresh ai manage
        /// </summary>
        FreshAIManageViewModel _freshAIManageViewModel;
        /// <summary>
        /// Initializes a new instance of the <see cref="FreshStudyPage" /> class.
        /// </summary>
        public FreshStudyPage(FreshAIManageViewModel freshAIManageViewModel)
        {
            // The shared view model also serves as binding context for this page.
            this.InitializeComponent();
            this.DataContext = freshAIManageViewModel;
            _freshAIManageViewModel = freshAIManageViewModel;
        }
        /// <summary>
        /// Handles the TextChanged event of the txtKeyWords control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Controls.TextChangedEventArgs" /> instance containing the event data.</param>
        private void txtKeyWords_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            // Deferred at Background priority so the search and refocus run after the current text
            // input finishes.
            ThreadManager.OnUiThread(() =>
            {
                // Convert.ToString turns a null Text into an empty string.
                _freshAIManageViewModel.SearchKeyWords( Convert.ToString(txtKeyWords.Text));
                // Focus is restored because refreshing results can take focus away from the
                // keyword box.
                txtKeyWords.Focus();
            }, true, DispatcherPriority.Background);
        }

        /// <summary>
        /// Handles the IsVisibleChanged event of the PageEx control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="DependencyPropertyChangedEventArgs" /> instance containing the event data.</param>
        private void PageEx_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Focus is queued at Background priority so it runs after the page is shown.
            if(this.Visibility == Visibility.Visible) //显示焦点
            {
                // Only the visible transition sets focus; hiding does nothing.
                ThreadManager.OnUiThread(() =>
                {
                    txtKeyWords.Focus();
                }, true, DispatcherPriority.Background);
            }
        }
    }
}
