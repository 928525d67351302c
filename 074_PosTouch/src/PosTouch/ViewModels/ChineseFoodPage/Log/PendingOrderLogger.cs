/*
 * Sends Info, Debug and exception-carrying Error through Logger's function-name overloads with
 * "PendingOrder", producing entries such as "ChineseFood_PendingOrder saved". The new modifier
 * hides Logger's one-argument Info and Debug.
 */
using System;

namespace PosTouch.ViewModels.ChineseFoodPage.Log
{
    class PendingOrderLogger : Logger
    {
        const string FunctionName = "PendingOrder";
        public new static void Info(string msg)
        {
            Info(FunctionName, msg);
        }

        public new static void Debug(string msg)
        {
            Debug(FunctionName, msg);
        }

        public static void Error(string msg, Exception ex)
        {
            Error(FunctionName, msg, ex);
        }
    }
}
