/*
 * Receives an exception to record through a single logError method.
 */
using System;

namespace cn.dalrerio.peltalin.sync
{
    public interface ExceptionLogger
    {
        void logError(Exception expression);
    }
}
