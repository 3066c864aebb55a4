/*
 * IsStringVar is true only for 300 through 400 inclusive. The cases probe both edges, where 299
 * and 401 are numeric.
 */
using SystemVariableViewer;
using Xunit;

namespace Tests.SystemVariableViewer
{
    public class SystemVariableViewerTests
    {
        [Theory]
        [InlineData(299, false)]
        [InlineData(300, true)]
        [InlineData(400, true)]
        [InlineData(401, false)]
        public void IsStringVar_FollowsTheStringRange(int number, bool isString)
        {
            Assert.Equal(isString, new SystemVariable { InputVar = number }.IsStringVar);
        }
    }
}
