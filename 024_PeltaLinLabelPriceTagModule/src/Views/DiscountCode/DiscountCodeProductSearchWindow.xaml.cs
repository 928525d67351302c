/*
 * Modal dialog that shows the products matching an entered key: it creates a
 * DiscountCodeProductSearchViewModel with the confirm callback, loads the key and matches into it,
 * and closes when the view model raises CloseRequested.
 */
using System;
using System.Collections.Generic;
using PeltaLin.LabelPriceTagModule.ViewModels.DiscountCode;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.LabelPriceTagModule.Views.DiscountCode
{
    /// <summary>
    /// 打折卡匹配到多个商品时的选择弹窗
    /// </summary>
    public partial class DiscountCodeProductSearchWindow : WindowEx
    {
        /// <summary>
        /// 弹窗ViewModel
        /// </summary>
        private readonly DiscountCodeProductSearchViewModel viewModel;

        /// <summary>
        /// 关闭弹窗的事件处理器
        /// </summary>
        private readonly Action closeRequestedHandler;

        public DiscountCodeProductSearchWindow(
            string inputKey,
            IEnumerable<DiscountCodeProductSearchMatch> matches,
            Action<IEnumerable<DiscountCodeProductSearchMatch>> confirmAction)
        {
            this.InitializeComponent();
            this.viewModel = new DiscountCodeProductSearchViewModel(confirmAction);
            // The handler is kept in a field so OnClosed can remove the same delegate instance it
            // added.
            this.closeRequestedHandler = () =>
            {
                this.Close();
            };

            this.viewModel.CloseRequested += this.closeRequestedHandler;
            this.DataContext = this.viewModel;
            // The key and matches are loaded only after the close handler and DataContext are set.
            this.viewModel.Show(inputKey, matches);
        }

        /// <summary>
        /// 窗口关闭时解除事件
        /// </summary>
        protected override void OnClosed()
        {
            // Removing the handler leaves the view model holding no reference to the closed
            // window.
            this.viewModel.CloseRequested -= this.closeRequestedHandler;
            base.OnClosed();
        }
    }
}
