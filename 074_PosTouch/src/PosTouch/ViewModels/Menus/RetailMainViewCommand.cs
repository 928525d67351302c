/*
 * Wraps two commands and passes Execute on to the new one when
 * PosClientContext.IsUseRetailMarketStoreMode is on, and to the old one otherwise. The flag is
 * read on every call, so a change of mode takes effect at the next Execute.
 */
using PeltaLin.Core;
using PosTouch.Views;
using System;
using PeltaLin.Domain.Objects;

namespace PosTouch.ViewModels.Menus
{
    public class RetailMainViewCommand : IViewCommand
    {
        private readonly IViewCommand oldMainViewCommand;
        private readonly IViewCommand newMainViewCommand;

        public RetailMainViewCommand(IViewCommand oldMainViewCommand, IViewCommand newMainViewCommand)
        {
            this.oldMainViewCommand = oldMainViewCommand;
            this.newMainViewCommand = newMainViewCommand;
        }
        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// Returns true regardless of mode; neither inner command's CanExecute is consulted.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            if (PosClientContext.IsUseRetailMarketStoreMode)
            {
                this.newMainViewCommand.Execute(parameter);
            }
            else
            {
                this.oldMainViewCommand.Execute(parameter);
            }
        }
    }
}
