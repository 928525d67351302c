/*
 * Code-behind for a window bound to an AllTableOrderDetailViewModel that gets a back-reference to
 * the window; the view model is either built here from a MarkNoInfo or passed in ready-made.
 */
using PeltaLin.Infrastructure.Threading;
using PeltaLin.UIKit.Controls;
using PosTouch.ViewModels.ChineseFoodPage;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace PosTouch.Views.ChildViews.ChineseFoodPage.LorroDor
{
    /// <summary>
    /// 同台单详情
    /// </summary>
    public partial class AllTableOrderDetailWindow : PeltaLin.UIKit.Controls.WindowEx
    {
        public AllTableOrderDetailWindow(MarkNoInfo markNoInfo)
        {
            InitializeComponent();
            // A null markNoInfo creates no view model, so no DataContext is set here.
            if (markNoInfo != null)
            {
                AllTableOrderDetailViewModel _model = new AllTableOrderDetailViewModel(markNoInfo);
                DataContext = _model;
                _model.AllTableOrderDetailWindow = this;
            }
        }

        public AllTableOrderDetailWindow(AllTableOrderDetailViewModel model)
        {
            InitializeComponent();
            // A null model likewise leaves DataContext unset and assigns no back-reference.
            if (model != null)
            {
                DataContext = model;
                model.AllTableOrderDetailWindow = this;
            }
        }
    }
}
