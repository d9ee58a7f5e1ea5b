using System.Globalization;
using System.Text.RegularExpressions;
using Xunit;

namespace quarovik.Tests
{
    [Collection("App")]
    public class LoginTests : AppTest
    {
        public LoginTests(GatewayFixture gateway) : base(gateway)
        {
        }

        [Fact]
        public void LoginShowsTheTargetPage()
        {
            var screen = Login();

            Assert.Contains("== TargetPage", screen);
            Assert.DoesNotContain("alert", screen);
        }

        [Fact]
        public void WrongPasswordShowsTheAuthenticationAlertAndStays()
        {
            var screen = Login(password: "wrong");

            Assert.Contains("alert \"Error\": Authentication failed, please check your connection information", screen);
            Assert.Contains("== LoginPage", screen);
        }

        [Fact]
        public void NonProductionGatewayShowsItsAlertAndStays()
        {
            // The gateway then reports itself as not production, and the login is refused.
            Fleet.Gateway["production"] = false;

            var screen = Login();

            Assert.Contains("alert \"Error\": non-prod gateway detected", screen);
            Assert.Contains("== LoginPage", screen);
        }

        [Fact]
        public void RememberMeKeepsThePasswordForTheNextStart()
        {
            Phone.Do("check CheckRememberMe");
            Login();

            var screen = Restart();

            // The restarted login page fills the password entry, shown as one star per character.
            Assert.Contains("entry #Password: " + new string('*', Password.Length), screen);
        }

        [Fact]
        public void RememberMeTickedAfterThePasswordLogsIn()
        {
            Phone.Do("type Email " + User);
            Phone.Do("type Password " + Password);
            // Ticking Remember me after the password is typed must not disturb the login.
            Phone.Do("check CheckRememberMe");
            Phone.Do("type Server 127.0.0.1");

            var screen = Phone.Do("tap Login");

            Assert.Contains("== TargetPage", screen);
        }

        [Fact]
        public void ACommaDecimalLocaleReadsTheGatewayVersion()
        {
            var culture = CultureInfo.DefaultThreadCurrentCulture;
            // Under fr-FR the comma is the decimal separator, and the gateway's version must still
            // be read.
            CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("fr-FR");
            try
            {
                var screen = Login();

                Assert.Contains("== TargetPage", screen);
            }
            finally
            {
                // Restored in finally, since every test shares this process.
                CultureInfo.DefaultThreadCurrentCulture = culture;
            }
        }

        [Fact]
        public void AddingAndChoosingATargetOpensTheMenu()
        {
            var screen = LoginAndChoose("SRV-WEB01");

            Assert.Contains("== MenuPage", screen);
            Assert.Contains("User: Test User", screen);
            Assert.Equal(10, Regex.Matches(screen, @"\] row: ").Count);
            Assert.Equal("SRV-WEB01", App.loginViewModel.Target);
            // SRV-WEB01 answers normally, so the WMI form is not chosen.
            Assert.False(App.loginViewModel.isWMI);
        }

        [Fact]
        public void ATargetAnsweringOnlyWmiChoosesTheWmiForm()
        {
            LoginAndChoose("SRV-LEGACY02");

            // SRV-LEGACY02 answers only WMI, so the app switches to that form.
            Assert.True(App.loginViewModel.isWMI);
        }

        [Fact]
        public void TheTargetEntryShowsTheSavedTargets()
        {
            LoginAndChoose("SRV-WEB01");

            var screen = Open("Target");

            Assert.Contains("== TargetPage", screen);
            Assert.Contains("row: SRV-WEB01", screen);
        }

        [Fact]
        public void LogoutShowsTheLoginPage()
        {
            LoginAndChoose("SRV-WEB01");

            var screen = Phone.Do("tap Logout");

            Assert.Contains("== LoginPage", screen);
            // Logout shows the same ended-session notice as a resume without login.
            Assert.Contains("Your session has ended. Please sign in again.", screen);
        }
    }
}
