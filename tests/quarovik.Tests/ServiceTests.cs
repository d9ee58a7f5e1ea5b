using Xunit;

namespace quarovik.Tests
{
    [Collection("App")]
    public class ServiceTests : AppTest
    {
        public ServiceTests(GatewayFixture gateway) : base(gateway) { }

        /// <summary>
        /// Logs in, lists the target's services and taps one by display name, returning the details
        /// screen.
        /// </summary>
        private string OpenService(string target, string displayName)
        {
            LoginAndChoose(target);
            Open("List services");
            return Phone.Do("tap " + displayName);
        }

        [Fact]
        public void ListsSearchesAndPutsWarningsFirst()
        {
            LoginAndChoose("SRV-WEB01");
            var screen = Open("List services");
            // The toolbar shows the number of listed services: 3 here, 1 after the search.
            Assert.Contains("toolbar: (3", screen);
            // A warning image lies between the Print Spooler and Windows Update rows.
            Assert.Matches(@"row: Print Spooler\s+\[8\] image: warning.png\s+\[9\] row: Windows Update", screen);

            // The search matches regardless of case: "PRINT " still finds Print Spooler and
            // nothing else.
            screen = Phone.Do("search ServiceSearchBar PRINT ");
            Assert.Contains("toolbar: (1", screen);
            Assert.DoesNotContain("Windows Update", screen);

            // An emptied search brings back the full list.
            screen = Phone.Do("search ServiceSearchBar ");
            Assert.Contains("toolbar: (3", screen);

            screen = Phone.Do("tap Warnings");
            // Tapping Warnings moves Print Spooler up to [6].
            Assert.Contains("[6] row: Print Spooler", screen);
        }

        [Fact]
        public void ShowsAServiceAndOffersStopWhenItRuns()
        {
            var screen = OpenService("SRV-WEB01", "World Wide Web Publishing Service");
            Assert.Contains("row: STATE | Running", screen);
            Assert.Contains(@"row: BINARY_PATH_NAME | C:\Windows\system32\svchost.exe -k iissvcs", screen);
            Assert.Contains("button #btnStop: Stop", screen);
            Assert.DoesNotContain("btnStart", screen);
            // Details are read with net rpc using the service name W3SVC, not the display name.
            Assert.Contains("exec: net rpc -S 'SRV-WEB01' service status 'W3SVC' -N", GatewayLog);
        }

        [Fact]
        public void ListsTheServicesWhenARowHasNoDisplayName()
        {
            // One blank display name must neither raise an alert nor drop the other rows.
            Fleet.Target("SRV-WEB01")["services"][2]["displayName"] = "";
            LoginAndChoose("SRV-WEB01");
            var screen = Open("List services");
            Assert.DoesNotContain("alert", screen);
            Assert.Contains("row: Print Spooler", screen);
        }

        [Fact]
        public void AFailedListShowsOneAlert()
        {
            LoginAndChoose("SRV WEB01");
            Assert.Contains("alert \"Error\": Unable to retrieve services in target machine!", Open("List services"));
            // After Back, no second alert follows the first one.
            Assert.DoesNotContain("alert", Phone.Do("answer Back"));
        }

        [Fact]
        public void SearchingAfterAFailedListShowsNoServices()
        {
            LoginAndChoose("SRV-GONE");
            Open("List services");
            Phone.Do("answer Back");
            // A list that never loaded gives the empty message for a submitted search and for
            // typed text alike.
            Assert.Contains("No services found", Phone.Do("search ServiceSearchBar web"));
            Assert.Contains("No services found", Phone.Do("type ServiceSearchBar "));
        }

        [Fact]
        public void StartingAfterTheConnectionDroppedShowsAnAlert()
        {
            OpenService("SRV-WEB01", "Print Spooler");
            // The connection is dropped after the page loaded, so only the start command meets it.
            quarovik.App.sshconnection.Disconnect();
            Phone.Do("tap Start");
            Assert.Contains("alert \"Null!\": Something went wrong!", Phone.Do("answer Yes"));
        }

        [Fact]
        public void StopThenStartChangesTheState()
        {
            OpenService("SRV-WEB01", "World Wide Web Publishing Service");
            Phone.Do("tap Stop");
            // Stop titles its alert "Alert", while Start titles its alert "Alert!".
            Assert.Contains("alert \"Alert\": Done Successfully!!!", Phone.Do("answer Yes"));
            Phone.Do("answer OK");
            // The new state is read by reopening the details page.
            Phone.Do("back");
            var screen = Phone.Do("tap World Wide Web Publishing Service");
            Assert.Contains("row: STATE | Stopped", screen);

            Phone.Do("tap Start");
            Assert.Contains("alert \"Alert!\": Done Successfully!!!", Phone.Do("answer Yes"));
            Phone.Do("answer OK");
            Phone.Do("back");
            Assert.Contains("row: STATE | Running", Phone.Do("tap World Wide Web Publishing Service"));
        }

        [Fact]
        public void ChangesTheStartupTypeInTheWmiForm()
        {
            OpenService("SRV-LEGACY02", "SQL Server (MSSQLSERVER)");
            Phone.Do("pick pkStartupType manual");
            // For the WMI target, Manual becomes sc.exe's "start= demand".
            Assert.Contains(@"exec: sc.exe '\\SRV-LEGACY02' config MSSQLSERVER start= demand", GatewayLog);
            Phone.Do("back");
            Assert.Contains("row: START_TYPE | Manual", Phone.Do("tap SQL Server (MSSQLSERVER)"));
        }

        [Fact]
        public void ChangesTheStartupTypeInTheWinRmForm()
        {
            OpenService("SRV-WEB01", "Windows Update");
            Phone.Do("pick pkStartupType disabled");
            // For the WinRM target, the picked value goes to Set-Service unchanged.
            Assert.Contains("exec: Set-Service -ComputerName 'SRV-WEB01' -Name wuauserv -StartupType disabled", GatewayLog);
            Phone.Do("back");
            Assert.Contains("row: START_TYPE | Disabled", Phone.Do("tap Windows Update"));
        }

        [Fact]
        public void TheDemoVersionRefusesToStopAService()
        {
            OpenService("SRV-WEB01", "World Wide Web Publishing Service");
            App.demoVersion = true;
            Assert.Contains("alert \"Demo Version\": Buy full version to continue!", Phone.Do("tap Stop"));
            Phone.Do("answer OK");
            // The refusal leaves the service running in the fleet.
            Assert.Equal("Running", (string)Fleet.Target("SRV-WEB01")["services"][0]["status"]);
        }
    }
}
