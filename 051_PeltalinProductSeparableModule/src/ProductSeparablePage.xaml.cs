/*
 * Code-behind for the product search page of the split feature, which has an on-screen keyboard.
 * The keyword box uses a 300 ms delay that restarts on each keystroke, and Enter searches at once
 * through the ProductSeparableViewModel in DataContext. After the page loads, the keyboard and its
 * two language buttons are hidden if the view model has the keyboard disabled. A toggle button
 * shows or hides them later.
 */
using Peltalin.ProductSeparableModule.ViewModels;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace Peltalin.ProductSeparableModule {
    public partial class ProductSeparablePage : WindowPage {
        /// <summary>
        /// 搜索关键词延时。
        /// </summary>
        private DispatcherTimer timer = new DispatcherTimer(DispatcherPriority.Normal);

        /// <summary>
        /// 初始化一个<see cref="ProductSeparablePage"/>类型的实例。
        /// </summary>
        public ProductSeparablePage() {
            this.InitializeComponent();
            this.txtKeyword.Focus();
            timer.Interval = TimeSpan.FromMilliseconds(300);
            timer.Tick += this.OnSearchKeyword;
            // DataContext is read once, after the control has loaded.
            this.ExecuteOneTimeTaskOnControlLoaded(() => {
                var viewMpodel = this.DataContext as ProductSeparableViewModel;
                if (!viewMpodel.IsKeyboardEnabled) {
                    screenKeyboard.Visibility = Visibility.Collapsed;
                    // Sets the same icon glyph as the hiding branch of btnHideKeyboard_Click, so
                    // the toggle starts in its collapsed state.
                    btnHideKeyboard.SetValue(ControlOptions.NormalIconProperty, ((IconFont)0xE66B).ToString());
                    screenKeyboard.Visibility = Visibility.Collapsed;
                    SettingBtnEnglish.Visibility = Visibility.Collapsed;
                    SettingBtnChinese.Visibility = Visibility.Collapsed;
                }
            });
        }
        private void BackCommand_MouseUp(object sender, MouseButtonEventArgs e) {
            this.NavigationWindowService.CloseWindow();
        }
        /// <summary>
        /// 搜索关键字商品。
        /// </summary>
        /// <param name="sender">发起者</param>
        /// <param name="e">事件参数</param>
        private void OnSearchKeyword(object sender, EventArgs e) {
            // If DataContext is not a ProductSeparableViewModel, the cast gives null and no search
            // runs.
            this.timer.Stop();
            (this.DataContext as ProductSeparableViewModel)?.SelectProductFromKey();
        }

        /// <summary>
        /// 当键盘按键。
        /// </summary>
        /// <param name="sender">发起者</param>
        /// <param name="e">事件参数</param>
        private void txtKeyword_KeyUp(object sender, KeyEventArgs e) {
            if (e.Key == Key.Enter) {
                this.OnSearchKeyword(null, null);
            }
            else {
                // Each key restarts the delay, so only the last keystroke before a 300 ms pause
                // triggers a search.
                this.timer.Stop();
                this.timer.Start();
            }
        }

        private void QueryLogs_MouseUp(object sender, MouseButtonEventArgs e) {
            // Relies on ViewController.Current being set, as ModuleMain does while OpenMainView
            // runs.
            ViewController.Current.OpenQuerySeparableLogsView();
        }

        private void btnHideKeyboard_Click(object sender, RoutedEventArgs e) {
            // IsVisible decides the branch, so the icon and both language buttons follow the
            // keyboard's actual visibility.
            if (screenKeyboard.IsVisible) {
                btnHideKeyboard.SetValue(ControlOptions.NormalIconProperty, ((IconFont)0xE66B).ToString());
                screenKeyboard.Visibility = Visibility.Collapsed;
                SettingBtnEnglish.Visibility = Visibility.Collapsed;
                SettingBtnChinese.Visibility = Visibility.Collapsed;
            }
            else {
                btnHideKeyboard.SetValue(ControlOptions.NormalIconProperty, ((IconFont)0xE66D).ToString());

                screenKeyboard.Visibility = Visibility.Visible;
                SettingBtnEnglish.Visibility = Visibility.Visible;
                SettingBtnChinese.Visibility = Visibility.Visible;
            }
        }
    }
}
