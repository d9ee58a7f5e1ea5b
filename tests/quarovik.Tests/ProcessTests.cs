using System;
using System.Linq;
using System.Threading.Tasks;
using PhoneHost;
using quarovik.ViewModels;
using quarovik.Views;
using Xamarin.Forms;
using Xunit;

namespace quarovik.Tests
{
    [Collection("App")]
    public class ProcessTests : AppTest
    {
        public ProcessTests(GatewayFixture gateway) : base(gateway) { }

        // Opens a process's details as ProcessPage does for a tapped row (its list never fills: hidden strings).
        // The app does nothing on sleep; the phone then shows the page pushed.
        private string OpenProcess(string pid)
        {
            // Xamarin.Forms navigation has to run on the main thread, so the push is queued there
            // rather than run on the test thread.
            Device.BeginInvokeOnMainThread(() => Application.Current.MainPage.Navigation.PushAsync(new ProcessDetailPage(pid)));
            return Phone.Do("sleep");
        }

        [Fact]
        public void ShowsAProcessAndKillsIt()
        {
            LoginAndChoose("SRV-WEB01");
            var screen = OpenProcess("4120");
            Assert.Contains("row: Name | w3wp", screen);
            Assert.Contains(@"row: Path | C:\Windows\System32\inetsrv\w3wp.exe", screen);

            Assert.Contains("alert \"Kill process\": Kill process?", Phone.Do("tap Kill process"));
            Assert.Contains("alert \"Alert!\": Done Successfully!!!", Phone.Do("answer Yes"));
            Assert.DoesNotContain("Kill process", Phone.Do("answer OK"));
            // Killing removes the process from the fleet, so the list ends up empty only because
            // 4120 was the target's one process.
            Assert.Empty(Fleet.Target("SRV-WEB01")["processes"]);
        }

        [Fact]
        public void AFailedKillKeepsTheButton()
        {
            LoginAndChoose("SRV-WEB01");
            OpenProcess("4120");
            // The process goes after the page has loaded, so the page still offers the kill and it
            // fails at the gateway.
            Fleet.Target("SRV-WEB01")["processes"][0].Remove();
            Phone.Do("tap Kill process");
            Assert.Contains("alert \"Alert!\": Cannot find a process with the process identifier 4120.", Phone.Do("answer Yes"));
            // On failure the button stays, unlike the success path where it is gone once the alert
            // is answered.
            Assert.Contains("button #killButton: Kill process", Phone.Do("answer OK"));
        }

        [Fact]
        public void TheDemoVersionRefusesToKill()
        {
            LoginAndChoose("SRV-WEB01");
            OpenProcess("4120");
            App.demoVersion = true;
            Assert.Contains("alert \"Different processes\": Not in DEMO version", Phone.Do("tap Kill process"));
            // The refusal happens before anything is sent: no Stop-Process reaches the gateway
            // log.
            Assert.DoesNotContain("Stop-Process", GatewayLog);
        }

        [Fact]
        public void TheProcessListStopsAtItsHiddenAlert()
        {
            LoginAndChoose("SRV-WEB01");
            // The list command is hidden text around the target, so the gateway gets the bare name and
            // refuses it; the error alert has no button text, which Xamarin.Forms refuses in turn.
            var crash = Assert.Throws<AppCrashedException>(() => Open("List processes"));
            Assert.IsType<ArgumentNullException>(crash.InnerException);
            // Removing "\r" makes the check hold for CRLF and LF logs. The newline right after the
            // name shows the bare name was all that was sent.
            Assert.Contains("exec: SRV-WEB01\n", GatewayLog.Replace("\r", ""));
        }

        [Fact]
        public void PerformanceReadsTheFiguresThenStopsAtItsHiddenBindingPaths()
        {
            LoginAndChoose("SRV-WEB01");
            var viewModel = new PerfmonViewModel();
            var read = new TaskCompletionSource<bool>();
            // GetPerfmon runs on the main thread. The TaskCompletionSource carries its result
            // back, and .Result blocks the test until it is set.
            Device.BeginInvokeOnMainThread(() => read.SetResult(viewModel.GetPerfmon()));
            Assert.True(read.Task.Result);
            var figures = viewModel.Perfmodels;
            Assert.Equal(new[] { "37", "01.01:01:01", "4", "3", "1", "1500.5", "500.25" },
                new[] { figures.Cpu, figures.Uptime, figures.Availablebytes, figures.Committedbytes, figures.Diskwrite, figures.ReceivedByte, figures.SentByte });

            // Reading the figures succeeds, but opening the page itself crashes on a binding with
            // an empty path.
            var crash = Assert.Throws<AppCrashedException>(() => Open("Performance"));
            Assert.Contains("path cannot be an empty string", crash.InnerException.Message);
            Assert.Contains(nameof(PerfmonPage), crash.InnerException.StackTrace);
        }
    }
}
