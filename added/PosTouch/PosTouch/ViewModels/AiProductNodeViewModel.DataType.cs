namespace PosTouch.ViewModels
{
    public partial class AiProductNodeViewModel
    {
        /// <summary>
        /// Which group a recognised product came from (as the AI product mapping service marks its
        /// rows: 0 a direct hit, 2 a compared result); the product area keeps the direct hits when it
        /// adds the hidden monitor results back.
        /// </summary>
        public int AIDataType { get; set; }
    }
}
