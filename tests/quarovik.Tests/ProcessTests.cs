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
            output.WriteLine(LoginAndChoose("SRV-WEB01"));
            Device.BeginInvokeOnMainThread(() => Application.Current.MainPage.Navigation.PushAsync(new quarovik.Views.ProcessDetailPage("4120")));
            Run("sleep", "tap Kill process", "answer Yes", "answer OK");
            Device.BeginInvokeOnMainThread(() => Application.Current.MainPage.Navigation.PushAsync(new quarovik.Views.ProcessDetailPage("4120")));
            Run("sleep", "answer OK", "back");
            var vm = new quarovik.ViewModels.PerfmonViewModel();
            var read = new System.Threading.Tasks.TaskCompletionSource<bool>();
            Device.BeginInvokeOnMainThread(() => read.SetResult(vm.GetPerfmon()));
            output.WriteLine(read.Task.Result + " " + Newtonsoft.Json.JsonConvert.SerializeObject(vm.Perfmodels));
            try { Run("menu", "tap Performance"); } catch (System.Exception e) { output.WriteLine(e.ToString()); }
            output.WriteLine(string.Join("\n", Phone.Lines));
            output.WriteLine(GatewayLog);
        }
    }
}
