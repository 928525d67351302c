/*
 * A timed task that, when it runs, passes its UId, product UId and product name to the callback
 * given at construction.
 */
using System;

namespace PeltaLin.Domain.Services.Implementations
{
    public class SemiFinishedTimedTask :ITimedTask
    {
        public SemiFinishedTimedTask(string uid,long productUid,string productName,Action<string, long, string> action)
        {
            ProductName = productName;
            ProductUId = productUid;
            UId = uid;
            ExecuteAction = action;
        }
        /// <summary>
        /// 商品名称
        /// </summary>
        public string ProductName { get; set; }
       
        /// <summary>
        /// 商品UId
        /// </summary>
        public long ProductUId { get; set; }

        public string UId { get; set; }

        public Action<string, long, string> ExecuteAction { get; set; }

        public void AddAction()
        {
            
        }

        public void Execute(object state)
        {
            // The timer state argument is ignored, and a null callback makes this do nothing.
            // Properties are read at call time, so changes made after construction are seen.
            ExecuteAction?.Invoke(UId, ProductUId, ProductName);
        }

        public void RemoveAction()
        {
        }
    }
}
