/*
 * When the trigger fires, calls a parameterless instance method on TargetObject, found by name
 * through reflection, and ignores its return value. If the target is missing, the method name is
 * blank, or the runtime type has no method of that name, it writes a warning through
 * Logger.WarnAsync and skips the call.
 */
using System.Reflection;
using System.Windows;
using System.Windows.Interactivity;

namespace PeltaLin.UIKit.Actions
{
    public class InvokeMethodAction : TriggerAction<DependencyObject>
    {
        public object TargetObject
        {
            get { return GetValue(TargetObjectProperty); }
            set { SetValue(TargetObjectProperty, value); }
        }

        public string MethodName
        {
            get { return (string)GetValue(MethodNameProperty); }
            set { SetValue(MethodNameProperty, value); }
        }

        public static readonly DependencyProperty TargetObjectProperty = DependencyProperty.Register("TargetObject", typeof(object), typeof(InvokeMethodAction), new PropertyMetadata(null));
        public static readonly DependencyProperty MethodNameProperty = DependencyProperty.Register("MethodName", typeof(string), typeof(InvokeMethodAction), new PropertyMetadata(null));

        protected override void Invoke(object parameter)
        {
            if(TargetObject == null)
            {                
                Logger.WarnAsync($"{nameof(InvokeMethodAction)}.{nameof(Invoke)}:实例对象不能为空!");
                return;
            }
            if (string.IsNullOrWhiteSpace(MethodName))
            {
                Logger.WarnAsync($"{nameof(InvokeMethodAction)}.{nameof(Invoke)}:方法名不能为空!");
                return;
            }
            if (TargetObject != null && !string.IsNullOrWhiteSpace(MethodName))
            {
                // Both public and non-public instance methods of the runtime type are searched; if
                // the name has several overloads, GetMethod throws AmbiguousMatchException.
                var method = TargetObject.GetType().GetMethod(MethodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
                if (method != null)
                {
                    // Arguments are passed as null, so a method that declares parameters throws a
                    // parameter-count exception here instead of running.
                    method.Invoke(TargetObject, null);
                }
                else
                {
                    Logger.WarnAsync($"{nameof(InvokeMethodAction)}.{nameof(Invoke)}:在{TargetObject.GetType().FullName}中未找到名字为{MethodName}的方法!");
                }
            }
        }
    }
}
