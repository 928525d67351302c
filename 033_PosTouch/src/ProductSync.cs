using System;

using PeltaLin.Domain.Objects;

namespace PosTouch {
	/// <summary>
	/// Extension of PeltaLin.Domain.Objects.Product used for syncing
	/// </summary>
	[Serializable]
	public class ProductSync : Product{
		#region <constructor>
        /// <summary>
        /// Adds no state of its own; instances carry only the fields of Product.
        /// </summary>
        public ProductSync() {
        }
        #endregion
	}
}
