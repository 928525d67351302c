/*
 * Static holder of the session's owner, the signed-in cashier and the VIP types bound at sign-in.
 * Initializer resolves services from ObjectsContainer, makes sure the local data database exists,
 * then loads the owner through the repository.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;

namespace PeltaLin.Domain.Objects
{
    public class SecurityContext
    {
        public static void Initializer()
        {
            ISystemServices systemServices = ObjectsContainer.GetObject<ISystemServices>();
            systemServices.IfNotExitCreateDB(Databases.PeltaLinLocalData);
            IOwnerRepository ownerRepository = ObjectsContainer.GetObject<IOwnerRepository>();
            var owner = ownerRepository.Get(true);
        }

        public static Owner Account { get; internal set; }

        /// <summary>
        /// VIP types bound to this till at cashier log-in, released again at log-out.
        /// </summary>
        public static List<int> CasherSignBindDeviceVipTypes { get; set; }

        /// <summary>
        /// Forwards to Cashier.Current, so reading it never returns null and may create an empty
        /// cashier.
        /// </summary>
        public static Cashier Cashier
        {
            get
            {
                return PeltaLin.Domain.Objects.Cashier.Current;
            }
        }
    }
}
