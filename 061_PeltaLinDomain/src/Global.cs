/*
 * Holds two process-wide static slots: a settable callback for account password checking and a
 * shared ManualResetEventSlim, both left unassigned here.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using System;
using PeltaLin.UIKit;
using System.Threading;

namespace PeltaLin.Domain
{

    public class Global
    {

        /// <summary>
        /// 检验账户密码
        /// </summary>
        public static Action VerifyAccountPassword;

        public static ManualResetEventSlim VerifyAccountEvent;
    }
}
