/*
 * Builds the area and table choices for an additional-order form and holds the form's remark, date
 * and people count. Areas are loaded once when the object is constructed, with a -1 entry as the
 * "no area" choice. Setting SelectArea rebuilds Tables for that area and picks a table.
 * SelectRestaurantTable then resolves the selected table uid against the tables loaded for the
 * current area.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Repositories;

namespace PosTouch.ViewModels
{
    public class AdditionalOrderConditionViewModel : Bindable
    {
        public AdditionalOrderConditionViewModel()
        {
            InitArea();
        }

        /// <summary>
        /// Keyed by area UId; filled only by InitArea, so the list does not change after
        /// construction.
        /// </summary>
        public Dictionary<long, string> Areas { get; set; }

        private void InitArea()
        {
            Areas = new Dictionary<long, string>();
            var ranges = ObjectsContainer.GetObject<IRestaurantAreaRepsoitory>().GetRangesBySortNo(0);
            // The -1 placeholder with an empty name is added before the repository areas, so a
            // repository area whose UId is -1, or two areas sharing a UId, makes Dictionary.Add
            // throw.
            Areas.Add(-1, "");
            if (ranges != null && ranges.Any())
            {
                foreach (var item in ranges)
                {
                    Areas.Add(item.UId, item.Name);
                }
            }
        }

        private long? selectArea = null;
        public long? SelectArea
        {
            get { return selectArea; }
            set
            {
                selectArea = value;
                RaiseNotifyPropertyChanged("SelectArea");
                // Tables are rebuilt on every set, even when the value is unchanged, so the
                // current table choice is reset each time.
                InitTable(selectArea);
            }
        }

        private Dictionary<long, string> tables;
        public Dictionary<long, string> Tables
        {
            get
            {
                return tables;
            }
            set
            {
                tables = value;
                RaiseNotifyPropertyChanged("Tables");
            }
        }


        /// <summary>
        /// Holds the ordered query for the current area. SelectRestaurantTable searches it, so it
        /// must stay in step with Tables.
        /// </summary>
        IEnumerable<RestaurantTable> allTables;
        private void InitTable(long? areaUid)
        {
            Dictionary<long, string> tables = new Dictionary<long, string>();
            // Both null and the -1 placeholder clear the loaded tables and the table choice.
            if (areaUid == null || areaUid == -1)
            {
                allTables = null;
                Tables = tables;
                SelectTable = null;
                return;
            }
            var tableR = ObjectsContainer.GetObject<IRestaurantTableRepository>();
            // A null result from the repository leaves allTables null and Tables empty.
            allTables = tableR.GetRanges(0, areaUid.Value)
                ?.OrderBy(T => T.tableOrder);
            if (allTables != null && allTables.Any())
            {
                foreach (var item in allTables)
                {
                    tables.Add(item.UId, item.Name);

                }
            }
            Tables = tables;
            // On an empty dictionary FirstOrDefault returns a default pair whose key is 0, so
            // SelectTable becomes 0 rather than null, and SelectRestaurantTable then looks for a
            // table with UId 0.
            SelectTable = Tables.FirstOrDefault().Key;
        }

        private long? selectTable = null;
        public long? SelectTable
        {
            get { return selectTable; }
            set
            {
                selectTable = value;
                RaiseNotifyPropertyChanged("SelectTable");
            }
        }

        /// <summary>
        /// Returns null when no table is selected, when no tables are loaded, or when the selected
        /// uid is not among the current area's tables.
        /// </summary>
        public RestaurantTable SelectRestaurantTable
        {
            get
            {
                if (selectTable != null)
                {
                    return allTables?.FirstOrDefault(T => T.UId == selectTable);
                }
                return null;
            }
        }

        private string remark;
        public string Remark
        {
            get { return remark; }
            set
            {
                remark = value;
                RaiseNotifyPropertyChanged("Remark");
            }
        }

        private DateTime? additionalOrderDate;
        public DateTime? AdditionalOrderDate
        {
            get { return additionalOrderDate; }
            set
            {
                additionalOrderDate = value;
                RaiseNotifyPropertyChanged("AdditionalOrderDate");
            }
        }


        private int? peopleCount;
        public int? PeopleCount
        {
            get { return peopleCount; }
            set
            {
                peopleCount = value;
                RaiseNotifyPropertyChanged("PeopleCount");
            }
        }
    }
}
