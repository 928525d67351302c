/*
 * Loads gift packages from the local SQLite giftPackage table and shows them eight per page.
 * Search reloads the whole matching list into packages and calls ShowPage(0). ShowPage cuts one
 * page into item view models, selects the first and raises the paging flags. Each item keeps its
 * owner and calls back into Select, which keeps Name and Price in step with the choice.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;

namespace PosTouch.ViewModels.GiftPackage
{
    /// <summary>
    /// The gift package sale of a member (GiftPackagePage): the gift packages the store sells in
    /// its shop (the synced giftPackage rules shown in the store, valid today), searched by name
    /// and shown a page at a time; choosing one shows its name and price.
    /// </summary>
    public class GiftPackageViewModel : BaseWinFormViewModel<GiftPackageViewModel>
    {
        /// <summary>
        /// Items per page; both HasNextPage and ShowPage slice the list by it.
        /// </summary>
        public const int PageSize = 8;

        /// <summary>
        /// Full result of the last search; pages are cut from it without querying again.
        /// </summary>
        private List<PeltaLin.Domain.Objects.GiftPackage> packages = new List<PeltaLin.Domain.Objects.GiftPackage>();
        private List<GiftPackageItemViewModel> items = new List<GiftPackageItemViewModel>();
        private int pageIndex;
        private string keywords;
        private GiftPackageItemViewModel selectedItem;

        public GiftPackageViewModel(Customer customer)
        {
            Customer = customer;
            // Keywords is still null here, so the first load has no name filter and lists every
            // valid package.
            Search();
        }

        public Customer Customer { get; private set; }

        public List<GiftPackageItemViewModel> Items
        {
            get { return items; }
            private set
            {
                items = value;
                NotifyPropertyChanged(o => o.Items);
            }
        }

        public string Keywords
        {
            get { return keywords; }
            set
            {
                keywords = value;
                NotifyPropertyChanged(o => o.Keywords);
            }
        }

        public GiftPackageItemViewModel SelectedItem
        {
            get { return selectedItem; }
            private set
            {
                selectedItem = value;
                NotifyPropertyChanged(o => o.SelectedItem);
                // Name and Price are read from the selected item, so they are raised along with
                // it.
                NotifyPropertyChanged(o => o.Name);
                NotifyPropertyChanged(o => o.Price);
            }
        }

        public string Name
        {
            get { return SelectedItem?.Name ?? string.Empty; }
        }

        public string Price
        {
            // Formats with two decimal places, so 12.5 shows as 12.50; empty when nothing is
            // selected.
            get { return SelectedItem == null ? string.Empty : SelectedItem.Price.ToString("0.00"); }
        }

        public bool IsNotFirstPage
        {
            get { return pageIndex > 0; }
        }

        public bool HasNextPage
        {
            // True while packages remain past the current page. With 17 packages on page index 1,
            // (1 + 1) * 8 = 16 < 17, so one package is left for a third page; with 16 packages it
            // is false.
            get { return (pageIndex + 1) * PageSize < packages.Count; }
        }

        public IViewCommand SearchCommand
        {
            get { return new ActionCommand(obj => Search()); }
        }

        public IViewCommand PreviousPageCommand
        {
            // The guard keeps pageIndex from going below zero; NextPageCommand likewise never
            // moves past the last page.
            get { return new ActionCommand(obj => { if (IsNotFirstPage) ShowPage(pageIndex - 1); }); }
        }

        public IViewCommand NextPageCommand
        {
            get { return new ActionCommand(obj => { if (HasNextPage) ShowPage(pageIndex + 1); }); }
        }

        public IViewCommand CloseCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    if (CurrentPage != null)
                    {
                        CurrentPage.PageDialogResult = System.Windows.Forms.DialogResult.Cancel;
                        CurrentPage.Back();
                    }
                });
            }
        }

        /// <summary>
        /// Sets IsSelected on item and clears it on every other item of the current page. A null
        /// item clears them all and empties Name and Price.
        /// </summary>
        internal void Select(GiftPackageItemViewModel item)
        {
            foreach (var other in Items)
            {
                other.IsSelected = other == item;
            }
            SelectedItem = item;
        }

        private void Search()
        {
            // Valid-date checks use the time of this search, so packages that start or end later
            // only appear or drop out on the next search.
            packages = LoadPackages(Keywords, DateTime.Now);
            ShowPage(0);
        }

        private void ShowPage(int index)
        {
            pageIndex = index;
            // Each page gets new item view models: index 2 skips 16 packages and takes up to 8. A
            // page past the end gives an empty list, and the first-item selection below is then
            // null.
            Items = packages.Skip(index * PageSize).Take(PageSize).Select(T => new GiftPackageItemViewModel(T, this)).ToList();
            Select(Items.FirstOrDefault());
            NotifyPropertyChanged(o => o.IsNotFirstPage);
            NotifyPropertyChanged(o => o.HasNextPage);
        }

        /// <summary>
        /// The gift packages shown in the store (showInRshop 1) that are valid at the time (no start
        /// or started, no end or not ended), whose name holds the keyword when one is given, by name.
        /// </summary>
        public static List<PeltaLin.Domain.Objects.GiftPackage> LoadPackages(string keyword, DateTime now)
        {
            var list = new List<PeltaLin.Domain.Objects.GiftPackage>();
            // A null keyword counts as empty and surrounding spaces are dropped, so an empty or
            // blank keyword adds no name filter.
            var key = (keyword ?? string.Empty).Trim();
            // The name clause is added only when there is a keyword, matching the @name parameter
            // added below.
            string sql = "SELECT * FROM giftPackage WHERE showInRshop = 1"
                + " AND (startDatetime IS NULL OR startDatetime <= @now) AND (endDatetime IS NULL OR endDatetime >= @now)"
                + (key.Length > 0 ? " AND name LIKE @name" : "")
                + " ORDER BY name";
            // The time is passed as text of the form yyyy-MM-dd HH:mm:ss, which sorts in time
            // order, so the date bounds compare properly with stored values kept in that same
            // form.
            var parameters = new List<SQLiteParameter> { new SQLiteParameter("@now", now.ToString("yyyy-MM-dd HH:mm:ss")) };
            if (key.Length > 0)
            {
                // Wrapping the keyword in % makes LIKE match it anywhere in the name, so tea
                // becomes %tea%. The keyword is bound as a parameter and not joined into the SQL
                // text.
                parameters.Add(new SQLiteParameter("@name", "%" + key + "%"));
            }
            using (var reader = PosTouch.DAL.DBHelper.GetReader(sql, parameters.ToArray()))
            {
                while (reader.Read())
                {
                    // A null sellPrice reads as 0 and a null content stays null. ShowInRshop is
                    // set to 1 because the query returns only such rows.
                    list.Add(new PeltaLin.Domain.Objects.GiftPackage
                    {
                        Uid = Convert.ToInt64(reader["uid"]),
                        Name = Convert.ToString(reader["name"]),
                        SellPrice = reader["sellPrice"] == DBNull.Value ? 0m : Convert.ToDecimal(reader["sellPrice"]),
                        Content = reader["content"] == DBNull.Value ? null : Convert.ToString(reader["content"]),
                        ShowInRshop = 1,
                    });
                }
            }
            return list;
        }
    }

    /// <summary>
    /// One gift package of the sale page.
    /// </summary>
    public class GiftPackageItemViewModel : BaseWinFormViewModel<GiftPackageItemViewModel>
    {
        private readonly GiftPackageViewModel owner;
        private bool isSelected;

        public GiftPackageItemViewModel(PeltaLin.Domain.Objects.GiftPackage package, GiftPackageViewModel owner)
        {
            Package = package;
            this.owner = owner;
        }

        public PeltaLin.Domain.Objects.GiftPackage Package { get; private set; }

        public string Name
        {
            get { return Package.Name; }
        }

        public decimal Price
        {
            get { return Package.SellPrice; }
        }

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                NotifyPropertyChanged(o => o.IsSelected);
            }
        }

        public IViewCommand SelectCommand
        {
            get { return new ActionCommand(obj => owner.Select(this)); }
        }
    }
}
