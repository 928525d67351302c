/*
 * Drives one row of the discard-inventory editor, binding stock, price, quantity, unit and
 * discard-reason controls to an EditDomainItemViewModel handed to ViewBinding. Until ViewBinding
 * receives such a model, tempViewModel stays null, so pressing Enter in the quantity box only
 * moves focus. The unit and reason combos are filled by data triggers that rerun whenever the
 * model's lists change. A single or empty list hides a combo and shows text in the label behind
 * it. Clicks on the quantity box and reason label forward to model commands, and Enter confirms
 * the row.
 */
using PeltaLin;
using PeltaLin.Domain.Objects;
using PosTouch.ViewModels.ProductOffice.EditDomain;
using FenreLor;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using FenreLor.Controls;

namespace PosTouch.Views.ChildViews.ProductOffice.RestaurantVersion.DiscardInventory
{
    public partial class EditDomainItemView : MetroUserControl, IWinFormView
    {
        public EditDomainItemView()
        {
            this.InitializeComponent();
            this.UpdateLocalize();
            // The combo fonts are set here with the fixed font name, unlike the labels and text
            // box, which get a localized name in UpdateLocalize.
            cmbUnit.Font = new System.Drawing.Font("微软雅黑", 16F, FontStyle.Regular, GraphicsUnit.Pixel);
            cmbReason.Font = new System.Drawing.Font("微软雅黑", 16F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.Load += new EventHandler(this.EditDomainItemView_Load);
        }

        /// <summary>
        /// Rebuilds each label and text box font from the localized font family name, keeping the
        /// pixel sizes the designer uses (14 for labels, 16 for entry text).
        /// </summary>
        private void UpdateLocalize()
        {
            lblReason.Font = new System.Drawing.Font("微软雅黑".Localize(), 14F, FontStyle.Regular, GraphicsUnit.Pixel);
            lblBuyPrice.Font = new System.Drawing.Font("微软雅黑".Localize(), 14F, FontStyle.Regular, GraphicsUnit.Pixel);
            txtQuantity.Font = new System.Drawing.Font("微软雅黑".Localize(), 16F, FontStyle.Regular, GraphicsUnit.Pixel);
            lblUnit.Font = new System.Drawing.Font("微软雅黑".Localize(), 16F, FontStyle.Regular, GraphicsUnit.Pixel);
            lblStock.Font = new System.Drawing.Font("微软雅黑".Localize(), 14F, FontStyle.Regular, GraphicsUnit.Pixel);
        }
        /// <summary>
        /// Focusing and selecting on load lets the user type a quantity straight away, replacing
        /// the current text.
        /// </summary>
        private void EditDomainItemView_Load(object sender, EventArgs e)
        {
            txtQuantity.Focus();
            txtQuantity.SelectAll();
        }

        public IWinFormPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        EditDomainItemViewModel tempViewModel { get; set; }

        /// <summary>
        /// Anything null or not an EditDomainItemViewModel is ignored, leaving every control
        /// unbound.
        /// </summary>
        public void ViewBinding(object viewModel)
        {
            if (viewModel == null) return;
            if (viewModel is EditDomainItemViewModel)
            {
                tempViewModel = (EditDomainItemViewModel)viewModel;
                // 库存
                this.CreateBinding(lblStock, "Text", tempViewModel, tempViewModel.GetPropertyName(o => o.StockInfo));
                this.CreateBinding(lblBuyPrice, "Text", tempViewModel, tempViewModel.GetPropertyName(o => o.PriceInfo), false, DataSourceUpdateMode.OnPropertyChanged, "", "");
                // 数量
                this.CreateBinding(txtQuantity, "Text", tempViewModel, tempViewModel.GetPropertyName(o => o.Quantity), false, DataSourceUpdateMode.OnValidation, "", "");
                // A click on the quantity box runs the model's weight command rather than only
                // placing the cursor.
                IViewExtentions.CreateEventBinding(this, txtQuantity, ControlEventSource.Click, tempViewModel.DiscardInventoryGetWeightCommand, null);
                // 单位
                this.DataTrigger(tempViewModel, tempViewModel.GetPropertyName(o => o.Units), () =>
                {
                    List<ProductUnit> units = tempViewModel.Units;
                    if (units != null && units.Count > 0)
                    {
                        // With exactly one unit there is nothing to choose, so the combo is hidden
                        // and the label beneath it shows that unit's name.
                        if (units.Count == 1)
                        {
                            this.cmbUnit.Visible = false;
                            this.lblUnit.Text = units[0].Name;
                        }
                        else
                        {
                            this.cmbUnit.DataSource = units;
                            this.cmbUnit.ValueMember = "uid";
                            this.cmbUnit.DisplayMember = "name";
                            // The combo text is set from the model's Unit only when UnitUid
                            // matches one of the listed units; otherwise the combo keeps its
                            // default selection.
                            ProductUnit productUnit = tempViewModel.Units.FirstOrDefault(T => T.UId == tempViewModel.UnitUid);
                            if (productUnit != null)
                            {
                                cmbUnit.Text = tempViewModel.Unit;
                            }
                        }
                    }
                    else
                    {
                        // An empty or null list hides the combo and shows a fixed placeholder in
                        // the label.
                        this.cmbUnit.Visible = false;
                        this.lblUnit.Text = "无";
                    }
                }, true);
                // SelectedValue and Text are bound together so the model receives both the chosen
                // uid and its display text.
                this.CreateBinding(cmbUnit, "SelectedValue", tempViewModel, tempViewModel.GetPropertyName(o => o.UnitUid), false, DataSourceUpdateMode.OnPropertyChanged, "", "");
                this.CreateBinding(cmbUnit, "Text", tempViewModel, tempViewModel.GetPropertyName(o => o.Unit));

                this.DataTrigger(tempViewModel, tempViewModel.GetPropertyName(o => o.DiscardReasons), () =>
                {
                    List<DiscardReason> discardReasons = tempViewModel.DiscardReasons;
                    // Reasons follow the same pattern as units, except that any non-empty list,
                    // even one entry, keeps the combo visible.
                    if (discardReasons != null && discardReasons.Count > 0)
                    {
                        cmbReason.DataSource = discardReasons;
                        cmbReason.ValueMember = "uid";
                        cmbReason.DisplayMember = "detail";
                        DiscardReason reason = discardReasons.FirstOrDefault(T => T.Uid == tempViewModel.DiscardReasonUid);
                        if(reason != null)
                        {
                            cmbReason.Text = reason.Detail;
                        }
                    }
                    else
                    {
                        // cmbReason sits inside lblReason, so hiding it reveals the placeholder
                        // written to that label.
                        this.cmbReason.Visible = false;
                        this.lblReason.Text = "无";
                    }
                }, true);
                this.CreateBinding(cmbReason, "SelectedValue", tempViewModel, tempViewModel.GetPropertyName(o => o.DiscardReasonUid), false, DataSourceUpdateMode.OnPropertyChanged, "", "");
                this.CreateBinding(cmbReason, "Text", tempViewModel, tempViewModel.GetPropertyName(o => o.DiscardReason));
                // Clicking the reason label runs the model's reason command.
                IViewExtentions.CreateEventBinding(this, lblReason, ControlEventSource.Click, tempViewModel.ReasonCommand, null);
            }
        }

        private void txtQuantity_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                // Moving focus off txtQuantity first makes it validate, so its OnValidation
                // binding pushes Quantity into the model before ConfirmAction reads it.
                lblStock.Focus();
                tempViewModel?.ConfirmAction();
                // Marking the key handled keeps Enter from being processed further by the text
                // box.
                e.Handled = true;
            }
        }
    }
}
