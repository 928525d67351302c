/*
 * Creates an AppointmentViewController for a window service and throws ArgumentNullException for
 * null before the constructor's own identical check runs.
 */
using PeltaLin.UIKit.Controls;
using System;

namespace PeltaLin.AppointmentModule
{
    class AppointmentViewControllerFactory
    {
        public static AppointmentViewController Create(INavigationWindowService appointmentWindowService)
        {
            if (appointmentWindowService==null)
            {
                throw new ArgumentNullException();
            }
            return new AppointmentViewController(appointmentWindowService);
        }
    }
}
