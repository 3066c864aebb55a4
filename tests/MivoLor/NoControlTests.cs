/*
 * Checks that when no control is running, a CNCPipe is not constructed and a parameter request
 * returns ERROR_PIPE_IS_BROKEN.
 */
using MivoLor;
using Xunit;

namespace Tests.MivoLor
{
    [Collection("control")]
    public class NoControlTests
    {
        [Fact]
        public void WithoutControl_PipeIsNotConstructedAndRequestsReportBrokenPipe()
        {
            var pipe = new CNCPipe();

            Assert.False(pipe.IsConstructed());
            Assert.Equal(CNCPipe.ReturnCode.ERROR_PIPE_IS_BROKEN, pipe.parameter.GetMachineParameterValue(1, out _));
        }
    }
}
