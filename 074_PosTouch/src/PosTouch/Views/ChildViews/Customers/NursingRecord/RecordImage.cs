/*
 * Empty 530x170 styled panel that implements IWinFormView but has no child controls. Its
 * ViewBinding ignores whatever view model it receives, null included, so nothing on it ever
 * changes after construction.
 */
using System.ComponentModel;
using PeltaLin.Domain.Objects;
using FenreLor.Controls;
using System.Windows.Forms;
using System.Drawing;
using PosTouch.ViewModels.Customers;
using PeltaLin;

namespace PosTouch.Views.ChildViews.Customers.NursingRecord
{
    public class RecordImage : MetroPanel, IWinFormView
    {
        private System.ComponentModel.IContainer components = null;

        public RecordImage()
        {
            InitializeComponent();
        }
        #region IWinFormView implementation

        public IWinFormPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel)
        {
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // RecordImage
            // 
            this.Name = "RecordImage";
            this.Size = new System.Drawing.Size(530, 170);
            this.Style = "WhiteAccentColor";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
