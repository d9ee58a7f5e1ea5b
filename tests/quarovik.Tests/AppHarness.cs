// Test harness: drives the real app on the phone stand-in against the gateway stand-in, as a user would.
//
//   [Collection("App")]
//   public class ServicesTests : AppTest
//   {
//       public ServicesTests(GatewayFixture gateway) : base(gateway) { }
//
//       [Fact]
//       public void ListsServices()
//       {
//           LoginAndChoose("SRV-WEB01");             // login page, target page: the menu is shown
//           var screen = Open("Services");           // taps the menu entry with this text
//           Assert.Contains("Print Spooler", screen);
//       }
//   }
//
// Each test gets the gateway on 127.0.0.1:22 serving a fresh copy of this folder's fleet.json, and a
// fresh phone (PhoneHost.Phone: Do(command) returns the screen, Screen, Lines) with an empty data folder.
// Both shut when the test ends. All tests run one at a time in the "App" collection (Xamarin.Forms'
// state is global). Fleet is the gateway's data in memory (Fleet.Target("SRV-WEB01")["services"]);
// GatewayLog holds the commands it received. Restart() starts the app again with the same data folder.
using Gateway;
using PhoneHost;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace quarovik.Tests
{
    [CollectionDefinition("App")]
    public class AppCollection : ICollectionFixture<GatewayFixture>
    {
    }

    // Hosts the gateway in-process; Restart gives it fresh fleet data.
    public sealed class GatewayFixture : IDisposable
    {
        public static readonly string FleetPath = Path.Combine(AppContext.BaseDirectory, "fleet.json");

        public GatewayServer Server { get; private set; }

        public StringWriter Log { get; private set; }

        public void Restart()
        {
            Server?.Dispose();
            Log = new StringWriter();
            Server = new GatewayServer(FleetPath, Log);
            Server.StartAsync("127.0.0.1", 22).GetAwaiter().GetResult();
        }

        public void Dispose() => Server?.Dispose();
    }

    public abstract class AppTest : IDisposable
    {
        private readonly GatewayFixture gateway;
        private readonly string dataDir = Path.Combine(Path.GetTempPath(), "quarovik-tests", Guid.NewGuid().ToString("N"));

        protected AppTest(GatewayFixture gateway)
        {
            this.gateway = gateway;
            gateway.Restart();
            Phone = Phone.Start(dataDir);
        }

        protected Phone Phone { get; private set; }

        protected Fleet Fleet => gateway.Server.Fleet;

        protected string GatewayLog => gateway.Log.ToString();

        protected string User => (string)Fleet.Data["accounts"][0]["user"];

        protected string Password => (string)Fleet.Data["accounts"][0]["password"];

        // The app starts again, as after the phone closed it; the data folder stays.
        protected string Restart()
        {
            Phone = Phone.Start(dataDir);
            return Phone.Screen;
        }

        // On the login page: types the account and the server, taps Login.
        protected string Login(string user = null, string password = null, string server = "127.0.0.1")
        {
            Phone.Do("type Email " + (user ?? User));
            Phone.Do("type Password " + (password ?? Password));
            Phone.Do("type Server " + server);
            return Phone.Do("tap Login");
        }

        // Logs in, adds the target on the target page and taps it: the main page shows its menu.
        protected string LoginAndChoose(string target)
        {
            Login();
            Phone.Do("type TargetName " + target);
            Phone.Do("tap Add");
            return Phone.Do("tap " + target);
        }

        // Opens the menu (when it is not shown) and taps its entry.
        protected string Open(string entry)
        {
            if (!Phone.Screen.Contains("(menu) =="))
            {
                Phone.Do("menu");
            }

            return Phone.Do("tap " + entry);
        }

        public void Dispose()
        {
            Phone.Quit();
            gateway.Server.Dispose();
            try
            {
                Directory.Delete(dataDir, true);
            }
            catch (IOException)
            {
                // Left for the system's temp cleaning.
            }
        }
    }
}
