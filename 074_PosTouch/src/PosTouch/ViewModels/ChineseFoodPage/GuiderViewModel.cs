/*
 * Wraps one SaleGuider for binding: it exposes the guider's uid, a selection flag that raises
 * change notification, and a command that passes that uid to a callback given to the constructor.
 * The owner decides what selecting means. This class only reports the uid through
 * SelectGuiderAction and never sets IsSelected itself.
 */
using System;
using PeltaLin.Domain.Objects;
using PeltaLin.Core;
using PosTouch.Views;

namespace PosTouch.ViewModels.ChineseFoodPage
{
    /// <summary>
    /// 导购员viewmodel
    /// </summary>
    public class GuiderViewModel : BaseWinFormViewModel<GuiderViewModel>
    {
        private bool isSelected;

        public GuiderViewModel(SaleGuider guider, Action<long> action)
        {
            this.Guider = guider;
            this.SelectGuiderAction = action;
        }

        /// <summary>
        /// 是否被选中
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return isSelected;
            }
            set
            {
                isSelected = value;
                this.NotifyPropertyChanged(o => o.IsSelected);
            }
        }

        /// <summary>
        /// 导购员uid
        /// </summary>
        public long GuiderUid
        {
            get
            {
                // Falls back to 0 when Guider is null, so a binding still gets a value.
                return this.Guider?.GuiderUid ?? 0;
            }
        }

        /// <summary>
        /// 选择导购员的回调
        /// </summary>
        public Action<long> SelectGuiderAction { get; set; }

        /// <summary>
        /// 导购员对象
        /// </summary>
        public PeltaLin.Domain.Objects.SaleGuider Guider { get; set; }

        /// <summary>
        /// 选择导购员command
        /// </summary>
        public IViewCommand SelectGuiderCommand
        {
            get
            {
                // A new command is built on each get. Running it passes the guider's uid to the
                // callback, and does nothing if no callback is set.
                return new ActionCommand(obj =>
                {
                    this.SelectGuiderAction?.Invoke(this.Guider.GuiderUid);
                });
            }
        }

        public IViewCommand RefundCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                });
            }
        }
    }
}
