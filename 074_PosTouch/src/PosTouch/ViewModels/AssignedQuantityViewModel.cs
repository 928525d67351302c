/*
 * Splits one ticket item's quantity into shares across the tables it is spread over, and keeps the
 * shares and the total in step. The parent model wraps each LorroDorTableInfo in a child table
 * model, sorted by area and then by table order. Setting the parent Quantity spreads it over the
 * children again. Setting a child's Quantity writes it into its LorroDorTableInfo and resets the
 * parent total to the sum of all shares. The flags isCaculateQuantity in the parent and
 * isRefreshQuantity in the child stop these two updates from calling each other without end.
 */
using PeltaLin;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.UIKit.Controls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Forms;

namespace PosTouch.ViewModels
{
    /// <summary>
    /// View model that splits an ordered item's quantity across joined tables and writes each share
    /// back into the LorroDorTableInfo entries.
    /// </summary>
    public class AssignedQuantityViewModel : Bindable
    {
        /// <summary>
        /// Public field; CloseCommand only closes and sets a dialog result once this has been
        /// assigned.
        /// </summary>
        public WindowEx AssignedQuantityWindow = null;
        private PeltaLin.Domain.Objects.V_TicketItem currentTicketItem { get; set; }
        public List<LorroDorTableInfo> LorroDorTableInfos { get; set; }
        public AssignedQuantityViewModel(PeltaLin.Domain.Objects.V_TicketItem ticketItem,List<LorroDorTableInfo> lorroDorTableInfos)
        {
            this.LorroDorTableInfos = lorroDorTableInfos;
            currentTicketItem = ticketItem;
            ProductName = ticketItem.Name;
            // Tables is still null at this point, so the CaculateQuantity call inside the setter
            // returns early; the first split happens at the end of the constructor.
            Quantity = ticketItem.Quantity;
            // A ticket item with no stored table infos counts as new: it takes the passed list and
            // gets a fresh split, while an existing one keeps its saved shares.
            var isNew = ticketItem.LorroDorTableInfos == null; 
            if (isNew)
            {
                ticketItem.LorroDorTableInfos = LorroDorTableInfos;
            }
            if (ticketItem.LorroDorTableInfos != null && ticketItem.LorroDorTableInfos.Count > 0)
            {
                // ToList assigns a new list to the ticket item, but it holds the same
                // LorroDorTableInfo objects as LorroDorTableInfos, so share writes are seen
                // through both lists.
                ticketItem.LorroDorTableInfos = ticketItem.LorroDorTableInfos.OrderBy(T => T.Area.UId).ThenBy(T => T.Table.tableOrder).ToList();
                var assignedQuantityTableViewModels = new List<AssignedQuantityTableViewModel>();
                foreach (var item in ticketItem.LorroDorTableInfos)
                {
                    // Each child loads its saved share with its refresh flag off, so building the
                    // children does not reset the parent total.
                    assignedQuantityTableViewModels.Add(new AssignedQuantityTableViewModel(this,item));
                }
                // If the ticket item's list is empty, Tables stays null and both split methods
                // return without doing anything.
                Tables = new System.Collections.ObjectModel.ObservableCollection<AssignedQuantityTableViewModel>(assignedQuantityTableViewModels);
            }
            if (isNew)
            {
                // 计算一下数量
                CaculateQuantity();
            }
        }
        public string ProductName { get; set; }
        private decimal quantity;
        public decimal Quantity
        {
            get => quantity;
            set
            {
                quantity = value;
                RaiseNotifyPropertyChanged("Quantity");
                // RefreshQuantity turns this off while it copies the children's sum back in;
                // otherwise a single share edit would trigger a full redistribution.
                if (isCaculateQuantity)
                {
                    CaculateQuantity();
                }
            }
        }
        private bool isCaculateQuantity = true;
        /// <summary>
        /// 计算数量
        /// </summary>
        public void CaculateQuantity()
        {
            var productRepository = ObjectsContainer.GetObject<IProductRepository>();
            // Weighed products are split evenly to three decimals; all other products are dealt
            // out one unit at a time.
            if (currentTicketItem.IsWeighProduct)
            {
                CaculateQuantityForWeightProduct();
                return;
            }
            CaculateQuantityForCommonProduct();
        }
        /// <summary>
        /// 计算普通商品数量
        /// </summary>
        private void CaculateQuantityForCommonProduct()
        {
            // A negative total leaves the current shares as they are.
            if (Quantity < 0)
            {
                return;
            }
            if (Tables == null || Tables.Count == 0)
            {
                return;
            }
            // Shares are cleared through SetQuantity so that each write skips the parent refresh.
            foreach (var item in Tables)
            {
                item.SetQuantity(0);
            }
            decimal newQuantity;
            // The loop deals whole units round-robin and adds the last fraction to the next table.
            // Example: 2.5 over two tables gives table 0 one unit, then table 1 one unit; the
            // remaining 0.5 then goes to table 0, giving 1.5 and 1.
            for (int i = 0; i < Quantity; i++)
            {
                if ((Quantity - Tables.Sum(T => T.Quantity)) < 1)
                {
                    newQuantity = Tables[i % Tables.Count].Quantity + (Quantity - Tables.Sum(T => T.Quantity));
                }
                else
                {
                    newQuantity = Tables[i % Tables.Count].Quantity + 1;
                }
                Tables[i % Tables.Count].SetQuantity(newQuantity);
            }
        }
        private void CaculateQuantityForWeightProduct()
        {
            if (Quantity < 0)
            {
                return;
            }
            if (Tables == null || Tables.Count == 0)
            {
                return;
            }
            foreach (var item in Tables)
            {
                item.SetQuantity(0);
            }
            // Each share is truncated to three decimals. Example: 1 over three tables gives 0.333
            // each.
            decimal newQuantity = Math.Floor(Quantity / Tables.Count * 1000) / 1000;
            for (int i = 0; i < Tables.Count; i++)
            {
                Tables[i].SetQuantity(newQuantity);
            }
            decimal allSearQuantity = Tables.Sum(T => T.Quantity);
            decimal lostseatQuantity = Quantity - allSearQuantity;
            // The rounding leftover goes to the last table. In the example, 1 − 0.999 adds 0.001,
            // so the last share is 0.334 and the shares still add up to the total.
            if (lostseatQuantity != 0 && Tables.Count > 0)
            {
                decimal quantity = Tables[Tables.Count - 1].Quantity + lostseatQuantity;
                Tables[Tables.Count - 1].SetQuantity(Math.Round(quantity, 3, MidpointRounding.AwayFromZero));
            }
        }
        private ObservableCollection<AssignedQuantityTableViewModel> tables;
        public ObservableCollection<AssignedQuantityTableViewModel> Tables
        {
            get => tables;
            set
            {
                tables = value;
                RaiseNotifyPropertyChanged("Tables");
            }
        }
        #region 关闭 点击
        /// <summary>
        /// The getter builds a new command each time; closing with DialogResult false marks the
        /// dialog as cancelled.
        /// </summary>
        public IViewCommand CloseCommand
        {
            get
            {
                return new ActionCommand(
                    (obj) =>
                    {
                        if (AssignedQuantityWindow != null)
                        {
                            AssignedQuantityWindow.DialogResult = false;
                            AssignedQuantityWindow.Close();
                        }
                    });
            }
        }
        #endregion
        /// <summary>
        /// 效验
        /// </summary>
        /// <returns></returns>
        public bool Valiate()
        {
            bool isSuccess = true;
            // Exact decimal equality is required, so even a 0.001 gap fails the check and shows
            // the message box.
            if (Quantity != Tables.Sum(T => T.Quantity))
            {
                AppMessageBox.Show("商品数量分配异常，请确认！".Localize(), FormStartPosition.CenterScreen);
                isSuccess = false;
            }
            return isSuccess;
        }
        /// <summary>
        /// 刷新数量
        /// </summary>
        public void RefreshQuantity()
        {
            // The flag is off only for the duration of this assignment. That lets a child's edit
            // update the total without setting off a redistribution that would overwrite the edit.
            isCaculateQuantity = false;
            this.Quantity = Tables.Sum(T => T.Quantity);
            isCaculateQuantity = true;
        }
    }
    /// <summary>
    /// 分座中的餐桌
    /// </summary>
    public class AssignedQuantityTableViewModel : Bindable
    {
        /// <summary>
        /// Holds one table's share and writes it straight into the LorroDorTableInfo it wraps.
        /// </summary>
        public AssignedQuantityTableViewModel(AssignedQuantityViewModel assignedQuantityViewModel, LorroDorTableInfo lorroDorTableInfo)
        {
            // With the flag off, the share loaded in the constructor does not call
            // ParentViewModel.RefreshQuantity.
            isRefreshQuantity = false;
            this.ParentViewModel = assignedQuantityViewModel;
            LorroDorTableInfo = lorroDorTableInfo;
            this.Quantity = lorroDorTableInfo.Quantity;
            isRefreshQuantity = true;
        }
        public AssignedQuantityViewModel ParentViewModel { get; set; }
        private LorroDorTableInfo lorroDorTableInfo;
        public LorroDorTableInfo LorroDorTableInfo
        {
            get => lorroDorTableInfo;
            set
            {
                lorroDorTableInfo = value;
                RaiseNotifyPropertyChanged("LorroDorTableInfo");
            }
        }
        private bool isRefreshQuantity { get; set; }
        /// <summary>
        /// Used by the parent's split methods so that the parent's own writes do not call back into
        /// RefreshQuantity.
        /// </summary>
        public void SetQuantity(decimal newQuantity)
        {
            isRefreshQuantity = false;
            Quantity = newQuantity;
            isRefreshQuantity = true;
        }
        private decimal quantity;
        public decimal Quantity
        {
            get => quantity;
            set
            {
                quantity = value;
                // The share is written straight into the shared LorroDorTableInfo, so edits change
                // the ticket item even when the window is cancelled.
                this.LorroDorTableInfo.Quantity = quantity;
                RaiseNotifyPropertyChanged("Quantity");
                // Only a direct set on this property (for example, through binding) reaches this
                // point with the flag on, and that makes the parent total follow the new sum.
                if (isRefreshQuantity)
                {
                    ParentViewModel.RefreshQuantity();
                }
            }
        }
    }
}
