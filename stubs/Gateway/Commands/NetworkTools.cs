// Stand-in for the Windows management gateway: the network tools run on a target through ssh, each also
// in its "cmd.exe /C" (WMI) form: ping (Test-Connection), TCP port test (Test-NetConnection ... -Quiet),
// trace (tracert -d), answered from the target's "reachableHosts" and "openPorts"; and netstat
// (ssh -p<port> administrator@127.0.0.1 netstat -ano) from the "connections" of the target named by
// that port.
using System.Text;
using System.Text.RegularExpressions;

namespace Gateway.Commands
{
    public class NetworkTools : ICommandSet
    {
        public Reply Answer(string command, Fleet fleet)
        {
            var m = Regex.Match(command, @"^(cmd\.exe /C )?ssh -p ?(\d+) administrator@127\.0\.0\.1 netstat -ano$");
            if (m.Success)
            {
                var target = fleet.Target(m.Groups[2].Value);
                if (target == null)
                {
                    return new Reply($"ssh: connect to host 127.0.0.1 port {m.Groups[2].Value}: Connection refused\r\n", 255);
                }
                var output = new StringBuilder("LocalAddress LocalPort RemoteAddress RemotePort State AppliedSetting OwningProcess\r\n------------ --------- ------------- ---------- ----- -------------- -------------\r\n");
                foreach (var c in target["connections"])
                {
                    output.Append($"{c["localAddress"]} {c["localPort"]} {c["remoteAddress"]} {c["remotePort"]} {c["state"]} {c["appliedSetting"]} {c["owningProcess"]}\r\n");
                }
                return new Reply(output.ToString());
            }

            m = Regex.Match(command, @"^(?<wmi>cmd\.exe /C )?ssh (?<target>\S+) (?:powershell (?<tool>Test-Connection) '(?<host>.*)' -ErrorAction SilentlyContinue|powershell (?<tool>Test-NetConnection) '(?<host>.*)' -Port '(?<port>.*)' -InformationLevel Quiet|(?<tool>tracert) -d '(?<host>.*)')$");
            if (!m.Success)
            {
                return null;
            }
            var host = m.Groups["host"].Value.Replace("'\\''", "'");
            var t = fleet.Target(m.Groups["target"].Value, m.Groups["wmi"].Success ? "wmi" : "winrm");
            if (t == null)
            {
                return new Reply($"ssh: Could not resolve hostname {m.Groups["target"].Value}: Name or service not known\r\n", 255);
            }
            var reached = t["reachableHosts"].FirstOrDefault(h => string.Equals((string)h["address"], host, StringComparison.OrdinalIgnoreCase));
            if (m.Groups["tool"].Value == "Test-Connection")
            {
                // -ErrorAction SilentlyContinue: a host that does not answer gives no rows.
                var output = new StringBuilder(reached == null ? "" : "Source        Destination     IPV4Address      IPV6Address     Bytes    Time(ms)\r\n------        -----------     -----------      -----------     -----    --------\r\n");
                for (var i = 0; reached != null && i < 4; i++)
                {
                    output.Append($"{t["name"]}     {host}     {reached["ipv4"]}                     32       {reached["time"]}\r\n");
                }
                return new Reply(output.ToString());
            }
            if (m.Groups["tool"].Value == "Test-NetConnection")
            {
                var open = reached != null && t["openPorts"].Any(p => string.Equals((string)p["host"], host, StringComparison.OrdinalIgnoreCase) && (string)p["port"] == m.Groups["port"].Value);
                return new Reply(open ? "True\r\n" : "False\r\n");
            }
            var trace = new StringBuilder($"\r\nTracing route to {host} over a maximum of 30 hops\r\n\r\n");
            // An unreached host prints a single timed-out hop in this stub; a real tracert -d
            // keeps printing timed-out hops up to its 30-hop maximum.
            var hops = reached == null ? new List<string> { null } : reached["hops"].Select(h => (string)h).ToList();
            for (var i = 0; i < hops.Count; i++)
            {
                trace.Append(hops[i] == null ? $"  {i + 1}     *        *        *     Request timed out.\r\n" : $"  {i + 1}    <1 ms    <1 ms    <1 ms  {hops[i]}\r\n");
            }
            return new Reply(trace.Append("\r\nTrace complete.\r\n").ToString());
        }
    }
}
