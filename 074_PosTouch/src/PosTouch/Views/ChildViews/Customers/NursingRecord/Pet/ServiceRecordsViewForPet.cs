/*
 * Shows a pet's nursing service records as a paged list. The constructor builds the layout,
 * reapplies fonts and texts through Localize, and listens to flpContent's Layout to work out how
 * many rows fit. ViewBinding attaches a NursingRecordListViewModel: it fills flpContent with
 * NursingRecordsItemView items from Items, wires the buttons and the control's Load to the view
 * model's commands, and ties button Enabled states and the header label to its properties. The row
 * count reaches the view model through EnableShowRowCount.
 */
using PeltaLin;
using FenreLor.Controls;
using PosTouch.ViewModels.Customers;
using System.ComponentModel;
using System.Windows.Forms;

namespace PosTouch.Views.ChildViews.Customers.NursingRecord.Pet
{
    /// <summary>
    /// 宠物护理服务记录列表View
    /// </summary> 
    public partial class ServiceRecordsViewForPet : MetroUserControl, IWinFormView
    {
        /// <summary>
        /// Backing value for EnableShowRowCount; it stays 0 until flpContent first raises Layout.
        /// </summary>
        private int enableShowRowCount;

        /// <summary>
        /// Null until ViewBinding receives a NursingRecordListViewModel; the row count is forwarded
        /// only while this is set.
        /// </summary>
        private NursingRecordListViewModel tempViewModel = null;

        public ServiceRecordsViewForPet()
        {
            InitializeComponent();
            UpdateLocalize();
            flpContent.Layout += FlpContent_Layout;
        }

        /// <summary>
        /// Each designer default string, including the font family name, goes through Localize;
        /// sizes, style and charset stay as in InitializeComponent.
        /// </summary>
        private void UpdateLocalize()
        {
            this.labSellProduct.Font = new System.Drawing.Font("微软雅黑".Localize(), 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, 134);
            this.labSellProduct.Text = "消费项目".Localize();
            this.labNursingName.Font = new System.Drawing.Font("微软雅黑".Localize(), 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, 134);
            this.labNursingName.Text = "护理记录".Localize();
            this.btnCreate.Font = new System.Drawing.Font("微软雅黑".Localize(), 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, 134);
            this.btnCreate.Text = "新增记录".Localize();
            this.btnNextPage.Font = new System.Drawing.Font("微软雅黑".Localize(), 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, 134);
            this.btnNextPage.Text = "下一页".Localize();
            this.btnPreviousPage.Font = new System.Drawing.Font("微软雅黑".Localize(), 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, 134);
            this.btnPreviousPage.Text = "上一页".Localize();
        }

        private void FlpContent_Layout(object sender, LayoutEventArgs e)
        {
            // Integer division counts whole 60-pixel rows, then keeps one fewer: the designer
            // height of 540 gives 540 / 60 - 1 = 8. A height under 60 gives -1.
            EnableShowRowCount = flpContent.Height / 60 - 1;
        }

        /// <summary>
        /// 获取或设置ListView可显示的行数
        /// </summary>
        [Bindable(true, BindingDirection.TwoWay)]
        public int EnableShowRowCount
        {
            get
            {
                return enableShowRowCount;
            }
            set
            {
                // A count set before binding is only stored; ViewBinding does not push it, so the
                // view model receives it only when this setter runs again, such as on the next
                // Layout.
                enableShowRowCount = value;
                if (tempViewModel != null)
                {
                    tempViewModel.EnableShowRows = value;
                }
            }
        }

        /// <summary>
        /// 视图定位器
        /// </summary>
        public IViewLocator ViewLocator { get; set; }

        /// <summary>
        /// 当前所在的窗体
        /// </summary>
        public IWinFormPage CurrentPage { get; set; }

        /// <summary>
        /// 数据绑定
        /// </summary>
        /// <param name="viewModel">viewModel</param>
        public void ViewBinding(object viewModel)
        {
            // A null view model, or one of any other type, leaves the control unbound.
            if (viewModel == null)
            {
                return;
            }
            if (viewModel is NursingRecordListViewModel)
            {
                tempViewModel = viewModel as NursingRecordListViewModel;

                this.CreateItemsBinding<NursingRecordsItemView, NursingRecordListViewModel, NursingRecordListItemViewModel>(flpContent, tempViewModel, o => o.Items, true);
                this.CreateEventBinding(btnPreviousPage, ControlEventSource.Click, tempViewModel.PreviousPageCommand);
                this.CreateEventBinding(btnNextPage, ControlEventSource.Click, tempViewModel.NextPageCommand);
                this.CreateEventBinding(btnCreate, ControlEventSource.Click, tempViewModel.CreateCommand);
                // The load command is bound to this control's own Load event, so it runs when the
                // control loads.
                this.CreateEventBinding(this, ControlEventSource.Load, tempViewModel.LoadServiceCommand);
                // Paging buttons enable or disable themselves from the view model's IsNotFirstPage
                // and HasNextPage properties.
                this.CreateBinding(btnPreviousPage, "Enabled", tempViewModel, tempViewModel.GetPropertyName(o => o.IsNotFirstPage));
                this.CreateBinding(btnNextPage, "Enabled", tempViewModel, tempViewModel.GetPropertyName(o => o.HasNextPage));
                this.CreateBinding(labNursingName, "Text", tempViewModel, tempViewModel.GetPropertyName(o => o.NursingRecordName));
            }
        }
    }
}
