/*
 * A dialog bound to a KaiTaiActionViewModel that receives a reference to this window. It sets the
 * lowest allowed people count from a user config flag. Pressing Return in the guider box runs the
 * view model's cashier search.
 */
using PosTouch.ViewModels.ChineseFoodPage;
using System.Windows.Input;
using System.Windows;
using PeltaLin.UIKit.Controls;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;

namespace PosTouch.Views.ChildViews.ChineseFoodPage
{
    /// <summary>
    /// KaiTaiActionView.xaml 的交互逻辑
    /// </summary>
    public partial class KaiTaiActionView : WindowEx
    {

        public KaiTaiActionView(KaiTaiActionViewModel viewModel)
        {
            InitializeComponent();

            this.DataContext = viewModel;
            viewModel.KaiTaiActionWindow = this;

            // The config is looked up once in the constructor, so a later change to the flag
            // affects only windows opened afterwards.
            var repository = ObjectsContainer.GetObject<IUserConfigRepository>();
            // A people count of zero is allowed only when EqualsValue matches the flag to "1". Any
            // other result keeps the minimum at 1.
            if (!repository.EqualsValue(UserConfigKeys.ENABLE_CHINESE_FOOD_OPEN_SEATCOUNT_CAN_INPUT_ZERO, "1"))
            {
                this.txtPeopleCountInput.InputConstraint = new IntegerInputConstraint() { MinValue = 1 };
            }
            else
            {
                this.txtPeopleCountInput.InputConstraint = new IntegerInputConstraint() { MinValue = 0 };
            }
        }

        private void txtGuider_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Only Return triggers the search. The event is not marked handled, so Return still
            // reaches the text box as usual.
            if (e.Key == Key.Return
                && this.DataContext is KaiTaiActionViewModel)
            {
                var viewModel = this.DataContext as KaiTaiActionViewModel;
                viewModel?.SearchCashier();
            }
        }

    }
}
