using Xunit;
using Xunit.Abstractions;

namespace quarovik.Tests
{
    [Collection("App")]
    public class DriveTests : AppTest
    {
        readonly ITestOutputHelper output;
        public DriveTests(GatewayFixture gateway, ITestOutputHelper output) : base(gateway) { this.output = output; }

        [Fact]
        public void Explore()
        {
            output.WriteLine(LoginAndChoose("SRV-WEB01"));
            output.WriteLine(Phone.Screen);
            output.WriteLine(Open("List drives"));
            output.WriteLine(Phone.Do("tap C"));
            output.WriteLine(Phone.Do("tap Users"));
            output.WriteLine(Phone.Do("tap Public"));
            output.WriteLine(Phone.Do("back"));
            output.WriteLine(Phone.Do("back"));
            output.WriteLine(Phone.Do("tap 8"));
            output.WriteLine(Phone.Do("answer Delete"));
            output.WriteLine(Phone.Do("answer Yes"));
            output.WriteLine(Phone.Do("tap 10"));
            output.WriteLine(Phone.Do("answer Rename"));
            output.WriteLine(Phone.Do("answer new.log"));
            output.WriteLine(Phone.Do("back"));
            output.WriteLine(Phone.Do("tap C"));
            output.WriteLine(string.Join("\n", Phone.Lines));
            output.WriteLine(GatewayLog);
        }
    }
}
