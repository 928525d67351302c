using System.Collections.Generic;
using System.Collections.ObjectModel;
using PeltaLin;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PosTouch.Views;

namespace PosTouch.ViewModels.PrePaidCard.PrePaidCardBuyLog
{
    /// <summary>
    /// The detail of a prepaid card sale (PrePaidCardBuyLogPage, opened from the card sale's 购卡明细): a card number
    /// typed in finds the activations of the cards sold with it (IPrepaidCardServices.QueryLastSameGroupActiveLogs),
    /// listed in Logs with their total received; a failed search leaves Logs empty and Message holds why.
    /// </summary>
    public class PrePaidCardBuyLogViewModel : BaseWinFormViewModel<PrePaidCardBuyLogViewModel>
    {
        private string number;
        private string message;
        private decimal totalReceived;

        public PrePaidCardBuyLogViewModel()
        {
            Logs = new ObservableCollection<PrepaidCardActivateLogDto>();
        }

        public string Number
        {
            get { return number; }
            set
            {
                number = value;
                NotifyPropertyChanged(o => o.Number);
            }
        }

        public ObservableCollection<PrepaidCardActivateLogDto> Logs { get; private set; }

        public decimal TotalReceived
        {
            get { return totalReceived; }
            private set
            {
                totalReceived = value;
                NotifyPropertyChanged(o => o.TotalReceived);
            }
        }

        public string Message
        {
            get { return message; }
            private set
            {
                message = value;
                NotifyPropertyChanged(o => o.Message);
            }
        }

        public IViewCommand SearchCommand
        {
            get { return new ActionCommand(o => Search()); }
        }

        public IViewCommand CloseCommand
        {
            get { return new ActionCommand(o => CurrentPage?.Back()); }
        }

        /// <summary>Finds the activations of the sale the card Number was sold in; false with Message when none.</summary>
        public bool Search()
        {
            Logs.Clear();
            TotalReceived = 0m;
            if (string.IsNullOrWhiteSpace(Number))
            {
                Message = "请输入预付卡卡号".Localize();
                return false;
            }
            List<PrepaidCardActivateLogDto> logs;
            string msg;
            var service = ObjectsContainer.GetObject<IPrepaidCardServices>();
            if (!service.QueryLastSameGroupActiveLogs(new QueryLastSameGroupActiveLogsReponse { number = Number.Trim() }, out logs, out msg))
            {
                Message = msg;
                return false;
            }
            decimal total = 0m;
            foreach (var log in logs)
            {
                Logs.Add(log);
                total += log.reciveAmount;
            }
            TotalReceived = total;
            Message = Logs.Count == 0 ? "未查询到购卡记录".Localize() : string.Empty;
            return Logs.Count > 0;
        }
    }
}
