/*
 * Represents one row of a card list: its position, card number, write time and whether it was
 * written, each raising a change notification for binding. The row doesn't write cards itself. Its
 * start command passes the card number to the WriteCardAction delegate supplied by the owner, and
 * a true result marks the row successful and stamps the current time.
 */
using PeltaLin.Core;
using System.Threading.Tasks;

namespace PeltaLin.WriteCardModule.ViewModels
{
    public class WriteCardItemViewModel : Bindable
    {
        private int idx;
        private string cardNumber;
        private System.DateTime? writeCardTime;
        private bool isSuccess;
        private bool isShowBatchWriteCardButton;

        /// <summary>
        /// Supplied by the owner; it receives the card number and returns whether the write
        /// succeeded. Imported rows get the write-card view model's WriteCard method here.
        /// </summary>
        public System.Func<string, bool> WriteCardAction { get; set; }

        public int Idx
        {
            get
            {
                return this.idx;
            }
            set
            {
                this.idx = value;
                this.RaiseNotifyPropertyChanged("Idx");
            }
        }

        public string CardNumber
        {
            get
            {
                return this.cardNumber;
            }
            set
            {
                this.cardNumber = value;
                this.RaiseNotifyPropertyChanged("CardNumber");
            }
        }

        public System.DateTime? WriteCardTime
        {
            get
            {
                return this.writeCardTime;
            }
            set
            {
                this.writeCardTime = value;
                this.RaiseNotifyPropertyChanged("WriteCardTime");
            }
        }

        public bool IsSuccess
        {
            get
            {
                return this.isSuccess;
            }
            set
            {
                this.isSuccess = value;
                RaiseNotifyPropertyChanged("IsSuccess");
            }
        }

        public bool IsShowBatchWriteCardButton
        {
            get
            {
                return this.isShowBatchWriteCardButton;
            }
            set
            {
                this.isShowBatchWriteCardButton = value;
                this.RaiseNotifyPropertyChanged("IsShowBatchWriteCardButton");
            }
        }


        /// <summary>
        /// A new command object is built on every get; it keeps no state of its own.
        /// </summary>
        public IViewCommand StartBatchWriteCardCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    // Only a string parameter triggers a write; anything else, including null,
                    // leaves the row unchanged.
                    if (obj != null && obj is string)
                    {
                        string cardValue = obj.ToString();
                        bool result = this.WriteCardAction(cardValue);

                        if (result)
                        {
                            // The success flag and time are set through the UI dispatcher, so
                            // bound controls update on the UI thread even though the continuation
                            // starts on a background task.
                            Task.Factory.StartNew(() =>
                            {
                                System.Windows.Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                                {
                                    IsSuccess = true;
                                    WriteCardTime = System.DateTime.Now;
                                }));
                            });
                        }
                    }
                });
            }
        }
    }
}
