using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace PosTouch.ViewModels.Keyboards
{
    /// <summary>
    /// The number keyboard of a screen (Numberboard): the digit, point, back and enter keys, which type into the
    /// focused input (KeyItemViewModel), and an optional key of the screen's own (CustomKey1Caption, running
    /// CustomKey1Action).
    /// </summary>
    public class NumberboardViewModel : BaseWinFormViewModel<NumberboardViewModel>
    {
        private string customKey1Caption;

        public NumberboardViewModel()
        {
            var keys = new List<KeyItemViewModel>();
            for (int i = 1; i <= 9; i++)
            {
                keys.Add(new KeyItemViewModel(System.Windows.Forms.Keys.D0 + i, i.ToString(), false, true));
            }
            keys.Add(new KeyItemViewModel(System.Windows.Forms.Keys.Decimal, ".", false, true));
            keys.Add(new KeyItemViewModel(System.Windows.Forms.Keys.D0, "0", false, true));
            keys.Add(new KeyItemViewModel(System.Windows.Forms.Keys.Back, "←", false, true));
            keys.Add(new KeyItemViewModel(System.Windows.Forms.Keys.Return, "确定", false, true));
            Keys = keys;
        }

        public IList<KeyItemViewModel> Keys { get; private set; }

        public string CustomKey1Caption
        {
            get { return customKey1Caption; }
            set
            {
                customKey1Caption = value;
                NotifyPropertyChanged(o => o.CustomKey1Caption);
            }
        }

        public Action CustomKey1Action { get; set; }
    }
}
