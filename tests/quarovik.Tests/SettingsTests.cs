using PhoneHost;
using Plugin.InAppBilling;
using Xunit;

namespace quarovik.Tests
{
    [Collection("App")]
    public class SettingsTests : AppTest
    {
        public SettingsTests(GatewayFixture gateway) : base(gateway)
        {
        }

        [Fact]
        public void PurchaseIsRefusedAndThePlanStaysTheFreeOne()
        {
            Phone.Do("tap SettingsImg");
            Phone.Do("tap \"5GB / Month\"");

            var screen = Phone.Do("tap \"Purchase unlock\"");
            Phone.Do("answer OK");
            Phone.Do("back");
            Phone.Do("back");

            // The store refuses the purchase, so the plan stays at the free 200MB one.
            Assert.Contains("alert \"Error\": The store refused the purchase", screen);
            Assert.Contains("[1] cell: 200MB / Month", Phone.Do("tap SettingsImg"));
        }

        [Fact]
        public void OwnedPlanFoundAtStartShowsInSettingsAndFeedback()
        {
            // A new data directory gives a second phone with no saved state. The callback hands
            // the billing plugin an owned 6-month product at start.
            var dataDir = Path.Combine(Path.GetTempPath(), "quarovik-tests", Guid.NewGuid().ToString("N"));
            // "using" disposes this second phone when the test ends.
            using var phone = Phone.Start(dataDir, () => ((InAppBillingImplementation)CrossInAppBilling.Current).GiveOwnedProduct("subscription.6month"));

            var screen = phone.Do("tap SettingsImg");
            phone.Do("tap \"Send Feedback\"");

            Assert.Contains("[1] cell: 5GB / 6Months", screen);
            // Feedback names the plan in its short form, 5GB/6Months.
            Assert.Contains(phone.Lines, l => l.Contains("(5GB/6Months) send feedbacks as below:"));
        }

        [Fact]
        public void SendFeedbackComposesTheMail()
        {
            Phone.Do("tap SettingsImg");

            Phone.Do("tap \"Send Feedback\"");

            // With no owned product, the feedback mail names the free 200MB plan.
            Assert.Contains(Phone.Lines, l => l.StartsWith("mail to feedback@support.example: ") && l.Contains("(200MB/Month) send feedbacks as below:"));
        }

        [Fact]
        public void SettingsFromTheMenuShowsTheFingerprint()
        {
            LoginAndChoose("SRV-WEB01");

            var screen = Open("Settings");

            // Only the key type is fixed; the fingerprint after it is not checked.
            Assert.Contains("cell: ecdsa-sha2-nistp256 ", screen);
        }

        [Fact]
        public void StorePagesAndWebPagesOpen()
        {
            Phone.Do("tap SettingsImg");

            Phone.Do("tap \"Rate App\"");
            Phone.Do("tap \"Rate in Store\"");
            var screen = Phone.Do("tap FAQ");

            // Only the package prefix is checked.
            Assert.Contains(Phone.Lines, l => l.StartsWith("store review page com."));
            Assert.Contains(Phone.Lines, l => l.StartsWith("store listing com."));
            Assert.Contains("web view topic_faq", screen);
        }
    }
}
