using Xunit;

namespace quarovik.Tests
{
    [Collection("App")]
    public class ReportTests : AppTest
    {
        public ReportTests(GatewayFixture gateway) : base(gateway)
        {
        }

        // Logs in, chooses the target and opens the reports page from the menu.
        private void OpenReports(string target)
        {
            LoginAndChoose(target);
            Open("Reports");
        }

        [Fact]
        public void ForcedRebootListsTheNewRebootEvent()
        {
            OpenReports("SRV-WEB01");
            Phone.Do("type entMessage weekly");

            var screen = Phone.Do("tap \"Force Windows Reboot\"");

            Assert.Contains("wssh SRV-WEB01 pwsh -noprofile -nologo -executionpolicy Bypass weekly", GatewayLog);
            Assert.Contains("== ReportServerRebootPage \"SRV-WEB01\"", screen);
            Assert.Matches(@"\[1\] row: \d{4}-\d\d-\d\dT[\d:]+ \| weekly", screen);
            Assert.Contains("[2] row: 2024-05-02T03:10:00 | Updates", screen);
        }

        [Fact]
        public void WmiTargetRebootsWithTheDefaultNoteInTheSshForm()
        {
            OpenReports("SRV-LEGACY02");

            var screen = Phone.Do("tap \"Force Windows Reboot\"");

            Assert.Contains("ssh galmebex@SRV-LEGACY02 \"pwsh -noprofile -nologo -executionpolicy Bypass Force Windows Reboot \"", GatewayLog);
            Assert.Matches(@"\[1\] row: \S+ \| Force", screen);
            Assert.Single(Fleet.Target("SRV-LEGACY02")["rebootEvents"]);
        }

        [Fact]
        public void RebootOfAnUnreachableTargetShowsTheConnectionAlert()
        {
            OpenReports("SRV-GONE");

            var screen = Phone.Do("tap \"Force Windows Reboot\"");

            Assert.Contains("alert \"Connection error\": Connection to server failed", screen);
        }

        [Fact]
        public void RemoteDesktopReportStopsAtItsAlert()
        {
            OpenReports("SRV-WEB01");

            var screen = Phone.Do("tap \"Remote Desktop Issue\"");

            Assert.Contains("== ReportRDPPage", screen);
            Assert.Contains("alert \"Error\": Error has occured during this call.", screen);
        }

        [Fact]
        public void LoginReportStopsAtItsAlertAndShowsNoData()
        {
            OpenReports("SRV-WEB01");
            Phone.Do("tap \"Windows Login Issue\"");

            var screen = Phone.Do("answer Ok");

            Assert.Contains("alert \"Error\": Error has occured during this call.", string.Join("\n", Phone.Lines));
            Assert.Contains("label: No data", screen);
        }
    }
}
