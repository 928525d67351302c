/*
 * Holds one replaceable host-request handler. Init stores the instance that GetInstance returns,
 * which is null until Init runs, and subclasses override Handle and NotifyClearCache.
 */
using System;
using PeltaLin.HostExtension.Common;
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Objects;
using PeltaLin.HostExtension.Communication;
using PeltaLin.Infrastructure;
using PeltaLin.HostExtension.Communication.Entity;


namespace PeltaLin.HostExtension.Services
{
    public class ForHostServices
    {
        private static ForHostServices current = null;

        /// <summary>
        /// 返回单实例
        /// </summary>
        /// <returns></returns>
        public static ForHostServices GetInstance()
        {
            return current;
        }

        protected ForHostServices()
        {

        }

        /// <summary>
        /// 初始化单实例
        /// </summary>
        /// <param name="service"></param>
        public static void Init(ForHostServices service)
        {
            current = service;
        }

        /// <summary>
        /// The base version handles nothing: resp is null and it returns false. NotifyClearCache
        /// below reports true without doing any work.
        /// </summary>
        public virtual bool Handle(AsyncUserToken token, ForHostDto dto, out Object resp)
        {
            resp = null;
            return false;
        }

        public virtual bool NotifyClearCache(AsyncUserToken token, ActionRequest actionReq)
        {
            return true;
        }

    }
}
