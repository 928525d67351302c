/*
 * Dialog page for choosing guiders: ModuleMain supplies the view model through SetPageData, and
 * the Return key or the confirm button runs ConfirmClick. A required but empty selection raises an
 * alert and keeps the page open; otherwise the page closes with OK. Any close without OK calls
 * Cancel on the model.
 */
using PeltaLin.Core;
using PeltaLin.GuiderModule.ViewModels;
using PeltaLin.UIKit.Controls;
using PeltaLin.UIKit.ShortcutKey;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace PeltaLin.GuiderModule.Views
{
    /// <summary>
    /// SelectGuiderPage.xaml 的交互逻辑
    /// </summary>
    public partial class SelectGuiderPage : WindowPage
    {
        public SelectGuiderPage()
        {
            InitializeComponent();
        }

        internal void SetPageData(SelectGuiderViewModel selectGuiderViewModel)
        {
            this.DataContext = selectGuiderViewModel;
        }

        protected override IEnumerable<ShortcutKeyInfo> ConfigureWindowShortcutKeys()
        {
            return new List<ShortcutKeyInfo>
            {
                new ShortcutKeyInfo(new KeyGesture(Key.Return),()=>ConfirmClick(null,null))
            };
        }

        private void ConfirmClick(object sender, System.Windows.RoutedEventArgs e)
        {
            if (this.DataContext is SelectGuiderViewModel)
            {
                var viewModel = this.DataContext as SelectGuiderViewModel;
                // Confirm is called before the required check, so the check reads SelectedGuiders
                // as it stands after Confirm.
                viewModel.Confirm();
                if (viewModel.IsRequired && (viewModel.SelectedGuiders == null || !viewModel.SelectedGuiders.Any()))
                {
                    var message = InstanceFactory.Current.GetInstance<IMessageController>();
                    message.SetOwner(this);
                    // The alert includes the model's GuiderTitle, and the early return leaves the
                    // dialog open without setting DialogResult.
                    message.Alert("请选择".Localize() + viewModel.GuiderTitle + "!");
                    return;
                }
            }
            // When DataContext is not a SelectGuiderViewModel, the page closes with OK without any
            // check.
            DialogResult = MessageBoxResult.OK;
            CloseWindow();
        }

        protected override void OnWindowClosed()
        {
            base.OnWindowClosed();
            // This runs on every close, but only closes without OK cancel the model.
            if (DialogResult != MessageBoxResult.OK)
            {
                (DataContext as SelectGuiderViewModel)?.Cancel();
            }
        }
    }
}
