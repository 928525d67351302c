/*
 * Backs a dialog where the user picks items of a ticket and types one remark for them. The
 * constructor builds one AddRemarkItemViewModel per ticket item. AllSelectCommand marks every row.
 * SureCommand closes the page with OK only once a remark and at least one selected row exist, and
 * CloseCommand closes it with Cancel. The caller reads PageDialogResult, Remark and the selected
 * rows after the page returns, because this class never applies the remark to anything.
 */
using PeltaLin;
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;
using PeltaLin.Core;
using PosTouch.Views;
using PosTouch.Views.Pages;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Ink;

namespace PosTouch.ViewModels.ChineseFoodPage
{
    public class AddRemarkViewModel : BaseWinFormViewModel<AddRemarkViewModel>
    {
        public AddRemarkViewModel(V_Ticket ticket)
        {
            // With a null ticket, null items or no items, AddRemarkItems stays null. SureCommand
            // then returns without a message or a result.
            if (ticket != null && ticket.Items != null && ticket.Items.Any())
            {
                AddRemarkItems = new ObservableCollection<AddRemarkItemViewModel>(ticket.Items.Select(T => new AddRemarkItemViewModel(T)));
            }
        }

        private ObservableCollection<AddRemarkItemViewModel> addRemarkItems;

        public ObservableCollection<AddRemarkItemViewModel> AddRemarkItems
        {
            get { return addRemarkItems; }
            set
            {
                addRemarkItems = value;
                this.NotifyPropertyChanged(T => T.AddRemarkItems);
            }
        }

        /// <summary>
        /// 取消
        /// </summary>
        public IViewCommand CloseCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    // The result is set before navigating back so the caller sees Cancel when the
                    // page closes.
                    this.CurrentPage.PageDialogResult = DialogResult.Cancel;
                    ViewLocator.Back(1);
                });
            }
        }

        /// <summary>
        /// 确定
        /// </summary>
        public IViewCommand SureCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    // The checks run in order: rows exist, then remark text, then at least one
                    // selection. Each failed check leaves the page open, and only the last two
                    // show a localized message.
                    if (this.AddRemarkItems == null)
                    {
                        return;
                    }
                    if (string.IsNullOrEmpty(Remark))
                    {
                        AppMessageBox.Show("请输入备注！".Localize());
                        return;
                    }
                    if (!this.AddRemarkItems.Where(T => T.IsSelect).Any())
                    {
                        AppMessageBox.Show("请选择需要追加备注的商品！".Localize());
                        return;
                    }
                    // OK is set only after every check has passed, so a caller that gets OK can
                    // rely on a non-empty Remark and a selected row.
                    this.CurrentPage.PageDialogResult = DialogResult.OK;
                    ViewLocator.Back(1);
                });
            }
        }

        private string remark;

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get { return remark; }
            set
            {
                remark = value;
                this.NotifyPropertyChanged(T => T.Remark);
            }
        }

        /// <summary>
        /// 全选
        /// </summary>
        public IViewCommand AllSelectCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    // Rows are only ever set to selected here, never cleared. Each assignment
                    // raises that row's own IsSelect notification.
                    if (AddRemarkItems != null && AddRemarkItems.Any())
                    {
                        foreach (var item in AddRemarkItems)
                        {
                            item.IsSelect = true;
                        }
                    }
                });
            }
        }
    }
}
