using System.Collections.Generic;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PosTouch.Views;

namespace PosTouch.ViewModels.ChineseFoodPage
{
    /// <summary>
    /// The restaurant area picker (AreaSelectPage): the store's dining areas in their sort order; tapping one
    /// keeps it in <see cref="SelectedArea"/> and closes the page with OK.
    /// </summary>
    public class AreaSelectViewModel : BaseWinFormViewModel<AreaSelectViewModel>
    {
        private RestaurantArea selectedArea;

        /// <param name="areaType">The area type the store's areas are read with (0: the dining areas).</param>
        public AreaSelectViewModel(int areaType = 0, long? selectedAreaUid = null)
        {
            var areas = ObjectsContainer.GetObject<IRestaurantAreaRepsoitory>().GetRangesBySortNo(areaType);
            Areas = (areas ?? Enumerable.Empty<RestaurantArea>()).ToList();
            if (selectedAreaUid != null)
            {
                selectedArea = Areas.FirstOrDefault(o => o.UId == selectedAreaUid.Value);
            }
        }

        public List<RestaurantArea> Areas { get; private set; }

        public RestaurantArea SelectedArea
        {
            get { return selectedArea; }
            set { selectedArea = value; NotifyPropertyChanged(o => o.SelectedArea); }
        }

        /// <summary>Chooses the area given as parameter and closes the page.</summary>
        public IViewCommand SelectCommand
        {
            get
            {
                return new ActionCommand(o =>
                {
                    var area = o as RestaurantArea;
                    if (area == null)
                    {
                        return;
                    }
                    SelectedArea = area;
                    if (CurrentPage != null)
                    {
                        CurrentPage.PageDialogResult = System.Windows.Forms.DialogResult.OK;
                    }
                });
            }
        }

        public IViewCommand CancelCommand
        {
            get
            {
                return new ActionCommand(o =>
                {
                    if (CurrentPage != null)
                    {
                        CurrentPage.PageDialogResult = System.Windows.Forms.DialogResult.Cancel;
                    }
                });
            }
        }
    }
}
