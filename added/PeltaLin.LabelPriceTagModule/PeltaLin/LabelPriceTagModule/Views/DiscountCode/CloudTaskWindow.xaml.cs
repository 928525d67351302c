using System;
using System.Collections.Generic;
using PeltaLin.Domain.Objects;
using PeltaLin.LabelPriceTagModule.ViewModels.DiscountCode;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.LabelPriceTagModule.Views.DiscountCode
{
    /// <summary>
    /// 云端任务 (held in no part): lists the shop's discount-code tasks (CloudTaskViewModel); the
    /// products of the chosen task go to the print page and the window closes.
    /// </summary>
    public partial class CloudTaskWindow : WindowEx
    {
        public CloudTaskWindow(Action<DiscountCodeTaskItem, IEnumerable<DiscountCodeTaskProductItem>> confirmAction)
        {
            InitializeComponent();
            DataContext = new CloudTaskViewModel((task, products) =>
            {
                confirmAction?.Invoke(task, products);
                Close();
            });
        }
    }
}
