using System.Collections.Generic;

namespace PosTouch.ViewModels.Keyboards
{
    /// <summary>
    /// The full on-screen keyboard of a screen (letters, digits, point, back and enter), whose keys type into the
    /// focused input (KeyItemViewModel). Written from its caller (the coupon payment's code input); the number
    /// keyboard is NumberboardViewModel.
    /// </summary>
    public class KeyboardViewModel : BaseWinFormViewModel<KeyboardViewModel>
    {
        public KeyboardViewModel()
        {
            var keys = new List<KeyItemViewModel>();
            for (var key = System.Windows.Forms.Keys.D0; key <= System.Windows.Forms.Keys.D9; key++)
            {
                keys.Add(new KeyItemViewModel(key, ((int)(key - System.Windows.Forms.Keys.D0)).ToString(), false, true));
            }
            for (var key = System.Windows.Forms.Keys.A; key <= System.Windows.Forms.Keys.Z; key++)
            {
                keys.Add(new KeyItemViewModel(key, key.ToString(), false, true));
            }
            keys.Add(new KeyItemViewModel(System.Windows.Forms.Keys.Decimal, ".", false, true));
            keys.Add(new KeyItemViewModel(System.Windows.Forms.Keys.Back, "←", false, true));
            keys.Add(new KeyItemViewModel(System.Windows.Forms.Keys.Return, "确定", false, true));
            Keys = keys;
        }

        public IList<KeyItemViewModel> Keys { get; private set; }
    }
}
