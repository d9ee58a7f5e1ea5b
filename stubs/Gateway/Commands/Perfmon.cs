// Stand-in for the Windows management gateway: the performance figures of a target (PerfmonViewModel.GetPerfmon)
// in its WMI form (powershell.exe ...;$targetip='T';... Perfmon.ps1 ...) and its WinRM form
// (chcp 65001;Perfmon.ps1 'T'): two header lines, the fourteen figures in the order GetPerfmon reads them,
// then one received-bytes line and one sent-bytes line per network adapter.
using System.Text;
using System.Text.RegularExpressions;

namespace Gateway.Commands
{
    public class Perfmon : ICommandSet
    {
        public Reply Answer(string command, Fleet fleet)
        {
            var form = "wmi";
            var m = Regex.Match(command, @"^powershell\.exe \[Console\]::OutputEncoding=.*;\$targetip='([^']*)';.*Perfmon\.ps1");
            if (!m.Success)
            {
                form = "winrm";
                m = Regex.Match(command, @"^chcp 65001;Perfmon\.ps1 '([^']*)'$");
            }
            if (!m.Success)
            {
                return null;
            }

            var target = fleet.Target(m.Groups[1].Value, form);
            if (target == null)
            {
                return Reply.Refused(m.Groups[1].Value);
            }

            var perfmon = target["perfmon"];
            var output = new StringBuilder("Active code page: 65001\r\nCounters of " + target["name"] + "\r\n");
            foreach (var figure in ((Newtonsoft.Json.Linq.JObject)perfmon["figures"]).Properties())
            {
                output.Append((string)figure.Value + "\r\n");
            }
            foreach (var bytes in perfmon["received"].Concat(perfmon["sent"]))
            {
                output.Append((string)bytes + "\r\n");
            }
            return new Reply(output.ToString());
        }
    }
}
