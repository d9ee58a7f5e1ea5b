// Stand-in for the Windows management gateway: serves fleet.json (or the file named) on 127.0.0.1:22 until killed.
using Gateway;

var server = new GatewayServer(args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "fleet.json"));
await server.StartAsync();
Console.WriteLine("Gateway listening on 127.0.0.1:22");
await Task.Delay(Timeout.Infinite);
