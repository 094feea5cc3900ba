using BribeRia.HelperClasses;
using Xunit;

namespace BribeRia.Tests
{
    /// <summary>
    /// The texts the pages show for a result code: "Already" (6) takes the page and the action,
    /// the codes the app returns itself have a text, and any other code reads as an error.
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
        public void NoDataConnectionCodeHasItsTextAndAnUnlistedCodeAnErrorText()
        {
            // The home page looks 109 up when the phone has no data connection.
            Assert.Equal("Your Network connection failed to connect", new ResultCodes().getEnumKey(109, 0, "HOMEPAGE"));
            // A code the table lacks reads as something gone wrong.
            Assert.StartsWith("Oops !!! something went wrong.", new ResultCodes().getEnumKey(97, 0, "HOMEPAGE"));
        }
    }
}
