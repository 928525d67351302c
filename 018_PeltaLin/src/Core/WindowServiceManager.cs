/*
 * Keeps every registered window service in one static list behind a lock and looks services up by
 * id through the single shared instance, Current. Registering a service also removes every entry
 * that is no longer alive, so closed or collected windows are pruned on each registration.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;


namespace PeltaLin.Core
{
    public class WindowServiceManager
    {
        static object syncState = new object();
        static readonly List<IWindowService> windowServices = new List<IWindowService>();

        public static WindowServiceManager Current
        {
            get
            {
                return manager;
            }
        }
        public IWindowService GetWindowService(object id)
        {
            lock (syncState)
            {
                // Ids are compared with == on object, so only the same id instance matches. When
                // an id is registered more than once, the earliest alive match wins.
                return windowServices.FirstOrDefault(o => o.GetWindowId() == id && o.IsAlive);
            }
        }

        public IWindowService SetWindowService<TWindow>(object id) where TWindow : Window, new()
        {
            IWindowService ownerService = new WindowService<TWindow>(id);
            SetWindowService(ownerService);
            return ownerService;
        }

        public void SetWindowService(IWindowService windowService)
        {
            lock (syncState)
            {
                windowServices.Add(windowService);
                // Pruning runs after the add, so a service whose window is already dead is dropped
                // immediately.
                windowServices.RemoveAll(o => !o.IsAlive);
            }
        }
        static WindowServiceManager manager = new WindowServiceManager();
    }
}
