// Stand-in for the Windows management gateway: the forced reboot of the reports page
// (ServerRebootViewModel.ForceReboot) in its WMI form (ssh galmebex@T "pwsh ... NOTE ") and its
// WinRM form (wssh T pwsh ... NOTE): the reboot is recorded and the target's reboot events answered.
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace Gateway.Commands
{
    public class Reports : ICommandSet
    {
        const string Pwsh = "pwsh -noprofile -nologo -executionpolicy Bypass ";

        public Reply Answer(string command, Fleet fleet)
        {
            var form = "wmi";
            var m = Regex.Match(command, "^ssh galmebex@(\\S+) \"" + Pwsh + "(.*) \"$");
            if (!m.Success)
            {
                form = "winrm";
                m = Regex.Match(command, "^wssh (\\S+) " + Pwsh + "(.*)$");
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

            // The newest event first, as Get-WinEvent lists them.
            var events = (JArray)target["rebootEvents"];
            events.Insert(0, new JObject { ["time"] = DateTime.Now, ["id"] = 1074, ["message"] = m.Groups[2].Value });
            var output = "TimeCreated Id Message\r\n----------- -- -------\r\n";
            foreach (var e in events)
            {
                output += $"{(DateTime)e["time"]:s} {e["id"]} {e["message"]}\r\n";
            }
            return new Reply(output);
        }
    }
}
