/*
 * Backs a compact form for adding a reservation. ViewBinding stores the AddAppointmentViewModel
 * and makes it the DataContext. The confirm handler checks the form fields in a fixed order and
 * stops at the first failure, showing a message box and usually moving focus to the field at
 * fault. Once every check passes, it runs the view model's appointment command. The date-time
 * click handler opens a picker and writes the chosen value back into the clicked control.
 */
using PeltaLin;
using PosTouch.ViewModels.Appointment.ChineseFood;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;

namespace PosTouch.Views.ChildViews.Appointment.ChineseFood
{
    public partial class AddAppointmentView_Small : UserControl, IWPFView
    {
        /// <summary>
        /// Set only by ViewBinding; the confirm handler uses it to read the upload state, run the
        /// dish/table check and execute the command.
        /// </summary>
        private AddAppointmentViewModel tempViewModel;

        public AddAppointmentView_Small()
        {
            InitializeComponent();
        }

        #region IView 成员

        public IPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        /// <summary>
        /// A null argument or an object of another type is ignored, so the previously bound view
        /// model and DataContext stay in place.
        /// </summary>
        public void ViewBinding(object viewModel)
        {
            if (viewModel == null)
                return;

            //回显赋值
            if (viewModel is AddAppointmentViewModel)
            {
                this.tempViewModel = viewModel as AddAppointmentViewModel;
                this.DataContext = tempViewModel;
            }
        }

        #endregion IView 成员

        /// <summary>
        /// 确定添加预订
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnConfirm_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            #region 基础限制


            // Submission is blocked while an attachment upload is still running; if no view model
            // is bound, this check is skipped.
            if (this.tempViewModel != null && this.tempViewModel.IsUploading)
            {
                AppMessageBox.Show("附件上传中，请稍后再提交！".Localize(), System.Windows.Forms.FormStartPosition.CenterScreen);
                return;
            }

            if (string.IsNullOrEmpty(this.txtOrderTableCount.Text))
            {
                AppMessageBox.Show("请选择预订桌台！", System.Windows.Forms.FormStartPosition.CenterScreen);
                this.txtOrderTableCount.Focus();
                return;
            }

            if (string.IsNullOrEmpty(this.txtCustomerTel.Text))
            {
                AppMessageBox.Show("请填写顾客电话!", System.Windows.Forms.FormStartPosition.CenterScreen);
                this.txtCustomerTel.Focus();
                return;
            }

            if (!StringHelper.IsTel(this.txtCustomerTel.Text))
            {
                AppMessageBox.Show("请填写正确的顾客电话!", System.Windows.Forms.FormStartPosition.CenterScreen);
                this.txtCustomerTel.Focus();
                return;
            }

            if (string.IsNullOrEmpty(this.txtCustomerName.Text))
            {
                AppMessageBox.Show("请填写顾客称呼!", System.Windows.Forms.FormStartPosition.CenterScreen);
                this.txtCustomerName.Focus();
                return;
            }

            // The people count is optional: an empty box passes, but text such as "3a" fails
            // int.TryParse and stops submission. The parsed number is not used here.
            if (!string.IsNullOrEmpty(this.txtPeopleCount.Text))
            {
                int tempCount = 0;
                if (!int.TryParse(this.txtPeopleCount.Text, out tempCount))
                {
                    AppMessageBox.Show("请填写正确的预订人数!", System.Windows.Forms.FormStartPosition.CenterScreen);
                    this.txtPeopleCount.Focus();
                    return;
                }
            }

            // The deposit is checked only when the box is ticked, since a null or false IsChecked
            // skips it. For example, "0" parses but is rejected as not above zero, while "abc"
            // fails to parse.
            if (cbDeposit.IsChecked != null)
            {
                if (cbDeposit.IsChecked.Value)
                {
                    decimal depositPrice = 0;
                    if (decimal.TryParse(this.txtDeposit.Text, out depositPrice))
                    {
                        if (depositPrice <= 0)
                        {
                            AppMessageBox.Show("定金金额必须大于0！", System.Windows.Forms.FormStartPosition.CenterScreen);
                            this.txtDeposit.SelectAll();
                            return;
                        }
                    }
                    else
                    {
                        AppMessageBox.Show("请输入正确的定金金额！", System.Windows.Forms.FormStartPosition.CenterScreen);
                        this.txtDeposit.Focus();
                        return;
                    }
                }
            }

            // Each returned string describes a conflict between the chosen dishes and tables. All
            // of them are shown joined by newlines, and focus returns to the table field.
            List<string> list = tempViewModel.VerifyProductForRestaurantTable();
            if (list.Any())
            {
                AppMessageBox.Show(string.Join("\n", list) + "\n" + "请重新选择菜品或者桌台", System.Windows.Forms.FormStartPosition.CenterScreen);
                this.txtOrderTableCount.Focus();
                return;
            }

            // Reached only after every check above has passed; creating the reservation itself is
            // left to the view model's command.
            ViewCommandExecutor.RunCommand(this.tempViewModel.OprateAppointmentCommand);

            #endregion 基础限制
        }

        /// <summary>
        /// Opens a picker seeded with the clicked control's current value, limited to ten years
        /// before and after, with all months, hours and minutes, and owned by the page's window. A
        /// null result leaves the control's value unchanged.
        /// </summary>
        private void SelectStartDateTimeClick(object sender, MouseButtonEventArgs e)
        {
            var dateTimePicker = sender as PeltaLin.UIKit.Controls.DateTimePickerTextBox;
            var tempDate = PeltaLin.UIKit.Controls.SelectDateTimeService.SelectDayTime(dateTimePicker.DateTime, PeltaLin.UIKit.Controls.DateTimeRange.Year.CreateBeforeAndAfterYear(10), PeltaLin.UIKit.Controls.DateTimeRange.Month.All, null, PeltaLin.UIKit.Controls.DateTimeRange.Hour.All, PeltaLin.UIKit.Controls.DateTimeRange.Minute.All, this.CurrentPage.GetWindowHandle(),styleResourceKey:"Theme.DateTimePickerWindow.SelectDayTimeStyle1");
            if (tempDate != null)
                dateTimePicker.DateTime = tempDate;
        }
    }
}
