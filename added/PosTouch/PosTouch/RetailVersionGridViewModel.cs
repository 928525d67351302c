using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin;
using PeltaLin.Core;
using PeltaLin.Domain;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Repositories.Implementations;
using PosTouch.ViewModels;

namespace PosTouch
{
    /// <summary>
    /// The columns of the retail version's sales grid (小票模式, RetailVersionGridColumn) as the header
    /// customizing dialog (CustomizeHeaderPage) edits them: each stored column with its caption and
    /// whether it is shown (the signed-in cashier's own setting of a column before another's); Save
    /// stores them as the cashier's (IRetailVersionGridColumnRepository.AddOrUpdate) and closes the
    /// dialog with OK, Close with Cancel. Held in no part; written from its page and the domain's
    /// repository of that meaning.
    /// </summary>
    public class RetailVersionGridViewModel : BaseWinFormViewModel<RetailVersionGridViewModel>
    {
        private readonly IRetailVersionGridColumnRepository repository;

        public RetailVersionGridViewModel()
        {
            repository = new RetailVersionGridColumnRepository();
            var cashierUid = Cashier.Current?.UId ?? 0;
            Columns = (repository.GetAll() ?? new List<RetailVersionGridColumn>())
                .GroupBy(o => o.ColumnName)
                .Select(g => g.OrderBy(o => o.CashierUId == cashierUid ? 0 : 1).ThenByDescending(o => o.UpdateTime).First())
                .OrderBy(o => o.index)
                .ToList();
        }

        public List<RetailVersionGridColumn> Columns { get; private set; }

        /// <summary>The captions of the columns shown, in order.</summary>
        public IEnumerable<string> ShownColumns
        {
            get { return Columns.Where(o => o.IsShow).Select(o => o.ColumnCaption); }
        }

        /// <summary>Shows or hides a column.</summary>
        public void SetShow(RetailVersionGridColumn column, bool isShow)
        {
            if (column == null || column.IsShow == isShow)
            {
                return;
            }
            column.IsShow = isShow;
            NotifyPropertyChanged(nameof(ShownColumns));
        }

        /// <summary>Stores the columns as the signed-in cashier's setting.</summary>
        public bool Save()
        {
            var now = DateTime.Now;
            var cashierUid = Cashier.Current?.UId ?? 0;
            foreach (var column in Columns)
            {
                column.UpdateTime = now;
                column.CashierUId = cashierUid;
                column.IndustryVersion = (int)PosClientContext.IndustryVersion;
            }
            return repository.AddOrUpdate(Columns);
        }

        public IViewCommand SaveCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    if (!Save())
                    {
                        AppMessageBox.Show("保存失败".Localize());
                        return;
                    }
                    Close(System.Windows.Forms.DialogResult.OK);
                });
            }
        }

        public IViewCommand CloseCommand
        {
            get { return new ActionCommand(obj => Close(System.Windows.Forms.DialogResult.Cancel)); }
        }

        private void Close(System.Windows.Forms.DialogResult result)
        {
            if (CurrentPage != null)
            {
                CurrentPage.PageDialogResult = result;
                CurrentPage.Back();
            }
        }
    }
}
