/*
 * A text box that holds its text to a swappable InputConstraint. Typed characters, spaces and
 * pastes are checked by building the text the edit would produce and refusing the edit when the
 * constraint rejects it. Text that arrives any other way is checked in OnTextChanged and replaced
 * by the constraint's default. The text is backed up when focus arrives; on losing focus, invalid
 * text reverts to that backup and valid text goes through TryIntelligentGenerate. Setting
 * InputConstraint goes through the property callback to ChangeInputConstraint, which also sets the
 * IME, input scope, MaxLength and text.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace PeltaLin.UIKit.Controls {
    public class LimitTextBox : TextBoxEx {
        /// <summary>
        /// 用于保存焦点焦点转移前的文本，便于失去焦点后，恢复正确的数据。
        /// </summary>
        private String _backupTextOnFocus;

        /// <summary>
        /// 用于标识是否是执行内部操作
        /// </summary>
        private Boolean _isInternalModify = false;

        // 当前输入限制控制
        private InputConstraint _inputConstraint = new InputUnconstraint();

        public LimitTextBox() {
            // Sends every paste, whether by keyboard, menu or command, through OnPasting before it
            // can change Text.
            DataObject.AddPastingHandler(this, OnPasting);

            // Assigning through the property rather than the field lets the change callback apply
            // the constraint's settings when the value differs from the metadata default.
            InputConstraint = new InputUnconstraint();
        }

        /// <summary>
        /// 输入限制策略
        /// </summary>
        public InputConstraint InputConstraint {
            get {
                return (InputConstraint)GetValue(InputConstraintProperty);
            }
            set {
                SetValue(InputConstraintProperty, value);
            }
        }

        public static readonly DependencyProperty InputConstraintProperty =
            DependencyProperty.Register("InputConstraint", typeof(InputConstraint), typeof(TextBoxEx),
                new PropertyMetadata(new InputUnconstraint(), InputConstraintPropertyChangedCallback));

        /// <summary>
        /// 输入限制策略实例改变时，更新当前控件的限制属性
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void InputConstraintPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            // The callback is static, so the instance comes from d; a null new value is replaced
            // later by ChangeInputConstraint.
            var t = d as LimitTextBox;
            var newValue = (InputConstraint)e.NewValue;

            t.ChangeInputConstraint(newValue);
        }

        #region override
        protected override void OnGotFocus(RoutedEventArgs e) {
            base.OnGotFocus(e);

            // Taken on each focus gain, so a revert in OnLostFocus returns to the text as it was
            // when this edit began.
            _backupTextOnFocus = Text;
        }

        protected override void OnLostFocus(RoutedEventArgs e) {
            // 尝试直接获取合理的文本
            if (!_inputConstraint.IsInputTextValid(Text)) {
                // SetCurrentValue changes the shown value without replacing a binding or local
                // value on Text.
                SetCurrentValue(TextProperty, _backupTextOnFocus);
            }
            else {
                // If TryIntelligentGenerate leaves the ref argument unassigned, the focus-time
                // backup is what gets written.
                string intelligentResult = _backupTextOnFocus;
                _inputConstraint.TryIntelligentGenerate(Text, ref intelligentResult);
                SetCurrentValue(TextProperty, intelligentResult);
            }

            base.OnLostFocus(e);
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e) {
            base.OnPreviewKeyDown(e);

            // 空白
            if (e.Key == Key.Space) {
                // Handled blocks the space when inserting one at the caret would make the text
                // fail the constraint.
                e.Handled = !_inputConstraint.IsInputTextValid(GetPreviewText(" "));
            }

            if (e.Key == Key.Back) {
            }
        }

        protected override void OnPreviewTextInput(TextCompositionEventArgs e) {
            base.OnPreviewTextInput(e);

            // Each input is judged by the whole resulting text: typing "5" into "12" with the
            // caret at the end tests "125".
            e.Handled = !_inputConstraint.IsInputTextValid(GetPreviewText(e.Text));
        }

        /// <summary>
        /// 当粘贴内容时，判断是否进行操作
        /// </summary>
        protected void OnPasting(object sender, DataObjectPastingEventArgs e) {
            // 执行粘贴操作
            if (e.DataObject.GetDataPresent(DataFormats.Text)) {
                String text = Convert.ToString(e.DataObject.GetData(DataFormats.Text));

                // 获得粘贴后的预览文本
                String previewText = GetPreviewText(text);

                // 如果是外部操作触发的动作
                if (!_isInternalModify) {
                    // 当控件设置了MaxLength == n，且剪贴板文本大于 n 时将会溢出

                    // 考虑在控件指定了MaxLength > 0时，粘贴其中超过 n 个字符而剪切至多余的字符
                    if (MaxLength > 0) {
                        // 立即停止操作
                        e.CancelCommand();

                        // 设置标志以判断是否是内部执行的粘贴
                        _isInternalModify = true;

                        // 设置剪贴板
                        Clipboard.SetData(DataFormats.Text, previewText);

                        // 将剪贴板中的文本粘贴至控件
                        // ApplicationCommands： 包含应用程序级别定义的命令
                        // previewText is the whole text after the paste, so it replaces the box's
                        // text rather than going in at the caret; then the user's text goes back.
                        SelectAll();
                        // Executing Paste re-enters OnPasting with the flag set. Example:
                        // MaxLength 5, text "abc", caret at end, clipboard "12345" gives preview
                        // "abc12", which replaces the text.
                        ApplicationCommands.Paste.Execute(previewText, this);
                        // Puts the user's clipboard text back after the internal paste.
                        Clipboard.SetData(DataFormats.Text, text);

                        // The cancelled outer paste stops here, and the inner paste does the
                        // constraint check.
                        return;
                    }
                }
                else {
                    // Cleared at once so the next user paste takes the truncating path again.
                    _isInternalModify = false;

                    // On the inner pass, the whole text is selected and replaced by an already
                    // truncated string, so the preview should fit MaxLength.
                    if (MaxLength != 0 && previewText.Length > MaxLength) {
                        throw new Exception("内部错误");
                    }
                }

                // Reached by inner pastes and by user pastes when MaxLength is 0, meaning no
                // length limit.
                if (!_inputConstraint.IsInputTextValid(previewText)) {
                    e.CancelCommand();
                }
            }
            else {
                // Pastes that carry no text data are refused.
                e.CancelCommand();
            }
        }

        protected override void OnTextChanged(System.Windows.Controls.TextChangedEventArgs e) {
            // 当外部设置TextProperty属性时，也需要进行单独验证，以确保其符合条件
            base.OnTextChanged(e);

            // Covers text from bindings or code as well; writing the default raises TextChanged
            // again, which then passes.
            if (!_inputConstraint.IsInputTextValid(Text)) {
                // Text为不合理值时，则设置为默认值
                SetCurrentValue(TextProperty, _inputConstraint.GetDefaultValue());
            }
        }
        #endregion

        /// <summary>
        /// 当前控件的子类可能是复合型控件，所以，在使用子控件（ 如：AutoCompleteBox中）
        /// 的LimitTextBox时，会先执行子控件的事件方法，所以，一些逻辑的实现需要在本方
        /// 法中统一初始化。
        /// 【注意】本方法的实现不准备向当前类的外部公开。
        /// </summary>
        /// <param name="constraint"></param>
        protected void ChangeInputConstraint(InputConstraint constraint) {
            // Keeps _inputConstraint non-null, so the handlers call it without checks.
            if (constraint == null) {
                constraint = new InputUnconstraint();
            }

            _inputConstraint = constraint;

            // Update others dependency
            InputMethod.SetIsInputMethodEnabled(this, constraint.IsInputMethodEnabled);
            InputMethod.SetPreferredImeState(this, constraint.InputMethodState);
            InputScope = constraint.InputScope;

            // The constraint also owns the length limit, and any constraint change discards the
            // old content for the constraint's default.
            MaxLength = constraint.MaxLength;
            SetCurrentValue(TextProperty, constraint.GetDefaultValue());

            // 通知子类当前配置已经改变
            OnInputConstraintChanged(constraint);
        }

        /// <summary>
        /// 当InputConstraint属性改变时，调用此方法，以通知子类
        /// </summary>
        protected virtual void OnInputConstraintChanged(InputConstraint constraint) {
        }

        /// <summary>
        /// 根据提供的用户输入获得预览文本，但并不真正改变Text的值
        /// </summary>
        /// <returns>Text将要被更改后得到的Text值</returns>
        private String GetPreviewText(string inputText) {
            // 当文本框内容为选中时，将会删除选中的文本
            String t1 = Text.Remove(SelectionStart, SelectionLength);

            // 将输入的文本插入光标所在位置
            String t2 = t1.Insert(CaretIndex, inputText);

            if (MaxLength > 0) {
                // Trims to MaxLength: text "12345", caret 5, input "678" and MaxLength 6 give
                // "123456".
                t2 = t2.Substring(0, Math.Min(t2.Length, MaxLength));
            }

            return t2;
        }

    }

}
