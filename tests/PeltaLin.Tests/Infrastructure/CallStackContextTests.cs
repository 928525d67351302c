/*
 * Checks that CallStackContext.Open gives its delegate a context of its own and that nested
 * contexts keep separate trace ids. It also checks that the enclosing context, or none at all, is
 * current again once Open returns.
 */
using PeltaLin.Infrastructure.Data;
using Xunit;

namespace PeltaLin.Tests.Infrastructure
{
    public class CallStackContextTests
    {
        [Fact]
        public void TraceIdLivesOnlyInsideOpenAndOuterContextComesBack()
        {
            string outerId = null, innerId = null, outerAfterInner = null;
            CallStackContext.Open(() =>
            {
                outerId = CallStackContext.current.GetTraceIdWithInit();
                CallStackContext.Open(() =>
                {
                    CallStackContext.current.SetTraceId("carried");
                    innerId = CallStackContext.current.GetTraceIdWithInit();
                });
                outerAfterInner = CallStackContext.current.GetTraceIdWithInit();
            });

            Assert.False(string.IsNullOrEmpty(outerId));
            Assert.Equal("carried", innerId);
            // The inner SetTraceId left the outer context's id unchanged.
            Assert.Equal(outerId, outerAfterInner);
            Assert.Null(CallStackContext.current);
        }
    }
}
