/*
 * A view model for a guider picker dialog, supporting single or multiple selection with keyword
 * search. The constructor loads every guider once from the repository into a cached item list,
 * marks those matching the passed-in selection by UId, and shows them all. Searching rebuilds only
 * the visible collection from that cache, so the same item objects, and their selection flags,
 * survive across searches. The host calls Confirm or Cancel to fill SelectedGuiders, which stays
 * null until one of them runs.
 */
namespace PeltaLin.GuiderModule.ViewModels {
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
    using System.Linq;
	using System.Windows.Input;
	using PeltaLin.Core;
	using PeltaLin.Domain.Objects;
	using PeltaLin.Domain.Repositories;
	using PeltaLin.Infrastructure;

	internal class SelectGuiderViewModel : Bindable {
		public SelectGuiderViewModel() : this(new List<Guider>(), false, false, "导购".Localize()) { }

		public SelectGuiderViewModel( IEnumerable<Guider> selectedGuiders, bool isMultiSelectEnabled, bool isRequired, string guiderTitle ) {
			IsMultiSelectEnabled = isMultiSelectEnabled;
			IsRequired = isRequired;
			GuiderTitle = guiderTitle;
            // Copies the incoming sequence so later changes by the caller cannot alter what Cancel
            // restores; null becomes an empty list.
            _originalSelectedGuiders = selectedGuiders != null ? selectedGuiders.ToList() : null;
            if (_originalSelectedGuiders == null) {
                _originalSelectedGuiders = new List<Guider>();
            }
			Guiders = new ReadOnlyObservableCollection<GuiderItemViewModel>( _guiders );
			SearchGuiderCommand = new ActionCommand( () => {
				RefreshGuiderList( SearchKeyword );
			} );
			// Works on the full cache, not the filtered view, so selection changes reach guiders
			// hidden by the current search.
			SelectGuiderCommand = new ActionCommand<Int64>( ( uid ) => {
				if ( IsMultiSelectEnabled ) {
					foreach (var guider in _allGuiders) {
						if (guider.GuiderUid == uid) {
                            guider.IsSelected = !guider.IsSelected;
						}
					}
				} else {
                    // Single-select toggles the clicked guider and clears all others, so clicking
                    // the only selected guider leaves none selected.
                    foreach (var guider in _allGuiders) {
						if (guider.GuiderUid == uid) {
                            guider.IsSelected = !guider.IsSelected;
						} else {
                            guider.IsSelected = false;
						}
					}
				}
			} );
			ConfirmCommand = new ActionCommand( Confirm );
			// Must run before RefreshGuiderList, which reads this cache.
			_allGuiders = GetAllGuiders();
            if ( this._originalSelectedGuiders.Any() ) {
				foreach ( var guider in _allGuiders ) {
                    // A null entry in the original selection compares as UId 0.
                    if (this._originalSelectedGuiders.Any(o => (o?.UId ?? 0) == guider.GuiderUid)) {
						guider.IsSelected = true;
					}
				}
			}
			// Because _previousKeyword is still null, this first call is not skipped and fills the
			// visible list with every guider.
			RefreshGuiderList( "" );
		}

        private readonly ObservableCollection<GuiderItemViewModel> _guiders = new ObservableCollection<GuiderItemViewModel>();
        /// <summary>
        /// Full, unfiltered item list loaded once; it is never re-fetched, so the list reflects the
        /// repository as it was at construction.
        /// </summary>
        private List<GuiderItemViewModel> _allGuiders;

		public ICommand ConfirmCommand { get; private set; }
		public ICommand SearchGuiderCommand { get; private set; }
		public ICommand SelectGuiderCommand { get; private set; }

        private string _searchKeyword;
		public String SearchKeyword {
			get {
				return _searchKeyword;
			}
			set {
				_searchKeyword = value;
				RaiseNotifyPropertyChanged( "SearchKeyword" );
			}
		}

		public ReadOnlyObservableCollection<GuiderItemViewModel> Guiders { get; private set; }

		public List<Guider> SelectedGuiders { get; private set; }
		public Boolean IsMultiSelectEnabled { get; private set; }
		public Boolean IsRequired { get; private set; }
		public String GuiderTitle { get; private set; }
		public String Title {
			get {
				return "选择".Localize() + GuiderTitle;
			}
		}

        private List<Guider> _originalSelectedGuiders = new List<Guider>();

		/// <summary>
		/// Reads every cached item, so a selected guider hidden by the current search filter
		/// is kept in the result.
		/// </summary>
		public void Confirm() {
			// A new list each call replaces any earlier result.
			SelectedGuiders = new List<Guider>();
			foreach ( var guider in _allGuiders ) {
				if ( guider.IsSelected ) {
					SelectedGuiders.Add( guider.Guider );
				}
			}
		}

		public void Cancel() {
            // Returns the list copied at construction, discarding every toggle made in the dialog.
            SelectedGuiders = this._originalSelectedGuiders ?? new List<Guider>();
		}

		private String _previousKeyword;

		private void RefreshGuiderList( String keyword ) {
			keyword = keyword == null ? String.Empty : keyword;
			// Skips rebuilding when the keyword has not changed since the last refresh; a null
			// keyword counts as empty.
			if ( _previousKeyword != null && _previousKeyword == keyword )
				return;
			_guiders.Clear();
            var filteredGuiders = this._allGuiders;
			if ( !String.IsNullOrEmpty( keyword ) ) {
                // Case-sensitive substring match on job number or name; for example keyword "12"
                // keeps a guider with job number "0123".
                filteredGuiders = this._allGuiders.Where( guider => guider.JobNumber.Contains( keyword ) || guider.Name.Contains( keyword ) ).ToList();
			}
			foreach ( var guider in filteredGuiders ) {
				_guiders.Add( guider );
			}
			_previousKeyword = keyword;
		}

		public class GuiderItemViewModel : Bindable {
			public GuiderItemViewModel( Guider guider ) {
				Guider = guider;
                GuiderUid = guider.UId;
                Name = guider.Name;
				JobNumber = guider.JobNumber;
			}
            public Int64 GuiderUid { get; private set; }
			public Guider Guider { get; private set; }

			private String _name;
			public String Name {
				get { return _name; }
				private set {
                    _name = value;
                    RaiseNotifyPropertyChanged( "Name" );
				}
			}

			private String _jobNumber;
			public String JobNumber {
				get { return _jobNumber; }
				private set {
                    _jobNumber = value;
                    RaiseNotifyPropertyChanged( "JobNumber" );
				}
			}

			private Boolean _isSelected;
			public Boolean IsSelected {
				get {
					return _isSelected;
				}
				internal set {
					_isSelected = value;
					RaiseNotifyPropertyChanged( "IsSelected" );
				}
			}
		}

		/// <summary>
		/// Resolves the repository from the object container at call time; a null result yields an
		/// empty list.
		/// </summary>
		private List<GuiderItemViewModel> GetAllGuiders() {
			var repo = ObjectsContainer.GetObject<IGuiderRepository>();
			var guiders = repo.GetGuiders();
            var list = new List<GuiderItemViewModel>();
            foreach ( var guider in guiders ?? new List<Guider>() ) {
                list.Add( new GuiderItemViewModel( guider ) );
            }
            return list;
		}
	}
}
