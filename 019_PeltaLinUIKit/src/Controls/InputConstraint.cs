/*
 * Abstract base for rules that check typed text and try to complete it: derived classes implement
 * the two Core methods, and callers go through the public wrappers. TryIntelligentGenerate checks
 * validity first and throws InvalidOperationException on invalid text, so the generation core only
 * receives text that its own validity check accepted. On a failed generation the caller's result
 * keeps its earlier value. The IME, input-scope and default-value members are virtual with fixed
 * defaults, while MaxLength is a settable value backed by a field.
 */
using System;
using System.Windows.Input;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// 表示输入约束
    /// </summary>
    public abstract class InputConstraint
    {
        /// <summary>
        /// 当在派生类中实现时，尝试生成智能值
        /// </summary>
        /// <param name="text">输入的文本</param>
        /// <param name="result">生成结果</param>
        /// <returns></returns>
        protected abstract bool TryIntelligentGenerateCore(string text, out string result);


        /// <summary>
        /// 当在派生类中实现时，确定输入文本是否可用
        /// </summary>
        /// <param name="text">输入文本</param>
        /// <returns></returns>
        protected abstract bool IsInputTextValidCore(string text);

        /// <summary>
        /// 确定输入法编辑器(IME)在控件中是否可用。
        /// </summary>
        public virtual bool IsInputMethodEnabled
        {
            get
            {
                // The IME is off by default; a derived class can override this to turn it on.
                return false;
            }
        }

        /// <summary>
        /// 获取或设置所应用到输入内容的输入法编辑器(IME)编辑器(Editor)的初始状态。
        /// </summary>
        public virtual InputMethodState InputMethodState
        {
            get
            {
                return InputMethodState.Off;
            }
        }

        /// <summary>
        /// 获取或设置一个特定于输入的项的有序集合，这些项用于将键盘状态转换为对该集合中的第一个项的索引。
        /// </summary>
        public virtual InputScope InputScope
        {
            get
            {
                // Each read builds a new InputScope through InputScopes.Default.
                return InputScopes.Default;
            }
        }
        /// <summary>
        /// 获取或设置可输入的最大字符数
        /// </summary>
        /// <exception cref="ArgumentException">
        /// value小于0
        /// </exception>
        public int MaxLength
        {
            get
            {
                return _maxLength;
            }
            set
            {
                // Zero is accepted and only negative values throw; the exception carries no
                // parameter name or message.
                if (value < 0)
                {
                    throw new ArgumentException();
                }
                _maxLength = value;
            }
        }
        /// <summary>
        /// Starts at 0.
        /// </summary>
        private int _maxLength = 0;

        /// <summary>
        /// 确定输入文本是否可用
        /// </summary>
        /// <param name="text">输入文本</param>
        /// <returns></returns>
        public bool IsInputTextValid(string text)
        {
            return IsInputTextValidCore(text);
        }
        /// <summary>
        /// 尝试生成智能值。
        /// </summary>
        /// <param name="text">输入的文本</param>
        /// <param name="result">生成结果</param>
        /// <returns>是否成功生成</returns>
        /// <exception cref="InvalidOperationException">
        /// 输入的文本不可用
        /// </exception>
        public bool TryIntelligentGenerate(string text, ref string result)
        {
            // The check runs before generation, so TryIntelligentGenerateCore never sees text that
            // IsInputTextValidCore rejects.
            if (!IsInputTextValid(text))
            {
                throw new InvalidOperationException();
            }
            // Pre-set only to satisfy definite assignment; the out call below overwrites it.
            string generated = string.Empty;
            bool success = TryIntelligentGenerateCore(text, out generated);
            if (success)
            {
                // Copied only on success, which is why result is ref rather than out: a failed
                // attempt leaves the caller's value as it was.
                result = generated;
            }
            return success;
        }

        /// <summary>
        /// 获取默认值
        /// </summary>
        /// <returns></returns>
        public virtual string GetDefaultValue()
        {
            // An empty string unless a derived class overrides it.
            return string.Empty;
        }
    }
}
