/*
 * Loads the case product items, keyed by long, from the retail service on first read and caches
 * them for every later read.
 */
using System.Collections.Generic;
using PosTouch;
using PosTouch.DAL;

namespace PeltaLin.ProductModule
{
    public class ModuleRepository
    {
	
	    private CaseProductItemForRetailService _service = new CaseProductItemForRetailService();
		private Dictionary<long, CaseProductItemForRetail> _dictCaseProductItem;
		public Dictionary<long, CaseProductItemForRetail> DictCaseProductItem
		{
			get
			{
				// If the service returns null, the field stays null and the next read calls the
				// service again.
				if (_dictCaseProductItem == null)
				{
					_dictCaseProductItem = _service.GetCaseProductItem();
				}
				return _dictCaseProductItem;
			}
		}

    }
}
