/*
 * Code-behind for an appointment entry form that is bound to an AddAppointmentViewModel. Pressing
 * confirm runs a fixed chain of field checks. Each failing check stops the chain, so only the
 * first problem is reported. When every check passes, the view model's command runs and the shared
 * ChineseFoodSpaceManageViewModel refreshes its items. The date field opens a picker and reloads
 * view-model data for the chosen time. A loaded handler ties a sibling panel's visibility to a
 * StackPanelEx property.
 */
using PeltaLin;
using PeltaLin.Domain;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using PeltaLin.UIKit.Converters;
using PosTouch.ViewModels;
using PosTouch.ViewModels.Appointment.ChineseFood;
using PosTouch.ViewModels.ChineseFoodPage;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interop;

namespace PosTouch.Views.ChildViews.Appointment.ChineseFood {
    public partial class AddAppointmentView : UserControl, IWPFView {
        /// <summary>
        /// Set only by ViewBinding when given an AddAppointmentViewModel. The confirm and date
        /// handlers read it.
        /// </summary>
        private AddAppointmentViewModel tempViewModel;
        public AddAppointmentView() {
            InitializeComponent();
        }
        #region IWPFView Members

        public IPage CurrentPage { get; set; }
        public IViewLocator ViewLocator { get; set; }
        /// <summary>
        /// A null argument or one of another type is ignored, and the previous DataContext and
        /// tempViewModel stay in place.
        /// </summary>
        public void ViewBinding(object viewModel) {
            if(viewModel == null) return;
            if(viewModel is AddAppointmentViewModel) {
                tempViewModel = viewModel as AddAppointmentViewModel;
                this.DataContext = tempViewModel;
            }
        }
        /// <summary>
        /// Preview events tunnel, so this runs before the button's own click handling. Each failing
        /// check shows a message, moves focus to the field at fault and returns. The upload guard
        /// is skipped while tempViewModel is null.
        /// </summary>
        private void btnConfirm_PreviewMouseDown(object sender, MouseButtonEventArgs e) {
            if(tempViewModel != null && tempViewModel.IsUploading) {
                AppMessageBox.Show(PeltaLin.LocalizeExtensions.Localize("附件上传中，请稍后再提交！"), System.Windows.Forms.FormStartPosition.CenterScreen);
                return;
            }
                //验证数据
                if (string.IsNullOrEmpty(this.txtOrderTableCount.Text))
                {
                    // Only emptiness of the table field is checked here. Compatibility with the
                    // chosen products comes later.
                    AppMessageBox.Show("请选择预订桌台！", System.Windows.Forms.FormStartPosition.CenterScreen);
                    txtOrderTableCount.Focus();
                    return;
                }
                if (string.IsNullOrEmpty(this.txtCustomerTel.Text))
                {
                    AppMessageBox.Show("请填写顾客电话!", System.Windows.Forms.FormStartPosition.CenterScreen);
                    txtCustomerTel.Focus();
                    return;
                }
                // The format check runs only after the emptiness check, so an empty phone number
                // gets its own message.
                if (!StringHelper.IsTel(this.txtCustomerTel.Text))
                {
                    AppMessageBox.Show("请填写正确的顾客电话!", System.Windows.Forms.FormStartPosition.CenterScreen);
                    txtCustomerTel.Focus();
                    return;
                }
                if (string.IsNullOrEmpty(this.txtCustomerName.Text))
                {
                    AppMessageBox.Show("请填写顾客称呼!", System.Windows.Forms.FormStartPosition.CenterScreen);
                    txtCustomerName.Focus();
                    return;
                }
                // People count is optional, and empty text passes. Non-empty text must parse as an
                // int: "3.5" or "abc" fail, while "0" or "-2" pass because only parsing is
                // checked.
                if (!string.IsNullOrEmpty(this.txtPeopleCount.Text))
                {
                    int count = 0;
                    if (!(int.TryParse(txtPeopleCount.Text, out count)))
                    {
                        AppMessageBox.Show("请填写正确的预订人数!", System.Windows.Forms.FormStartPosition.CenterScreen);
                        txtPeopleCount.Focus();
                        return;
                    }
                }

                // The deposit is checked only when the checkbox is explicitly true. Null or false
                // skips it. For example, "0" parses but fails the greater-than-zero test and its
                // text is selected, while "abc" fails parsing and the field gets focus.
                if (this.cbDeposit.IsChecked != null)
                {
                    if (this.cbDeposit.IsChecked.Value)
                    {
                        decimal deposit = 0;
                        if (decimal.TryParse(txtDeposit.Text, out deposit))
                        {
                            if (deposit <= 0)
                            {
                                AppMessageBox.Show("定金金额必须大于0！", System.Windows.Forms.FormStartPosition.CenterScreen);
                                txtDeposit.SelectAll();
                                return;
                            }
                        }
                        else
                        {
                            AppMessageBox.Show("请输入正确的定金金额！", System.Windows.Forms.FormStartPosition.CenterScreen);
                            txtDeposit.Focus();
                            return;
                        }
                    }
                }

                // The view model's product-to-table check runs last, after all local field checks.
                // Any names it returns are joined one per line above the prompt, and focus returns
                // to the table field.
                List<string> unAllowTableProducts = this.tempViewModel.VerifyProductForRestaurantTable();
                if (unAllowTableProducts.Any())
                {
                    string pNames = String.Join("\n", unAllowTableProducts);
                    AppMessageBox.Show(pNames + "\n请重新选择菜品或者桌台",
                             System.Windows.Forms.FormStartPosition.CenterScreen);
                    txtOrderTableCount.Focus();
                    return;
                }
            

            // The refresh of the shared space-manage view model is requested right after
            // RunCommand returns.
            ViewCommandExecutor.RunCommand(tempViewModel.OprateAppointmentCommand);

            ChineseFoodSpaceManageViewModel.Current.RefreshItemsDisplay();

        }
        /// <summary>
        /// Opens the picker seeded with the textbox's current value. It uses
        /// CreateBeforeAndAfterYear(10) for years, all months and hours, five-minute steps, and the
        /// page's window handle as owner. A null result leaves both the textbox and the view model
        /// unchanged.
        /// </summary>
        private void SelectStartDateTimeClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            DateTimePickerTextBox txt = sender as DateTimePickerTextBox;
            DateTime? newDateTime = SelectDateTimeService.SelectDayTime(txt.DateTime, DateTimeRange.Year.CreateBeforeAndAfterYear(10), DateTimeRange.Month.All, null,
                                                              DateTimeRange.Hour.All, DateTimeRange.Minute.All_Interval5Minutes, this.CurrentPage.GetWindowHandle(), "Theme.DateTimePickerWindow.SelectDayTimeStyle1");
            if (newDateTime != null)
            {
                txt.DateTime = newDateTime;
                this.tempViewModel.ReloadData(newDateTime.Value);
            }
        }

        #endregion

        /// <summary>
        /// Finds the nearest parent Panel, takes its first StackPanel child and binds that child's
        /// Visibility one-way to HasEllipsisItem through True2VisibleConverter. Nothing is bound if
        /// the sender is not a StackPanelEx, no parent Panel is found, or no StackPanel child
        /// exists.
        /// </summary>
        private void GuidersStackPanelExLoadedHandler(object sender, System.Windows.RoutedEventArgs e)
        {
            var stackPanel = sender as StackPanelEx;
            if (stackPanel != null)
            {
                var panel = stackPanel.FindParent<Panel>();
                var groupStackPanel = panel?.Children.OfType<StackPanel>().FirstOrDefault();
                if (groupStackPanel != null)
                {
                    groupStackPanel.SetBinding(UIElement.VisibilityProperty, new System.Windows.Data.Binding
                    {
                        Path = new PropertyPath(StackPanelEx.HasEllipsisItemProperty),
                        Converter = new True2VisibleConverter(),
                        Mode = BindingMode.OneWay,
                        Source = stackPanel
                    });
                }
            }
        }
    }
}
