/*
 * Lets any ICommand drive a WPF command source through the routed command system. Setting the
 * attached Command on an element that is both a UIElement and an ICommandSource finds or adds a
 * UICommandBinding in its CommandBindings and, on first creation, points the element's own Command
 * property at that binding's UICommand. Invoking the element then raises that routed command,
 * whose CanExecute and Executed handlers forward to HandleCommand, the ICommand that was set. The
 * target command receives a UICommandExecuteParameter carrying Source, OriginalSource and the
 * element's CommandParameter, not the raw parameter.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using System.Windows.Shell;
using System.Windows.Controls;

namespace PeltaLin.UIKit.Controls
{
    public class ControlBinding
    {
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.RegisterAttached("Command", typeof(ICommand), typeof(ControlBinding), new FrameworkPropertyMetadata(null, OnCommandChanged));

        public static ICommand GetCommand(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(CommandProperty);
        }

        public static void SetCommand(DependencyObject obj, ICommand value)
        {
            obj.SetValue(CommandProperty, value);
        }


        private static void OnCommandChanged(
            DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            var uiElement = d as UIElement;
            // Both casts matter: only an element that is an ICommandSource and also a UIElement
            // gets a binding; anything else is left untouched.
            var commandSource = d as ICommandSource;
            if (commandSource == null)
                return;

            if (uiElement != null)
            {

                UICommandBinding uiCommandBinding = null;
                // The first UICommandBinding already on the element is reused, so setting the
                // property again only swaps HandleCommand.
                foreach (var widt in uiElement.CommandBindings)
                {
                    if (widt is UICommandBinding)
                    {
                        uiCommandBinding = widt as UICommandBinding;
                        break;
                    }
                }
                if (uiCommandBinding == null)
                {

                    uiCommandBinding = new UICommandBinding();
                    uiElement.CommandBindings.Add(uiCommandBinding);

                    // Only on creation: the element's own Command becomes the binding's UICommand
                    // so that invoking it reaches this binding's handlers.
                    SetCommand(d, uiCommandBinding);
                }
                uiCommandBinding.HandleCommand = (e.NewValue as ICommand);
            }
        }

        private static void SetCommand(
            DependencyObject d,
            UICommandBinding uiCommandBinding)
        {
            if (d is ButtonBase)
                d.SetValue(ButtonBase.CommandProperty, uiCommandBinding.Command);
            else if (d is Hyperlink)
                d.SetValue(Hyperlink.CommandProperty, uiCommandBinding.Command);
            else if (d is MenuItem)
                d.SetValue(MenuItem.CommandProperty, uiCommandBinding.Command);
            else if (d is ThumbButtonInfo)
                d.SetValue(ThumbButtonInfo.CommandProperty, uiCommandBinding.Command);
            else if (d is InputBinding)
                d.SetValue(InputBinding.CommandProperty, uiCommandBinding.Command);
        }

    }


    /// <summary>
    /// Each binding constructs its own UICommand instance, so the command an element raises matches
    /// only the binding created for that element.
    /// </summary>
    public class UICommandBinding : CommandBinding
    {
        public UICommandBinding()
            : base(new UICommand())
        {
            this.CanExecute += UICommandBinding_CanExecute;
            this.Executed += UICommandBinding_Executed;
        }

        private void UICommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Setting the attached Command to null lands here, and reporting false lets command
            // sources such as buttons disable themselves.
            if (this.HandleCommand == null)
            {
                e.CanExecute = false;
                return;
            }
            else
                e.CanExecute = this.HandleCommand.CanExecute(new
                    UICommandExecuteParameter()
                    {
                        Source = e.Source,
                        OriginalSource = e.OriginalSource,
                        Parameter = e.Parameter
                    });
        }

        private void UICommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // With no HandleCommand the execution is dropped silently.
            if (this.HandleCommand == null)
                return;
            else
                this.HandleCommand.Execute(new
                    UICommandExecuteParameter()
                    {
                        Parameter = e.Parameter,
                        Source = e.Source,
                        OriginalSource = e.OriginalSource
                    });
        }

        public ICommand HandleCommand { get; set; }
    }

    public class UICommandExecuteParameter
    {
        public object Parameter { get; set; }
        public object Source { get; set; }
        public object OriginalSource { get; set; }
    }

    public class UICommand : RoutedCommand
    {
        public UICommand()
            : base()
        {
        }
    }
}
