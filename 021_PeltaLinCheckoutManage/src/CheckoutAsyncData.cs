/*
 * Wraps a checkout request model in a holder object so that it can be passed as the single state
 * argument of a started task.
 */
namespace PeltaLin.CheckoutManage
{
    public class CheckoutAsyncData
    {
        private CheckoutRequestModel requestModel;

        public CheckoutAsyncData(CheckoutRequestModel requestModel)
        {
            this.requestModel = requestModel;
        }
        public CheckoutRequestModel CheckoutRequestModel
        {
            get
            {
                return this.requestModel;
            }
        }
        
    }

}
