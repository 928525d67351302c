/*
 * Base for one selectable payment or refund entry in a list: it holds the bound source object and
 * the IsSelected state, and exposes the subclass's Select through SelectCommand.
 */
using System.Windows.Input;
using PeltaLin.Core;

namespace PeltaLin.PaymentModule.Views
{
    //可操作的支付方式／退款方式数据源
    public abstract class OperateMethodData : Bindable
    {
        private object _dataSource;
        public object DataSource
        {
            get
            {
                return _dataSource;
            }
            protected set
            {
                _dataSource = value;
                RaiseNotifyPropertyChanged(nameof(DataSource));
            }
        }

        public abstract bool IsSelected { get; }

        public ICommand SelectCommand { get; private set; }

        /// <summary>
        /// The internal constructor keeps subclasses inside this assembly.
        /// </summary>
        internal OperateMethodData(object dataSource)
        {
            DataSource = dataSource;
            SelectCommand = new ActionCommand(Select);
        }
        
        protected abstract void Select();
    }
}
