/*
 * Edits the order remark and the next-visit reminder day count held in the payment context. Remark
 * mirrors the value stored in the context, while InputRemark and NextConsumptionReminderDays are
 * drafts bound to the editor. Confirm validates both drafts before writing anything, then stores
 * them and copies the draft into Remark. Cancel reverts the remark draft and blanks the days, and
 * unselect clears both in the context. HasBeenSet acts as a checkout gate and may open the editor
 * once when a remark is required.
 */
using JetBrains.Annotations;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using System.Collections.ObjectModel;
using static PeltaLin.PaymentModule.Constans;

namespace PeltaLin.PaymentModule
{
    public class RemarkEditViewModel : OrderOperateViewModel
    {
        /// <summary>
        /// Filled once from the quick-phrase repository in the constructor and not reloaded
        /// afterwards.
        /// </summary>
        private readonly ObservableCollection<string> _commonlyUsedRemarks = new ObservableCollection<string>();

        public ReadOnlyObservableCollection<string> CommonlyUsedRemarks { get; }

        private string _remark;
        public string Remark
        {
            get => _remark;
            private set
            {
                _remark = value;
                RaiseNotifyPropertyChanged(nameof(Remark));
            }
        }

        /// <summary>
        /// Draft that reaches the context only through OnConfirm.
        /// </summary>
        private string _inputRemark;
        public string InputRemark
        {
            get => _inputRemark;
            set
            {
                _inputRemark = value;
                RaiseNotifyPropertyChanged(nameof(InputRemark));
            }
        }

        private bool _setNextConsumptionReminderDaysEnable = true;

        public bool SetNextConsumptionReminderDaysEnable
        {
            get => _setNextConsumptionReminderDaysEnable;
            set
            {
                _setNextConsumptionReminderDaysEnable = value;
                RaiseNotifyPropertyChanged(nameof(SetNextConsumptionReminderDaysEnable));
            }
        }

        /// <summary>
        /// Kept as text so a blank field can mean no reminder; the context's 0 is shown as an empty
        /// string.
        /// </summary>
        private string _nextConsumptionReminderDays;

        public string NextConsumptionReminderDays
        {
            get => _nextConsumptionReminderDays;
            set
            {
                _nextConsumptionReminderDays = value;
                RaiseNotifyPropertyChanged(nameof(NextConsumptionReminderDays));
            }
        }


        public RemarkEditViewModel(PaymentPageViewModel paymentPageViewModel, PaymentCaculateContext context) : base(paymentPageViewModel, context)
        {
            CommonlyUsedRemarks = new ReadOnlyObservableCollection<string>(_commonlyUsedRemarks);
            // Remark is read from the context before the quick phrases load, so the committed
            // value is available from construction.
            Remark = context.GetRemark();

            Caption = "Key_单据备注".Localize();
            Init();
        }

        private void Init()
        {
            // Only phrases whose content type equals the Remark note type, passed as its int
            // value, are listed.
            var quickPhraseRepo = InstanceFactory.Current.GetInstance<IOrderNoteQuickPhrasesRepository>().GetOrderNoteQuickPhrasesByContentType((int)OrderNoteType.Remark);
            foreach (var item in quickPhraseRepo)
            {
                _commonlyUsedRemarks.Add(item.Content);
            }
        }


        public override bool HasBeenSet(out string msg)
        {
            // When the context reports that an additional remark is requested, its message is
            // returned and the mandatory-remark check is not reached.
            if (Context.HaveReuqeustAdditionalRemark(out msg))
            {
                return false;
            }

            var systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();

            // 设置了结账(普通结账，开单)必须输入单据备注
            if ((PaymentEntrance == PaymentEntrance.Default || PaymentEntrance == PaymentEntrance.OnAccount || PaymentEntrance == PaymentEntrance.Opening)
                && systemSettingRepository.EqualsValue(SystemSettingKey.IsMustInputOrderRemark, "1"))
            {
                var isSelecteRemark = false;
                // On the first pass the message is set and the editor opened once; if Remark is
                // still empty on the next pass, false is returned with that message, and otherwise
                // the loop ends.
                while (string.IsNullOrEmpty(Remark))
                {
                    msg = "Key_Request_Order_Remark".Localize();

                    if (isSelecteRemark) return false;
                    isSelecteRemark = true;

                    Select();
                }
            }

            return true;
        }

        protected override bool OnSelect()
        {
            // Drafts restart from the context each time, so abandoned edits from an earlier
            // opening are not kept.
            Remark = Context.GetRemark();

            InputRemark = Remark;

            // A stored 0 means no reminder and is shown as blank.
            NextConsumptionReminderDays = Context.NextConsumptionReminderDays == 0 ? "" : Context.NextConsumptionReminderDays.ToString();

            return true;
        }

        protected override bool OnUnselect()
        {
            Context.SetRemark("");
            Context.SetNextConsumptionReminderDays(0);

            Remark = InputRemark = "";
            return true;
        }

        protected override bool OnConfirm()
        {
            // Checks length only, with no trimming; 100 characters pass and 101 are rejected.
            if (!string.IsNullOrEmpty(InputRemark) && InputRemark.Length > 100)
            {
                Controller.ShowMessage("Key_单据备注限制字符长度".Localize());
                return false;
            }

            // All checks return before any context write, so a rejected value leaves the context
            // unchanged. For example, "abc" fails parsing, "0" or "-3" fail the positive check,
            // "7" stores 7, and blank or whitespace stores 0.
            if (!string.IsNullOrWhiteSpace(NextConsumptionReminderDays))
            {
                var day = 0;

                if (!int.TryParse(NextConsumptionReminderDays, out day))
                {
                    Controller.ShowMessage("Key_非法的回访天数".Localize());
                    return false;
                }
                if (day <= 0)
                {
                    Controller.ShowMessage("Key_回访天数需大于0".Localize());
                    return false;
                }

                Context.SetNextConsumptionReminderDays(day);
            }
            else
            {
                Context.SetNextConsumptionReminderDays(0);
            }

            Context.SetRemark(InputRemark);

            Remark = InputRemark;

            return true;
        }

        protected override bool OnCancel()
        {
            //恢复
            InputRemark = Remark;
            // Blanks the days rather than reloading them; OnSelect reloads them from the context
            // on the next opening.
            NextConsumptionReminderDays = "";
            return true;
        }
    }
}
