/*
 * Three small view-model holders for the customer display: a store star score, a carousel image
 * path and a carousel media source, each set through its constructor and still writable
 * afterwards.
 */
namespace PosTouch.ViewModels.CustomerDisplay
{
    public class StoreStar
    {
        public StoreStar(int score)
        {
            this.Score = score;
        }

        public int Score { get; set; }
    }

    public class CarouselImgViewModel
    {
        public CarouselImgViewModel(string path)
        {
            this.ImgPath = path;
        }

        public string ImgPath { get; set; }
    }

    public class CarouselMediaElementViewModel
    {
        public CarouselMediaElementViewModel(string source)
        {
            this.Source = source;
        }
        public string Source { get; set; }
    }
}
