using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PeltaLin.Core;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// Text box that raises PressEnter when Enter is pressed in it, can keep Tab from moving focus
    /// away (SwallowTabKey), and offers ClearCommand (by default it empties the box) for a clear
    /// button in its template.
    /// </summary>
    public class TextBoxEx : TextBox
    {
        public TextBoxEx()
        {
            SetCurrentValue(ClearCommandProperty, new ActionCommand(() => Clear()));
        }

        /// <summary>
        /// Raised when Enter is pressed while the box has focus.
        /// </summary>
        public event EventHandler PressEnter;

        public static readonly DependencyProperty SwallowTabKeyProperty =
            DependencyProperty.Register("SwallowTabKey", typeof(bool), typeof(TextBoxEx), new PropertyMetadata(false));

        /// <summary>
        /// When true, Tab is taken by the box and does not move focus.
        /// </summary>
        public bool SwallowTabKey
        {
            get { return (bool)GetValue(SwallowTabKeyProperty); }
            set { SetValue(SwallowTabKeyProperty, value); }
        }

        public static readonly DependencyProperty HintProperty =
            DependencyProperty.Register("Hint", typeof(string), typeof(TextBoxEx), new PropertyMetadata(string.Empty));

        /// <summary>
        /// Text the template shows while the box is empty.
        /// </summary>
        public string Hint
        {
            get { return (string)GetValue(HintProperty); }
            set { SetValue(HintProperty, value); }
        }

        public static readonly DependencyProperty PrefixContentProperty =
            DependencyProperty.Register("PrefixContent", typeof(object), typeof(TextBoxEx), new PropertyMetadata(null));

        /// <summary>
        /// Content the template shows before the text (e.g. a search icon).
        /// </summary>
        public object PrefixContent
        {
            get { return GetValue(PrefixContentProperty); }
            set { SetValue(PrefixContentProperty, value); }
        }

        public static readonly DependencyProperty ClearCommandProperty =
            DependencyProperty.Register("ClearCommand", typeof(ICommand), typeof(TextBoxEx), new PropertyMetadata(null));

        public ICommand ClearCommand
        {
            get { return (ICommand)GetValue(ClearCommandProperty); }
            set { SetValue(ClearCommandProperty, value); }
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);
            if (e.Key == Key.Tab && SwallowTabKey)
            {
                e.Handled = true;
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Key == Key.Enter && !AcceptsReturn)
            {
                OnPressEnter();
            }
        }

        protected virtual void OnPressEnter()
        {
            PressEnter?.Invoke(this, EventArgs.Empty);
        }
    }
}
