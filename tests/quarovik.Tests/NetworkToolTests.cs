using Xunit;

namespace quarovik.Tests
{
    // The network tools of NetworkToolListPage: ping, TCP port test, tracert and netstat on the target.
    [Collection("App")]
    public class NetworkToolTests : AppTest
    {
        public NetworkToolTests(GatewayFixture gateway) : base(gateway) { }

        // Logs in to the target, opens the network tools, types the host (and port) and taps the tool.
        private string Run(string tool, string host, string port = "", string target = "SRV-WEB01")
        {
            LoginAndChoose(target);
            Open("Network tools");
            Phone.Do("type ipaddress " + host);
            // The port is typed even when empty, which PortTestNeedsPort relies on to get its
            // alert.
            Phone.Do("type port " + port);
            return Phone.Do("tap " + tool);
        }

        [Fact]
        public void PingShowsReplies()
        {
            Assert.Contains("Reply from 10.0.0.20: bytes=32 time=2ms", Run("Ping", "10.0.0.20"));
        }

        [Fact]
        public void PingOfSilentHostTimesOut()
        {
            Assert.Contains("label: Request timed out.", Run("Ping", "10.9.9.9"));
        }

        [Fact]
        public void PortTestShowsOpenPort()
        {
            Assert.Contains("label: 10.0.0.20:1433 is open", Run("TCP port test", "10.0.0.20", "1433"));
        }

        [Fact]
        public void PortTestShowsClosedPort()
        {
            Assert.Contains("label: 10.0.0.20:80 is closed", Run("TCP port test", "10.0.0.20", "80"));
        }

        [Fact]
        public void TracertShowsHops()
        {
            var screen = Run("Tracert", "10.0.0.20");
            Assert.Contains("row: 1    <1 ms    <1 ms    <1 ms  10.0.0.1", screen);
            Assert.Contains("row: 2    <1 ms    <1 ms    <1 ms  10.0.0.20", screen);
        }

        [Fact]
        public void NetstatListsConnections()
        {
            // This test chooses target 2222, not SRV-WEB01; both expected rows use local port
            // 2222.
            LoginAndChoose("2222");
            Open("Network tools");
            var screen = Phone.Do("tap Netstat");
            Assert.Contains("row: 0.0.0.0 | 2222 | 0.0.0.0 | 0 | Listen | Internet", screen);
            Assert.Contains("row: 127.0.0.1 | 2222 | 127.0.0.1 | 50112 | Established | Datacenter", screen);
        }

        [Fact]
        public void PortTestNeedsPort()
        {
            Assert.Contains("alert \"Note\": Input required.", Run("TCP port test", "10.0.0.20"));
        }

        [Fact]
        public void WmiTargetRefusesPingAndNetstatButTraces()
        {
            Assert.Contains("alert \"Note\": This tool is not available for a WMI target.", Run("Ping", "10.0.0.1", target: "SRV-LEGACY02"));
            // Each refusal alert must be dismissed before the next tap.
            Phone.Do("answer OK");
            Assert.Contains("alert \"Note\": Netstat is not available for a WMI target.", Phone.Do("tap Netstat"));
            Phone.Do("answer OK");
            // Tracert still runs on a WMI target, unlike ping and netstat.
            Assert.Contains("row: 1    <1 ms    <1 ms    <1 ms  10.0.0.1", Phone.Do("tap Tracert"));
        }
    }
}
