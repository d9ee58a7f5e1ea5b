using Xunit;

namespace quarovik.Tests
{
    [Collection("App")]
    public class AppStartTests : AppTest
    {
        public AppStartTests(GatewayFixture gateway) : base(gateway)
        {
        }

        [Fact]
        public void StartShowsTheLoginPage()
        {
            var screen = Phone.Screen;

            Assert.Contains("== LoginPage", screen);
            Assert.Contains("entry #Email", screen);
            Assert.Contains("entry #Password", screen);
            Assert.Contains("entry #Server", screen);
            // The ended-session notice belongs only to a later return to the login page, not to a
            // first start.
            Assert.DoesNotContain("Your session has ended", screen);
        }

        [Fact]
        public void SleepAndResumeWithoutLoginShowsTheEndedSessionNotice()
        {
            Phone.Do("sleep");
            // Resuming without ever logging in still sends the user to the login page with the
            // notice.
            var screen = Phone.Do("resume");

            Assert.Contains("== LoginPage", screen);
            Assert.Contains("Your session has ended. Please sign in again.", screen);
        }

        [Fact]
        public void ResumeAfterTheConnectionDroppedLogsInAgain()
        {
            LoginAndChoose("SRV-WEB01");
            var dropped = quarovik.App.sshconnection;
            // Dropping the connection before sleeping makes resume open a new one; NotSame proves
            // the old object was not kept.
            dropped.Disconnect();

            Phone.Do("sleep");
            Phone.Do("resume");

            Assert.NotSame(dropped, quarovik.App.sshconnection);
            Assert.True(quarovik.App.IsUserLoggedIn());
        }
    }
}
