using Xunit;
using Xunit.Abstractions;
using Xamarin.Forms;

namespace quarovik.Tests
{
    [Collection("App")]
    public class ProcessTests : AppTest
    {
        readonly ITestOutputHelper output;
        public ProcessTests(GatewayFixture gateway, ITestOutputHelper output) : base(gateway) { this.output = output; }

        void Run(params string[] cmds)
        {
            foreach (var c in cmds)
            {
                output.WriteLine("> " + c);
                output.WriteLine(Phone.Do(c));
            }
        }

        [Fact]
        public void Explore()
        {
            output.WriteLine(LoginAndChoose("SRV-LEGACY02"));
            Run("tap List services", "tap SQL Server (MSSQLSERVER)", "pick pkStartupType disabled", "tap Stop", "answer Yes", "answer OK", "back", "tap SQL Server (MSSQLSERVER)", "back", "menu", "tap List processes", "answer ", "tap PID", "tap CPU");
            Device.BeginInvokeOnMainThread(() => Application.Current.MainPage.Navigation.PushAsync(new quarovik.Views.ProcessDetailPage("1650")));
            Run("tap Kill process", "answer Yes", "answer OK", "back", "menu", "tap Performance");
            output.WriteLine(string.Join("\n", Phone.Lines));
            output.WriteLine(GatewayLog);
        }
    }
}
