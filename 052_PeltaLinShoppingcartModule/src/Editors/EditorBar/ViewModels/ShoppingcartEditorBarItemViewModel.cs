/*
 * Wraps one IShoppingcartEditorBarItem for binding. The constructor copies the item's id, caption,
 * template key and industry display flag. Caption, IsVisible, IsEnabled and IsDisplay raise change
 * notifications when set. The parent bar view model pushes cart changes in through
 * UpdateShoppingcartInstance and OnShoppingcartItemSelected, each of which forwards to the item
 * and then re-reads its state. Command sends clicks back to the item's OnClick.
 */
using System.Windows;
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit;

namespace PeltaLin.ShoppingcartModule.Editors.EditorBar.ViewModels
{
    /// <summary>
    /// 购物车编辑器栏条目实体
    /// </summary>
    public class ShoppingcartEditorBarItemViewModel : Bindable
    {
        private int _id;
        private IShoppingcartEditorBarItem _editorBarItem;
        private string _dataTemplateKey;
        private string _caption;
        private bool _isVisible;
        private bool _isEnabled;
        private System.Windows.Input.ICommand _command;
        private bool _isDisplay;

        /// <summary>
        /// Parent bar view model; the sort settings page passes null here.
        /// </summary>
        ShoppingcartEditorBarViewModel _editorBarViewModel;

        public ShoppingcartEditorBarItemViewModel(
            IShoppingcartEditorBarItem barItem,
            ShoppingcartEditorBarViewModel editorBarViewModel)
        {
            this._id = barItem.Id;
            this._caption = barItem.Caption;
            this._editorBarItem = barItem;
            this._dataTemplateKey = barItem.DataTemplateKey;
            this._editorBarViewModel = editorBarViewModel;
            // IsDisplay starts from the item's industry check; the sort page then overwrites it
            // from the saved config when one exists.
            _isDisplay = barItem.IndustryDisplay();

            // Created once and bound to the virtual OnClick, so a subclass override changes what
            // every click of this entry does.
            this._command = new ActionCommand(OnClick);
        }

        /// <summary>
        /// 条目Id
        /// </summary>
        public int Id
        {
            get { return this._id; }
        }


        public string DataTemplateKey
        {
            get { return this._dataTemplateKey; }
        }

        /// <summary>
        /// Starts false and stays false until UpdateShoppingcartInstance or a selection refresh
        /// asks the item.
        /// </summary>
        public bool IsVisible
        {
            get { return this._isVisible; }
            set
            {
                this._isVisible = value;
                this.RaiseNotifyPropertyChanged("IsVisible");
            }
        }

        public bool IsEnabled
        {
            get { return this._isEnabled; }
            set
            {
                this._isEnabled = value;
                this.RaiseNotifyPropertyChanged("IsEnabled");
            }
        }
        /// <summary>
        /// 控制此功能是否显示在收银界面上
        /// </summary>
        public bool IsDisplay
        {
            get { return this._isDisplay; }
            set
            {
                this._isDisplay = value;
                this.RaiseNotifyPropertyChanged("IsDisplay");
            }
        }

        public string Caption
        {
            get { return this._caption; }
            set
            {
                this._caption = value;
                this.RaiseNotifyPropertyChanged("Caption");
            }
        }

        public IShoppingcartEditorBarItem EditorBarItem
        {
            get { return this._editorBarItem; }
        }


        public System.Windows.Input.ICommand Command
        {
            get { return this._command; }
        }

        protected internal virtual void OnShoppingcartItemSelected(V_Ticket shoppingcart, V_TicketItem selectedItem)
        {
            // The item hears about the selection first, so the Caption, IsVisible and Enable reads
            // below see its updated state; reversing the order would show stale values.
            this.EditorBarItem.OnShoppingcartItemSelected(shoppingcart, selectedItem);

            // Only this path re-reads Caption, so a caption that depends on the selected line
            // changes on selection or cart change, not on a cart swap.
            this.Caption = this.EditorBarItem.Caption;
            this.IsVisible = this.EditorBarItem.IsVisible();
            this.IsEnabled = this.EditorBarItem.Enable();
        }


        internal void UpdateShoppingcartInstance(IShoppingcart instance)
        {
            // Same order as selection: attach the instance to the item, then recompute. A null
            // instance is passed through unchanged when the bar is hidden.
            this.EditorBarItem.UpdateShoppingcartInstance(instance);

            this.IsVisible = this.EditorBarItem.IsVisible();
            this.IsEnabled = this.EditorBarItem.Enable();
        }

        public virtual void OnClick()
        {
            this.EditorBarItem.OnClick();
        }

        internal Rect GetControlRect()
        {
            return this._editorBarItem.GetDesignRect();
        }
    }
}
