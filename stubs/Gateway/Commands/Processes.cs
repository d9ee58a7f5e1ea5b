// Stand-in for the Windows management gateway: one process of a target (ProcessMonitoring.ProcessViewModel):
// its "Key : value" lines (Get-Process -Id N ... | Format-List ...) and Kill (taskkill ... /pid N /f,
// Stop-Process -Id N -Force), each in its WMI and its WinRM form. A killed process leaves the data.
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace Gateway.Commands
{
    public class Processes : ICommandSet
    {
        static readonly (string Pattern, string Form, bool Kill)[] Forms =
        {
            (@"^Get-Process -Id (?<id>\d+) -ComputerName '(?<t>[^']+)' \| Format-List \S+$", "wmi", false),
            (@"^Invoke-Command -ComputerName '(?<t>[^']+)' -ScriptBlock \{Get-Process -Id (?<id>\d+) \| Format-List \S+\}$", "winrm", false),
            (@"^taskkill /s '(?<t>[^']+)' /pid (?<id>\d+) /f$", "wmi", true),
            (@"^Invoke-Command -ComputerName '(?<t>[^']+)' -ScriptBlock \{Stop-Process -Id (?<id>\d+) -Force\}$", "winrm", true),
        };

        public Reply Answer(string command, Fleet fleet)
        {
            foreach (var (pattern, form, kill) in Forms)
            {
                var m = Regex.Match(command, pattern);
                if (m.Success)
                {
                    var (name, id) = (m.Groups["t"].Value, m.Groups["id"].Value);
                    var target = fleet.Target(name, form);
                    if (target == null)
                    {
                        return Reply.Refused(name);
                    }
                    var processes = (JArray)target["processes"];
                    var process = processes.Cast<JObject>().FirstOrDefault(p => (string)p["ID"] == id);
                    if (process == null)
                    {
                        return new Reply($"Cannot find a process with the process identifier {id}.\r\n", 1);
                    }
                    if (kill)
                    {
                        process.Remove();
                        // Both kill forms print taskkill's success line in this stub, while a real
                        // Stop-Process -Force prints nothing when it succeeds.
                        return new Reply($"SUCCESS: The process with PID {id} has been terminated.\r\n");
                    }
                    var output = new StringBuilder("\r\n");
                    foreach (var field in process.Properties())
                    {
                        output.Append($"{field.Name,-18} : {field.Value}\r\n");
                    }
                    return new Reply(output.ToString());
                }
            }
            return null;
        }
    }
}
