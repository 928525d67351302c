/*
 * Backs the remark dialog. It holds the remark being edited with its current length, a caption and
 * a maximum length, and it loads the quick phrases for the given content type into a read-only
 * list that the view can show.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using System.Collections.ObjectModel;
using System.Linq;

namespace PosTouch.ViewModels.Products.KitchenPrint
{
    public class SetRemarkViewModel : Bindable
    {
        private readonly ObservableCollection<string> _commonlyUsedRemarks = new ObservableCollection<string>();
        private string remark;
        private string caption = PeltaLin.LocalizeExtensions.Localize("Key_备注", "Full", "备注");

        /// <summary>
        /// 设置备注弹窗
        /// </summary>
        /// <param name="remark">备注</param>
        /// <param name="contentType">订单商品编辑类型 1 商品备注 2 总单备注 3 等叫理由 4 商品折扣原因 5 等叫折扣原因 6 账单折扣原因 7 第二价格 追加备注 10</param>
        /// <param name="maxLength">备注最大长度</param>
        public SetRemarkViewModel(string remark, int contentType, int maxLength = 0)
        {
            // The view gets a read-only wrapper, so phrases can be added only through the private
            // collection, which Init fills.
            CommonlyUsedRemarks = new ReadOnlyObservableCollection<string>(_commonlyUsedRemarks);
            Remark = remark;
            MaxLength = maxLength;
            Init(contentType);
        }

        private void Init(int contentType)
        {
            // A null or empty result leaves the phrase list empty. Otherwise phrases are added in
            // the order the repository returns them.
            var orderNoteQuickPhrasesList = InstanceFactory.Current.GetInstance<IOrderNoteQuickPhrasesRepository>().GetOrderNoteQuickPhrasesByContentType(contentType);
            if (orderNoteQuickPhrasesList != null && orderNoteQuickPhrasesList.Any())
            {
                foreach (var orderNoteQuickPhrase in orderNoteQuickPhrasesList)
                {
                    _commonlyUsedRemarks.Add(orderNoteQuickPhrase.Content);
                }
            }
        }

        public ReadOnlyObservableCollection<string> CommonlyUsedRemarks { get; }

        public string Remark
        {
            get { return remark; }
            set
            {
                remark = value;
                RaiseNotifyPropertyChanged(nameof(Remark));
                // RemarkLength is computed from the field, so it is notified on every change of
                // Remark.
                RaiseNotifyPropertyChanged(nameof(RemarkLength));
            }
        }

        /// <summary>
        /// A null remark has a length of 0.
        /// </summary>
        public int RemarkLength => string.IsNullOrEmpty(remark) ? 0 : remark.Length;

        public string Caption
        {
            get => caption;
            set => RaiseNotifyPropertyChanged(ref caption, value);
        }

        public int MaxLength { get; set; }
    }
}
