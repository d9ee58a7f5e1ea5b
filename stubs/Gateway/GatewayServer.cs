// Stand-in for the Windows management gateway: the SSH server. It accepts the accounts of fleet.json by
// password, prints each exec command it receives and answers it from the first command set that knows it.
// A reply with a non-zero exit status is sent on stderr, where PowerShell writes its errors.
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Claims;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.DevTunnels.Ssh;
using Microsoft.DevTunnels.Ssh.Events;
using Microsoft.DevTunnels.Ssh.IO;
using Microsoft.DevTunnels.Ssh.Messages;
using Microsoft.DevTunnels.Ssh.Tcp;
using SshBuffer = Microsoft.DevTunnels.Ssh.Buffer;

namespace Gateway
{
    public class GatewayServer : IDisposable, ITcpListenerFactory
    {
        private static readonly ICommandSet[] CommandSets = typeof(GatewayServer).Assembly.GetTypes()
            .Where(t => typeof(ICommandSet).IsAssignableFrom(t) && t.IsClass && !t.IsAbstract)
            .Select(t => (ICommandSet)Activator.CreateInstance(t)).ToArray();

        // The library keeps its message sender internal; stderr (extended data) has no public way out.
        private static readonly MethodInfo SendMessage =
            typeof(SshSession).GetMethod("SendMessageAsync", BindingFlags.NonPublic | BindingFlags.Instance);

        private readonly TextWriter log;
        private readonly TaskCompletionSource listening = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
        private SshServer server;

        public GatewayServer(string fleetPath, TextWriter log = null)
        {
            Fleet = new Fleet(fleetPath);
            this.log = TextWriter.Synchronized(log ?? Console.Out);
        }

        public Fleet Fleet { get; }

        // Listens on address:port; returns once connections are accepted.
        public async Task StartAsync(string address = "127.0.0.1", int port = 22)
        {
            var config = new SshSessionConfiguration();
            config.PublicKeyAlgorithms.Clear();
            config.PublicKeyAlgorithms.Add(SshAlgorithms.PublicKey.ECDsaSha2Nistp256);
            server = new SshServer(config, new TraceSource(nameof(GatewayServer)));
            // A new host key is generated at each start, so a client that remembers host keys sees
            // a different key on every run.
            server.Credentials = new SshServerCredentials(SshAlgorithms.PublicKey.ECDsaSha2Nistp256.GenerateKeyPair());
            server.TcpListenerFactory = this;
            server.SessionAuthenticating += OnAuthenticating;
            server.SessionOpened += (sender, session) => session.ChannelOpening += (s, e) => e.Channel.Request += (c, r) => OnRequest(e.Channel, r);
            var accepting = server.AcceptSessionsAsync(port, IPAddress.Parse(address));
            await Task.WhenAny(listening.Task, accepting);
            if (accepting.IsFaulted)
            {
                await accepting;
            }
        }

        public void Stop() => Dispose();

        public void Dispose() => server?.Dispose();

        Task<TcpListener> ITcpListenerFactory.CreateTcpListenerAsync(IPAddress address, int port, bool canChangePort, TraceSource trace, CancellationToken cancellation)
        {
            var listener = new TcpListener(address, port);
            listener.Start();
            listening.TrySetResult();
            return Task.FromResult(listener);
        }

        private void OnAuthenticating(object sender, SshAuthenticatingEventArgs e)
        {
            // Only password logins that match an account in fleet.json pass in this stub;
            // public-key logins are never accepted.
            var known = e.AuthenticationType == SshAuthenticationType.ClientPassword && Fleet.Data["accounts"]
                .Any(a => (string)a["user"] == e.Username && (string)a["password"] == e.Password);
            if (known)
            {
                e.AuthenticationTask = Task.FromResult(new ClaimsPrincipal(new ClaimsIdentity(new[] { new Claim(ClaimTypes.Name, e.Username) }, "password")));
            }
        }

        private void OnRequest(SshChannel channel, SshRequestEventArgs<ChannelRequestMessage> e)
        {
            if (e.RequestType != ChannelRequestTypes.Command)
            {
                return;
            }

            var command = e.Request.ConvertTo<CommandRequestMessage>().Command;
            e.IsAuthorized = true;
            e.ResponseContinuation = _ => ReplyAsync(channel, command);
        }

        private async Task ReplyAsync(SshChannel channel, string command)
        {
            log.WriteLine("exec: " + command);
            var reply = Answer(command);
            var output = SshBuffer.From(Encoding.UTF8.GetBytes(reply.Output ?? ""));
            if (reply.ExitStatus == 0)
            {
                await channel.SendAsync(output, CancellationToken.None);
            }
            else
            {
                await (Task)SendMessage.Invoke(channel.Session, new object[] { new StderrMessage { RecipientChannel = channel.RemoteChannelId, Data = output }, CancellationToken.None });
            }

            await channel.RequestAsync(new ExitStatusMessage { ExitStatus = (uint)reply.ExitStatus }, CancellationToken.None);
            await channel.CloseAsync(CancellationToken.None);
        }

        // The first command set's reply; a command no set knows gets PowerShell's one-line error.
        private Reply Answer(string command)
        {
            lock (Fleet)
            {
                foreach (var set in CommandSets)
                {
                    try
                    {
                        var reply = set.Answer(command, Fleet);
                        if (reply != null)
                        {
                            return reply;
                        }
                    }
                    catch (Exception ex)
                    {
                        // A fault in a command set is printed and answered, so the app does not wait forever.
                        log.WriteLine($"{set.GetType().Name} failed: {ex}");
                        return new Reply(ex.Message + "\r\n", 1);
                    }
                }
            }

            var word = Regex.Match(command, @"^[^\s;|]*").Value;
            return new Reply($"{word} : The term '{word}' is not recognized as the name of a cmdlet, function, script file, or operable program.\r\n", 1);
        }

        // SSH_MSG_CHANNEL_REQUEST "exit-status", the only form SSH.NET reads the exit status from.
        private class ExitStatusMessage : ChannelRequestMessage
        {
            public ExitStatusMessage()
            {
                RequestType = ChannelRequestTypes.ExitStatus;
                WantReply = false;
            }

            public uint ExitStatus { get; set; }

            protected override void OnWrite(ref SshDataWriter writer)
            {
                base.OnWrite(ref writer);
                writer.Write(ExitStatus);
            }
        }

        // SSH_MSG_CHANNEL_EXTENDED_DATA with data type 1 (stderr).
        private class StderrMessage : ChannelMessage
        {
            public override byte MessageType => 95;

            public SshBuffer Data { get; set; }

            protected override void OnWrite(ref SshDataWriter writer)
            {
                base.OnWrite(ref writer);
                writer.Write(1u);
                writer.WriteBinary(Data);
            }
        }
    }
}
