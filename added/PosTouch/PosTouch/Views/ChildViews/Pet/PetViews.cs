using System.Windows.Controls;
using PosTouch.ViewModels.Pet;

namespace PosTouch.Views.ChildViews.Pet
{
    /// <summary>
    /// Adding a member's pet (PetAddPage; held in no part): shows its PetAddViewModel as the DataContext.
    /// </summary>
    public class PetAddView : UserControl, IWPFView
    {
        public IPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel)
        {
            if (viewModel is PetAddViewModel)
            {
                DataContext = viewModel;
            }
        }
    }
}

namespace PosTouch.Views.ChildViews.Pet.PetHospital
{
    /// <summary>
    /// The diagnosis orders of the pet hospital (PetDiagnosisPage; held in no part): shows its PetDiagnosisViewModel
    /// as the DataContext.
    /// </summary>
    public class PetNewDiagnosisView : UserControl, IWPFView
    {
        public IPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel)
        {
            if (viewModel is PetDiagnosisViewModel)
            {
                DataContext = viewModel;
            }
        }
    }

    /// <summary>
    /// The registration records of the pet hospital (PetRegisterPage; held in no part): shows its PetRegisterViewModel
    /// as the DataContext.
    /// </summary>
    public class PetRegisterView : UserControl, IWPFView
    {
        public IPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel)
        {
            if (viewModel is PetRegisterViewModel)
            {
                DataContext = viewModel;
            }
        }
    }
}
