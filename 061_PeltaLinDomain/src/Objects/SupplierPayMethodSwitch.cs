/*
 * Holds a supplier pay-method switch in lower-case fields, and ToPayMethodSwitch copies enable,
 * method, code and user id into a PayMethodSwitch; id is not carried over.
 */
using System.Web;

namespace PeltaLin.Domain.Objects
{
    public class SupplierPayMethodSwitch
    {
        public int enable { get; set; }
        public int id { get; set; }
        public string payMethod { get; set; }
        public int payMethodCode { get; set; }
        public int userId { get; set; }

        public PayMethodSwitch ToPayMethodSwitch() {
            return new PayMethodSwitch 
            {
                Enable = this.enable,
                PayMethod = this.payMethod,
                PayMethodCode = this.payMethodCode,
                UserId = this.userId            
            };
        }
    }
}
