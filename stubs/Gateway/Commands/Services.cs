// Stand-in for the Windows management gateway: the services of a target (ServiceListViewModel,
// ServiceManagement.ServiceViewModel, ServiceDetailPage): the list (tasklist /s T /svc, sc query ...),
// a service's "KEY : value" lines (wmic -U 'T' 'sc qc NAME', net rpc ... status), Start/Stop and the
// startup type (sc.exe \\T config ..., Set-Service ...), each in its WMI and its WinRM form.
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace Gateway.Commands
{
    public class Services : ICommandSet
    {
        static readonly (string Pattern, string Form, string Job)[] Forms =
        {
            (@"^tasklist /s (\S+) /svc$", "wmi", "list"),
            (@"^sc query state= all --% --server=\\\\(\S+)$", "winrm", "list"),
            (@"^wmic -U '(" + Quoted + @")' 'sc qc (\S+)'$", "wmi", "status"),
            (@"^net rpc -S '(" + Quoted + @")' service status '(.+)' -N$", "winrm", "status"),
            (@"^wmic -U '(" + Quoted + @")' 'service where name='\\''(.+)'\\'' call (Start|Stop)Service'$", "wmi", "change"),
            (@"^net rpc -S '(" + Quoted + @")' service '(.+)' (start|stop) -N$", "winrm", "change"),
            (@"^sc\.exe '\\\\(" + PsQuoted + @")' config (\S+) start= (\w+)$", "wmi", "startType"),
            (@"^Set-Service -ComputerName '(" + PsQuoted + @")' -Name (\S+) -StartupType (\w+)$", "winrm", "startType"),
        };

        // A value quoted for a POSIX shell: 'it'\''s'.
        const string Quoted = @"(?:[^']|'\\'')*";

        // A value quoted for PowerShell: 'it''s'.
        const string PsQuoted = @"(?:[^']|'')*";

        // The start types of Set-Service (the picker's words) and of sc.exe, and the start types the list shows.
        static readonly Dictionary<string, string> StartTypes = new Dictionary<string, string>
        {
            ["automatic"] = "Auto", ["manual"] = "Manual", ["disabled"] = "Disabled",
        };

        static readonly Dictionary<string, string> ScStartTypes = new Dictionary<string, string>
        {
            ["auto"] = "Auto", ["demand"] = "Manual", ["disabled"] = "Disabled",
        };

        public Reply Answer(string command, Fleet fleet)
        {
            foreach (var (pattern, form, job) in Forms)
            {
                var m = Regex.Match(command, pattern);
                if (m.Success)
                {
                    var target = fleet.Target(m.Groups[1].Value.Replace(job == "startType" ? "''" : "'\\''", "'"), form);
                    if (target == null)
                    {
                        return Reply.Refused(m.Groups[1].Value);
                    }
                    return Answer(job, form == "wmi" ? ScStartTypes : StartTypes, (JArray)target["services"], m);
                }
            }
            return null;
        }

        static Reply Answer(string job, Dictionary<string, string> startTypes, JArray services, Match m)
        {
            var output = new StringBuilder();
            if (job == "list")
            {
                output.Append("STATUS   NAME   START_TYPE   DISPLAY_NAME\r\n------   ----   ----------   ------------\r\n");
                foreach (var s in services)
                {
                    output.Append($"{((string)s["status"]).ToUpper()}  {s["name"]}  {s["startType"]}  {s["displayName"]}\r\n");
                }
                return new Reply(output.ToString());
            }

            var service = services.FirstOrDefault(s => string.Equals((string)s["name"], m.Groups[2].Value, StringComparison.OrdinalIgnoreCase));
            if (service == null)
            {
                return new Reply($"[SC] OpenService FAILED 1060: The specified service does not exist as an installed service.\r\n", 1);
            }
            if (job == "change")
            {
                // The status changes at once in this stub; a real Windows service passes through a
                // start- or stop-pending state first.
                service["status"] = m.Groups[3].Value.ToLower() == "start" ? "Running" : "Stopped";
            }
            else if (job == "startType")
            {
                if (!startTypes.TryGetValue(m.Groups[3].Value, out var startType))
                {
                    return new Reply($"[SC] ChangeServiceConfig FAILED 87: The parameter is incorrect.\r\n", 1);
                }
                service["startType"] = startType;
            }
            else
            {
                var running = (string)service["status"] == "Running";
                output.Append($"SERVICE_NAME: {service["name"]}\r\n");
                output.Append($"        TYPE               : {service["type"]}\r\n");
                output.Append($"        STATE              : {service["status"]}\r\n");
                output.Append($"        START_TYPE         : {service["startType"]}\r\n");
                output.Append($"        BINARY_PATH_NAME   : {service["path"]}\r\n");
                output.Append($"        DISPLAY_NAME       : {service["displayName"]}\r\n");
                output.Append($"        PID                : {(running ? service["pid"] : 0)}\r\n");
                output.Append($"        EXIT_CODE          : 0\r\n");
            }
            return new Reply(output.ToString());
        }
    }
}
