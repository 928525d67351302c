/*
 * A selectable print tag whose commands toggle its selection and invoke an optional print-tag
 * dialog callback; each command is created anew on every read.
 */
using PeltaLin.Core;
using System;

namespace PeltaLin.ProductModule.ViewModels
{
    public class ProductEditorPringTagViewModel : ProductEditorTagViewModel
    {
        public Action ShowDialogPrintTag;

        public long UserPrinterUId { get; set; }

        public IViewCommand SelectedCommand => new ActionCommand(obj =>
        {
            IsSelect = !IsSelect;
        });

        public IViewCommand ShowDialogPrintTagCommand => new ActionCommand(obj =>
        {
            if (ShowDialogPrintTag != null)
            {
                ShowDialogPrintTag();
            }
        });
    }
}
