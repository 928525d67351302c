/*
 * Chooses a promotional shop web address from the POS client's industry version and renders that
 * address as a QR code bitmap. A single shared instance is created on first access and reused
 * after that. It also holds a closed flag. GetPromotioQRcode reads GetPromotionUrl on every call,
 * so the image always matches the industry version in PosClientContext at the time of the call.
 */
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.CheckoutManage;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.CodeEncoders;
namespace PosTouch.ViewModels
{
    /// <summary>
    /// 推广广告
    /// </summary>
    public class AdvertisementViewModel
    {
        /// <summary>
        /// 是否已经关闭
        /// </summary>
        public bool IsClosed { get; set; } = false;


        public AdvertisementViewModel() {
        }
        /// <summary>
        /// Backing field for Current. It stays null until Current is first read.
        /// </summary>
        private static AdvertisementViewModel current;
        /// <summary>
        /// 当前实例
        /// </summary>
        public static AdvertisementViewModel Current {
            get {
                // The instance is created on the first read, and later reads return that same
                // object.
                if (current == null) {
                    current = new AdvertisementViewModel();
                }
                return current;
            
            }
        }

        /// <summary>
        /// 获取推广的网址
        /// </summary>
        public string GetPromotionUrl {
            get {
                string url = "";
                // The industry version is read again on every call and nothing is cached, so a
                // change to PosClientContext.IndustryVersion shows up on the next read.
                switch (PosClientContext.IndustryVersion) {
                    case IndustryVersion.Apparel:
                        //服装
                        url = "https://shop-clothing.example/m#/home";
                        break;
                    case IndustryVersion.HOME:
                        
                        //零售 - 家居版
                        url = "https://shop-home.example/m#/home";
                        break;
                    case IndustryVersion.Catering:
                        
                        //餐饮版
                        url = "https://shop-snacks.example/m#/home";
                        break;
                    case IndustryVersion.Bar:
                       
                        //酒吧娱乐
                        url = "https://shop-bar.example/m#/home";
                        break;
                    // This branch points to a categories route, while every other branch points to
                    // a home route.
                    case IndustryVersion.LifeService:
                        
                        //服务
                        url = "https://shop-service.example/m#/categories";
                        break;
                    case IndustryVersion.FLOWER:
                        
                        //鲜花版
                        url = "https://shop-flower.example/m#/home";
                        break;
                    case IndustryVersion.SPORT:
                        
                        //运动健身馆
                        url = "https://shop-sport.example/m#/home";
                        break;
                    case IndustryVersion.Retail:
                       
                        //零售 - 通用商品版
                        url = "https://shop-common.example/m#/home";
                        break;
                    case IndustryVersion.DRINK:
                        //饮品店
                        url = "https://shop-drink.example/m#/home";
                        break;
                    case IndustryVersion.OTHER:
                        //其他
                        url = "https://shop-other.example/m#/home";
                        break;
                    // This gives the same address as the Retail case, so any version not listed
                    // above falls back to the general retail shop.
                    default:
                        
                        //零售 - 通用商品版
                        url = "https://shop-common.example/m#/home";
                        break;
                }

                return url;
            }
        }

        /// <summary>
        /// 获取推广二维码
        /// </summary>
        /// <returns></returns>
        public System.Drawing.Bitmap GetPromotioQRcode(System.Drawing.Size qrcodeSize) {

            // The address is rebuilt from GetPromotionUrl here, and the requested size is passed
            // on as separate width and height values.
            return QRCodeEncoder.Current.CreateImage(this.GetPromotionUrl, qrcodeSize.Width, qrcodeSize.Height,true);
        }

    }
}
