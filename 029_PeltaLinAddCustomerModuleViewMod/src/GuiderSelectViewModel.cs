/*
 * Lets the user tick guides from the full guide list, filter the list by name, and confirm. The
 * constructor stores the earlier selection, and Init then loads every guider once and builds
 * allModels, ticking rows whose UId is in that selection. SearchKey rebuilds the shown Models from
 * allModels. Confirm gathers the ticked rows from allModels into SelectedModels and closes the
 * window.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.UIKit.Controls;
using PosTouch;

namespace PeltaLin.AddCustomerModule.ViewModels
{
    public class GuiderSelectViewModel : Bindable
    {
        private string caption;
        public INavigationWindowService navigationWindowService { get; set; }

        private string searchKey;

        private List<Guider> allGuiders;

        private List<GuiderItemViewModel> allModels;

        private ObservableCollection<GuiderItemViewModel> models;

        private ObservableCollection<GuiderItemViewModel> selectedModels;

        public GuiderSelectViewModel(ObservableCollection<GuiderItemViewModel> guiderItemViewModel = null)
        {
            Caption = "选择导购".Localize();
            ClosePageCommand = new ActionCommand(() => { Close(); });
            ConfirmCommand = new ActionCommand(() => { Confirm(); });
            // SelectedModels must be set before Init, because Init reads it to tick the matching
            // guides.
            SelectedModels = guiderItemViewModel;
            Init();
        }

        public string Caption
        {
            get { return caption; }
            set { caption = value; RaiseNotifyPropertyChanged("Caption"); }
        }

        /// <summary>
        /// Every change filters the rows built once from allGuiders, so a tick made before a new
        /// search is kept.
        /// </summary>
        public string SearchKey
        {
            get { return searchKey; }
            set
            {
                searchKey = value;
                if (string.IsNullOrEmpty(searchKey))
                {
                    // An empty or null key shows all rows again, in their loaded order.
                    Models = new ObservableCollection<GuiderItemViewModel>(allModels);
                }
                else
                {
                    // string.Contains is ordinal and case-sensitive, so the key "an" does not
                    // match a name written "An".
                    Models = new ObservableCollection<GuiderItemViewModel>(allModels.Where(o => o._guider.Name.Contains(searchKey)));
                }
               
               
                RaiseNotifyPropertyChanged("SearchKey");
            }
        }

        private void Init()
        {
            var repository = ObjectsContainer.GetObject<IGuiderRepository>();
            // The repository is read only here, so guides added later do not appear until a new
            // instance is built.
            allGuiders = repository.GetGuiders().ToList();
            allModels = allGuiders.Select(o => new GuiderItemViewModel(o)
            {
                IsSelect = SelectedModels?.FirstOrDefault(p => p._guider.UId == o.UId) != null
            }).ToList();
            // With no guides, Models stays null rather than becoming an empty list.
            if (allGuiders != null && allGuiders.Any())
            {
                Models = new ObservableCollection<GuiderItemViewModel>(allModels);
            }
        }

        public ObservableCollection<GuiderItemViewModel> Models
        {
            get { return models; }
            set { models = value; RaiseNotifyPropertyChanged("Models"); }
        }

        /// <summary>
        /// Holds the collection passed to the constructor until Confirm replaces it with a new one,
        /// so the caller should read this property after closing rather than keep the original
        /// reference.
        /// </summary>
        public ObservableCollection<GuiderItemViewModel> SelectedModels
        {
            get { return selectedModels; }
            set { selectedModels = value; RaiseNotifyPropertyChanged("SelectedModels"); }
        }

        public ICommand ClosePageCommand { get; private set; }
        private void Close()
        {
            if (navigationWindowService != null && !navigationWindowService.IsWindowClosed()) navigationWindowService.CloseWindow();
        }

        public ICommand ConfirmCommand { get; }

        private void Confirm()
        {
            // The ticked rows of the whole list are kept, so selected guides outside the current
            // filter stay selected.
            SelectedModels = new ObservableCollection<GuiderItemViewModel>(allModels?.Where(o => o.IsSelect) ?? Enumerable.Empty<GuiderItemViewModel>());
            Close();
        }
    }
}
