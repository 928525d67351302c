/*
 * Computes column-visibility flags for the label price tag page from the client's industry version
 * in PosClientContext and the page view model's current main page type. It also provides a close
 * command that goes through that page. Each flag is worked out again on every read and raises no
 * change notification, so a binding sees a new value only when it reads the property again.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Core;

namespace PeltaLin.LabelPriceTagModule
{
    public class ColumnVisibleViewModel : Bindable
    {
        public LabelPriceTagViewModel PageViewModel { get; set; }
        public ColumnVisibleViewModel(LabelPriceTagViewModel viewModel)
        {
            this.PageViewModel = viewModel;
        }

        public bool IsMotherAndBabyOrApparel
        {
            get
            {
                return PosClientContext.IndustryVersion == IndustryVersion.MotherAndBaby
                || PosClientContext.IndustryVersion == IndustryVersion.Apparel;
            }
        }

        public bool IsShowPromotionName
        {
            get
            {
                return PosClientContext.IndustryVersion == IndustryVersion.Community
                    && this.PageViewModel.CurrentPageMainType == PrintPriceTagPageEnum.Promotion;
            }
        }

        public bool IsShowPromotionInfo
        {
            get
            {
                return PosClientContext.IndustryVersion == IndustryVersion.Community
                    && this.PageViewModel.CurrentPageMainType != PrintPriceTagPageEnum.PriceSchedule;
            }
        }

        public bool IsShowSellPrice
        {
            get
            {
                return this.PageViewModel.CurrentPageMainType != PrintPriceTagPageEnum.Promotion;
            }
        }

        /// <summary>
        /// A new command is built on every read. Closing runs the page's screen-confirm command
        /// with a null argument.
        /// </summary>
        public IViewCommand CloseCommand
        {
            get
            {
                return new ActionCommand((obj) =>
                {
                    LabelPricePrintHelper.RunCommand(this.PageViewModel.ScreenConfirmCommand, null);
                });
            }
        }
    }
}
