using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;

namespace PosTouch
{
    /// <summary>
    /// The kitchen devices of the store (the userPrinter rows): which printers a product's kitchen
    /// ticket goes to and the printer of a uid, kept in a cache the settings screens clear after
    /// changing them. Kitchen tickets are printed only when the store has a kitchen device; a KDS
    /// (DeviceType.KDS) takes the order as well.
    /// </summary>
    public static class ProductPrinterManager
    {
        private static readonly ConcurrentDictionary<long, string[]> productPrinters = new ConcurrentDictionary<long, string[]>();
        private static List<UserPrinter> userPrinters;

        private static IUserPrinterRepository Repository
        {
            get { return ObjectsContainer.GetObject<IUserPrinterRepository>(true); }
        }

        private static List<UserPrinter> UserPrinters
        {
            get
            {
                var printers = userPrinters;
                if (printers == null)
                {
                    printers = Repository?.GetAll() ?? new List<UserPrinter>();
                    userPrinters = printers;
                }
                return printers;
            }
        }

        /// <summary>The store has a kitchen device (printer or KDS).</summary>
        public static bool IsExistsKitchenTicket
        {
            get { return UserPrinters.Count > 0; }
        }

        /// <summary>The store has a kitchen display (KDS).</summary>
        public static bool IsExistKDS
        {
            get { return UserPrinters.Any(o => o.DeviceType == (int)DeviceType.KDS); }
        }

        /// <summary>The uids of the kitchen printers the product's kitchen ticket goes to (cached).</summary>
        public static string[] GetPrinterUIdsByProductUId(long productUId, long? printerSchemeId = null, bool useCache = true)
        {
            if (!useCache)
            {
                return GetPrinterUIdsByProductUIdInDB(productUId, printerSchemeId);
            }
            return productPrinters.GetOrAdd(productUId, uid => GetPrinterUIdsByProductUIdInDB(uid, printerSchemeId));
        }

        /// <summary>The same, read from the database.</summary>
        public static string[] GetPrinterUIdsByProductUIdInDB(long productUId, long? printerSchemeId)
        {
            return Repository?.GetByProductUId(productUId) ?? new string[0];
        }

        /// <summary>The kitchen device of the uid (cached), null when there is none.</summary>
        public static UserPrinter GetAddressByPrinterUId(long printerUId)
        {
            return UserPrinters.FirstOrDefault(o => o.UId == printerUId);
        }

        /// <summary>The same, read from the database.</summary>
        public static UserPrinter GetAddressByPrinterUIdInDB(long printerUId)
        {
            return Repository?.GetUserPrinterByUid(printerUId);
        }

        /// <summary>Forgets the kitchen devices (and, when asked, the products' printers too).</summary>
        public static void ClearUserPrinterCache(bool clearProductPrinters = false)
        {
            userPrinters = null;
            if (clearProductPrinters)
            {
                ClearProductPrinterCache();
            }
        }

        /// <summary>Forgets which printers the products' kitchen tickets go to.</summary>
        public static void ClearProductPrinterCache()
        {
            productPrinters.Clear();
        }
    }
}
