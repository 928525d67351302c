/*
 * Code-behind for the privilege card selection page; it only loads its markup.
 */
using System.Windows.Controls;

using PeltaLin.PaymentModule.ViewModels.PaymentPages;

namespace PeltaLin.PaymentModule.Views
{
    public partial class SelectPrivilegeCardPage : OrderOperateViewBase
    {
        public SelectPrivilegeCardPage()
        {
            InitializeComponent();
        }
    }
}
