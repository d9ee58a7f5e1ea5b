using Xunit;
using Xunit.Abstractions;

namespace quarovik.Tests
{
    [Collection("App")]
    public class NetworkToolTests : AppTest
    {
        readonly ITestOutputHelper output;
        public NetworkToolTests(GatewayFixture gateway, ITestOutputHelper output) : base(gateway) { this.output = output; }

        [Fact]
        public void Explore()
        {
            LoginAndChoose("SRV-WEB01");
            output.WriteLine(Open("Network tools"));
            output.WriteLine(Phone.Do("tap Ping"));
            output.WriteLine(Phone.Do("answer OK"));
            output.WriteLine(Phone.Do("type ipaddress 10.0.0.20"));
            output.WriteLine(Phone.Do("tap Ping"));
            output.WriteLine(Phone.Do("back"));
            output.WriteLine(Phone.Do("type port 1433"));
            output.WriteLine(Phone.Do("tap TCP port test"));
            output.WriteLine(Phone.Do("back"));
            output.WriteLine(Phone.Do("tap Tracert"));
            output.WriteLine(Phone.Do("back"));
            output.WriteLine(Phone.Do("tap Netstat"));
            output.WriteLine(string.Join("\n", Phone.Lines));
            output.WriteLine(GatewayLog);
        }

        [Fact]
        public void Explore2()
        {
            LoginAndChoose("2222");
            output.WriteLine(Open("Network tools"));
            output.WriteLine(Phone.Do("tap Netstat"));
            Phone.Quit();
            Restart();
            LoginAndChoose("SRV-LEGACY02");
            output.WriteLine(Open("Network tools"));
            output.WriteLine(Phone.Do("type ipaddress 10.0.0.20"));
            output.WriteLine(Phone.Do("tap Ping"));
            output.WriteLine(Phone.Do("answer OK"));
            output.WriteLine(Phone.Do("tap Tracert"));
            output.WriteLine(Phone.Do("back"));
            output.WriteLine(Phone.Do("tap Netstat"));
            output.WriteLine(string.Join("\n", Phone.Lines));
            output.WriteLine(GatewayLog);
        }
    }
}
