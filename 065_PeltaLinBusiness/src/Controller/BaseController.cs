/*
 * Turns every controller outcome into a JSON envelope. A successful call is wrapped with its
 * result. A failure is unwrapped, sorted into a data error or an unexpected one, and still sent
 * back through the success path with an error message.
 */
using System;
using PeltaLin.Comm;
using PeltaLin.Comm.Http;
using PeltaLin.Comm.Serialize;
using PeltaLin.Core;
using PeltaLin.Business.Models;

namespace PeltaLin.Business.Controller
{
    public abstract class BaseController : IHttpController
    {
        public bool AfterProcessFail(HttpInvokeArgs args)
        {
            Exception error = args.Error;
            // Reflection-based invocation wraps thrown exceptions, so the inner exception is used
            // to recognise a DataErrorException raised by the action itself.
            if (error is System.Reflection.TargetInvocationException && error.InnerException != null)
                error = error.InnerException;
            DataErrorException dataError = error as DataErrorException;
            FailResponseWrapper response;
            if (dataError != null)
            {
                response = new FailResponseWrapper()
                {
                    errorMessage = dataError.Message,
                };
            }
            else
            {
                // Only unexpected errors are logged; the caller gets a fixed generic message
                // instead of their detail.
                LogUtils.LogError(error);
                response = new FailResponseWrapper()
                {
                    errorMessage = "发生未知异常",
                };
            }
            // Failures go out through the same SetSuccss call as normal results, so clients tell
            // them apart by the success flag in the body.
            args.SetSuccss(HttpResultType.Json, response);
            return true;
        }

        public void AfterProcessSuccess(HttpInvokeArgs args)
        {
            args.SetSuccss(HttpResultType.Json, new SuccessResposeWrapper()
            {
                result = args.Result,
            });
        }
    }    
}
