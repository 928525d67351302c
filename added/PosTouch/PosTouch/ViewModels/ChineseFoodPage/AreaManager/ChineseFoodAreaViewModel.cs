using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PosTouch.Views;

namespace PosTouch.ViewModels.ChineseFoodPage.AreaManager
{
    /// <summary>
    /// One area tab of the area-table picker (the first, without an area, is the whole shop): picking it
    /// shows the tables of the area.
    /// </summary>
    public class ChineseFoodAreaViewModel : Bindable
    {
        private readonly AreaTableSelectViewModel owner;
        private bool isChecked;

        public ChineseFoodAreaViewModel(RestaurantArea area, AreaTableSelectViewModel owner)
        {
            CurrentArea = area;
            Name = area?.Name;
            this.owner = owner;
        }

        public ChineseFoodAreaViewModel(string name, AreaTableSelectViewModel owner, bool isChecked)
        {
            Name = name;
            this.owner = owner;
            this.isChecked = isChecked;
        }

        /// <summary>The area; null for the whole shop.</summary>
        public RestaurantArea CurrentArea { get; private set; }

        public string Name { get; private set; }

        public bool IsChecked
        {
            get => isChecked;
            set
            {
                isChecked = value;
                RaiseNotifyPropertyChanged(nameof(IsChecked));
            }
        }

        public IViewCommand SelectCommand
        {
            get { return new ActionCommand(o => owner?.RefreshArea(this)); }
        }
    }
}
