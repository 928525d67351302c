/*
 * Edits a list of serial numbers in a dialog. The constructor turns the given strings into item
 * view models numbered from 1, and AddCommand appends the typed input after rejecting an exact
 * duplicate. Each item holds its parent, so its own DeleteSerialNumberCommand can remove it from
 * the shared collection and renumber what remains. ConfirmCommand sends every serial number to
 * IProductServices.QueryProductSnVOs. It closes the page with OK only when no conflicts come back;
 * otherwise it lists each conflicting number with its product name and leaves the dialog open.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using PeltaLin.Core;
using PosTouch.Views;
using PeltaLin;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Domain.Objects;

namespace PosTouch.ViewModels.AddInventory
{
    public class EditorSerialNumberViewModel : BaseWinFormViewModel<EditorSerialNumberViewModel>
    {
        /// <summary>
        /// The single collection shared with every item; ConfirmCommand reads this field directly,
        /// and deleting an item changes it through the parent reference.
        /// </summary>
        private ObservableCollection<SerialNumberItemViewModel> serialNumberList;
        private string inputSn;

        #region 构造函数
        /// <summary>
        /// Seeds the list in input order without checking for duplicates, unlike AddCommand. Index
        /// is read before each Add, so three strings get 1, 2 and 3.
        /// </summary>
        public EditorSerialNumberViewModel(List<string> snList)
        {
            SerialNumberList = new ObservableCollection<SerialNumberItemViewModel>();
            foreach (var sn in snList)
            {
                SerialNumberItemViewModel snVM = new SerialNumberItemViewModel(this)
                {
                    Index = SerialNumberList.Count + 1,
                    Sn = sn
                };
                SerialNumberList.Add(snVM);
            }
        }
        #endregion

        #region 属性
        /// <summary>
        /// 获取或设置序列号集合
        /// </summary>
        public ObservableCollection<SerialNumberItemViewModel> SerialNumberList
        {
            get
            {
                return serialNumberList;
            }

            set
            {
                serialNumberList = value;
                // Only replacing the whole collection raises this notification; adding and
                // removing items notify through ObservableCollection's own events.
                NotifyPropertyChanged(o => o.SerialNumberList);
            }
        }

        /// <summary>
        /// 获取或设置输入的序列号
        /// </summary>
        public string InputSn
        {
            get
            {
                return inputSn;
            }

            set
            {
                inputSn = value;
                NotifyPropertyChanged(o => o.InputSn);
                // IsShowCleanText is derived from InputSn and has no setter, so it must be
                // re-announced here or the clear button's visibility would not follow the text.
                NotifyPropertyChanged(o => o.IsShowCleanText);
            }
        }

        /// <summary>
        /// 获取是否显示小叉
        /// </summary>
        public bool IsShowCleanText
        {
            get
            {
                return !string.IsNullOrEmpty(InputSn);
            }
        }
        #endregion

        #region 绑定命令
        /// <summary>
        /// 获取清空命令
        /// </summary>
        public IViewCommand ClearTextCommand
        {
            get
            {
                // Each read of the property builds a new command instance; the action only resets
                // InputSn, which also hides the clear button.
                return new ActionCommand(obj =>
                {
                    InputSn = string.Empty;
                });
            }
        }
        /// <summary>
        /// 获取关闭命令
        /// </summary>
        public IViewCommand ClosedCommand
        {
            get
            {
                ActionCommand cancelCommand = new ActionCommand(obj =>
                {
                    CurrentPage.PageDialogResult = DialogResult.Cancel;
                    ViewLocator.Back();

                });
                return cancelCommand;
            }

        }

        /// <summary>
        /// 获取确定命令
        /// </summary>
        public IViewCommand ConfirmCommand
        {
            get
            {
                ActionCommand confirmCommand = new ActionCommand(obj =>
                {
                    IProductServices productServices = ObjectsContainer.GetObject<IProductServices>();
                    // Every current serial number is sent in list order. An empty list is still
                    // sent.
                    List<ProductSnErrorInfo> result = productServices.QueryProductSnVOs(serialNumberList.Select(T => T.Sn).ToList());
                    // A null or empty result both count as no conflicts and fall through to
                    // closing with OK.
                    if (result != null && result.Count > 0)
                    {
                        StringBuilder sb = new StringBuilder();
                        sb.Append("添加序列号失败，失败信息如下：".Localize());
                        // Each conflict becomes its own line: the serial number followed by the
                        // name of the product already using it.
                        foreach (var item in result)
                        {
                            sb.AppendLine();
                            sb.Append(item.sn);
                            sb.Append(":已被商品".Localize());
                            sb.Append(item.productName);
                            sb.Append("线上使用".Localize());
                        }
                        AppMessageBox.Show(sb.ToString(),FormStartPosition.CenterScreen,null);
                        // Returning keeps the dialog open, so the user can delete the conflicting
                        // entries and confirm again.
                        return;
                    }
                    else
                    {
                        CurrentPage.PageDialogResult = DialogResult.OK;
                        ViewLocator.Back();
                    }
                });
                return confirmCommand;
            }

        }

        /// <summary>
        /// 获取添加序列号命令
        /// </summary>
        public IViewCommand AddCommand
        {
            get
            {
                ActionCommand addCommand = new ActionCommand(obj =>
                {
                    // Null or empty input is ignored silently. Whitespace is not trimmed, so " A"
                    // and "A" count as different numbers.
                    if (!string.IsNullOrEmpty(this.InputSn))
                    {
                        foreach (var item in SerialNumberList)
                        {
                            // Equals is an exact, case-sensitive match, so "abc" is accepted when
                            // "ABC" is already listed.
                            if (item.Sn.Equals(this.InputSn))
                            {
                                AppMessageBox.Show("已存在相同序列号，请重新输入！".Localize(), FormStartPosition.CenterScreen, null);
                                return;
                            }
                        }
                        SerialNumberItemViewModel snVM = new SerialNumberItemViewModel(this)
                        {
                            Index = SerialNumberList.Count + 1,
                            Sn = this.InputSn
                        };
                        SerialNumberList.Add(snVM);
                        // Clearing the input through the property also hides the clear button and
                        // readies the box for the next scan or entry.
                        this.InputSn = string.Empty;
                    }
                });
                return addCommand;
            }

        }

        #endregion
    }

    /// <summary>
    /// One row of the list. It keeps the parent view model so its delete command can edit the
    /// parent's collection.
    /// </summary>
    public class SerialNumberItemViewModel : BaseWinFormViewModel<SerialNumberItemViewModel>
    {
        private EditorSerialNumberViewModel viewModel;
        private int index;
        private string sn;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="vm">父vm</param>
        public SerialNumberItemViewModel(EditorSerialNumberViewModel vm)
        {
            this.viewModel = vm;
        }

        #region 属性
        /// <summary>
        /// 获取或设置下标
        /// </summary>
        public int Index
        {
            get
            {
                return index;
            }

            set
            {
                index = value;
                NotifyPropertyChanged(o => o.Index);
            }
        }

        /// <summary>
        /// 获取或设置序列号
        /// </summary>
        public string Sn
        {
            get
            {
                return sn;
            }

            set
            {
                sn = value;
                NotifyPropertyChanged(o => o.Sn);
            }
        }
        #endregion

        #region 绑定命令
        /// <summary>
        /// 获取删除序列号命令
        /// </summary>
        public IViewCommand DeleteSerialNumberCommand
        {
            get
            {
                ActionCommand deleteSerialNumberCommand = new ActionCommand(obj =>
                {
                    // Removes this row from the parent's collection, which drops it from the bound
                    // list.
                    viewModel.SerialNumberList.Remove(this);
                    // Renumbers every remaining row from 1 so positions stay contiguous. For
                    // example, deleting row 2 of three leaves rows numbered 1 and 2. The loop's
                    // local index hides the field of the same name. Assigning through Index makes
                    // each row raise its own change notification.
                    for (int index = 0; index < viewModel.SerialNumberList.Count; index++)
                    {
                        viewModel.SerialNumberList[index].Index = index + 1;
                    }
                });
                return deleteSerialNumberCommand;
            }
        }
        #endregion
    }
}
