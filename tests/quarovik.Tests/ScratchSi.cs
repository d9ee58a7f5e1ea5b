using Xamarin.Forms;
using Xunit;
using Xunit.Abstractions;
namespace quarovik.Tests
{
    [Collection("App")]
    public class ScratchSi : AppTest
    {
        readonly ITestOutputHelper o;
        public ScratchSi(GatewayFixture g, ITestOutputHelper o) : base(g) { this.o = o; }
        [Theory]
        [InlineData("SRV-WEB01")]
        [InlineData("SRV-LEGACY02")]
        public void Collectors(string target)
        {
            LoginAndChoose(target);
            var asm = typeof(quarovik.App).Assembly;
            string result = "";
            Device.BeginInvokeOnMainThread(() =>
            {
                foreach (var (type, method) in new[] { ("SystemInfo.Network.NetworkInfoCollector", "LoadAdapters"), ("SystemInfo.Disks.DiskInfoCollector", "LoadDisks") })
                {
                    var c = Activator.CreateInstance(asm.GetType(type), true);
                    var list = (System.Collections.IEnumerable)c.GetType().GetMethod(method).Invoke(c, null);
                    foreach (var m in list)
                        result += type + ": " + string.Join(" | ", m.GetType().GetProperties().Select(p => p.Name + "=" + p.GetValue(m))) + "\n";
                }
            });
            Phone.Do("sleep");
            o.WriteLine(result);
            o.WriteLine(string.Join("\n", Phone.Lines));
            o.WriteLine(GatewayLog);
        }
    }
}
