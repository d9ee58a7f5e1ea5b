using Xunit;
using Xunit.Abstractions;
using Xamarin.Forms;

namespace quarovik.Tests
{
    [Collection("App")]
    public class ServiceTests : AppTest
    {
        readonly ITestOutputHelper output;
        public ServiceTests(GatewayFixture gateway, ITestOutputHelper output) : base(gateway) { this.output = output; }

        [Fact]
        public void Explore()
        {
            var s = LoginAndChoose("SRV-WEB01");
            output.WriteLine(s);
            foreach (var c in new[] { "tap List services", "search ServiceSearchBar print", "search ServiceSearchBar ", "tap Sort Run", "tap Warnings", "tap SortButton", "tap SortButton", "tap World Wide Web Publishing Service", "pick pkStartupType manual", "tap Stop", "answer Yes", "answer OK", "back", "tap World Wide Web Publishing Service", "tap Start", "answer Yes", "answer OK" })
            {
                output.WriteLine("> " + c);
                output.WriteLine(Phone.Do(c));
            }
            output.WriteLine(string.Join("\n", Phone.Lines));
            output.WriteLine(GatewayLog);
        }
    }
}
