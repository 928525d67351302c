/*
 * Wraps two view commands. On each Execute, it runs the WPF command when
 * PosClientContext.IsUseFreshMarketStoreMode is set and the original command otherwise, passing
 * null instead of the given parameter.
 */
using PeltaLin.Core;
using PosTouch.Views;
using System;
using PeltaLin.Domain.Objects;

namespace PosTouch.ViewModels.Menus
{
    public class Command : IViewCommand
    {
        //来自菜单注入模块,某个模块菜单中带有命令占位符时
        private IViewCommand Command_Ori;
        //来自WPF交互模块
        private IViewCommand Command_Wpf;
        public Command(IViewCommand originalCommand, IViewCommand wpfCommand)
        {
            Command_Ori = originalCommand;
            Command_Wpf = wpfCommand;
        }
        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// It always reports that it can execute, and CanExecuteChanged is never raised here.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            if (PosClientContext.IsUseFreshMarketStoreMode)
            {
                Command_Wpf.Execute(null);
            }
            else
            {
                Command_Ori.Execute(null);
            }
        }
    }
}
