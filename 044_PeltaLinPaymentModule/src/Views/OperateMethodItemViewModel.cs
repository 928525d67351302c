namespace PeltaLin.PaymentModule.Views
{
    using System;

    using Core;

    /// <summary>
    /// The operate methods item view model.
    /// </summary>
    public class OperateMethodItemViewModel : Bindable
    {
        private bool _isSelected;

        /// <summary>
        /// Initializes a new instance of the <see cref="OperateMethodItemViewModel"/> class.
        /// </summary>
        /// <param name="operateMethod">
        /// The operate method object.
        /// </param>
        public OperateMethodItemViewModel(object operateMethod)
        {
            // A null option is rejected here, so OperateMethod is never null for callers.
            if (operateMethod == null)
            {
                throw new ArgumentNullException();
            }

            this.OperateMethod = operateMethod;
        }

        /// <summary>
        /// Gets the operate method object.
        /// </summary>
        public object OperateMethod { get; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is selected.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return this._isSelected;
            }

            set
            {
                // The field is stored before the callbacks run, so a handler reading IsSelected
                // sees the new value.
                this._isSelected = value;
                // A callback fires on every set, even when the value is unchanged, so setting true
                // twice invokes OnSelected twice.
                if (this._isSelected)
                {
                    this.OnSelected?.Invoke(this);
                }
                else
                {
                    this.OnUnselected?.Invoke(this);
                }

                // Change notification is raised only after the selection callbacks have returned.
                this.RaiseNotifyPropertyChanged(nameof(this.IsSelected));
            }
        }

        /// <summary>
        /// Gets or sets an action that is triggered when the operate method becomes selected.
        /// </summary>
        public Action<OperateMethodItemViewModel> OnSelected { get; set; }

        /// <summary>
        /// Gets or sets an action that is triggered when the operate method becomes unselected.
        /// </summary>
        public Action<OperateMethodItemViewModel> OnUnselected { get; set; }
    }
}
