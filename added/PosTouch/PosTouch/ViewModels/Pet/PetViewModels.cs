using System.Collections.Generic;
using System.Windows;
using System.Windows.Forms;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Objects.Pet.PetHospital;
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Services.Implementations;
using PeltaLin.Infrastructure;

namespace PosTouch.ViewModels.Pet
{
    /// <summary>
    /// Adding a member's pet (PetAddPage, PetAddView); the page and view use no member of it.
    /// </summary>
    public class PetAddViewModel : BaseWinFormViewModel<PetAddViewModel>
    {
    }

    /// <summary>
    /// A pet's details (PetDetailPage, PetDetailView); the page and view use no member of it.
    /// </summary>
    public class PetDetailViewModel : BaseWinFormViewModel<PetDetailViewModel>
    {
    }

    /// <summary>
    /// The member's pets (PetListWindow, which gives it its window while open).
    /// </summary>
    public class PetListViewModel : BaseWinFormViewModel<PetListViewModel>
    {
        public Window petListWindow;
    }

    /// <summary>
    /// Adding a pet type (PetTypeAddWindow, which gives it its window while open, and PetTypeAddView).
    /// </summary>
    public class PetTypeAddViewModel : BaseWinFormViewModel<PetTypeAddViewModel>
    {
        public Window petTypeAddWindow;
    }

    /// <summary>
    /// The pet hospital's registration records of a member (PetRegisterPage), over the form that opened it.
    /// </summary>
    public class PetRegisterViewModel : BaseWinFormViewModel<PetRegisterViewModel>
    {
        public PetRegisterViewModel(Customer customer, List<PetRegisterRecord> petRegisterItems, Form parentForm)
        {
            Customer = customer;
            PetRegisterItems = petRegisterItems ?? new List<PetRegisterRecord>();
            ParentForm = parentForm;
        }

        public Customer Customer { get; private set; }

        public List<PetRegisterRecord> PetRegisterItems { get; private set; }

        public Form ParentForm { get; private set; }
    }

    /// <summary>
    /// The pet hospital's diagnosis orders (PetDiagnosisPage, PetDiagnosisView): Search asks the pet hospital for the
    /// orders matching Keyword, the first page of them (IPetHospitalServices.QueryPetDiagnosis).
    /// </summary>
    public class PetDiagnosisViewModel : BaseWinFormViewModel<PetDiagnosisViewModel>
    {
        private const int PageSize = 20;
        private object diagnosis;

        public string Keyword { get; set; }

        /// <summary>The pet hospital's answer to the last search (null when it failed).</summary>
        public object Diagnosis
        {
            get { return diagnosis; }
            private set
            {
                diagnosis = value;
                NotifyPropertyChanged(o => o.Diagnosis);
            }
        }

        public void Search()
        {
            var services = ObjectsContainer.GetObject<IPetHospitalServices>(false) ?? new PetHospitalServices();
            Diagnosis = services.QueryPetDiagnosis(new PetHospitalOrderQuery { keyword = Keyword?.Trim(), current = 1, size = PageSize });
        }
    }
}
