using PeltaLin.Core;
using PeltaLin.Infrastructure.Extensions;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.ProductModule.ViewModels.ProductEditor
{
    /// <summary>
    /// Tag picker with a three-state "select all": true when all are selected, null when some are,
    /// false when none are.
    /// </summary>
    public class ProductEditorTagSelectorViewModel : Bindable
    {
        #region models
        private string editorTagTitle;

        private bool? isCheckAll;
        #endregion

        public ProductEditorTagSelectorViewModel(IEnumerable<ProductEditorTagViewModel> ViewModelLists, string title)
        {
            if (ViewModelLists != null && ViewModelLists.Count() > 0)
            {
                // Each tag calls back on selection so the select-all state follows single clicks.
                ViewModelLists.ForEach(o => { o.SelectAction = this.SetCheckAllState; });
            }
            this.EditorTagViewModelLists = ViewModelLists;
            this.EditorTagTitle = title;
            // Runs after the list is assigned because it iterates it; a null list throws here.
            SetCheckAllState();
        }

        #region view model
        public IEnumerable<ProductEditorTagViewModel> EditorTagViewModelLists { get; private set; }

        public string EditorTagTitle
        {
            get => editorTagTitle; set
            {
                editorTagTitle = value;
                RaiseNotifyPropertyChanged("EditorTagTitle");
            }
        }

        public bool? IsCheckAll
        {
            get { return this.isCheckAll; }
            set
            {
                if (this.EditorTagViewModelLists != null)
                {
                    // Setting null or false deselects every tag; only true selects them all.
                    this.EditorTagViewModelLists.ForEach(o => o.IsSelect = value == true);
                }
                base.RaiseNotifyPropertyChanged(ref this.isCheckAll, value);
            }
        }
        #endregion

        private void SetCheckAllState()
        {
            bool allChecked = true;
            bool oneChecked = false;
            foreach (var item in EditorTagViewModelLists)
            {
                if (!item.IsSelect)
                {
                    allChecked = false;
                }

                if (item.IsSelect)
                {
                    oneChecked = true;
                }

            }

            // An empty list counts as all checked, so "select all" shows as checked.
            if (allChecked)
            {
                // The field is set directly so this path does not push the state back onto every
                // tag, as the IsCheckAll setter would.
                isCheckAll = true;
            }
            else if (oneChecked)
            {
                isCheckAll = null;
            }
            else
            {
                isCheckAll = false;
            }

            RaiseNotifyPropertyChanged("IsCheckAll");
        }
    }
}
