/*
 * Builds WPF InputScope objects that each contain exactly one InputScopeName, for the default,
 * number and password scopes. Every getter builds a new object, so callers never share one
 * instance. GetInputScope is internal, so other code in the assembly can build scopes for other
 * InputScopeNameValue members the same way.
 */
namespace PeltaLin.UIKit.Controls
{
    using System.Windows.Input;

    /// <summary>
    /// 一组常见的输入范围
    /// </summary>
    public static class InputScopes
    {

        /// <summary>
        /// 获取默认输入范围
        /// </summary>
        public static InputScope Default
        {
            get
            {
                return GetInputScope(InputScopeNameValue.Default);
            }
        }

        /// <summary>
        /// 获取数字输入范围
        /// </summary>
        public static InputScope Number
        {
            get
            {
                return GetInputScope(InputScopeNameValue.Number);
            }
        }

        /// <summary>
        /// 获取密码输入范围
        /// </summary>
        public static InputScope Password
        {
            get
            {
                return GetInputScope(InputScopeNameValue.Password);
            }
        }


        /// <summary>
        /// 获取指定输入范围的输入范围
        /// </summary>
        internal static InputScope GetInputScope(InputScopeNameValue inputScopeNameValue)
        {
            // NameValue is set before the name is added, leaving a scope whose Names holds a
            // single entry.
            InputScope inputScope = new InputScope();
            var inputScopeName = new InputScopeName();
            inputScopeName.NameValue = inputScopeNameValue;
            inputScope.Names.Add(inputScopeName);
            return inputScope;
        }
    }
}
