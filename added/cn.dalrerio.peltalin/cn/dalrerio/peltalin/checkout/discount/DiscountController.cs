using System;
using System.Collections.Generic;
using System.Linq;
using cn.dalrerio.peltalin.checkout.vo;

namespace cn.dalrerio.peltalin.checkout.discount
{
    /// <summary>
    /// Knows the contexts calculated, by session id, so that a calculation can be stopped from
    /// another thread (e.g. when the cart changes before its calculation ends) and a result built
    /// from a stopped context reads as invalid (DiscountContext.IsStopCalculate). Contexts are held
    /// weakly, so a context nobody uses any more is forgotten.
    /// </summary>
    public class DiscountController
    {
        public static readonly DiscountController Instance = new DiscountController();

        private readonly object sync = new object();

        private readonly Dictionary<long, List<WeakReference<DiscountContext>>> contexts = new Dictionary<long, List<WeakReference<DiscountContext>>>();

        /// <summary>
        /// Registers a context whose calculation starts (once per context).
        /// </summary>
        internal void start(DiscountContext context)
        {
            lock (sync)
            {
                foreach (long sessionId in contexts.Keys.ToList())
                {
                    contexts[sessionId].RemoveAll(o => !o.TryGetTarget(out _));
                    if (contexts[sessionId].Count == 0)
                    {
                        contexts.Remove(sessionId);
                    }
                }
                List<WeakReference<DiscountContext>> list;
                if (!contexts.TryGetValue(context.SessionId, out list))
                {
                    contexts[context.SessionId] = list = new List<WeakReference<DiscountContext>>();
                }
                if (!list.Any(o => o.TryGetTarget(out DiscountContext known) && ReferenceEquals(known, context)))
                {
                    list.Add(new WeakReference<DiscountContext>(context));
                }
            }
        }

        /// <summary>
        /// Marks every context of that session stopped: a running calculation ends with
        /// StopCalculateException at its next step, and results built from it read as invalid.
        /// A new calculation of the context starts un-stopped. An unknown session: nothing happens.
        /// </summary>
        public void StopBySessionId(long sessionId)
        {
            lock (sync)
            {
                List<WeakReference<DiscountContext>> list;
                if (!contexts.TryGetValue(sessionId, out list))
                {
                    return;
                }
                foreach (WeakReference<DiscountContext> reference in list)
                {
                    DiscountContext context;
                    if (reference.TryGetTarget(out context))
                    {
                        context.IsStopCalculate = true;
                    }
                }
            }
        }
    }
}
