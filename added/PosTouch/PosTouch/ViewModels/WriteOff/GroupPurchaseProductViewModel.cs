using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;

namespace PosTouch.ViewModels.WriteOff
{
    /// <summary>
    /// The product of a group-purchase order in the write-off dialog: its name and quantity, and the
    /// guiders the sale is booked to (GroupItems: one entry per guider, then the add and edit entries).
    /// Guiders are chosen through the guider module (SelectGuiderEvent); add joins those chosen, edit
    /// replaces the guiders with those chosen, and a guider's entry takes it out. Held in no part;
    /// written from its view (GroupPurchaseProductView) and the guider entries' selector.
    /// </summary>
    public class GroupPurchaseProductViewModel : BaseWinFormViewModel<GroupPurchaseProductViewModel>
    {
        private readonly List<SaleGuider> guiders = new List<SaleGuider>();

        public GroupPurchaseProductViewModel(GroupPurchaseOrderDetail detail)
        {
            ProductName = detail.productName;
            Quantity = "x" + detail.quantity;
            BuildGroupItems();
        }

        public string ProductName { get; private set; }

        public string Quantity { get; private set; }

        public IEnumerable<SaleGuider> SelectedGuiders
        {
            get { return guiders; }
        }

        public List<GroupItemViewModel> GroupItems { get; private set; }

        /// <summary>Joins the guiders chosen (each once).</summary>
        public void AddGuiders(IEnumerable<SaleGuider> chosen)
        {
            foreach (var guider in chosen ?? Enumerable.Empty<SaleGuider>())
            {
                if (!guiders.Any(o => o.GuiderUid == guider.GuiderUid))
                {
                    guiders.Add(guider);
                }
            }
            BuildGroupItems();
        }

        /// <summary>Replaces the guiders with those chosen.</summary>
        public void ReplaceGuiders(IEnumerable<SaleGuider> chosen)
        {
            guiders.Clear();
            AddGuiders(chosen);
        }

        public void RemoveGuider(SaleGuider guider)
        {
            guiders.RemoveAll(o => o.GuiderUid == guider?.GuiderUid);
            BuildGroupItems();
        }

        /// <summary>The guiders chosen in the guider module (none when it is cancelled).</summary>
        internal static List<SaleGuider> ChooseGuiders()
        {
            var args = new SelectGuiderEventArgs { IsMultiSelectEnabled = true };
            SelectGuiderEvent.Current.RaiseEvent(args);
            if (!args.IsSuccess || args.SelectedGuiders == null)
            {
                return new List<SaleGuider>();
            }
            var guiderServices = ObjectsContainer.GetObject<IGuiderServices>();
            return args.SelectedGuiders.Select(o => guiderServices.ConverGuiderToSaleGuider(o)).Where(o => o.GuiderUid > 0).ToList();
        }

        private void BuildGroupItems()
        {
            var items = guiders.Select(o => new GroupItemViewModel(new GuiderViewModel(o), this)).ToList();
            items.Add(new GroupItemViewModel(new GuiderAddViewModel(this), this));
            if (guiders.Count > 0)
            {
                items.Add(new GroupItemViewModel(new GuiderEditViewModel(this), this));
            }
            GroupItems = items;
            NotifyPropertyChanged(nameof(GroupItems));
        }
    }

    /// <summary>
    /// An entry of a product's guider list: ViewModel is a guider, the add entry or the edit entry;
    /// Product is the product whose list it is (a guider's entry takes the guider out of it).
    /// </summary>
    public class GroupItemViewModel : BaseWinFormViewModel<GroupItemViewModel>
    {
        public GroupItemViewModel(object viewModel, GroupPurchaseProductViewModel product = null)
        {
            ViewModel = viewModel;
            Product = product;
        }

        public object ViewModel { get; private set; }

        public GroupPurchaseProductViewModel Product { get; private set; }
    }

    /// <summary>The entry that adds guiders to the product.</summary>
    public class GuiderAddViewModel : BaseWinFormViewModel<GuiderAddViewModel>
    {
        public GuiderAddViewModel(GroupPurchaseProductViewModel product)
        {
            Product = product;
        }

        public GroupPurchaseProductViewModel Product { get; private set; }

        public void Add()
        {
            Product.AddGuiders(GroupPurchaseProductViewModel.ChooseGuiders());
        }
    }

    /// <summary>The entry that chooses the product's guiders again (replacing them).</summary>
    public class GuiderEditViewModel : BaseWinFormViewModel<GuiderEditViewModel>
    {
        public GuiderEditViewModel(GroupPurchaseProductViewModel product)
        {
            Product = product;
        }

        public GroupPurchaseProductViewModel Product { get; private set; }

        public void Edit()
        {
            var chosen = GroupPurchaseProductViewModel.ChooseGuiders();
            if (chosen.Count > 0)
            {
                Product.ReplaceGuiders(chosen);
            }
        }
    }
}
