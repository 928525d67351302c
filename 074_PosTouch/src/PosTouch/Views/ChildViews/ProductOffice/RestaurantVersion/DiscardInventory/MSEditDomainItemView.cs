/*
 * Shows one editable row for a discarded stock item, with its name, stock, price, a quantity box
 * and unit and reason pickers. The layout comes from the designer part. ViewBinding wires all of
 * these to an EditDomainItemViewModel. The Load handler reads tempViewModel.Index, so a model is
 * expected to be bound before the control loads. The quantity is written back when the box is
 * validated, and unit and reason choices are written back as soon as they change. The data
 * triggers fill the pickers or hide them, depending on the model's lists. Pressing Enter in the
 * quantity box commits the typed value and then asks the model to confirm.
 */
using System.Linq;
using System.Windows.Forms;
using PeltaLin;
using FenreLor.Controls;
using PosTouch.ViewModels.ProductOffice.EditDomain;

namespace PosTouch.Views.ChildViews.ProductOffice.RestaurantVersion.DiscardInventory
{
    public partial class MSEditDomainItemView : MetroUserControl, IWinFormView
    {
        #region 父控件逻辑
        public MSEditDomainItemView()
        {
            this.InitializeComponent();
            // Runs after InitializeComponent, so the localized font names and placeholder name
            // text replace the designer's values.
            this.UpdateLocalize();
            this.cmbUnit.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.cmbReason.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.Load += MSEditDomainItemView_Load;
        }
        private void UpdateLocalize()
        {
            //产品名称
            this.lblName.Font = new System.Drawing.Font("微软雅黑".Localize(), 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblName.Text = "规格规格规格规格规格规格规格规格规格规格".Localize();

            //报溢原因
            this.lblReason.Font = new System.Drawing.Font("微软雅黑".Localize(), 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);

            //单位
            this.lblUnit.Font = new System.Drawing.Font("微软雅黑".Localize(), 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);

            //数量
            this.txtQuantity.Font = new System.Drawing.Font("微软雅黑".Localize(), 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);

            //价格
            this.lblBuyPrice.Font = new System.Drawing.Font("微软雅黑".Localize(), 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblStock.Font = new System.Drawing.Font("微软雅黑".Localize(), 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
        }
        private void MSEditDomainItemView_Load(object sender, System.EventArgs e)
        {
            // Only the row whose Index is 0 takes focus, so in a list the first quantity box is
            // ready for typing; SelectAll lets a typed number replace the shown value.
            if (this.tempViewModel.Index == 0)
            {
                this.txtQuantity.Focus();
                this.txtQuantity.SelectAll();
            }
        }
        #endregion
        public IWinFormPage CurrentPage { get; set; }
        public IViewLocator ViewLocator { get; set; }
        private EditDomainItemViewModel tempViewModel { get; set; }
        public void ViewBinding(object viewModel)
        {
            // A null or a different model type is ignored, and any earlier tempViewModel stays in
            // place.
            if (viewModel == null) return;
            if (viewModel is EditDomainItemViewModel)
            {
                tempViewModel = (EditDomainItemViewModel)viewModel;

                //Item描述
                this.CreateBinding(lblName, "Text", tempViewModel, tempViewModel.GetPropertyName(o => o.Name));
                //Qty On Hand
                this.CreateBinding(lblStock, "Text", tempViewModel, tempViewModel.GetPropertyName(o => o.StockInfo));
                this.CreateBinding(lblBuyPrice, "Text", tempViewModel, tempViewModel.GetPropertyName(o => o.PriceInfo));
                //数量
                this.CreateBinding(txtQuantity, "Text", tempViewModel, tempViewModel.GetPropertyName(o => o.Quantity), false, DataSourceUpdateMode.OnValidation, "", "");
                // Clicking the quantity box runs the model's DiscardInventoryGetWeightCommand.
                this.CreateEventBinding(this, txtQuantity, ControlEventSource.Click, tempViewModel.DiscardInventoryGetWeightCommand);
                //单位
                this.DataTrigger(tempViewModel, tempViewModel.GetPropertyName(o => o.Units), () =>
                {
                    var units = tempViewModel.Units;
                    if ((units != null) && (units.Count > 0))
                    {
                        // With a single unit there is nothing to choose, so the combo is hidden
                        // and the label behind it shows that unit's name.
                        if (units.Count == 1)
                        {
                            cmbUnit.Visible = false;
                            lblUnit.Text = units[0].Name;
                        }
                        else
                        {
                            cmbUnit.DataSource = units;
                            this.cmbUnit.ValueMember = "uid";
                            this.cmbUnit.DisplayMember = "name";
                            // The unit name is applied only when UnitUid matches a listed unit; an
                            // unknown UnitUid leaves the combo's default selection.
                            if (tempViewModel.Units.FirstOrDefault(T => T.UId == tempViewModel.UnitUid) != null)
                            {
                                cmbUnit.Text = tempViewModel.Unit;
                            }
                        }
                    }
                    else
                    {
                        // With no units the combo is hidden and the label shows fixed text in its
                        // place.
                        this.cmbUnit.Visible = false;
                        lblUnit.Text = "无";
                    }
                });
                // SelectedValue is pushed on every change, so picking a unit sets UnitUid at once;
                // the Text binding below carries the unit name.
                this.CreateBinding(cmbUnit, "SelectedValue", tempViewModel, tempViewModel.GetPropertyName(o => o.UnitUid), false, DataSourceUpdateMode.OnPropertyChanged, "", "");
                this.CreateBinding(cmbUnit, "Text", tempViewModel, tempViewModel.GetPropertyName(o => o.Unit));

                //报溢原因
                this.DataTrigger(tempViewModel, tempViewModel.GetPropertyName(o => o.DiscardReasons), () =>
                {
                    var discardReasons = tempViewModel.DiscardReasons;
                    if ((discardReasons != null) && (discardReasons.Count > 0))
                    {
                        cmbReason.DataSource = discardReasons;
                        this.cmbReason.ValueMember = "uid";
                        this.cmbReason.DisplayMember = "detail";
                        // Preselects the reason whose Uid equals DiscardReasonUid; if none
                        // matches, the combo keeps its default item.
                        var entity = discardReasons.FirstOrDefault(T => T.Uid == tempViewModel.DiscardReasonUid);
                        if (entity != null)
                        {
                            cmbReason.Text = entity.Detail;
                        }
                    }
                    else
                    {
                        // An empty or null reason list hides the combo, as with units.
                        this.cmbReason.Visible = false;
                        lblReason.Text = "无";
                    }
                });

                //报溢原因ID
                this.CreateBinding(cmbReason, "SelectedValue", tempViewModel, tempViewModel.GetPropertyName(o => o.DiscardReasonUid), false, DataSourceUpdateMode.OnPropertyChanged, "", "");
                //报溢原因描述
                this.CreateBinding(cmbReason, "Text", tempViewModel, tempViewModel.GetPropertyName(o => o.DiscardReason));

                // The name label is only 137 pixels wide, so the tooltip shows the full name
                // whenever Name changes.
                this.DataTrigger(tempViewModel, tempViewModel.GetPropertyName(o => o.Name), () =>
                {
                    ttName.SetToolTip(lblName, tempViewModel.Name);
                });

                // Clicking the reason cell outside the combo runs ReasonCommand.
                this.CreateEventBinding(this, this.lblReason, ControlEventSource.Click, tempViewModel.ReasonCommand);
            }
        }

        private void txtQuantity_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                //先获取焦点，离开数量输入框
                this.lblName.Focus();
                this.tempViewModel?.ConfirmAction();
                // Marks Enter as handled once it has been used to confirm the row.
                e.Handled = true;
            }
        }
    }
}
