using BribeRia.HelperClasses;
using Xunit;

namespace BribeRia.Tests
{
    /// <summary>
    /// The texts the pages show for a result code: "Already" (6) takes the page and the action,
    /// and the codes the app returns itself have a text.
    /// </summary>
    public class CoreResultCodesTests
    {
        [Theory]
        [InlineData(1, "RIDEREQUEST", "Already accepted this trip")]
        [InlineData(2, "RIDEREQUEST", "Already rejected this trip")]
        [InlineData(0, "TRIPDETAILS", "Already started this trip")]
        [InlineData(5, "PROGRESSPAGE", "Associate Already Checked In")]
        [InlineData(12, "PROGRESSPAGE", "Already cancelled this trip")]
        [InlineData(1, "HOMEPAGE", "Already")]
        public void AlreadyProcessedTextFollowsPageAndAction(int actionType, string fromPage, string expected)
        {
            Assert.Equal(expected, new ResultCodes().getEnumKey(6, actionType, fromPage));
        }

        [Fact]
        public void NoDataConnectionCodeHasItsText()
        {
            // The home page looks 109 up when the phone has no data connection.
            Assert.Equal("Your Network connection failed to connect", new ResultCodes().getEnumKey(109, 0, "HOMEPAGE"));
        }
    }
}
