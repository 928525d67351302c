/*
 * Wraps a SaleGuider for data binding by copying its name, and whether its type is DESIGNATED,
 * into properties that raise change notifications when set. The optional position is applied after
 * those values are copied.
 */
using PeltaLin.Domain.Objects;

namespace PosTouch.ViewModels
{
    public class GuiderViewModel : BaseWinFormViewModel<GuiderViewModel>
    {
        public GuiderViewModel(SaleGuider saleGuider)
        {
            // A null saleGuider fails on the next line, when its name is read.
            this.SaleGuider = saleGuider;
            this.GuiderName = saleGuider.GuiderName;
            // Any guider type other than DESIGNATED gives false.
            this.IsDesignated = saleGuider.GuiderType == SaleGuiderType.DESIGNATED;
        }

        public GuiderViewModel(SaleGuider saleGuider, string position)
            : this(saleGuider)
        {
            this.Position = position;
        }

        /// <summary>
        /// Setting this later does not refresh GuiderName or IsDesignated and raises no
        /// notification.
        /// </summary>
        public SaleGuider SaleGuider { get; set; }

        private string position;

        public string Position
        {
            get { return position; }
            set
            {
                position = value;
                // The lambda names the property whose change is announced to bound views.
                this.NotifyPropertyChanged(T => T.Position);
            }
        }

        private string guiderName;

        public string GuiderName
        {
            get { return guiderName; }
            set
            {
                guiderName = value;
                this.NotifyPropertyChanged(T => T.GuiderName);
            }
        }

        private bool isDesignated;

        public bool IsDesignated
        {
            get { return isDesignated; }
            set
            {
                isDesignated = value;
                this.NotifyPropertyChanged(T => T.IsDesignated);
            }
        }
    }
}
