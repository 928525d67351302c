/*
 * Request body that names product orders by a list of ids, on top of BaseApiModel.
 */
namespace PeltaLin.Domain.Objects
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

#region Codegeneration coming from MDF

	
	[Serializable]
    public class NotifyPickUpRequestModel: BaseApiModel
	{
		
        public List<long> productOrderIds { get; set; }


    }


#endregion



}
