/*
 * Code-behind for the dialog that edits one ticket's mailing addresses, driven by the
 * OrderViewModel set as its DataContext. Loading the ticket, submitting and cancelling each run a
 * view model method on a background task behind a loading view. Each continuation closes the
 * loader on the UI thread. Only a submit that returns true closes the window; a failed, faulted or
 * cancelled submit, and any cancel, leave it open.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PeltaLin.UIKit.Controls;
using PeltaLin.UIKit;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.ExpressServiceManageModule.ViewModels;
using System.Threading.Tasks;
using PeltaLin.Domain.Services;

namespace PeltaLin.ExpressServiceManageModule.Views
{
    /// <summary>
    /// OrderView.xaml 的交互逻辑
    /// </summary>
    public partial class OrderView : WindowPage
    {
        public OrderView()
        {
            InitializeComponent();

            this.Loaded += OrderView_Loaded;
        }

        void OrderView_Loaded(object sender, RoutedEventArgs e)
        {
            // The view model is read on load, so DataContext must be set before the window is
            // shown, as OrderAddressList does.
            var vm = this.DataContext as OrderViewModel;
            if (vm == null)
                return;

            var taskId = this.LoadingView.Show(LocalizeExtensions.Localize("正在获取单据数据中..."));

            Task.Factory.StartNew(() =>
            {
                vm.LoadTicket();
            }).ContinueWith((Task t) =>
            {
                this.Dispatcher.Invoke(() =>
                {
                    this.LoadingView.Close(taskId);
                });
            });
        }

        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            var vm = this.DataContext as OrderViewModel;
            if (vm == null)
                return;

            var taskId = this.LoadingView.Show(LocalizeExtensions.Localize("正在提交邮寄中..."));

            Task.Factory.StartNew(() =>
            {
                return vm.Submit();
            }).ContinueWith((Task<bool> t) =>
            {
                // IsCanceled and IsFaulted are checked before t.Result is read, because reading
                // Result on a faulted task would rethrow its exception inside this continuation.
                if (!t.IsCanceled && !t.IsFaulted && t.Result)
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        this.LoadingView.Close(taskId);
                        this.CloseWindow();
                    });
                }
                else
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        this.LoadingView.Close(taskId);
                    });
                }
            });
        }

        private void TextBoxEx_KeyDown(object sender, KeyEventArgs e)
        {
            var tbExt = sender as TextBoxEx;
            if (tbExt != null)
            {
                // A read-only quantity box shows an alert and marks the key as handled, so the
                // keystroke is refused with a message.
                if (tbExt.IsReadOnly)
                {
                    InstanceFactory.Current.GetInstance<IMessageController>().Alert(LocalizeExtensions.Localize("当前状态禁止修改数量！"));
                    e.Handled = true;
                }
            }
        }

        private void btnDistribute_Click(object sender, RoutedEventArgs e)
        {
            var vm = this.DataContext as OrderViewModel;
            if (vm == null)
                return;

            // The toast stays for 20 seconds. The DefaultQuanity call runs directly on the UI
            // thread, without a loader.
            base.Toast.Show(LocalizeExtensions.Localize("默认分配给第一条，差异部分需要自行调整！"), new TimeSpan(0, 0, 20));
            vm.DefaultQuanity();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            var vm = this.DataContext as OrderViewModel;
            if (vm == null)
                return;

            var taskId = this.LoadingView.Show(LocalizeExtensions.Localize("正在取消邮寄中..."));

            Task.Factory.StartNew(() =>
            {
                // The result of Cancel is not checked: the window stays open either way and only
                // the loader is closed.
                return vm.Cancel();
            }).ContinueWith((Task<bool> t) =>
            {
                this.Dispatcher.Invoke(() =>
                {
                    this.LoadingView.Close(taskId);
                }
                );
            });
        }
    }
}
