/*
 * CheckRangeDouble clamps into [0, 10]. 12 is stored as 10 and -1 as 0, both reported as failures,
 * while 5 is kept and succeeds.
 */
using Limit = Wizard.Utility.Validation.Limit;
using Xunit;

namespace Tests.Wizard
{
    public class WizardTests
    {
        [Theory]
        [InlineData(12, 10, false)]
        [InlineData(-1, 0, false)]
        [InlineData(5, 5, true)]
        public void RangeCheck_ClampsOutsideValuesAndFailsThem(double value, double stored, bool success)
        {
            var result = Limit.CheckRangeDouble(new Limit.LimitCheckDouble { lowRange = 0, highRange = 10, storeValue = value });

            Assert.Equal(stored, result.storeValue);
            Assert.Equal(success, result.success);
        }
    }
}
