using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xunit;

namespace quarovik.Tests
{
    // System information (SystemInfoListPage): OS facts, local users, RDP sessions, a group's members.
    // SRV-WEB01 answers WinRM, so the app sends its shell forms; SRV-LEGACY02 only WMI, so its WMI forms.
    [Collection("App")]
    public class SystemInfoTests : AppTest
    {
        public SystemInfoTests(GatewayFixture gateway) : base(gateway)
        {
        }

        private string OpenSystemInfo(string target, string entry)
        {
            LoginAndChoose(target);
            Open("System information");
            return Phone.Do("tap " + entry);
        }

        /// <summary>
        /// Compares text on both sides, so an int id matches a stored number. Returns null when no
        /// item matches.
        /// </summary>
        private JObject Item(string target, string section, string key, object value) =>
            Fleet.Target(target)[section].Cast<JObject>().FirstOrDefault(i => i[key].ToString() == value.ToString());

        [Fact]
        public void OsInformationShowsTheLinuxWindowsAndInfoGroups()
        {
            var screen = OpenSystemInfo("SRV-WEB01", "OS情報");

            Assert.Contains("-- LINUX/MAC --", screen);
            // Values keep the spacing of the command output.
            Assert.Contains("row: MemTotal |        8148348 kB", screen);
            Assert.Contains("-- WINDOWS --", screen);
            Assert.Contains("row: System Manufacturer |  Dell Inc.", screen);
            Assert.Contains("-- INFO --", screen);
            Assert.Contains("row: Memory          : 32.00", screen);
        }

        [Fact]
        public void OsInformationOfAnUnreachableTargetShowsTheError()
        {
            var screen = OpenSystemInfo("SRV-GONE", "OS情報");

            Assert.Contains("alert \"Error\": Error executing command/s.", screen);
            // On error, no group of facts is shown.
            Assert.DoesNotContain("-- WINDOWS --", screen);
        }

        [Fact]
        public void LocalUsersAndAUsersDetails()
        {
            // A disabled account whose password its user may still change.
            Item("SRV-WEB01", "users", "name", "Guest")["passwordChangeable"] = true;
            var screen = OpenSystemInfo("SRV-WEB01", "ローカルユーザ");
            Assert.Contains("row: Administrator | Caption1 | True | Caption2 | Built-in account for administering", screen);

            screen = Phone.Do("tap Guest");

            Assert.Contains("== LocalUserDetailPage", screen);
            Assert.Contains("label: Built-in account for guest access to the computer/domain", screen);
            // Any row index may lie between a field's label and its value.
            Assert.Matches(@"label: Field8:\s+\[\d+\] label: True", screen);
            Assert.Matches(@"label: Field10:\s+\[\d+\] label: True", screen);
            // A disabled user is offered Enable only.
            Assert.Contains("button #btnenable: Enable User", screen);
            Assert.DoesNotContain("Disable User", screen);
        }

        [Fact]
        public void DisableThenEnableChangesTheUser()
        {
            OpenSystemInfo("SRV-WEB01", "ローカルユーザ");
            Phone.Do("tap Administrator");
            Phone.Do("tap Disable User");
            // The fleet changes as soon as the tap is made.
            Assert.True((bool)Item("SRV-WEB01", "users", "name", "Administrator")["disabled"]);

            // Going back twice and reopening makes the details page read the new state.
            Phone.Do("back");
            Phone.Do("back");
            Phone.Do("tap ローカルユーザ");
            var screen = Phone.Do("tap Administrator");
            Assert.Contains("button #btnenable: Enable User", screen);
            Phone.Do("tap Enable User");

            Assert.False((bool)Item("SRV-WEB01", "users", "name", "Administrator")["disabled"]);
            Assert.Contains("exec: ssh SRV-WEB01 disable user Administrator", GatewayLog);
        }

        [Fact]
        public void WmiTargetListsItsUsersAndGetsTheAlertInsteadOfDisabling()
        {
            var screen = OpenSystemInfo("SRV-LEGACY02", "ローカルユーザ");
            Assert.Contains("row: sqlsvc | SQL Service | Caption1 | OK | Caption2 | SRV-LEGACY02\\sqlsvc", screen);
            Phone.Do("tap sqlsvc");

            screen = Phone.Do("tap Disable User");

            Assert.Contains("alert \"اخطار\": حساب غیر فعال نمی شود [تایید]", screen);
            // The WMI target only gets the alert: nothing is sent and the account stays enabled.
            Assert.DoesNotContain("disable user", GatewayLog);
            Assert.False((bool)Item("SRV-LEGACY02", "users", "name", "sqlsvc")["disabled"]);
        }

        [Fact]
        public void SessionsAndRemote()
        {
            var screen = OpenSystemInfo("SRV-LEGACY02", "RDPセッション");
            Assert.Contains("row: administrator | State | Active | Session Id | pid.1", screen);
            Assert.DoesNotContain("No sessions found", screen);

            Phone.Do("tap Action");
            Assert.Contains("alert \"Remote\": Do you want to remote the user ? [Yes] [No]", Phone.Do("answer Remote"));
            Phone.Do("answer Yes");

            Assert.Contains("toast: Remote successful", Phone.Lines);
            // Remoting ends session 1, which removes it from the fleet.
            Assert.Null(Item("SRV-LEGACY02", "sessions", "id", 1));

            // The list is not reloaded: the ended session is still shown, and removing it again fails.
            Phone.Do("tap Action");
            Phone.Do("answer Remote");
            Phone.Do("answer Yes");
            // Only the start of the toast is fixed; the error text follows it.
            Assert.Contains(Phone.Lines, l => l.StartsWith("toast: Remote unsuccessful due to the error."));
        }

        [Fact]
        public void SessionsOfTheShellFormShowNoSessionsFound()
        {
            // That form names no target; the gateway itself holds no sessions.
            var screen = OpenSystemInfo("SRV-WEB01", "RDPセッション");

            Assert.Contains("label: No sessions found", screen);
            Assert.DoesNotContain("button: Action", screen);
        }

        [Fact]
        public void AGroupsMembers()
        {
            LoginAndChoose("SRV-WEB01");
            Open("System information");

            // The groups list stops at its hidden-string command, so the page gets its group as the list would give it.
            Device.BeginInvokeOnMainThread(() => Application.Current.MainPage.Navigation.PushAsync(
                new Views.LocalGroupDetailPage(new Models.LocalGroupModel { Name = "Administrators", Description = "Full access" })));
            // "sleep" lets the pushed page load its members before the screen is read.
            var screen = Phone.Do("sleep");

            Assert.Contains("== LocalGroupDetailPage", screen);
            Assert.Contains("label: Full access", screen);
            Assert.Contains("row: Administrator", screen);
            Assert.Contains("row: CORP\\Domain Admins", screen);
            // Members are read with the group name qualified by the target.
            Assert.Contains("exec: net localgroup \"SRV-WEB01\\Administrators\" /domain", GatewayLog);
        }
    }
}
