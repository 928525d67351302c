/*
 * Code-behind for the recharge detail view; ViewBinding binds only a RechargeDetailViewModel,
 * whose Type then lets RechargeDetailContentTemplateSelector choose the detail template.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using PosTouch.ViewModels;
using PosTouch.ViewModels.Customers;
using PeltaLin.Domain.Objects;
using PosTouch.ViewModels.Customers.RechargeCard;

namespace PosTouch.Views.ChildViews.Customers.RechargeCard
{
    /// <summary>
    /// 充值详情的详情
    /// </summary>
    public partial class RechargeDetailView : UserControl, IWPFView
    {
        public RechargeDetailView()
        {
            InitializeComponent();
        }
        #region IWPFView Implement

        public IPage CurrentPage { get; set; }
        public IViewLocator ViewLocator { get; set; }

        /// <summary>
        /// Any other object is ignored, and the previous DataContext is kept.
        /// </summary>
        public void ViewBinding(Object viewModel)
        {
            if (viewModel is RechargeDetailViewModel)
                this.DataContext = viewModel;
        }
        #endregion

    }
}
