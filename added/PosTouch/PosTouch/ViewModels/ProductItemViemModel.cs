namespace PosTouch.ViewModels
{
    /// <summary>
    /// A product of the scale transfer list as the hot key dialog edits it (HotKeySettingViewModel): its name, its
    /// PLU on the scale and the scale's hot key it is put on (null: none).
    /// </summary>
    public class ProductItemViemModel : BaseWinFormViewModel<ProductItemViemModel>
    {
        private int? hotKey;

        public string Name { get; set; }

        public string Plu { get; set; }

        public int? HotKey
        {
            get { return hotKey; }
            set
            {
                hotKey = value;
                NotifyPropertyChanged(o => o.HotKey);
            }
        }
    }
}
