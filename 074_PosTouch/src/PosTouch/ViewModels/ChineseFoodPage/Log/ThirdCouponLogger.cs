/*
 * Forwards one-argument Info and Debug to Logger with the function name "ThirdCoupon", producing
 * entries such as "ChineseFood_ThirdCoupon msg".
 */
namespace PosTouch.ViewModels.ChineseFoodPage.Log
{
    class ThirdCouponLogger : Logger
    {
        const string FunctionName = "ThirdCoupon";
        public new static void Info(string msg)
        {
            Info(FunctionName, msg);
        }

        public new static void Debug(string msg)
        {
            Debug(FunctionName, msg);
        }
    }
}
