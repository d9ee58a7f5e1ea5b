// Stand-in for the Windows management gateway: a target's system information, each in its WMI and its
// WinRM form: OS facts (OSDetailViewModel: the gateway's own "os" lines, then the target's "os"),
// local users (LocalUserCollector, "users"), adapters (NetworkInfoCollector, "adapters"), logical disks
// (DiskInfoCollector, "logicalDisks"), sessions (UserSessionViewModel, "sessions"; the WinRM form names
// no target, so it lists the gateway's own), a group's members (net localgroup, "groups"), and the
// changes: ssh T disable|enable user NAME, and Get-LocalUser 'ID' | Remove-LocalUser (ends session ID, given
// as the WMI listing shows it, pid.ID, or bare).
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace Gateway.Commands
{
    public class SystemInfo : ICommandSet
    {
        // A target quoted as the app quotes it: '...' with '' inside, or "..." with backtick escapes.
        const string Single = "'(?<t>(?:[^']|'')*)'", Double = "\"(?<t>(?:[^\"`]|`.)*)\"";

        static readonly (string Pattern, string Form, string Job)[] Forms =
        {
            ("^echo \"linux_commands_1\\.0\";uname -a;.*?-ComputerName " + Single + @".*%\{\$_\.sum / 1GB\}.*; \$\(Get-ComputerWMIInfo\)$", "wmi", "os"),
            ("^echo \"linux_commands_1\\.0\";uname -a;.*?-ComputerName " + Single + @".*\[math\]::round\(\(\$_\.Sum / 1GB\),2\).*; \$\(Get-ComputerWMIInfo\)$", "winrm", "os"),
            (@"^\$computer = " + Double + @"; get-wmiobject -class Win32_UserAccount -computername \$computer \| select ", "wmi", "users"),
            (@"^\$computer = " + Double + @"; Get-LocalUser \| ForEach-Object ", "winrm", "users"),
            (@"^\$computer = " + Double + @"; get-wmiobject -class Win32_NetworkAdapterConfiguration -computername \$computer \| select ", "wmi", "adapters"),
            (@"^\$computer = " + Double + @"; Get-NetIPConfiguration \| ForEach-Object ", "winrm", "adapters"),
            (@"^\$computer = " + Double + @"; get-wmiobject -class Win32_LogicalDisk -computername \$computer \| select ", "wmi", "logicalDisks"),
            (@"^\$computer = " + Double + @"; Get-CimInstance -Class Win32_LogicalDisk \| ForEach-Object ", "winrm", "logicalDisks"),
            ("^Get-WmiObject win32_process -Computer " + Single + @"\| Select-Object Name, ProcessID, ", "wmi", "sessions"),
            (@"^\$processes=Get-Process -IncludeUserName;foreach \(", null, "sessions"),
            (@"^ssh (?<t>\S+) (?<change>disable|enable) user (?<name>.*)$", "winrm", "user"),
            ("^Get-LocalUser '(?<id>(?:[^']|'')*)' \\| Remove-LocalUser -ComputerName " + Single + "$", null, "remove"),
            (@"^net localgroup ""(?<t>[^""\\]*)\\(?<name>[^""]*)"" /domain$", "winrm", "members"),
        };

        public Reply Answer(string command, Fleet fleet)
        {
            foreach (var (pattern, form, job) in Forms)
            {
                var m = Regex.Match(command, pattern, RegexOptions.Singleline);
                if (!m.Success)
                {
                    continue;
                }
                var name = Regex.Replace(m.Groups["t"].Value.Replace("''", "'"), "`(.)", "$1");
                // The sessions' WinRM form names no target: it runs on the gateway itself.
                var target = m.Groups["t"].Success ? fleet.Target(name) : fleet.Gateway;
                if (target == null || (form != null && !(bool)target[form]))
                {
                    return Reply.Refused(name);
                }
                var items = (target[job] as JArray ?? new JArray()).Cast<JObject>();
                var wmi = form == "wmi";
                switch (job)
                {
                    case "os":
                        return Os(fleet.Gateway["os"], target["os"], wmi);
                    case "users":
                        return List(items.Select(u => User(u, name, wmi, command)));
                    case "adapters":
                        return List(items.Select(a => Adapter(a, wmi)));
                    case "logicalDisks":
                        return List(items.Select(d => Disk(d, wmi, items)));
                    case "sessions":
                        // Each session as the script's pipe-separated process record: its user in the name field,
                        // its state in the third (threads, or owner in the WinRM form).
                        return new Reply(string.Concat(items.Select(s => wmi
                            ? $"id|pid.{s["id"]}|name|{s["user"]}|threads|{s["state"]}|mem|<1 MB\r\n"
                            : $"id|{s["id"]}|name|{s["user"]}|owner|{s["state"]}|path|\r\n")));
                    case "members":
                        var group = Find(target["groups"], m.Groups["name"].Value);
                        return group == null
                            ? new Reply("System error 1376 has occurred.\r\n\r\nThe specified local group does not exist.\r\n", 2)
                            : new Reply($"Alias name     {group["name"]}\r\nComment        {group["description"]}\r\n{new string('-', 79)}\r\n"
                                + string.Concat(group["members"].Select(u => $"{u}\r\n")));
                }

                var found = job == "user" ? Find(target["users"], m.Groups["name"].Value)
                    : Find(target["sessions"], Regex.Replace(m.Groups["id"].Value.Replace("''", "'"), @"^pid\.", ""), "id");
                if (found == null)
                {
                    return new Reply($"Get-LocalUser : User {(job == "user" ? m.Groups["name"] : m.Groups["id"])} was not found.\r\n", 1);
                }
                if (job == "user")
                {
                    found["disabled"] = m.Groups["change"].Value == "disable";
                }
                else
                {
                    found.Remove();
                }
                return new Reply("");
            }
            return null;
        }

        static JObject Find(JToken items, string value, string key = "name") =>
            (items as JArray ?? new JArray()).Cast<JObject>().FirstOrDefault(i => string.Equals((string)i[key], value, StringComparison.OrdinalIgnoreCase));

        // The gateway's uname/proc lines, then the target's Write-Host lines and its objects' "Name : value" lines.
        static Reply Os(JToken host, JToken os, bool wmi)
        {
            var memory = (double)os["memoryBytes"] / (1L << 30);
            return new Reply("linux_commands_1.0\r\n"
                + $"{host["uname"]}\r\n{host["hostname"]}\r\n {host["cpu"]}\r\n"
                + $"MemTotal:       {host["memTotalKB"]} kB\r\nSwapTotal:      {host["swapTotalKB"]} kB\r\n{host["ip"]}\r\n{host["uptime"]}\r\n"
                + "windows_commands_1.0\r\n\r\n"
                + $"Operating System Name: {os["caption"]}|{os["windowsDirectory"]}|{os["bootPartition"]}\r\nSystem Manufacturer: {os["manufacturer"]}\r\n"
                + $"Processor: {os["processor"]}.\r\nNo Of Cores: {os["cores"]}\r\nLogical Processors: {os["logicalProcessors"]}.\r\n"
                + $"  OSArchitecture  : {os["architecture"]}\r\n"
                + $"  Version         : {((string)os["caption"]).Replace("Microsoft", "").Trim()}\r\n"
                + $"  Model           : {os["model"]}\r\n  RegisteredUser  : {os["registeredUser"]}\r\n  OOB             : \r\n"
                + $"  SerialNumber    : {os["serialNumber"]}\r\n  RootDir         : {os["windowsDirectory"]}\r\n"
                + $"  InstallDate     : {os["installDate"]}\r\n  LastReboot      : {os["lastBootUpTime"]}\r\n"
                + $"  IsHypVisPresent : {Text(os["hypervisorPresent"])}\r\n"
                + $"  Memory          : {(wmi ? memory.ToString(CultureInfo.InvariantCulture) : memory.ToString("N2", CultureInfo.InvariantCulture))}\r\n");
        }

        // The fields in the order each form's select list names them.
        static (string, object)[] User(JObject u, string target, bool wmi, string command)
        {
            var disabled = (bool)u["disabled"];
            var expires = (string)u["passwordExpires"];
            // The WinRM form's Disabled and PasswordChangeable lines carry what its script assigns them:
            // "-not $lu.Enabled" and $lu.UserMayChangePassword, or AccountExpires (none here) and Enabled.
            var flags = wmi || command.Contains("Disabled = -not $lu.Enabled;");
            var changeable = wmi || command.Contains("PasswordChangeable = $lu.UserMayChangePassword;");
            return new (string, object)[]
            {
                ("Name", u["name"]), ("FullName", u["fullName"]), ("Caption", wmi ? $"{target}\\{u["name"]}" : u["description"]),
                ("Status", wmi ? (disabled ? "Degraded" : "OK") : !disabled), ("LocalAccount", wmi ? true : "Local"),
                ("PasswordExpires", wmi ? expires != "" : expires), ("AccountType", u["accountType"]), ("Disabled", flags ? disabled : ""),
                (wmi ? "Lockout" : "LockOut", u["lockout"]), ("PasswordChangeable", changeable ? u["passwordChangeable"] : !disabled),
                ("PasswordRequired", u["passwordRequired"]),
            };
        }

        static (string, object)[] Adapter(JObject a, bool wmi)
        {
            return new (string, object)[]
            {
                ("IPAddress", wmi ? a["ipAddresses"] : a["ipAddresses"][0]), ("IPSubnet", wmi ? a["subnets"] : a["prefixLength"]),
                (wmi ? "DefaultIPGateway" : "DefaultIpGateway", wmi ? new JArray(a["gateway"]) : a["gateway"]),
                ("MACAddress", wmi ? a["mac"] : ((string)a["mac"]).Replace(':', '-')), ("DHCPEnabled", a["dhcpEnabled"]),
                ("DHCPServer", a["dhcpServer"]), ("DNSHostName", wmi ? a["dnsHostName"] : a["description"]),
                ("DNSDomain", wmi ? a["dnsDomain"] : "802.3"), ("Caption", a["caption"]),
                ("DHCPLeaseExpires", wmi ? a["dhcpLeaseExpires"] : a["driverDate"]), ("DHCPLeaseObtained", wmi ? a["dhcpLeaseObtained"] : a["driverDate"]),
                ("Description", a["description"]),
                ("DNSDomainSuffixSearchOrder", wmi ? a["dnsSuffixes"] : string.Join(" ", a["dnsSuffixes"])),
                ("DNSServerSearchOrder", wmi ? a["dnsServers"] : string.Join(" ", a["dnsServers"])),
            };
        }

        // The WinRM form gives every disk the media types of all physical disks.
        static (string, object)[] Disk(JObject d, bool wmi, IEnumerable<JObject> all)
        {
            var media = all.Select(x => x["physicalMediaType"]).Distinct(JToken.EqualityComparer).ToList();
            return new (string, object)[]
            {
                ("DeviceID", d["deviceId"]), ("VolumeName", d["volumeName"]), ("DriveType", d["driveType"]),
                ("ProviderName", d["providerName"]), ("FileSystem", d["fileSystem"]), ("Compressed", d["compressed"]),
                ("MediaType", wmi ? d["mediaType"] : media.Count == 1 ? media[0] : new JArray(media)),
                ("FreeSpaceGB", Math.Round((decimal)d["freeBytes"] / (1L << 30), 2)), ("SizeGB", Math.Round((decimal)d["sizeBytes"] / (1L << 30), 2)),
            };
        }

        // PowerShell's list format: each record after a blank line, labels padded to the longest.
        static Reply List(IEnumerable<(string Label, object Value)[]> records)
        {
            var output = new StringBuilder();
            foreach (var fields in records)
            {
                var width = fields.Max(f => f.Label.Length);
                output.Append("\r\n");
                foreach (var (label, value) in fields)
                {
                    output.Append($"{label.PadRight(width)} : {Text(value)}\r\n");
                }
            }
            return new Reply(output.Append("\r\n\r\n").ToString());
        }

        static string Text(object value) => value switch
        {
            JArray items => "{" + string.Join(", ", items.Select(Text)) + "}",
            JValue { Value: bool b } => b ? "True" : "False",
            bool b => b ? "True" : "False",
            decimal n => n.ToString(CultureInfo.InvariantCulture),
            _ => Convert.ToString(value, CultureInfo.InvariantCulture),
        };
    }
}
