/*
 * Backs the remark dialog: Remark holds the text the user enters, and each command sets the dialog
 * result of the attached view (false to cancel, true to submit) and closes it. When no view is
 * attached, the commands do nothing.
 */
using System.Windows;
using PeltaLin.Core;
using PeltaLin.ExtDeviceModule.Views;

namespace PeltaLin.ExtDeviceModule
{
    public class RemarkViewModel : Bindable
    {
        public RemarkView View;

        public string Remark { get; set; }

        public IViewCommand CloseCommand
        {
            get
            {
                // Each read of the property builds a new command object.
                return new ActionCommand(obj =>
                {
                    if (this.View != null)
                    {
                        this.View.DialogResult = false;
                        this.View.Close();
                    }
                });
            }
        }
        public IViewCommand SubmitCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    if (this.View != null)
                    {
                        this.View.DialogResult = true;
                        this.View.Close();
                    }
                });
            }
        }
    }
}
