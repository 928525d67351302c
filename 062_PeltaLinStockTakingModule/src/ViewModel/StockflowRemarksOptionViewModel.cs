/*
 * Loads stockflow remark options from the repository into an observable list for binding, and
 * holds the option the user selects.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure.Extensions;
namespace PeltaLin.StockTakingModule.ViewModel
{
    public class StockflowRemarksOptionViewModel:Bindable
    {
        private ObservableCollection<StockflowRemarksOption> remarkList = new ObservableCollection<StockflowRemarksOption>();

        public StockflowRemarksOptionViewModel()
        {
            var options = ObjectsContainer.GetObject<IStockflowRemarksOptionRepository>(false).GetStockflowRemarksOptionList(16);
            // A null or empty result leaves RemarkList as the empty collection created by the
            // field initializer.
            if (options != null && options.Count() > 0)
                RemarkList.AddRange(options);
        }

        //备注选项列表

        public ObservableCollection<StockflowRemarksOption> RemarkList
        {
            get { return remarkList; }
            set
            {
                RaiseNotifyPropertyChanged(ref remarkList, value, "RemarkList");
            }
        }

        /// <summary>
        /// This is an auto-property, so unlike RemarkList it raises no property-changed
        /// notification when set.
        /// </summary>
        public StockflowRemarksOption SelectStockflowRemarksOption { get; set; }
    }
}
